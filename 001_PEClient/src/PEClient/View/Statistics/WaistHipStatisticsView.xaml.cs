/*
 * User control code-behind that builds its XAML content, then sets DataContext to a
 * WaistHipStatisticsViewModel from ViewModelLocator so the XAML bindings resolve against that view
 * model.
 */
using DevExpress.Xpf.Grid;
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.Statistics;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.Statistics
{
    /// <summary>
    /// WaistHipStatisticsView.xaml 的交互逻辑
    /// </summary>
    public partial class WaistHipStatisticsView : UserControl
    {
        public WaistHipStatisticsView()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.Create<WaistHipStatisticsViewModel>();
        }
    }
}
