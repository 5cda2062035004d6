/*
 * User control code-behind whose constructor builds the XAML content and then binds it to a
 * PhysicalExaminationInquiryViewModle from ViewModelLocator by setting DataContext; there are no
 * event handlers here.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.Report;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.Report
{
    /// <summary>
    /// PhysicalExaminationInquiryView.xaml 的交互逻辑
    /// </summary>
    public partial class PhysicalExaminationInquiry : UserControl
    {
        public PhysicalExaminationInquiry()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.Create<PhysicalExaminationInquiryViewModle>();
        }
    }
}
