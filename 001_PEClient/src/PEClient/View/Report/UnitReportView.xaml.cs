/*
 * User control code-behind that loads its XAML content and sets DataContext to a
 * UnitReportViewModel from ViewModelLocator, leaving all behaviour to that view model.
 */
using DXPrinting = DevExpress.XtraPrinting;
using DevExpress.Xpf.Grid;
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.Report;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.Report
{
    /// <summary>
    /// UnitReportView.xaml 的交互逻辑
    /// </summary>
    public partial class UnitReportView : UserControl
    {
        public UnitReportView()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.Create<UnitReportViewModel>();
        }
    }
}
