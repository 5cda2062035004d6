/*
 * Code-behind for a user control that builds its XAML layout and then creates a
 * ReservationRegistrationViewModel through ViewModelLocator as its DataContext, so bindings
 * resolve against that view model.
 */
using VELRINIX.PEIS.PEClient.ViewModel;
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.PEAdministration
{
    /// <summary>
    /// ReservationRegistrationView.xaml 的交互逻辑
    /// </summary>
    public partial class ReservationRegistrationView : UserControl
    {
        public ReservationRegistrationView()
        {
            InitializeComponent();

            DataContext = ViewModelLocator.Create<ReservationRegistrationViewModel>();
        }
    }
}
