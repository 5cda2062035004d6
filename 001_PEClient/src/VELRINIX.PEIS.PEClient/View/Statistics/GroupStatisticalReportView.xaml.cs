/*
 * User control that loads its XAML and then takes a GroupStatisticalReportViewModel from
 * ViewModelLocator.Create as its DataContext, so its bindings resolve against that view model.
 */
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.Statistics;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.Statistics
{
    /// <summary>
    /// GroupStatisticalReportView.xaml 的交互逻辑
    /// </summary>
    public partial class GroupStatisticalReportView : UserControl
    {
        public GroupStatisticalReportView()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.Create<GroupStatisticalReportViewModel>();
        }
    }
}
