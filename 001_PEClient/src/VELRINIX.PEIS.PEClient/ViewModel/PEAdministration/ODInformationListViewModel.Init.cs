/*
 * Loads the reference data and the registration list for a registration screen, and reloads or
 * narrows parts of it as the user changes selections. InitAsync runs its loading on a background
 * task behind the main window's wait indicator. It builds a blank record with a generated PE code,
 * fills the dictionaries, units, combinations and plans, and then starts GetAllRegisterInfo. That
 * method queries registrations from the current search DTO and narrows the result on the client.
 * CodeDictList loaded here is later read by the dictionary lookups, the occupational subclass
 * command and the work type filter, so InitAsync must run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// 职业病信息登记列表视图模型
    /// </summary>
    public partial class ODInformationListViewModel : ViewModelBase
    {
        #region 方法

        /// <summary>
        /// 初始化加载方法
        /// </summary>
        public async Task InitAsync()
        {
            var main = ViewModelLocator.MainWindowViewModel;
            main.WaitIndicator(true, "数据加载中");
            // The body runs on a thread-pool thread and sets properties from there; only the
            // department menu post and the warning window are explicitly sent to the UI
            // dispatcher.
            await Task.Run(async () =>
            {
                try
                {
                    // Only the exact string "1" shows the save-information area; any other value,
                    // including null, collapses it.
                    if (LoginUserInstanceModel.SaveInformationVisibility == "1")
                    {
                        SaveInformationVisibility = Visibility.Visible;
                    }
                    else
                    {
                        SaveInformationVisibility = Visibility.Collapsed;
                    }
                    ListWidth = 0;
                    DisplayListButtonWidth = 35;

                    RegistrantList = await _employeeClientServices.GetEmployee();
                    //科室列表
                    ThreadPool.QueueUserWorkItem(a =>
                    {
                        // The work item installs a dispatcher-backed synchronization context on
                        // its own thread, so Post queues the lambda onto the UI dispatcher; the
                        // menu is built on the UI thread while the outer loading goes on without
                        // waiting for it.
                        SynchronizationContext.SetSynchronizationContext(
                            new DispatcherSynchronizationContext(Application.Current.Dispatcher));
                        SynchronizationContext.Current.Post(async b =>
                        {
                            // "全部" is always the first entry, followed by the names of departments
                            // whose IsShow is "1", in the order the service returns them.
                            ItemsMenus = new ObservableCollection<string>();
                            ItemsMenus.Add("全部");
                            DepartmentCodeList = await _departmentCodeClientServices.GetAllDepartmentCode();
                            foreach (var item in DepartmentCodeList.Where(q => q.IsShow == "1").ToList())
                            {
                                ItemsMenus.Add(item.DeptName);

                            }
                        }, null);

                    });

                    IsAdd = true;
                    IsVisibility = Visibility.Visible;
                    PackageWidth = "auto";
                    IsVisibilityInformation = Visibility.Collapsed;
                    IsVisibilityWorkTypeOtherName = Visibility.Collapsed;
                    IsOccupationalDiseases = true;

                    // The blank record starts with empty archive, register, summary and detail
                    // objects, so later code can assign nested properties such as PECode without
                    // null checks.
                    RegisterInfoRecordDto = new RegisterInfoDTO()
                    {
                        MedicalArchiveDto = new MedicalArchiveDTO(),
                        MedicalRegisterDto = new MedicalRegisterDTO(),
                        MedicalSummaryDtos = new List<MedicalSummaryDTO>(),
                        MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>()
                    };
                    ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                    // Each initialisation generates a new PE code for the blank record, and both
                    // the register date and the PE date start at the current time.
                    RegisterInfoRecordDto.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();
                    RegisterInfoRecordDto.MedicalRegisterDto.RegisterDate = DateTime.Now;
                    RegisterInfoRecordDto.MedicalRegisterDto.PEDate = DateTime.Now;
                    RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType = "01";
                    RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber = "99999";
                    Birthday = DateTime.Now;
                    SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                    IsHitTestVisible = true;
                    SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
                    SexSelected = true;
                    RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors = "";

                    IsEnabled = true;
                    PEType = false;
                    RecheckPECodeVisibility = Visibility.Collapsed;
                    // Convert.ToBoolean returns false for a missing setting (null) and throws
                    // FormatException for text other than "True" or "False" (ignoring case), which
                    // the catch below reports as a warning, skipping the rest of the loading.
                    IsLisBarcode = Convert.ToBoolean(ConfigurationManager.AppSettings["PrintLisBarcode"]);
                    IsGuidanceSheet = Convert.ToBoolean(ConfigurationManager.AppSettings["PrintGuidanceSheet"]);
                    IsDefaultPackage = Convert.ToBoolean(ConfigurationManager.AppSettings["IsDefaultPackage"]);
                    var unitCodeList = await _unitClientServices.GetAllUnitCodes();
                    UnitCodeList = unitCodeList.Where(q => q.UnitNumber != "99999").ToList();
                    CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
                    ProjectCodeDtos = _medicalPlanClientServices.GetAllProjectCodeDtoList();
                    // GetCodeDictTree is given only the root entries (ParentId 0); the flat lists
                    // below are looked up by the code strings passed in.
                    var treeSelectlist = GetCodeDictTree(CodeDictList.Where(q => q.ParentId == 0).ToList());
                    CertificatesTypeList = GetPECodeDictDtoByPidPinyin("ZJLB");
                    MaritalStatusList = GetPECodeDictDtoByPidPinyin("HYZK");
                    JobStateList = GetPECodeDictDtoByPidPinyin("ZGZT");
                    CombinationDetails = _combinationDetailedClientServices.GetAllCombinationDetails();
                    HISContrast = await _hISContrastClientServices.GetHISContrasts();

                    // A null lookup result is replaced by an empty list, so the bound collection
                    // is never null.
                    WorkTypeList = new ObservableCollection<PECodeDictDTO>(
                        GetPECodeDictDtoByPidPinyin("GZ") ?? new List<PECodeDictDTO>());
                    OccupationList = new ObservableCollection<PECodeDictDTO>(
                        GetPECodeDictDtoByPidPinyin("ZYFL") ?? new List<PECodeDictDTO>());

                    RiskFactors = new ObservableCollection<CodeDictTreeModel>();
                    // The risk factors are flattened two levels: the children of each child of the
                    // node named "危害因素" are appended to RiskFactorsKeep, so two categories holding
                    // 3 and 4 entries give 7 entries.
                    RiskFactorsList = treeSelectlist.Where(q => q.Name == "危害因素")
                        .FirstOrDefault();
                    foreach (var item in RiskFactorsList.Children)
                    {
                        RiskFactorsKeep.AddRange(item.Children);
                    }

                    // RiskFactors gets its own collection built from RiskFactorsKeep, so changes
                    // to one collection don't change the other.
                    RiskFactors = new ObservableCollection<CodeDictTreeModel>(RiskFactorsKeep);

                    // Combinations are fetched only when CombinationList is null or empty, so a
                    // list that is already populated is kept when InitAsync runs again.
                    if (CombinationList == null || CombinationList == new ObservableCollection<PEItemCodeDTO>() ||
                        CombinationList.Count == 0)
                    {
                        CombinationList =
                            new ObservableCollection<PEItemCodeDTO>(
                                _medicalPlanClientServices.GetAllCombinationListDto());

                        // The shown list keeps only combinations whose Sign is "0", while
                        // CombinationKeepList gets a second, unfiltered fetch of all combinations.
                        CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList
                            .Where(q => q.Sign == "0").ToList());

                        CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices
                            .GetAllCombinationListDto());
                    }
                    // ProjectCodeKeepList refers to the same collection instance as
                    // CombinationList, not to a copy.
                    ProjectCodeKeepList = CombinationList;


                    // Plans are likewise fetched only when the list is null or empty;
                    // MedicalPlanDtos shows those with PackageType "0", "2" or "3", with the
                    // highest DisplayOrder first.
                    if (MedicalPlanDtolist == null ||
                        MedicalPlanDtolist == new ObservableCollection<MedicalPlanTypeDTO>() ||
                        MedicalPlanDtolist.Count == 0)
                    {
                        MedicalPlanDtolist = new ObservableCollection<MedicalPlanTypeDTO>(_medicalPlanClientServices
                            .GetMedicalPlanList());
                        MedicalPlanDtolist =
                            new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtolist.ToList());


                        //体检项目列表
                        MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtolist.Where(q =>
                                q.PackageType == "2" || q.PackageType == "0" || q.PackageType == "3")
                            .OrderByDescending(q => q.DisplayOrder).ToList());
                    }

                    // The returned task is not awaited, so the department fetch on the next line
                    // starts as soon as GetAllRegisterInfo reaches its first await.
                    GetAllRegisterInfo();
                    DepartmentCodeList = await _departmentCodeClientServices.GetAllDepartmentCode();
                }
                catch (Exception ex)
                {
                    // The catch runs on the background thread, so the warning window is opened
                    // through the UI dispatcher.
                    Application.Current.Dispatcher.Invoke(() =>
                        NotificationExtensions.WarningNotificationWindow("提示", ex.Message));
                }
            });

            main.WaitIndicator(false, "数据加载中");
        }


        /// <summary>
        /// 获取登记信息列表
        /// </summary>
        /// <returns></returns>
        public async Task GetAllRegisterInfo()
        {
            // Both filter strings are read into the search DTO and then set to null when their
            // boolean switch is off, so the service receives a filter only while its switch reads
            // true.
            IsRegistrationListFiltering = Convert.ToBoolean(ConfigurationManager.AppSettings["IsRegistrationListFiltering"]);
            RegisterInfoSearchDto.RegistrationListFiltering = ConfigurationManager.AppSettings["RegistrationListFiltering"];
            IsRegistrationListNotFiltering = Convert.ToBoolean(ConfigurationManager.AppSettings["IsRegistrationListNotFiltering"]);
            RegisterInfoSearchDto.RegistrationListNotFiltering = ConfigurationManager.AppSettings["RegistrationListNotFiltering"];
            if (!IsRegistrationListFiltering)
            {
                RegisterInfoSearchDto.RegistrationListFiltering = null;
            }
            if (!IsRegistrationListNotFiltering)
            {
                RegisterInfoSearchDto.RegistrationListNotFiltering = null;
            }

            // Formatting and reparsing widens the range to whole days: a start time of 14:30
            // becomes 00:00:00 of that day, and the end becomes 23:59:59 of its day.
            RegisterInfoSearchDto.StartDateTime = RegisterInfoSearchDto.StartDateTime.ToString("yyyy-MM-dd 00:00:00").ToDateTime();
            RegisterInfoSearchDto.EndDateTime = RegisterInfoSearchDto.EndDateTime.ToString("yyyy-MM-dd 23:59:59").ToDateTime();
            // The client-side unit, group and type filters below apply only when no PE code was
            // entered; a PE code search still gets the name filter.
            var registerInfo = await _patientRegisterClientServices.GetRegisterInfoSearchsDto(RegisterInfoSearchDto);

            if (string.IsNullOrEmpty(RegisterInfoSearchDto.MedicalRegisterDto.PECode))
            {
                // With SearchPEType false, a non-blank unit number keeps only that unit, and
                // without one, rows with both unit "99999" and UnitType "个人" are dropped; a
                // non-blank group number then narrows by exact match. With SearchPEType true, only
                // rows with unit "99999" or UnitType "个人" are kept.
                if (SearchPEType == false)
                {
                    if (RegisterInfoSearchDto.MedicalRegisterDto.UnitNumber != null && !string.IsNullOrEmpty(RegisterInfoSearchDto.MedicalRegisterDto.UnitNumber.Trim()))
                    {
                        registerInfo = registerInfo.Where(q => q.UnitNumber == RegisterInfoSearchDto.MedicalRegisterDto.UnitNumber).ToList();
                    }
                    else
                    {
                        registerInfo = registerInfo.Where(q => !(q.UnitNumber == "99999" && q.UnitType == "个人")).ToList();
                    }
                    if (RegisterInfoSearchDto.MedicalRegisterDto.GroupNumber != null && !string.IsNullOrEmpty(RegisterInfoSearchDto.MedicalRegisterDto.GroupNumber.Trim()))
                    {
                        registerInfo = registerInfo.Where(q => q.GroupNumber == RegisterInfoSearchDto.MedicalRegisterDto.GroupNumber).ToList();
                    }
                }
                else
                {
                    registerInfo = registerInfo.Where(q => q.UnitNumber == "99999" || q.UnitType == "个人").ToList();
                }
            }

            // The name filter uses exact equality, not a substring match.
            if (!string.IsNullOrEmpty(RegisterInfoSearchDto.MedicalArchiveDto.Name))
            {
                registerInfo = registerInfo.Where(q => q.Name == RegisterInfoSearchDto.MedicalArchiveDto.Name)
                    .ToList();
            }

            // A PE code search with exactly one hit makes that code current and loads its head
            // image and details, but only when it differs from PECode: with current "A", searching
            // "B" loads B, and searching "B" again loads nothing.
            if (!string.IsNullOrEmpty(RegisterInfoSearchDto.MedicalRegisterDto.PECode)
                && registerInfo.Count == 1
                && PECode != RegisterInfoSearchDto.MedicalRegisterDto.PECode)
            {
                PECode = RegisterInfoSearchDto.MedicalRegisterDto.PECode;
                GetHeadImage();
                InitOccupationalDiseaseSearchDtoAsync(RegisterInfoSearchDto.MedicalRegisterDto.PECode);
            }
            // The results are sorted by PE code as a string, in descending order.
            RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(registerInfo.OrderByDescending(q => q.PECode));
        }

        /// <summary>
        /// 全部工种
        /// </summary>
        public void AllWorkType()
        {
            // A null dictionary result becomes an empty list rather than null.
            WorkTypeList = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("GZ") ?? new List<PECodeDictDTO>());
        }

        /// <summary>
        /// 根据单位编号获取单位组
        /// </summary>
        public async Task GetAllUnitGroup(string UnitNumber)
        {
            var unitNumber = "";

            //单位编号空|| 单位编号不相同
            if (unitNumber == "" || unitNumber != UnitNumber)
            {
                // For any unit other than "99999", GetAllUnitGroupDetails is called with an empty
                // string before the record lookup.
                if (UnitNumber != "99999")
                {
                    GetAllUnitGroupDetails("");
                }

                var unitRecordDto = await _unitRecordClientServices.GetUnitRecordCode(UnitNumber);
                var batch = "";
                // Without a UnitRecordNo a warning is shown, and the method returns before
                // UnitGroupList or the record are changed.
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
                // Only groups of the unit's current batch are kept, comparing each group's
                // UnitRecordNo with the batch number as a string.
                UnitGroupList = unitGroupList.Where(q => q.UnitRecordNo == batch).ToList();
                // The record is mapped, changed and assigned back to RegisterInfoRecordDto; in add
                // mode the group number is cleared, so a group must be picked again for the new
                // unit.
                var registerInfoRecordDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                registerInfoRecordDto.MedicalRegisterDto.UnitNumber = UnitNumber;
                if (IsAdd==true)
                {
                    registerInfoRecordDto.MedicalRegisterDto.GroupNumber = null;
                }
                RegisterInfoRecordDto = registerInfoRecordDto;
                unitNumber = UnitNumber;
            }
        }

        /// <summary>
        /// 获取单位组详情
        /// </summary>
        public RelayCommand<UnitCodeDTO> GetAllUnitGroupCmd
        {
            get
            {
                // Each get creates a new command and stores it in the field; a null selection does
                // nothing.
                return _getAllUnitGroupCmd = new RelayCommand<UnitCodeDTO>(async (unitCodeDto) =>
                {
                    if (unitCodeDto != null)
                    {
                        // GetAllUnitGroup's task is not awaited, so GetAllDepartment is called as
                        // soon as GetAllUnitGroup reaches its first await.
                        GetAllUnitGroup(unitCodeDto.UnitNumber);
                        GetAllDepartment(unitCodeDto.UnitNumber);
                    }
                });
            }
        }

        /// <summary>
        /// 根据职业分类类编码（10）获取职业分类子类编码集合（10-11）
        /// </summary>
        public RelayCommand<PECodeDictDTO> GetOccupationalSubclassCmd
        {
            get
            {
                return _getOccupationalSubclassCmd = new RelayCommand<PECodeDictDTO>(async (peCodeDictDto) =>
                {
                    if (peCodeDictDto != null)
                    {
                        // The subclasses are the CodeDictList entries whose ParentId equals the
                        // selected entry's Id, which relies on InitAsync having loaded
                        // CodeDictList.
                        OccupationalSubclassList = new ObservableCollection<PECodeDictDTO>(
                            CodeDictList
                            .Where(q => q.ParentId == peCodeDictDto.Id)
                            .ToList());
                    }
                });
            }
        }



        /// <summary>
        /// 工种过滤
        /// </summary>
        public void FilterWorkTypeList(string workName)
        {
            // The full list is reloaded first, so each filter starts from all work types rather
            // than from the previous result; a null name leaves the list unfiltered, and an empty
            // name matches every entry through a case-sensitive Contains.
            AllWorkType();
            if (workName != null)
            {
                WorkTypeList = new ObservableCollection<PECodeDictDTO>(WorkTypeList.Where(q => q.DictName.Contains(workName)).ToList());
            }
        }
        #endregion
    }
}
