/*
 * Code-behind for a window that only loads its XAML; its DataContext has to be supplied by the
 * markup or by the caller before bindings resolve.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Grid;
using VELRINIX.PEIS.PEClient.ViewModel.Dict;

namespace VELRINIX.PEIS.PEClient.View.Dict
{
    /// <summary>
    /// EditProjectResultsView.xaml 的交互逻辑
    /// </summary>
    public partial class EditProjectResultsView : Window
    {
        public EditProjectResultsView()
        {
            InitializeComponent();
        }
    }
}
