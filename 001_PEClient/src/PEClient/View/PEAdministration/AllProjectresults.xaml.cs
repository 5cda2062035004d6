/*
 * Code-behind for a WPF window whose constructor only builds the XAML-defined content; no view
 * model is attached in this code.
 */
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// AllProjectresults.xaml 的交互逻辑
    /// </summary>
    public partial class AllProjectresults : Window
    {
        public AllProjectresults()
        {
            InitializeComponent();
        }
    }
}
