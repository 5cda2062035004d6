/*
 * Code-behind for a user control that loads its XAML and binds it to a BasicDeptViewModel obtained
 * from ViewModelLocator.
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
    /// BasicDeptView.xaml 的交互逻辑
    /// </summary>
    public partial class BasicDeptView : UserControl
    {
        public BasicDeptView()
        {
            InitializeComponent();
            // Assigned only after the markup is built, so it overrides any DataContext set in
            // XAML.
            DataContext = ViewModelLocator.Create<BasicDeptViewModel>();
        }
    }
}
