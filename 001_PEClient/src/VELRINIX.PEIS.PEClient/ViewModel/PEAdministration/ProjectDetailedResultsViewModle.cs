/*
 * Loads and shows the detailed examination results of one person, identified by a PE code, one
 * summary entry (combination) at a time. Init fetches the summary list, record details, item codes
 * and registration info, and copies each item's entry name onto its matching summary. It then
 * awaits InitAsync to load dictionaries, departments and employees, shows the first summary, and
 * finally binds a copy of the list ordered by department order. DetailedProject runs from Init and
 * from DetailedProjectCmd. It chooses one of four result panels from the department type, rebuilds
 * the doctor-name list, reloads all record details and fills in the chosen combination's rows,
 * doctor and time. It reads Dept and EmployeeDtos, so InitAsync must have completed first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using AutoMapper;
using DevExpress.Mvvm.Native;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.System;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.System;
using VELRINIX.PEIS.PEClient.Model.Dict;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// State bound by the detailed-results view; every property setter raises PropertyChanged with
    /// the property's name so the bound view refreshes.
    /// </summary>
    public class ProjectDetailedResultsViewModle : BaseViewModel
    {
        //所需的服务
        private MedicalSummaryClientServices _medicalSummaryClientServices;
        private PEItemCodeClientServices _projectCodeClientServices;
        private PatientRegisterClientServices _patientRegisterClientServices;
        private MedicalRecordDetailClientServices _medicalRecordDetailClientServices;
        private PECodeDictClientServices _codeDictClientServices;
        private EmployeeClientServices _employeeClientServices;
        private ProjectResultsClientServices _projectResultsClientServices;
        private DepartmentCodeClientServices _departmentCodeClientServices;
        private UserPowerDeptClientServices _userPowerDeptClientServices;

        public ProjectDetailedResultsViewModle(MedicalSummaryClientServices medicalSummaryClientServices
                                              , PEItemCodeClientServices projectCodeClientServices
                                              , PatientRegisterClientServices patientRegisterClientServices
                                              , MedicalRecordDetailClientServices medicalRecordDetailClientServices
                                              , PECodeDictClientServices codeDictClientServices
                                              ,ProjectResultsClientServices projectResultsClientServices
                                              ,EmployeeClientServices employeeClientServices
                                              ,DepartmentCodeClientServices departmentCodeClientServices
                                              ,UserPowerDeptClientServices userPowerDeptClientServices)
        {
            _medicalSummaryClientServices = medicalSummaryClientServices;
            _projectCodeClientServices = projectCodeClientServices;
            _patientRegisterClientServices = patientRegisterClientServices;
            _medicalRecordDetailClientServices = medicalRecordDetailClientServices;
            _codeDictClientServices = codeDictClientServices;
            _employeeClientServices = employeeClientServices;
            _projectResultsClientServices = projectResultsClientServices;
            _departmentCodeClientServices = departmentCodeClientServices;
            _userPowerDeptClientServices = userPowerDeptClientServices;
            // InitAsync is started without being awaited, so the constructor returns before the
            // lists are filled; Init awaits InitAsync again before calling DetailedProject, so
            // Dept and EmployeeDtos are loaded by then.
            InitAsync();
        }

        /// <summary>
        /// Builds a TreeModel over all code dictionaries and takes the entries under the parent
        /// pinyin "JGPDBJ" as result judgment marks, keeping their DictName values as plain
        /// strings. ResultJudgmentMarkText is a new list on each run, so repeated calls do not
        /// stack entries. EmployeeStrs is appended to in place, so its names remain until
        /// DetailedProject replaces that collection.
        /// </summary>
        public async Task InitAsync()
        {
            ResultJudgmentMarkText = new List<string>();
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
            Dept = await _departmentCodeClientServices.GetAllDepartmentCode();
            await _employeeClientServices.GetEmployee();
            var employeeDtos = await _employeeClientServices.GetEmployee();
            EmployeeDtos = new ObservableCollection<HREmployeeDTO>(employeeDtos);
            TreeModel treeModel = new TreeModel(CodeDictList);
            ResultJudgmentMark = treeModel.GetPECodeDictDtoByPidPinyin("JGPDBJ");
            foreach (var item in ResultJudgmentMark)
            {
                ResultJudgmentMarkText.Add(item.DictName);
            }

            // Adds every employee's name to the current EmployeeStrs; DetailedProject later
            // narrows the list to the selected department.
            foreach (var VARIABLE in EmployeeDtos)
            {
                EmployeeStrs.Add(VARIABLE.EmployeeName);
            }
        }

        //初始化
        internal async void Init(string pECode)
        {
            // Stored before anything else because DetailedProject reloads the record details using
            // PECode rather than a parameter.
            PECode = pECode;
            var medicalSummaryList = await _medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(pECode);
            MedicalSummaryList = new ObservableCollection<MedicalSummaryDTO>(medicalSummaryList);
            var allMedicalRecordDetail =
                await _medicalRecordDetailClientServices.GetMedicalRecordDetailListByIdPECode(pECode);
            AllMedicalRecordDetail = new ObservableCollection<MedicalRecordDetailDTO>(allMedicalRecordDetail);
            // Item codes are looked up for the whole summary list; the list is mapped to a plain
            // List before it is passed to the service.
            var projectInformationModels = await _projectCodeClientServices.GetProjectCodes(MedicalSummaryList.MapToList<MedicalSummaryDTO>());
            ProjectInformationList = new ObservableCollection<PEItemCodeDTO>(projectInformationModels);
            RegisterInfoRecordDto = await _patientRegisterClientServices.GetRegisterInfoRecordDto(pECode);
            foreach (var projectInformation in ProjectInformationList)
            {
                // Matches each item to the summary whose CombinationNumber equals its ItemNumber
                // after trimming both, and sets that summary's CombinationName from EntryName;
                // DetailedProject tests this name in the department type "3" case.
                MedicalSummaryList.FirstOrDefault(q => q.CombinationNumber.Trim()==projectInformation.ItemNumber.Trim() ).CombinationName = projectInformation.EntryName;
            }

            // The ordered copy holds the same DTO objects, so the names set above carry over.
            // Example: DeptOrder values 3, 1, 2 in service order, so the entry with 3 is shown
            // first, while the bound list becomes 1, 2, 3.
            var medicalSummaryList1 = new ObservableCollection<MedicalSummaryDTO>(MedicalSummaryList.OrderBy(q=>q.DeptOrder));
            await InitAsync();
            await DetailedProject(MedicalSummaryList.FirstOrDefault());
            // Swapped in only after DetailedProject has run; the lookup inside it finds the same
            // objects in either list.
            MedicalSummaryList = medicalSummaryList1;

           
            
        }

        private RelayCommand<MedicalSummaryDTO> _detailedProjectCmd;
        public RelayCommand<MedicalSummaryDTO> DetailedProjectCmd
        {
            get
            {
                // Created on first read and reused afterwards; the view passes the clicked summary
                // row as the command parameter.
                return _detailedProjectCmd ?? (_detailedProjectCmd = new RelayCommand<MedicalSummaryDTO>(async (medicalSummaryDto) =>
                {
                    try
                    {
                        await DetailedProject(medicalSummaryDto);

                    }
                    catch (Exception e)
                    {

                    }
                }));
            }
        }

        /// <summary>
        /// A null summary does nothing, for example when Init receives an empty summary list and
        /// FirstOrDefault returns null.
        /// </summary>
        private async Task DetailedProject(MedicalSummaryDTO medicalSummaryDto)
        {
            if (medicalSummaryDto != null)
            {

                // Departments are matched on trimmed codes. For DeptType "1", "2" or "3", exactly
                // one of the four panel flags becomes Visible and the other three Collapsed; any
                // other type leaves the flags unchanged from the previous selection.
                var firstOrDefault = Dept.FirstOrDefault(q => q.DeptCode.Trim() == medicalSummaryDto.DepartmentCode.Trim());
                if (firstOrDefault.DeptType=="1")
                {
                    Inspection = Visibility.Visible;
                    Examine = Visibility.Collapsed;
                    Function = Visibility.Collapsed;
                    ChestRadiograph = Visibility.Collapsed;
                }
                else if (firstOrDefault.DeptType == "2")
                {
                    Examine = Visibility.Visible;
                    Inspection = Visibility.Collapsed;
                    Function = Visibility.Collapsed;
                    ChestRadiograph = Visibility.Collapsed;
                }
                else if (firstOrDefault.DeptType == "3")
                {
                    // Within type "3", a combination whose name contains the fixed text shows the
                    // chest radiograph panel, and every other combination shows the function
                    // panel.
                    if (medicalSummaryDto.CombinationName.Contains("胸部正位片"))
                    {
                        ChestRadiograph = Visibility.Visible;
                        Examine = Visibility.Collapsed;
                        Inspection = Visibility.Collapsed;
                        Function = Visibility.Collapsed;
                    }
                    else
                    {
                        Function = Visibility.Visible;
                        Examine = Visibility.Collapsed;
                        Inspection = Visibility.Collapsed;
                        ChestRadiograph = Visibility.Collapsed;
                    }
                }

                
                // A fresh collection replaces the names from InitAsync or an earlier selection.
                // Only employees holding a rights entry for this department whose job number is
                // also found in EmployeeDtos are listed.
                EmployeeStrs = new ObservableCollection<string>();
                var userPowerDepts = await _userPowerDeptClientServices.GetUserPowerDeptsByDeptCode(medicalSummaryDto.DepartmentCode);
                foreach (var userPowerDept in userPowerDepts)
                {
                    var employeeDto = EmployeeDtos.FirstOrDefault(q => q.EmployeeJobNumber == userPowerDept.EmployeeJobNumber);
                    if (employeeDto != null) EmployeeStrs.Add(employeeDto.EmployeeName);
                }

                // Both lists are reset to empty on each selection; nothing in this class fills
                // them.
                ProjectResultsList = new ObservableCollection<ProjectResultsDTO>();
                MedicalAdvicesList = new ObservableCollection<MedicalAdviceDTO>();
                // Record details are fetched again by PECode on every selection, so rows saved
                // since Init are included.
                var medicalRecordDetailListByIdPeCode = await _medicalRecordDetailClientServices.GetMedicalRecordDetailListByIdPECode(PECode);

                AllMedicalRecordDetail = new ObservableCollection<MedicalRecordDetailDTO>(medicalRecordDetailListByIdPeCode);
                // Looks up the summary again in MedicalSummaryList by trimmed combination number,
                // so MedicalSummary is the list's own instance. If nothing matches, it becomes
                // null.
                MedicalSummary = MedicalSummaryList.FirstOrDefault(q=>q.CombinationNumber.Trim()==medicalSummaryDto.CombinationNumber.Trim());
                // Shows the forced-end warning unless the logged-in user id equals the fixed
                // value. Loading carries on after the message is closed.
                if (MedicalSummary?.ForcedEnd == "1" && LoginUserInstanceModel.UserId != "100025")
                {
                    MessageBox.Show("该体检者在该科室中已被总检医生强制结束。\n如需修改,请与总检室联系,取消总检并恢复强制");
                }
                // Item rows are those whose CombinationCode equals the combination number and
                // whose ProjectNumber differs from it, sorted by DisplayOrder. Example: for
                // combination A01 with rows for projects A01, X1 and X2, only X1 and X2 are
                // listed; the A01 row is the combination's own row, used below for the inspection
                // date.
                MedicalRecordDetail =new ObservableCollection<MedicalRecordDetailDTO>(AllMedicalRecordDetail.Where(q => q.CombinationCode == MedicalSummary.CombinationNumber.Trim()&&q.ProjectNumber!=MedicalSummary.CombinationNumber.Trim()).OrderBy(q=>q.DisplayOrder).ToList());
                CombinationName = medicalSummaryDto.CombinationName;
                // The doctor comes from the first row of the combination, whether that is the
                // combination's own row or an item row.
                ExaminationDoctor = AllMedicalRecordDetail.FirstOrDefault(q => q.CombinationCode == MedicalSummary.CombinationNumber.Trim() && q.CombinationCode == MedicalSummary.CombinationNumber.Trim())?.ExaminingDoctorName;
                // The date is read from the combination's own row, where ProjectNumber equals the
                // combination number. When no such row exists, Convert.ToDateTime of null gives
                // DateTime.MinValue.
                InspectionTime = Convert.ToDateTime(AllMedicalRecordDetail.FirstOrDefault(q => q.CombinationCode == MedicalSummary.CombinationNumber.Trim() && q.ProjectNumber== MedicalSummary.CombinationNumber.Trim())?.InspectionDate);

                // Fallback order for the doctor: first the name of the employee whose job number
                // equals the department's trimmed ChargeDoctor, then the logged-in user's name if
                // the department has no charge doctor.
                if (ExaminationDoctor == null)
                {
                    var chargeDoctor = Dept.FirstOrDefault(q=>q.DeptCode.Trim()==MedicalSummary.DepartmentCode.Trim())?.ChargeDoctor?.Trim();
                    if (!string.IsNullOrEmpty(chargeDoctor) )
                    {
                        var pemployee = EmployeeDtos.FirstOrDefault(q=>q.EmployeeJobNumber==chargeDoctor);
                        ExaminationDoctor = pemployee.EmployeeName;
                    }
                    else
                    {
                        ExaminationDoctor = LoginUserInstanceModel.UserName;
                    }
                    
                }
                InspectionTime= Convert.ToDateTime(AllMedicalRecordDetail.FirstOrDefault(q => q.CombinationCode == MedicalSummary.CombinationNumber.Trim() && q.ProjectNumber == MedicalSummary.CombinationNumber.Trim())?.InspectionDate);
            }

        }







        /// <summary>
        /// Set by Init; DetailedProject uses it to reload record details.
        /// </summary>
        private string _pECode;

        public virtual string PECode
        {
            get
            {
                return this._pECode;
            }
            set
            {
                this._pECode = value;
                this.RaisePropertyChanged("PECode");
            }
        }



        private RegisterInfoDTO _registerInfoRecordDto = new RegisterInfoDTO();

        public virtual RegisterInfoDTO RegisterInfoRecordDto
        {
            get
            {
                return this._registerInfoRecordDto;
            }
            set
            {
                this._registerInfoRecordDto = value;
                this.RaisePropertyChanged("RegisterInfoRecordDto");
            }
        }

        private ObservableCollection<PEItemCodeDTO> _projectInformationList;

        public virtual ObservableCollection<PEItemCodeDTO> ProjectInformationList
        {
            get
            {
                return this._projectInformationList;
            }
            set
            {
                this._projectInformationList = value;
                this.RaisePropertyChanged("ProjectInformationList");
            }
        }

        private ObservableCollection<MedicalRecordDetailDTO> _allMedicalRecordDetail;

        public virtual ObservableCollection<MedicalRecordDetailDTO> AllMedicalRecordDetail
        {
            get
            {
                return this._allMedicalRecordDetail;
            }
            set
            {
                this._allMedicalRecordDetail = value;
                this.RaisePropertyChanged("AllMedicalRecordDetail");
            }
        }





        private ObservableCollection<MedicalAdviceDTO> _medicalAdvicesList;

        public virtual ObservableCollection<MedicalAdviceDTO> MedicalAdvicesList
        {
            get
            {
                return this._medicalAdvicesList;
            }
            set
            {
                this._medicalAdvicesList = value;
                this.RaisePropertyChanged("MedicalAdvicesList");
            }
        }

        private ObservableCollection<ProjectResultsDTO> _projectResultsList;

        public virtual ObservableCollection<ProjectResultsDTO> ProjectResultsList
        {
            get
            {
                return this._projectResultsList;
            }
            set
            {
                this._projectResultsList = value;
                this.RaisePropertyChanged("ProjectResultsList");
            }
        }





        private string _combinationName;

        public virtual string CombinationName
        {
            get
            {
                return this._combinationName;
            }
            set
            {
                this._combinationName = value;
                this.RaisePropertyChanged("CombinationName");
            }
        }

        private string _examinationDoctor;

        public virtual string ExaminationDoctor
        {
            get
            {
                return this._examinationDoctor;
            }
            set
            {
                this._examinationDoctor = value;
                this.RaisePropertyChanged("ExaminationDoctor");
            }
        }

        private DateTime _inspectionTime;

        public  DateTime InspectionTime
        {
            get
            {
                return this._inspectionTime;
            }
            set
            {
                this._inspectionTime = value;
                this.RaisePropertyChanged("InspectionTime");
            }
        }

        /// <summary>
        /// The four panel flags start at the enum's default value, Visibility.Visible, so all four
        /// panels show until DetailedProject sets them.
        /// </summary>
        private Visibility _inspection ;

        public virtual Visibility Inspection
        {
            get
            {
                return this._inspection;
            }
            set
            {
                this._inspection = value;
                this.RaisePropertyChanged("Inspection");
            }
        }

        private Visibility _examine ;

        public virtual Visibility Examine
        {
            get
            {
                return this._examine;
            }
            set
            {
                this._examine = value;
                this.RaisePropertyChanged("Examine");
            }
        }

        private Visibility _function ;

        public virtual Visibility Function
        {
            get
            {
                return this._function;
            }
            set
            {
                this._function = value;
                this.RaisePropertyChanged("Function");
            }
        }
        private Visibility _chestRadiograph;

        public virtual Visibility ChestRadiograph
        {
            get
            {
                return this._chestRadiograph;
            }
            set
            {
                this._chestRadiograph = value;
                this.RaisePropertyChanged("ChestRadiograph");
            }
        }








        /// <summary>
        /// Item rows of the selected combination, excluding its own row.
        /// </summary>
        private ObservableCollection<MedicalRecordDetailDTO> _medicalRecordDetail;

        public virtual ObservableCollection<MedicalRecordDetailDTO> MedicalRecordDetail
        {
            get
            {
                return this._medicalRecordDetail;
            }
            set
            {
                this._medicalRecordDetail = value;
                this.RaisePropertyChanged("MedicalRecordDetail");
            }
        }







        /// <summary>
        /// Starts as an empty DTO; DetailedProject replaces it with the list lookup result, which
        /// is null when no combination number matches.
        /// </summary>
        private MedicalSummaryDTO _medicalSummary = new MedicalSummaryDTO();

        public virtual MedicalSummaryDTO MedicalSummary
        {
            get
            {
                return this._medicalSummary;
            }
            set
            {
                this._medicalSummary = value;
                this.RaisePropertyChanged("MedicalSummary");
            }
        }

        /// <summary>
        /// Replaced in Init first by the service order, then by the copy ordered on DeptOrder.
        /// </summary>
        private ObservableCollection<MedicalSummaryDTO> _medicalSummaryList= new ObservableCollection<MedicalSummaryDTO>();

        public virtual ObservableCollection<MedicalSummaryDTO> MedicalSummaryList
        {
            get
            {
                return this._medicalSummaryList;
            }
            set
            {
                this._medicalSummaryList = value;
                this.RaisePropertyChanged("MedicalSummaryList");
            }
        }

        /// <summary>
        /// Display strings taken from ResultJudgmentMark, rebuilt on each InitAsync.
        /// </summary>
        private List<string> _resultJudgmentMarkText = new List<string>();

        public virtual List<string> ResultJudgmentMarkText
        {
            get
            {
                return this._resultJudgmentMarkText;
            }
            set
            {
                this._resultJudgmentMarkText = value;
                this.RaisePropertyChanged("ResultJudgmentMarkText");
            }
        }

        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();

        public virtual List<PECodeDictDTO> CodeDictList
        {
            get
            {
                return this._codeDictList;
            }
            set
            {
                this._codeDictList = value;
                this.RaisePropertyChanged("CodeDictList");
            }
        }

        /// <summary>
        /// Lookup source that maps job numbers to employee names for the doctor lists and the
        /// charge-doctor fallback.
        /// </summary>
        private ObservableCollection<HREmployeeDTO> _employeeDtos= new ObservableCollection<HREmployeeDTO>();

        public virtual ObservableCollection<HREmployeeDTO> EmployeeDtos
        {
            get
            {
                return this._employeeDtos;
            }
            set
            {
                this._employeeDtos = value;
                this.RaisePropertyChanged("EmployeeDtos");
            }
        }

        /// <summary>
        /// Department codes supply DeptType for panel choice and ChargeDoctor for the doctor
        /// fallback; they are matched on trimmed codes.
        /// </summary>
        private List<DepartmentCodeDTO> _dept = new List<DepartmentCodeDTO>();

        public virtual List<DepartmentCodeDTO> Dept
        {
            get
            {
                return this._dept;
            }
            set
            {
                this._dept = value;
                this.RaisePropertyChanged("Dept");
            }
        }

        private List<PECodeDictDTO> _resultJudgmentMark = new List<PECodeDictDTO>();

        public virtual List<PECodeDictDTO> ResultJudgmentMark
        {
            get
            {
                return this._resultJudgmentMark;
            }
            set
            {
                this._resultJudgmentMark = value;
                this.RaisePropertyChanged("ResultJudgmentMark");
            }
        }
        /// <summary>
        /// Names offered as doctors; InitAsync appends every employee, and DetailedProject replaces
        /// the list with the department's entitled employees.
        /// </summary>
        private ObservableCollection<string> _employeeStrs = new ObservableCollection<string>();

        public ObservableCollection<string> EmployeeStrs
        {
            get { return _employeeStrs; }
            set { _employeeStrs = value; RaisePropertyChanged("EmployeeStrs"); }
        }

    }
}
