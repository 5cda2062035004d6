/*
 * Holds the state of an MVVM Light view model for a registration screen: the injected
 * client-service objects, the relay commands, and the lists, flags and visibility values the
 * screen works with, together with the constructor that wires them up. The constructor stores each
 * of its twenty-one service arguments in the matching field. It replaces the search DTO with a new
 * RegisterInfoDTO carrying fresh MedicalArchiveDto and MedicalRegisterDto objects, and defaults
 * the search range to the whole current day. Only after every service field is assigned does it
 * call InitAsync, so that method can reach any of them. Most collection fields start as empty
 * instances rather than null, while the uncommented scalar fields take their type defaults.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Picture;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PatientRegister;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using UnitClientServices = VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit.UnitClientServices;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using NLog;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class ODInformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// 日志
        /// </summary>
        NLog.ILogger log = LogManager.GetLogger(nameof(InformationListViewModel));

        /// <summary>
        /// 照片
        /// </summary>
        private HeadPortraitClientServices _headPortraitClientServices;

        /// <summary>
        /// 登记
        /// </summary>
        private PatientRegisterClientServices _patientRegisterClientServices;

        /// <summary>
        /// 单位组服务
        /// </summary>
        private UnitGroupDetailsClientServices _unitGroupDetailsClientServices;

        /// <summary>
        /// 计划类型
        /// </summary>
        private MedicalPlanClientServices _medicalPlanClientServices;

        /// <summary>
        /// 组合细项
        /// </summary>
        private PEItemGroupRelaClientServices _combinationDetailedClientServices;

        /// <summary>
        /// 单位
        /// </summary>
        private UnitClientServices _unitClientServices;

        /// <summary>
        /// 单位组
        /// </summary>
        private UnitGroupClientServices _unitGroupClientServices;

        /// <summary>
        /// 单位部门
        /// </summary>
        private UnitDeptCodeClientServices _unitDeptCodeClientServices;

        /// <summary>
        /// 位置字典
        /// </summary>
        private PECodeDictClientServices _codeDictClientServices;

        /// <summary>
        /// 检查部门
        /// </summary>
        private DepartmentCodeClientServices _departmentCodeClientServices;

        /// <summary>
        /// HIS项目
        /// </summary>
        private HisApplyClientServices _hisApplyClientServices;

        /// <summary>
        /// HIS项目比对
        /// </summary>
        private HISContrastClientServices _hISContrastClientServices;

        /// <summary>
        /// HIS项目基础字典
        /// </summary>
        private HISBasicDicClientServices _hISBasicDicClientServices;

        /// <summary>
        /// 病案首页
        /// </summary>
        private MedicalArchiveClientServices _medicalArchiveClientServices;

        /// <summary>
        /// 收费明细
        /// </summary>
        private ChargeDetailedClientServices _chargeDetailedClientServices;

        /// <summary>
        /// 总检档案
        /// </summary>
        private MedicalSummaryClientServices _medicalSummaryClientServices;

        /// <summary>
        /// 员工
        /// </summary>
        private EmployeeClientServices _employeeClientServices;

        /// <summary>
        /// 体检记录 境外HIV 特检记录
        /// </summary>
        private MedicalRecordDetailClientServices _medicalRecordDetailClientServices;

        /// <summary>
        /// Set once in the constructor from the argument of the same type; nothing in this part
        /// reassigns it.
        /// </summary>
        private MedicalRegisterExtendClientServices _medicalRegisterExtendClientServices;

        /// <summary>
        /// 单位操作记录
        /// </summary>
        private UnitRecordClientServices _unitRecordClientServices;

        /// <summary>
        /// 基本科室
        /// </summary>
        private BasicDeptClientServices _basicDeptClientServices;

        /// <summary>
        /// 进程
        /// </summary>
        private static System.Diagnostics.Process process;
        /// <summary>
        /// 选中单位组过滤单位数据源
        /// </summary>
        private RelayCommand<UnitCodeDTO> _getAllUnitGroupCmd;

        /// <summary>
        /// 选中导出单位数据源
        /// </summary>
        private RelayCommand<PECodeDictDTO> _getOccupationalSubclassCmd;

        /// <summary>
        /// 图片
        /// </summary>
        private ImageSource _headPicture;

        /// <summary>
        /// 同步金额操作
        /// </summary>
        private RelayCommand _SynchronizationMoneyCmd;

        /// <summary>
        /// 显示与隐藏登记名单
        /// </summary>
        private RelayCommand _hideAndDisplayRegisterListCmd;

        /// <summary>
        /// 选中项目组显示详细
        /// </summary>
        private RelayCommand<UnitGroupDTO> _getAllUnitGroupDetailsCmd;

        /// <summary>
        /// 通过条码实现自动检索队列
        /// </summary>
        private RelayCommand<KeyEventArgs> _getPECodeDetailsCmd;

        /// <summary>
        /// 在职业健康的界面点击危害因素框弹出危害因素框
        /// </summary>
        private RelayCommand _selectRiskFactorsCmd;

        /// <summary>
        /// 点击危险工种按钮弹出危险工种列表框
        /// </summary>
        private RelayCommand<PECodeDictDTO> _selectedWorkTypeCmd;

        /// <summary>
        /// 新增登记选择计划类型
        /// </summary>
        private RelayCommand<MedicalPlanTypeDTO> _choiceMedicalPlanCmd;

        /// <summary>
        /// 选中科室显示所属科室检查项目
        /// </summary>
        private RelayCommand<string> _departmentCmd;

        /// <summary>
        /// 双击检查项目或者放大镜选中项目提到已选择项目里面
        /// </summary>
        private RelayCommand<PEItemCodeDTO> _choiceProjectCodeCmd;

        /// <summary>
        /// 双击已选择的项目取消选中
        /// </summary>
        private RelayCommand<PEItemCodeDTO> _choiceProjectCodeMouseDouble;

        /// <summary>
        /// 搜索框
        /// </summary>
        private RelayCommand _searchCmd;

        /// <summary>
        /// 勾选提到职业健康
        /// </summary>
        private RelayCommand<KeyEventArgs> _enterSelectCommand;

        /// <summary>
        /// 在输入框回车按键检索
        /// </summary>
        private RelayCommand<KeyEventArgs> _selectUnitCommand;

        /// <summary>
        /// 选择证件类型带出证件号码
        /// </summary>
        private RelayCommand<KeyEventArgs> _certificatesNoCommand;

        /// <summary>
        /// 根据生日计算年龄
        /// </summary>
        private RelayCommand<PECodeDictDTO> _calculationAgeCmd;

        /// <summary>
        /// 新增界面的组件初始化
        /// </summary>
        private RelayCommand _addNewCmd;

        /// <summary>
        /// 已选项目里面取消选中
        /// </summary>
        private RelayCommand<PEItemCodeDTO> _cancelItemCmd;

        /// <summary>
        /// 保存操作
        /// </summary>
        private RelayCommand _saveCmd;

        /// <summary>
        /// 保存操作
        /// </summary>
        private RelayCommand _saveInformationCmd;

        /// <summary>
        /// 判断是否为增加操作
        /// </summary>
        private bool IsAdd;

        /// <summary>
        /// 修改时存下原有检查项目
        /// </summary>
        private List<PEItemCodeDTO> _selectedCombinations;

        /// <summary>
        /// 计划选择是否大于一个
        /// </summary>
        private object _selectedMedicalPlan;

        /// <summary>
        /// Has no initializer, so it starts as null; code that reads it before anything assigns it
        /// must allow for null.
        /// </summary>
        private string _unit;

        /// <summary>
        /// Starts as null rather than an empty string, so a search that uses it directly has to
        /// treat null as "no filter".
        /// </summary>
        private string _searchPackage;

        /// <summary>
        /// Starts as null, like the other search texts next to it.
        /// </summary>
        private string _searchItems;

        /// <summary>
        /// Starts as null; it pairs by name with the selected-items collections further down.
        /// </summary>
        private string _searchSelectedItems;

        /// <summary>
        /// Starts at 0m. Because the type is decimal, sums of amounts stay exact in base ten, e.g.
        /// 0.1m + 0.2m gives exactly 0.3m, which a double would not.
        /// </summary>
        private decimal _allMoney;

        /// <summary>
        /// Unlike most collections in this class, it has no initializer and stays null until
        /// something assigns it, so enumerating it early throws.
        /// </summary>
        private ObservableCollection<string> _itemsMenus;

        /// <summary>
        /// A bool without an initializer starts as false.
        /// </summary>
        private bool _sex;

        /// <summary>
        /// Starts false, while the occupational information box's visibility field below starts
        /// Collapsed, so the two defaults agree.
        /// </summary>
        private bool _isOccupationalDiseases;

        /// <summary>
        /// Starts as null; the capitalised name is used as it stands.
        /// </summary>
        private string _RiskFactorsText;

        /// <summary>
        /// Starts false, as does every bool field in this class that has no initializer; only
        /// _searchPEType is set to true explicitly.
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// An int without an initializer starts at 0.
        /// </summary>
        private int _listWidth;

        /// <summary>
        /// Starts at 0, like _listWidth above it.
        /// </summary>
        private int _displayListButtonWidth;

        /// <summary>
        /// Starts false.
        /// </summary>
        private bool _isUnitEnabled;

        /// <summary>
        /// Starts false.
        /// </summary>
        private bool _isLisBarcode;

        /// <summary>
        /// Starts false.
        /// </summary>
        private bool _isGuidanceSheet;

        /// <summary>
        /// Starts false.
        /// </summary>
        private bool _isDefaultPackage;

        /// <summary>
        /// Starts false. It pairs by name with _isRegistrationListNotFiltering and with the two
        /// string fields _registrationListFiltering and _registrationListNotFiltering.
        /// </summary>
        private bool _isRegistrationListFiltering;

        /// <summary>
        /// Starts false, the same as its filtering counterpart, so neither flag is set by default.
        /// </summary>
        private bool _isRegistrationListNotFiltering;

        /// <summary>
        /// Starts false, whereas _searchPEType further down is initialised to true, so the two
        /// begin with opposite values.
        /// </summary>
        private bool _pEType;

        /// <summary>
        /// Visibility.Visible is the enum's zero value, so this field starts Visible, unlike the
        /// visibility fields further down that are set to Collapsed explicitly.
        /// </summary>
        private Visibility _pETypeVisibility;

        /// <summary>
        /// Starts Visible because Visible is the Visibility enum's zero value.
        /// </summary>
        private Visibility _isVisibility;

        /// <summary>
        /// Starts false, while _recheckPECodeVisibility starts Visible and _recheckPECodeList
        /// starts empty.
        /// </summary>
        private bool _isRecheck;

        /// <summary>
        /// Starts false.
        /// </summary>
        private bool _isHitTestVisible;

        /// <summary>
        /// Starts Visible by default, even though _isRecheck starts false.
        /// </summary>
        private Visibility _recheckPECodeVisibility;

        /// <summary>
        /// Starts as null.
        /// </summary>
        private string _professionName;

        /// <summary>
        /// Starts as null.
        /// </summary>
        private string _riskFactorsName;

        /// <summary>
        /// Starts as null. It pairs by name with _isEnabledOtherName and _isVisibilityOtherName.
        /// </summary>
        private string _riskFactorsOtherName;

        /// <summary>
        /// Starts false, and _isVisibilityOtherName starts Collapsed.
        /// </summary>
        private bool _isEnabledOtherName;

        /// <summary>
        /// Starts Visible, the Visibility enum's zero value.
        /// </summary>
        private Visibility _saveInformationVisibility;

        /// <summary>
        /// Starts as null.
        /// </summary>
        private string _selectRiskFactorName;

        /// <summary>
        /// 套餐
        /// </summary>
        private string ItemsMenuName = "全部";

        /// <summary>
        /// 明细小计
        /// </summary>
        List<ChargeDetailedDTO> ChargeDetailedDtos = new List<ChargeDetailedDTO>();

        /// <summary>
        /// 套餐宽度
        /// </summary>
        private string _packageWidth = "0";

        /// <summary>
        /// 定义一个获取单位类型数据集
        /// </summary>
        private List<UnitCodeDTO> _unitCodeList = new List<UnitCodeDTO>();

        /// <summary>
        /// 定义一个获取检查部门数据集
        /// </summary>
        private List<DepartmentCodeDTO> _departmentCodeList = new List<DepartmentCodeDTO>();

        /// <summary>
        /// Starts as an empty list, like the other lists below it, so enumerating it before any
        /// data arrives yields no items instead of throwing a NullReferenceException.
        /// </summary>
        private List<UnitGroupDTO> _unitGroupDTOList = new List<UnitGroupDTO>();

        /// <summary>
        /// An ObservableCollection raises CollectionChanged on every Add, Remove or Clear, so bound
        /// WPF controls refresh. A plain List such as _unitGroupDTOList above does not raise that
        /// event.
        /// </summary>
        private ObservableCollection<UnitGroupDTO> _searchUnitGroupDTOList = new ObservableCollection<UnitGroupDTO>();

        /// <summary>
        /// Starts empty.
        /// </summary>
        private List<PEItemCodeDTO> _projectCodeDtos = new List<PEItemCodeDTO>();

        /// <summary>
        /// Starts empty.
        /// </summary>
        private List<UnitDeptCodeDTO> _unitDeptCodeDTOList = new List<UnitDeptCodeDTO>();

        /// <summary>
        /// Starts empty. Its element type is PEItemGroupRelaDTO, the type named by the
        /// _combinationDetailedClientServices field's service.
        /// </summary>
        private List<PEItemGroupRelaDTO> _combinationDetails = new List<PEItemGroupRelaDTO>();

        /// <summary>
        /// Starts empty.
        /// </summary>
        private List<HISContrastDTO> _hISContrast = new List<HISContrastDTO>();

        /// <summary>
        /// Starts empty.
        /// </summary>
        private List<MedicalRecordDetailDTO> _dataRecordDetails = new List<MedicalRecordDetailDTO>();

        /// <summary>
        /// Starts as its own RegisterInfoDTO instance, separate from the one behind the search DTO,
        /// so changing one does not change the other.
        /// </summary>
        private RegisterInfoDTO _registerInfoRecordDto = new RegisterInfoDTO();

        /// <summary>
        /// One of two ObservableCollection&lt;MedicalPlanTypeDTO&gt; fields; the other is
        /// _medicalPlanDtos below. Both start empty and are separate instances.
        /// </summary>
        private ObservableCollection<MedicalPlanTypeDTO> _medicalPlanDtolist = new ObservableCollection<MedicalPlanTypeDTO>();

        /// <summary>
        /// Starts empty. It is one of several PEItemCodeDTO collections whose names end in Keep.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _projectCodeListKeep = new ObservableCollection<PEItemCodeDTO>();

        /// <summary>
        /// Starts empty, as does its Keep counterpart on the next field.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _combinationCodeList = new ObservableCollection<PEItemCodeDTO>();

        /// <summary>
        /// Starts empty and is a separate instance from _combinationCodeList, so adding to one does
        /// not add to the other.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _combinationCodeKeepList = new ObservableCollection<PEItemCodeDTO>();

        /// <summary>
        /// Starts empty and is a separate instance from _selectedItems.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _selectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();

        /// <summary>
        /// Starts empty.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _selectedItems = new ObservableCollection<PEItemCodeDTO>();

        /// <summary>
        /// Starts empty; this is the second MedicalPlanTypeDTO collection, alongside
        /// _medicalPlanDtolist.
        /// </summary>
        private ObservableCollection<MedicalPlanTypeDTO> _medicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>();

        /// <summary>
        /// Starts empty. Being observable, it raises change notifications, unlike the plain
        /// _unitCodeList of the same element type.
        /// </summary>
        private ObservableCollection<UnitCodeDTO> _searchUnitCodeList = new ObservableCollection<UnitCodeDTO>();

        /// <summary>
        /// Starts non-null, like _registrationListNotFiltering below.
        /// </summary>
        private string _registrationListFiltering = "";

        /// <summary>
        /// 登记时非过滤行的颜色
        /// </summary>
        private string _registrationListNotFiltering = "";

        /// <summary>
        /// 检索记录中是否存在体检类型
        /// </summary>
        private bool _searchPEType = true;

        /// <summary>
        /// 设置界面上的单位编号框是否显示
        /// </summary>
        private Visibility _unitNumberVisibility = Visibility.Collapsed;

        /// <summary>
        /// 是否显示职业健康信息框
        /// </summary>
        private Visibility _isVisibilityInformation = Visibility.Collapsed;

        /// <summary>
        /// 是否显示作业工种其他框
        /// </summary>
        private Visibility _isVisibilityWorkTypeOtherName = Visibility.Collapsed;

        /// <summary>
        /// 是否显示所属分类其他框
        /// </summary>
        private Visibility _isVisibilityOtherName = Visibility.Collapsed;

        /// <summary>
        /// 登记信息
        /// </summary>
        private RegisterInfoDTO _registerInfoSearchDto = new RegisterInfoDTO();

        /// <summary>
        /// 位置字典获取
        /// </summary>
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();

        /// <summary>
        /// 职业集合
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _occupationList = new ObservableCollection<PECodeDictDTO>();

        /// <summary>
        /// 职业子类集合
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _occupationalSubclassList = new ObservableCollection<PECodeDictDTO>();

        /// <summary>
        /// 工种集合
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _workTypeList = new ObservableCollection<PECodeDictDTO>();

        /// <summary>
        ///危险工种集合
        /// </summary>
        private string _filterWorkType = "";

        /// <summary>
        /// 证件类别集合
        /// </summary>
        private List<PECodeDictDTO> _certificatesTypeList = new List<PECodeDictDTO>();

        /// <summary>
        /// 婚姻状况集合
        /// </summary>
        private List<PECodeDictDTO> _maritalStatusList = new List<PECodeDictDTO>();

        /// <summary>
        /// 在职状态集合
        /// </summary>
        private List<PECodeDictDTO> _jobStateList = new List<PECodeDictDTO>();

        /// <summary>
        /// 负责人员
        /// </summary>
        private List<HREmployeeDTO> _registrantList = new List<HREmployeeDTO>();

        /// <summary>
        /// 危害因素codedict数据集
        /// </summary>
        private CodeDictTreeModel _riskFactorsList = new CodeDictTreeModel();

        /// <summary>
        /// reg危害因素集合
        /// </summary>
        private ObservableCollection<CodeDictTreeModel> _riskFactors = new ObservableCollection<CodeDictTreeModel>();

        /// <summary>
        /// reg危害因素全集合
        /// </summary>
        private List<CodeDictTreeModel> _riskFactorsKeep = new List<CodeDictTreeModel>();

        /// <summary>
        /// 登记列表
        /// </summary>
        private ObservableCollection<RegisterInfoSearchDTO> _registerInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>();

        /// <summary>
        /// 体检编号
        /// </summary>
        private string _peCode = "";

        /// <summary>
        /// 复检体检编号的集合
        /// </summary>
        private ObservableCollection<string> _recheckPECodeList = new ObservableCollection<string>();

        /// <summary>
        /// 定义生日日期
        /// </summary>
        private DateTime _birthday = DateTime.Now;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="patientRegisterClientServices"></param>
        /// <param name="medicalPlanClientServices"></param>
        /// <param name="unitClientServices"></param>
        /// <param name="codeDictClientServices"></param>
        /// <param name="unitGroupClientServices"></param>
        /// <param name="unitDeptCodeClientServices"></param>
        /// <param name="unitGroupDetailsClientServices"></param>
        /// <param name="departmentCodeClientServices"></param>
        /// <param name="combinationDetailedClientServices"></param>
        /// <param name="headPortraitClientServices"></param>
        /// <param name="hisApplyClientServices"></param>
        /// <param name="hISContrastClientServices"></param>
        /// <param name="hISBasicDicClientServices"></param>
        /// <param name="medicalArchiveClientServices"></param>
        /// <param name="chargeDetailedClientServices"></param>
        /// <param name="medicalSummaryClientServices"></param>
        /// <param name="employeeClientServices"></param>
        /// <param name="medicalRecordDetailClientServices"></param>
        /// <param name="medicalRegisterExtendClientServices"></param>
        /// <param name="unitRecordClientServices"></param>
        /// <param name="basicDeptClientServices"></param>
        public ODInformationListViewModel(PatientRegisterClientServices patientRegisterClientServices, MedicalPlanClientServices medicalPlanClientServices, UnitClientServices unitClientServices, PECodeDictClientServices codeDictClientServices, UnitGroupClientServices unitGroupClientServices, UnitDeptCodeClientServices unitDeptCodeClientServices, UnitGroupDetailsClientServices unitGroupDetailsClientServices, DepartmentCodeClientServices departmentCodeClientServices, PEItemGroupRelaClientServices combinationDetailedClientServices, HeadPortraitClientServices headPortraitClientServices, HisApplyClientServices hisApplyClientServices, HISContrastClientServices hISContrastClientServices, HISBasicDicClientServices hISBasicDicClientServices, MedicalArchiveClientServices medicalArchiveClientServices, ChargeDetailedClientServices chargeDetailedClientServices, MedicalSummaryClientServices medicalSummaryClientServices, EmployeeClientServices employeeClientServices, MedicalRecordDetailClientServices medicalRecordDetailClientServices, MedicalRegisterExtendClientServices medicalRegisterExtendClientServices, UnitRecordClientServices unitRecordClientServices, BasicDeptClientServices basicDeptClientServices)
        {
            // Services are stored in two runs around the search-DTO setup. Their order does not
            // matter, since none of them is read before InitAsync at the end.
            this._headPortraitClientServices = headPortraitClientServices;
            this._patientRegisterClientServices = patientRegisterClientServices;
            this._unitClientServices = unitClientServices;
            this._codeDictClientServices = codeDictClientServices;
            this._medicalPlanClientServices = medicalPlanClientServices;
            this._unitGroupClientServices = unitGroupClientServices;
            this._unitDeptCodeClientServices = unitDeptCodeClientServices;
            this._unitGroupDetailsClientServices = unitGroupDetailsClientServices;
            this._departmentCodeClientServices = departmentCodeClientServices;
            // Going through the RegisterInfoSearchDto property replaces the instance made by the
            // field initializer. The property's setter, not the field directly, receives the new
            // object.
            this.RegisterInfoSearchDto = new RegisterInfoDTO();
            // Creating the nested archive DTO now lets later code set its members without first
            // checking the parent for null.
            this.RegisterInfoSearchDto.MedicalArchiveDto = new MedicalArchiveDTO();
            this._hisApplyClientServices = hisApplyClientServices;
            // Gives the search DTO a non-null register DTO as well, matching the archive DTO set
            // two lines up.
            this.RegisterInfoSearchDto.MedicalRegisterDto = new MedicalRegisterDTO();
            // DateTime.MinValue is the value of a DateTime that was never set, so the default
            // applies only when no start has been set yet. Called at 14:30, the format keeps the
            // current date and puts 00:00:00 as the time, which ToDateTime turns back into
            // midnight of that day.
            if (RegisterInfoSearchDto.StartDateTime == DateTime.MinValue)
                RegisterInfoSearchDto.StartDateTime = DateTime.Now.ToString("yyyy-MM-dd 00:00:00").ToDateTime();

            // The end gets the same rule. At 14:30 the result is 23:59:59 of the same day, so
            // together with the start the default range covers the current calendar day.
            if (RegisterInfoSearchDto.EndDateTime == DateTime.MinValue)
                RegisterInfoSearchDto.EndDateTime = DateTime.Now.ToString("yyyy-MM-dd 23:59:59").ToDateTime();

            // Second run of service assignments; it must finish before InitAsync below.
            this._combinationDetailedClientServices = combinationDetailedClientServices;
            this._hISContrastClientServices = hISContrastClientServices;
            this._hISBasicDicClientServices = hISBasicDicClientServices;
            this._chargeDetailedClientServices = chargeDetailedClientServices;
            this._medicalArchiveClientServices = medicalArchiveClientServices;
            this._medicalSummaryClientServices = medicalSummaryClientServices;
            this._employeeClientServices = employeeClientServices;
            this._medicalRecordDetailClientServices = medicalRecordDetailClientServices;
            this._medicalRegisterExtendClientServices = medicalRegisterExtendClientServices;
            this._unitRecordClientServices = unitRecordClientServices;
            this._basicDeptClientServices = basicDeptClientServices;
            // Called last, once every service field and the search DTO are in place, so anything
            // it reads from them is already assigned.
            InitAsync();
        }
    }
}
