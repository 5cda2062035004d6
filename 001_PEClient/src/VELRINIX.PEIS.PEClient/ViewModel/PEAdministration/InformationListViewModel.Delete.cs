/*
 * Deletes a patient's registration record through the register client service, using its PE code,
 * and then shows a success or failure notification with the service's message. The notification is
 * dispatched onto the WPF UI thread.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.Extensions;
using System.Windows;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class InformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// The expression-bodied property builds a new RelayCommand on every read. Its parameter is
        /// the RegisterInfoDTO passed from the binding.
        /// </summary>
        public RelayCommand<RegisterInfoDTO> DeleteCmd => new (DeleteAsync);

        private async void DeleteAsync(RegisterInfoDTO registerInfoDto)
        {
            var result = await _patientRegisterClientServices.DeleteByPECode(registerInfoDto.MedicalRegisterDto.
                PECode);
            var delete = result;
            if (delete.Success)
            {
                // Dispatcher.Invoke marshals the notification onto the UI thread, because the code
                // after the await is not guaranteed to resume there.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    NotificationExtensions.SuccessNotificationWindow("提示", delete.Message);
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    NotificationExtensions.FailNotificationWindow("提示", $"删除个人信息失败:{delete.Message}");
                });
            }
        }
    }
}
