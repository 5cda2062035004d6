/*
 * Window whose behaviour lives entirely in its XAML; the code-behind only runs
 * InitializeComponent.
 */
using System.Windows;

namespace VELRINIX.PEIS.PEClient.View.Statistics
{
    /// <summary>
    /// FillInRecordsView.xaml 的交互逻辑
    /// </summary>
    public partial class FillInRecordsView : Window
    {
        public FillInRecordsView()
        {
            InitializeComponent();
        }
    }
}
