/*
 * User control code-behind that only builds its XAML content; since it sets no DataContext here,
 * it inherits one from its parent element.
 */
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.Statistics;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.Statistics
{
    /// <summary>
    /// ItemsStatisticsView.xaml 的交互逻辑
    /// </summary>
    public partial class ItemsStatisticsView : UserControl
    {
        public ItemsStatisticsView()
        {
            InitializeComponent();
        }
    }
}
