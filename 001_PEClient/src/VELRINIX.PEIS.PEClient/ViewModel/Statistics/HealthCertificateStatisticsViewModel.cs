/*
 * Loads health-certificate statistics for a date range, optionally narrows them by a name
 * substring, and counts total and abnormal rows. The constructor sets the range to the last day.
 * The search command runs the load and publishes the rows and counters through notifying
 * properties. Choosing a row fetches examination details for that row's PECode, keeps only rows
 * whose combination code differs from their project number, and rewrites their abnormal prompts as
 * arrows.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using System.Collections.ObjectModel;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;

namespace VELRINIX.PEIS.PEClient.ViewModel.Statistics
{
    public class HealthCertificateStatisticsViewModel : BaseViewModel
    {
        private HealthCertificateStatisticsClientServices _healthCertificateStatisticsClientServices;

        private MedicalRecordDetailClientServices _medicalRecordDetailClientServices;

        public HealthCertificateStatisticsViewModel(HealthCertificateStatisticsClientServices healthCertificateStatisticsClientServices,
         MedicalRecordDetailClientServices medicalRecordDetailClientServices)
        {
            _healthCertificateStatisticsClientServices = healthCertificateStatisticsClientServices;

            _medicalRecordDetailClientServices = medicalRecordDetailClientServices;

            // With construction at 10:00, StartTime is 10:00 the previous day and EndTime is 10:00
            // today, so a first search covers the preceding 24 hours.
            StartTime = DateTime.Now.AddDays(-1);
            EndTime = DateTime.Now;
        }

        private DelegateCommand _searchCmd;
        public DelegateCommand SearchCmd
        {
            get
            {
                return _searchCmd = new DelegateCommand(async () =>
                {
                    await this.GetHealthCertificateStatistics();
                });
            }
        }

        /// <summary>
        /// Any exception is caught and dropped without a message, so after a failure the list and
        /// counters keep whatever was assigned before the failing step.
        /// </summary>
        public async Task GetHealthCertificateStatistics()
        {
            try
            {
                await _healthCertificateStatisticsClientServices.GetHealthCertificateStatistics(StartTime, EndTime);
                var linq = await _healthCertificateStatisticsClientServices.GetHealthCertificateStatistics(StartTime, EndTime);
                HealthCertificateStatisticsDtos = new ObservableCollection<HealthCertificateStatisticsDTO>(linq);
                // A null or empty Name skips filtering. Otherwise Contains makes a case-sensitive
                // substring match, so Name "ab" keeps "xaby" but not "xAby".
                if (!string.IsNullOrEmpty(Name))
                {
                    HealthCertificateStatisticsDtos = new ObservableCollection<HealthCertificateStatisticsDTO>(HealthCertificateStatisticsDtos.Where(q => q.Name.Contains(Name)).ToList());
                }

                // Both counts use the filtered list. With 10 fetched rows, 3 matching Name and 1
                // of those with Result "异常", AllQuantity is 3 and AbnormalQuantity is 1.
                AllQuantity = HealthCertificateStatisticsDtos.Count;
                AbnormalQuantity = HealthCertificateStatisticsDtos.Where(q => q.Result == "异常").ToList().Count();


            }
            catch (Exception)
            {
            }
        }
        #region 展示检查项目
        private DelegateCommand<HealthCertificateStatisticsDTO> _showMedicalRecordDetailCmd;
        public DelegateCommand<HealthCertificateStatisticsDTO> ShowMedicalRecordDetailCmd
        {
            get
            {
                return new Lazy<DelegateCommand<HealthCertificateStatisticsDTO>>(() =>
                {
                    return new DelegateCommand<HealthCertificateStatisticsDTO>(
                        ShowMedicalRecordDetail
                    );
                }).Value;
            }
        }
        /// <summary>
        /// Being async void, it cannot be awaited by the command. Any error, including a null row
        /// failing on PECode, appears only as a message box with the exception text.
        /// </summary>
        private async void ShowMedicalRecordDetail(HealthCertificateStatisticsDTO healthCertificateStatisticsDto)
        {
            try
            {
                var linq = await _medicalRecordDetailClientServices.GetMedicalRecordDetailListByIdPECode(healthCertificateStatisticsDto.PECode);
                // A row whose CombinationCode and ProjectNumber are both "A1" is dropped, while
                // one with "A1" and "A1-03" is kept.
                MedicalRecordDetailDtos = new ObservableCollection<MedicalRecordDetailDTO>(linq.Where(q=>q.CombinationCode!=q.ProjectNumber).ToList());
                // Prompts are rewritten in place after the collection is assigned: "偏高" becomes
                // "↑", "偏低" becomes "↓", "正常" becomes empty, and any other value stays as it is.
                foreach(var item in MedicalRecordDetailDtos )
                {
                    if(item.AbnormalPrompt =="偏高" )
                    {
                        item.AbnormalPrompt = "↑";
                    }
                    else if (item.AbnormalPrompt == "偏低")
                    {
                        item.AbnormalPrompt = "↓";
                    }
                    else if (item.AbnormalPrompt == "正常")
                    {
                        item.AbnormalPrompt = "";
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region 属性， 公共存储  _healthCertificateStatisticsDtos
        private ObservableCollection<HealthCertificateStatisticsDTO> _healthCertificateStatisticsDtos;
        public ObservableCollection<HealthCertificateStatisticsDTO> HealthCertificateStatisticsDtos
        {
            get { return _healthCertificateStatisticsDtos; }
            set
            {
                _healthCertificateStatisticsDtos = value;
                RaisePropertyChanged("HealthCertificateStatisticsDtos");
            }
        }
        #endregion
        #region 属性， 公共存储  _medicalRecordDetailDtos
        private ObservableCollection<MedicalRecordDetailDTO> _medicalRecordDetailDtos;
        public ObservableCollection<MedicalRecordDetailDTO> MedicalRecordDetailDtos
        {
            get { return _medicalRecordDetailDtos; }
            set
            {
                _medicalRecordDetailDtos = value;
                RaisePropertyChanged("MedicalRecordDetailDtos");
            }
        }
        #endregion
        #region 属性， 公共存储  _name
        /// <summary>
        /// Read only during a search, so editing it does not re-filter the list already shown.
        /// </summary>
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");

            }
        }
        #endregion
        #region 属性， 公共存储  _abnormalQuantity
        private int _abnormalQuantity;
        public int AbnormalQuantity
        {
            get { return _abnormalQuantity; }
            set
            {
                _abnormalQuantity = value;
                RaisePropertyChanged("AbnormalQuantity");

            }
        }
        #endregion
        #region 属性， 公共存储  _allQuantity
        /// <summary>
        /// Count after the Name filter, not the total the service returned.
        /// </summary>
        private int _allQuantity;
        public int AllQuantity
        {
            get { return _allQuantity; }
            set
            {
                _allQuantity = value;
                RaisePropertyChanged("AllQuantity");

            }
        }
        #endregion

        #region 属性， 公共存储  _startTime
        private DateTime _startTime;
        public DateTime StartTime
        {
            get { return _startTime; }
            set
            {
                _startTime = value;
                RaisePropertyChanged("StartTime");

            }
        }
        #endregion
        #region 属性， 公共存储  _endTime
        private DateTime _endTime;
        public DateTime EndTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                RaisePropertyChanged("EndTime");

            }
        }
        #endregion
    }
}
