/*
 * Code-behind for a user control that builds its XAML, then binds it to a
 * GuideSheetRecyclingViewModel obtained from ViewModelLocator.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.DocumentManagement;

namespace VELRINIX.PEIS.PEClient.View.DocumentManagement
{
    /// <summary>
    /// GuideSheetRecyclingView.xaml 的交互逻辑
    /// </summary>
    public partial class GuideSheetRecyclingView : UserControl
    {
        public GuideSheetRecyclingView()
        {
            InitializeComponent();
            // Runs after InitializeComponent so this view model replaces any DataContext given in
            // markup.
            DataContext = ViewModelLocator.Create<GuideSheetRecyclingViewModel>();
        }
    }
}
