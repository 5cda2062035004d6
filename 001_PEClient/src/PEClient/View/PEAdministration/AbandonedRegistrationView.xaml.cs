/*
 * Code-behind for a WPF window whose constructor only builds its XAML-defined content and sets no
 * DataContext of its own.
 */
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// AbandonedRegistrationView.xaml 的交互逻辑
    /// </summary>
    public partial class AbandonedRegistrationView : Window
    {
        public AbandonedRegistrationView()
        {
            InitializeComponent();
        }
    }
}
