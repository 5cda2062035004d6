/*
 * Staff management code-behind; the constructor loads the XAML layout, then creates its
 * EmployeeViewModel through ViewModelLocator as the data context.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using NLog.Targets;

namespace VELRINIX.PEIS.PEClient.View.HR
{
    /// <summary>
    /// 人员管理
    /// </summary>
    public partial class EmployeeView
    {
        /// <summary>
        /// 人员管理
        /// </summary>
        public EmployeeView()
        {
            InitializeComponent();
            DataContext = PEClient.ViewModel.ViewModelLocator.Create<PEClient.ViewModel.HR.EmployeeViewModel>();
        }
    }
}
