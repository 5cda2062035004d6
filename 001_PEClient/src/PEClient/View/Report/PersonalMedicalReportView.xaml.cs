/*
 * User control code-behind that, once its XAML content is built, takes a
 * PersonalMedicalReportViewModel from ViewModelLocator as DataContext; it holds no other state or
 * logic of its own.
 */
using DevExpress.Xpf.Grid;
using VELRINIX.PEIS.Core;
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.Report;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.Report
{
    /// <summary>
    /// PersonalMedicalReportView.xaml 的交互逻辑
    /// </summary>
    public partial class PersonalMedicalReportView : UserControl
    {
        public PersonalMedicalReportView()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.Create<PersonalMedicalReportViewModel>();
        }
    }
}
