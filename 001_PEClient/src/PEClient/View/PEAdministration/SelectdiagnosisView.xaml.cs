/*
 * Code-behind for a window that only builds its XAML layout; it sets no DataContext and holds no
 * logic.
 */
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
using System.Windows;

namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// Selectdiagnosis.xaml 的交互逻辑
    /// </summary>
    public partial class SelectdiagnosisView : Window
    {
        public SelectdiagnosisView()
        {
            InitializeComponent();
        }
        
    }
}
