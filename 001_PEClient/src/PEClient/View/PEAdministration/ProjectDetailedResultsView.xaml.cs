/*
 * Code-behind for a window whose constructor only builds the XAML layout through
 * InitializeComponent; it sets no DataContext and handles no events.
 */
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// ProjectDetailedResults.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectDetailedResults : Window
    {
        public ProjectDetailedResults()
        {
            InitializeComponent();
        }
    }
}
