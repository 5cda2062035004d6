/*
 * Code-behind for a window that only builds its XAML layout; it declares no fields, handlers or
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.XtraReports.UI;



namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// GenerateReportView.xaml 的交互逻辑
    /// </summary>
    public partial class GenerateReportView : Window
    {
        public GenerateReportView()
        {
            InitializeComponent();
        }
    }
}
