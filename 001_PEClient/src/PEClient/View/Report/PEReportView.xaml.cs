/*
 * User control code-behind whose constructor loads the XAML content first and then assigns a
 * PEReportViewModel obtained from ViewModelLocator as DataContext, the source the view's bindings
 * read from.
 */
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using DXPrinting = DevExpress.XtraPrinting;
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.Report;
using System.Windows;
using System.Windows.Controls;
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;

namespace VELRINIX.PEIS.PEClient.View.Report
{
    /// <summary>
    /// PEReportView.xaml 的交互逻辑
    /// </summary>
    public partial class PEReportView : UserControl
    {
        public PEReportView()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.Create<PEReportViewModel>();
        }
    }
}
