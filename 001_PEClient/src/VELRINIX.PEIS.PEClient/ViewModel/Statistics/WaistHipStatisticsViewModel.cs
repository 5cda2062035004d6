/*
 * Loads waist-hip statistics for a date range that defaults to the last day, publishes the rows,
 * and derives a completion percentage from their status. The search command awaits a private load
 * that runs on a thread-pool task between turning the main window's wait indicator on and off. Any
 * error is shown in a message box.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using System.Collections.ObjectModel;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.Infrastructure.Common.Extensions;

namespace VELRINIX.PEIS.PEClient.ViewModel.Statistics
{
    public class WaistHipStatisticsViewModel: BaseViewModel
    {
        private WaistHipStatisticsClientServices _waistHipStatisticsClientServices;
        public WaistHipStatisticsViewModel(WaistHipStatisticsClientServices waistHipStatisticsClientServices)
        {
          
            _waistHipStatisticsClientServices = waistHipStatisticsClientServices;
            Init();
        }

        /// <summary>
        /// Defaults to the 24 hours before construction, whereas the item and registration-type
        /// searches default to a month.
        /// </summary>
        private void Init()
        {
            RegisterInfoSearchDto = new RegisterInfoDTO();
            RegisterInfoSearchDto.StartDateTime = DateTime.Now.AddDays(-1);
            RegisterInfoSearchDto.EndDateTime = DateTime.Now;

        }

        private DelegateCommand _searchCmd;
        public DelegateCommand SearchCmd
        {
            get
            {
                return _searchCmd = new DelegateCommand(async () =>
                {
                    await this.GetWaistHipStatistics();
                });
            }
        }

        private async Task GetWaistHipStatistics()
        {
            ViewModelLocator.MainWindowViewModel.WaitIndicator(true, "数据加载中");
            try
            {
            await Task.Run(async () =>
            {
                var linq= await _waistHipStatisticsClientServices.GetWaistHipStatistics(RegisterInfoSearchDto);
                WaistHipStatisticsDtos = new ObservableCollection<WaistHipStatisticsDTO>(linq);
                CompletionRate = ((double)linq.ToList().Where(q => q.Status == "已完成").ToList().Count() / linq.Count()*100.0).ToDouble(2).ToString()+ "%";
                return "";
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




        #region 属性， 公共存储  _waistHipStatisticsDtos
        /// <summary>
        /// Replaced whole on each search; CompletionRate is derived from the same fetched rows.
        /// </summary>
        private ObservableCollection<WaistHipStatisticsDTO> _waistHipStatisticsDtos;
        public ObservableCollection<WaistHipStatisticsDTO> WaistHipStatisticsDtos
        {
            get { return _waistHipStatisticsDtos; }
            set
            {
                _waistHipStatisticsDtos = value;
                RaisePropertyChanged("WaistHipStatisticsDtos");

            }
        }
        #endregion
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

        #region 属性， 公共存储  _completionRate
        /// <summary>
        /// Percentage text ending in "%"; null until a search completes.
        /// </summary>
        private string _completionRate;
        public string CompletionRate
        {
            get { return _completionRate; }
            set
            {
                _completionRate = value;
                RaisePropertyChanged("CompletionRate");
            }
        }
        #endregion
    }
}
