/*
 * User control that loads its XAML and then binds to a ConfigureViewModel from
 * ViewModelLocator.Create, set as DataContext after InitializeComponent.
 */
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.SystemConfig;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.SystemConfig
{
    /// <summary>
    /// ConfigureView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigureView : UserControl
    {
        public ConfigureView()
        {
            InitializeComponent();
            
            this.DataContext = ViewModelLocator.Create<ConfigureViewModel>();
        }
    }
}
