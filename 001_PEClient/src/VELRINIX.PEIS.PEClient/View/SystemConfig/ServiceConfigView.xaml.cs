/*
 * User control whose code-behind only runs InitializeComponent, with no view model or handlers set
 * here.
 */
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.SystemConfig
{
    /// <summary>
    /// ServiceConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class ServiceConfigView : UserControl
    {
        public ServiceConfigView()
        {
            InitializeComponent();
        }
    }
}
