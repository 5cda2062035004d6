/*
 * Drives a WPF window that adds or removes examination items for many registered people at once,
 * and shows one person's current items. At construction it loads lookup lists: items, combination
 * details, units, HIS code mappings and departments. It then fills the person list, filtered to
 * the selected unit and group. The batch commands read the people and items the user has checked.
 * For each person they load the full record, send one HIS request per item that has a charge code,
 * edit the record's item lists and save. Progress goes through the shared title, total and
 * completed fields into a progress window that runs on its own UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.ClientInfrastructure.Model.HIS;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View;
using VELRINIX.PEIS.WebFramework.Enums;
using System.Threading.Tasks;


namespace VELRINIX.PEIS.PEClient.ViewModel.Group
{
    public class FunctionWindowViewModle : ViewModelBase
    {
        /// <summary>
        /// The client service fields are assigned only in the constructor and are read later by the
        /// load, search and batch methods.
        /// </summary>
        private PatientRegisterClientServices _patientRegisterClientServices;
        private UnitGroupDetailsClientServices _unitGroupDetailsClientServices;
        private UnitGroupClientServices _unitGroupClientServices;
        private UnitClientServices _unitClientServices;
        private HISContrastClientServices _hISContrastClientServices;
        private DepartmentCodeClientServices _departmentCodeClientServices;
        private HisApplyClientServices _hisApplyClientServices;
        private UnitDeptCodeClientServices _unitDeptCodeClientServices;
        private PEItemGroupRelaClientServices _combinationDetailedClientServices;
        private HISBasicDicClientServices _hISBasicDicClientServices;
        private MedicalPlanClientServices _medicalPlanClientServices;
        /// <summary>
        /// The person list bound to the grid; the batch commands act only on entries whose
        /// IsChecked is true.
        /// </summary>
        private ObservableCollection<RegisterInfoSearchDTO> _registerInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>();
        private List<HISContrastDTO> _hISContrast = new List<HISContrastDTO>();
        private List<DepartmentCodeDTO> _departmentCodeList  = new List<DepartmentCodeDTO>();
        private List<UnitCodeDTO> _unitCodeList = new List<UnitCodeDTO>();
        private List<UnitGroupDTO> _unitGroupDTOList = new List<UnitGroupDTO>();
        private List<UnitDeptCodeDTO> _unitDeptCodeDTOList = new List<UnitDeptCodeDTO>();
        /// <summary>
        /// Holds the query conditions; the constructor gives it empty archive and register parts
        /// and a one-day date range.
        /// </summary>
        private RegisterInfoDTO _registerInfoSearchDto = new RegisterInfoDTO();
        private ObservableCollection<PEItemCodeDTO> _selectedItems = new ObservableCollection<PEItemCodeDTO>();
        /// <summary>
        /// Filled from the service's combination list when a person is opened, and used to find an
        /// item object by ItemNumber.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _projectCodeListKeep = new ObservableCollection<PEItemCodeDTO>();//记录原始项目
        /// <summary>
        /// Tracks which ItemNumbers are already shown, so that a group item, a plan item and a
        /// self-selected item with the same number are listed only once.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _selectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();//记录原始项目
        /// <summary>
        /// The selectable item list; the batch commands take whichever entries have IsChecked set
        /// as the items to add or remove.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _combinationCodeList = new ObservableCollection<PEItemCodeDTO>();
        /// <summary>
        /// The full item table, used by BatchIncrease to look up the name, unit, order and
        /// department of each component inside a combination.
        /// </summary>
        private List<PEItemCodeDTO> _projectCodeDtos = new List<PEItemCodeDTO>();
        /// <summary>
        /// Rows that link a combination number to its component item numbers; both batch commands
        /// query them.
        /// </summary>
        private List<PEItemGroupRelaDTO> _combinationDetails = new List<PEItemGroupRelaDTO>();
        private RegisterInfoDTO _registerInfoRecordDto = new RegisterInfoDTO();
        /// <summary>
        /// title, total and completed are shared progress state: each batch step sets them first
        /// and then calls ShowProgressBarView, which reads all three.
        /// </summary>
        private string title;
        private int total;//进度条总数
        private int completed;//当前进度数
        private string _unitNumber;
        private string _groupNumber;
        /// <summary>
        /// Set when a row is opened in Detailed, and reused when Detailed is called without a row.
        /// </summary>
        private string _peCode = "";
        /// <summary>
        /// Backing field for EnterSelectCommand, created on first read and kept afterwards.
        /// </summary>
        private RelayCommand<KeyEventArgs> _enterSelectCommand;

        private string _searchSelectedItems;

        /// <summary>
        /// The constructor stores the services, sets the default query range and starts loading. It
        /// does not wait for that loading, so the lists are still empty when it returns.
        /// </summary>
        public FunctionWindowViewModle(
            PatientRegisterClientServices patientRegisterClientServices,
            MedicalPlanClientServices medicalPlanClientServices,
            UnitGroupDetailsClientServices unitGroupDetailsClientServices,
            UnitClientServices unitClientServices,
            UnitGroupClientServices unitGroupClientServices,
            UnitDeptCodeClientServices unitDeptCodeClientServices,
            PEItemGroupRelaClientServices combinationDetailedClientServices,
            HISContrastClientServices hISContrastClientServices,
            HisApplyClientServices hisApplyClientServices,
            DepartmentCodeClientServices departmentCodeClientServices,
            HISBasicDicClientServices hISBasicDicClientServices)
        {
            _medicalPlanClientServices = medicalPlanClientServices;
            _patientRegisterClientServices = patientRegisterClientServices;
            _unitClientServices = unitClientServices;
            _unitGroupDetailsClientServices= unitGroupDetailsClientServices;
            _unitGroupClientServices = unitGroupClientServices;
            _unitDeptCodeClientServices = unitDeptCodeClientServices;
            _combinationDetailedClientServices = combinationDetailedClientServices;
            //查询条件的默认值
            RegisterInfoSearchDto = new RegisterInfoDTO();
            RegisterInfoSearchDto.MedicalArchiveDto = new MedicalArchiveDTO();
            RegisterInfoSearchDto.MedicalRegisterDto = new MedicalRegisterDTO();
            // A new RegisterInfoDTO leaves the dates at their defaults, so these defaults apply.
            // For example, at 15:30 on any day the start is that day at 00:00:00 and the end is
            // the next day at 00:00:00.
            if (RegisterInfoSearchDto.StartDateTime == DateTime.MinValue)
            {
                RegisterInfoSearchDto.StartDateTime = (DateTime.Now.ToString("yyyy-MM-dd 00:00:00")).ToDateTime();
            }
            if (RegisterInfoSearchDto.EndDateTime == DateTime.MinValue)
            {
                RegisterInfoSearchDto.EndDateTime = (DateTime.Now.AddDays(1).ToString("yyyy-MM-dd 00:00:00")).ToDateTime();
            }
            _hISContrastClientServices = hISContrastClientServices;
            _hisApplyClientServices = hisApplyClientServices;
            _departmentCodeClientServices = departmentCodeClientServices;
            _hISBasicDicClientServices = hISBasicDicClientServices;
            // InitAsync is async void and not awaited, so its exceptions do not reach the caller,
            // and the window can bind before the lists arrive.
            InitAsync();
        }

        /// <summary>
        /// Loads the lookup lists in order and then runs the person search. The search is not
        /// awaited, so CombinationList can be set before RegisterInfoSearchList is filled.
        /// </summary>
        private async void InitAsync()
        {
            // These two calls are synchronous. The three awaited loads that follow are each
            // assigned through their property, which raises a change notification.
            ProjectCodeDtos = _medicalPlanClientServices.GetAllProjectCodeDtoList();
            CombinationDetails = _combinationDetailedClientServices.GetAllCombinationDetails();
            UnitCodeList = await _unitClientServices.GetAllUnitCodes();
            HISContrast = await _hISContrastClientServices.GetHISContrasts();
            DepartmentCodeList = await _departmentCodeClientServices.GetAllDepartmentCode();
            GetAllRegisterInfo();
            CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
        }

        /// <summary>
        /// 根据单位编码获得单位分组编码列表
        /// </summary>
        /// <param name="UnitNumber"></param>
        public async Task GetAllUnitGroup(string UnitNumber) {
            // Replaces the group list for the given unit, typically so that a group can then be
            // chosen for GroupNumber.
            UnitGroupList = await _unitGroupClientServices.GetAllUnitGroup(UnitNumber);
        }

        public async Task GetAllDepartment(string UnitNumber)
        {
            // Loads the department codes for the given unit into UnitDeptCodeList.
            UnitDeptCodeList = await _unitDeptCodeClientServices.GetUnitDeptCode(UnitNumber);
        }

        /// <summary>
        /// 查询总检人员名单
        /// </summary>
        /// <returns></returns>
        public async Task GetAllRegisterInfo()
        {
            // The service query uses RegisterInfoSearchDto, including its date range. The two
            // filters that follow then narrow the result on the client side.
            List<RegisterInfoSearchDTO> patientRegisterList = await _patientRegisterClientServices.GetRegisterInfoSearchsDto(RegisterInfoSearchDto);
            RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(patientRegisterList);
            // Only exact matches on the selected UnitNumber and GroupNumber remain. For example,
            // with UnitNumber "A" and GroupNumber null, only entries of unit "A" whose GroupNumber
            // is also null stay in the list. Each step replaces the collection and raises a change
            // notification.
            RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchList.Where(q => q.UnitNumber == UnitNumber).ToList());
            RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchList.Where(q => q.GroupNumber == GroupNumber).ToList());
        }

        public RelayCommand<KeyEventArgs> EnterSelectCommand
        {
            get
            {
                // The ?? makes the command once; later reads return the cached instance.
                return _enterSelectCommand = _enterSelectCommand ?? (_enterSelectCommand = new RelayCommand<KeyEventArgs>(ExecuteEnterPasswordCommandAsync));

            }
        }

        /// <summary>
        /// 按回车键查询
        /// </summary>
        /// <param name="parameter"></param>
        private async void ExecuteEnterPasswordCommandAsync(KeyEventArgs parameter)
        {
            // Only the Enter key triggers the search; every other key is ignored.
            if (parameter.Key == Key.Enter)
            {
                await GetAllRegisterInfo();
            }
        }


        public RelayCommand SearchSelectedItemsCmd
        {
            get
            {
                // A new Lazy is built and read on every get, so each read of this property returns
                // a fresh RelayCommand. No instance is cached.
                return new Lazy<RelayCommand>(() =>
                {
                    return new RelayCommand(() =>
                    {
                        SearchSelectedItems();
                    });
                }).Value;
            }
        }
        /// <summary>
        /// 搜索变更项目
        /// </summary>
        private async void SearchSelectedItems()
        {
            // Runs the same search as the Enter key.
            await GetAllRegisterInfo();
        }


        #region 详细页面
        /// <summary>
        /// 详细
        /// </summary>
        public RelayCommand<RegisterInfoSearchDTO> DetailedCmd
        {
            get
            {
                return new Lazy<RelayCommand<RegisterInfoSearchDTO>>(() =>
                {
                    return new RelayCommand<RegisterInfoSearchDTO>(prm =>
                        {
                            Detailed(prm);
                        });
                }).Value;
            }
        }

        /// <summary>
        /// Chooses what to show in three cases. A passed row is loaded and its PECode is
        /// remembered. With no row, the remembered PECode is reloaded. Otherwise the record is
        /// reset to an empty form with no selected items.
        /// </summary>
        private void Detailed(RegisterInfoSearchDTO registerInfoDto )
        {
            if (registerInfoDto != null )
            {
                PECode = registerInfoDto.PECode;
                // The load is not awaited, so Detailed returns before the record and item lists
                // are refreshed.
                InitOccupationalDiseaseSearchDtoAsync(registerInfoDto.PECode);
            }
            else
            {
                if (PECode != "")
                {
                    InitOccupationalDiseaseSearchDtoAsync(PECode);
                }
                else
                {
                    // Builds a blank record with empty archive and register parts, so that
                    // bindings to their fields have objects to read.
                    RegisterInfoRecordDto = new RegisterInfoDTO();
                    RegisterInfoRecordDto.MedicalArchiveDto = new MedicalArchiveDTO();
                    RegisterInfoRecordDto.MedicalRegisterDto = new MedicalRegisterDTO();
                    RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType = "01";//证券类型默认身份证
                    RegisterInfoRecordDto = RegisterInfoRecordDto;
                    SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                }
            }
        }

        /// <summary>
        /// 按PE编码获得登记信息
        /// </summary>
        /// <param name="peCode">体检编码</param>
        public async Task InitOccupationalDiseaseSearchDtoAsync(string peCode)
        {
            // Rebuilds the person's record and the item lists from the server. SelectedItems and
            // SelectedItemsKeep are first replaced with empty collections, so nothing from a
            // previously opened person remains.
            if (peCode != null)
            {
                SelectedItems = new ObservableCollection<PEItemCodeDTO>();
               
                // The record is fetched before CombinationList is reloaded, and every branch below
                // reads this record.
                RegisterInfoRecordDto = await _patientRegisterClientServices.GetRegisterInfoRecordDto(peCode);
                SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
                //项目集合
                CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                // Group check-ups take their base items from the group's details. Other check-ups
                // take them from the group's details when a group number is present, and otherwise
                // from the medical plan.
                if (RegisterInfoRecordDto.MedicalRegisterDto.CheckType == ExtensionsConvert.EnumValueToString(CheckTypeEnum.Group))
                {
                    // Each group detail's PEItems value is trimmed and matched against ItemNumber
                    // in CombinationList. Numbers that are not found are skipped.
                    var unitGroupDetails = await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                    foreach (var unitGroupDetail in unitGroupDetails)
                    {
                        string peItem = unitGroupDetail.PEItems.Trim();
                        //组合里面的项目不要重复添加
                        if (SelectedItemsKeep.Where(q => q.ItemNumber == peItem).ToList().Count == 0) {
                            PEItemCodeDTO projectCodeList = CombinationList.Where(q => q.ItemNumber == peItem).FirstOrDefault();
                            if (projectCodeList != null)
                            {
                                // Items found this way are tagged "分组" and go into both the shown
                                // list and the kept list.
                                projectCodeList.ProjectType = "分组";//体检项目分类
                                SelectedItems.Add(projectCodeList);//项目显示
                                SelectedItemsKeep.Add(projectCodeList);//记录原始项目
                            }
                        }
                    }
                    //自选项目
                    ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                    // Collects self-selected items into a new collection built from
                    // ProjectCodeKeepList. Items already added from the group are skipped, and
                    // each new one is marked IsChecked and tagged "自选".
                    ObservableCollection<PEItemCodeDTO> projectCodeListKeep = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList);
                    foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                    {
                        // Checking SelectedItemsKeep keeps an item that is both a group item and
                        // self-selected from being added twice.
                        if (SelectedItemsKeep.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).ToList().Count == 0)
                        {
                            var projectCode = projectCodeListKeep.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault();
                            if(projectCode!= null)
                            {
                                projectCode.IsChecked = true;
                            }
                           
                            // Marks the same item as checked in the current CombinationList as
                            // well. CombinationList is then replaced by the reordered collection.
                            CombinationList.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault().IsChecked = true;
                            SelectedProjectCode.ProjectType = "自选";
                            SelectedItems.Add(SelectedProjectCode);
                            SelectedItemsKeep.Add(SelectedProjectCode);
                        }
                    }
                    //已选择项目放在前面
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(projectCodeListKeep.OrderByDescending(q => q.IsChecked.ToString()));
                }
                else
                {
                    // Non-group path: the keep list is filled before the branch because the plan
                    // path below reads it directly.
                    ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                    // A register that has a GroupNumber is treated like a group check-up: group
                    // items first, then self-selected items.
                    if (RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber != null)
                    {
                        var unitGroupDetails = await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                        foreach (var unitGroupDetail in unitGroupDetails)
                        {
                            string peItem = unitGroupDetail.PEItems.Trim();
                            //组合里面的项目不要重复添加
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == peItem).ToList().Count == 0)
                            {
                                PEItemCodeDTO projectCodeList = CombinationList.Where(q => q.ItemNumber == peItem).FirstOrDefault();
                                if (projectCodeList != null)
                                {
                                    projectCodeList.ProjectType = "分组";//体检项目分类
                                    SelectedItems.Add(projectCodeList);//项目显示
                                    SelectedItemsKeep.Add(projectCodeList);//记录原始项目
                                }
                            }
                        }
                        //自选项目
                        ObservableCollection<PEItemCodeDTO> projectCodeListKeep = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList);
                        foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).ToList().Count == 0)
                            {
                                var projectCode = projectCodeListKeep.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault();
                                if (projectCode != null)
                                {
                                    projectCode.IsChecked = true;
                                }
                                CombinationList.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault().IsChecked = true;
                                SelectedProjectCode.ProjectType = "自选";
                                SelectedItems.Add(SelectedProjectCode);
                                SelectedItemsKeep.Add(SelectedProjectCode);
                            }
                        }
                        //已选择项目放在前面
                        CombinationList = new ObservableCollection<PEItemCodeDTO>(projectCodeListKeep.OrderByDescending(q => q.IsChecked.ToString()));
                    }
                    else
                    {
                        // With no group, the base items come from the record's medical plan code,
                        // which is null-conditional and becomes null when there is no plan type.
                        // Each plan item is looked up in ProjectCodeKeepList by ItemCode and
                        // tagged "套餐".
                        foreach (var medicalPlan in _medicalPlanClientServices.GetProductByMedicalPlanCode(RegisterInfoRecordDto.MedicalPlanTypeDto?.MedicalPlanCode))
                        {
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == medicalPlan?.ItemCode).ToList().Count == 0)
                            {
                                // This lookup has no null check, unlike the group paths.
                                var projectCode = ProjectCodeKeepList.Where(q => q.ItemNumber == medicalPlan.ItemCode).FirstOrDefault();
                                projectCode.ProjectType = "套餐";
                                SelectedItems.Add(projectCode);
                                SelectedItemsKeep.Add(projectCode);
                            }
                        }
                        //自选项目
                        ObservableCollection<PEItemCodeDTO> projectCodeListKeep2 = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList);
                        foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).ToList().Count == 0)
                            {
                                var projectCode = projectCodeListKeep2.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault();
                                if (projectCode != null)
                                {
                                    projectCode.IsChecked = true;
                                }
                                CombinationList.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault().IsChecked = true;
                                SelectedProjectCode.ProjectType = "自选";
                                SelectedItems.Add(SelectedProjectCode);
                                SelectedItemsKeep.Add(SelectedProjectCode);
                            }
                        }
                        //已选择项目放在前面
                        CombinationList = new ObservableCollection<PEItemCodeDTO>(projectCodeListKeep2.OrderByDescending(q => q.IsChecked.ToString()));
                    }
                    // After either sub-path, every selected code on the record is marked checked
                    // again in the final CombinationList, which may be the newly reordered
                    // collection.
                    if(RegisterInfoRecordDto.SelectedProjectCodes!= null)
                    {
                        foreach (var selectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            CombinationList.Where(q => q.ItemNumber == selectedProjectCode.ItemNumber).FirstOrDefault().IsChecked = true;
                        }
                    }
                   
                }
            }
            else
            {
                // With a null PECode the record is reset, and its birthday and register date are
                // set to the current time.
                RegisterInfoRecordDto = new RegisterInfoDTO();
                RegisterInfoRecordDto.MedicalArchiveDto.Birthday = DateTime.Now;
                RegisterInfoRecordDto.MedicalRegisterDto.RegisterDate = DateTime.Now;
            }
        }


        #region 项目搜索
        /// <summary>
        /// 搜索项目
        /// </summary>
        /// <param name="searchName"></param>
        /// <returns></returns>
        public async Task SearchProjectCode(string searchName)
        {
            // A non-empty search keeps items whose EntryName contains the text, using an ordinal
            // case-sensitive match. An empty string shows the full list. Each call rebuilds the
            // list from the service, so earlier IsChecked marks on the old list objects are not
            // carried over.
            if (searchName.Length > 0)
            {
                // There is no await in this method, so it completes synchronously even though it
                // returns a Task.
                CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto().Where(q => q.EntryName.Contains(searchName)).ToList());
            }
            else
            {
                CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto().ToList());
            }
          
        }
        #endregion
        #endregion
     
        #region 批量减少项目
        /// <summary>
        /// 批减项目
        /// </summary>
        public RelayCommand BatchBeductionCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() =>
                {
                    return new RelayCommand(() =>
                    {
                        BatchBeduction();
                    });
                }).Value;
            }
        }
        /// <summary>
        /// 批量减少项目
        /// </summary>
        private async void BatchBeduction()
        {
            // The whole batch runs inside one try. An exception shows its message and stops the
            // remaining people, but people saved before it stay saved.
            try
            {
                // Collects the component rows of every combination that belongs to the current
                // GroupNumber. An item is only stripped from a record when it is not a component
                // of one of these combinations.
                List<PEItemGroupRelaDTO> combinationDetailList = new List<PEItemGroupRelaDTO>();//不能减少以前（组合）和这次项目（组合）
                var unitGroupDetails = await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(GroupNumber);
                foreach (var unitGroupDetail in unitGroupDetails)
                {
                    foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == unitGroupDetail.PEItems).ToList())
                    {
                        combinationDetailList.Add(combinationDetail);
                    }
                }
                // Both selections are captured once, so changing the checks while the batch runs
                // does not affect it.
                List<RegisterInfoSearchDTO> registerInfoSearchList = RegisterInfoSearchList.Where(q => q.IsChecked == true).ToList();
                List<PEItemCodeDTO> projectCodeKeepList = CombinationList.Where(q => q.IsChecked == true).ToList();
                // The progress window opens only when at least one person is checked. The new
                // window is started without awaiting, so the batch continues while that window
                // runs on its own thread.
                if (registerInfoSearchList.Count > 0)
                {
                    // 执行新窗口
                    RunNewWindowAsync<ProgressBarView>();
                    // Before the first person, the progress shows total 0 and completed 1.
                    title = "初始化中:";
                    total = 0;
                    completed = 1;
                    await ShowProgressBarView();
                }
                // i counts people from 1. completed is i-1 while a person is being worked on and i
                // once that person is saved. With 3 people, the first person shows 0/3 and then
                // 1/3.
                int i = 1;
                foreach (var registerInfoSearch in registerInfoSearchList)
                {
                    List<RegisterInfoDTO> registerInfoDtoList = new List<RegisterInfoDTO>();
                    // The full record is loaded again per person, because the list rows carry only
                    // summary fields such as PECode.
                    RegisterInfoDTO patientRegisterDto = await _patientRegisterClientServices.GetRegisterInfoRecordDto(registerInfoSearch.PECode);
                    title = patientRegisterDto.MedicalArchiveDto.Name + " ,正在执行!";
                    total = registerInfoSearchList.Count;
                    completed = i-1;
                    await ShowProgressBarView();
                    foreach (var projectCodeKeep in projectCodeKeepList)
                    {
                        // The item is matched to a HIS charge code by trimmed item number. Items
                        // with no mapping send no HIS request but are still removed from the
                        // record below.
                        string chargeItemCode = HISContrast.Where(q => q.ProjectNumber.Trim() == projectCodeKeep.ItemNumber.Trim()).FirstOrDefault()?.ChargeItemCode;
                        if (chargeItemCode!= null)
                        {
                            // The reduce request uses status code "CA"; the increase path sends
                            // the same fields with "FD".
                            CheckAppInfoAddModel checkAppInfoAddModel = new CheckAppInfoAddModel()
                            {
                                cardNo = "",
                                applyDeptCode = "171",
                                applyDoctorName = LoginUserInstanceModel.UserName,
                                applyDoctorCode = LoginUserInstanceModel.UserCode,
                                execDeptCode = await _hISBasicDicClientServices.GetDeptInfo(chargeItemCode),
                                ItemCode = chargeItemCode,
                                ItemName = projectCodeKeep.EntryName,
                                quantity = "1",
                                Name = patientRegisterDto.MedicalArchiveDto.Name,
                                medicalNo = patientRegisterDto.MedicalRegisterDto.PECode,
                                IdCardNo = patientRegisterDto.MedicalArchiveDto.IdCardNo,
                                PhoneNumber = patientRegisterDto.MedicalArchiveDto.ContactNumber,
                                Sex = patientRegisterDto.MedicalArchiveDto.Sex,
                                Birthday = patientRegisterDto.MedicalArchiveDto.Birthday,
                                Address = patientRegisterDto.MedicalArchiveDto.Address,
                                MaritalStatus = patientRegisterDto.MedicalArchiveDto.MaritalStatus.ToInt(),
                                PECount = patientRegisterDto.MedicalRegisterDto.PECount.ToString(),
                                ArchiveCode = patientRegisterDto.MedicalArchiveDto.ArchiveCode,
                                UnitNumber = patientRegisterDto.MedicalRegisterDto.UnitNumber,
                                PEItemCode = projectCodeKeep.ItemNumber,
                                StatusCode = "CA",
                            };
                            // The item's DepartmentCode picks the department row. Its DeptType
                            // decides the HIS call: "2" goes to ExamAppInfoAdd, "1" goes to
                            // CheckAppInfoUpdate, and any other value sends nothing.
                            DepartmentCodeDTO departmentCodeDTO = DepartmentCodeList.Where(q => q.DeptCode.Trim() == projectCodeKeep.DepartmentCode.Trim()).FirstOrDefault();
                            if (departmentCodeDTO.DeptType == "2")
                            {
                                var result = await _hisApplyClientServices.ExamAppInfoAdd(checkAppInfoAddModel);
                                // A result Code other than 1 ends the whole batch with return. The
                                // current person is then not saved, while earlier people already
                                // are.
                                if (result.Code != 1)
                                {
                                    NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                                    return;
                                }
                            }
                            else if (departmentCodeDTO.DeptType == "1")
                            {
                                var result = await _hisApplyClientServices.CheckAppInfoUpdate(checkAppInfoAddModel);
                                if (result.Code != 1)
                                {
                                    NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                                    return;
                                }
                            }
                        }
                        

                        //不能减少职业病体检组合项目（急诊诊查，特殊检查费   病理检查）
                        if (unitGroupDetails.Where(q => q.PEItems.Trim() == projectCodeKeep.ItemNumber.Trim()).FirstOrDefault() == null)
                        {
                            //删减之后,如果该组合以前存在项目，减少项目
                            List<MedicalRecordDetailDTO> medicalRecordDetailDtoList = patientRegisterDto.MedicalRecordDetailDtos.Where(q => q.CombinationCode.Trim() == projectCodeKeep.ItemNumber.Trim()).ToList();
                            // Reached only for items that are not the group's own items. The first
                            // summary row for that combination is removed from the record.
                            MedicalSummaryDTO medicalSummaryDtotemp = patientRegisterDto.MedicalSummaryDtos.Where(q => q.CombinationNumber.Trim() == projectCodeKeep.ItemNumber.Trim()).FirstOrDefault();
                            if (medicalSummaryDtotemp != null)
                            {
                                patientRegisterDto.MedicalSummaryDtos.Remove(medicalSummaryDtotemp);
                            }
                            //本次（组合）没有（项目）
                            if (combinationDetailList.Where(q => q.ProjectNumber.Trim() == projectCodeKeep.ItemNumber.Trim()).FirstOrDefault() == null)
                            {
                                // Detail rows and the selected code are removed only when the item
                                // is not a component of any group combination. The selected code
                                // is removed inside the detail loop, so nothing is removed when
                                // the record has no detail rows for the item.
                                PEItemCodeDTO projectCodeDto = patientRegisterDto.SelectedProjectCodes.Where(q => q.ItemNumber.Trim() == projectCodeKeep.ItemNumber.Trim()).FirstOrDefault();
                                foreach (var medicalRecordDetailDto in medicalRecordDetailDtoList)
                                {
                                    patientRegisterDto.MedicalRecordDetailDtos.Remove(medicalRecordDetailDto);
                                    patientRegisterDto.SelectedProjectCodes.Remove(projectCodeDto);
                                }
                            }
                        }
                    }

                    // completed now counts this person as done. It is shown only after the save
                    // succeeds.
                    title = patientRegisterDto.MedicalArchiveDto.Name + " ,减少完成!";
                    total = registerInfoSearchList.Count;
                    completed = i;
                    // Each person is saved alone in a one-element list right after their items are
                    // processed, so a failure affects only that person's save.
                    registerInfoDtoList.Add(patientRegisterDto);
                    //更新
                    var result2 = await _patientRegisterClientServices.SavePatientRegisters(registerInfoDtoList);
                    // i moves on only after a successful save. A failed save shows a message and
                    // the loop continues with the next person.
                    if (result2.Success)
                    {
                        await ShowProgressBarView();
                        i++;
                    }
                    else
                    {
                        NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                    }
                }
            }
            catch (Exception e)
            {
                // The exception's message is shown as the notification body.
                NotificationExtensions.FailNotificationWindow("提示", e.Message);
            }

        }
        #endregion

        #region 批量增加项目
        /// <summary>
        /// 批增项目
        /// </summary>
        public RelayCommand BatchIncreaseCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() =>
                {
                    return new RelayCommand(() =>
                    {
                        BatchIncrease();
                    });
                }).Value;
            }
        }

        /// <summary>
        /// 批量增加项目
        /// </summary>
        private async void BatchIncrease()
        {
            try
            {
                // Loads the current group's detail rows before the people are processed.
                var unitGroupDetails = await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(GroupNumber);
                // Same selection capture as the reduce command: checked people and checked items,
                // read once.
                List<RegisterInfoSearchDTO> registerInfoSearchList = RegisterInfoSearchList.Where(q => q.IsChecked == true).ToList();
                List<PEItemCodeDTO> projectCodeKeepList = CombinationList.Where(q => q.IsChecked == true).ToList();
                if (registerInfoSearchList.Count > 0)
                {
                    // 执行新窗口
                    RunNewWindowAsync<ProgressBarView>();
                    title = "初始化中:";
                    total = 0;
                    completed = 1;
                    await ShowProgressBarView();
                }
                int i = 1;
                // For each person the record is loaded, checked items the person does not already
                // have are appended, and a HIS request plus summary and detail rows are added for
                // each new item before saving.
                foreach (var registerInfoSearch in registerInfoSearchList)
                {
                    List<RegisterInfoDTO> registerInfoDtoList = new List<RegisterInfoDTO>();
                    List<PEItemCodeDTO> selectedProjectCodes = new List<PEItemCodeDTO>();
                    RegisterInfoDTO patientRegisterDto = await _patientRegisterClientServices.GetRegisterInfoRecordDto(registerInfoSearch.PECode);
                    title = patientRegisterDto.MedicalArchiveDto.Name + " ,正在执行!";
                    total = registerInfoSearchList.Count;
                    completed = i - 1;
                    await ShowProgressBarView();
                    //自选（原有自选的保留）
                    foreach (var projectCode in projectCodeKeepList)
                    {
                        // Item numbers are compared trimmed, so an existing selected code of "A01
                        // " blocks adding "A01". Items the person already has are left untouched.
                        if (patientRegisterDto.SelectedProjectCodes.Where(q => q.ItemNumber.Trim() == projectCode.ItemNumber.Trim()).FirstOrDefault() == null)
                        {
                            selectedProjectCodes.Add(projectCode);
                            patientRegisterDto.SelectedProjectCodes.Add(projectCode);
                        }
                    }
                    // selectedProjectCodes is created just above and is never null, so the loop
                    // always runs, over zero or more new items.
                    if (selectedProjectCodes != null)
                    {
                        foreach (var SelectedProjectCode in selectedProjectCodes)
                        {
                            // Items without a HIS charge code skip the request but still get their
                            // record rows below.
                            string chargeItemCode = HISContrast.Where(q => q.ProjectNumber.Trim() == SelectedProjectCode.ItemNumber.Trim()).FirstOrDefault()?.ChargeItemCode;
                            if (chargeItemCode != null)
                            {
                                CheckAppInfoAddModel checkAppInfoAddModel = new CheckAppInfoAddModel()
                                {
                                    cardNo = "",
                                    applyDeptCode = "171",
                                    applyDoctorName = LoginUserInstanceModel.UserName,
                                    applyDoctorCode = LoginUserInstanceModel.UserCode,
                                    execDeptCode = await _hISBasicDicClientServices.GetDeptInfo(chargeItemCode),
                                    ItemCode = chargeItemCode,
                                    ItemName = SelectedProjectCode.EntryName,
                                    quantity = "1",
                                    Name = patientRegisterDto.MedicalArchiveDto.Name,
                                    medicalNo = patientRegisterDto.MedicalRegisterDto.PECode,
                                    IdCardNo = patientRegisterDto.MedicalArchiveDto.IdCardNo,
                                    PhoneNumber = patientRegisterDto.MedicalArchiveDto.ContactNumber,
                                    Sex = patientRegisterDto.MedicalArchiveDto.Sex,
                                    Birthday = patientRegisterDto.MedicalArchiveDto.Birthday,
                                    Address = patientRegisterDto.MedicalArchiveDto.Address,
                                    MaritalStatus = patientRegisterDto.MedicalArchiveDto.MaritalStatus.ToInt(),
                                    PECount = patientRegisterDto.MedicalRegisterDto.PECount.ToString(),
                                    ArchiveCode = patientRegisterDto.MedicalArchiveDto.ArchiveCode,
                                    UnitNumber = patientRegisterDto.MedicalRegisterDto.UnitNumber,
                                    PEItemCode = SelectedProjectCode.ItemNumber,
                                    StatusCode = "FD",
                                };
                                // Department routing matches the reduce command, except that
                                // DeptType "1" calls CheckAppInfoAdd instead of the update call.
                                DepartmentCodeDTO departmentCodeDTO = DepartmentCodeList.Where(q => q.DeptCode.Trim() == SelectedProjectCode.DepartmentCode.Trim()).FirstOrDefault();
                                if (departmentCodeDTO.DeptType == "2")
                                {
                                    var result = await _hisApplyClientServices.ExamAppInfoAdd(checkAppInfoAddModel);
                                    // A failed HIS add returns from the whole batch. The current
                                    // person's record is not saved, although the item was already
                                    // appended to their in-memory selected codes.
                                    if (result.Code != 1)
                                    {
                                        NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                                        return;
                                    }

                                }
                                else if (departmentCodeDTO.DeptType == "1")
                                {
                                    var result = await _hisApplyClientServices.CheckAppInfoAdd(checkAppInfoAddModel);
                                    if (result.Code != 1)
                                    {
                                        NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                                        return;
                                    }
                                }
                            }

                            // SelectedItems and SelectedItemsKeep are view-level lists, and they
                            // are appended for every person in the batch, not once per item.
                            SelectedProjectCode.ProjectType = "自选";
                            SelectedItems.Add(SelectedProjectCode);
                            SelectedItemsKeep.Add(SelectedProjectCode);
                            // The record also lists the item among its plan items, next to the
                            // summary and detail rows below.
                            patientRegisterDto.MedicalPlanProjectCodeDtos.Add(SelectedProjectCode);
                            //总检主表增加项目
                            MedicalSummaryDTO medicalSummaryDtoTemp = new MedicalSummaryDTO()
                            {
                                PECode = patientRegisterDto.MedicalRegisterDto.PECode,
                                SettlementMark = "0",
                                PictureStatus = "0",
                                CombinationNumber = SelectedProjectCode.ItemNumber,
                                DepartmentCode = SelectedProjectCode.DepartmentCode
                            };
                            // One summary row per added combination, created with SettlementMark
                            // and PictureStatus set to "0".
                            patientRegisterDto.MedicalSummaryDtos.Add(medicalSummaryDtoTemp);
                            //总检细表增加项目
                            MedicalRecordDetailDTO medicalRecordDetailDto = new MedicalRecordDetailDTO()
                            {
                                PECode = patientRegisterDto.MedicalRegisterDto.PECode,   //编码
                                ProjectNumber = SelectedProjectCode.ItemNumber,//编码
                                CombinationCode = SelectedProjectCode.ItemNumber,//项目编码
                                EntryName = SelectedProjectCode.EntryName,//项目名称
                                DepartmentCode = SelectedProjectCode.DepartmentCode,//科室编码   
                                Result = SelectedProjectCode.DefaultResults,
                                IsCombination = "1"
                            };
                            // The combination itself gets a detail row with IsCombination "1",
                            // carrying the item's default result.
                            patientRegisterDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                            //组合里面的项目
                            foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == SelectedProjectCode.ItemNumber).ToList())
                            {
                                //组合里面的项目编码属于体检表
                                var projectCodelist = ProjectCodeDtos.Where(q => q.ItemNumber == combinationDetail.ProjectNumber).FirstOrDefault();
                                // A component is added only if it exists in the item table and the
                                // record has no detail row with that ProjectNumber yet. Because
                                // the check reads the growing list, a component shared by two
                                // added combinations is added once.
                                if (projectCodelist != null)
                                {
                                    //项目为组合时候，该项目已有
                                    if (patientRegisterDto.MedicalRecordDetailDtos.Where(q => q.ProjectNumber == combinationDetail.ProjectNumber).FirstOrDefault() == null)
                                    {
                                        // Component rows take name, unit, order and department
                                        // from the item table. CombinationOrder reuses the
                                        // component's own DisplayOrder.
                                        MedicalRecordDetailDTO medicalRecordDetailDto2 = new MedicalRecordDetailDTO()
                                        {
                                            PECode = patientRegisterDto.MedicalRegisterDto.PECode,   //编码
                                            ProjectNumber = combinationDetail.ProjectNumber,//编码
                                            CombinationCode = combinationDetail.CombinationNumber.ToString(),//项目编码
                                            EntryName = projectCodelist.EntryName,//项目名称
                                            ProjectUnit = projectCodelist.ProjectUnit,//项目单位
                                            IsCombination = projectCodelist.Combination,
                                            Result = projectCodelist.DefaultResults,
                                            DisplayOrder = projectCodelist.DisplayOrder,
                                            DepartmentCode = projectCodelist.DepartmentCode,   //科室编码  
                                            CombinationOrder = projectCodelist.DisplayOrder,//组合排序
                                        };
                                        patientRegisterDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto2);
                                    }
                                }
                            }
                        }
                    }
                    // The whole updated record goes into a one-element save list, as in the reduce
                    // command.
                    registerInfoDtoList.Add(patientRegisterDto);
                    title = patientRegisterDto.MedicalArchiveDto.Name + " ,增加完成!";
                    total = registerInfoSearchList.Count;
                    completed = i;
                    //更新
                    var result2 = await _patientRegisterClientServices.SavePatientRegisters(registerInfoDtoList);
                    // The progress count and i move forward only on a successful save.
                    if (result2.Success)
                    {
                        await ShowProgressBarView();
                        i++;
                    }
                    else
                    {
                        NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                    }
                }
            }
            catch (Exception e)
            {
                NotificationExtensions.FailNotificationWindow("提示", e.Message);
            }

        }
        #endregion

        #region 进度条界面
        /// <summary>
        /// Runs synchronously even though it is marked async. It pushes the current title, total
        /// and completed to the progress view model resolved from the locator, and returns an empty
        /// string that callers ignore.
        /// </summary>
        private async Task<string> ShowProgressBarView()
        {
            // The progress window was created on another thread. Any thread handoff has to happen
            // inside ProgressBarViewModel.ProgressBar.
            ViewModelLocator.Resolve<ProgressBarViewModel>().ProgressBar(title, total, completed);
            return "";
        }
        /// <summary>
        /// Shows a new window of TWindow on a dedicated STA thread with its own dispatcher loop.
        /// The returned task finishes only after that window closes.
        /// </summary>
        private Task RunNewWindowAsync<TWindow>() where TWindow : Window, new()
        {
            // The task source links the window's thread to the caller. Its result is set after
            // Dispatcher.Run returns.
            var tc = new TaskCompletionSource<Object>();
            var thread = new Thread(() =>
            {
                var newWindow = new TWindow();
                // Closing the window ends the dispatcher frames on that thread, so Run returns and
                // the thread can finish.
                newWindow.Closed += (s, args) =>
                {
                    System.Windows.Threading.Dispatcher.ExitAllFrames();
                    return;
                };
                newWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                newWindow.Show();
                // Blocks the new thread and pumps its messages until the Closed handler exits the
                // frames.
                System.Windows.Threading.Dispatcher.Run();
                tc.SetResult(null);
            });
            // WPF windows need an STA thread, and the state must be set before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return tc.Task;
        }
        #endregion

        #region 属性
        /// <summary>
        /// Each property setter replaces the stored value and raises a change notification.
        /// Replacing a collection rather than editing it is what makes the view rebind.
        /// </summary>
        public virtual ObservableCollection<RegisterInfoSearchDTO> RegisterInfoSearchList
        {
            get { return _registerInfoSearchList; }
            set { _registerInfoSearchList = value; RaisePropertyChanged(() => RegisterInfoSearchList); }
        }
        /// <summary>
        /// HIS编码对照集合
        /// </summary>
        public virtual List<HISContrastDTO> HISContrast
        {
            get { return _hISContrast; }
            set { _hISContrast = value; RaisePropertyChanged(() => HISContrast); }
        }
        public virtual List<DepartmentCodeDTO> DepartmentCodeList
        {
            get { return _departmentCodeList; }
            set { _departmentCodeList = value; RaisePropertyChanged(() => DepartmentCodeList); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public virtual List<UnitCodeDTO> UnitCodeList
        {
            get { return _unitCodeList; }
            set { _unitCodeList = value; RaisePropertyChanged(() => UnitCodeList); }
        }

        /// <summary>
        /// 选择单位编码
        /// </summary>
        public virtual string UnitNumber
        {
            // GetAllRegisterInfo filters people by this value, including null. Setting it does not
            // rerun the search.
            get { return _unitNumber; }
            set { _unitNumber = value; RaisePropertyChanged(() => UnitNumber);}
        }

        /// <summary>
        /// 选择单位分组编码
        /// </summary>
        public virtual string GroupNumber
        {
            // Used by both the person filter and the batch commands, which load this group's
            // details to decide what stays protected or linked.
            get { return _groupNumber; }
            set { _groupNumber = value; RaisePropertyChanged(() => GroupNumber); }
        }
        /// <summary>
        /// 单位分组集合
        /// </summary>
        public virtual List<UnitGroupDTO> UnitGroupList
        {
            get { return _unitGroupDTOList; }
            set { _unitGroupDTOList = value; RaisePropertyChanged(() => UnitGroupList); }
        }

        /// <summary>
        /// 单位部门编码集合
        /// </summary>
        public virtual List<UnitDeptCodeDTO> UnitDeptCodeList
        {
            get { return _unitDeptCodeDTOList; }
            set { _unitDeptCodeDTOList = value; RaisePropertyChanged(() => UnitDeptCodeList); }
        }

        /// <summary>
        /// 当前查询人员信息
        /// </summary>
        public virtual RegisterInfoDTO RegisterInfoSearchDto
        {
            get { return _registerInfoSearchDto; }
            set { _registerInfoSearchDto = value; RaisePropertyChanged(() => RegisterInfoSearchDto); }
        }

        /// <summary>
        /// 已选择的项目
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> SelectedItems
        {
            get { return _selectedItems; }
            set { _selectedItems = value; RaisePropertyChanged(() => SelectedItems); }
        }
        /// <summary>
        /// 项目（记录原始数据）
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> ProjectCodeKeepList
        {
            get { return _projectCodeListKeep; }
            set { _projectCodeListKeep = value; RaisePropertyChanged(() => ProjectCodeKeepList); }
        }
        /// <summary>
        /// 已选择的项目（记录原始数据）
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> SelectedItemsKeep
        {
            get { return _selectedItemsKeep; }
            set { _selectedItemsKeep = value; RaisePropertyChanged(() => SelectedItemsKeep); }
        }
        /// <summary>
        /// 项目
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> CombinationList
        {
            // The batch commands read their items from whichever collection is here when they
            // start, and search and person loading replace it.
            get { return _combinationCodeList; }
            set { _combinationCodeList = value; RaisePropertyChanged(() => CombinationList); }
        }

        /// <summary>
        /// 体检项目编码明细集合
        /// </summary>
        public virtual List<PEItemCodeDTO> ProjectCodeDtos
        {
            // Filled once by InitAsync and then only read.
            get { return _projectCodeDtos; }
            set { _projectCodeDtos = value; RaisePropertyChanged(() => ProjectCodeDtos); }
        }
        /// <summary>
        /// 组合明细集合
        /// </summary>
        public virtual List<PEItemGroupRelaDTO> CombinationDetails
        {
            // Filled once by InitAsync. Both batch commands query it by CombinationNumber.
            get { return _combinationDetails; }
            set { _combinationDetails = value; RaisePropertyChanged(() => CombinationDetails); }
        }

        /// <summary>
        /// 团体会员登记数据传输类
        /// </summary>
        public virtual RegisterInfoDTO RegisterInfoRecordDto
        {
            get { return _registerInfoRecordDto; }
            set {_registerInfoRecordDto = value; RaisePropertyChanged(() => RegisterInfoRecordDto); }
        }


        /// <summary>
        /// PE编码
        /// </summary>
        public virtual string PECode
        {
            get { return _peCode; }
            set { _peCode = value; RaisePropertyChanged(() => PECode); }
        }

        /// <summary>
        /// 查询
        /// </summary>
        public virtual string SearchSelectedItemsList
        {
            // Backs the item search box.
            get
            {
                return _searchSelectedItems;
            }
            set
            {
                _searchSelectedItems = value;
                RaisePropertyChanged(() => SearchSelectedItemsList);
                // Every assignment, including one from the binding, re-filters CombinationList
                // immediately. The returned task is not awaited.
                SearchProjectCode(_searchSelectedItems);
            }
        }
        #endregion
    }
}
