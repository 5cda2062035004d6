/*
 * Code-behind for a window that only calls InitializeComponent to build its XAML layout and adds
 * no logic of its own.
 */
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
using System.Windows;

namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// Physicalexaminationinspection.xaml 的交互逻辑
    /// </summary>
    public partial class Physicalexaminationinspection : Window
    {
        public Physicalexaminationinspection()
        {
            InitializeComponent();
        }
    }
}
