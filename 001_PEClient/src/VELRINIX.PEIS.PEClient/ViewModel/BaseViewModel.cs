/*
 * Base view model that tracks the window showing it. It finds that window on demand and tells
 * subclasses through OnWindowClosed when the window closes.
 */
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;

namespace VELRINIX.PEIS.PEClient.ViewModel
{
    /// <summary>
    /// 视图模型基类
    /// </summary>
    public class BaseViewModel : ViewModelBase
    {
        private Window _window;

        /// <summary>
        /// 视图模型所在的窗口（未指定时取 DataContext 为本视图模型的窗口）；窗口关闭时调用 OnWindowClosed，
        /// 之后再取时取当前显示本视图模型的窗口
        /// </summary>
        public Window Window
        {
            get
            {
                if (_window == null)
                {
                    // Lazy lookup of the first open window whose DataContext is this instance.
                    // Going through the setter also hooks that window's Closed event. If no window
                    // is found, null is returned and the search repeats on the next read.
                    Window = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.DataContext == this);
                }
                return _window;
            }
            set
            {
                _window = value;
                if (value != null)
                {
                    // The field is cleared before OnWindowClosed runs, so reading Window inside an
                    // override searches again instead of returning the closed window.
                    value.Closed += (sender, e) =>
                    {
                        _window = null;
                        OnWindowClosed();
                    };
                }
            }
        }

        /// <summary>
        /// 窗口关闭时
        /// </summary>
        public virtual void OnWindowClosed()
        {
        }
    }
}
