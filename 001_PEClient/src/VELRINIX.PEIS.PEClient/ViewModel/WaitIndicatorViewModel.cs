/*
 * Stores the window passed to Init in the inherited Window property.
 */
using System.Windows;

namespace VELRINIX.PEIS.PEClient.ViewModel
{
    /// <summary>
    /// 等待指示窗口
    /// </summary>
    public class WaitIndicatorViewModel : BaseViewModel
    {
        public void Init(Window window)
        {
            Window = window;
        }
    }
}
