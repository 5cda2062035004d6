/*
 * Loads and filters list data for the information list view: registration search results, work
 * types, unit groups and occupational subclasses. GetAllRegisterInfo reads filter switches from
 * app settings into RegisterInfoSearchDto, calls the patient register service, narrows the result
 * in memory and publishes it to RegisterInfoSearchList. Choosing a unit through GetAllUnitGroupCmd
 * loads that unit's groups for its current batch and writes the unit into RegisterInfoRecordDto.
 * FilterWorkTypeList rebuilds WorkTypeList through AllWorkType before narrowing it by name.
 */
namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    using Core.Entities.TJ.Unit;
    using DTO.BookingSystem.PE;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using Infrastructure.Common.AutoMapper;
    using PEClient.Extensions;
    using System;
    using System.Collections.ObjectModel;
    using System.Configuration;
    using System.Linq;
    using System.Threading.Tasks;
    using VELRINIX.PEIS.DTO;


    public partial class InformationListViewModel : ViewModelBase
    {
        #region 查询列表数据
        /// <summary>
        /// 获取所有个人
        /// </summary>
        public async Task GetAllRegisterInfo()
        {
            //过滤条件和控制开关
            IsRegistrationListFiltering = Convert.ToBoolean(ConfigurationManager.AppSettings["IsRegistrationListFiltering"]);
            // Convert.ToBoolean returns false for a missing (null) setting, so each switch stays
            // off unless its key holds a true value.
            this.RegisterInfoSearchDto.RegistrationListFiltering = ConfigurationManager.AppSettings["RegistrationListFiltering"];

            IsRegistrationListNotFiltering = Convert.ToBoolean(ConfigurationManager.AppSettings["IsRegistrationListNotFiltering"]);
            this.RegisterInfoSearchDto.RegistrationListNotFiltering = ConfigurationManager.AppSettings["RegistrationListNotFiltering"];

            #region 基础过滤用户
            // When a switch is off, the matching filter text is cleared so the service receives
            // null instead of the configured value.
            if (!IsRegistrationListFiltering)
            {
                RegisterInfoSearchDto.RegistrationListFiltering = null;
            }
            if (!IsRegistrationListNotFiltering)
            {
                RegisterInfoSearchDto.RegistrationListNotFiltering = null;
            }
            #endregion

            // The service result is narrowed further on the client, and each Where replaces the
            // list, so all the filters below combine with AND.
            var registerInfoList = await _patientRegisterClientServices.GetRegisterInfoSearchsDto(RegisterInfoSearchDto);
            // The unit, group and individual filters apply only when no PECode is given; a search
            // by PECode skips them.
            if (string.IsNullOrEmpty(RegisterInfoSearchDto.MedicalRegisterDto.PECode))
            {
                if (SearchPEType == false)
                {
                    // Whitespace-only unit numbers are ignored here, but the match below compares
                    // against the untrimmed value.
                    if (RegisterInfoSearchDto.MedicalRegisterDto.UnitNumber != null && !string.IsNullOrEmpty(RegisterInfoSearchDto.MedicalRegisterDto.UnitNumber.Trim()))
                    {
                        registerInfoList = registerInfoList.Where(q => q.UnitNumber == RegisterInfoSearchDto.MedicalRegisterDto.UnitNumber).ToList();
                    }
                    else
                    {
                        // This drops only rows whose unit number is 99999 and whose unit type is
                        // 个人 together. The other branch keeps rows matching either one, so a row
                        // with unit number 99999 and another type passes both.
                        registerInfoList = registerInfoList.Where(q => (q.UnitNumber != "99999" || q.UnitType != "个人")).ToList();
                    }

                    // The group filter is applied on top of the unit filter, with the same
                    // whitespace rule.
                    if (RegisterInfoSearchDto.MedicalRegisterDto.GroupNumber != null && !string.IsNullOrEmpty(RegisterInfoSearchDto.MedicalRegisterDto.GroupNumber.Trim()))
                    {
                        registerInfoList = registerInfoList.Where(q => q.GroupNumber == RegisterInfoSearchDto.MedicalRegisterDto.GroupNumber).ToList();
                    }
                }
                else
                {
                    registerInfoList = registerInfoList.Where(q => (q.UnitNumber == "99999" || q.UnitType == "个人")).ToList();
                }
            }

            if (!string.IsNullOrEmpty(RegisterInfoSearchDto.MedicalArchiveDto.Name))
            {
                // Name must match exactly, not as a substring.
                registerInfoList = registerInfoList.Where(q => q.Name == RegisterInfoSearchDto.MedicalArchiveDto.Name).ToList();
            }


            //1、体检号（查询条件加上体检号）PECode不为空
            //2、查询结果有且仅有一条
            //3、需要根据体检号（PECode）判断是否已经查找过
            if (!string.IsNullOrEmpty(RegisterInfoSearchDto.MedicalRegisterDto.PECode) && registerInfoList.Count == 1 && this.PECode != RegisterInfoSearchDto.MedicalRegisterDto.PECode)
            {
                // This runs only when a PECode search returns exactly one row for a PECode not
                // already stored. Storing it first means repeating the same search does not reload
                // the head image and occupational disease data.
                this.PECode = RegisterInfoSearchDto.MedicalRegisterDto.PECode;
                GetHeadImage();

                // This call is not awaited, so the list below is published without waiting for it.
                InitOccupationalDiseaseSearchDtoAsync(RegisterInfoSearchDto.MedicalRegisterDto.PECode);
            }

            // Rows are ordered by PECode as strings, highest first.
            this.RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(registerInfoList.OrderByDescending(q => q.PECode));
        }


        public void AllWorkType()
        {
            // A null lookup result falls back to an empty list, so the ObservableCollection
            // constructor never receives null.
            this.WorkTypeList = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("GZ") ?? new System.Collections.Generic.List<PECodeDictDTO>());
        }
        #endregion
        #region 单位组
        /// <summary>
        /// 单位组
        /// </summary>
        public async Task GetAllUnitGroup(string UnitNumber)
        {
            var preUnitNumber = "";
            if (preUnitNumber == "" || preUnitNumber != UnitNumber)
            {
                // For any unit other than 99999, the group details are first reloaded with an
                // empty key.
                if (UnitNumber != "99999")
                {
                    GetAllUnitGroupDetails("");
                }
                UnitRecordDTO unitRecordDto = await _unitRecordClientServices.GetUnitRecordCode(UnitNumber);
                var batch = "";
                // With no open batch, a warning is shown and the method returns before
                // UnitGroupList or RegisterInfoRecordDto change.
                if (unitRecordDto.UnitRecordNo != null)
                {
                    batch = unitRecordDto.UnitRecordNo.ToString();
                }
                else
                {
                    NotificationExtensions.WarningNotificationWindow("提示", "该单位未开启新的批次");
                    return;
                }
                var unitGroupList = await _unitGroupClientServices.GetAllUnitGroup(UnitNumber);
                // Only groups whose UnitRecordNo equals the current batch string are kept.
                this.UnitGroupList = (unitGroupList.Where(q => q.UnitRecordNo == batch)).ToList();

                // The unit is written to a mapped copy that is then assigned back whole, replacing
                // the record object instead of editing it in place.
                var temp = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                temp.MedicalRegisterDto.UnitNumber = UnitNumber;
                // In add mode the group is cleared so a group picked under the previous unit is
                // not kept.
                if (this.IsAdd)
                {
                    temp.MedicalRegisterDto.GroupNumber = null;
                }

                this.RegisterInfoRecordDto = temp;
                preUnitNumber = UnitNumber;
            }
        }

        public RelayCommand<UnitCodeDTO> GetAllUnitGroupCmd
        {
            get
            {
                // Each read of the property builds a new command and stores it in the backing
                // field.
                return this._getAllUnitGroupCmd = new RelayCommand<UnitCodeDTO>(
                   async unitCodeDto =>
                   {
                       if (unitCodeDto != null)
                       {
                           // Both loads start without being awaited and use the selected unit's
                           // number; a null selection does nothing.
                           this.GetAllUnitGroup(unitCodeDto.UnitNumber);
                           this.GetAllDepartment(unitCodeDto.UnitNumber);
                       }
                   });
            }
        }
        #endregion

        #region 职业分类

        public RelayCommand<PECodeDictDTO> GetOccupationalSubclassCmd
        {
            get
            {
                return this._getOccupationalSubclassCmd = new RelayCommand<PECodeDictDTO>(
                   async peCodeDictDto =>
                   {
                       if (peCodeDictDto != null)
                       {
                           // Subclasses are the CodeDictList entries whose ParentId equals the
                           // selected item's Id.
                           this.OccupationalSubclassList = new ObservableCollection<PECodeDictDTO>(this.CodeDictList.Where(q=>q.ParentId == peCodeDictDto.Id).ToList());
                       }
                   });
            }
        }
        #endregion
        #region  职业类别
        /// <summary>
        /// 职业类别
        /// </summary>
        public void FilterWorkTypeList(string workName)
        {
            // The full list is reloaded first, so each filter starts from all work types, not from
            // the previous result; an empty string matches every name.
            this.AllWorkType();
            if (workName!=null)
            {
                this.WorkTypeList = new ObservableCollection<PECodeDictDTO>(this.WorkTypeList.Where(q=>q.DictName.Contains(workName)).ToList());
            }
        }
        #endregion






    }
}
