/*
 * User control code-behind that builds its XAML content and then sets DataContext to a view model
 * from ViewModelLocator, so the XAML bindings resolve against it.
 */
using VELRINIX.PEIS.PEClient.ViewModel;
using System.Windows;
using System.Windows.Controls;
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;

namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// CentralizedManagement.xaml 的交互逻辑
    /// </summary>
    public partial class CentralizedManagement : UserControl
    {
        public CentralizedManagement()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.Create<CentralizedManagementViewModel>();
        }
    }
}
