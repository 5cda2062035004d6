/*
 * Code-behind for a window that only loads its XAML, leaving the DataContext to the markup or the
 * opener.
 */
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.DocumentManagement
{
    /// <summary>
    /// GuideSheetRecyclingDetailedView.xaml 的交互逻辑
    /// </summary>
    public partial class GuideSheetRecyclingDetailedView : Window
    {
        public GuideSheetRecyclingDetailedView()
        {
            InitializeComponent();
        }
    }
}
