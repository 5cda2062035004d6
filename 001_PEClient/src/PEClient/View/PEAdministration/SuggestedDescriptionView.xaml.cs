/*
 * Code-behind for a window whose constructor only builds the XAML layout and adds no further
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// SuggestedDescription.xaml 的交互逻辑
    /// </summary>
    public partial class SuggestedDescriptionView : Window
    {
        public SuggestedDescriptionView()
        {
            InitializeComponent();
        }

    }
}
