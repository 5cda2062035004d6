/*
 * Backs a window for editing one past-history record. The constructor starts InitAsync without
 * awaiting it, so CodeDictList and DiseaseList start empty and the view updates through
 * property-change notifications once the dictionary load completes. DiseaseList holds the children
 * of the dictionary entry whose PinyinCode is "JBMC". InitAsync(record) hands in the record to
 * edit, and SaveCmd sends that record to the service and closes the window passed as the command
 * parameter.
 */
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.MedicalHistory;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace VELRINIX.PEIS.PEClient.ViewModel.OccupationalDiseases.History
{
    public class PastHistoryViewModel: BaseViewModel
    {
        PECodeDictClientServices _codeDictClientServices;

        PastHistoryClientServices _pastHistoryClientServices;

        /// <summary>
        /// Starts empty so the view has a non-null list to bind to before the dictionary load
        /// finishes.
        /// </summary>
        private List<PECodeDictDTO> _diseaseList = new List<PECodeDictDTO>();
        #region Property

        private RelayCommand<Window> _saveCmd;

        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();

        private PastHistoryRecordDTO _pastHistoryRecordDto = new PastHistoryRecordDTO();

        #endregion

        #region Property

        public PastHistoryViewModel(PECodeDictClientServices codeDictClientServices, PastHistoryClientServices pastHistoryClientServices)
        {
            _codeDictClientServices = codeDictClientServices;
            _pastHistoryClientServices = pastHistoryClientServices;
            InitAsync();
        }

        public async Task InitAsync()
        {
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
            DiseaseList = GetPECodeDictDtoByPidPinyin("JBMC");
        }

        /// <summary>
        /// 通过父级获取数据字典
        /// </summary>
        /// <param name="pinyin"></param>
        /// <returns></returns>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            // Takes the first entry with a matching PinyinCode, or null when none matches; for
            // example, an entry with Id 12 yields "12", which the return below parses back to
            // match ParentId 12.
            string codeDictDto = CodeDictList.Where(q => q.PinyinCode == pinyin).FirstOrDefault()?.Id.ToInt().ToString();
            if (codeDictDto == null)
            {
                // Returns an empty list rather than null when the code is missing, so the bound
                // list simply shows nothing.
                return new List<PECodeDictDTO>();
            }
            // If several entries share the pinyin code, only the children of the first one are
            // returned.
            return CodeDictList.Where(q => q.ParentId == long.Parse(codeDictDto)).ToList();

        }


        public async Task InitAsync(PastHistoryRecordDTO pastHistoryRecordDto)
        {
            // new DateTime() is DateTime.MinValue, the default of an unset date, so a record with
            // no diagnosis date is shown with the current time.
            if (pastHistoryRecordDto.DiagnosisDate == new DateTime())
            {
                pastHistoryRecordDto.DiagnosisDate = DateTime.Now;
            }

            PastHistoryRecordDto = pastHistoryRecordDto;
        }

        #endregion

        #region Command

        public RelayCommand<Window> SaveCmd
        {
            get
            {
                // The command is created on first access and then cached, so every later binding
                // gets the same instance.
                return _saveCmd ??
                    (_saveCmd = new RelayCommand<Window>(async (header) =>
                    {
                        var result = await _pastHistoryClientServices.SavePastHistoryRecord(PastHistoryRecordDto);
                        // When Success is false nothing is shown and the window stays open.
                        if (result.Success)
                        {                        
                            NotificationExtensions.SuccessNotificationWindow("提示", "保存成功");
                            header.Close();
                        }
                    }));
            }
        }

        #endregion


        public virtual List<PECodeDictDTO> DiseaseList
        {
            get => _diseaseList;
            set
            {
                _diseaseList = value;
                RaisePropertyChanged(() => DiseaseList);
            }
        }

        public virtual List<PECodeDictDTO> CodeDictList
        {
            get => _codeDictList;
            set
            {
                _codeDictList = value;
                RaisePropertyChanged(() => CodeDictList);
            }
        }

        public virtual PastHistoryRecordDTO PastHistoryRecordDto
        {
            get => _pastHistoryRecordDto;
            set
            {
                _pastHistoryRecordDto = value;
                RaisePropertyChanged(() => PastHistoryRecordDto);
            }
        }

    }
}
