/*
 * Shows all service configuration entries and lets the user save or delete one entry at a time
 * through the service configuration client service. The constructor starts an initial load. After
 * each save or delete, the command reports success or failure and then reloads the whole list by
 * replacing ServiceConfigList with a fresh collection, so the view rebinds to the state the server
 * returns.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.SystemConfig;
using VELRINIX.PEIS.DTO.BookingSystem.SystemConfig;
using VELRINIX.PEIS.PEClient.Extensions;

namespace VELRINIX.PEIS.PEClient.ViewModel.SystemConfig
{
    /// <summary>
    /// 服务配置
    /// </summary>
    public class ServiceConfigViewModel : BaseViewModel
    {
        private readonly ServiceConfigClientServices _serviceConfigClientServices;
        private ObservableCollection<ServiceConfigDTO> _serviceConfigList = new ObservableCollection<ServiceConfigDTO>();

        public ServiceConfigViewModel(ServiceConfigClientServices serviceConfigClientServices)
        {
            _serviceConfigClientServices = serviceConfigClientServices;
            // Load is not awaited, so the constructor returns before the data arrives; until then
            // the list is the empty collection from the field initialiser.
            Load();
        }

        public ObservableCollection<ServiceConfigDTO> ServiceConfigList
        {
            get { return _serviceConfigList; }
            set { _serviceConfigList = value; RaisePropertyChanged("ServiceConfigList"); }
        }

        /// <summary>
        /// 保存一条配置
        /// </summary>
        public RelayCommand<ServiceConfigDTO> SaveCmd => new RelayCommand<ServiceConfigDTO>(async serviceConfig =>
        {
            // A null parameter sends nothing and skips both the notification and the reload.
            if (serviceConfig == null)
            {
                return;
            }
            var result = await _serviceConfigClientServices.SaveServiceConfig(serviceConfig);
            Notify(result.Success, "保存");
            // The reload runs even when the save failed.
            await Load();
        });

        /// <summary>
        /// 删除一条配置
        /// </summary>
        public RelayCommand<ServiceConfigDTO> DelCmd => new RelayCommand<ServiceConfigDTO>(async serviceConfig =>
        {
            if (serviceConfig == null)
            {
                return;
            }
            var result = await _serviceConfigClientServices.DelServiceConfig(serviceConfig);
            Notify(result.Success, "删除");
            await Load();
        });

        private async Task Load()
        {
            // Replacing the collection, rather than clearing and refilling it, raises one property
            // change for the whole list.
            ServiceConfigList = new ObservableCollection<ServiceConfigDTO>(await _serviceConfigClientServices.GetAllServiceConfigs());
        }

        /// <summary>
        /// action is the verb shown before 成功 or 失败 in the notification.
        /// </summary>
        private static void Notify(bool success, string action)
        {
            if (success)
            {
                "提示".SuccessNotificationWindow(action + "成功");
            }
            else
            {
                "提示".FailNotificationWindow(action + "失败");
            }
        }
    }
}
