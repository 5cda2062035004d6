/*
 * Sets up a physical-exam diagnostic screen: its service fields, backing fields, constructor, the
 * startup load and two commands. The constructor stores the injected client services and starts
 * InitAsync without awaiting it. InitAsync resolves the user's permitted departments and builds
 * today's search criteria. It then loads the dictionaries the screen uses and queries the register
 * list three times with different settlementMark values, producing the counts and menu labels.
 * AddProjectResultsCmd opens a modal dialog to add a result for the selected project and then
 * reloads the list. DetailedCmd, on Enter, copies the typed code into PECode and runs two loads in
 * order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AutoMapper;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.LisDict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Picture;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.System;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.DTO.BookingSystem.PE.System;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View.Dict;
using VELRINIX.PEIS.PEClient.View.PEAdministration;
using VELRINIX.PEIS.PEClient.ViewModel.Dict;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class DiagnosticTableViewModel : BaseViewModel
    {
        /// <summary>
        /// These service fields are assigned once in the constructor and are used by InitAsync and
        /// the command handlers to reach the server.
        /// </summary>
        private HeadPortraitClientServices _headPortraitClientServices;
        private MedicalSummaryClientServices _medicalSummaryClientServices;
        private PEItemCodeClientServices _projectCodeClientServices;
        private PatientRegisterClientServices _patientRegisterClientServices;
        private MedicalRecordDetailClientServices _medicalRecordDetailClientServices;
        private PECodeDictClientServices _codeDictClientServices;
        private EmployeeClientServices _employeeClientServices;
        private ProjectResultsClientServices _projectResultsClientServices;
        private MedicalAdvicesClientServices _medicalAdvicesClientServices;
        private DepartmentCodeClientServices _departmentCodeClientServices;
        private AutomaticDiagnosisRetrievalClientServices _automaticDiagnosisRetrievalClientServices;
        private AutomaticDiagnosisStatisticsClientServices _automaticDiagnosisStatisticsClientServices;
        private HisApplyClientServices _hisApplyClientServices;
        private LISContrastClientServices _lISContrastClientServices;
        private LisDictItemRefClientServices _lisDictItemRefClientServices;
        private ChargeDetailedClientServices _chargeDetailedClientServices;
        private HISBasicDicClientServices _hISBasicDicClientServices;
        private HISContrastClientServices _hISContrastClientServices;
        private UserPowerDeptClientServices _userPowerDeptClientServices;
        private MedicalPlanClientServices _medicalPlanClientServices;
        
        /// <summary>
        /// Filled by InitAsync from GetEmployee; each entry's EmployeeName is also copied into
        /// EmployeeStrs.
        /// </summary>
        private List<HREmployeeDTO> EmployeeList = new List<HREmployeeDTO>();   //体检医生列表
         List<HISContrastDTO> _hISContrast=new List<HISContrastDTO>();
        private readonly ItemReferenceValueClientServices _itemReferenceValueClientServices;
        private readonly DataReceivingClientServices _dataReceivingClientServices;
        /// <summary>
        /// Each field holds the command instance returned by its property. DetailedCmd caches its
        /// instance here on first access, while AddProjectResultsCmd builds a new one on every get.
        /// </summary>
        private RelayCommand _addProjectResultsCmd;
        private RelayCommand<KeyEventArgs> _detailedCmd;
        private RelayCommand<RegisterInfoSearchDTO> _registerInfoDetailedCmd;
        private RelayCommand<MedicalSummaryDTO> _detailedProjectCmd;
        private RelayCommand<object> _openRegisterCmd;
        private RelayCommand<MedicalSummaryDTO> _selectProjectCmd;
        private RelayCommand<MedicalRecordDetailDTO> _detailedResultCmd;
        private RelayCommand _allProjectresultsCmd;
        private RelayCommand<MedicalRecordDetailDTO> _visibilityResultCmd;
        private RelayCommand<MedicalRecordDetailDTO> _visibilityMedicalAdviceCmd;
        private RelayCommand<ProjectResultsDTO> _projectResultsCmd;
        private RelayCommand _abandonedCmd;
        private RelayCommand _recoveryCmd;
        private RelayCommand<MedicalAdviceDTO> _delProposal;
        private RelayCommand _allNotInspectedCmd;
        private RelayCommand _autoSummaryCmd;
        private RelayCommand _delSummaryCmd;
        private RelayCommand _openSelectdiagnosisViewCmd;
        private RelayCommand _combinationNameCmd;
        private RelayCommand<System.Windows.Controls.CheckBox> _reportShowCmd;
        private RelayCommand _dataReceivingCmd;
        private RelayCommand<DiagnosticTableView> _updateCmd;
        private RelayCommand _openGeneralInspectionViewCmd;
        private RelayCommand _viewImages;
        private RelayCommand _hideAndDisplayRegisterListCmd;
        private RelayCommand<string> _departmentCmd;
        private RelayCommand _getRegisterInfoSearchListCmd;
        /// <summary>
        /// Filled by InitAsync through a separate GetAllDepartmentCode call, after the one that
        /// fills DepartmentCodeList.
        /// </summary>
        public List<DepartmentCodeDTO> Depts;

        /// <summary>
        /// Any failure in the loading steps is caught inside InitAsync, so it does not surface
        /// here.
        /// </summary>
        public DiagnosticTableViewModel(

            MedicalSummaryClientServices medicalSummaryClientServices,
            PEItemCodeClientServices projectCodeClientServices,
            PatientRegisterClientServices patientRegisterClientServices,
            MedicalRecordDetailClientServices medicalRecordDetailClientServices,
            PECodeDictClientServices codeDictClientServices,
            ProjectResultsClientServices projectResultsClientServices,
            EmployeeClientServices employeeClientServices,
            DepartmentCodeClientServices departmentCodeClientServices,
            MedicalAdvicesClientServices medicalAdvicesClientServices,
            AutomaticDiagnosisRetrievalClientServices automaticDiagnosisRetrievalClientServices,
            AutomaticDiagnosisStatisticsClientServices automaticDiagnosisStatisticsClientServices,
            HeadPortraitClientServices headPortraitClientServices,
            HisApplyClientServices hisApplyClientServices,
            ChargeDetailedClientServices chargeDetailedClientServices,
            HISBasicDicClientServices hISBasicDicClientServices,
            HISContrastClientServices hISContrastClientServices,
            ItemReferenceValueClientServices itemReferenceValueClientServices,
            UserPowerDeptClientServices userPowerDeptClientServices,
            MedicalPlanClientServices medicalPlanClientServices,
            DataReceivingClientServices dataReceivingClientServices,
            LISContrastClientServices lISContrastClientServices,
            LisDictItemRefClientServices lisDictItemRefClientServices)
        {
            _headPortraitClientServices = headPortraitClientServices;
            _automaticDiagnosisStatisticsClientServices = automaticDiagnosisStatisticsClientServices;
            _automaticDiagnosisRetrievalClientServices = automaticDiagnosisRetrievalClientServices;
          
            _medicalSummaryClientServices = medicalSummaryClientServices;
            _projectCodeClientServices = projectCodeClientServices;
            _patientRegisterClientServices = patientRegisterClientServices;
            _medicalRecordDetailClientServices = medicalRecordDetailClientServices;
            _codeDictClientServices = codeDictClientServices;
            _employeeClientServices = employeeClientServices;
            _projectResultsClientServices = projectResultsClientServices;
            _departmentCodeClientServices = departmentCodeClientServices;
            _medicalAdvicesClientServices = medicalAdvicesClientServices;
            _hisApplyClientServices = hisApplyClientServices;

            _chargeDetailedClientServices = chargeDetailedClientServices;
            _hISBasicDicClientServices = hISBasicDicClientServices;
            _hISContrastClientServices = hISContrastClientServices;
            _itemReferenceValueClientServices = itemReferenceValueClientServices;
            _userPowerDeptClientServices = userPowerDeptClientServices;
            _medicalPlanClientServices = medicalPlanClientServices;
            _dataReceivingClientServices = dataReceivingClientServices;
            _lISContrastClientServices = lISContrastClientServices;
            _lisDictItemRefClientServices = lisDictItemRefClientServices;
            // Not awaited, so the constructor returns before any data arrives and the properties
            // keep their field defaults until each awaited step completes.
            InitAsync();


        }

        /// <summary>
        /// The steps run in a fixed order: user departments and search criteria first, then the
        /// dictionaries, then the three register queries that reuse RegisterInfoSearchDto, and
        /// finally the counts and menu. One try block covers everything, so a failure at any step
        /// stops all later steps.
        /// </summary>
        public async Task InitAsync()
        {
            var mainWindowViewModel = ViewModelLocator.MainWindowViewModel;
            try
            {
                // The employee's job number selects the departments this user has rights over. If
                // GetEmployeeDto returns null, the next line throws and the catch ends
                // initialization.
                var employeeDto = await _employeeClientServices.GetEmployeeDto(LoginUserInstanceModel.UserId);
              var userPowerDepts=   await _userPowerDeptClientServices.GetUserPowerDept(employeeDto.EmployeeJobNumber);

              // The criteria cover the current day from 00:00:00 to 23:59:59. The date parts are
              // joined without zero padding, so month 3 and day 7 produce ".../3/7 00:00:00"
              // before ToDateTime parses it.
              var iii=  new VELRINIX.PEIS.DTO.BookingSystem.PE.RegisterInfoDTO()
              {
                  UserPowerDeptDtos =userPowerDepts,
                  StartDateTime = (DateTime.Now.Year + "/" + DateTime.Now.Month + "/" + DateTime.Now.Day + " 00:00:00").ToDateTime(),
                  EndDateTime = (DateTime.Now.Year + "/" + DateTime.Now.Month + "/" + DateTime.Now.Day + " 23:59:59").ToDateTime()
              };
             
                // This single instance is reused for the three register queries below, so they
                // share the same date range and department filter and differ only in
                // settlementMark.
                RegisterInfoSearchDto=iii;
                
                HISContrast = await _hISContrastClientServices.GetHISContrasts();//HIS对照字典
                AutomaticDiagnosisRetrievalDtos = await _automaticDiagnosisRetrievalClientServices.GetAll();    //自动检索体检检查结论
                AutomaticDiagnosisStatistics = await _automaticDiagnosisStatisticsClientServices.GetAutomaticDiagnosisStatistics();//自动检索统计体检检查建议
                MedicalAdvices = await _medicalAdvicesClientServices.GetMedicalAdvices();   //所有医学建议
                VisibilityMedicalAdvice = Visibility.Collapsed;
                MedicalAdvicesList = new ObservableCollection<MedicalAdviceDTO>(); //医学建议初始化
                ResultJudgmentMarkText = new ObservableCollection<string>();   //结果判决标记


                // Called without await; AddProjectResultsCmd later checks the selected project
                // number against this list.
                ProjectCodes = _medicalPlanClientServices.GetAllProjectCodeDtoList();    //套餐编码
                CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
                EmployeeList = await _employeeClientServices.GetEmployee();
                // Names are appended to whatever EmployeeStrs already holds; the collection is not
                // cleared first.
                foreach (var emply in EmployeeList)
                {
                    EmployeeStrs.Add(emply.EmployeeName);

                }
                // The judgment marks are the code dictionary entries that TreeModel returns for
                // the key JGPDBJ. Their DictName values become ResultJudgmentMarkText, which is
                // filled in the loop below.
                var tree = new TreeModel(CodeDictList);
                ResultJudgmentMarkDict = tree.GetPECodeDictDtoByPidPinyin("JGPDBJ");//结果判决标记
                DepartmentCodeList = await _departmentCodeClientServices.GetAllDepartmentCode();   //科室字典
                foreach (var codeDictDto in ResultJudgmentMarkDict)
                {
                    ResultJudgmentMarkText.Add(codeDictDto.DictName);
                }

                Depts = await _departmentCodeClientServices.GetAllDepartmentCode();

                // The wait indicator covers only the first query. The catch hides it again if
                // anything throws.
                mainWindowViewModel.WaitIndicator(true, "数据加载中");
                // The query runs through Task.Run. Because that task is awaited, the indicator is
                // hidden only after AllRegisterInfoSearchList and AllInspect have been set.
                await Task.Run(async () =>
                {

                    // A null settlementMark gives the full expected list. The later queries use
                    // "0" for not completed and "1" for completed. Each result is sorted by
                    // PECode.
                    RegisterInfoSearchDto.settlementMark = null; //应检人数
                    var result = await _patientRegisterClientServices.GetNotInspectedRegisterInfoSearchsDto(RegisterInfoSearchDto);
                    AllRegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(result.OrderBy(q => q.PECode));
                    // The count is stored as text because it is concatenated into the menu labels
                    // below.
                    this.AllInspect = AllRegisterInfoSearchList.Count().ToString();
                });
                mainWindowViewModel.WaitIndicator(false, "数据加载中");

                RegisterInfoSearchDto.settlementMark = "0";    //未检
                var result2 = await _patientRegisterClientServices.GetNotInspectedRegisterInfoSearchsDto(RegisterInfoSearchDto);
                NotInspectedRegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(result2.OrderBy(q => q.PECode));

                var i2 = NotInspectedRegisterInfoSearchList.Count();
                this.NotInspected = i2.ToString();

                RegisterInfoSearchDto.settlementMark = "1";
                var result3 = await _patientRegisterClientServices.GetNotInspectedRegisterInfoSearchsDto(RegisterInfoSearchDto);
                InspectedRegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>(result3.OrderBy(q => q.PECode));

                var i3 = InspectedRegisterInfoSearchList.Count();
                this.Inspected = i3.ToString();

                // The labels are built in a fixed order: expected, completed, not completed. For
                // example, counts of 12, 5 and 7 give "应检(12)", "已完成(5)" and "未完成(7)".
                InspectMenus = new ObservableCollection<string>();
                InspectMenus.Add("应检(" + AllInspect.ToString() + ")");
                InspectMenus.Add("已完成(" + Inspected.ToString() + ")");
                InspectMenus.Add("未完成(" + NotInspected.ToString() + ")");

                // The displayed list starts as the same collection instance as the full list,
                // which matches the default _inspectMenu value of "应检".
                RegisterInfoSearchList = AllRegisterInfoSearchList;

                // The flag ends up false, but both assignments go through the property setter, the
                // true one first.
                IstxtPECode = true;
                IstxtPECode = false;
            }
            catch (Exception ex)
            {
                // The exception is discarded after the indicator is hidden, so properties loaded
                // before the failure keep their values and the rest stay at their defaults.
                mainWindowViewModel.WaitIndicator(false, "数据加载中");
            }
        }



        /// <summary>
        /// Backing fields for the bindable properties; most of those properties are declared
        /// outside this part of the class.
        /// </summary>
        private string _searchPECode;

        private string _pECode;
        private bool _viewImagesEnabled;
        private ObservableCollection<PEItemCodeDTO> _projectInformationList;
        private ObservableCollection<MedicalAdviceDTO> _medicalAdvicesList;
        private List<MedicalAdviceDTO> _medicalAdvices;
        private List<AutomaticDiagnosisRetrievalDTO> _automaticDiagnosisRetrievalDtos;
        private List<AutomaticDiagnosisStatisticsDTO> _automaticDiagnosisStatistics;
        private ObservableCollection<MedicalRecordDetailDTO> _medicalRecordDetail;
        private ImageSource _picture;
        private string _examinationDoctor;
        private DateTime _inspectionTime;
        private string _combinationName;
        private Visibility _inspection;
        private Visibility _examine;
        private Visibility _function;
        private Visibility _chestRadiograph;
        private ObservableCollection<MedicalRecordDetailDTO> _allMedicalRecordDetail;
        private ObservableCollection<ProjectResultsDTO> _projectResultsList;
        private MedicalSummaryDTO _medicalSummary;
        private Visibility _visibilityResult;
        private Visibility _visibilityMedicalAdvice;
        private ObservableCollection<PEItemReferenceValueDTO> _itemReferenceValueList;
        private bool _istxtPECode;
        private Visibility _abandonedVisibility;
        /// <summary>
        /// Recovery starts hidden. _abandonedVisibility has no initializer, so it starts as
        /// Visible, the default enum value.
        /// </summary>
        private Visibility _recoveryVisibility = Visibility.Collapsed;
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();
        private List<PEItemCodeDTO> _projectCodes = new List<PEItemCodeDTO>();
        private int _listWidth;
        private VELRINIX.PEIS.DTO.BookingSystem.PE.RegisterInfoDTO _registerInfoRecordDto = new VELRINIX.PEIS.DTO.BookingSystem.PE.RegisterInfoDTO();
        private MedicalRecordDetailDTO _medicalRecordDetailDto;
        /// <summary>
        /// Initial width of the list toggle button, in device-independent units.
        /// </summary>
        private int _displayListButtonWidth = 35;
        private List<PECodeDictDTO> _resultJudgmentMarkDict = new List<PECodeDictDTO>();   //检查结论标志
        private bool _resultType = true;
        private string _resultJudgmentMark;
        private List<DepartmentCodeDTO> _departmentCodeList = new List<DepartmentCodeDTO>();   //科室字典
        private ObservableCollection<string> _resultJudgmentMarkText = new ObservableCollection<string>();
        private ObservableCollection<HREmployeeDTO> _employeeDtos = new ObservableCollection<HREmployeeDTO>();
        private ObservableCollection<string> _employeeStrs = new ObservableCollection<string>();
        /// <summary>
        /// Both start at the moment of construction. InitAsync does not set them; it sets the date
        /// range on RegisterInfoSearchDto instead.
        /// </summary>
        private DateTime _startDateTime = DateTime.Now;
        private DateTime _endDateTime = DateTime.Now;
        private VELRINIX.PEIS.DTO.BookingSystem.PE.RegisterInfoDTO _registerInfoSearchDto = new VELRINIX.PEIS.DTO.BookingSystem.PE.RegisterInfoDTO(); //检索条件
        /// <summary>
        /// The counts read "0" until InitAsync replaces them with the lengths of the loaded lists.
        /// </summary>
        private string _inspected = "0";  //已完成
        private string _notInspected = "0";  //未完成
        private string _allInspect = "0";//应检人数
        private ObservableCollection<RegisterInfoSearchDTO> _registerInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>();   //根据搜索条件得出的登记信息集合
        private ObservableCollection<RegisterInfoSearchDTO> _allRegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>();   //根据搜索条件得出的登记信息集合
        private ObservableCollection<RegisterInfoSearchDTO> _notInspectedRegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>();
        private ObservableCollection<RegisterInfoSearchDTO> _inspectedRegisterInfoSearchList = new ObservableCollection<RegisterInfoSearchDTO>();
        private ObservableCollection<string> _inspectMenus;
        private string _inspectMenu = "应检";


        private MedicalSummaryDTO _abandonedMedicalSummary = new MedicalSummaryDTO();
        /// <summary>
        /// This collection type comes from DevExpress.Mvvm.
        /// </summary>
        private ObservableCollectionCore<MedicalSummaryDTO> _medicalSummaryList = new ObservableCollectionCore<MedicalSummaryDTO>();




        /// <summary>
        /// 增加检查信息
        /// </summary>
        public RelayCommand AddProjectResultsCmd
        {
            // The async lambda runs as a fire-and-forget handler. The second argument passes false
            // as MvvmLight's keepTargetAlive flag.
            get
            {
                _addProjectResultsCmd = new RelayCommand(async () =>
                {
                    // The command proceeds only when the selected record's ProjectNumber matches
                    // an ItemNumber in ProjectCodes. Otherwise it does nothing.
                    if (ProjectCodes.FirstOrDefault(q => q.ItemNumber == MedicalRecordDetailDto.ProjectNumber) == null)
                    {
                        return;
                    }
                    // AddProjectResults is async void and is not awaited, so any error is handled
                    // inside it rather than here.
                    AddProjectResults();

                }, false);
                return _addProjectResultsCmd;
            }
        }

        /// <summary>
        /// Loads the project's existing results and matches the record's department. It then
        /// computes the next display order, opens the edit dialog prefilled with that order and the
        /// project number, and reloads the results after the dialog closes. Any exception is shown
        /// in a message box.
        /// </summary>
        private async void AddProjectResults()
        {
            try
            {
            var projectResultsDto = new ProjectResultsDTO();

            var projectResultses = await _projectResultsClientServices.GetProjectResults(MedicalRecordDetailDto.ProjectNumber);

            ProjectResultsList = new ObservableCollection<ProjectResultsDTO>(projectResultses);
            // Both codes are trimmed before comparing. A null code on either side throws, and the
            // catch below reports that in a message box.
            var departmentCodeDto = DepartmentCodeList.FirstOrDefault(q => q.DeptCode.Trim() == MedicalRecordDetailDto.DepartmentCode.Trim());
            if (departmentCodeDto == null)
            {
                // No dialog opens without a matching department, but ProjectResultsList has
                // already been refreshed above.
                return;
            }
            if (ProjectResultsList.Count > 0)
            {

                // The new entry goes after the highest existing order. For example, existing
                // orders "1", "3" and "4" give max 4, so the new order is "5". An empty list falls
                // to the else branch and gets "1".
                var displayOrder = ProjectResultsList.Max(q => q.DisplayOrder.ToInt()) + 1;
                projectResultsDto.DisplayOrder = displayOrder.ToString();
                                              
            }
            else
            {
                projectResultsDto.DisplayOrder = 1.ToString();
            }

            projectResultsDto.ProjectNumber = MedicalRecordDetailDto.ProjectNumber;


            var editProjectResultsView = new EditProjectResultsView();
            var editProjectResultsViewModel = ViewModelLocator.Resolve<EditProjectResultsViewModel>();
            editProjectResultsView.WindowStartupLocation = WindowStartupLocation.CenterScreen;


            // Init receives the prefilled DTO and the matched department before the window is
            // shown.
            editProjectResultsViewModel.Init(projectResultsDto, departmentCodeDto);
            // ShowDialog blocks until the window closes, so the reload below runs only after any
            // edits in the dialog are done.
            editProjectResultsView.ShowDialog();


            // Re-reading from the service, rather than appending locally, makes the list reflect
            // whatever the dialog left on the server.
            projectResultses = await _projectResultsClientServices.GetProjectResults(MedicalRecordDetailDto.ProjectNumber);
            ProjectResultsList = new ObservableCollection<ProjectResultsDTO>(projectResultses);
            }
            catch (Exception ex)
            {
                // Both service failures and dictionary lookup errors reach the user here as a
                // message box.
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// 选中明细
        /// </summary>
        public RelayCommand<KeyEventArgs> DetailedCmd
        {
            get
            {
                // The command is created on first access and then reused.
                return _detailedCmd ?? (_detailedCmd = new RelayCommand<KeyEventArgs>(async header =>
                {
                    // Only the Enter key triggers the load; all other keys are ignored.
                    if (header.Key == Key.Enter)
                    {
                        // The typed code becomes the current PECode. The two loads then run one
                        // after the other, each awaited, and the search box is cleared only after
                        // both finish.
                        PECode = SearchPECode;

                        await GetElectrocardiograme();

                        await GteItem();

                        SearchPECode = null;
                    }
                }, false));
            }
        }

    }
}
