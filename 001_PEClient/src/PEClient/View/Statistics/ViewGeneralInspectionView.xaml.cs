/*
 * WPF window code-behind that only builds its XAML content; no view model or handlers are attached
 * here.
 */
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.Statistics
{
    /// <summary>
    /// ViewGeneralInspectionView.xaml 的交互逻辑
    /// </summary>
    public partial class ViewGeneralInspectionView : Window
    {
        public ViewGeneralInspectionView()
        {
            InitializeComponent();
        }
    }
}
