/*
 * Declares the state of a WPF view model built on MVVM Light's ViewModelBase: two dozen injected
 * client-service references, backing fields for its relay commands and bound properties, and the
 * constructor that connects them. The constructor copies each injected service into its private
 * field and builds new registration and appointment search objects whose date ranges default to
 * the current day. It then calls InitAsync, so everything that call relies on is set up first.
 * Most other fields start as empty collections or fixed defaults, such as a list-button width of
 * 35, a package width of "1*" and a search-menu choice of "全部", so bound values read non-null
 * before any data is loaded. The static Process field and the native EcTrans import belong to the
 * type, not to one instance, so every instance of this view model shares them.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PatientRegister;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Picture;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.SystemConfig;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using UnitClientServices = VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit.UnitClientServices;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.DTO.BookingSystem.SystemConfig;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.Model.HIS;
using VELRINIX.PEIS.PEClient.View;
using VELRINIX.PEIS.PEClient.View.Statistics;
using VELRINIX.PEIS.PEClient.ViewModel.Dict;
using Microsoft.Win32;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// 类别参数修改
    /// </summary>
    public partial class CategoryInformationListViewModel : ViewModelBase
    {
        #region 服务层对象
        /// <summary>
        /// 头像服务层
        /// </summary>
        private HeadPortraitClientServices _headPortraitClientServices;
        /// <summary>
        /// 登记服务层
        /// </summary>
        private PatientRegisterClientServices _patientRegisterClientServices;
        /// <summary>
        /// 单位服务层
        /// </summary>
        private UnitGroupDetailsClientServices _unitGroupDetailsClientServices;
        /// <summary>
        /// 工作台服务层
        /// </summary>
        private MedicalPlanClientServices _medicalPlanClientServices;
        /// <summary>
        /// 体检组合检查项目服务
        /// </summary>
        private PEItemGroupRelaClientServices _combinationDetailedClientServices;
        /// <summary>
        /// 单位字典服务层
        /// </summary>
        private UnitClientServices _unitClientServices;
        /// <summary>
        /// 团体分组服务
        /// </summary>
        private UnitGroupClientServices _unitGroupClientServices;
        /// <summary>
        /// 单位科室对应服务
        /// </summary>
        private UnitDeptCodeClientServices _unitDeptCodeClientServices;
        /// <summary>
        /// 公共字典服务层
        /// </summary>
        private PECodeDictClientServices _codeDictClientServices;
        /// <summary>
        /// 科室字典服务层
        /// </summary>
        private DepartmentCodeClientServices _departmentCodeClientServices;
        /// <summary>
        /// HIS组合服务层
        /// </summary>
        private HisApplyClientServices _hisApplyClientServices;
        /// <summary>
        /// HIS对照服务
        /// </summary>
        private HISContrastClientServices _hISContrastClientServices;
        /// <summary>
        /// 内诊HIS基础字典服务
        /// </summary>
        private HISBasicDicClientServices _hISBasicDicClientServices;
        /// <summary>
        /// 档案服务层
        /// </summary>
        private MedicalArchiveClientServices _medicalArchiveClientServices;
        /// <summary>
        /// 收费服务层
        /// </summary>
        private ChargeDetailedClientServices _chargeDetailedClientServices;
        /// <summary>
        /// 小结服务层
        /// </summary>
        private MedicalSummaryClientServices _medicalSummaryClientServices;
        /// <summary>
        /// 科室小结服务层
        /// </summary>
        private MedicalRecordDetailClientServices _medicalRecordDetailClientServices;
        /// <summary>
        /// 职工信息服务层
        /// </summary>
        private EmployeeClientServices _employeeClientServices;
        /// <summary>
        /// 个人登记追加单位服务
        /// </summary>
        private UnitRecordClientServices _unitRecordClientServices;
        /// <summary>
        /// 预约服务
        /// </summary>
        private MedicalAppointmentClientServices _medicalAppointmentClientServices;
        /// <summary>
        /// 登记扩展服务
        /// </summary>
        private MedicalRegisterExtendClientServices _medicalRegisterExtendClientServices;
        /// <summary>
        /// 科室服务层
        /// </summary>
        private BasicDeptClientServices _basicDeptClientServices;
        /// <summary>
        /// 服务配比
        /// </summary>
        private ServiceConfigClientServices _serviceConfigClientServices;
        /// <summary>
        /// 日志服务
        /// </summary>
        private ILogUtil _logUtil;
        /// <summary>
        /// Binds EcTrans to the export of the same name in the native library named in the
        /// attribute, using default marshalling. inData is passed in as a string, and outData is a
        /// StringBuilder that the native code writes into, so the caller must give it enough
        /// Capacity before the call. The int it returns is defined by the native side. The library
        /// and entry point are resolved at the first call, not when the view model is built. A
        /// missing library then throws DllNotFoundException, and a missing export throws
        /// EntryPointNotFoundException.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ylz-certificate.dll", EntryPoint = "EcTrans")]
        public static extern int EcTrans(string inData, System.Text.StringBuilder outData);
        #endregion
        /// <summary>
        /// Takes 24 dependencies and stores each one in the field of the same role; the order of
        /// the parameters does not match the order of the assignments, which is harmless because
        /// each is a plain field copy. No argument is checked here, so a null service shows up only
        /// when a method later uses that field. The constructor does not return until InitAsync has
        /// been called.
        /// </summary>
        public CategoryInformationListViewModel(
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
            UnitRecordClientServices unitRecordClientServices,
            MedicalAppointmentClientServices medicalAppointmentClientServices,
            MedicalRegisterExtendClientServices medicalRegisterExtendClientServices,
            BasicDeptClientServices basicDeptClientServices,
            ServiceConfigClientServices serviceConfigClientServices,
            ILogUtil logUtil
            )
        {
            #region 初始化
            // The first group of services is assigned before the search objects are built; none of
            // the search setup below reads them, so they could move without effect as long as they
            // stay above InitAsync.
            _headPortraitClientServices = headPortraitClientServices;
            _patientRegisterClientServices = patientRegisterClientServices;
            // The UnitClientServices type of this field and parameter comes from the alias among
            // the using directives, which fixes it to the class in the Unit client-services
            // namespace rather than any same-named type from the other imported namespaces.
            _unitClientServices = unitClientServices;
            _codeDictClientServices = codeDictClientServices;
            _medicalPlanClientServices = medicalPlanClientServices;
            _unitGroupClientServices = unitGroupClientServices;
            _unitDeptCodeClientServices = unitDeptCodeClientServices;
            _unitGroupDetailsClientServices = unitGroupDetailsClientServices;
            _departmentCodeClientServices = departmentCodeClientServices;
            // Creates the registration search object and gives it new archive and register parts
            // before anything reads them, so code or bindings that go through
            // RegisterInfoSearchDto.MedicalArchiveDto or RegisterInfoSearchDto.MedicalRegisterDto
            // find objects and not null. The HIS apply service assigned between these steps is
            // unrelated to them.
            RegisterInfoSearchDto = new RegisterInfoDTO();
            RegisterInfoSearchDto.MedicalArchiveDto = new MedicalArchiveDTO();
            _hisApplyClientServices = hisApplyClientServices;
            RegisterInfoSearchDto.MedicalRegisterDto = new MedicalRegisterDTO();
            // Fills the start of the search range only while it still holds default(DateTime), so
            // any value the DTO already carries is kept. The time is cut off by formatting the
            // current moment as text with a fixed midnight time and converting it back with the
            // ToDateTime extension. For example, if the dialog opens at 14:30, the start becomes
            // 00:00:00 of that day. In a custom DateTime format the colon is the culture's time
            // separator, so the text depends on ToDateTime accepting that form.
            if (RegisterInfoSearchDto.StartDateTime == default(DateTime))
                RegisterInfoSearchDto.StartDateTime = DateTime.Now.ToString("yyyy-MM-dd 00:00:00").ToDateTime();

            // Fills the end of the same range with the same day at 23:59:59, again only if it is
            // unset. Opened at 14:30, the registration search therefore covers from that day's
            // 00:00:00 to 23:59:59, so the first query shows only the current day's records.
            if (RegisterInfoSearchDto.EndDateTime == default(DateTime))
                RegisterInfoSearchDto.EndDateTime = DateTime.Now.ToString("yyyy-MM-dd 23:59:59").ToDateTime();
            // The appointment search object gets the same one-day default range, computed
            // separately. If the clock passes midnight between these calls, its range and the
            // registration range can fall on different days.
            MedicalAppointmentSearchDto = new MedicalAppointmentSearchDTO();
            // As with the registration search, only an unset start is replaced, here with midnight
            // of the current day.
            if (MedicalAppointmentSearchDto.StartDateTime == default(DateTime))
                MedicalAppointmentSearchDto.StartDateTime = DateTime.Now.ToString("yyyy-MM-dd 00:00:00").ToDateTime();

            // An unset end becomes 23:59:59 of the current day; with the start above, this makes a
            // single-day appointment query by default.
            if (MedicalAppointmentSearchDto.EndDateTime == default(DateTime))
                MedicalAppointmentSearchDto.EndDateTime = DateTime.Now.ToString("yyyy-MM-dd 23:59:59").ToDateTime();

            // The rest of the services are assigned after the search setup. The date defaults use
            // only DateTime and the DTOs, so this order makes no difference to them. Each of these
            // fields must still be set before InitAsync runs.
            _combinationDetailedClientServices = combinationDetailedClientServices;
            _hISContrastClientServices = hISContrastClientServices;
            _hISBasicDicClientServices = hISBasicDicClientServices;
            _chargeDetailedClientServices = chargeDetailedClientServices;
            _medicalArchiveClientServices = medicalArchiveClientServices;
            _medicalSummaryClientServices = medicalSummaryClientServices;
            _employeeClientServices = employeeClientServices;
            _medicalRecordDetailClientServices = medicalRecordDetailClientServices;
            _unitRecordClientServices = unitRecordClientServices;
            _medicalAppointmentClientServices = medicalAppointmentClientServices;
            _medicalRegisterExtendClientServices = medicalRegisterExtendClientServices;
            _basicDeptClientServices = basicDeptClientServices;
            // The service-config service is stored before InitAsync. The _serviceConfigs list it
            // relates to has no initialiser, so it stays null until something assigns it.
            _serviceConfigClientServices = serviceConfigClientServices;
            // The logger is the last dependency stored. Any logging in the work that InitAsync
            // starts needs this assignment to stay above that call.
            _logUtil = logUtil;
            #endregion
            // Starts initialisation only after every service field and both search objects are in
            // place. Moving any assignment below this line would leave that field null for the
            // part of InitAsync that runs before the constructor returns. The call's result is not
            // awaited or stored here, so the constructor may return before InitAsync's work is
            // done.
            InitAsync();
        }
        #region 指令绑定
        /// <summary>
        /// 是否为职业
        /// </summary>
        private RelayCommand<PECodeDictDTO> _isOccupationalCmd;
        /// <summary>
        /// 绑定头像
        /// </summary>
        private ImageSource _headPicture;
        /// <summary>
        /// 同步收费记录
        /// </summary>
        private RelayCommand _SynchronizationMoneyCmd;
        /// <summary>
        /// 预约调整体检号
        /// </summary>
        private RelayCommand _makeAnAppointmentHeightCmd;
        /// <summary>
        /// 隐藏和显示右侧列表
        /// </summary>
        private RelayCommand _hideAndDisplayRegisterListCmd;
        /// <summary>
        /// 选择危害因素
        /// </summary>
        private RelayCommand _selectRiskFactorsCmd;
        /// <summary>
        /// 体检类型选择
        /// </summary>
        private RelayCommand<MedicalPlanTypeDTO> _choiceMedicalPlanCmd;
        /// <summary>
        /// 科室方向
        /// </summary>
        private RelayCommand<string> _departmentCmd;
        /// <summary>
        /// 选择选检项目
        /// </summary>
        private RelayCommand<PEItemCodeDTO> _choiceProjectCodeCmd;
        /// <summary>
        /// 预约转登记
        /// </summary>
        private RelayCommand<MedicalAppointmentDTO> _reservationRegistrationCmd;
        /// <summary>
        /// 双击
        /// </summary>
        private RelayCommand<PEItemCodeDTO> _choiceProjectCodeMouseDouble;
        /// <summary>
        /// 查询体检预约
        /// </summary>
        private RelayCommand _searchMedicalAppointmentCmd;
        /// <summary>
        /// 查询
        /// </summary>
        private RelayCommand _searchCmd;
        /// <summary>
        /// 选择单位
        /// </summary>
        private RelayCommand<KeyEventArgs> _enterSelectCommand;
        /// <summary>
        /// 优生检检查单位
        /// </summary>
        private RelayCommand<KeyEventArgs> _selectUnitCommand;
        /// <summary>
        /// 证件
        /// </summary>
        private RelayCommand<KeyEventArgs> _certificatesNoCommand;
        /// <summary>
        /// 读 身份证
        /// </summary>
        private RelayCommand<KeyEventArgs> _readCardNo;
        /// <summary>
        /// 计算年龄
        /// </summary>
        private RelayCommand<PECodeDictDTO> _calculationAgeCmd;
        /// <summary>
        /// 取消项目
        /// </summary>
        private RelayCommand<PEItemCodeDTO> _cancelItemCmd;
        /// <summary>
        /// 保存
        /// </summary>
        private RelayCommand _saveCmd;
        /// <summary>
        /// 保存
        /// </summary>
        private RelayCommand _saveInformationCmd;
        #endregion
        #region  登记租件
        /// <summary>
        /// 套餐选择(项目集合)
        /// </summary>
        private List<PEItemCodeDTO> _selectedCombinations;

        /// <summary>
        /// 已选类别
        /// </summary>
        private object _selectedMedicalPlan;
        /// <summary>
        /// 套餐宽度
        /// </summary>
        private string _packageWidth = "1*";
        /// <summary>
        /// 单位
        /// </summary>
        private string _unit;
        /// <summary>
        /// 收费记录
        /// </summary>
        private List<ChargeDetailedDTO> ChargeDetailedDtos = new List<ChargeDetailedDTO>();
        /// <summary>
        /// 搜索套餐
        /// </summary>
        private string _searchPackage;
        /// <summary>
        /// 搜索项目
        /// </summary>
        private string _searchItems;
        /// <summary>
        /// 搜索已选项目
        /// </summary>
        private string _searchSelectedItems;
        /// <summary>
        /// 搜索类型选择
        /// </summary>
        private string ItemsMenuName = "全部";
        /// <summary>
        /// 总金额
        /// </summary>
        private decimal _allMoney;
        /// <summary>
        /// 搜索类型集合
        /// </summary>
        private ObservableCollection<string> _itemsMenus;
        /// <summary>
        /// 单位集合
        /// </summary>
        private ObservableCollection<UnitCodeDTO> _searchUnitCodeList = new ObservableCollection<UnitCodeDTO>();
        /// <summary>
        /// 单位集合
        /// </summary>
        private List<UnitCodeDTO> _unitCodeList = new List<UnitCodeDTO>();
        /// <summary>
        /// 科室集合
        /// </summary>
        private List<DepartmentCodeDTO> _departmentCodeList = new List<DepartmentCodeDTO>();
        /// <summary>
        /// 团体分组字典集合
        /// </summary>
        private List<UnitGroupDTO> _unitGroupDTOList = new List<UnitGroupDTO>();
        /// <summary>
        /// 搜索后的团体分组字典集合
        /// </summary>
        private ObservableCollection<UnitGroupDTO> _searchUnitGroupDTOList = new ObservableCollection<UnitGroupDTO>();
        /// <summary>
        /// 选检项目集合
        /// </summary>
        private List<PEItemCodeDTO> _projectCodeDtos = new List<PEItemCodeDTO>();
        /// <summary>
        /// Holds UnitDeptCodeDTO entries and starts as an empty list, so code that reads or filters
        /// it before any load sees no items instead of null.
        /// </summary>
        private List<UnitDeptCodeDTO> _unitDeptCodeDTOList = new List<UnitDeptCodeDTO>();
        /// <summary>
        /// 团体组合项目集合
        /// </summary>
        private List<PEItemGroupRelaDTO> _combinationDetails = new List<PEItemGroupRelaDTO>();
        /// <summary>
        /// hid对照
        /// </summary>
        private List<HISContrastDTO> _hISContrast = new List<HISContrastDTO>();
        /// <summary>
        /// 档案小结
        /// </summary>
        private List<MedicalRecordDetailDTO> _dataRecordDetails = new List<MedicalRecordDetailDTO>();
        /// <summary>
        /// 第一次体检
        /// </summary>
        private RegisterInfoDTO _registerInfoRecordDto = new RegisterInfoDTO();
        /// <summary>
        /// 是否已过滤
        /// </summary>
        private bool _isRegistrationListFiltering;
        /// <summary>
        /// 是否未过滤
        /// </summary>
        private bool _isRegistrationListNotFiltering;
        /// <summary>
        /// 登记类型集合
        /// </summary>
        private ObservableCollection<MedicalPlanTypeDTO> _medicalPlanDtolist = new ObservableCollection<MedicalPlanTypeDTO>();
        /// <summary>
        /// 选检项目集合
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _projectCodeListKeep = new ObservableCollection<PEItemCodeDTO>();
        /// <summary>
        /// 团体项目集合
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _combinationCodeList = new ObservableCollection<PEItemCodeDTO>();
        /// <summary>
        /// 团体项目备份集合
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _combinationCodeKeepList = new ObservableCollection<PEItemCodeDTO>();
        /// <summary>
        /// 已选项目备份集合
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _selectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
        /// <summary>
        /// 已选项目集合
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _selectedItems = new ObservableCollection<PEItemCodeDTO>();
        /// <summary>
        /// 列表按钮显示宽度
        /// </summary>
        private int _displayListButtonWidth = 35;
        /// <summary>
        /// 已过滤人数显示
        /// </summary>
        private string _registrationListFiltering = "";
        /// <summary>
        /// 在检人数
        /// </summary>
        private string _registrationListNotFiltering = "";
        /// <summary>
        /// 体检类型集合
        /// </summary>
        private ObservableCollection<MedicalPlanTypeDTO> _medicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>();
        /// <summary>
        /// 登记类型集合
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _registerTypeDtos = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// 套餐选择
        /// </summary>
        private bool _pEType = true;
        /// <summary>
        /// 查询
        /// </summary>
        private bool _searchPEType = true;
        /// <summary>
        /// 套餐选择
        /// </summary>
        private System.Windows.Visibility _pETypeVisibility = System.Windows.Visibility.Visible;
        /// <summary>
        /// 是否显示单位
        /// </summary>
        private System.Windows.Visibility _unitNumberVisibility = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// 是否显示信息
        /// </summary>
        private System.Windows.Visibility _isVisibilityInformation = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// 是否显示其他名称
        /// </summary>
        private System.Windows.Visibility _isVisibilityOtherName = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// 职业性体检
        /// </summary>
        private bool _isOccupationalDiseases;
        /// <summary>
        /// 性别
        /// </summary>
        private bool _sex;
        /// <summary>
        /// 用户控制
        /// </summary>
        private bool _isEnabled;
        /// <summary>
        /// 单位控制
        /// </summary>
        private bool _isUnitEnabled;
        /// <summary>
        /// LIS条码
        /// </summary>
        private bool _isLisBarcode;
        /// <summary>
        /// 指引单控制
        /// </summary>
        private bool _isGuidanceSheet;
        /// <summary>
        /// 默认套餐
        /// </summary>
        private bool _isDefaultPackage;
        /// <summary>
        /// 体检非顶岗体检危害因素
        /// </summary>
        private string _RiskFactorsText;
        /// <summary>
        /// 列表宽度
        /// </summary>
        private int _listWidth;

        /// <summary>
        /// 预约区域高度
        /// </summary>
        private int _makeAnAppointmentHeight;
        /// <summary>
        /// 登记查询条件
        /// </summary>
        private RegisterInfoDTO _registerInfoSearchDto = new RegisterInfoDTO();
        /// <summary>
        /// 证件类型
        /// </summary>
        private List<PECodeDictDTO> _certificatesTypeList = new List<PECodeDictDTO>();
        /// <summary>
        /// 保密级别
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _secrecyLevelList = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// 婚姻
        /// </summary>
        private List<PECodeDictDTO> _maritalStatusList = new List<PECodeDictDTO>();
        /// <summary>
        /// 就业性质
        /// </summary>
        private List<PECodeDictDTO> _jobStateList = new List<PECodeDictDTO>();
        /// <summary>
        /// 登记人
        /// </summary>
        private List<HREmployeeDTO> _registrantList = new List<HREmployeeDTO>();
        /// <summary>
        /// 预约查询条件
        /// </summary>
        private MedicalAppointmentSearchDTO _medicalAppointmentSearchDto = new MedicalAppointmentSearchDTO();

        /// <summary>
        /// 风险危害因素
        /// </summary>
        private CodeDictTreeModel _riskFactorsList = new CodeDictTreeModel();
        /// <summary>
        /// 体检登记集合
        /// </summary>
        private ObservableCollection<RegisterInfoSearchDTO> _registerInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>();
        /// <summary>
        /// 选录职业部门
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _occupationList = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// 是否显示职业选项
        /// </summary>
        private System.Windows.Visibility _occupationalVisibility = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// 选录职业部门
        /// </summary>
        private string _professionName;
        /// <summary>
        /// 危害因素名称
        /// </summary>
        private string _riskFactorsName;
        /// <summary>
        /// 危害因素其他名称
        /// </summary>
        private string _riskFactorsOtherName;
        /// <summary>
        /// 选录职业子类
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _occupationalSubclassList = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// 是否启用其他名称
        /// </summary>
        private bool _isEnabledOtherName = false;
        /// <summary>
        /// 工种
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _workTypeList = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// 是否显示体检类型选择
        /// </summary>
        private System.Windows.Visibility _isVisibility;
        /// <summary>
        /// 复检
        /// </summary>
        private bool _isRecheck;
        /// <summary>
        /// 是否启用窗口
        /// </summary>
        private bool _isHitTestVisible;
        /// <summary>
        /// 复检
        /// </summary>
        private System.Windows.Visibility _recheckPECodeVisibility;
        /// <summary>
        /// 体检预约
        /// </summary>
        private MedicalAppointmentDTO _medicalAppointmentDto;
        /// <summary>
        /// 体检预约集合
        /// </summary>
        private ObservableCollection<MedicalAppointmentDTO> _medicalAppointmentList = new ObservableCollection<MedicalAppointmentDTO>();
        /// <summary>
        /// 修改信息
        /// </summary>
        private System.Windows.Visibility _saveInformationVisibility;
        /// <summary>
        /// 字典
        /// </summary>
        List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();
        /// <summary>
        /// 工种
        /// </summary>
        private string _filterWorkType = "";
        /// <summary>
        /// 搜索编号类型
        /// </summary>
        private string _peTypeSearch = "0";

        /// <summary>
        /// 服务配比
        /// </summary>
        private List<ServiceConfigDTO> _serviceConfigs;
        /// <summary>
        /// 体检编码
        /// </summary>
        private string _peCode = "";
        /// <summary>
        /// 生日
        /// </summary>
        private DateTime _birthday = DateTime.Now;
        /// <summary>
        /// 列表分类
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _peTypeSearchList = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// 保存病人信息
        /// </summary>
        private SickBasicInfo _sickBasicInfoDto;
        /// <summary>
        /// 外部进程
        /// </summary>
        private static System.Diagnostics.Process process;

        #endregion
    }
}
