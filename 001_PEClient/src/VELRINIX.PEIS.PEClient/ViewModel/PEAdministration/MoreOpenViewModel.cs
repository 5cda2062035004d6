/*
 * Registers many people in one go from one filled-in template. The template is built from ID-card
 * input, an archive lookup, and the chosen unit and group. The save command then clones it Number
 * times, gives each clone a fresh PE code, saves it and lists the saved copies.
 * RegisterInfoRecordDto is the shared template that nearly every command reads and then replaces
 * with a mapped copy, so bindings see a new instance. InitAsync must load CodeDictList before the
 * dictionary lists and the tree can be built. The unit-group lookup must finish before
 * GetAllUnitGroupDetails can fill the template's summary and detail rows. Barcode printing starts
 * an external process for each checked saved record.
 */
using DevExpress.Mvvm;
using VELRINIX.Infrastructure.Common;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Common;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Valid;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View;
using VELRINIX.PEIS.WebFramework.Enums;
using NE.CardReadWriter;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// 更多开单
    /// </summary>
    public class MoreOpenViewModel : ViewModelBase
    {
        #region  私有变量

        /// <summary>
        /// Client services set once by the constructor; none of them is reassigned anywhere in this
        /// class.
        /// </summary>
        private PECodeDictClientServices _codeDictClientServices;
        private PatientRegisterClientServices _patientRegisterClientServices;
        private UnitClientServices _unitClientServices;
        private UnitGroupDetailsClientServices _unitGroupDetailsClientServices;
        private MedicalPlanClientServices _medicalPlanClientServices;
        private PEItemGroupRelaClientServices _combinationDetailedClientServices;
        private UnitRecordClientServices _unitRecordClientServices;
        private UnitGroupClientServices _unitGroupClientServices;
        private UnitDeptCodeClientServices _unitDeptCodeClientServices;
        private MedicalArchiveClientServices _medicalArchiveClientServices;
        /// <summary>
        /// Static, so the same Process object is shared by every instance and survives between
        /// print runs; it stays null until the first barcode print.
        /// </summary>
        private static Process process;
        /// <summary>
        /// Kept as a string and parsed with ToInt when incremented; it starts at "0" and only
        /// SaveCmd changes it, adding one per save attempt whether the save succeeded or not.
        /// </summary>
        private string _progressBarValue = "0";
        private List<UnitGroupDTO> _unitGroupDTOList = new List<UnitGroupDTO>();
        private List<UnitDeptCodeDTO> _unitDeptCodeDTOList = new List<UnitDeptCodeDTO>();
        /// <summary>
        /// Rebuilt by GetAllUnitGroupDetails with the group's combinations (marked 分组) followed by
        /// the user's extra picks (marked 自选).
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _selectedItems = new ObservableCollection<PEItemCodeDTO>();//体检组合项目列表
        /// <summary>
        /// Filled alongside SelectedItems; GetAllUnitGroupDetails checks it to skip combinations
        /// already taken from the group and to decide which picks duplicate the group.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _selectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();//体检组合项目列表
        private List<PEItemCodeDTO> _projectCodeDtos = new List<PEItemCodeDTO>();//基础表-单项项目列表
        private List<PEItemGroupRelaDTO> _combinationDetails = new List<PEItemGroupRelaDTO>();//组合检查项目明细表列表
        /// <summary>
        /// Loaded only when empty (in GetAllUnitGroupDetails) or on every ID-card read; the same
        /// item objects are placed into SelectedItems, so changing ProjectType on one shows in
        /// both.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _combinationCodeList = new ObservableCollection<PEItemCodeDTO>();//体检项目组合类别表
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();
        private RegisterInfoDTO _registerInfoRecordDto = new RegisterInfoDTO();
        private List<ChargeDetailedDTO> ChargeDetailedDtos = new List<ChargeDetailedDTO>();
        /// <summary>
        /// Holds the date separately from the template; the Birthday setter recalculates the
        /// template's age from it, and SaveCmd copies it into every saved archive.
        /// </summary>
        private DateTime _birthday = DateTime.Now;
        private bool _sex;
        private List<UnitCodeDTO> _unitCodeList = new List<UnitCodeDTO>();
        private List<PECodeDictDTO> _maritalStatusList = new List<PECodeDictDTO>();
        private List<PECodeDictDTO> _certificatesTypeList = new List<PECodeDictDTO>();
        private ObservableCollection<PECodeDictDTO> _occupationList = new ObservableCollection<PECodeDictDTO>();
        private ObservableCollection<PECodeDictDTO> _occupationalSubclassList = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// How many copies SaveCmd registers from the template; zero is rejected before anything is
        /// saved.
        /// </summary>
        private int _number;
        /// <summary>
        /// The saved copies shown to the user; AllPrintCmd toggles their IsChecked flags and
        /// PrintBarCode prints only the checked ones.
        /// </summary>
        private ObservableCollection<RegisterInfoDTO> _registerInfoRecordDtos = new ObservableCollection<RegisterInfoDTO>();
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="codeDictClientServices"></param>
        /// <param name="patientRegisterClientServices"></param>
        /// <param name="unitClientServices"></param>
        /// <param name="unitGroupDetailsClientServices"></param>
        /// <param name="medicalPlanClientServices"></param>
        /// <param name="combinationDetailedClientServices"></param>
        /// <param name="unitRecordClientServices"></param>
        /// <param name="unitGroupClientServices"></param>
        /// <param name="unitDeptCodeClientServices"></param>
        public MoreOpenViewModel(PECodeDictClientServices codeDictClientServices,
            PatientRegisterClientServices patientRegisterClientServices,
            UnitClientServices unitClientServices,
            UnitGroupDetailsClientServices unitGroupDetailsClientServices,
            MedicalPlanClientServices medicalPlanClientServices,
            PEItemGroupRelaClientServices combinationDetailedClientServices,
            UnitRecordClientServices unitRecordClientServices,
            UnitGroupClientServices unitGroupClientServices,
            UnitDeptCodeClientServices unitDeptCodeClientServices,
            MedicalArchiveClientServices medicalArchiveClientServices)
        {
            _codeDictClientServices = codeDictClientServices;
            _patientRegisterClientServices = patientRegisterClientServices;
            _unitClientServices = unitClientServices;
            _unitGroupDetailsClientServices = unitGroupDetailsClientServices;
            _medicalPlanClientServices = medicalPlanClientServices;
            _combinationDetailedClientServices = combinationDetailedClientServices;
            _unitRecordClientServices = unitRecordClientServices;
            _unitGroupClientServices = unitGroupClientServices;
            _unitDeptCodeClientServices = unitDeptCodeClientServices;
            _medicalArchiveClientServices = medicalArchiveClientServices;
            // Not awaited, so the constructor returns at once and the bound properties fill in
            // later, as InitAsync's background work assigns them.
            InitAsync();//进度条需要调用接口
        }
        #endregion
        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public async Task InitAsync()
        {
            try
            {
                // The main window's wait indicator covers the whole load and is switched off again
                // once the background task returns.
                var mainvm = ViewModelLocator.MainWindowViewModel;
                mainvm.WaitIndicator(true, "数据加载中");
                // Runs the service calls off the UI thread; any exception inside is caught here
                // and shown through the dispatcher, so the indicator is still hidden afterwards.
                await Task.Run(async () =>
                {
                    try
                    {
                        // Must come first: GetCodeDictTree and GetPECodeDictDtoByPidPinyin only
                        // filter this list and return empty results if it is not loaded yet.
                        CodeDictList = await _codeDictClientServices.GetAllCodeDicts();

                        // Creates every nested DTO and list up front, so later code can set their
                        // members without null checks.
                        RegisterInfoDTO register = new RegisterInfoDTO();
                        register.MedicalArchiveDto = new MedicalArchiveDTO();
                        register.MedicalRegisterDto = new MedicalRegisterDTO { };
                        register.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                        ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                        register.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
                        register.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();//流水号
                        register.MedicalRegisterDto.RegisterDate = DateTime.Now;
                        register.MedicalRegisterDto.PEDate = DateTime.Now;
                        // Certificate type "01" is the one CalculationAge parses and the first one
                        // SaveCmd validates with VerifyIDCardNo.
                        register.MedicalArchiveDto.CertificatesType = "01";
                        register.MedicalRegisterDto.UnitNumber = "10077";
                        // The template must be assigned before Birthday is set, because the
                        // Birthday setter maps the current RegisterInfoRecordDto.
                        RegisterInfoRecordDto = register;
                        Birthday = DateTime.Now;
                        // Set before the group query, because GetAllUnitGroup filters the group
                        // list by this flag.
                        SexSelected = true;
                        // GetAllUnitGroup shows notification windows, so it runs on the UI
                        // dispatcher. Unwrap makes this await wait for that async method to
                        // finish, not just for it to be started.
                        await Application.Current.Dispatcher.InvokeAsync(() => GetAllUnitGroup("10077")).Task.Unwrap();
                        //单位数据
                        var unitCodeList = await _unitClientServices.GetAllUnitCodes();
                        // Unit "99999" is kept out of the unit list offered for selection.
                        UnitCodeList = unitCodeList.Where(q => q.UnitNumber != "99999").ToList();//批量开单
                        //基础数据字典
                        GetCodeDictTree(CodeDictList.Where(q => q.ParentId == 0).ToList());
                        // Each list holds the direct children of the root dictionary entry whose
                        // pinyin code matches; a missing root gives an empty list.
                        CertificatesTypeList = GetPECodeDictDtoByPidPinyin("ZJLB");//证件类别
                        MaritalStatusList = GetPECodeDictDtoByPidPinyin("HYZK");//婚姻状况
                        OccupationList = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("ZYFL"));//职业分类

                    }
                    catch (Exception ex)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.WarningNotificationWindow("提示", ex.Message);
                        });
                    }
                });
                mainvm.WaitIndicator(false, "数据加载中");
            }
            catch (Exception err)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    NotificationExtensions.WarningNotificationWindow("提示", err.Message);
                });

            }


        }
        /// <summary>
        ///登记类型树
        /// </summary>
        /// <param name="peCodeDictListDto"></param>
        /// <returns></returns>
        public ObservableCollection<Model.Dict.CodeDictTreeModel> GetCodeDictTree(List<PECodeDictDTO> peCodeDictListDto)
        {
            // Builds the tree depth first: each input entry becomes a node, and its children are
            // found by scanning the whole CodeDictList for entries whose ParentId is its Id,
            // recursing on them. For example, a root with Id 1 and one entry with ParentId 1 gives
            // one node whose Children has a single node, and that node's Children is null. The
            // ParentId links must form a tree; a cycle would keep recursing.
            var tree = new ObservableCollection<Model.Dict.CodeDictTreeModel>();
            for (var i = 0; i < peCodeDictListDto.Count; i++)
            {
                var childrenPECodeDictDto = new List<PECodeDictDTO>();//存放子节点
                var codeDictTreeModel = new Model.Dict.CodeDictTreeModel();//返回model
                childrenPECodeDictDto = CodeDictList.Where(q => q.ParentId == peCodeDictListDto[i].Id).ToList();
                codeDictTreeModel.Id = peCodeDictListDto[i].Id;
                codeDictTreeModel.Name = peCodeDictListDto[i].DictName;
                codeDictTreeModel.DictCode = peCodeDictListDto[i].DictCode;
                codeDictTreeModel.ParentId = peCodeDictListDto[i].ParentId;
                if (childrenPECodeDictDto.Count != 0)
                {
                    codeDictTreeModel.Children = GetCodeDictTree(childrenPECodeDictDto);
                }
                else
                {
                    // Leaves get null rather than an empty collection, so consumers must treat
                    // null as "no children".
                    codeDictTreeModel.Children = null;
                }
                tree.Add(codeDictTreeModel);
            }
            return tree;
        }
        #endregion

        #region 命令

        /// <summary>
        /// Created once on first access and reused after that.
        /// </summary>
        private DelegateCommand<KeyEventArgs> _certificatesNoCommand;
        /// <summary>
        /// 证件号码按键命令
        /// </summary>
        public DelegateCommand<KeyEventArgs> CertificatesNoCommand => _certificatesNoCommand ?? (_certificatesNoCommand = new DelegateCommand<KeyEventArgs>(CertificatesNoCmd));

        /// <summary>
        /// Runs on every key event in the certificate box, so sex, birthday and age are re-derived
        /// from the current text before Enter is even checked. On Enter it looks up the archive for
        /// that number and copies its fields into the template.
        /// </summary>
        private async void CertificatesNoCmd(KeyEventArgs parameter)
        {
            CalculationAge();
            if (parameter.Key == Key.Enter)
            {
                // Mapped before the lookup, so what the user typed is kept and only the seven
                // archive fields below overwrite it.
                var model = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();//解决reg不刷新问题
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo == null)
                {
                    RegisterInfoRecordDto = model;
                    return;
                }
                // Looks up by the certificate number the user typed; the returned archive is read
                // directly, field by field.
                var archive = await _medicalArchiveClientServices.GetMedicalArchiveByIdCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo);
                model.MedicalArchiveDto.Birthday = archive.Birthday;
                model.MedicalArchiveDto.ContactNumber = archive.ContactNumber;
                model.MedicalArchiveDto.Name = archive.Name;
                model.MedicalArchiveDto.ArchiveCode = archive.ArchiveCode;
                model.MedicalArchiveDto.MaritalStatus = archive.MaritalStatus;
                model.MedicalArchiveDto.Occupation = archive.Occupation;
                model.MedicalArchiveDto.OccupationalSubclass = archive.OccupationalSubclass;
                RegisterInfoRecordDto = model;
            }
        }
        /// <summary>
        /// 身份证计算性别年龄
        /// </summary>
        private void CalculationAge()
        {
            //身份证 计算性别年龄
            if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "01")
            {
                // Only "01" numbers are parsed; any other type, a null number, or a number shorter
                // than 17 characters leaves the template unchanged.
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo == null)
                {
                    return;
                }
                // The parse reads up to the 17th character (index 16), so 17 characters are
                // enough. By the national ID layout, characters 7–14 are the birth date as
                // yyyyMMdd, and the parity of the 17th gives the sex.
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo.Length >= 17)
                {
                    // For example, if characters 7–14 are "19900307" and the 17th is "3", then
                    // year is "1990", month "03" and day "07", and the odd digit gives Man.
                    string brith = RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo.Substring(6, 8);
                    string year = brith.Substring(0, 4);
                    string month = brith.Substring(4, 2);
                    string day = brith.Substring(6, 2);
                    int sex = RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo.Substring(16, 1).ToInt();
                    var model = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();//解决reg不刷新问题
                    if (sex % 2 == 1)
                    {
                        model.MedicalArchiveDto.Sex = SexEnum.Man.EnumToInt();
                        SexSelected = true;
                    }
                    else
                    {
                        model.MedicalArchiveDto.Sex = SexEnum.Woman.EnumToInt();
                        SexSelected = false;
                    }
                    // The Birthday setter maps and replaces RegisterInfoRecordDto without the new
                    // sex. The assignment after it, which uses the copy mapped above with both sex
                    // and the recalculated age, therefore decides the final state.
                    Birthday = (year + "/" + month + "/" + day).ToDateTime();
                    model.MedicalRegisterDto.Age = AgeEntry.GetAge(Birthday);//重新计算年龄
                    RegisterInfoRecordDto = model;
                }
            }
        }
        /// <summary>
        /// 身份证刷新
        /// </summary>
        public DelegateCommand ReadIdCardCmd => new Lazy<DelegateCommand>(() =>
        {
            return new DelegateCommand(ReadIdCardAsync);
        }).Value;

        /// <summary>
        /// Reads an ID card through the card-reader library. On success it replaces the template
        /// with one built from the card and keeps only the current unit number, clearing group,
        /// plan and selected items so they must be chosen again. Any failure to read, and any
        /// exception, shows the same "读卡失败" notice.
        /// </summary>
        private async void ReadIdCardAsync()
        {
            try
            {
                CVRIDCardReader reader = new CVRIDCardReader();
                reader.Init();
                IDCardInfo info;
                info = reader.ReadCard();
                if (info.readSuccess)
                {
                    RegisterInfoDTO registerInfoRecord = new RegisterInfoDTO();
                    registerInfoRecord.MedicalArchiveDto = new MedicalArchiveDTO();
                    registerInfoRecord.MedicalRegisterDto = new MedicalRegisterDTO { };
                    registerInfoRecord.MedicalRegisterDto.RegisterDate = DateTime.Now;
                    registerInfoRecord.MedicalRegisterDto.PEDate = DateTime.Now;
                    
                    registerInfoRecord.MedicalArchiveDto.CertificatesType = "01";
                    registerInfoRecord.MedicalArchiveDto.Name = info.name;
                    registerInfoRecord.MedicalArchiveDto.CertificatesNo = info.cardID;
                    registerInfoRecord.MedicalArchiveDto.IdCardNo = info.cardID;
                    // Reloads the combinations on every successful read, so the group details
                    // built next match against a fresh list.
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                    registerInfoRecord.MedicalArchiveDto.Address = info.address;
                    // Only the contact number is taken from the stored archive; name, number,
                    // address and sex come from the card.
                    var archive = await _medicalArchiveClientServices.GetMedicalArchiveByIdCardNo(info.cardID);
                    registerInfoRecord.MedicalArchiveDto.ContactNumber = archive.ContactNumber;
                    registerInfoRecord.MedicalArchiveDto.Sex = info.sex;
                    ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                    registerInfoRecord.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
                    // Carries the selected unit over to the new template, so the unit stays chosen
                    // across card reads.
                    registerInfoRecord.MedicalRegisterDto.UnitNumber = RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber;
                    // The group is cleared, and SaveCmd refuses to run until a group is picked
                    // again.
                    registerInfoRecord.MedicalRegisterDto.GroupNumber = null;
                    registerInfoRecord.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                    registerInfoRecord.MedicalPlanTypeDto = null;
                    SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                    registerInfoRecord.SelectedProjectCodes = new List<PEItemCodeDTO>();
                    registerInfoRecord.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                    // Sets only the UI flag; the template's sex is already set from the card, and
                    // the flag decides which unit groups GetAllUnitGroup offers next.
                    if (info.sex == ((int)SexEnum.Man))
                    {
                        SexSelected = true;
                    }
                    else
                    {
                        SexSelected = false;
                    }
                    // Age comes from characters 7–14 of the card number (yyyyMMdd), in the same
                    // way as CalculationAge.
                    string brith = info.cardID.Substring(6, 8);
                    string year = brith.Substring(0, 4);
                    string month = brith.Substring(4, 2);
                    string day = brith.Substring(6, 2);
                    registerInfoRecord.MedicalRegisterDto.Age = AgeEntry.GetAge((year + "/" + month + "/" + day).ToDateTime());
                    RegisterInfoRecordDto = registerInfoRecord;
                    // Set after the template is assigned, so the setter maps the new record and
                    // recalculates the age from the card's own birthday field.
                    Birthday=info.birthday.ToDate();
                    reader.CloseComm();

                    return;
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", "读卡失败");

                    });
                }

            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    NotificationExtensions.WarningNotificationWindow("提示", "读卡失败");
                });
                return;
            }
        }

        private DelegateCommand<UnitCodeDTO> _getAllUnitGroupCmd;
        /// <summary>
        /// 单位选择--单位变化生成单位体检组
        /// </summary>
        public DelegateCommand<UnitCodeDTO> GetAllUnitGroupCmd => _getAllUnitGroupCmd = new DelegateCommand<UnitCodeDTO>(async (unitCodeDto) =>
        {
            if (unitCodeDto != null)
            {
                await GetAllUnitGroup(unitCodeDto.UnitNumber);
                await GetAllDepartment(unitCodeDto.UnitNumber);
            }
        });
        /// <summary>
        /// 查询自定义部门
        /// </summary>
        /// <param name="UnitNumber"></param> 
        /// <returns></returns>
        public async Task GetAllDepartment(string UnitNumber)
        {
            // Loads the departments of the given unit, then clears any department already chosen,
            // since it belonged to the previous unit.
            UnitDeptCodeList = await _unitDeptCodeClientServices.GetUnitDeptCode(UnitNumber);
            var model = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();//解决reg不刷新问题
            model.MedicalRegisterDto.Department = null;
            model.MedicalRegisterDto.DepartmentCode = null;
            RegisterInfoRecordDto = model;
        }

        private DelegateCommand<PECodeDictDTO> _getOccupationalSubclassCmd;
        /// <summary>
        /// 职业分类
        /// </summary>
        public DelegateCommand<PECodeDictDTO> GetOccupationalSubclassCmd => _getOccupationalSubclassCmd = new DelegateCommand<PECodeDictDTO>(async (peCodeDictDto) =>
        {
            if (peCodeDictDto != null)
            {
                OccupationalSubclassList = new ObservableCollection<PECodeDictDTO>(CodeDictList.Where(q => q.ParentId == peCodeDictDto.Id).ToList());
                var model = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();//解决reg不刷新问题
                model.MedicalArchiveDto.Occupation = peCodeDictDto.DictCode;
                RegisterInfoRecordDto = model;
            }
        });

        private DelegateCommand<CheckBox> _allPrintCmd;
        /// <summary>
        /// 全选
        /// </summary>
        public DelegateCommand<CheckBox> AllPrintCmd => _allPrintCmd ?? (_allPrintCmd = new DelegateCommand<CheckBox>(async (checkBox) =>
        {
           var registerInfoDtos = new ObservableCollection<RegisterInfoDTO>(RegisterInfoRecordDtos);
           foreach (var registerInfoDto in registerInfoDtos)
           {
               registerInfoDto.IsChecked = checkBox.IsChecked.Value;
           }

           RegisterInfoRecordDtos = registerInfoDtos;
        }));
        /// <summary>
        /// 查询单位分组
        /// </summary>
        /// <param name="UnitNumber"></param> 
        /// <returns></returns>
        public async Task GetAllUnitGroup(string UnitNumber)
        {
            // For any unit except "99999", the selection and the template's summary and detail
            // lists are first reset by loading the details of an empty group number.
            if (UnitNumber != "99999")
            {
                //通过接口查询单位组信息
                GetAllUnitGroupDetails("");
            }

            // The unit must have an open batch. If UnitRecordNo is null, a warning is shown and
            // the method stops, leaving UnitGroupList and the template's unit number as they were.
            UnitRecordDTO _unitRecordDto = await _unitRecordClientServices.GetUnitRecordCode(UnitNumber);
            string _unitRecordNo = "";
            if (_unitRecordDto.UnitRecordNo != null)
            {
                _unitRecordNo = _unitRecordDto.UnitRecordNo.ToString();
            }
            else
            {
                NotificationExtensions.WarningNotificationWindow("提示", "该单位未开启新的批次");
                return;
            }
            //通过接口查询单位组信息
            var list = await _unitGroupClientServices.GetAllUnitGroup(UnitNumber);
            // Keeps only the groups of the current batch, then filters by sex: a male selection
            // drops groups whose Sex is "2", a female one drops Sex "1", and any other value
            // passes both.
            UnitGroupList = list.Where(q=>q.UnitRecordNo == _unitRecordNo).ToList();
            if (SexSelected == true)
            {
                UnitGroupList = UnitGroupList.Where(q => q.Sex != "2").ToList();
            }
            else
            {
                UnitGroupList = UnitGroupList.Where(q => q.Sex != "1").ToList();
            }

            var model = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();//解决reg不刷新问题
            // The unit number is written to the template only after the groups were loaded
            // successfully.
            model.MedicalRegisterDto.UnitNumber = UnitNumber;
            RegisterInfoRecordDto = model;
        }
        private DelegateCommand<UnitGroupDTO> _getAllUnitGroupDetailsCmd;
        /// <summary>
        /// 分组变化生成单位体检明细项目
        /// </summary>
        public DelegateCommand<UnitGroupDTO> GetAllUnitGroupDetailsCmd => _getAllUnitGroupDetailsCmd ?? (_getAllUnitGroupDetailsCmd = new DelegateCommand<UnitGroupDTO>(async (header) =>
        {
            // A null group is ignored; otherwise the selection is rebuilt from that group's
            // details.
            if (header == null) return;
            GetAllUnitGroupDetails(header.GroupNumber);
        }));

        private DelegateCommand _clearCmd;
        /// <summary>
        /// 清空选择
        /// </summary>
        public DelegateCommand ClearCmd => _clearCmd ?? (_clearCmd = new DelegateCommand(async () =>
        {
            // Empties only the list of saved copies; the template and the selected items stay as
            // they are.
            RegisterInfoRecordDtos = new ObservableCollection<RegisterInfoDTO>();
        }));


        /// <summary>
        /// 查询单位分组明细
        /// </summary>
        /// <param name="groupNumber"></param>
        /// <returns></returns>
        public async Task GetAllUnitGroupDetails(string groupNumber)
        {

            // Combinations are fetched only when the list is null or empty; project codes and
            // combination details are fetched on every call.
            if (CombinationList == null || CombinationList == new ObservableCollection<PEItemCodeDTO>() || CombinationList.Count == 0)
            {
                //通过接口查询组合集合信息
                CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
            }
            //通过套餐服务类获取项目集合信息
            ProjectCodeDtos = _medicalPlanClientServices.GetAllProjectCodeDtoList();
            //获取组合明细
            CombinationDetails = _combinationDetailedClientServices.GetAllCombinationDetails();
            //已选择的项目集合，主要是做对应
            SelectedItems = new ObservableCollection<PEItemCodeDTO>();
            //已选择的项目集合，主要是做对应
            SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
            // These template lists are reset in place, so the RegisterInfoRecordDto property
            // raises no change notice here.
            RegisterInfoRecordDto.MedicalPlanTypeDto = null;
            RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
            RegisterInfoRecordDto.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();

            // Each group-detail row names one combination in PEItems. For each, the combination is
            // added to the selection, plus one summary row, one parent detail row (IsCombination
            // "1") and one child detail row per project in the combination that exists in
            // ProjectCodeDtos.
            var list = await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(groupNumber);
            foreach (var model in list)
            {
                // Trimmed because the match below compares it exactly with ItemNumber; repeated
                // rows for the same item are added only once.
                var peItems = model.PEItems.Trim();
                if (SelectedItemsKeep.Where(q => q.ItemNumber == peItems).Count() == 0)
                {
                    var projectCode = CombinationList.FirstOrDefault(q => q.ItemNumber == peItems);
                    // A PEItems value with no matching combination is skipped with no summary or
                    // detail rows.
                    if (projectCode != null)
                    {
                        projectCode.ProjectType = "分组";
                        SelectedItems.Add(projectCode);
                        //备份
                        SelectedItemsKeep.Add(projectCode);
                    }
                    else
                    {
                        continue;
                    }
                    

                    MedicalSummaryDTO medicalSummary = new MedicalSummaryDTO
                    {
                        PECode = null,
                        SettlementMark = "0",//结算标记(0未结算 1已结算)
                        PictureStatus = PictureStatusEnum.Have.EnumValueToString(),
                        CombinationNumber = projectCode.ItemNumber,
                        DepartmentCode = projectCode.DepartmentCode,
                    };
                    // Summary rows are unique by CombinationNumber, and detail rows by
                    // ProjectNumber. So if combinations A and B both contain project P, P gets one
                    // detail row, with A's combination code, when A comes first.
                    if (RegisterInfoRecordDto.MedicalSummaryDtos.FirstOrDefault(q => q.CombinationNumber == medicalSummary.CombinationNumber) == null)
                    {
                        RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);
                    }

                    //主项目详表添加
                    MedicalRecordDetailDTO medicalRecordDetailParentDto = new MedicalRecordDetailDTO
                    {
                        PECode = null,
                        ProjectNumber = projectCode.ItemNumber,
                        CombinationCode = projectCode.ItemNumber,
                        EntryName = projectCode.EntryName,
                        DepartmentCode = projectCode.DepartmentCode,
                        Result = projectCode.DefaultResults,
                        IsCombination = "1",
                    };
                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                    {
                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                    }


                    ////////子项目详表添加
                    foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == projectCode.ItemNumber))
                    {
                        var projectCode2 = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                        if (projectCode2 != null)
                        {
                            if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                            {
                                MedicalRecordDetailDTO medicalRecordDetailDto = new MedicalRecordDetailDTO
                                {
                                    PECode = null,
                                    ProjectNumber = combinationDetail.ProjectNumber,
                                    CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                    EntryName = projectCode2.EntryName,//EntryName男
                                    ProjectUnit = projectCode2.ProjectUnit,
                                    IsCombination = projectCode2.Combination,
                                    DisplayOrder = projectCode2.DisplayOrder,
                                    Result = projectCode2.DefaultResults,
                                    DepartmentCode = projectCode2.DepartmentCode,
                                    CombinationOrder = projectCode2.DisplayOrder
                                };
                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                                {
                                    RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                                }
                            }
                        }
                    }
                }

            }
            // Null on the template InitAsync creates, so that path adds no user-picked items;
            // after a card read it is an empty list.
            if (RegisterInfoRecordDto.SelectedProjectCodes != null)
            {
                // Iterates over a copy, because matching items are removed from the original list
                // inside the loop.
                var SelectedProjectCodes = new List<PEItemCodeDTO>(RegisterInfoRecordDto.SelectedProjectCodes);
                foreach (var SelectedProjectCode in SelectedProjectCodes)
                {
                    // A pick that the group already covers is dropped from SelectedProjectCodes
                    // and unchecked in CombinationList. The list is copied and reassigned, so the
                    // binding sees the change.
                    if (SelectedItemsKeep.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber) != null)
                    {
                        SelectedProjectCode.ProjectType = "分组";
                        var combination = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                        combination.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber).IsChecked = false;
                        CombinationList = combination;
                        RegisterInfoRecordDto.SelectedProjectCodes.Remove(SelectedProjectCode);
                    }
                    else
                    {
                        // Picks not in the group are marked 自选. They get the same summary,
                        // parent-detail and child-detail rows as group items, and are also added
                        // to the plan's project list.
                        SelectedProjectCode.ProjectType = "自选";
                        SelectedItems.Add(SelectedProjectCode);
                        //备份
                        SelectedItemsKeep.Add(SelectedProjectCode);
                        RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(SelectedProjectCode);
                        //总检信息表
                        MedicalSummaryDTO medicalSummary = new MedicalSummaryDTO
                        {
                            PECode = null,
                            SettlementMark = "0",//结算标记(0未结算 1已结算)
                            PictureStatus = PictureStatusEnum.Have.EnumValueToString(),
                            CombinationNumber = SelectedProjectCode.ItemNumber,
                            DepartmentCode = SelectedProjectCode.DepartmentCode,
                        };
                        if (RegisterInfoRecordDto.MedicalSummaryDtos.FirstOrDefault(q => q.CombinationNumber == medicalSummary.CombinationNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);
                        }
                        //主项目详表添加
                        MedicalRecordDetailDTO medicalRecordDetailParentDto = new MedicalRecordDetailDTO
                        {
                            PECode = null,
                            ProjectNumber = SelectedProjectCode.ItemNumber,
                            CombinationCode = SelectedProjectCode.ItemNumber,
                            EntryName = SelectedProjectCode.EntryName,
                            DepartmentCode = SelectedProjectCode.DepartmentCode,
                            Result = SelectedProjectCode.DefaultResults,
                            IsCombination = "1",
                        };
                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                        }
                        ////子项目详表添加
                        foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == SelectedProjectCode.ItemNumber))
                        {
                            var projectCode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                            if (projectCode != null)
                            {
                                // The same ProjectNumber uniqueness holds here, so a project
                                // already added by a group combination is not duplicated by a user
                                // pick.
                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                                {
                                    MedicalRecordDetailDTO medicalRecordDetailDto = new MedicalRecordDetailDTO
                                    {
                                        PECode = null,
                                        ProjectNumber = combinationDetail.ProjectNumber,
                                        CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                        EntryName = projectCode.EntryName,//EntryName男
                                        ProjectUnit = projectCode.ProjectUnit,
                                        IsCombination = projectCode.Combination,
                                        DisplayOrder = projectCode.DisplayOrder,
                                        Result = projectCode.DefaultResults,
                                        DepartmentCode = projectCode.DepartmentCode,
                                        CombinationOrder = projectCode.DisplayOrder
                                    };
                                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                                    {
                                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                                    }
                                }
                            }
                        }

                    }
                }
            }

        }

        /// <summary>
        ///根据拼音码获取基础字典列表
        /// </summary>
        /// <param name="pinyin"></param>
        /// <returns></returns>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            // Finds the root entry (ParentId 0) with the given pinyin code and returns its direct
            // children. A missing root, or any exception while filtering, gives an empty list, so
            // callers never get null.
            try
            {
                var codeDict = CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0);
                if (codeDict == null)
                {
                    return new List<PECodeDictDTO>();
                }
                else
                {
                    return CodeDictList.Where(q => q.ParentId == codeDict.Id).ToList();
                }
            }
            catch (Exception ex)
            {
                return new List<PECodeDictDTO>();
            }

        }

        #endregion
        #region 命令

        #region 基本信息

        /// <summary>
        /// 打印条码
        /// </summary>
        public DelegateCommand PrintBarCodeCmd => new Lazy<DelegateCommand>(() =>
        {
            return new DelegateCommand(PrintBarCode);
        }).Value;

        /// <summary>
        /// Prints barcodes for the checked saved copies by running an external program once per
        /// person. The arguments are "Bar;TJ;", then the PE code, user name and user code, each
        /// followed by ";".
        /// </summary>
        private async void PrintBarCode()
        {
            // The Where runs lazily over a snapshot list; Count() and the foreach both go through
            // it.
            var registerInfoRecordListDto = RegisterInfoRecordDtos.ToList().Where(q =>q.IsChecked);
            if (registerInfoRecordListDto.Count() == 0)
            {
                NotificationExtensions.WarningNotificationWindow("提示", "请选择需要打印条码的人员");
                return;
            }
            foreach (var item in registerInfoRecordListDto)
            {
                // The first record creates and starts the shared Process. Each later record waits
                // for the previous run to exit, then restarts the same object with new arguments.
                if (process == null)
                {
                    process = new Process();
                    process.StartInfo.FileName = @"C:\Program Files\LisClient\AutoUpdate.exe";
                    process.StartInfo.Arguments = "Bar;TJ;" + item.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";
                    process.Start();
                }
                else
                {
                    process.WaitForExit();
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.Arguments = "Bar;TJ;" + item.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";
                    process.Start();
                }

                // Each record adds a fixed 4.5 second pause on the calling thread after the
                // program is started.
                Thread.Sleep(4500);
                process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;

            }
        }
        #endregion
        /// <summary>
        /// Progress text, total and done count read by ShowProgressBarView; SaveCmd sets them
        /// before each call.
        /// </summary>
        private string title;
        private int total;
        private int completed;
        private DelegateCommand _saveCmd;
        /// <summary>
        /// 保存
        /// </summary>
        public DelegateCommand SaveCmd => _saveCmd ?? (_saveCmd = new DelegateCommand(async () =>
        {
            try
            {
                #region   校验
                // Only zero is rejected here. A negative Number passes the checks, opens no
                // progress window, runs the loop zero times, and still reports success.
                if (Number == 0)
                {
                    NotificationExtensions.WarningNotificationWindow("提示", "输入需要开单的次数");
                    return;
                }
                // Types "01" and "02" both use the ID-number check; "03", "04", "06" and "07" each
                // have their own format check. Any other type skips number validation.
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "01" && !Valid.VerifyIDCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误");
                    });
                    return;
                }
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "02" && !Valid.VerifyIDCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误");
                    });
                    return;
                }
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "03" && !Valid.VerifyofPassportCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：E00000001）");
                    });
                    return;
                }
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "04" && !Valid.VerifyofFicialCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：甘字第0100000号）");
                    });
                    return;
                }
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "06" && !Valid.VerifyofHongKongAndMacaoCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：M10000000）");
                    });
                    return;
                }
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "07" && !Valid.VerifyofTaiWanCardNo(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", "证件号码格式有误（示例：10000000）");
                    });
                    return;
                }
                // Occupation is always required, and a subclass is required only when the chosen
                // occupation has subclasses.
                if (RegisterInfoRecordDto.MedicalArchiveDto.Occupation == null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", RegisterInfoRecordDto.MedicalArchiveDto.Name + "，登记类型为核酸时，职业分类不能为空");
                    });
                    return;
                }
                if (OccupationalSubclassList.Count() > 0 && RegisterInfoRecordDto.MedicalArchiveDto.OccupationalSubclass == null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", RegisterInfoRecordDto.MedicalArchiveDto.Name + "，职业子分类列表不为空时，职业子分类不能为空");
                    });
                    return;
                }
                // Without a group the template has no group items, so saving is refused.
                if (RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber == null)
                {
                    NotificationExtensions.WarningNotificationWindow("提示", "请选择开单分组");
                    return;
                }
                   
                
                if (Number >0)
                {
                    // Not awaited: the window runs on its own thread, and the returned task
                    // completes only when that window closes.
                    RunNewWindowAsync<ProgressBarView>();//进度条
                    title = "初始化中:";
                    total = 0;
                    completed = 1;
                    await ShowProgressBarView();//进度条
                }
                #endregion
                int failedCount = 0;
                // Each iteration builds a fresh record. Archive, register, plan, detail and
                // summary data pass through MapTo/MapToList, while SelectedItems,
                // SelectedProjectCodes and UserPowerDeptDtos are assigned as the same references
                // for every copy.
                for (int i = 1; i <= Number; i++)
                {
                    #region 开单
                    RegisterInfoDTO registerInfoRecord = new RegisterInfoDTO();
                    #region  基本信息
                    registerInfoRecord.PEStatus = RegisterInfoRecordDto.PEStatus;
                    registerInfoRecord.ProtectiveMeasures = RegisterInfoRecordDto.ProtectiveMeasures;
                    registerInfoRecord.AllAgeMonth = RegisterInfoRecordDto.AllAgeMonth;
                    registerInfoRecord.AllAgeYear = RegisterInfoRecordDto.AllAgeYear;
                    registerInfoRecord.DamageAgeMonth = RegisterInfoRecordDto.DamageAgeMonth;
                    registerInfoRecord.DamageAgeYear = RegisterInfoRecordDto.DamageAgeYear;
                    registerInfoRecord.MedicalArchiveDto = RegisterInfoRecordDto.MedicalArchiveDto.MapTo<MedicalArchiveDTO>();
                    registerInfoRecord.EndDateTime = RegisterInfoRecordDto.EndDateTime;
                    registerInfoRecord.IncomingTime = RegisterInfoRecordDto.IncomingTime;
                    registerInfoRecord.Inspected = RegisterInfoRecordDto.Inspected;
                    registerInfoRecord.IsChecked = RegisterInfoRecordDto.IsChecked;
                    registerInfoRecord.IsRecheck = RegisterInfoRecordDto.IsRecheck;
                    registerInfoRecord.MedicalPlanProjectCodeDtos = RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.MapToList<PEItemCodeDTO>();
                    registerInfoRecord.MedicalPlanTypeDto = RegisterInfoRecordDto.MedicalPlanTypeDto.MapTo<MedicalPlanTypeDTO>();
                    registerInfoRecord.MedicalRecordDetailDtos = RegisterInfoRecordDto.MedicalRecordDetailDtos.MapToList<MedicalRecordDetailDTO>();
                    registerInfoRecord.MedicalRegisterDto = RegisterInfoRecordDto.MedicalRegisterDto.MapTo<MedicalRegisterDTO>();
                    registerInfoRecord.MedicalSummaryDtos = RegisterInfoRecordDto.MedicalSummaryDtos.MapToList<MedicalSummaryDTO>();
                    registerInfoRecord.RecheckPECode = RegisterInfoRecordDto.RecheckPECode;
                    registerInfoRecord.RegistrationListFiltering = RegisterInfoRecordDto.RegistrationListFiltering;
                    registerInfoRecord.RegistrationListNotFiltering = RegisterInfoRecordDto.RegistrationListNotFiltering;
                    registerInfoRecord.ReportDay = RegisterInfoRecordDto.ReportDay;
                    registerInfoRecord.ReportMonth = RegisterInfoRecordDto.ReportMonth;
                    registerInfoRecord.RiskFactorsName = RegisterInfoRecordDto.RiskFactorsName;
                    registerInfoRecord.RiskFactorsOtherName = RegisterInfoRecordDto.RiskFactorsOtherName;
                    registerInfoRecord.SelectedItems = RegisterInfoRecordDto.SelectedItems;
                    registerInfoRecord.SelectedProjectCodes = RegisterInfoRecordDto.SelectedProjectCodes;
                    registerInfoRecord.StartDateTime = RegisterInfoRecordDto.StartDateTime;
                    registerInfoRecord.Symptom = RegisterInfoRecordDto.Symptom;
                    registerInfoRecord.settlementMark = RegisterInfoRecordDto.settlementMark;
                    registerInfoRecord.UserPowerDeptDtos = RegisterInfoRecordDto.UserPowerDeptDtos;
                    registerInfoRecord.Workshop = RegisterInfoRecordDto.Workshop;
                    registerInfoRecord.WorkTypeName = RegisterInfoRecordDto.WorkTypeName;
                    registerInfoRecord.WorkTypeOtherName = RegisterInfoRecordDto.WorkTypeOtherName;
                    // Shows the iteration before saving. With Number 3, at i = 2 the window reads
                    // "开单第：2次" with 1 of 3 done.
                    title = " 开单第："+i.ToString()+"次";
                    total = Number;
                    completed = (i -1);
                    await ShowProgressBarView();//进度条
                    // A new PE code per copy is written into every summary and detail row of this
                    // copy's own mapped lists.
                    registerInfoRecord.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();//体检号
                    foreach (var item in registerInfoRecord.MedicalSummaryDtos)//体检号赋值
                    {
                        item.PECode = registerInfoRecord.MedicalRegisterDto.PECode;
                    }
                    foreach (var item in registerInfoRecord.MedicalRecordDetailDtos)//体检号赋值
                    {
                        item.PECode = registerInfoRecord.MedicalRegisterDto.PECode;
                    }
                    // Progress is set to i done before the save; the window is refreshed with it
                    // only when the save succeeds.
                    title = " ,开单完成!";
                    total = Number;
                    completed = i;
                    #endregion
                    #region 其他
                    // The birthday comes from the Birthday property, not from the template's
                    // archive.
                    registerInfoRecord.MedicalArchiveDto.Birthday = Birthday;//出生日期
                    //登记类别2
                    registerInfoRecord.MedicalRegisterDto.RegisterType2 = "5";
                    registerInfoRecord.MedicalRegisterDto.RegisterType2Name = "核酸";
                    registerInfoRecord.MedicalRegisterDto.RegisterDate = DateTime.Now;//登记日期
                    registerInfoRecord.MedicalRegisterDto.Registrant = LoginUserInstanceModel.UserCode;//登记人
                    //个人单位 个人
                    registerInfoRecord.MedicalRegisterDto.PECategory = "1";//个人单位 个人
                    registerInfoRecord.MedicalRegisterDto.PEDate = DateTime.Now;//登记日期
                    registerInfoRecord.MedicalRegisterDto.RegisterType = RegisterTypeEnum.TargetedIndustrialNucleicAcid.EnumToInt();//登记类型 目标产业核酸
                    //绿色通道
                    registerInfoRecord.MedicalRegisterDto.CheckType = "1";//绿色通道
                    #endregion
                    #region 保存
                    // Each copy is saved separately, so a failure affects only that copy; the loop
                    // goes on and counts it.
                    JsonDataResult jsonDateResult = await _patientRegisterClientServices.SavePatientRegister(registerInfoRecord);

                    var num = ProgressBarValue.ToInt() + 1;
                    ProgressBarValue = num.ToString(); 
                    if (jsonDateResult.Success)
                    {
                        ShowProgressBarView();//进度条
                        RegisterInfoRecordDtos.Add(registerInfoRecord);
                    }
                    else
                    {
                        failedCount++;
                    }
                    #endregion
                    #endregion 
                }
                // Resets the template as InitAsync does, including a newly generated PE code and
                // unit "10077". Groups, selected items, Birthday, sex and Number are not reset, so
                // a new save needs a group chosen again.
                var registerInfoRecord1 = new RegisterInfoDTO();
                registerInfoRecord1.MedicalArchiveDto = new MedicalArchiveDTO();
                registerInfoRecord1.MedicalRegisterDto = new MedicalRegisterDTO { };
                registerInfoRecord1.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                registerInfoRecord1.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
                registerInfoRecord1.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();//流水号
                registerInfoRecord1.MedicalRegisterDto.RegisterDate = DateTime.Now;
                registerInfoRecord1.MedicalRegisterDto.PEDate = DateTime.Now;
                registerInfoRecord1.MedicalArchiveDto.CertificatesType = "01";
                registerInfoRecord1.MedicalRegisterDto.UnitNumber = "10077";
                RegisterInfoRecordDto = registerInfoRecord1;
                // The failure message reports failures over the requested count; for example, 2
                // failures out of 5 shows "导入失败：2/5".
                if (failedCount > 0)
                    NotificationExtensions.FailNotificationWindow("提示", "导入失败：" + failedCount + "/" + Number);//关闭进度条
                else
                    NotificationExtensions.SuccessNotificationWindow("提示", "导入成功");//关闭进度条
            }
            catch (Exception ex)
            {
                // Any exception ends the run with a generic failure message; copies saved before
                // it stay in RegisterInfoRecordDtos.
                NotificationExtensions.FailNotificationWindow("提示", "导入失败");//关闭进度条
            }

        }));

        /// <summary>
        /// Pushes the current title, total and completed values to the progress view model resolved
        /// from the locator. It contains no await, so it finishes synchronously, and the empty
        /// string it returns is not used.
        /// </summary>
        private async Task<string> ShowProgressBarView()
        {
            var ajustviewmodel = ViewModelLocator.Resolve<ProgressBarViewModel>();
            ajustviewmodel.ProgressBar(this.title,this.total,this.completed);
            return "";
        }
        /// <summary>
        /// 打开进度条
        /// </summary>
        /// <typeparam name="TWindow"></typeparam>
        /// <returns></returns>
        private Task RunNewWindowAsync<TWindow>() where TWindow : Window, new()
        {
            // Runs the window on a new STA thread with its own dispatcher loop, as WPF windows
            // require. Closing the window exits that loop, so Dispatcher.Run returns and the task
            // completes.
            var tc = new TaskCompletionSource<object>();
            var thread = new Thread(() =>
            {
                var wpfWindow = new TWindow();
                wpfWindow.Closed += (s, a) => Dispatcher.ExitAllFrames();
                wpfWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                wpfWindow.Show();
                Dispatcher.Run();
                tc.SetResult(null); // null because target method returns void
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return tc.Task;
        }
        #endregion
        #region  属性
        /// <summary>
        /// A string for binding; SaveCmd reads it with ToInt and writes the incremented number back
        /// as text.
        /// </summary>
        public String ProgressBarValue
        {
            get { return _progressBarValue; }
            set { _progressBarValue = value; RaisePropertyChanged("ProgressBarValue"); }
        }
        /// <summary>
        /// 单位组集合
        /// </summary>
        public virtual List<UnitGroupDTO> UnitGroupList
        {
            get { return _unitGroupDTOList; }
            set { _unitGroupDTOList = value; RaisePropertyChanged("UnitGroupList"); }
        }
        /// <summary>
        /// 自定义科室集合
        /// </summary>
        public virtual List<UnitDeptCodeDTO> UnitDeptCodeList
        {
            get { return _unitDeptCodeDTOList; }
            set { _unitDeptCodeDTOList = value; RaisePropertyChanged("UnitDeptCodeList"); }
        }
        /// <summary>
        /// 体检组合项目列表
        /// </summary>
        public ObservableCollection<PEItemCodeDTO> SelectedItems
        {
            get { return _selectedItems; }
            set { _selectedItems = value; RaisePropertyChanged("SelectedItems"); }
        }
        /// <summary>
        /// 体检组合项目列表
        /// </summary>
        public ObservableCollection<PEItemCodeDTO> SelectedItemsKeep
        {
            get { return _selectedItemsKeep; }
            set { _selectedItemsKeep = value; RaisePropertyChanged("SelectedItemsKeep"); }
        }
        /// <summary>
        /// 基础表-单项项目列表
        /// </summary>

        public List<PEItemCodeDTO> ProjectCodeDtos
        {
            get { return _projectCodeDtos; }
            set { _projectCodeDtos = value; RaisePropertyChanged("ProjectCodeDtos"); }
        }
        /// <summary>
        /// 组合检查项目明细表列表
        /// </summary>
        public List<PEItemGroupRelaDTO> CombinationDetails
        {
            get { return _combinationDetails; }
            set { _combinationDetails = value; RaisePropertyChanged("CombinationDetails"); }
        }
        /// <summary>
        /// 体检项目组合类别表列表
        /// </summary>
        public ObservableCollection<PEItemCodeDTO> CombinationList
        {
            get { return _combinationCodeList; }
            set { _combinationCodeList = value; RaisePropertyChanged("CombinationList"); }
        }
        public virtual List<PECodeDictDTO> CodeDictList
        {
            get { return _codeDictList; }
            set { _codeDictList = value; RaisePropertyChanged("CodeDictList"); }
        }
        public RegisterInfoDTO RegisterInfoRecordDto
        {
            get { return _registerInfoRecordDto; }
            set { _registerInfoRecordDto = value; RaisePropertyChanged("RegisterInfoRecordDto"); }
        }
        /// <summary>
        /// 出生日期
        /// </summary>
        public DateTime Birthday
        {
            // Setting the date replaces RegisterInfoRecordDto with a mapped copy whose age is
            // recalculated. The field is stored first, because GetAge reads it through the getter.
            // A caller holding an older mapped copy will overwrite this one when it assigns that
            // copy.
            get => _birthday;
            set
            {
                _birthday = value;
                var model = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();//解决reg不刷新问题
                model.MedicalRegisterDto.Age = AgeEntry.GetAge(Birthday);//重新计算年龄
                RegisterInfoRecordDto = model;
                RaisePropertyChanged("Birthday");
            }
        }
        /// <summary>
        /// 性别
        /// </summary>
        public virtual bool SexSelected
        {
            get
            {
                return _sex;
            }
            set
            {
                _sex = value;
                RaisePropertyChanged("SexSelected");
            }
        }
        public virtual List<UnitCodeDTO> UnitCodeList
        {
            get { return _unitCodeList; }
            set { _unitCodeList = value; RaisePropertyChanged("UnitCodeList"); }
        }
        public virtual List<PECodeDictDTO> MaritalStatusList
        {
            get { return _maritalStatusList; }
            set { _maritalStatusList = value; RaisePropertyChanged("MaritalStatusList"); }
        }
        public virtual List<PECodeDictDTO> CertificatesTypeList
        {
            get { return _certificatesTypeList; }
            set { _certificatesTypeList = value; RaisePropertyChanged("CertificatesTypeList"); }
        }
        /// <summary>
        /// 职业分类
        /// </summary>
        public ObservableCollection<PECodeDictDTO> OccupationList
        {
            get { return _occupationList; }
            set { _occupationList = value; RaisePropertyChanged("OccupationList"); }
        }
        /// <summary>
        /// 职业子分类
        /// </summary>
        public ObservableCollection<PECodeDictDTO> OccupationalSubclassList
        {
            get { return _occupationalSubclassList; }
            set { _occupationalSubclassList = value; RaisePropertyChanged("OccupationalSubclassList"); }
        }
        /// <summary>
        /// 开单次数
        /// </summary>
        public int Number
        {
            get => _number;
            set
            {
                _number = value;
                RaisePropertyChanged("Number");
            }
        }
        /// <summary>
        /// Replaced as a whole by ClearCmd and AllPrintCmd, while SaveCmd adds to the existing
        /// instance one item at a time.
        /// </summary>
        public ObservableCollection<RegisterInfoDTO> RegisterInfoRecordDtos
        {
            get { return _registerInfoRecordDtos; }
            set { _registerInfoRecordDtos = value; RaisePropertyChanged("RegisterInfoRecordDtos"); }
        }
        #endregion
    }
}
