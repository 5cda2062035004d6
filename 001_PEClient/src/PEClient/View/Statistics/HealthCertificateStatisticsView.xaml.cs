/*
 * User control code-behind whose constructor builds the XAML-defined content and then sets
 * DataContext to a HealthCertificateStatisticsViewModel from ViewModelLocator, so the bindings
 * resolve against that view model.
 */
using DevExpress.Xpf.Grid;
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.Statistics;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.Statistics
{
    /// <summary>
    /// HealthCertificateStatisticsView.xaml 的交互逻辑
    /// </summary>
    public partial class HealthCertificateStatisticsView : UserControl
    {
        public HealthCertificateStatisticsView()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.Create<HealthCertificateStatisticsViewModel>();
        }
    }
}
