/*
 * Code-behind for a user control: it builds the XAML tree, then gives it a view model obtained
 * from ViewModelLocator so the markup's bindings resolve against it.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Grid;
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.Dict;

namespace VELRINIX.PEIS.PEClient.View.Dict
{
    /// <summary>
    /// AutomaticDiagnosisRetrievalView.xaml 的交互逻辑
    /// </summary>
    public partial class AutomaticDiagnosisRetrievalView : UserControl
    {
        public AutomaticDiagnosisRetrievalView()
        {
            InitializeComponent();
            // Set after InitializeComponent, so it replaces any DataContext the markup may assign.
            DataContext = ViewModelLocator.Create<AutomaticDiagnosisRetrievalViewModel>();
        }
    }
}
