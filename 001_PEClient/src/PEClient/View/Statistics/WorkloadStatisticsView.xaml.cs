/*
 * User control code-behind whose constructor builds the XAML content and then sets a
 * WorkloadStatisticsViewModel from ViewModelLocator as DataContext, with no further logic of its
 * own.
 */
using DevExpress.Xpf.Core;
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.Statistics;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.Statistics
{
    /// <summary>
    /// WorkloadStatisticsView.xaml 的交互逻辑
    /// </summary>
    public partial class WorkloadStatisticsView : UserControl
    {
        public WorkloadStatisticsView()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.Create<WorkloadStatisticsViewModel>();
        }
    }
}
