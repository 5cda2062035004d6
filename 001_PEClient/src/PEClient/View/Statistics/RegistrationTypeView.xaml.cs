/*
 * User control code-behind whose constructor only builds the XAML content, with no DataContext or
 * logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.Statistics
{
    /// <summary>
    /// RegistrationTypeView.xaml 的交互逻辑
    /// </summary>
    public partial class RegistrationTypeView : UserControl
    {
        public RegistrationTypeView()
        {
            InitializeComponent();
        }
    }
}
