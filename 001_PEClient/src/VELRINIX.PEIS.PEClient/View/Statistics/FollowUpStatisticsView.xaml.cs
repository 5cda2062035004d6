/*
 * User control whose code-behind only loads its XAML through InitializeComponent, with no data
 * context or handlers added.
 */
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.Statistics
{
    /// <summary>
    /// FollowUpStatisticsView.xaml 的交互逻辑
    /// </summary>
    public partial class FollowUpStatisticsView : UserControl
    {
        public FollowUpStatisticsView()
        {
            InitializeComponent();
        }
    }
}
