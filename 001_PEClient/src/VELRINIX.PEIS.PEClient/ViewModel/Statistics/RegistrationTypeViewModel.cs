/*
 * Fetches registration-type statistics for a date range that defaults to the last month and
 * publishes them for binding. The search command awaits a private load that runs the service call
 * on a thread-pool task and shows any error in a message box. A finally block turns the main
 * window's wait indicator off, so the indicator clears on success and failure alike.
 */
using System;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using System.Collections.ObjectModel;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics;
using VELRINIX.PEIS.DTO.BookingSystem.PE;

namespace VELRINIX.PEIS.PEClient.ViewModel.Statistics
{
    public class RegistrationTypeViewModel : BaseViewModel
    {
        private RegistrationTypeStatisticsClientServices _registrationTypeStatisticsClientServices;

        public RegistrationTypeViewModel(RegistrationTypeStatisticsClientServices registrationTypeStatisticsClientServices)
        {
            _registrationTypeStatisticsClientServices = registrationTypeStatisticsClientServices;
            Init();
        }

        /// <summary>
        /// AddMonths clamps to the shorter month, so when run on 31 May the default start is 30
        /// April.
        /// </summary>
        public void Init()
        {
            RegisterInfoSearchDto = new RegisterInfoDTO();
            RegisterInfoSearchDto.StartDateTime = DateTime.Now.AddMonths(-1);
            RegisterInfoSearchDto.EndDateTime = DateTime.Now;

        }

        private DelegateCommand _searchCmd;
        public DelegateCommand SearchCmd
        {
            get
            {
                return _searchCmd = new DelegateCommand(async () =>
                {
                    await this.GetRegistrationTypeStatisticsDtos();
                });
            }
        }

        private async Task GetRegistrationTypeStatisticsDtos()
        {
            ViewModelLocator.MainWindowViewModel.WaitIndicator(true, "数据加载中");
            try
            {
            // The whole RegisterInfoSearchDto goes to the service, so any other fields bound onto
            // it are sent along with the two dates.
            await Task.Run(async () =>
            {
                var registrationTypeStatisticsDtos = await _registrationTypeStatisticsClientServices.GetRegistrationTypeStatistics(RegisterInfoSearchDto);
                // The earlier collection stays until the fetch returns and is then replaced whole.
                // If the call throws, this assignment is skipped and the old rows remain.
                RegistrationTypeStatisticsDtos = new ObservableCollection<RegistrationTypeStatisticsDTO>(registrationTypeStatisticsDtos);
            });
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            finally
            {
            ViewModelLocator.MainWindowViewModel.WaitIndicator(false, "数据加载中");
            }
        }


        #region 属性， 公共存储  _registerInfoSearchDto
        private RegisterInfoDTO _registerInfoSearchDto;
        public RegisterInfoDTO RegisterInfoSearchDto
        {
            get { return _registerInfoSearchDto; }
            set
            {
                _registerInfoSearchDto = value;
                RaisePropertyChanged("RegisterInfoSearchDto");
            }
        }
        #endregion
        #region 属性， 公共存储  _registrationTypeStatisticsDtos
        public ObservableCollection<RegistrationTypeStatisticsDTO> _registrationTypeStatisticsDtos;
        public ObservableCollection<RegistrationTypeStatisticsDTO> RegistrationTypeStatisticsDtos
        {
            get { return _registrationTypeStatisticsDtos; }
            set
            {
                _registrationTypeStatisticsDtos = value;
                RaisePropertyChanged("RegistrationTypeStatisticsDtos");
            }
        }
        #endregion
    }
}
