/*
 * Drives the registration screen's view model. InitAsync loads the following on a thread-pool
 * task: service configs, code dictionaries, employees, units, HIS mappings, combination items and
 * examination plans. It then builds a blank registration record with a newly generated PE code and
 * unit number "99999", which the list filter pairs with unit type "个人". GetAllRegisterInfo applies
 * filters taken from app settings, widens the search dates to whole days and refreshes the
 * registration list. The commands respond to the UI: Enter on the recheck code copies data from an
 * earlier record, choosing a unit loads its groups, clearing the unit resets the selections, and
 * choosing a hazard category loads its subcategories. Edits to RegisterInfoRecordDto take the
 * MapTo result, change it and assign it back through the property setter rather than changing the
 * bound object in place.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class CategoryInformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// 初始化异步
        /// </summary>
        /// <returns>返回一个Task对象以支持异步调用</returns>
        public async Task InitAsync()
        {
            // Errors inside the background task are caught by that task's own catch, so the await
            // below still completes and the wait indicator is hidden afterwards; this outer catch
            // handles failures outside that task.
            try
            {
                /// 获取主窗口的视图模型
                var mainWindowViewModel = ViewModelLocator.MainWindowViewModel;
                /// 显示等待提示
                mainWindowViewModel.WaitIndicator(true, "数据加载中");
                /// 异步执行加载数据
                await Task.Run(async () =>
                {
                    // Everything in this block runs on a thread-pool thread, so bound properties
                    // are assigned from off the UI thread, and any failure stops the rest of the
                    // loading sequence at that point.
                    try
                    {
                        /// 获取服务配置
                        ServiceConfigs = await _serviceConfigClientServices.GetAllServiceConfigs();
                        /// 获取预约信息
                        GetMedicalAppointmentInfo();
                        /// 获取所有代码字典
                        CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
                        /// 获取所有登记类型
                        RegisterTypeDtos = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("DJLX").OrderBy(q => q.Sort));
                        /// 体检人显示列表宽度
                        ListWidth = 0;
                        /// 显示列表按钮宽度
                        DisplayListButtonWidth = 35;
                        /// 判断是否保存信息
                        if (LoginUserInstanceModel.SaveInformationVisibility == "1")
                        {
                            // Only the exact string "1" from the login user model shows the
                            // save-information area; any other value, including null, collapses
                            // it.
                            SaveInformationVisibility = Visibility.Visible;
                        }
                        else
                        {
                            SaveInformationVisibility = Visibility.Collapsed;
                        }
                        /// 获取员工列表
                        RegistrantList = await _employeeClientServices.GetEmployee();

                        // The department menu is built in a work item that is queued and not
                        // awaited, so ItemsMenus may still be empty when InitAsync returns and may
                        // be filled in after the loading below.
                        ThreadPool.QueueUserWorkItem(o =>
                        {
                            // Installs a dispatcher-backed synchronization context on the pool
                            // thread, so the Post below queues its lambda onto the WPF UI
                            // dispatcher and the ObservableCollection is created and filled on the
                            // UI thread.
                            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
                            // The menu always starts with "全部", followed by each department whose
                            // IsShow is "1", in service order; departments with IsShow "1", "0",
                            // "1" give three entries: 全部 plus two names.
                            SynchronizationContext.Current.Post(async pl =>
                            {
                                /// 初始化菜单列表
                                ItemsMenus = new ObservableCollection<string>();
                                /// 添加全部菜单
                                ItemsMenus.Add("全部");
                                /// 获取所有科室编码
                                DepartmentCodeList = await _departmentCodeClientServices.GetAllDepartmentCode();
                                /// 遍历科室编码列表
                                foreach (var DepartmentCode in DepartmentCodeList.Where(q => q.IsShow == "1").ToList())
                                {
                                    /// 添加科室菜单
                                    ItemsMenus.Add(DepartmentCode.DeptName);
                                }
                            }, null);
                        });


                        /// 隐藏重检体检号输入框
                        RecheckPECodeVisibility = Visibility.Collapsed;
                        /// 新增标志
                        IsAdd = true;
                        /// 显示接口状态
                        IsVisibility = Visibility.Visible;
                        /// 显示列表宽度
                        PackageWidth = "1*";
                        /// 隐藏体检人数据
                        IsVisibilityInformation = Visibility.Collapsed;

                        /// 设置职业病危害因素
                        IsOccupationalDiseases = false;


                        /// 初始化体检人数据
                        var RegisterInfoRecordDto = new RegisterInfoDTO();
                        /// 初始化档案数据
                        RegisterInfoRecordDto.MedicalArchiveDto = new MedicalArchiveDTO();
                        /// 初始化体检信息
                        RegisterInfoRecordDto.MedicalRegisterDto = new MedicalRegisterDTO();
                        ///初始化建议学科数据
                        RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                        ///初始化价格数据
                        ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                        ///初始化既往史数据
                        RegisterInfoRecordDto.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();

                        /// 生成新的体检号
                        RegisterInfoRecordDto.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();
                        /// 设置登记日期
                        RegisterInfoRecordDto.MedicalRegisterDto.RegisterDate = DateTime.Now;
                        /// 设置体检日期
                        RegisterInfoRecordDto.MedicalRegisterDto.PEDate = DateTime.Now;
                        /// 设置证件类型
                        RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType = "01";

                        /// 设置单位编码
                        RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber = "99999";
                        /// 初始化保密级别列表
                        SecrecyLevelList = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("BMDJ").OrderBy(q => q.Sort));
                        /// 选中默认保密等级（第一个）
                        if (SecrecyLevelList.Count > 0)
                        {
                            // The first entry after sorting by Sort becomes the default secrecy
                            // level; if no BMDJ entries exist, SecrecyLevel is left as the new DTO
                            // set it.
                            RegisterInfoRecordDto.MedicalRegisterDto.SecrecyLevel = SecrecyLevelList[0].DictCode;
                        }
                        /// 设置体检人实体
                        this.RegisterInfoRecordDto = RegisterInfoRecordDto;
                        /// 设置出生日期
                        Birthday = DateTime.Now;
                        /// 初始化已选体检项目
                        SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                        /// 去掉已选体检项目的鼠标命中效果
                        IsHitTestVisible = true;
                        /// 初始化保存项目列表
                        SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
                        /// 设置男生
                        SexSelected = true;

                        /// 初始化危害因素
                        RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors = "";
                        /// 启用控件
                        IsEnabled = true;
                        /// 启用新增时的记录保存按钮
                        PEType = true;
                        /// 是否打印条码
                        IsLisBarcode = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings
             ["PrintLisBarcode"]);
                        /// 是否打印指引单
                        IsGuidanceSheet = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings
             ["PrintGuidanceSheet"]);
                        // Convert.ToBoolean on a setting returns false when the key is missing
                        // (null), accepts "true"/"false" in any case, and throws FormatException
                        // on other text, which the inner catch reports as a warning, ending the
                        // load.
                        IsDefaultPackage = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings
             ["IsDefaultPackage"]);
                        /// 获取单位列表
                        var UnitCode = await _unitClientServices.GetAllUnitCodes();
                        /// 去掉个单
                        UnitCodeList = UnitCode.Where(q => q.UnitNumber != "99999").ToList();

                        /// 获取项目列表
                        ProjectCodeDtos = _medicalPlanClientServices.GetAllProjectCodeDtoList();

                        /// 获取字典列表
                        var treeSelectlist = GetCodeDictTree(CodeDictList.Where(q => q.ParentId == 0).ToList());

                        /// 获取证件类型
                        CertificatesTypeList = GetPECodeDictDtoByPidPinyin("ZJLB");
                        /// 获取婚姻状况
                        MaritalStatusList = GetPECodeDictDtoByPidPinyin("HYZK");
                        /// 获取在职状态
                        JobStateList = GetPECodeDictDtoByPidPinyin("ZGZT");
                        /// 获取组合项目
                        CombinationDetails = _combinationDetailedClientServices.GetAllCombinationDetails();

                        /// 获取HIS项目
                        var HISContrastDto = await _hISContrastClientServices.GetHISContrasts();
                        /// 过滤HIS列表
                        HISContrast = HISContrastDto.Where(q => q.ProjectNumber != null).ToList();
                        /// 获取工种大类
                        WorkTypeList = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("GZ"));
                        /// 获取职业分类
                        OccupationList = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("ZYFL"));
                        /// 获取体检类型查询列表
                        PETypeSearchList = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("TJLX").OrderBy(q => q.Sort));

                        /// 获取危害因素
                        RiskFactorsList = treeSelectlist.Where(q => q.Name == "危害因素").FirstOrDefault();
                        /// 判断组合项目是否为空或者长度为0
                        if (CombinationList == null || CombinationList == new ObservableCollection<PEItemCodeDTO>() || CombinationList.Count == 0)
                        {
                            // Items are reloaded only when CombinationList is null or empty, so an
                            // already populated list survives a repeated InitAsync call; the
                            // visible list then keeps only items whose Sign is "0".
                            CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                            /// 过滤掉HIS的项目
                            CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q => q.Sign == "0").ToList());
                            // CombinationKeepList gets the full service result, including the
                            // items dropped from CombinationList by the Sign filter, so it can
                            // serve as an unfiltered reference.
                            CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                        }
                        ///项目保存列表（未添加项目）
                        ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                        /// 判断体检方案列表是否为空或者长度为0
                        if (MedicalPlanDtolist == null || MedicalPlanDtolist == new ObservableCollection<MedicalPlanTypeDTO>() || MedicalPlanDtolist.Count == 0)
                        {
                            // Plans are fetched only when MedicalPlanDtolist is null or empty,
                            // mirroring the combination check above.
                            MedicalPlanDtolist = new ObservableCollection<MedicalPlanTypeDTO>(_medicalPlanClientServices.GetMedicalPlanList());
                            // MedicalPlanDtos keeps only package types "0", "1" and "3", ordered
                            // by DisplayOrder; plans of types 0, 2 and 3 would leave types 0 and
                            // 3.
                            MedicalPlanDtolist = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtolist.ToList());


                            ///体检方案加载（包含常规、专项、配偶、组合）
                            MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtolist.Where(q => q.PackageType == "1" || q.PackageType == "0" || q.PackageType == "3").OrderBy(q => q.DisplayOrder).ToList());
                        }
                        /// 获取所有体检列表
                        GetAllRegisterInfo();
                    }
                    catch (Exception e)
                    {
                        // The exception came from a pool thread, so logging and the notification
                        // window are marshalled synchronously onto the UI dispatcher, where the
                        // window can be created.
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            _logUtil.Error(e);
                            /// 显示警告通知窗口
                            NotificationExtensions.WarningNotificationWindow("提示", e.Message);
                        });
                    }
                });
                /// 隐藏等待提示
                mainWindowViewModel.WaitIndicator(false, "数据加载中");
            }
            catch (Exception e)
            {
                // Goes through the dispatcher so the notification opens on the UI thread no matter
                // which thread raised the exception.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    _logUtil.Error(e);
                    /// 显示警告通知窗口
                    NotificationExtensions.WarningNotificationWindow("提示", e.Message);
                });
            }
        }

        /// <summary>
        /// 获取体检编码详细信息
        /// </summary>
        private RelayCommand<KeyEventArgs> _getPECodeDetailsCmd;

        /// <summary>
        /// 获取体检编码详细信息
        /// </summary>
        public RelayCommand<KeyEventArgs> GetPECodeDetailsCmd => _getPECodeDetailsCmd
          ?? (_getPECodeDetailsCmd = new RelayCommand<KeyEventArgs>(
                                    async parameter =>
                                    {
                                        // Only the Enter key triggers the lookup; any other key
                                        // press does nothing.
                                        if (parameter.Key == Key.Enter)
                                        {
                                            // A null recheck code skips the lookup, while an empty
                                            // string is still sent to the service.
                                            if (RegisterInfoRecordDto.RecheckPECode == null)
                                            {
                                                return;
                                            }
                                            ///根据单位体检编码获取单位信息
                                            var RegisterInformationDtoOld = await _patientRegisterClientServices.GetRegisterInfoRecordDto(RegisterInfoRecordDto.RecheckPECode);
                                            // A result without MedicalRegisterDto is treated as
                                            // not found, and the form is left unchanged.
                                            if (RegisterInformationDtoOld.MedicalRegisterDto == null)
                                            {
                                                return;
                                            }
                                            // Starts from a mapped copy of the current form so
                                            // values typed there survive; only the fields assigned
                                            // below are replaced with those of the earlier record.
                                            var RegisterInfoDto = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                                            //重检获取上次的工种
                                            RegisterInfoDto.MedicalRegisterDto.WorkType = RegisterInformationDtoOld.MedicalRegisterDto.WorkType;
                                            ///档案
                                            RegisterInfoDto.MedicalArchiveDto = RegisterInformationDtoOld.MedicalArchiveDto;
                                            //年龄-岁
                                            RegisterInfoDto.AllAgeYear = RegisterInformationDtoOld.AllAgeYear;
                                            ///体检人档案
                                            Birthday = RegisterInformationDtoOld.MedicalArchiveDto.Birthday;
                                            //体检人档案
                                            if (RegisterInformationDtoOld.MedicalArchiveDto.Sex == 1)
                                            {
                                                // Sex 1 selects male; every other value, such as 2
                                                // or 0, clears SexSelected.
                                                SexSelected = true;
                                            }
                                            else
                                            {
                                                SexSelected = false;
                                            }
                                            //年龄-岁
                                            RegisterInfoDto.MedicalRegisterDto.Age = RegisterInformationDtoOld.MedicalRegisterDto.Age;
                                            //年龄-月
                                            RegisterInfoDto.AllAgeMonth = RegisterInformationDtoOld.AllAgeMonth;
                                            //玩号年龄-月
                                            RegisterInfoDto.DamageAgeMonth = RegisterInformationDtoOld.DamageAgeMonth;
                                            // 玩号年龄-岁
                                            RegisterInfoDto.DamageAgeYear = RegisterInformationDtoOld.DamageAgeYear;

                                            // 在职情况
                                            RegisterInfoDto.MedicalRegisterDto.JobState = RegisterInformationDtoOld.MedicalRegisterDto.JobState;
                                            //职工号
                                            RegisterInfoDto.MedicalRegisterDto.JobNumber = RegisterInformationDtoOld.MedicalRegisterDto.JobNumber;
                                            //单位编码
                                            RegisterInfoDto.MedicalRegisterDto.UnitNumber = RegisterInformationDtoOld.MedicalRegisterDto.UnitNumber;
                                            //部门编码
                                            RegisterInfoDto.MedicalRegisterDto.GroupNumber = null;
                                            //重检体检号
                                            RegisterInfoDto.RecheckPECode = RegisterInfoRecordDto.RecheckPECode;

                                            // Assigning through the property publishes the
                                            // combined record. GroupNumber was set to null above,
                                            // so a group must be chosen again, while the recheck
                                            // code typed by the user is kept.
                                            RegisterInfoRecordDto = RegisterInfoDto;
                                        }
                                    }));

        /// <summary>
        /// 获取功能选择
        /// </summary>
        public async Task GetAllRegisterInfo()
        {
            /// 配置文件控制是否过滤
            IsRegistrationListFiltering = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings
             ["IsRegistrationListFiltering"]);
            // The raw filter strings go straight onto the search DTO; the checks below null them
            // out when the matching Is flag is false.
            RegisterInfoSearchDto.RegistrationListFiltering = System.Configuration.ConfigurationManager.AppSettings
             ["RegistrationListFiltering"];
            IsRegistrationListNotFiltering = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings
             ["IsRegistrationListNotFiltering"]);
            RegisterInfoSearchDto.RegistrationListNotFiltering = System.Configuration.ConfigurationManager.AppSettings
             ["RegistrationListNotFiltering"];
            // When the flag is false, including when its key is missing (Convert.ToBoolean(null)
            // is false), the filter string is removed so the service receives null.
            if (IsRegistrationListFiltering == false)
            {
                RegisterInfoSearchDto.RegistrationListFiltering = null;
            }
            // Same rule for the not-filtering setting, handled independently of the filtering
            // flag, so both, one or neither can reach the service.
            if (IsRegistrationListNotFiltering == false)
            {
                RegisterInfoSearchDto.RegistrationListNotFiltering = null;
            }
            //获取体检人信息
            RegisterInfoSearchDto.StartDateTime = (RegisterInfoSearchDto.StartDateTime.ToString("yyyy-MM-dd 00:00:00")).ToDateTime();
            // Together with the line above, this round-trips the dates through formatted strings
            // to widen the range to whole days: a start at 14:35 becomes 00:00:00 that day and an
            // end at 09:10 becomes 23:59:59 that day.
            RegisterInfoSearchDto.EndDateTime = (RegisterInfoSearchDto.EndDateTime.ToString("yyyy-MM-dd 23:59:59")).ToDateTime();
            /// 获取体检信息列表
            var RegisterInfoSearchDtolists = await _patientRegisterClientServices.GetRegisterInfoSearchsDto(RegisterInfoSearchDto);
            ///个单过滤
            if (string.IsNullOrEmpty(RegisterInfoSearchDto.MedicalRegisterDto.PECode) && PETypeSearch != "0")
            {
                // Type filtering runs only when no PE code was entered and PETypeSearch is not
                // "0"; "1" keeps rows with unit "99999" or unit type 个人, and any other value takes
                // the else branch. Searching by PE code keeps every returned row.
                if (PETypeSearch == "1")
                {
                    ///过滤单位体检
                    RegisterInfoSearchDtolists = RegisterInfoSearchDtolists.Where(q => q.UnitNumber == "99999" || q.UnitType == "个人").ToList();
                }
                else
                {
                    ///过滤个人体检
                    RegisterInfoSearchDtolists = RegisterInfoSearchDtolists.Where(q => q.UnitNumber != "99999" || q.UnitType != "个人").ToList();
                }
            }

            if (!string.IsNullOrEmpty(RegisterInfoSearchDto.MedicalArchiveDto.Name))
            {
                /// 过滤姓名
                RegisterInfoSearchDtolists.Where(q => q.Name == RegisterInfoSearchDto.MedicalArchiveDto.Name).ToList();
            }

            ///如果体检号不为空，并且筛选出一个刷新界面
            if (!string.IsNullOrEmpty(RegisterInfoSearchDto.MedicalRegisterDto.PECode) && RegisterInfoSearchDtolists.Count == 1 && PECode != RegisterInfoSearchDto.MedicalRegisterDto.PECode)
            {
                // Photo and exam history reload only when a PE code search yields exactly one row
                // and that code differs from the current PECode, so repeating the same search does
                // not reload them.
                PECode = RegisterInfoSearchDto.MedicalRegisterDto.PECode;
                //获取个人照片
                GetHeadImage();
                //体检履历查询
                InitOccupationalDiseaseSearchDtoAsync(RegisterInfoSearchDto.MedicalRegisterDto.PECode);

            }

            ///按体检编码进行排序
            RegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchDtolists.OrderByDescending(q => q.PECode));
        }

        /// <summary>
        /// 查询工种大类
        /// -- 显示全部
        /// </summary>
        public void AllWorkType()
        {
            // Replaces whatever WorkTypeList holds with a new collection of every entry under GZ,
            // unsorted.
            WorkTypeList = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("GZ"));
        }

        /// <summary>
        /// 获取单位部门列表
        /// </summary>
        /// <param name="UnitNumber"></param>
        /// <returns></returns>
        public async Task GetAllUnitGroup(string UnitNumber)
        {
            // For any unit other than "99999", GetAllUnitGroupDetails("") is called before the
            // batch lookup, and this happens even if the batch check below then returns.
            if (UnitNumber != "99999")
            {
                GetAllUnitGroupDetails("");
            }

            /// 获取单位批次
            var UnitRecords = await _unitRecordClientServices.GetUnitRecordCode(UnitNumber);
            // The batch number is kept as a string because the group filter below compares it with
            // each group's UnitRecordNo as text.
            string Batch = "";
            /// 判断批次是否存在
            if (UnitRecords.UnitRecordNo != null)
            {
                /// 设置批次号
                Batch = UnitRecords.UnitRecordNo.ToString();
            }
            else
            {
                /// 显示警告通知窗口
                NotificationExtensions.WarningNotificationWindow("提示", "该单位未开启新的批次");
                // With no open batch the method stops after the warning, leaving UnitGroupList and
                // the record's UnitNumber as they were.
                return;
            }

            /// 获取单位部门列表
            var UnitGroupDto = await _unitGroupClientServices.GetAllUnitGroup(UnitNumber);
            /// 过滤出与批次相关的单位部门
            UnitGroupList = UnitGroupDto.Where(q => q.UnitRecordNo == Batch).ToList();

            /// 如果行员性别为男
            if (SexSelected)
            {
                /// 过滤非女性部门
                UnitGroupList = UnitGroupList.Where(q => q.Sex != "2").ToList();
            }
            else
            {
                /// 过滤非男性部门
                UnitGroupList = UnitGroupList.Where(q => q.Sex != "1").ToList();
            }

            // The sex filter above keeps groups whose Sex is not the opposite code: for groups
            // with Sex "1", "2" and "0", a male keeps "1" and "0", and a female keeps "2" and "0".
            // The chosen unit number is then written to a mapped record that is assigned back.
            var RegisterInfoRecordDto = this.RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
            /// 设置体检人单位编号
            RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber = UnitNumber;
            //新增时部门为null,防止假保存
            if (IsAdd)
            {
                // When adding, the group is cleared so a group from the previous unit cannot be
                // saved with the new one; when editing, the existing GroupNumber is kept.
                RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber = null;
            }

            /// 更新体检人界面
            this.RegisterInfoRecordDto = RegisterInfoRecordDto;
        }


        /// <summary>
        /// 获取单位部门列表命令
        /// </summary>
        private RelayCommand<UnitCodeDTO> _getAllUnitGroupCmd;

        /// <summary>
        /// 获取单位部门列表命令
        /// </summary>
        public RelayCommand<UnitCodeDTO> GetAllUnitGroupCmd => _getAllUnitGroupCmd
            = new RelayCommand<UnitCodeDTO>(
                async unitCodeDto =>
                {
                    /// 如果单位编码DTO不为空
                    if (unitCodeDto != null)
                    {
                        /// 执行获取单位部门列表
                        GetAllUnitGroup(unitCodeDto.UnitNumber);
                        ///获取科室代码--所有科室
                        GetAllDepartment(unitCodeDto.UnitNumber);
                    }

                });

        /// <summary>
        /// 清空单位命令
        /// </summary>
        private RelayCommand _clearUnitCmd;

        /// <summary>
        /// 清空单位命令
        /// </summary>
        public RelayCommand ClearUnitCmd => _clearUnitCmd
                                            = new RelayCommand(
                                                async () =>
                                                {
                                                    /// 防止把空的UnitGroupCode赋给RegisterInfoRecordDto.UnitGroupCode
                                                    var RegisterInfoRecordDto = this.RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                                                    ///清空单位信息
                                                    RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber = null;
                                                    // The group belongs to the unit, so it is cleared
                                                    // together with the unit number.
                                                    RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber = null;
                                                    ///去掉已选体检项目
                                                    SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                                                    /// 容器化以免出错
                                                    UnitGroupList = new List<UnitGroupDTO>();
                                                    // Both lists are set to empty lists rather than
                                                    // null, so bound controls and later LINQ calls see
                                                    // an empty sequence.
                                                    UnitDeptCodeList = new List<UnitDeptCodeDTO>();

                                                    ///去除色总项目的强调显示
                                                    var combinationList = CombinationList.MapToList<PEItemCodeDTO>();
                                                    // The checked state is reset on the mapped list, and
                                                    // publishing it as a new collection below makes
                                                    // bound views drop the highlighting.
                                                    foreach (var peItemCodeDto in combinationList)
                                                    {
                                                        // Every item is unchecked, whether or not it was
                                                        // checked before.
                                                        peItemCodeDto.IsChecked = false;
                                                    }

                                                    // Replaces CombinationList rather than editing it in
                                                    // place, so the property setter runs for the new
                                                    // collection.
                                                    CombinationList = new ObservableCollection<PEItemCodeDTO>(combinationList);
                                                    // The record is assigned last, after the selections
                                                    // and lists have already been reset.
                                                    this.RegisterInfoRecordDto = RegisterInfoRecordDto;
                                                });

        /// <summary>
        /// 获取职业病危害因素列表
        /// </summary>
        private RelayCommand<PECodeDictDTO> _getOccupationalSubclassCmd;

        /// <summary>
        /// 获取职业病危害因素列表
        /// </summary>
        public RelayCommand<PECodeDictDTO> GetOccupationalSubclassCmd => _getOccupationalSubclassCmd
            = new RelayCommand<PECodeDictDTO>(async peCodeDictDto =>
            {
                ///判断参数
                if (peCodeDictDto != null)
                {
                    ///获取职业病危害因素列表
                    OccupationalSubclassList = new ObservableCollection<PECodeDictDTO>((CodeDictList.Where(q => q.ParentId == peCodeDictDto.Id).ToList()));
                    // The subclass list holds only direct children of the chosen entry (ParentId
                    // equal to its Id), not deeper levels of the dictionary tree.
                    var RegisterInfoRecordDto = this.RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                    // The chosen category's DictCode is stored as the archive's Occupation on a
                    // mapped copy, which is then assigned back through the property.
                    RegisterInfoRecordDto.MedicalArchiveDto.Occupation = peCodeDictDto.DictCode;
                    ///初始化数据控件数据
                    this.RegisterInfoRecordDto = RegisterInfoRecordDto;
                }
            });


    }
}
