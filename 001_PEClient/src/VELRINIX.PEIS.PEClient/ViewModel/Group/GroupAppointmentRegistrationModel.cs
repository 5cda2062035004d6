/*
 * Drives a group booking screen: it loads units, batches, groups and the code dictionary, reads a
 * spreadsheet of people into appointment rows, lets the operator filter and tick them, and
 * registers each ticked person under the chosen unit group. InitAsync has to finish first, because
 * the import and save paths search the dictionary and read the register type and secrecy defaults
 * it sets. Choosing a group through GetAllUnitGroupDetails fills RegisterInfoRecordDto with
 * summary and record-detail rows, and SaveCmd reuses those same rows for every person, stamping
 * each person's PE code on them before sending. Saved people move from
 * MedicalAppointmentCondtionList to MedicalAppointmentCondtionListY, which the guidance-sheet and
 * barcode print commands read. A separate progress window is fed through the shared title, total
 * and completed fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Common;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Files;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.Infrastructure.Common.Valid;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using UnitClientServices = VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit.UnitClientServices;
using AgeEntry = VELRINIX.Infrastructure.Common.Common.AgeEntry;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.BookingSystem.Dict;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View;
using VELRINIX.PEIS.PEClient.View.Group;
using VELRINIX.PEIS.WebFramework.Enums;
using NE.Common;
using NE.Reports;

namespace VELRINIX.PEIS.PEClient.ViewModel.Group
{
    /// <summary>
    /// View model whose lists are mostly replaced rather than edited in place, so each setter
    /// raises PropertyChanged and bound views reread the whole list. The injected client services
    /// are stored once in the constructor and kept for the object's lifetime; no method here swaps
    /// them out.
    /// </summary>
    public  class GroupAppointmentRegistrationModel : BaseViewModel
    {

        #region 声明
        /// <summary>
        /// Service handles, each assigned once in the constructor and used by the load, import,
        /// save and print paths below.
        /// </summary>
        private ClientInfrastructure.ClientServices.Unit.UnitClientServices   _unitClientServices;
        private UnitGroupClientServices _unitGroupClientServices;
        private UnitDeptCodeClientServices _unitDeptCodeClientServices;
        private DepartmentCodeClientServices _departmentCodeClientServices;
        private MedicalAppointmentClientServices _medicalAppointmentClientServices;
        private MedicalArchiveClientServices _medicalArchiveClientServices;
        private PatientRegisterClientServices _patientRegisterClientServices;
        private ChargeDetailedClientServices _chargeDetailedClientServices;
        private UnitRecordClientServices _unitRecordClientServices;
        private PECodeDictClientServices _codeDictClientServices;
        private HISContrastClientServices _hISContrastClientServices;
        private HISBasicDicClientServices _hISBasicDicClientServices;
        private HisApplyClientServices _hisApplyClientServices;
        /// <summary>
        /// Logger used for row-import exceptions and, during saving, for step markers, the person
        /// being imported and the full JSON request payload.
        /// </summary>
        private ILogUtil _logUtil;
        private UnitGroupDetailsClientServices _unitGroupDetailsClientServices;
        private PEItemGroupRelaClientServices _combinationDetailedClientServices;
        private MedicalPlanClientServices _medicalPlanClientServices;
        #endregion

        /// <summary>
        /// Progress state shared between SaveCmd and ShowProgressBarView: SaveCmd writes the
        /// caption, the number of people in the run and how many are done, and ShowProgressBarView
        /// forwards exactly these three values to the progress view model.
        /// </summary>
        string title = null;
        int total = 0;
        int completed = 0;

        #region 构造函数
        /// <summary>
        /// Stores every injected service and then calls Init, which starts loading the HIS contrast
        /// table without being awaited, so HISContrast can still be empty for a short time after
        /// construction.
        /// </summary>
        public GroupAppointmentRegistrationModel(UnitClientServices unitClientServices,
            UnitDeptCodeClientServices unitDeptCodeClientServices,
            UnitGroupClientServices unitGroupClientServices,
            MedicalAppointmentClientServices medicalAppointmentClientServices,
            PatientRegisterClientServices patientRegisterClientServices,
            UnitRecordClientServices unitRecordClientServices,
            PECodeDictClientServices codeDictClientServices,
            HisApplyClientServices hisApplyClientServices,
            HISContrastClientServices hISContrastClientServices,
            HISBasicDicClientServices hISBasicDicClientServices,
            UnitGroupDetailsClientServices unitGroupDetailsClientServices,
            ChargeDetailedClientServices chargeDetailedClientServices,
            MedicalArchiveClientServices medicalArchiveClientServices,
            DepartmentCodeClientServices departmentCodeClientServices,
            MedicalPlanClientServices medicalPlanClientServices,
            PEItemGroupRelaClientServices combinationDetailedClientServices,
            ILogUtil logUtil)
        {
            _unitClientServices =unitClientServices;
            _unitDeptCodeClientServices = unitDeptCodeClientServices;
            _unitGroupClientServices = unitGroupClientServices;
            _medicalAppointmentClientServices = medicalAppointmentClientServices;
            _patientRegisterClientServices = patientRegisterClientServices;
            _unitRecordClientServices = unitRecordClientServices;
            _codeDictClientServices = codeDictClientServices;
            _hisApplyClientServices = hisApplyClientServices;
            _hISContrastClientServices = hISContrastClientServices;
            _hISBasicDicClientServices = hISBasicDicClientServices;
            _unitGroupDetailsClientServices = unitGroupDetailsClientServices;
            _chargeDetailedClientServices = chargeDetailedClientServices;
            _medicalArchiveClientServices = medicalArchiveClientServices;
            _departmentCodeClientServices = departmentCodeClientServices;
            _medicalPlanClientServices = medicalPlanClientServices;
            _combinationDetailedClientServices = combinationDetailedClientServices;
            _logUtil = logUtil;
            Init();
        }
        #endregion

        #region 参数
        /// <summary>
        /// Holds a number as text; SaveCmd parses it with ToInt and adds one after each person's
        /// save attempt, so after three attempts starting from "0" it reads "3" whether or not
        /// those saves succeeded.
        /// </summary>
        private string _progressBarValue = "0";
        private ObservableCollection<ExcelImport> _excelImports = new ObservableCollection<ExcelImport>();
        private ObservableCollection<PECodeDictDTO> _secrecyLevelList = new ObservableCollection<PECodeDictDTO>();
        public string ProgressBarValue
        {
            get
            {
                return _progressBarValue;
            }
            set
            {
                _progressBarValue = value;
                RaisePropertyChanged("ProgressBarValue");
            }
        }
        public virtual ObservableCollection<ExcelImport> ExcelImports
        {
            get
            {
                return _excelImports;
            }
            set
            {
                _excelImports = value;
                RaisePropertyChanged("ExcelImports");
            }
        }
        private ObservableCollection<MedicalRecordDetailDTO> _medicalRecordDetailList;

        public virtual ObservableCollection<MedicalRecordDetailDTO> MedicalRecordDetailList
        {
            get { return _medicalRecordDetailList; }
            set { _medicalRecordDetailList = value; RaisePropertyChanged("MedicalRecordDetailList"); }
        }

        public ObservableCollection<PECodeDictDTO> SecrecyLevelList
        {
            get
            {
                return _secrecyLevelList;
            }
            set
            {
                _secrecyLevelList = value;
                RaisePropertyChanged("SecrecyLevelList");
            }
        }

        /// <summary>
        /// Both lists are rebuilt by GetAllUnitGroupDetails; SelectedItemsKeep is the one that
        /// method checks before adding, so one combination number is added at most once per group
        /// load even if the group details repeat it.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _selectedItems = new ObservableCollection<PEItemCodeDTO>();

        public virtual ObservableCollection<PEItemCodeDTO> SelectedItems
        {
            get { return _selectedItems; }
            set { _selectedItems = value; RaisePropertyChanged("SelectedItems"); }
        }
        private ObservableCollection<PEItemCodeDTO> _selectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();

        public virtual ObservableCollection<PEItemCodeDTO> SelectedItemsKeep
        {
            get { return _selectedItemsKeep; }
            set { _selectedItemsKeep = value; RaisePropertyChanged("SelectedItemsKeep"); }
        }
        /// <summary>
        /// Catalogue of combinations with their prices; it is loaded on the first group selection
        /// and reused afterwards, and SaveCmd reads UnitPrice from it to price each charge line.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _combinationCodeList = new ObservableCollection<PEItemCodeDTO>();
        public virtual ObservableCollection<PEItemCodeDTO> CombinationList
        {
            get { return _combinationCodeList; }
            set { _combinationCodeList = value; RaisePropertyChanged("CombinationList"); }
        }
        private List<PEItemCodeDTO> _projectCodeDtos = new List<PEItemCodeDTO>();

        public virtual List<PEItemCodeDTO> ProjectCodeDtos
        {
            get { return _projectCodeDtos; }
            set { _projectCodeDtos = value; RaisePropertyChanged("ProjectCodeDtos"); }
        }

        /// <summary>
        /// One registration payload reused for every person in a save run: GetAllUnitGroupDetails
        /// fills its summary and record-detail lists, and SaveCmd replaces the archive and register
        /// parts per person before sending it.
        /// </summary>
        private RegisterInfoDTO _registerInfoRecordDto = new RegisterInfoDTO();

        public RegisterInfoDTO RegisterInfoRecordDto
        {
            get { return _registerInfoRecordDto; }
            set { _registerInfoRecordDto = value; RaisePropertyChanged("RegisterInfoRecordDto"); }
        }

        private List<PEItemGroupRelaDTO> _combinationDetails = new List<PEItemGroupRelaDTO>();

        public virtual List<PEItemGroupRelaDTO> CombinationDetails
        {
            get { return _combinationDetails; }
            set { _combinationDetails = value; RaisePropertyChanged("CombinationDetails"); }
        }

        private List<UnitCodeDTO> _unitCodeList = new List<UnitCodeDTO>();

        public virtual List<UnitCodeDTO> UnitCodeList
        {
            get { return _unitCodeList; }
            set { _unitCodeList = value; RaisePropertyChanged("UnitCodeList"); }
        }

        /// <summary>
        /// The whole code dictionary as a flat list; entries form a tree through ParentId with
        /// roots at ParentId 0. The import, the pinyin lookup and treeSelects all search this list,
        /// and lookups by DictName take the first match regardless of which parent it sits under.
        /// </summary>
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();

        public virtual List<PECodeDictDTO> CodeDictList
        {
            get { return _codeDictList; }
            set { _codeDictList = value; RaisePropertyChanged("CodeDictList"); }
        }

        /// <summary>
        /// Groups of the current unit limited to the batch found by GetAllUnitGroup; SaveCmd reads
        /// UnitRecordNo from the first group whose UnitNumber matches the chosen unit.
        /// </summary>
        private List<UnitGroupDTO> _unitGroupDTOList = new List<UnitGroupDTO>();

        public virtual List<UnitGroupDTO> UnitGroupList
        {
            get { return _unitGroupDTOList; }
            set { _unitGroupDTOList = value; RaisePropertyChanged("UnitGroupList"); }
        }
        private string _unitNumber;

        public string UnitNumber
        {
            get { return _unitNumber; }
            set { _unitNumber = value; RaisePropertyChanged("UnitNumber"); }
        }
        private List<UnitDeptCodeDTO> _unitDeptCodeDTOList = new List<UnitDeptCodeDTO>();

        public virtual List<UnitDeptCodeDTO> UnitDeptCodeList
        {
            get { return _unitDeptCodeDTOList; }
            set { _unitDeptCodeDTOList = value; RaisePropertyChanged("UnitDeptCodeList"); }
        }
        private ObservableCollection<MedicalAppointmentDTO> _medicalAppointmentDTOList = new ObservableCollection<MedicalAppointmentDTO>();

        public virtual ObservableCollection<MedicalAppointmentDTO> MedicalAppointmentList
        {
            get { return _medicalAppointmentDTOList; }
            set { _medicalAppointmentDTOList = value; RaisePropertyChanged("MedicalAppointmentList"); }
        }
        /// <summary>
        /// Rows offered for ticking before saving; filtered copies of
        /// SearchMedicalAppointmentCondtionList are assigned here, and each person saved
        /// successfully is removed from it.
        /// </summary>
        private ObservableCollection<MedicalAppointmentDTO> _medicalAppointmentDTOCondtionList = new ObservableCollection<MedicalAppointmentDTO>();

        public virtual ObservableCollection<MedicalAppointmentDTO> MedicalAppointmentCondtionList
        {
            get { return _medicalAppointmentDTOCondtionList; }
            set { _medicalAppointmentDTOCondtionList = value; RaisePropertyChanged("MedicalAppointmentCondtionList"); }
        }
        /// <summary>
        /// Full set of imported rows that the name and sex filters start from; CleanUp empties only
        /// the shown list, so this one still holds every imported row until the next InitAsync.
        /// </summary>
        private ObservableCollection<MedicalAppointmentDTO> _searchmedicalAppointmentDTOCondtionList = new ObservableCollection<MedicalAppointmentDTO>();

        public virtual ObservableCollection<MedicalAppointmentDTO> SearchMedicalAppointmentCondtionList
        {
            get { return _searchmedicalAppointmentDTOCondtionList; }
            set { _searchmedicalAppointmentDTOCondtionList = value; RaisePropertyChanged("SearchMedicalAppointmentCondtionList"); }
        }
        /// <summary>
        /// People registered in this session; SaveCmd appends each successful person and takes the
        /// next display order from its maximum, and both print commands work only on its ticked
        /// rows.
        /// </summary>
        private ObservableCollection<MedicalAppointmentDTO> _medicalAppointmentDTOCondtionListY = new ObservableCollection<MedicalAppointmentDTO>();

        public virtual ObservableCollection<MedicalAppointmentDTO> MedicalAppointmentCondtionListY
        {
            get { return _medicalAppointmentDTOCondtionListY; }
            set { _medicalAppointmentDTOCondtionListY = value; RaisePropertyChanged("MedicalAppointmentCondtionListY"); }
        }
        /// <summary>
        /// Working copy for one save run: the ticked rows, with at most one row per IdCardNo after
        /// deduplication.
        /// </summary>
        private ObservableCollection<MedicalAppointmentDTO> _checkSaveList = new ObservableCollection<MedicalAppointmentDTO>();

        public virtual ObservableCollection<MedicalAppointmentDTO> CheckSaveList
        {
            get { return _checkSaveList; }
            set { _checkSaveList = value; RaisePropertyChanged("CheckSaveList"); }
        }
        /// <summary>
        /// Operator choices for the save: unit, batch, group, department, register type, secrecy
        /// level and exam date. InitAsync replaces it with a fresh instance and fills the defaults
        /// from the dictionary.
        /// </summary>
        private GroupSaveModel _groupSaveModel = new GroupSaveModel();

        public virtual GroupSaveModel GroupSavemodel
        {
            get { return _groupSaveModel; }
            set { _groupSaveModel = value; RaisePropertyChanged("GroupSavemodel"); }
        }
        private List<MedicalArchiveDTO> _mergeDTO=new List<MedicalArchiveDTO>();

        public virtual List<MedicalArchiveDTO> MergeDTO
        {
            get { return _mergeDTO; }
            set { _mergeDTO = value; RaisePropertyChanged("MergeDTO"); }
        }
        private ObservableCollection<PECodeDictDTO>  _registerTypeDtos=new ObservableCollection<PECodeDictDTO>();

        public ObservableCollection<PECodeDictDTO> RegisterTypeDtos
        {
            get
            {
                return _registerTypeDtos;
            }
            set
            {
                _registerTypeDtos=value;
                RaisePropertyChanged("RegisterTypeDtos");
            }
        }
        private List<HISContrastDTO> _hISContrast = new List<HISContrastDTO>();


        public virtual List<HISContrastDTO> HISContrast
        {
            get { return _hISContrast; }
            set { _hISContrast = value; RaisePropertyChanged("HISContrast"); }
        }

        /// <summary>
        /// Charge lines for the chosen group, rebuilt at the start of each save and attached to
        /// every person's HIS order in that run.
        /// </summary>
        private List<ChargeDetailedDTO> ChargeDetailedDtos = new List<ChargeDetailedDTO>();

        private bool _isOccupationalDiseases;

        /// <summary>
        /// Switches between the general and the occupational spreadsheet layout in OpenWindowAsync
        /// and between check types and register fields in SaveCmd; turning it on also collapses
        /// whatever is bound to IsVisibility, turning it off shows it again.
        /// </summary>
        public virtual bool IsOccupationalDiseases
        {
            get { return _isOccupationalDiseases; }
            set { 
                _isOccupationalDiseases = value;
                if (value)
                {
                    IsVisibility  = Visibility.Collapsed;
                }
                else
                {
                   IsVisibility  = Visibility.Visible;
                }
                RaisePropertyChanged("IsOccupationalDiseases");
            }
        }
        private Visibility _isVisibility;

        public virtual Visibility IsVisibility
        {
            get { return _isVisibility; }
            set { _isVisibility = value; RaisePropertyChanged("IsVisibility"); }
        }
        private string _peCount="0";

        public string PECount
        {
            get { return _peCount; }
            set { _peCount = value; RaisePropertyChanged("PECount"); }
        }

        /// <summary>
        /// Dictionary subtree whose root is named 危害因素, set by InitAsync; SelectRiskFactorsCmd
        /// reads the ticked nodes from its Children.
        /// </summary>
        private CodeDictTreeModel _riskFactorsList = new CodeDictTreeModel();
        public virtual CodeDictTreeModel RiskFactorsList
        {
            get
            {
                return _riskFactorsList;
            }
            set
            {
                _riskFactorsList = value;
                RaisePropertyChanged("RiskFactorsList");
            }
        }
        /// <summary>
        /// Ticked risk-factor nodes; SaveCmd appends each node's DictCode plus a comma to every
        /// person's risk factors, so the same selection applies to all people in a run.
        /// </summary>
        private List<CodeDictTreeModel> _riskFactorStrs = new List<CodeDictTreeModel>();
        public virtual List<CodeDictTreeModel> RiskFactorStrs
        {
            get { return _riskFactorStrs; }
            set
            {
                _riskFactorStrs = value;
                RaisePropertyChanged("RiskFactorStrs");
            }
        }

        private string _RiskFactorsText;

        public virtual string RiskFactorsText
        {
            get { return _RiskFactorsText; }
            set
            {
                _RiskFactorsText = value;
                RaisePropertyChanged("RiskFactorsText");
            }
        }

        /// <summary>
        /// Set by GetAllUnitGroupDetails when the chosen group contains an item with Sign "1" and
        /// cleared at the start of each group load; while it is true SaveCmd refuses to run.
        /// </summary>
        private bool _isDeactivate;
        public bool IsDeactivate
        {
            get { return _isDeactivate; }
            set
            {
                _isDeactivate = value;
                RaisePropertyChanged("IsDeactivate");
            }
        }
        #endregion

        #region 获取Excel
        /// <summary>
        /// Each read of this property wraps OpenWindowAsync in a new RelayCommand.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand GetExcel
        {
            get
            {
                return new Lazy<RelayCommand>(() =>
                {
                    return new RelayCommand(OpenWindowAsync);
                }).Value;
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// Finds the root entry (ParentId 0) whose PinyinCode matches and returns only its direct
        /// children, not deeper levels. An unknown code or any exception yields an empty list, so
        /// callers such as the register-type and secrecy-level loads simply get no options. For
        /// example "DJLX" returns the entries whose ParentId equals the Id of the DJLX root.
        /// </summary>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            try
            {
                PECodeDictDTO codeDict = CodeDictList.FirstOrDefault( q => q.PinyinCode == pinyin && q.ParentId == 0);
                if (codeDict == null)
                {
                    return new List<PECodeDictDTO>();
                }

                //根据父id获取数据字典
                return CodeDictList.Where(q => q.ParentId == codeDict.Id).ToList();
            }
            catch (Exception)
            {
                return new List<PECodeDictDTO>();
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private async void Init()
        {
            // Runs from the constructor as async void. The HIS contrast rows map PE project
            // numbers to the HIS charge item and executing department codes that SaveCmd copies
            // into charge lines.
            IsVisibility = Visibility.Visible;
            HISContrast = await _hISContrastClientServices.GetHISContrasts();
        }
        /// <summary>
        ///获取Excel
        /// </summary>
        private async void OpenWindowAsync()
        {
            // Imports people from a spreadsheet chosen in a file dialog. Each row with a name is
            // validated and mapped into a MedicalAppointmentDTO kept in a local list; rows reach
            // the shown and search lists only after every row has passed, so a failed check, a
            // Cancel on the name prompt or an exception leaves both lists as they were. errorSort
            // counts rows read so far and goes into the warnings and the logged exception.
            int errorSort = 0;
            try
            {
                //打开文件
                OpenFileDialog ofd = new OpenFileDialog();
                // Any result other than OK leaves without touching the lists.
                if (ofd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                //文件路径
                string url = ofd.FileName;

                List<VELRINIX.PEIS.DTO.MedicalAppointmentDTO> medicalAppointmentDtos = new List<MedicalAppointmentDTO>();
                // Opens the file for reading while NOPIHelper.Import reads it by path, so a
                // missing or locked file fails here and ends in the catch block with the generic
                // warning.
                using (File.OpenRead(url))
                {
                    // Columns are addressed by header text below, so a sheet missing any header
                    // that the chosen layout reads throws on that row and ends in the catch block
                    // rather than in a specific warning.
                    DataTable dt = NOPIHelper.Import(url);
                    foreach (DataRow row in dt.Rows)
                    {
                        // Counted before the blank-name check, so skipped rows still advance the
                        // counter.
                        errorSort+=1;
                        //如果第一列不为空
                        if (row != null && row["姓名"].ToString() != "")
                        {
                            // Rows whose 姓名 cell is empty are skipped without a warning.
                            // MedicalRegisterDto is created up front because SaveCmd later writes
                            // secrecy level, registrant, register type and check type into it.
                            MedicalAppointmentDTO medicalAppointmentDto = new MedicalAppointmentDTO();
                            medicalAppointmentDto.MedicalRegisterDto = new MedicalRegisterDTO();
                            // General layout: name, sex, marital status for one hospital value,
                            // phone, certificate type and number, birthday, department and
                            // occupation columns. Each failed check shows a warning and returns,
                            // which abandons every row of the file, not just this one.
                            if (!IsOccupationalDiseases)
                            {
                                //姓名
                                medicalAppointmentDto.Name = row["姓名"].ToString().Trim();
                                //性别
                                medicalAppointmentDto.Sex = 1;
                                // Sex defaults to 1 and becomes 2 only when the trimmed 性别 cell is
                                // exactly 女; any other text, including an empty cell, stays 1.
                                if (row["性别"].ToString().Trim().Equals("女"))
                                {
                                    medicalAppointmentDto.Sex = 2;
                                }

                                // For this one Hospital value the 婚姻状况 cell must equal some
                                // DictName; its DictCode is stored as an integer. The search
                                // covers the whole dictionary, so the first entry with that name
                                // wins whatever category it belongs to.
                                if (LoginUserInstanceModel.Hospital == "BRIVOTIA")
                                {  
                                    //婚姻
                                    PECodeDictDTO mariages = CodeDictList
                                    .FirstOrDefault(q => q.DictName == row["婚姻状况"].ToString().Trim()
                                                         );
                                    if (mariages == null)
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" +(errorSort+1) + "婚姻状况有问题");
                                        return;
                                    }

                                    medicalAppointmentDto.MaritalStatus = mariages.DictCode.ToInt();
                                }

                                //电话
                                medicalAppointmentDto.ContactNumber = row["联系电话"].ToString().Trim();
                                medicalAppointmentDto.PhoneNumber = row["联系电话"].ToString().Trim();
                                // A phone shorter than 11 characters abandons the import; longer
                                // values pass unchanged, and the same text is kept as both contact
                                // and phone number.
                                if (medicalAppointmentDto.PhoneNumber.Length < 11)
                                {
                                    NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort+1) + "联系电话有问题");
                                    return;
                                }

                                //证件类型
                                if (LoginUserInstanceModel.Hospital == "BRIVOTIA")
                                {
                                    //証件类型
                                    PECodeDictDTO certificatesType = CodeDictList.FirstOrDefault(q => q.DictName == row["证件类型"].ToString().Trim());
                                    if (certificatesType == null)
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort+1) + "证件类型有问题");
                                        return;
                                    }
                                    // For this hospital value the type comes from the dictionary
                                    // entry whose DictName matches the 证件类型 cell, and that entry
                                    // must also carry a non-empty DictCode.
                                    medicalAppointmentDto.CertificatesType = certificatesType.DictCode;
                                    if (string.IsNullOrEmpty(medicalAppointmentDto.CertificatesType))
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort+1) + "证件类型有问题");
                                        return;
                                    }
                                }
                                else if (LoginUserInstanceModel.Hospital == "WELNOLIN")
                                {
                                    // For this hospital value the type is the raw text of the
                                    // fifth column (index 4), with no dictionary mapping or
                                    // trimming; for any other Hospital value CertificatesType
                                    // stays unset and none of the type-specific number checks
                                    // below run.
                                    medicalAppointmentDto.CertificatesType = row[4].ToString();
                                }

                                //身份证
                                medicalAppointmentDto.IdCardNo = row["证件号码"].ToString().Trim();

                                // Type 01 numbers are looked up in the archive first; when an
                                // archive exists under a different name the operator is asked, and
                                // Cancel abandons the whole import, while OK keeps the spreadsheet
                                // name. The number is then checked with Valid.VerifyIDCardNo.
                                if (medicalAppointmentDto.CertificatesType == "01")
                                {//根据身份证去查询病人（只有身份证才是唯一标识）
                                    MedicalArchiveDTO medicalArchiveDto = await _medicalArchiveClientServices.GetMedicalArchiveByIdCardNo(medicalAppointmentDto.IdCardNo.Trim());
                                    if (!string.IsNullOrEmpty(medicalArchiveDto.Name) && medicalArchiveDto.Name != medicalAppointmentDto.Name.Trim())
                                    {
                                        if (System.Windows.Forms.MessageBox.Show(medicalAppointmentDto.Name + " 导入的名字与数据库的姓名不一致，是否覆盖？ ", "对话框标题",
                                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                                        {
                                            return;
                                        }
                                    }

                                    if (!Valid.VerifyIDCardNo(medicalAppointmentDto.IdCardNo.Trim()))
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort+1) + "证件号码有问题");
                                        return;
                                    }
                                }


                                //身份证
                                if (medicalAppointmentDto.CertificatesType == "02")
                                {
                                    // Types 02, 03, 04, 06 and 07 each go through their own
                                    // validator from Valid; a failure abandons the import with a
                                    // certificate-number warning. Types without a branch here are
                                    // accepted as typed.
                                    if (!Valid.VerifyIDCardNo(medicalAppointmentDto.IdCardNo.Trim()))
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort+1) + "证件号码有问题");
                                        return;
                                    }
                                }

                                if (medicalAppointmentDto.CertificatesType == "03")
                                {
                                    if (!Valid.VerifyofPassportCardNo(medicalAppointmentDto.IdCardNo.Trim()))
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort+1) + "证件号码有问题");
                                        return;
                                    }
                                }

                                if (medicalAppointmentDto.CertificatesType == "04")
                                {
                                    if (!Valid.VerifyofFicialCardNo(medicalAppointmentDto.IdCardNo.Trim()))
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort+1) + "证件号码有问题");
                                        return;
                                    }
                                }

                                if (medicalAppointmentDto.CertificatesType == "06")
                                {
                                    if (!Valid.VerifyofHongKongAndMacaoCardNo(medicalAppointmentDto.IdCardNo.Trim()))
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort+1) + "证件号码有问题");
                                        return;
                                    }
                                }

                                //台湾证
                                if (medicalAppointmentDto.CertificatesType == "07")
                                {
                                    if (!Valid.VerifyofTaiWanCardNo(medicalAppointmentDto.IdCardNo.Trim()))
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort+1) + "证件号码有问题");
                                        return;
                                    }
                                }

                                // The birthday choice depends on length, not type: an 18-character
                                // number supplies characters 6 to 13 as yyyyMMdd, rewritten as
                                // yyyy/MM/dd before parsing, and any other length reads the 年龄
                                // column as a date instead. Age is then computed from that
                                // birthday either way.
                                if (medicalAppointmentDto.IdCardNo.Trim().Length == 18)
                                {
                                    string str1 = medicalAppointmentDto.IdCardNo.Trim().Substring(6, 8);
                                    var yer = str1.Substring(0, 4);
                                    var mon = str1.Substring(4, 2);
                                    var day = str1.Substring(6, 2);

                                    medicalAppointmentDto.Birthday = (yer + "/" + mon + "/" + day).ToDateTime();

                                    //年龄
                                    medicalAppointmentDto.Age = AgeEntry.GetAge(medicalAppointmentDto.Birthday);
                                }
                                else
                                {
                                    //年龄
                                    medicalAppointmentDto.Birthday = row["年龄"].ToDate();

                                    medicalAppointmentDto.Age = AgeEntry.GetAge(medicalAppointmentDto.Birthday);
                                }

                                //部门
                                medicalAppointmentDto.Department = row["科室名称"].ToString().Trim();
                                // Department name and code are stored as typed; when either is
                                // blank, SaveCmd later fills it from the department chosen in
                                // GroupSavemodel.
                                medicalAppointmentDto.DepartmentCode = row["科室代码"].ToString().Trim();
                                // Children of the ZYFL dictionary root are the allowed occupation
                                // codes for this row.
                                var occupationalMedicalClassification =
                                    new ObservableCollection<PECodeDictDTO>(
                                        GetPECodeDictDtoByPidPinyin("ZYFL"));

                                //职业分类
                                medicalAppointmentDto.Occupation = row["职业分类"].ToString().Trim();
                                // A non-empty 职业分类 cell must equal the DictCode of one of those
                                // children; an unknown code gives a null match whose Id read
                                // throws, so the import ends in the catch block with the generic
                                // warning. The 职业子分类 cell is then checked against the children of
                                // the matched class.
                                if (!string.IsNullOrEmpty(medicalAppointmentDto.Occupation))
                                {
                                    var occupationId = occupationalMedicalClassification
                                        .FirstOrDefault(q => q.DictCode == medicalAppointmentDto.Occupation)!.Id;
                                    var occupationalSubclass =
                                        new ObservableCollection<PECodeDictDTO>(CodeDictList.Where(q =>
                                            q.ParentId == occupationId)
                                            .ToList()
                                        );

                                    //职业子分类
                                    medicalAppointmentDto.OccupationalSubclass = row["职业子分类"].ToString().Trim();
                                    if (occupationalSubclass != null)
                                    {
                                        if (occupationalSubclass.FirstOrDefault(q =>
                                                q.DictCode == medicalAppointmentDto.OccupationalSubclass) == null && !Valid.VerifyofHongKongAndMacaoCardNo(medicalAppointmentDto.IdCardNo.Trim()))
                                        {
                                            NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort + 1) + "职业子分类有问题");
                                            return;
                                        }
                                    }
                                }

                                //未填写职业分类导出失败
                                if (GroupSavemodel.RegisterType2=="5"&&string.IsNullOrEmpty(medicalAppointmentDto.Occupation))
                                {
                                    // When GroupSavemodel.RegisterType2 is "5" at import time, a
                                    // row without an occupation abandons the import; InitAsync
                                    // sets that field to the first register type by Sort, so the
                                    // rule depends on the choice made before importing, not at
                                    // saving.
                                    NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort + 1) + "职业分类没填或填写有误");
                                    return;
                                }

                                //标识
                                medicalAppointmentDto.Mark = "0";
                            }
                            else
                            {
                                //姓名
                                medicalAppointmentDto.Name = row["姓名"].ToString().Trim();
                                //性别
                                medicalAppointmentDto.Sex = 1;
                                // Occupational layout: its columns differ from the general one
                                // (身份证 instead of 证件号码, 电话 instead of 联系电话, plus exposure and work
                                // columns), and most cells are read without trimming, so
                                // surrounding spaces make dictionary lookups miss.
                                if (row["性别"].ToString().Equals("女"))
                                {
                                    medicalAppointmentDto.Sex = 2;
                                }

                                //身份证
                                medicalAppointmentDto.IdCardNo = row["身份证"].ToString(); //证件号码
                                //证件类型
                                PECodeDictDTO certificatesType =
                                    CodeDictList.FirstOrDefault(q => q.DictName == row["证件类型"].ToString());
                                // The certificate type must equal some DictName for every hospital
                                // value; a missing match leaves certificatesType null and the
                                // DictCode read throws, ending the import in the catch block.
                                medicalAppointmentDto.CertificatesType = certificatesType.DictCode;


                                // Same per-type number checks as the general layout, including the
                                // archive lookup and overwrite prompt for type 01.
                                if (medicalAppointmentDto.CertificatesType == "01")
                                {//根据身份证去查询病人（只有身份证才是唯一标识）
                                    MedicalArchiveDTO medicalArchiveDto = await _medicalArchiveClientServices.GetMedicalArchiveByIdCardNo(medicalAppointmentDto.IdCardNo.Trim());
                                    if (!string.IsNullOrEmpty(medicalArchiveDto.Name) && medicalArchiveDto.Name != medicalAppointmentDto.Name.Trim())
                                    {
                                        if (System.Windows.Forms.MessageBox.Show(medicalAppointmentDto.Name + " 导入的名字与数据库的姓名不一致，是否覆盖？ ", "对话框标题",
                                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                                        {
                                            return;
                                        }
                                    }
                                    if (!Valid.VerifyIDCardNo(medicalAppointmentDto.IdCardNo.Trim()))
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort + 1) + "证件号码有问题");
                                        return;
                                    }
                                }

                                //身份证
                                if (medicalAppointmentDto.CertificatesType == "02")
                                {
                                    if (!Valid.VerifyIDCardNo(medicalAppointmentDto.IdCardNo.Trim()))
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort + 1) + "证件号码有问题");
                                        return;
                                    }
                                }

                                if (medicalAppointmentDto.CertificatesType == "03")
                                {
                                    if (!Valid.VerifyofPassportCardNo(medicalAppointmentDto.IdCardNo.Trim()))
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort + 1) + "证件号码有问题");
                                        return;
                                    }
                                }

                                if (medicalAppointmentDto.CertificatesType == "04")
                                {
                                    if (!Valid.VerifyofFicialCardNo(medicalAppointmentDto.IdCardNo.Trim()))
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort + 1) + "证件号码有问题");
                                        return;
                                    }
                                }

                                if (medicalAppointmentDto.CertificatesType == "06")
                                {
                                    if (!Valid.VerifyofHongKongAndMacaoCardNo(medicalAppointmentDto.IdCardNo.Trim()))
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort + 1) + "证件号码有问题");
                                        return;
                                    }
                                }

                                //台湾证
                                if (medicalAppointmentDto.CertificatesType == "07")
                                {
                                    if (!Valid.VerifyofTaiWanCardNo(medicalAppointmentDto.IdCardNo.Trim()))
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort + 1) + "证件号码有问题");
                                        return;
                                    }
                                }

                                //生日
                                if (medicalAppointmentDto.CertificatesType == "01")
                                {
                                    // Here the birthday is read from the number only for type 01;
                                    // every other type reads the 年龄 column as a date, whatever the
                                    // number's length.
                                    string str1 = medicalAppointmentDto.IdCardNo.Trim().Substring(6, 8);
                                    var yer = str1.Substring(0, 4);
                                    var mon = str1.Substring(4, 2);
                                    var day = str1.Substring(6, 2);

                                    medicalAppointmentDto.Birthday = (yer + "/" + mon + "/" + day).ToDateTime();

                                    //年龄
                                    medicalAppointmentDto.Age = AgeEntry.GetAge(medicalAppointmentDto.Birthday);
                                }
                                else
                                {
                                    medicalAppointmentDto.Birthday = row["年龄"].ToDate();

                                    //年龄
                                    medicalAppointmentDto.Age = AgeEntry.GetAge(medicalAppointmentDto.Birthday);
                                }

                                //婚姻
                                PECodeDictDTO mariages = CodeDictList
                                    .FirstOrDefault(q => q.DictName == row["婚姻状况"].ToString()
                                    );
                                // Marital status, exam type (体检类型) and work type (工种) must each
                                // equal a DictName somewhere in the dictionary; a miss makes the
                                // DictCode read throw and the import stops in the catch block.
                                medicalAppointmentDto.MaritalStatus = mariages.DictCode.ToInt();

                                //电话
                                medicalAppointmentDto.PhoneNumber = row["电话"].ToString();
                                medicalAppointmentDto.ContactNumber = row["电话"].ToString();

                                //危害因素
                                var riskFactors = row["涉危因素"].ToString().Split("/")
                                        .Where(q => q != "")
                                        .ToList();
                                // The 涉危因素 cell is split on "/" with empty parts dropped, and each
                                // name maps to its DictCode followed by a comma. For example
                                // "A//B" gives the names A and B and RiskFactors "codeA,codeB,",
                                // while RiskFactorsName keeps the raw cell text; an unknown name
                                // throws on the DictCode read.
                                medicalAppointmentDto.RiskFactorsName =row["涉危因素"].ToString();
                                foreach (var riskFactor in riskFactors)
                                {
                                    var var = CodeDictList.FirstOrDefault(q => q.DictName == riskFactor);
                                    medicalAppointmentDto.RiskFactors += var.DictCode;
                                    medicalAppointmentDto.RiskFactors += ",";
                                }

                                //体检类型
                                PECodeDictDTO sleeStatu = CodeDictList.FirstOrDefault(q => q.DictName == row["体检类型"].ToString());
                                medicalAppointmentDto.JobState = sleeStatu.DictCode;
                                medicalAppointmentDto.JobStateName = row["体检类型"].ToString();

                                //接害时间
                                medicalAppointmentDto.IncomingTime = row["接害日期"].ToString().ToDateTime();
                                // Exposure length is built as "N年M月" from calendar year and month
                                // only, ignoring days. In the same year it is the month
                                // difference, or 0 when the month is not earlier. In an earlier
                                // year it is whole years, borrowing one when the start month is
                                // later: a start four years back in month 10 with the current
                                // month 3 gives (4 - 1) = 3 years and (3 - 10 + 12) = 5 months,
                                // "3年5月". A future year gives "0年0月".
                                if (medicalAppointmentDto.IncomingTime.Year == DateTime.Now.Year)
                                {
                                    if (medicalAppointmentDto.IncomingTime.Month == DateTime.Now.Month)
                                    {
                                        medicalAppointmentDto.DamageWorkYears = "0年0月";
                                    }
                                    else if (medicalAppointmentDto.IncomingTime.Month < DateTime.Now.Month)
                                    {
                                        medicalAppointmentDto.DamageWorkYears = "0年" +
                                                                                (DateTime.Now.Month -
                                                                                 medicalAppointmentDto.IncomingTime
                                                                                     .Month).ToString() + "月";
                                    }
                                    else if (medicalAppointmentDto.IncomingTime.Month > DateTime.Now.Month)
                                    {
                                        medicalAppointmentDto.DamageWorkYears = "0年0月";
                                    }
                                }
                                else if (medicalAppointmentDto.IncomingTime.Year < DateTime.Now.Year)
                                {
                                    if (medicalAppointmentDto.IncomingTime.Month == DateTime.Now.Month)
                                    {
                                        medicalAppointmentDto.DamageWorkYears = (DateTime.Now.Year -
                                                                                 medicalAppointmentDto.IncomingTime
                                                                                     .Year)
                                                                                .ToString() +
                                                                                "年0月";
                                    }
                                    else if (medicalAppointmentDto.IncomingTime.Month < DateTime.Now.Month)
                                    {
                                        medicalAppointmentDto.DamageWorkYears = (DateTime.Now.Year -
                                                                                 medicalAppointmentDto.IncomingTime
                                                                                     .Year)
                                                                                .ToString() +
                                                                                "年" +
                                                                                (DateTime.Now.Month -
                                                                                 medicalAppointmentDto.IncomingTime
                                                                                     .Month).ToString() +
                                                                                "月";
                                    }
                                    else if (medicalAppointmentDto.IncomingTime.Month > DateTime.Now.Month)
                                    {
                                        medicalAppointmentDto.DamageWorkYears = (DateTime.Now.Year - 1 -
                                                                                 medicalAppointmentDto.IncomingTime
                                                                                     .Year).ToString() +
                                                                                "年" + (DateTime.Now.Month -
                                                                                        medicalAppointmentDto
                                                                                            .IncomingTime.Month + 12)
                                                                                .ToString() + "月";
                                    }
                                }
                                else if (medicalAppointmentDto.IncomingTime.Year > DateTime.Now.Year)
                                {
                                    medicalAppointmentDto.DamageWorkYears = "0年0月";
                                }

                                //总工龄
                                if (!string.IsNullOrEmpty(row["总工龄"].ToString()))
                                {
                                    // 总工龄 must be written as "N年M月" for the split below, and both
                                    // texts are converted to months before comparing. For example
                                    // "3年5月" is 3 * 12 + 5 = 41 months against an exposure of
                                    // "2年0月" = 24 months, so the row passes; a total below the
                                    // exposure abandons the import. Text without 年 makes arr1[1]
                                    // throw and ends in the catch block.
                                    medicalAppointmentDto.WorkingYears = row["总工龄"].ToString();
                                    //判断总工龄小于接害工龄提示保存失败
                                    var arr1 = medicalAppointmentDto.WorkingYears.Split("年");
                                    var arr2 = arr1[1].Split("月");
                                    var a1 = arr1[0];
                                    var b1 = arr2[0];
                                    var arr3 = medicalAppointmentDto.DamageWorkYears.Split("年");
                                    var arr4 = arr3[1].Split("月");
                                    var a2 = arr3[0];
                                    var b2 = arr4[0];
                                    if (a1.ToInt() * 12 + b1.ToInt() < a2.ToInt() * 12 + b2.ToInt())
                                    {
                                        NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort + 1) + "总工龄小于接害工龄有问题");
                                        return;
                                    }
                                }
                                else
                                {
                                    // An empty cell stores null rather than an empty string.
                                    medicalAppointmentDto.WorkingYears = null;
                                }
                                //工作车间
                                medicalAppointmentDto.Workshop = row["工作车间"].ToString();

                                //防护措施
                                medicalAppointmentDto.ProtectiveMeasures = row["防护措施"].ToString();

                                //工号
                                medicalAppointmentDto.DepartmentJobNumber = row["工号"].ToString();

                                //部门
                                medicalAppointmentDto.Department = row["部门"].ToString();

                                //工种
                                PECodeDictDTO worktype = CodeDictList.FirstOrDefault(q => q.DictName == row["工种"].ToString());
                                // WorkType holds the matched dictionary code, while WorkTypeName
                                // keeps the cell text as read.
                                medicalAppointmentDto.WorkType = worktype.DictCode.ToString();
                                medicalAppointmentDto.WorkTypeName = row["工种"].ToString();
                                //症状
                                medicalAppointmentDto.Symptom = row["症状"].ToString();

                                //标识
                                medicalAppointmentDto.Mark = "0";
                            }

                            //添加到数据库列表
                            medicalAppointmentDtos.Add(medicalAppointmentDto);
                        }
                    }

                    // Reached only when the row loop finished without returning, so a successful
                    // import adds its rows to both lists in file order; importing another file
                    // appends to the earlier rows instead of replacing them.
                    foreach (var v in medicalAppointmentDtos)
                    {
                        //循环写入到list
                        MedicalAppointmentCondtionList.Add(v);
                        SearchMedicalAppointmentCondtionList.Add(v);
                    }

                }
            }
            catch (Exception e)
            {
                // The log entry joins the exception text with the row counter, and the
                // notification reports a row number to the operator; no rows from this file are
                // added.
                _logUtil.Error(e+errorSort.ToString());
                NotificationExtensions.WarningNotificationWindow("提示", "导入失败，第" + (errorSort + 1) + "数据有问题");
            }
        }
        #endregion

        #region 清除
        public GalaSoft.MvvmLight.Command.RelayCommand CleanUpCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() =>
                {
                    return new RelayCommand(CleanUp);
                }).Value;
            }
        }
        private  void CleanUp()
        {
            // Replaces only the shown list; SearchMedicalAppointmentCondtionList still holds the
            // imported rows, so GetCondtionGroup or a filter brings them back.
            MedicalAppointmentCondtionList = new ObservableCollection<MedicalAppointmentDTO>();
        }
        #endregion

        #region 清除
        public GalaSoft.MvvmLight.Command.RelayCommand CleanUpSelectCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() =>
                {
                    return new RelayCommand(CleanUpSelect);
                }).Value;
            }
        }
        private void CleanUpSelect()
        {
            // Starts a new empty registered list; SaveCmd's display order numbering then restarts
            // at 1 and both print commands find no rows until more people are saved.
            MedicalAppointmentCondtionListY = new ObservableCollection<MedicalAppointmentDTO>();
        }
        #endregion

        #region 校验身份证
        /// <summary>
        /// Checks an 18-character number step by step and returns false at the first failing step:
        /// length, numeric form, the two-character prefix against the embedded code list, the
        /// weighted check character, and finally that the embedded yyyyMMdd part parses as a date.
        /// </summary>
        private static bool VerifyIDCardNo(string IDCardNo)
        {
            if (IDCardNo.Length != 18)
            {
                return false;
            }
            long birthNumber = 0;
            // The first 17 characters must parse as a long of at least 10^16, so the number cannot
            // start with 0; the whole number must also parse once x or X is replaced by 0, and
            // since the first 17 are already numeric only the last position can hold an x.
            if (!long.TryParse(IDCardNo.Remove(17), out birthNumber)
                || birthNumber < Math.Pow(10, 16)
                || !long.TryParse(IDCardNo.Replace('x', '0').Replace('X', '0'), out birthNumber)
                )
            {
                return false;
            }
            //省份代码
            string address = "11x22x35x44x53x12x23x36x45x54x13x31x37x46x61x14x32x41x50x62x15x33x42x51x63x21x34x43x52x64x65x71x81x82x91";
            // Remove(2) keeps the first two characters, which must occur somewhere in the list.
            if (address.IndexOf(IDCardNo.Remove(2)) == -1)
            {
                return false;
            }
            // Check-character lookup: each of the first 17 digits is multiplied by its weight from
            // wi, the products are summed, and the remainder mod 11 indexes verifyArray. For
            // example a sum of 134 leaves 134 mod 11 = 2, which selects "x", so the last character
            // must be x or X, as it is lowercased before the comparison.
            string verifyNumberList = "1,0,x,9,8,7,6,5,4,3,2";
            string[] verifyArray = verifyNumberList.Split(',');
            string[] wi = "7,9,10,5,8,4,2,1,6,3,7,9,10,5,8,4,2".Split(',');

            char[] ai = IDCardNo.Remove(17).ToCharArray();
            int sum = 0;
            for (int i = 0; i < 17; i++)
            {
                sum += int.Parse(wi[i]) * int.Parse(ai[i].ToString());
            }
            int otherNumber = -1;
            Math.DivRem(sum, 11, out otherNumber);

            if (verifyArray[otherNumber] != IDCardNo.Substring(17, 1).ToLower())
            {
                return false;
            }
            // Characters 6 to 13 become yyyy-MM-dd by inserting dashes at offset 6 and then at
            // offset 4, later offset first so the earlier insert does not shift it; the string
            // must then parse as a date.
            string iDCardBirth = IDCardNo.Substring(6, 8).Insert(6, "-").Insert(4, "-");
            DateTime d = new DateTime(2001, 01, 01);
            if (!DateTime.TryParse(iDCardBirth, out d))
            {
                return false;
            }
            return true;
        }
        #endregion

        #region 加载方法

        /// <summary>获取所有单位</summary>
        public async Task InitAsync()
        {
            // Loads everything the import and save paths depend on and resets the operator's
            // choices; it must finish before OpenWindowAsync, which searches CodeDictList and
            // reads GroupSavemodel.RegisterType2. The unit numbered 99999 is left out of the unit
            // list.
            GroupSavemodel = new GroupSaveModel();

            //单位
            UnitCodeList = (await _unitClientServices.GetAllUnitCodes()).Where(q => q.UnitNumber != "99999").ToList();
            //数据字典
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
            //表,涉危因素
            ObservableCollection<CodeDictTreeModel> dictTrees = treeSelects(CodeDictList.Where(q => q.ParentId == 0).ToList());
            //登记类型
            RegisterTypeDtos = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("DJLX").OrderBy(q => q.Sort));
            // The first register type and the first secrecy level by Sort become the defaults;
            // with no entries those fields stay as the new GroupSaveModel left them.
            if (RegisterTypeDtos.Count > 0)
            {
                GroupSavemodel.RegisterType2 = RegisterTypeDtos[0].DictCode;
            }
            //保密等级
            SecrecyLevelList = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("BMDJ").OrderBy(q => q.Sort));
            if (SecrecyLevelList.Count > 0)
            {
                GroupSavemodel.SecrecyLevel = SecrecyLevelList[0].DictCode;
            }
            // Picks the top-level tree named 危害因素; the result is null when the dictionary has no
            // such root, and SelectRiskFactorsCmd reads its Children.
            RiskFactorsList = dictTrees.Where(q => q.Name == "危害因素").FirstOrDefault();
            //体检日期
            GroupSavemodel.DatePhysicalExamination = DateTime.Now;

            //危害因素
            RiskFactorStrs = new List<CodeDictTreeModel>();
            // Both import lists start empty after each InitAsync, so rows imported earlier are
            // dropped.
            SearchMedicalAppointmentCondtionList = new ObservableCollection<MedicalAppointmentDTO>();
            MedicalAppointmentCondtionList = new ObservableCollection<MedicalAppointmentDTO>();
        }
        /// <summary>
        /// 治疗下树
        /// </summary>
        public ObservableCollection<CodeDictTreeModel> treeSelects(List<PECodeDictDTO> query)
        {
            // Builds a tree from the given entries by collecting, for each entry, the CodeDictList
            // rows whose ParentId equals its Id and recursing into them. Leaves get Children =
            // null rather than an empty collection, which SelectRiskFactorsCmd relies on to tell
            // leaves from branches. Every node scans the whole dictionary, so the cost grows with
            // dictionary size times node count.
            ObservableCollection<CodeDictTreeModel> trees = new ObservableCollection<CodeDictTreeModel>();

            for (int i = 0; i < query.Count; i++)
            {
                List<PECodeDictDTO> children = new List<PECodeDictDTO>();
                CodeDictTreeModel tree = new CodeDictTreeModel();
                children = CodeDictList.Where(q => q.ParentId == query[i].Id).ToList();
                tree.Id = query[i].Id;
                tree.Name = query[i].DictName;
                tree.DictCode = query[i].DictCode;
                tree.ParentId = query[i].ParentId;
                if (children.Count != 0)
                {
                    tree.Children = treeSelects(children);
                }
                else
                {
                    tree.Children = null;
                }
                trees.Add(tree);
            }
            return trees;
        }
        /// <summary>
        /// 获取所有单位
        /// </summary>
        /// <returns></returns>
        public async Task GetAllUnitGroup(string unitNumber)
        {
            //获取批次
            var unitRecordDto = await _unitRecordClientServices.GetUnitRecordCode(unitNumber);
            // The unit's current batch becomes GroupSavemodel.Batch; when none is returned a
            // warning is shown and Batch keeps whatever value it already had, and the group list
            // below is filtered by that value, which can leave it empty.
            if (unitRecordDto.UnitRecordNo != null)
            {
                GroupSavemodel.Batch = unitRecordDto.UnitRecordNo.ToString();
            }
            else
            {
                NotificationExtensions.WarningNotificationWindow("提示", "该单位未开启新的批次");
            }
            //获取单位分组
            var unitGroupDTOList= await _unitGroupClientServices.GetAllUnitGroup(unitNumber);
            // Only groups of the chosen batch are offered, which SaveCmd later relies on when it
            // reads UnitRecordNo.
            UnitGroupList = unitGroupDTOList.Where(q => q.UnitRecordNo == GroupSavemodel.Batch).ToList();
        }
        /// <summary>
        /// 获取科室
        /// </summary>
        /// <returns></returns>
        public async Task GetAllDepartment(string unitNumber)
        {
            // Remembers the unit number and loads that unit's department codes for the department
            // choice.
            UnitNumber = unitNumber;
            UnitDeptCodeList = await _unitDeptCodeClientServices.GetUnitDeptCode(unitNumber);
        }
        /// <summary>
        /// 获取所有单位
        /// </summary>
        /// <returns></returns>
        public async Task GetCondtionGroup()
        {
            // Shows every imported row again as a new collection, undoing any name or sex filter.
            MedicalAppointmentCondtionList = new ObservableCollection<MedicalAppointmentDTO>(SearchMedicalAppointmentCondtionList);
        }
        /// <summary>
        /// 获取性别
        /// </summary>
        /// <returns></returns>
        public async Task GetCondtionGroupSex(string sexNumber)
        {
            // sexNumber is converted with ToDecimal and compared to Sex, so "1" and "2" match the
            // values the import assigns.
            MedicalAppointmentCondtionList = new ObservableCollection<MedicalAppointmentDTO>(SearchMedicalAppointmentCondtionList.Where(q => q.Sex == sexNumber.ToDecimal()));
        }
        /// <summary>
        /// 获取姓名
        /// </summary>
        /// <returns></returns>
        public async Task GetSearchName(string name)
        {
            // Exact, case-sensitive match on the whole name against the full imported set; partial
            // names find nothing.
            MedicalAppointmentCondtionList = new ObservableCollection<MedicalAppointmentDTO>(SearchMedicalAppointmentCondtionList.Where(q => q.Name == name));
        }
        /// <summary>
        /// 获取性别 姓名
        /// </summary>
        /// <returns></returns>
        public async Task GetSearchNameSex(string name,string sexNumber)
        {
            // Both conditions must hold, with the same exact-name and numeric-sex rules as the
            // single filters.
            MedicalAppointmentCondtionList = new ObservableCollection<MedicalAppointmentDTO>(SearchMedicalAppointmentCondtionList.Where(q => q.Name == name && q.Sex == sexNumber.ToDecimal()));
        }
        /// <summary>
        ///删除导入数据
        /// </summary>
        public async Task<JsonDataResult> DelItem(string unitNumber)
        {
            // Passes the unit number to the appointment service's Delete and returns its result
            // unchanged; no local list is touched.
            return await _medicalAppointmentClientServices.Delete(unitNumber);
        }




        /// <summary>
        /// 打印导检单
        /// </summary>
        /// <returns></returns>
        public GalaSoft.MvvmLight.Command.RelayCommand<string> PrintGuidanceSheetCmd
        {
            get
            {
                return new Lazy<RelayCommand<string>>(() =>
                {
                    return new RelayCommand<string>(PrintGuidanceSheet);
                }).Value;
            }
        }

        /// <summary>
        /// 打印导检单
        /// </summary>
        /// <returns></returns>
        private async void PrintGuidanceSheet(string s)
        {
            // Prints one guidance sheet per ticked registered person, in list order. For each, a
            // report is built from LoginUserInstanceModel.DefaultGuidanceSheet with the parameter
            // tjbh set to the PE code as replaced text, printed to the printer named by the
            // Printer app setting, and then the stored registration is reloaded and saved with
            // GuideSheetPrintFlag "1". The report manager is recreated and reports downloaded
            // again for every person.
            ObservableCollection<MedicalAppointmentDTO> medicalAppointmentDtos = new ObservableCollection<MedicalAppointmentDTO>(MedicalAppointmentCondtionListY.Where(q => q.IsCheckBox).ToList());

            foreach (var v in medicalAppointmentDtos)
            {
                NE.Common.RMI.RMIManager.ProxyMode = "DllMode";
                ReportManager reportManager = new ReportManager();
                reportManager.DownloadAllReport();
                reportManager.DeployMode = EnumReportDeployMode.Additional;
                List<ReportSqlParameter> reportSqlParameters = new List<ReportSqlParameter>();
                reportSqlParameters.Add(new ReportSqlParameter() { Name = "tjbh", ReplaceString = true, Value = v.PECode });
                PreparedReport preparedReport = reportManager.BuildPreparedReport(LoginUserInstanceModel.DefaultGuidanceSheet, v.PECode, reportSqlParameters);
                string name = System.Configuration.ConfigurationManager.AppSettings["Printer"];
                preparedReport.Print(name);

                #region 打印连续+修改
                RegisterInfoDTO registerInfoRecordDto = await _patientRegisterClientServices.GetRegisterInfoRecordDto(v.PECode);
                registerInfoRecordDto.MedicalRegisterDto.GuideSheetPrintFlag = "1";
                await _patientRegisterClientServices.UpdatePatientRegister(registerInfoRecordDto.MedicalRegisterDto);
                #endregion
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand PrintBarCodeCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() =>
                {
                    return new RelayCommand(PrintBarCode);
                }).Value;
            }
        }
        /// <summary>
        /// Static, so one barcode process is shared by every instance of this view model, and a
        /// print from any instance waits for the run started by another.
        /// </summary>
        static Process process;
        /// <summary>
        /// 打印条码
        /// </summary>
        /// <returns></returns>
        private async void PrintBarCode()
        {
            //查兑勾中的检查信息
            ObservableCollection<MedicalAppointmentDTO> registerInfoRecordDtos = new ObservableCollection<MedicalAppointmentDTO>(MedicalAppointmentCondtionListY.Where(q => q.IsCheckBox).ToList());
            // Requires at least one ticked registered person. The barcode tool gets arguments
            // "Bar;TJ;" followed by the PE code, user name and user code, each ending in ";". The
            // first launch starts it directly; later ones wait until the previous run exits and
            // restart the same Process with new arguments, and a 4.5-second pause follows each
            // person.
            if (registerInfoRecordDtos.Count() == 0)
            {
                NotificationExtensions.WarningNotificationWindow("提示", "请选择需要打印条码的人员");
                return;
            }
            foreach (var v in registerInfoRecordDtos)
            {
                if (process == null)
                {
                    process = new Process();
                    process.StartInfo.FileName = @"C:\Program Files\LisClient\AutoUpdate.exe";
                    process.StartInfo.Arguments = "Bar;TJ;" + v.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";
                    process.Start();
                }
                else
                {
                    // WaitForExit blocks, so it runs on a pool thread through Task.Run, keeping
                    // the UI thread free while the previous barcode run finishes.
                    await Task.Run(() => process.WaitForExit());
                    if (process.HasExited)
                    {
                        process.StartInfo.CreateNoWindow = true;
                        process.StartInfo.Arguments = "Bar;TJ;" + v.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";
                        process.Start();
                    }
                }
                process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                await Task.Delay(4500);
            }
        }

        #endregion



        #region 参数


        private RelayCommand<System.Windows.Controls.CheckBox> _allSelectCmd;
        /// <summary>
        /// 全选
        /// </summary>
        public RelayCommand<System.Windows.Controls.CheckBox> AllSelectCmd
        {
            get
            {
                // Copies the shown list, sets IsCheckBox on every entry from the header check box
                // and assigns the copy back; the assignment raises PropertyChanged so bound views
                // reread every row. The entries are the same objects held by the search list, so
                // the ticks survive filtering. IsChecked.Value is read directly, so the header box
                // is expected to be two-state.
                return _allSelectCmd ?? (_allSelectCmd
                    = new RelayCommand<System.Windows.Controls.CheckBox>(
                        async (checkBox) =>
                        {
                            ObservableCollection<MedicalAppointmentDTO> medicalAppointmentDTOs = new ObservableCollection<MedicalAppointmentDTO>(MedicalAppointmentCondtionList);
                            foreach (var header in medicalAppointmentDTOs)
                            {
                                header.IsCheckBox = checkBox.IsChecked.Value;
                            }
                            MedicalAppointmentCondtionList = medicalAppointmentDTOs;
                        }
                        ));
            }
        }

        private RelayCommand<System.Windows.Controls.CheckBox> _allPrintCmd;
        /// <summary>
        /// 全选
        /// </summary>
        public RelayCommand<System.Windows.Controls.CheckBox> AllPrintCmd
        {
            get
            {
                // Same as AllSelectCmd but for the registered list that both print commands read.
                return _allPrintCmd ?? (_allPrintCmd
                    = new RelayCommand<System.Windows.Controls.CheckBox>(
                        async (checkBox) =>
                        {
                            ObservableCollection<MedicalAppointmentDTO> medicalAppointmentDTOs = new ObservableCollection<MedicalAppointmentDTO>(MedicalAppointmentCondtionListY);
                            foreach (var header in medicalAppointmentDTOs)
                            {
                                header.IsCheckBox = checkBox.IsChecked.Value;
                            }
                            MedicalAppointmentCondtionListY = medicalAppointmentDTOs;
                        }
                        ));
            }
        }
        private RelayCommand<CodeDictTreeModel> _selectRiskFactorsCmd;
        public RelayCommand<CodeDictTreeModel> SelectRiskFactorsCmd
        {
            get
            {
                return _selectRiskFactorsCmd ?? (_selectRiskFactorsCmd
                    = new RelayCommand<CodeDictTreeModel>(
                        async (CodeDictTreeModel header) =>
                        {
                            // Rebuilds the ticked risk factors from the tree on each call and does
                            // not use the node passed in. Only two levels are inspected: a child
                            // with children contributes its ticked children, a leaf child
                            // contributes itself when ticked, and a ticked parent that has
                            // children is not itself added. RiskFactorsText lists each name
                            // followed by a comma, such as "A,B,".
                            RiskFactorsText = "";
                            RiskFactorStrs = new List<CodeDictTreeModel>();

                            //加载涉危因素
                            foreach (var v in RiskFactorsList.Children)
                            {
                                if (v.Children != null)
                                {
                                    RiskFactorStrs.AddRange(v.Children.Where(q => q.IsChecked).ToList());
                                }
                                else if (v.IsChecked)
                                {
                                    RiskFactorStrs.Add(v);
                                }
                            }
                            if (RiskFactorStrs.Count > 0)
                            {
                                foreach (var v in RiskFactorStrs)
                                {
                                    RiskFactorsText += v.Name + ",";
                                }
                            }
                        }

                        ));
            }
        }


        #region 分组详情
        private RelayCommand<UnitGroupDTO> _getAllUnitGroupDetailsCmd;
        /// <summary>
        /// 获取所有套餐信息
        /// </summary>
        public RelayCommand<UnitGroupDTO> GetAllUnitGroupDetailsCmd
        {
            get
            {
                return _getAllUnitGroupDetailsCmd ?? (_getAllUnitGroupDetailsCmd
                    = new RelayCommand<UnitGroupDTO>(
                        async (UnitGroupDTO header) =>
                        {
                            // A null group, such as a cleared selection, does nothing; otherwise
                            // the load starts without being awaited.
                            if (header == null)
                            {
                                return;
                            }
                            GetAllUnitGroupDetails(header.GroupNumber);
                        }
                        ));
            }
        }
        /// <summary>
        /// Rebuilds the selection and the payload's summary and record-detail lists from the
        /// group's items. Each item whose trimmed PEItems matches a combination in CombinationList
        /// is marked "分组" and gets one summary row, one combination-level record detail and one
        /// record detail per known project; project numbers already present are skipped, so a
        /// project shared by two combinations appears once, under the first. Unknown items are
        /// skipped. SaveCmd stamps each person's PE code onto these rows, so this must run before
        /// saving.
        /// </summary>
        public async Task GetAllUnitGroupDetails(string groupNumber)
        {
            //初始化数值
            IsDeactivate = false;
            // The combination catalogue is fetched only when the list is null or empty and then
            // reused; the project list and the combination-to-project relations are fetched again
            // on every call.
            if (CombinationList == null || CombinationList == new ObservableCollection<PEItemCodeDTO>() || CombinationList.Count == 0)
            {
                CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
            }
            //项目列表
            ProjectCodeDtos = _medicalPlanClientServices.GetAllProjectCodeDtoList();
            //组合关系
            CombinationDetails = _combinationDetailedClientServices.GetAllCombinationDetails();
            SelectedItems = new ObservableCollection<PEItemCodeDTO>();
            SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();

            // Clears the plan type and restarts both lists, so rows from a previously chosen group
            // do not carry over into the next save.
            RegisterInfoRecordDto.MedicalPlanTypeDto = null;
            RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
            RegisterInfoRecordDto.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();

            var unitGroupDetails = await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(groupNumber);
            foreach (var unitGroupDetail in unitGroupDetails)
            {
                //去掉前后空格
                string codes = unitGroupDetail.PEItems.Trim();
                // Guards against the same combination being listed twice in the group details.
                if (SelectedItemsKeep.Where(q => q.ItemNumber == codes).ToList().Count == 0)
                {
                    //勾选定制项目header.ItemNumber
                    var ProjectCode = CombinationList.FirstOrDefault(q => q.ItemNumber == codes);
                    if (ProjectCode != null)
                    {
                        // ProjectType is set on the catalogue object itself, so the same instance
                        // inside CombinationList also shows "分组".
                        ProjectCode.ProjectType = "分组";
                        //已选中的列表
                        SelectedItems.Add(ProjectCode);
                        SelectedItemsKeep.Add(ProjectCode);
                    }
                    else
                    {
                        continue;
                    }

                    //体检小结
                    MedicalSummaryDTO medicalSummary = new MedicalSummaryDTO()
                    {
                        PECode = null,
                        SettlementMark = "0",
                        PictureStatus = PictureStatusEnum.NotChecked.EnumValueToString(),
                        CombinationNumber = ProjectCode.ItemNumber,
                        DepartmentCode = ProjectCode.DepartmentCode
                    };
                    // At most one summary row per combination number.
                    if (RegisterInfoRecordDto.MedicalSummaryDtos.FirstOrDefault(q => q.CombinationNumber == medicalSummary.CombinationNumber) == null)
                    {
                        RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);
                    }

                    //组合对象
                    MedicalRecordDetailDTO medicalRecordDetailParentDto = new MedicalRecordDetailDTO()
                    {
                        PECode = null,
                        ProjectNumber = ProjectCode.ItemNumber,
                        CombinationCode = ProjectCode.ItemNumber,
                        EntryName = ProjectCode.EntryName,
                        //里面取值
                        DepartmentCode = ProjectCode.DepartmentCode,
                        Result = ProjectCode.DefaultResults,
                        IsCombination = "1"
                    };
                    // The combination itself is stored as a record detail with IsCombination "1",
                    // using the combination number as its ProjectNumber.
                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                    {
                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                    }
                    //取出组合详情中的项目编码
                    foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == ProjectCode.ItemNumber).ToList())
                    {
                        //获取项目列表中的对应项目
                        var projectCode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                        // Record details are created only for projects found in the project list;
                        // each copies unit, display order, default result and department from the
                        // project and records the owning combination number as CombinationCode.
                        if (projectCode != null)
                        {
                            //所选项目加入medicalRecordDetails
                            if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                            {

                                MedicalRecordDetailDTO medicalRecordDetailDto = new MedicalRecordDetailDTO()
                                {
                                    PECode = null,
                                    ProjectNumber = combinationDetail.ProjectNumber,
                                    CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                    EntryName = projectCode.EntryName,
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

            // Carries over items chosen by hand before the group changed: those already in the
            // group are marked "分组", unticked in a copy of CombinationList and removed from
            // SelectedProjectCodes; the rest are marked "自选" and added to the selection and to
            // MedicalPlanProjectCodeDtos with the same summary and record-detail rows as group
            // items. The loop walks a copy because it removes from the original.
            if (RegisterInfoRecordDto.SelectedProjectCodes != null)
            {
                var selectedProjectCodesKeep = new List<PEItemCodeDTO>(RegisterInfoRecordDto.SelectedProjectCodes);
                foreach (var SelectedProjectCode in selectedProjectCodesKeep)
                {
                    if (SelectedItemsKeep.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber) != null)
                    {
                        SelectedProjectCode.ProjectType = "分组";
                        ObservableCollection<PEItemCodeDTO> combin = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                        combin.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber).IsChecked = false;
                        CombinationList = combin;
                        RegisterInfoRecordDto.SelectedProjectCodes.Remove(SelectedProjectCode);


                    }
                    else
                    {
                        //项目已加入到查询框,取消选中和加入自选列表
                        SelectedProjectCode.ProjectType = "自选";

                        SelectedItems.Add(SelectedProjectCode);
                        SelectedItemsKeep.Add(SelectedProjectCode);
                        RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(SelectedProjectCode);

                        //体检小结
                        MedicalSummaryDTO medicalSummary = new MedicalSummaryDTO()
                        {
                            PECode = null,
                            SettlementMark = "0",
                            PictureStatus = PictureStatusEnum.NotChecked.EnumValueToString(),
                            CombinationNumber = SelectedProjectCode.ItemNumber,
                            DepartmentCode = SelectedProjectCode.DepartmentCode
                        };
                        if (RegisterInfoRecordDto.MedicalSummaryDtos.FirstOrDefault(q => q.CombinationNumber == medicalSummary.CombinationNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);
                        }

                        //组合对象
                        MedicalRecordDetailDTO medicalRecordDetailParentDto = new MedicalRecordDetailDTO()
                        {
                            PECode = null,
                            ProjectNumber = SelectedProjectCode.ItemNumber,
                            CombinationCode = SelectedProjectCode.ItemNumber,
                            EntryName = SelectedProjectCode.EntryName,
                            //里面取值
                            DepartmentCode = SelectedProjectCode.DepartmentCode,
                            Result = SelectedProjectCode.DefaultResults,
                            IsCombination = "1"
                        };
                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                        }
                        //取出组合详情中的项目编码
                        foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == SelectedProjectCode.ItemNumber).ToList())
                        {
                            //获取项目列表中的对应项目
                            var projectCode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                            if (projectCode != null)
                            {
                                //所选项目加入medicalRecordDetails
                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                                {

                                    MedicalRecordDetailDTO medicalRecordDetailDto = new MedicalRecordDetailDTO()
                                    {
                                        PECode = null,
                                        ProjectNumber = combinationDetail.ProjectNumber,
                                        CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                        EntryName = projectCode.EntryName,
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
            // Any selected item with Sign "1" blocks saving: a message box is shown and
            // IsDeactivate is set, which SaveCmd checks before doing anything else.
            if (SelectedItems.FirstOrDefault(q => q.Sign == "1") != null)
            {
                System.Windows.Forms.MessageBox.Show("分组中有无效项目,无法使用,请去维护", "对话框标题",
                                         MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                IsDeactivate = true;
            }
        }
        #endregion

        #region 保存
        private RelayCommand _saveCmd;
        /// <summary>
        /// 保存
        /// </summary>
        public RelayCommand SaveCmd
        {
            get
            {
                // Registers every ticked person under the chosen unit group, one at a time: it
                // builds the group's charge lines, filters and deduplicates the people, checks the
                // operator's choices, then for each person fills and saves RegisterInfoRecordDto,
                // sends the HIS order when applicable and moves the person to the registered list.
                // A person whose save reports failure stays in the shown list and the run
                // continues; an exception stops the rest of the run.
                return _saveCmd ?? (_saveCmd
                    = new RelayCommand(
                        async () =>
                        {

                            // A group flagged by GetAllUnitGroupDetails stops the save before
                            // anything is fetched.
                            if (IsDeactivate)
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "选择的分组有无效项目，已停用,导入失败");
                                return;
                            }

                            ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                            // GroupSavemodel.GroupName is passed where the group details service
                            // takes a group number, and the same value later becomes each person's
                            // GroupNumber, so it holds the group's number.
                            var unitGroupDetailList = await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(GroupSavemodel.GroupName);
                            var departmentCodeList = await _departmentCodeClientServices.GetAllDepartmentCode();
                            foreach (var unitGroupDetail in unitGroupDetailList)
                            {
                                //执行科室代码赋值
                                ChargeDetailedDTO ChargeDetailedDto = new ChargeDetailedDTO();
                                // Drops HIS contrast rows without a project number so the Trim
                                // below always has a value; the filtered list replaces HISContrast
                                // and is also sent in each order.
                                HISContrast = HISContrast.Where(q => q.ProjectNumber != null).ToList();
                                var hisContrast =
                                    HISContrast.FirstOrDefault(q =>
                                        q.ProjectNumber.Trim() == unitGroupDetail.PEItems.Trim());

                                var deptCode =
                                    departmentCodeList.FirstOrDefault(q =>
                                        q.DeptCode.Trim() == unitGroupDetail.DepartmentNumber.Trim());
                                // HIS charge code, executing department, department type and
                                // Status 1 are set only when the item's department exists in the
                                // department list, and the HIS codes additionally need a matching
                                // contrast row. Item code, name and department are copied in every
                                // case.
                                if (deptCode != null)
                                {
                                    if (hisContrast != null)
                                    {
                                        ChargeDetailedDto.HisChargeItemCode = hisContrast.ChargeItemCode;
                                        ChargeDetailedDto.execDeptCode = hisContrast.ExecDeptCode;

                                    }

                                    ChargeDetailedDto.DeptType = deptCode.DeptType;
                                    ChargeDetailedDto.Status = 1;
                                }

                                ChargeDetailedDto.ItemCode = unitGroupDetail.PEItems;
                                ChargeDetailedDto.ItemName = unitGroupDetail.EntryName;
                                ChargeDetailedDto.DeptCode = unitGroupDetail.DepartmentNumber;
                                // Prices come from the item's catalogue combination: YSJE holds
                                // UnitPrice as text and AmountActuallyReceived the same price, or
                                // keeps its prior value when the item is not in CombinationList.
                                ChargeDetailedDto.YSJE = CombinationList
                                    .FirstOrDefault(q => q.ItemNumber.Trim() == unitGroupDetail.PEItems.Trim())?.UnitPrice
                                    .ToString();
                                ChargeDetailedDto.AmountActuallyReceived = CombinationList
                                    .FirstOrDefault(q => q.ItemNumber.Trim() == unitGroupDetail.PEItems.Trim())
                                    ?.UnitPrice ?? ChargeDetailedDto.AmountActuallyReceived;
                                ChargeDetailedDto.AmountActuallyReceived = CombinationList
                                    .FirstOrDefault(q => q.ItemNumber.Trim() == unitGroupDetail.PEItems.Trim())
                                    ?.UnitPrice ?? ChargeDetailedDto.AmountActuallyReceived;
                                ChargeDetailedDtos.Add(ChargeDetailedDto);
                            }
                            //封闭性检查数据
                            CheckSaveList = new ObservableCollection<MedicalAppointmentDTO>(
                                MedicalAppointmentCondtionList.Where(q => q.IsCheckBox)
                                    .ToList());
                            //去掉睡眠类型人员重复温

                            CheckSaveList = new ObservableCollection<MedicalAppointmentDTO>(CheckSaveList
                                .GroupBy(q => q.IdCardNo)
                                .Select(s => s.OrderByDescending(x => x.ID)
                                    .FirstOrDefault()).ToList());
                            // CheckSaveList now holds the ticked rows with one row per IdCardNo:
                            // within each number the row with the highest ID is kept, and on a tie
                            // the first in list order, since OrderByDescending is stable. For
                            // example two ticked rows with IDs 3 and 7 sharing a number keep only
                            // 7. The checks below run in order and stop at the first failure: no
                            // groups, unit without a batch, no unit, no group, nobody ticked.
                            if (UnitGroupList.Count == 0)
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "选择的单位没有分组,导入失败");
                            }
                            else if (GroupSavemodel.PhysicalExaminationUnit != null && UnitGroupList.Where(q => q.UnitNumber == GroupSavemodel.PhysicalExaminationUnit).FirstOrDefault()?.UnitRecordNo == null)
                            {
                                // A unit counts as having no open batch when its first group in
                                // UnitGroupList carries no UnitRecordNo, or when no group of that
                                // unit is listed at all.
                                NotificationExtensions.WarningNotificationWindow("提示", "选择的单位未开启批次,导入失败");
                            }
                            else if (GroupSavemodel.PhysicalExaminationUnit == null)
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "请选择单位,导入失败");
                            }
                            else if (GroupSavemodel.GroupName == null)
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "请选择分组,导入失败");
                            }
                            else if (CheckSaveList.Count == 0)
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "请选择需要导入的人,导入失败");
                            }
                            else
                            {
                                try
                                {
                                    if (CheckSaveList.Count > 0)
                                    {
                                        // Opens the progress window on its own UI thread without
                                        // awaiting it, then shows the initial caption with total 0
                                        // and completed 1.
                                        RunNewWindowAsync<ProgressBarView>();
                                        title = "初始化中:";
                                        total = 0;
                                        completed = 1;
                                        await ShowProgressBarView();
                                    }
                                    // i is the 1-based position of the current person; completed
                                    // is i - 1 while that person is in progress and i once the
                                    // person's values are set.
                                    var i = 1;

                                    _logUtil.Info(CheckSaveList.Count.ToString());
                                    foreach (var CheckSave in CheckSaveList)
                                    {

                                        //记录当前正在处理的姓名
                                        _logUtil.Info("导入开始，导入人员名字："+CheckSave.Name+"导入人员身份证："+CheckSave.IdCardNo);
                                        title = CheckSave.Name + " ,导入中!";
                                        total = CheckSaveList.Count;
                                        completed = i - 1;
                                        await ShowProgressBarView();

                                        //一个人的检查项目
                                        ObservableCollection<MedicalAppointmentDTO> MedicalAppointmentCondtionListOne = new ObservableCollection<MedicalAppointmentDTO>();
                                        //生成编码
                                        CheckSave.PECode = _patientRegisterClientServices.GeneratePECode();
                                        //添加序号
                                        if (MedicalAppointmentCondtionListY.Count > 0)
                                        {
                                            // Display order continues from the registered list:
                                            // with a maximum of 5 there the person gets 6, and
                                            // because each success is appended to that list the
                                            // next person gets 7.
                                            CheckSave.DisplayOrder = MedicalAppointmentCondtionListY.Max(q => q.DisplayOrder) + 1;
                                        }
                                        else
                                        {
                                            CheckSave.DisplayOrder = 1;
                                        }

                                        CheckSave.UnitNumber = GroupSavemodel.PhysicalExaminationUnit;
                                        // The batch comes from the first group of the chosen unit;
                                        // the earlier check already rejected a unit whose first
                                        // group has no UnitRecordNo.
                                        CheckSave.UnitRecordNo = UnitGroupList.Where(q => q.UnitNumber == GroupSavemodel.PhysicalExaminationUnit).FirstOrDefault().UnitRecordNo;

                                        //部门名称赋值
                                        if (string.IsNullOrEmpty(CheckSave.Department))
                                        {
                                            // A blank department name or code from the spreadsheet
                                            // falls back to the department chosen on screen.
                                            CheckSave.Department = GroupSavemodel.Department;
                                        }

                                        //部门赋值
                                        if (string.IsNullOrEmpty(CheckSave.DepartmentCode))
                                        {
                                            CheckSave.DepartmentCode = GroupSavemodel.DepartmentCode;
                                        }
                                        // The chosen exam date serves as both inspection and
                                        // appointment date for every person in the run.
                                        CheckSave.InspectionDate = GroupSavemodel.DatePhysicalExamination; //体检日期
                                        CheckSave.AppointmentDate = GroupSavemodel.DatePhysicalExamination;
                                        CheckSave.GroupNumber = GroupSavemodel.GroupName;
                                        CheckSave.MedicalRegisterDto.SecrecyLevel = GroupSavemodel.SecrecyLevel;
                                        CheckSave.MedicalRegisterDto.Registrant = LoginUserInstanceModel.UserId;
                                        CheckSave.MedicalRegisterDto.RegisterDate = DateTime.Now;
                                        CheckSave.MedicalRegisterDto.RegisterType = RegisterTypeEnum.SportsRegister.EnumToInt();

                                        // General registrations take the chosen register type and
                                        // its dictionary name; occupational ones always use code
                                        // "2" with the name 职业病.
                                        if (!IsOccupationalDiseases)
                                        {
                                            //检查类型
                                            CheckSave.MedicalRegisterDto.CheckType = CheckTypeEnum.PE.EnumValueToString();
                                            //登记类型
                                            CheckSave.MedicalRegisterDto.RegisterType2 = GroupSavemodel.RegisterType2;
                                            CheckSave.MedicalRegisterDto.RegisterType2Name = RegisterTypeDtos.FirstOrDefault(q => q.DictCode == GroupSavemodel.RegisterType2)?.DictName;
                                        }
                                        else
                                        {
                                            //检查类型
                                            CheckSave.MedicalRegisterDto.CheckType = CheckTypeEnum.OD.EnumValueToString();
                                            //登记类型
                                            CheckSave.MedicalRegisterDto.RegisterType2 = "2";
                                            CheckSave.MedicalRegisterDto.RegisterType2Name = "职业病";
                                        }


                                        //危害因素
                                        if (RiskFactorStrs.Count > 0)
                                        {
                                            // Each ticked risk factor's code is appended with a
                                            // comma to this person's register risk factors; that
                                            // text is later appended to the register DTO built
                                            // below.
                                            foreach (var v in RiskFactorStrs)
                                            {
                                                CheckSave.MedicalRegisterDto.RiskFactors += v.DictCode;
                                                CheckSave.MedicalRegisterDto.RiskFactors += ",";
                                            }
                                        }
                                        
                                        //开始导入
                                        MedicalAppointmentCondtionListOne.Add(CheckSave);

                                        //不存在档案
                                        MedicalArchiveDTO medicalArchiveDto = new MedicalArchiveDTO();

                                        // The completion caption is prepared now but pushed to the
                                        // window only after a successful save, through the
                                        // ShowProgressBarView call near the end of the loop.
                                        title = CheckSave.Name + " ,导入完成!";
                                        total = CheckSaveList.Count;
                                        completed = i;

                                        // Without an ID number the archive stays a new empty
                                        // MedicalArchiveDTO, whose null Name leads to a new
                                        // archive below.
                                        if (!string.IsNullOrEmpty(CheckSave.IdCardNo))
                                        {
                                            medicalArchiveDto = await _medicalArchiveClientServices
                                                .GetMedicalArchiveByIdCardNo(CheckSave.IdCardNo);
                                        }

                                        if (IsOccupationalDiseases)
                                        {
                                            // A null archive name means no stored archive, so one
                                            // is built from the row; otherwise the stored archive
                                            // is overwritten with the row's name, phones, sex,
                                            // address, birthday, certificate type, occupation and
                                            // marital status.
                                            if (medicalArchiveDto.Name == null)
                                            {
                                                RegisterInfoRecordDto.MedicalArchiveDto = new MedicalArchiveDTO()
                                                {
                                                    Name = CheckSave.Name,
                                                    IdCardNo = CheckSave.IdCardNo,
                                                    Sex = CheckSave.Sex,
                                                    Address = CheckSave.Address,
                                                    CertificatesType = CheckSave.CertificatesType,
                                                    PhoneNumber = CheckSave.PhoneNumber,
                                                    ContactNumber = CheckSave.ContactNumber,
                                                    CertificatesNo = CheckSave.IdCardNo,
                                                    Birthday = CheckSave.Birthday,
                                                    MaritalStatus = CheckSave.MaritalStatus.ToString(),
                                                };
                                            }
                                            else
                                            {
                                                RegisterInfoRecordDto.MedicalArchiveDto = medicalArchiveDto;
                                                //把前台界面的值存到病人身上

                                                RegisterInfoRecordDto.MedicalArchiveDto.PhoneNumber =
                                                    CheckSave.PhoneNumber;
                                                RegisterInfoRecordDto.MedicalArchiveDto.Name = CheckSave.Name; //(界面已输入)
                                                RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber =
                                                    CheckSave.ContactNumber; //(界面已输入 )
                                                RegisterInfoRecordDto.MedicalArchiveDto.Sex = CheckSave.Sex; //性别-DictCode
                                                RegisterInfoRecordDto.MedicalArchiveDto.Address = CheckSave.Address;
                                                RegisterInfoRecordDto.MedicalArchiveDto.Birthday = CheckSave.Birthday;
                                                RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType = CheckSave.CertificatesType; //证件类型
                                                RegisterInfoRecordDto.MedicalArchiveDto.Occupation = CheckSave.Occupation;
                                                RegisterInfoRecordDto.MedicalArchiveDto.OccupationalSubclass = CheckSave.OccupationalSubclass;
                                                RegisterInfoRecordDto.MedicalArchiveDto.MaritalStatus = CheckSave.MaritalStatus.ToString();
                                            }

                                            // A new register DTO per person, carrying the
                                            // occupational fields from the spreadsheet: risk
                                            // factors and their names, exam type, job number, work
                                            // type and both work-year texts.
                                            RegisterInfoRecordDto.MedicalRegisterDto = new MedicalRegisterDTO()
                                            {
                                                PECode = CheckSave.PECode,
                                                RegisterDate = DateTime.Now,
                                                Registrant = LoginUserInstanceModel.UserCode,
                                                PECategory = "1",
                                                Age = CheckSave.Age,
                                                PEDate = CheckSave.InspectionDate,
                                                Department = CheckSave.Department,
                                                DepartmentCode = CheckSave.DepartmentCode,
                                                GroupNumber = GroupSavemodel.GroupName,
                                                UnitNumber = GroupSavemodel.PhysicalExaminationUnit,
                                                RiskFactors = CheckSave.RiskFactors,
                                                RiskFactorsName = CheckSave.RiskFactorsName,
                                                JobState = CheckSave.JobState,
                                                JobStateName = CheckSave.JobStateName,
                                                JobNumber = CheckSave.DepartmentJobNumber,
                                                WorkType = CheckSave.WorkType,
                                                WorkTypeName = CheckSave.WorkTypeName,
                                                WorkingYears = CheckSave.WorkingYears,
                                                DamageWorkYears = CheckSave.DamageWorkYears,
                                                RegisterType = RegisterTypeEnum.SportsRegister.EnumToInt(),
                                                RegisterType2 = CheckSave.MedicalRegisterDto.RegisterType2,
                                                SecrecyLevel = CheckSave.MedicalRegisterDto.SecrecyLevel,
                                                RegisterType2Name =
                                                    RegisterTypeDtos.FirstOrDefault(q => q.DictCode ==
                                                                                         CheckSave.MedicalRegisterDto
                                                                                             .RegisterType2)?.DictName,

                                                CheckType = CheckSave.MedicalRegisterDto.CheckType
                                            };
                                            // Occupational extras are set on the payload itself
                                            // rather than on the register DTO.
                                            RegisterInfoRecordDto.Workshop = CheckSave.Workshop;
                                            RegisterInfoRecordDto.ProtectiveMeasures = CheckSave.ProtectiveMeasures;
                                            RegisterInfoRecordDto.Symptom = CheckSave.Symptom;
                                            RegisterInfoRecordDto.IncomingTime = (DateTime?)CheckSave.IncomingTime;
                                            RegisterInfoRecordDto.RiskFactorsName = CheckSave.RiskFactorsName;
                                            RegisterInfoRecordDto.MedicalArchiveDto.MaritalStatus = CheckSave.MaritalStatus.ToString();
                                        }
                                        else
                                        {
                                            if (medicalArchiveDto.Name == null)
                                            {
                                                RegisterInfoRecordDto.MedicalArchiveDto = new MedicalArchiveDTO()
                                                {
                                                    Name = CheckSave.Name.Trim(),
                                                    IdCardNo = CheckSave.IdCardNo,
                                                    Sex = CheckSave.Sex,
                                                    Address = CheckSave.Address,
                                                    CertificatesType = CheckSave.CertificatesType,
                                                    Occupation = CheckSave.Occupation,
                                                    OccupationalSubclass = CheckSave.OccupationalSubclass,
                                                    PhoneNumber = CheckSave.PhoneNumber,
                                                    ContactNumber = CheckSave.ContactNumber,
                                                    CertificatesNo = CheckSave.IdCardNo,
                                                    Birthday = CheckSave.Birthday
                                                };
                                            }
                                            else
                                            {
                                                RegisterInfoRecordDto.MedicalArchiveDto = medicalArchiveDto;
                                                //把前台界面的值存到病人身上

                                                RegisterInfoRecordDto.MedicalArchiveDto.PhoneNumber =
                                                    CheckSave.PhoneNumber;
                                                RegisterInfoRecordDto.MedicalArchiveDto.Name = CheckSave.Name; //(界面已输入)
                                                RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber =
                                                    CheckSave.ContactNumber; //(界面已输入 )
                                                RegisterInfoRecordDto.MedicalArchiveDto.Birthday = CheckSave.Birthday;
                                                RegisterInfoRecordDto.MedicalArchiveDto.Sex = CheckSave.Sex; //性别-DictCode
                                                RegisterInfoRecordDto.MedicalArchiveDto.Address = CheckSave.Address;
                                                RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType = CheckSave.CertificatesType; //证件类型
                                                RegisterInfoRecordDto.MedicalArchiveDto.Occupation = CheckSave.Occupation;
                                                RegisterInfoRecordDto.MedicalArchiveDto.OccupationalSubclass = CheckSave.OccupationalSubclass;
                                            }

                                            // General register DTO, built without any of the
                                            // occupational fields.
                                            RegisterInfoRecordDto.MedicalRegisterDto = new MedicalRegisterDTO()
                                            {
                                                PECode = CheckSave.PECode,
                                                Age = CheckSave.Age,
                                                RegisterDate = DateTime.Now,
                                                Registrant = LoginUserInstanceModel.UserCode,
                                                PECategory = "1",
                                                PEDate = CheckSave.InspectionDate,
                                                Department = CheckSave.Department,
                                                DepartmentCode = CheckSave.DepartmentCode,
                                                GroupNumber = GroupSavemodel.GroupName,
                                                UnitNumber = GroupSavemodel.PhysicalExaminationUnit,
                                                RegisterType = RegisterTypeEnum.SportsRegister.EnumToInt(),
                                                RegisterType2 = CheckSave.MedicalRegisterDto.RegisterType2,
                                                SecrecyLevel = CheckSave.MedicalRegisterDto.SecrecyLevel,
                                                RegisterType2Name =
                                                    RegisterTypeDtos.FirstOrDefault(q => q.DictCode ==
                                                                                         CheckSave.MedicalRegisterDto
                                                                                             .RegisterType2)?.DictName,

                                                CheckType = CheckSave.MedicalRegisterDto.CheckType
                                            };
                                            // Cleared because RegisterInfoRecordDto is reused
                                            // across people and save runs, so an exposure time
                                            // left by an earlier occupational save would otherwise
                                            // be sent again.
                                            RegisterInfoRecordDto.IncomingTime = null;
                                            RegisterInfoRecordDto.MedicalArchiveDto.MaritalStatus = CheckSave.MaritalStatus.ToString();
                                        }
                                        if (RiskFactorStrs.Count > 0)
                                        {
                                            // Appends the ticked risk factors to what the
                                            // spreadsheet supplied: "a,b," from the row and "c,"
                                            // from the tree give "a,b,c,". In the general branch
                                            // the register starts without risk factors, so only
                                            // the ticked ones remain.
                                            RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors += CheckSave.MedicalRegisterDto.RiskFactors;
                                        }
                                        //登记的体检编码
                                        foreach (var v in RegisterInfoRecordDto.MedicalSummaryDtos)
                                        {
                                            // The summary and record-detail rows prepared by
                                            // GetAllUnitGroupDetails are the same objects for
                                            // every person; each pass overwrites their PE code
                                            // with the current person's just before saving.
                                            v.PECode = CheckSave.PECode;
                                        }

                                        foreach (var v in RegisterInfoRecordDto.MedicalRecordDetailDtos)
                                        {
                                            v.PECode = CheckSave.PECode;
                                        }

                                        _logUtil.Info("步骤1" + DateTime.Now);
                                        _logUtil.Info("步骤2" + DateTime.Now);
                                        _logUtil.Info("步骤2入参：" + RegisterInfoRecordDto.ToJson());
                                        //最后一步保存
                                        RegisterInfoRecordDto.SelectedItems = new List<PEItemCodeDTO>();
                                        // SelectedItems is emptied just before sending; the
                                        // result's Success decides whether the archive reload, HIS
                                        // order and list move happen.
                                        var jsonDataResults = await _patientRegisterClientServices.SavePatientRegister(RegisterInfoRecordDto);
                                        _logUtil.Info("步骤3" + DateTime.Now);

                                        // Incremented whether or not the save succeeded.
                                        ProgressBarValue = (ProgressBarValue.ToInt() + 1).ToString();
                                        if (jsonDataResults.Success)
                                        {
                                            // For a newly created archive the code is not known
                                            // locally, so it is read back through the register
                                            // saved under this PE code, and the archive is then
                                            // fetched by that code.
                                            if (medicalArchiveDto.ArchiveCode == null)
                                            {

                                                //更新年龄
                                                medicalArchiveDto = await _medicalArchiveClientServices
                                                    .GetMedicalArchiveByIdArchiveCode(
                                                        (await _patientRegisterClientServices
                                                            .GetMedicalRegisterByIdPECode(CheckSave.PECode))
                                                        .ArchiveCode);
                                            }
                                            RegisterInfoRecordDto.MedicalArchiveDto = medicalArchiveDto;

                                            //赋值前对体检人次数赋值
                                            RegisterInfoRecordDto.MedicalRegisterDto.PECount = await _patientRegisterClientServices.GetPECount(medicalArchiveDto.ArchiveCode);

                                            // The order bundles the payload, the HIS contrast
                                            // rows, this run's charge lines, the department list
                                            // and a copy of the project catalogue, with PEType 2,
                                            // after PECount has been filled from the archive code.
                                            // It is sent to the HIS service only when the Hospital
                                            // value differs from the one named here.
                                            OrderDTO orderDto = new OrderDTO
                                            {
                                                RegisterInfoRecordDto = RegisterInfoRecordDto,
                                                HISContrastList = HISContrast,
                                                ChargeDetailedDtos = ChargeDetailedDtos,
                                                DepartmentCodeList = departmentCodeList,
                                                medicalSummaryList = new List<MedicalSummaryDTO>(),
                                                ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(ProjectCodeDtos),
                                                chargeDetailedList = new List<ChargeDetailedDTO>(),
                                                UserName = LoginUserInstanceModel.UserName,
                                                UserCode = LoginUserInstanceModel.UserCode,
                                                PEType = 2
                                            };

                                            if (LoginUserInstanceModel.Hospital != "BRIVOTIA")
                                            {
                                                await _hisApplyClientServices.Order(orderDto);
                                            }

                                            _logUtil.Info("步骤4" + DateTime.Now);
                                            ShowProgressBarView();
                                            // The loop walks CheckSaveList, a separate collection,
                                            // so removing the person from the shown list does not
                                            // disturb the iteration.
                                            MedicalAppointmentCondtionList.Remove(CheckSave);
                                            MedicalAppointmentCondtionListY.Add(CheckSave);
                                            _logUtil.Info("步骤5" + DateTime.Now);
                                        }

                                        i += 1;
                                        // Reset so the next pass starts from a newly created
                                        // archive object.
                                        medicalArchiveDto = null;
                                    }
                                    // Shown after the loop even when some saves reported failure;
                                    // those people remain in the shown list and can be ticked
                                    // again.
                                    NotificationExtensions.SuccessNotificationWindow("提示", "导入成功");


                                    //清除
                                    departmentCodeList = null;
                                }
                                catch (Exception e)
                                {
                                    // An exception ends the run for everyone after the failing
                                    // person; people already saved stay in the registered list.
                                    NotificationExtensions.FailNotificationWindow("提示", "导入失败" + e.Message);
                                }
                            }
                        }
                        ));
            }
        }

        /// <summary>
        /// Pushes the shared title, total and completed values to the ProgressBarViewModel found
        /// through ViewModelLocator; it completes synchronously and always returns an empty string.
        /// </summary>
        private async Task<string> ShowProgressBarView()
        {
            ViewModelLocator.Resolve<ProgressBarViewModel>().ProgressBar(title,total,completed);
            return "";
        }


        /// <summary>
        /// Shows a new window of type TWindow on a dedicated STA thread with its own Dispatcher
        /// loop, so it keeps responding while the calling thread works through the import. Closing
        /// the window exits the dispatcher frames, Dispatcher.Run returns and the returned task
        /// completes. WPF windows need an STA thread, hence SetApartmentState before Start.
        /// </summary>
        private Task RunNewWindowAsync<TWindow>() where TWindow : System.Windows.Window, new()
        {
            var tcs = new TaskCompletionSource<object>();
            var thread = new Thread(new ThreadStart(() =>
            {
                var window = new TWindow();
                // Without this handler Dispatcher.Run would not return after the window closes,
                // and the thread and the returned task would not finish.
                window.Closed += (s, e) => Dispatcher.ExitAllFrames();
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                window.Show();
                Dispatcher.Run();
                tcs.SetResult(null);
            }));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return tcs.Task;
        }

        #endregion
    }
    #endregion
}
