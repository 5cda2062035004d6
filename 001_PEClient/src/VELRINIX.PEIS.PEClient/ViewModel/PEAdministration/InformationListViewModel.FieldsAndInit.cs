/*
 * Holds and loads the state of the registration screen. The constructor stores the injected
 * service clients, seeds the search DTO with a one-day date window and starts InitAsync without
 * awaiting it. InitAsync shows the busy indicator and then works on a thread-pool task. It sets
 * list widths per hospital, loads employees, units, code dictionaries and the item, group and plan
 * tables, builds a blank new-registration record, reads three printing flags from app settings and
 * loads the register list. A department menu is filled separately on the dispatcher. Any exception
 * stops the remaining steps and is logged and shown, and the indicator is hidden afterwards either
 * way.
 */
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Printing;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Picture;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using UnitClientServices = VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit.UnitClientServices;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.PEClient.Model.Dict;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using Newtonsoft.Json;
using DevExpress.Xpf.Core;
using NPOI.SS.UserModel;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class InformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// Logger named after the view model; InitAsync writes the loading exception here before
        /// showing it to the user.
        /// </summary>
        private NLog.ILogger log = LogManager.GetLogger("InformationListViewModel");
        private HeadPortraitClientServices _headPortraitClientServices;
        /// <summary>
        ///  体检客户端服务
        /// </summary>
        private PatientRegisterClientServices _patientRegisterClientServices;
        /// <summary>
        ///  单位客户端服务
        /// </summary>
        private UnitGroupDetailsClientServices _unitGroupDetailsClientServices;

        /// <summary>
        /// Like the other service-client fields, this is set once from the constructor arguments;
        /// InitAsync reads all item codes, item groups and plans through this one synchronously,
        /// without await.
        /// </summary>
        private MedicalPlanClientServices _medicalPlanClientServices;
        private PEItemGroupRelaClientServices _combinationDetailedClientServices;
        private UnitClientServices _unitClientServices;
        private UnitGroupClientServices _unitGroupClientServices;
        private UnitDeptCodeClientServices _unitDeptCodeClientServices;
        private PECodeDictClientServices _codeDictClientServices;
        private DepartmentCodeClientServices _departmentCodeClientServices;
        private HisApplyClientServices _hisApplyClientServices;

        private HISContrastClientServices _hISContrastClientServices;
        private HISBasicDicClientServices _hISBasicDicClientServices;
        private MedicalArchiveClientServices _medicalArchiveClientServices;
        private ChargeDetailedClientServices _chargeDetailedClientServices;
        private MedicalSummaryClientServices _medicalSummaryClientServices;

        private MedicalRecordDetailClientServices _medicalRecordDetailClientServices;

        private EmployeeClientServices _employeeClientServices;
        private static Process process;
        private UnitRecordClientServices _unitRecordClientServices;

        #region 命令
        /// <summary>
        /// The constructor and InitAsync assign none of the command backing fields in this region,
        /// so they stay null through both.
        /// </summary>
        private RelayCommand<UnitCodeDTO> _getAllUnitGroupCmd;
        private RelayCommand<PECodeDictDTO> _getOccupationalSubclassCmd;
        /// <summary>
        /// 头像
        /// </summary>
        private ImageSource _headPicture;
        private RelayCommand _SynchronizationMoneyCmd;
        private RelayCommand _hideAndDisplayRegisterListCmd;
        private RelayCommand _selectRiskFactorsCmd;
        private RelayCommand<MedicalPlanTypeDTO> _choiceMedicalPlanCmd;
        private RelayCommand<string> _departmentCmd;
        private RelayCommand<PEItemCodeDTO> _choiceProjectCodeCmd;
        private RelayCommand<PEItemCodeDTO> _choiceProjectCodeMouseDouble;
        private RelayCommand _searchCmd;
        private RelayCommand<System.Windows.Input.KeyEventArgs> _enterSelectCommand;
        private RelayCommand<System.Windows.Input.KeyEventArgs> _selectUnitCommand;
        private RelayCommand<System.Windows.Input.KeyEventArgs> _certificatesNoCommand;
        private RelayCommand _addNewCmd;
        private RelayCommand<PEItemCodeDTO> _cancelItemCmd;
        private RelayCommand _saveCmd;
        #endregion


        #region List
        /// <summary>
        /// 单位
        /// </summary>
        private ObservableCollection<UnitCodeDTO> _searchUnitCodeList = new ObservableCollection<UnitCodeDTO>();

        /// <summary>
        /// 单位
        /// </summary>
        private List<UnitCodeDTO> _unitCodeList = new List<UnitCodeDTO>();

        /// <summary>
        /// 科室码表信息
        /// </summary>
        private List<DepartmentCodeDTO> _departmentCodeList = new List<DepartmentCodeDTO>();

        /// <summary>
        /// 分组
        /// </summary>
        private List<UnitGroupDTO> _unitGroupDTOList = new List<UnitGroupDTO>();
        /// <summary>
        /// 分组List
        /// </summary>
        private ObservableCollection<UnitGroupDTO> _searchUnitGroupDTOList = new ObservableCollection<UnitGroupDTO>();
        /// <summary>
        /// 项目码表List
        /// </summary>
        private List<PEItemCodeDTO> _projectCodeDtos = new List<PEItemCodeDTO>();
        /// <summary>
        /// 科室信息
        /// </summary>
        private List<UnitDeptCodeDTO> _unitDeptCodeDTOList = new List<UnitDeptCodeDTO>();
        /// <summary>
        /// 组合信息
        /// </summary>
        private List<PEItemGroupRelaDTO> _combinationDetails = new List<PEItemGroupRelaDTO>();
        /// <summary>
        /// Reset to a new empty list on every InitAsync run together with the new registration
        /// record, so charges from an earlier record do not carry over.
        /// </summary>
        private List<ChargeDetailedDTO> ChargeDetailedDtos = new List<ChargeDetailedDTO>();
        /// <summary>
        /// 申请单码表
        /// </summary>
        private List<HISContrastDTO> _hISContrast = new List<HISContrastDTO>();
        /// <summary>
        /// 询问单详细内容表
        /// </summary>
        private List<MedicalRecordDetailDTO> _dataRecordDetails = new List<MedicalRecordDetailDTO>();
        /// <summary>
        /// 登记信息DTO
        /// </summary>
        private RegisterInfoDTO _registerInfoRecordDto = new RegisterInfoDTO();
        /// <summary>
        /// 体检方案List
        /// </summary>
        private ObservableCollection<MedicalPlanTypeDTO> _medicalPlanDtolist = new ObservableCollection<MedicalPlanTypeDTO>();
        /// <summary>
        /// 全部项目
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _projectCodeListKeep = new ObservableCollection<PEItemCodeDTO>();
        /// <summary>
        /// 全部组合
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _combinationCodeList = new ObservableCollection<PEItemCodeDTO>();
        /// <summary>
        /// 全部组合
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _combinationCodeKeepList = new ObservableCollection<PEItemCodeDTO>();
        /// <summary>
        /// Kept copy of the selected items; InitAsync replaces it with a new empty collection, as
        /// it does the working list on the next line.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _selectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
        private ObservableCollection<PEItemCodeDTO> _selectedItems = new ObservableCollection<PEItemCodeDTO>();
        /// <summary>
        /// 方案搜索
        /// </summary>
        private ObservableCollection<MedicalPlanTypeDTO> _medicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>();

        /// <summary>
        /// 登记信息-右侧
        /// </summary>
        private string _registrationListFiltering = "";
        /// <summary>
        /// 登记信息-左侧
        /// </summary>
        private string _registrationListNotFiltering = "";

        /// <summary>
        /// Both type flags start true; InitAsync sets PEType to true again when it resets the form.
        /// </summary>
        private bool _pEType = true;
        private bool _searchPEType = true;

        /// <summary>
        /// These three visibilities start Collapsed; InitAsync collapses the information panel
        /// again while making the edit and add buttons visible.
        /// </summary>
        private Visibility _unitNumberVisibility = Visibility.Collapsed;

        private Visibility _isVisibilityInformation =Visibility.Collapsed;

         private Visibility _isVisibilityOtherName = Visibility.Collapsed;

        /// <summary>
        /// 登记查询DTO
        /// </summary>
        private RegisterInfoDTO _registerInfoSearchDto = new RegisterInfoDTO();
        /// <summary>
        /// CodeDict码表
        /// </summary>
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();
        /// <summary>
        /// 职业分类
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _occupationList = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// 职业子类分类
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _occupationalSubclassList = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// 工种List
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _workTypeList = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// 工种筛选字符
        /// </summary>
        private string _filterWorkType = "";

        /// <summary>
        /// 证件类别
        /// </summary>
        private List<PECodeDictDTO> _certificatesTypeList = new List<PECodeDictDTO>();
        /// <summary>
        /// 婚姻状况
        /// </summary>
        private List<PECodeDictDTO> _maritalStatusList = new List<PECodeDictDTO>();
        /// <summary>
        /// 就业状态
        /// </summary>
        private List<PECodeDictDTO> _jobStateList = new List<PECodeDictDTO>();

        /// <summary>
        /// 登记人
        /// </summary>
        private List<HREmployeeDTO> _registrantList = new List<HREmployeeDTO>();

        /// <summary>
        /// Starts as an empty tree model; InitAsync replaces it with the top-level code-dict node
        /// named 危害因素, which is null when no root node has that name.
        /// </summary>
        private CodeDictTreeModel _riskFactorsList = new CodeDictTreeModel();
        #endregion

        #region 触发字段
        /// <summary>
        /// 右侧编辑和新增InformationListView按钮显示隐藏
        /// </summary>
        private Visibility _isVisibility;
        /// <summary>
        /// 新增隐藏字段
        /// </summary>
        private bool IsAdd;
        /// <summary>
        /// 选中项目
        /// </summary>
        private List<PEItemCodeDTO> _selectedCombinations;

        /// <summary>
        /// 项目选择
        /// </summary>
        private object _selectedMedicalPlan;

        /// <summary>
        /// 惰性单位
        /// </summary>
        private string _unit;
        /// <summary>
        /// 检索套餐
        /// </summary>
        private string _searchPackage;

        /// <summary>
        /// 检索项目
        /// </summary>
        private string _searchItems;

        /// <summary>
        /// 检索已选项目
        /// </summary>
        private string _searchSelectedItems;

        private decimal _allMoney;
        /// <summary>
        /// 项目分组
        /// </summary>
        private ObservableCollection<string> _itemsMenus;
        /// <summary>
        /// 性别
        /// </summary>
        private bool _sex;

        /// <summary>
        /// 职业病
        /// </summary>
        private bool _isOccupationalDiseases;

        private string _RiskFactorsText;

        /// <summary>
        /// 编辑状态
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// 列表宽度
        /// </summary>
        private int _listWidth;

        /// <summary>
        /// 显示隐藏列表按钮宽度
        /// </summary>
        private int _displayListButtonWidth;

        /// <summary>
        /// 套餐宽度
        /// </summary>
        private String _packageWidth = "1*";

        /// <summary>
        /// 单位编号，职业病可编辑
        /// </summary>
        private bool _isUnitEnabled;

        /// <summary>
        /// 低码修改默认选中KEY已选项目的字符串
        /// </summary>
        private string ItemsMenuName = "";

        /// <summary>
        /// 是否打印LIS条码
        /// </summary>
        private bool _isLisBarcode;

        /// <summary>
        /// 是否打印指导单
        /// </summary>
        private bool _isGuidanceSheet;

        /// <summary>
        /// 是否显示默认套餐
        /// </summary>
        private bool _isDefaultPackage;

        /// <summary>
        /// 右侧列表显示个人/分组
        /// </summary>
        private bool _isRegistrationListFiltering;

        /// <summary>
        /// 1.左侧列表显示个人/分组
        /// </summary>
        private bool _isRegistrationListNotFiltering;

        private Visibility _pETypeVisibility;

        private bool _isRecheck;

        /// <summary>
        /// InitAsync sets this to true when it prepares a new record.
        /// </summary>
        private bool _isHitTestVisible;

        private string _professionName;

        private string _riskFactorsName;
        private string _riskFactorsOtherName;

        private bool _isEnabledOtherName;


        /// <summary>
        ///  登记人
        /// </summary>
        private ObservableCollection<RegisterInfoSearchDTO> _registerInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>();

        private string _peCode = "";
        #endregion


        /// <summary>
        /// 构造函数
        /// </summary>
        public InformationListViewModel(
            PatientRegisterClientServices patientRegisterClientServices,
            MedicalPlanClientServices medicalPlanClientServices,
            UnitClientServices unitClientServices,
            PECodeDictClientServices codeDictClientServices,
            UnitGroupClientServices unitGroupClientServices,
            UnitDeptCodeClientServices unitDeptCodeClientServices,
            UnitGroupDetailsClientServices unitGroupDetailsClientServices,
            DepartmentCodeClientServices departmentCodeClientServices,
            PEItemGroupRelaClientServices combinationDetailedClientServices,
            HeadPortraitClientServices headPortraitClientServices,
            HisApplyClientServices hisApplyClientServices,
            HISContrastClientServices hISContrastClientServices,
            HISBasicDicClientServices hISBasicDicClientServices,
            MedicalArchiveClientServices medicalArchiveClientServices,
            ChargeDetailedClientServices chargeDetailedClientServices,
            MedicalSummaryClientServices medicalSummaryClientServices,
            EmployeeClientServices employeeClientServices,
           MedicalRecordDetailClientServices medicalRecordDetailClientServices,
           UnitRecordClientServices unitRecordClientServices
           )
        {

            // Each argument is only stored here; no service call is made until InitAsync runs at
            // the end of the constructor.
            _headPortraitClientServices = headPortraitClientServices;
            _patientRegisterClientServices = patientRegisterClientServices;
            _unitClientServices = unitClientServices;
            _codeDictClientServices = codeDictClientServices;
            _medicalPlanClientServices = medicalPlanClientServices;
            _unitGroupClientServices = unitGroupClientServices;
            _unitDeptCodeClientServices = unitDeptCodeClientServices;
            _unitGroupDetailsClientServices = unitGroupDetailsClientServices;
            _departmentCodeClientServices = departmentCodeClientServices;
            // The search DTO is rebuilt with empty archive and register sub-objects so both exist
            // before any search uses them; its dates are then filled only while they are still
            // default(DateTime).
            RegisterInfoSearchDto = new RegisterInfoDTO();
            RegisterInfoSearchDto.MedicalArchiveDto = new MedicalArchiveDTO();
            _hisApplyClientServices = hisApplyClientServices;
            RegisterInfoSearchDto.MedicalRegisterDto = new MedicalRegisterDTO();
            // Formatting the current time as yyyy-MM-dd 00:00:00 and parsing it back drops the
            // time of day: a call at 15:42 gives today at 00:00:00, and the next line gives the
            // following day at 00:00:00, so the window covers exactly one calendar day.
            if (RegisterInfoSearchDto.StartDateTime == default(DateTime)) RegisterInfoSearchDto.StartDateTime = ExtensionsConvert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd 00:00:00"));
            if (RegisterInfoSearchDto.EndDateTime == default(DateTime)) RegisterInfoSearchDto.EndDateTime = ExtensionsConvert.ToDateTime(DateTime.Now.AddDays(1).ToString("yyyy-MM-dd 00:00:00"));

            _combinationDetailedClientServices = combinationDetailedClientServices;
            _hISContrastClientServices = hISContrastClientServices;
            _hISBasicDicClientServices = hISBasicDicClientServices;
            _chargeDetailedClientServices = chargeDetailedClientServices;
            _medicalArchiveClientServices = medicalArchiveClientServices;
            _medicalSummaryClientServices = medicalSummaryClientServices;
            _employeeClientServices = employeeClientServices;
            _medicalRecordDetailClientServices = medicalRecordDetailClientServices;
            _unitRecordClientServices = unitRecordClientServices;
           
             // Starts loading without awaiting it, so the constructor returns while data is still
             // arriving; InitAsync catches its own exceptions inside the task, so failures show up
             // as a message box rather than through this call.
             InitAsync();
        }

        
        /// <summary>
        /// 加载
        /// </summary>
        /// <returns></returns>
        public async Task InitAsync()
        {
            // The main window's view model is read from the static locator so the shared busy
            // indicator can be shown before loading and hidden after it.
            var mainViewModel = ViewModelLocator.MainWindowViewModel;
            mainViewModel.WaitIndicator(true, "数据加载中");
            // All loading runs on a thread-pool task so the UI thread stays free; the outer await
            // resumes only after every step inside it, or the catch, has finished.
            await Task.Run(async () =>
            {
               try
                    {
                      
                        // The logged-in user's hospital value picks the layout. One value gives a
                        // list width of 350 and a button width of 0, and the other gives a list
                        // width of 0 and a button width of 35. Any other value assigns neither
                        // here, leaving both at the int default of 0.
                        if (LoginUserInstanceModel.Hospital == "XMTAZYY")
                        {
                            ListWidth = 350;
                            DisplayListButtonWidth = 0;
                        }
                      
                        else if (LoginUserInstanceModel.Hospital == "XMDWYY")
                        {
                            ListWidth = 0;
                            DisplayListButtonWidth = 35;
                        }
                        // Employees are awaited first; an exception here skips every later step,
                        // including the new-record setup.
                        RegistrantList = await _employeeClientServices.GetEmployee();
                        // The department menu is loaded from a separate pool thread that posts the
                        // work to the application dispatcher. It therefore runs on the UI thread
                        // and is not ordered against the steps that follow, and the surrounding
                        // catch does not cover it.
                        ThreadPool.QueueUserWorkItem(a =>
                        {
                            // Installing a DispatcherSynchronizationContext on this pool thread
                            // makes SynchronizationContext.Current non-null, and Post then queues
                            // the lambda onto the UI dispatcher instead of running it here.
                            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(
                                System.Windows.Application.Current.Dispatcher));
                            SynchronizationContext.Current.Post(async pl =>
                            {
                                // The menu begins with 全部, followed by the name of each department
                                // whose IsShow is "1", in the order the service returned them.
                                ItemsMenus = new ObservableCollection<string> {"全部"};
                                // Because the lambda is async and was posted through the
                                // dispatcher context, this await resumes on the dispatcher, so the
                                // Add calls below also run on the UI thread.
                                DepartmentCodeList = await _departmentCodeClientServices.GetAllDepartmentCode();
                                var list = DepartmentCodeList.Where(q =>
                                    q.IsShow == "1").ToList();
                                foreach (var q in list)
                                {
                                    ItemsMenus.Add(q.DeptName);
                                }
                            }, null);
                        });

                        // From here the form is put into add mode: IsAdd is true, the edit and add
                        // buttons are visible, the package column takes 1*, and
                        // occupational-disease handling is off.
                        IsAdd = true;
                        IsVisibility = Visibility.Visible;
                        PackageWidth = "1*";
                        IsVisibilityInformation = Visibility.Collapsed;
                        IsOccupationalDiseases = false;
                        // The new record is built in a local variable and assigned to
                        // RegisterInfoRecordDto only after its archive, register, summary and
                        // record-detail parts exist, so the property is not handed a half-filled
                        // record here.
                        var registerInfoRecordDto = new RegisterInfoDTO();
                        registerInfoRecordDto.MedicalArchiveDto = new MedicalArchiveDTO();
                        registerInfoRecordDto.MedicalRegisterDto = new MedicalRegisterDTO();
                        registerInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                        ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                        registerInfoRecordDto.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
                        // A PE code is requested synchronously from the register service when the
                        // blank record is created; register, PE and birth dates all default to the
                        // current moment.
                        registerInfoRecordDto.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();
                        registerInfoRecordDto.MedicalRegisterDto.RegisterDate = DateTime.Now;
                        registerInfoRecordDto.MedicalRegisterDto.PEDate = DateTime.Now;
                        registerInfoRecordDto.MedicalArchiveDto.Birthday = DateTime.Now;
                        // Certificate type "01" and unit number "99999" are the defaults of a new
                        // record; the same unit number is filtered out of UnitCodeList further
                        // down, so it never appears among the listed units.
                        registerInfoRecordDto.MedicalArchiveDto.CertificatesType = "01";
                        registerInfoRecordDto.MedicalRegisterDto.UnitNumber = "99999";
                        RegisterInfoRecordDto = registerInfoRecordDto;
                        // Both selected-item collections are replaced with empty ones so no items
                        // from an earlier record stay selected.
                        SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                        IsHitTestVisible = true;
                        SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
                        SexSelected = true;
                        // Risk factors are cleared through the property after assignment, so the
                        // record starts with an empty string whatever the DTO's own default is.
                        RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors = "";
                        IsEnabled = true;
                        PEType = true;
                        // Each flag comes from appSettings. Convert.ToBoolean returns false for a
                        // missing key and accepts True or False in any case. For any other text it
                        // throws FormatException, which the catch turns into the load-failure
                        // message, and the steps after it are skipped.
                        IsLisBarcode = Convert.ToBoolean(ConfigurationManager.AppSettings["PrintLisBarcode"]);
                        IsGuidanceSheet = Convert.ToBoolean(ConfigurationManager.AppSettings["PrintGuidanceSheet"]);
                        IsDefaultPackage = Convert.ToBoolean(ConfigurationManager.AppSettings["IsDefaultPackage"]);
                        
                        //单位码表    
                        var unitCodeList = await _unitClientServices.GetAllUnitCodes();
                        // Unit codes are awaited and every entry with UnitNumber "99999" is then
                        // dropped: a list of 10 units that contains that number yields 9.
                        UnitCodeList = unitCodeList.Where(q => q.UnitNumber != "99999").ToList();
                        //CodeDict医院自定义码表
                        CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
                        //项目码表
                        ProjectCodeDtos = _medicalPlanClientServices.GetAllProjectCodeDtoList();
                        // Entries with ParentId 0 are the roots passed to GetCodeDictTree, and the
                        // risk-factor node is later looked up by name among the tree it returns.
                        var treeList = CodeDictList.Where(q => q.ParentId == 0).ToList();
                        // The certificate, marital and job lists take the lookup result as
                        // returned, while the work-type and occupation lists fall back to an empty
                        // collection when the lookup gives null.
                        var treeSelectlist = GetCodeDictTree(treeList);
                        //证件类别
                        CertificatesTypeList = GetPECodeDictDtoByPidPinyin("ZJLB");
                        //婚姻状况
                        MaritalStatusList =  GetPECodeDictDtoByPidPinyin("HYZK");
                        //就业状态
                        JobStateList = GetPECodeDictDtoByPidPinyin("ZGZT");
                        //组合详细信息
                        CombinationDetails = _combinationDetailedClientServices.GetAllCombinationDetails();
                        //申请单模板
                        HISContrast = await _hISContrastClientServices.GetHISContrasts();
                        //工种
                        WorkTypeList = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("GZ") ?? new List<PECodeDictDTO>());
                        //职业分类
                        OccupationList = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("ZYFL") ?? new List<PECodeDictDTO>());
                        //危害因素
                        RiskFactorsList = treeSelectlist.Where(q => q.Name == "危害因素").FirstOrDefault();
                        //项目
                        if (CombinationList == null ||
                            CombinationList == new ObservableCollection<PEItemCodeDTO>() ||
                            CombinationList.Count == 0)
                        {
                            // Groups are fetched only when CombinationList is null or has no
                            // items, so a second InitAsync run reuses the loaded list; the two
                            // lists come from two separate service calls, giving
                            // CombinationKeepList its own collection.
                            CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                            CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                        }

                        // ProjectCodeKeepList is assigned from CombinationList instead of being
                        // loaded on its own, and this runs even when the block above is skipped.
                        ProjectCodeKeepList = CombinationList;
                        //  如果体检方案是空的就重新查询赋值否则不执行
                        if (MedicalPlanDtolist == null ||
                            MedicalPlanDtolist == new ObservableCollection<MedicalPlanTypeDTO>() ||
                            MedicalPlanDtolist.Count == 0)
                        {
                            // Like the groups, plans are loaded only while MedicalPlanDtolist is
                            // null or has no items; of the full service list, only entries whose
                            // Sign is "0" are kept.
                            MedicalPlanDtolist =
                                new ObservableCollection<MedicalPlanTypeDTO>(_medicalPlanClientServices
                                    .GetMedicalPlanList());
                            MedicalPlanDtolist =
                                new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtolist.Where(q =>
                                    q.Sign == "0").ToList());
                            // MedicalPlanDtos takes the Sign "0" plans whose PackageType is "0",
                            // "2" or "3", highest DisplayOrder first: plans with orders 1, 5 and 3
                            // come out as 5, 3, 1.
                            MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(
                                MedicalPlanDtolist.Where(q =>
                                        q.PackageType == "2" || q.PackageType == "0" ||
                                        q.PackageType == "3")
                                    .OrderByDescending(q => q.DisplayOrder).ToList());

                        }
                        // The register list is requested last, after every lookup above has been
                        // assigned.
                        GetAllRegisterInfo();
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged with its message text, and every step after the
                        // failing one is skipped for this run.
                        log.Error(ex, "数据加载失败");
                        // The message box is marshalled with Invoke because this catch runs on the
                        // thread-pool task, not on the UI thread.
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            MessageBox.Show("数据加载失败：" + ex.Message));
                    }

                    
            });
            // Runs after the task has finished whether or not loading failed, since the catch
            // inside handles every Exception; department-menu work posted to the dispatcher may
            // still be pending at this point.
            mainViewModel.WaitIndicator(false, "数据加载中");
        }
    }
}
