/*
 * Code-behind for a window that only loads its XAML; the DataContext must be set by the markup or
 * by the code that opens the window.
 */
using DevExpress.Mvvm.Native;
using VELRINIX.PEIS.DTO.BookingSystem.EFrom;
using VELRINIX.PEIS.PEClient.Model.EForm;
using VELRINIX.PEIS.PEClient.ViewModel.EFrom;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.EFrom
{
    /// <summary>
    /// FillInEFromsView.xaml 的交互逻辑
    /// </summary>
    public partial class FillInEFromsView : Window
    {
        public FillInEFromsView()
        {
            InitializeComponent();
        }
    }
}
