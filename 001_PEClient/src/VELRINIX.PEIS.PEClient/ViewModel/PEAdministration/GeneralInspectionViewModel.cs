/*
 * Runs the general-inspection desk. It searches registrations over a date window and narrows them
 * by status, register type, name and exam code. It loads one chosen registration's summaries, risk
 * factors and saved findings into bindable properties, lets doctors edit conclusions and advice
 * and save them, and moves the record between not inspected, inspected and audited. The
 * constructor stores the service proxies, sets a three-day search window, fills the status filter
 * and starts Init, which loads the employee, dictionary, service-config and unit data that later
 * lookups read. Commands that act on MedicalRegisterDto assume Detailed has loaded a record. The
 * five finding texts feed UpdateSource, which keeps each risk factor in only one category's pick
 * list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using DevExpress.XtraReports.UI;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model;
using DevExpress.XtraPrinting;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Ftp;
using VELRINIX.Infrastructure.Common.Pub;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PatientRegister;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Report;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.SystemConfig;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.Model.Models;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.OccupationalDiseases;
using VELRINIX.PEIS.DTO.BookingSystem.Report;
using VELRINIX.PEIS.DTO.BookingSystem.SystemConfig;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View.PEAdministration;
using VELRINIX.PEIS.PEClient.ViewModel.Report;
using VELRINIX.PEIS.WebFramework.Enums;
using NLog;
using NE.Common.RMI;
using NE.Reports;
using Application = System.Windows.Forms.Application;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public class GeneralInspectionViewModel : BaseViewModel
    {
        #region 服务注册

        /// <summary>
        /// Client service proxies passed into the constructor. Every remote read and write in this
        /// view model goes through one of these fields.
        /// </summary>
        private UnitClientServices _unitClientServices;
        private UnitGroupClientServices _unitGroupClientServices;
        private UnitDeptCodeClientServices _unitDeptCodeClientServices;
        private MedicalAppointmentClientServices _medicalAppointmentClientServices;
        private PatientRegisterClientServices _patientRegisterClientServices;
        private BadrsnsClientServices _badrsnsClientServices;
        private PECodeDictClientServices _codeDictClientServices;
        private BadrsnsResultClientServices _badrsnsResultClientServices;
        private EmployeeClientServices _employeeClientServices;
        private MedicalRegisterExtendClientServices _medicalRegisterExtendClientServices;
        private MedicalArchiveClientServices _medicalArchiveClientServices;
        private MedicalSummaryClientServices _medicalSummaryClientServices;
        private MedicalRecordDetailClientServices _medicalRecordDetailClientServices;
        private HISBasicDicClientServices _hisBasicDicClientServices;
        private ReportClientServices _reportClientServices;
        private ReportTaskClientServices _reportTaskClientServices;
        private ServiceConfigClientServices _serviceConfigClientServices;


        #endregion


        #region 变量

        /// <summary>
        /// 日志操作
        /// </summary>
        private ILogger log = LogManager.GetLogger("GeneralInspectionViewModel");

        /// <summary>
        /// Employees whose GeneralInspectionAuthority is "1". Init builds this list from the same
        /// employee fetch that fills ExamineEmployeeDtos.
        /// </summary>
        private ObservableCollection<HREmployeeDTO> _employeeDtos = new ObservableCollection<HREmployeeDTO>();
        /// <summary>
        /// Employees whose AuditPower is "1". Init filters them from the single GetEmployee result.
        /// </summary>
        private ObservableCollection<HREmployeeDTO> _examineEmployeeDtos = new ObservableCollection<HREmployeeDTO>();
        /// <summary>
        /// Starts hidden. Detailed shows it only when the loaded registration's CheckType equals
        /// the occupational check type value.
        /// </summary>
        private Visibility _isRiskFactorsVisibility = Visibility.Hidden;
        private MedicalRegisterExtendDTO _medicalRegisterExtendDto = new MedicalRegisterExtendDTO();
        /// <summary>
        /// "0" while Detailed is loading a record and "1" once every saved finding has been
        /// applied. If Detailed throws, it stays "0".
        /// </summary>
        private string _flag = "0";
        private ObservableCollection<RegisterInfoSearchDTO> _registerInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>();
        private List<MedicalSummaryDTO> _medicalSummaryList = new List<MedicalSummaryDTO>();
        /// <summary>
        /// Every detail row for the current exam code, reloaded by the force, restore and automatic
        /// commands before they walk the summaries.
        /// </summary>
        private ObservableCollection<MedicalRecordDetailDTO> _allMedicalRecordDetail;
        /// <summary>
        /// Detail rows of a single combination, rebuilt for each unfinished summary inside
        /// ForceCompletionCmd.
        /// </summary>
        private ObservableCollection<MedicalRecordDetailDTO> _medicalRecordDetailList;
        private RegisterInfoDTO _registerInfoSearchDto = new RegisterInfoDTO();
        private ObservableCollection<BadrsnsDTO> _riskFactorsList = new ObservableCollection<BadrsnsDTO>();
        /// <summary>
        /// Index into PEStatusList (0 to 6). InitOccupationalDiseaseSearch maps it to a stored
        /// status or to the printed flag.
        /// </summary>
        private int _peStatus;
        /// <summary>
        /// Register type code used as a search filter. The "all" entry carries a single space,
        /// which the search treats as no filter.
        /// </summary>
        private string _registerType2;
        private ObservableCollection<PECodeDictDTO> _registerType2Dtos = new ObservableCollection<PECodeDictDTO>();
        private ObservableCollection<SexModel> _peStatusList = new ObservableCollection<SexModel>();
        /// <summary>
        /// Names of risk factors marked as other diseases, kept as "name;name;". Save splits it on
        /// ';' and Detailed rebuilds it the same way.
        /// </summary>
        private string _otherDiseasesTxt;
        private ObservableCollection<BadrsnsDTO> _otherDiseasesSourceList = new ObservableCollection<BadrsnsDTO>();
        /// <summary>
        /// Names of risk factors with no abnormality, in the same ';'-terminated form that Add and
        /// Detailed use.
        /// </summary>
        private string _noAbnormalityWasFoundTxt;
        private ObservableCollection<BadrsnsDTO> _noAbnormalityWasFoundSourceList = new ObservableCollection<BadrsnsDTO>();
        private ObservableCollection<MedicalAdviceDTO> _medicalAdvicesList;
        /// <summary>
        /// Names of risk factors flagged for review, in the ';'-terminated form.
        /// </summary>
        private string _reviewTxt;
        private ObservableCollection<BadrsnsDTO> _reviewSourceList = new ObservableCollection<BadrsnsDTO>();
        private bool _isEnabled;
        /// <summary>
        /// Free-text remark saved as the Remark of every other-diseases result. Detailed restores
        /// it from the last such result it reads.
        /// </summary>
        private string _otherDiseasesText = "";
        /// <summary>
        /// Dictionary subtree named for occupational contraindications. Detailed matches result
        /// remarks against its Children by Id.
        /// </summary>
        private CodeDictTreeModel _contraindicationsList = new CodeDictTreeModel();
        private ObservableCollection<BadrsnsDTO> _contraindicationsSourceList = new ObservableCollection<BadrsnsDTO>();
        /// <summary>
        /// Dictionary subtree named for suspected occupational disease, used in the same way as
        /// ContraindicationsList.
        /// </summary>
        private CodeDictTreeModel _suspectedList = new CodeDictTreeModel();
        private ObservableCollection<BadrsnsDTO> _suspectedSourceList = new ObservableCollection<BadrsnsDTO>();
        private string _contraindicationscheckSearch;
        private string _suspectedcheckSearch;
        /// <summary>
        /// Each of the check flags below is paired with a height. The setters switch the height
        /// between 40 and an expanded value so the related panel grows when checked.
        /// </summary>
        private bool _isNoabnormal;
        private int _normalHeight = 40;
        private bool _reviewcheck;
        private int _reviewcheckHeight = 40;
        private bool _otherDiseasescheck;
        private int _otherDiseasescheckHeight = 40;
        private bool _contraindicationscheck;
        private int _contraindicationscheckHeight = 40;
        private bool _suspectedcheck;
        private int _suspectedcheckHeight = 40;
        private string _contraindicationsNameTxt;
        private string _suspectedTxt;
        /// <summary>
        /// Whole code dictionary, loaded once in Init. Every dictionary lookup, tree build and
        /// checklist rebuild in this class reads it.
        /// </summary>
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();
        /// <summary>
        /// Service configuration rows read by UpdateReport for the report template and for the
        /// send-out list.
        /// </summary>
        private List<ServiceConfigDTO> _serviceConfigs;
        private ObservableCollection<PECodeDictDTO> _registerTypeDtos = new ObservableCollection<PECodeDictDTO>();
        private List<PECodeDictDTO> _conditionList = new List<PECodeDictDTO>();
        private List<UnitCodeDTO> _unitCodeList = new List<UnitCodeDTO>();
        private List<UnitDeptCodeDTO> _unitDeptCodeList = new List<UnitDeptCodeDTO>();
        /// <summary>
        /// Contraindication entries shown in the checklist. Save and Detailed read and set
        /// IsChecked on these objects.
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _contraindicationscheckDtoList = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// Unfiltered contraindication entries. SearchContraindicationscheck filters from this
        /// list.
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _contraindicationsAllList = new ObservableCollection<PECodeDictDTO>();
        private ObservableCollection<PECodeDictDTO> _suspectedcheckAllList = new ObservableCollection<PECodeDictDTO>();
        private ObservableCollection<PECodeDictDTO> _suspectedcheckDtoList = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// Results written by Save. Save replaces the list with a new one each time, so it holds
        /// only the rows built in that save.
        /// </summary>
        private List<BadrsnsResultDTO> _badrsnsResultDtos = new List<BadrsnsResultDTO>();
        /// <summary>
        /// Holds the archive of the open registration. UpdateReport and CompleteAuditCmd read the
        /// patient's name, sex, certificate and contact data from it.
        /// </summary>
        private RegisterInfoDTO _registerInfoRecordDto = new RegisterInfoDTO();
        private MedicalRegisterDTO _medicalRegisterDto = new MedicalRegisterDTO();
        /// <summary>
        /// The visibility and enabled fields below drive the workflow buttons. Detailed sets them
        /// from the record's IsGeneralInspection value, and the commands flip them after each
        /// status change.
        /// </summary>
        private Visibility _visibilityCompleteGeneralInspection;
        private Visibility _visibilityCancelGeneralInspection = Visibility.Hidden;
        private Visibility _visibilityImplement;
        private Visibility _visibilityImplements = Visibility.Hidden;
        private Visibility _visibilityCompleteAudit;
        private Visibility _visibilityCancelAudit = Visibility.Hidden;
        private bool _isEnabledCompleteGeneralInspection;
        private bool _isEnabledCancelGeneralInspection;
        private bool _isEnabledImplement;
        private bool _isEnabledImplements = true;
        private bool _isEnabledCompleteAudi;
        private bool _isEnabledCancelAudit;
        private bool _isReviewing;
        private bool _isEnabledDate;

        /// <summary>
        /// Doctors who hold general-inspection authority, as filtered in Init.
        /// </summary>
        public virtual ObservableCollection<HREmployeeDTO> EmployeeDtos
        {
            get { return _employeeDtos; }
            set
            {
                _employeeDtos = value;
                RaisePropertyChanged(() => EmployeeDtos);
            }
        }

        /// <summary>
        /// Doctors who hold audit power, as filtered in Init.
        /// </summary>
        public ObservableCollection<HREmployeeDTO> ExamineEmployeeDtos
        {
            get { return _examineEmployeeDtos; }
            set
            {
                _examineEmployeeDtos = value;
                RaisePropertyChanged(() => ExamineEmployeeDtos);
            }
        }

        public virtual Visibility IsRiskFactorsVisibility
        {
            get { return _isRiskFactorsVisibility; }
            set
            {
                _isRiskFactorsVisibility = value;
                RaisePropertyChanged(() => IsRiskFactorsVisibility);
            }
        }


        /// <summary>
        /// Extension record of the open registration, loaded in Detailed by exam code and written
        /// back first in SaveCmd.
        /// </summary>
        public virtual MedicalRegisterExtendDTO MedicalRegisterExtendDto
        {
            get { return _medicalRegisterExtendDto; }
            set
            {
                _medicalRegisterExtendDto = value;
                RaisePropertyChanged(() => MedicalRegisterExtendDto);
            }
        }

        /// <summary>
        /// 详细信息加载完成标志
        /// </summary>
        public virtual string Flag
        {
            get { return _flag; }
            set
            {
                _flag = value;
                RaisePropertyChanged(() => Flag);
            }
        }

        /// <summary>
        /// 登记记录
        /// </summary>
        public virtual ObservableCollection<RegisterInfoSearchDTO> RegisterInfoSearchDtoList
        {
            get { return _registerInfoSearchDtoList; }
            set
            {
                _registerInfoSearchDtoList = value;
                RaisePropertyChanged(() => RegisterInfoSearchDtoList);
            }
        }

        /// <summary>
        /// 项目小结表
        /// </summary>
        public virtual List<MedicalSummaryDTO> MedicalSummaryList
        {
            get { return _medicalSummaryList; }
            set
            {
                _medicalSummaryList = value;
                RaisePropertyChanged(() => MedicalSummaryList);
            }
        }


        /// <summary>
        /// 项目明细表
        /// </summary>
        public virtual ObservableCollection<MedicalRecordDetailDTO> AllMedicalRecordDetail
        {
            get { return _allMedicalRecordDetail; }
            set
            {
                _allMedicalRecordDetail = value;
                RaisePropertyChanged(() => AllMedicalRecordDetail);
            }
        }


        /// <summary>
        /// 项目明细表
        /// </summary>
        public virtual ObservableCollection<MedicalRecordDetailDTO> MedicalRecordDetailList
        {
            get { return _medicalRecordDetailList; }
            set
            {
                _medicalRecordDetailList = value;
                RaisePropertyChanged(() => MedicalRecordDetailList);
            }
        }

        /// <summary>
        /// 登记信息查询类
        /// </summary>
        public virtual RegisterInfoDTO RegisterInfoSearchDto
        {
            get { return _registerInfoSearchDto; }
            set
            {
                _registerInfoSearchDto = value;
                RaisePropertyChanged(() => RegisterInfoSearchDto);
            }
        }

        /// <summary>
        /// 风险因素(检查所见)
        /// </summary>
        public virtual ObservableCollection<BadrsnsDTO> RiskFactorsList
        {
            get { return _riskFactorsList; }
            set
            {
                _riskFactorsList = value;
                RaisePropertyChanged(() => RiskFactorsList);
            }
        }

        /// <summary>
        /// 体检状态筛选
        /// </summary>
        public int PEStatus
        {
            get { return _peStatus; }
            set
            {
                _peStatus = value;
                RaisePropertyChanged(() => PEStatus);
            }
        }


        /// <summary>
        /// Selected register type filter. An empty or whitespace value means all types.
        /// </summary>
        public string RegisterType2
        {
            get { return _registerType2; }
            set
            {
                _registerType2 = value;
                RaisePropertyChanged(() => RegisterType2);
            }
        }

        /// <summary>
        /// Register type filter choices. The "all" entry with code " " comes first, followed by the
        /// DJLX dictionary children in Sort order.
        /// </summary>
        public ObservableCollection<PECodeDictDTO> RegisterType2Dtos
        {
            get { return _registerType2Dtos; }
            set
            {
                _registerType2Dtos = value;
                RaisePropertyChanged(() => RegisterType2Dtos);
            }
        }

        /// <summary>
        /// 体检情况
        /// </summary>
        public virtual ObservableCollection<SexModel> PEStatusList
        {
            get { return _peStatusList; }
            set
            {
                _peStatusList = value;
                RaisePropertyChanged(() => PEStatusList);
            }
        }


        /// <summary>
        /// 其他疾病或异常
        /// </summary>
        public virtual string OtherDiseasesTxt
        {
            get { return _otherDiseasesTxt; }
            set
            {
                _otherDiseasesTxt = value;
                RaisePropertyChanged(() => OtherDiseasesTxt);
                // Each change to a finding text rebuilds all five source lists, so the name just
                // picked here is removed from the other categories' choices.
                UpdateSource();
            }
        }

        /// <summary>
        /// 其他疾病或异常（源）
        /// </summary>
        public virtual ObservableCollection<BadrsnsDTO> OtherDiseasesSourceList
        {
            get { return _otherDiseasesSourceList; }
            set
            {
                _otherDiseasesSourceList = value;
                RaisePropertyChanged(() => OtherDiseasesSourceList);
            }
        }

        /// <summary>
        /// 未见异常
        /// </summary>
        public virtual string NoAbnormalityWasFoundTxt
        {
            get { return _noAbnormalityWasFoundTxt; }
            set
            {
                _noAbnormalityWasFoundTxt = value;
                RaisePropertyChanged(() => NoAbnormalityWasFoundTxt);
                UpdateSource();
            }
        }

        /// <summary>
        /// 未见异常（源）
        /// </summary>
        public virtual ObservableCollection<BadrsnsDTO> NoAbnormalityWasFoundSourceList
        {
            get { return _noAbnormalityWasFoundSourceList; }
            set
            {
                _noAbnormalityWasFoundSourceList = value;
                RaisePropertyChanged(() => NoAbnormalityWasFoundSourceList);
            }
        }

        /// <summary>
        /// 医生建议
        /// </summary>
        public virtual ObservableCollection<MedicalAdviceDTO> MedicalAdvicesList
        {
            get { return _medicalAdvicesList; }
            set
            {
                _medicalAdvicesList = value;
                RaisePropertyChanged(() => MedicalAdvicesList);
            }
        }

        /// <summary>
        /// 复查
        /// </summary>
        public virtual string ReviewTxt
        {
            get { return _reviewTxt; }
            set
            {
                _reviewTxt = value;
                RaisePropertyChanged(() => ReviewTxt);
                UpdateSource();
            }
        }


        /// <summary>
        /// 复查（源）
        /// </summary>
        public virtual ObservableCollection<BadrsnsDTO> ReviewSourceList
        {
            get { return _reviewSourceList; }
            set
            {
                _reviewSourceList = value;
                RaisePropertyChanged(() => ReviewSourceList);
            }
        }

        /// <summary>
        /// False when Detailed gets a null row, and true once a record is selected.
        /// </summary>
        public virtual bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }

        /// <summary>
        /// Remark that accompanies the other-diseases findings. It is stored on each other-diseases
        /// result row.
        /// </summary>
        public virtual string OtherDiseasesText
        {
            get { return _otherDiseasesText; }
            set
            {
                _otherDiseasesText = value;
                RaisePropertyChanged(() => OtherDiseasesText);
            }
        }


        /// <summary>
        /// Subtree found by name in Init. If the dictionary has no root with that name it is null,
        /// and Init, Contraindications and Detailed all dereference it.
        /// </summary>
        public virtual CodeDictTreeModel ContraindicationsList
        {
            get { return _contraindicationsList; }
            set
            {
                _contraindicationsList = value;
                RaisePropertyChanged(() => ContraindicationsList);
            }
        }

        /// <summary>
        /// 职业禁忌证（源）
        /// </summary>
        public virtual ObservableCollection<BadrsnsDTO> ContraindicationsSourceList
        {
            get { return _contraindicationsSourceList; }
            set
            {
                _contraindicationsSourceList = value;
                RaisePropertyChanged(() => ContraindicationsSourceList);
            }
        }

        public virtual CodeDictTreeModel SuspectedList
        {
            get { return _suspectedList; }
            set
            {
                _suspectedList = value;
                RaisePropertyChanged(() => SuspectedList);
            }
        }

        /// <summary>
        /// 疑似职业病（源）
        /// </summary>
        public virtual ObservableCollection<BadrsnsDTO> SuspectedSourceList
        {
            get { return _suspectedSourceList; }
            set
            {
                _suspectedSourceList = value;
                RaisePropertyChanged(() => SuspectedSourceList);
            }
        }


        /// <summary>
        /// 职业禁忌证搜索
        /// </summary>
        public virtual string ContraindicationscheckSearch
        {
            get { return _contraindicationscheckSearch; }
            set
            {
                _contraindicationscheckSearch = value;
                // Filters the checklist before raising the change, so the view sees the new list
                // as soon as the search text updates.
                SearchContraindicationscheck(value);
                RaisePropertyChanged(() => ContraindicationscheckSearch);
            }
        }

        /// <summary>
        /// 疑似职业病搜索
        /// </summary>
        public virtual string SuspectedcheckSearch
        {
            get { return _suspectedcheckSearch; }
            set
            {
                _suspectedcheckSearch = value;

                // Rebuilds SuspectedcheckDtoList from SuspectedcheckAllList before raising the
                // change.
                SearchSuspectedcheck(value);
                RaisePropertyChanged(() => SuspectedcheckSearch);
            }
        }

        /// <summary>
        /// 未见异常
        /// </summary>
        public virtual bool IsNoabnormal
        {
            get { return _isNoabnormal; }
            set
            {
                _isNoabnormal = value;

                // A checked box expands the panel to 104, and an unchecked box returns it to 40.
                // The three disease panels below use 220 because they hold larger pickers.
                if (value == true)
                {
                    NormalHeight = 104;
                }
                else
                {
                    NormalHeight = 40;
                }

                RaisePropertyChanged(() => IsNoabnormal);
            }
        }

        public virtual int NormalHeight
        {
            get { return _normalHeight; }
            set
            {
                _normalHeight = value;
                RaisePropertyChanged(() => NormalHeight);
            }
        }

        /// <summary>
        /// 复查
        /// </summary>
        public virtual bool Reviewcheck
        {
            get { return _reviewcheck; }
            set
            {
                _reviewcheck = value;

                if (value == true)
                {
                    ReviewcheckHeight = 104;
                }
                else
                {
                    ReviewcheckHeight = 40;
                }

                RaisePropertyChanged(() => Reviewcheck);
            }
        }

        public virtual int ReviewcheckHeight
        {
            get { return _reviewcheckHeight; }
            set
            {
                _reviewcheckHeight = value;
                RaisePropertyChanged(() => ReviewcheckHeight);
            }
        }

        /// <summary>
        /// 其他疾病
        /// </summary>
        public virtual bool OtherDiseasescheck
        {
            get { return _otherDiseasescheck; }
            set
            {
                _otherDiseasescheck = value;

                if (value == true)
                {
                    OtherDiseasescheckHeight = 220;
                }
                else
                {
                    OtherDiseasescheckHeight = 40;
                }

                RaisePropertyChanged(() => OtherDiseasescheck);
            }
        }

        public virtual int OtherDiseasescheckHeight
        {
            get { return _otherDiseasescheckHeight; }
            set
            {
                _otherDiseasescheckHeight = value;
                RaisePropertyChanged(() => OtherDiseasescheckHeight);
            }
        }

        /// <summary>
        /// 职业禁忌证
        /// </summary>
        public virtual bool Contraindicationscheck
        {
            get { return _contraindicationscheck; }
            set
            {
                _contraindicationscheck = value;
                if (value == true)
                {
                    ContraindicationscheckHeight = 220;
                }
                else
                {
                    ContraindicationscheckHeight = 40;
                }

                RaisePropertyChanged(() => Contraindicationscheck);
            }
        }

        public virtual int ContraindicationscheckHeight
        {
            get { return _contraindicationscheckHeight; }
            set
            {
                _contraindicationscheckHeight = value;
                RaisePropertyChanged(() => ContraindicationscheckHeight);
            }
        }

        /// <summary>
        /// 疑似职业病
        /// </summary>
        public virtual bool Suspectedcheck
        {
            get { return _suspectedcheck; }
            set
            {
                _suspectedcheck = value;

                if (value == true)
                {
                    SuspectedcheckHeight = 220;
                }
                else
                {
                    SuspectedcheckHeight = 40;
                }

                RaisePropertyChanged(() => Suspectedcheck);
            }
        }

        public virtual int SuspectedcheckHeight
        {
            get { return _suspectedcheckHeight; }
            set
            {
                _suspectedcheckHeight = value;
                RaisePropertyChanged(() => SuspectedcheckHeight);
            }
        }


        /// <summary>
        /// 职业禁忌证
        /// </summary>
        public virtual string ContraindicationsNameTxt
        {
            get { return _contraindicationsNameTxt; }
            set
            {
                _contraindicationsNameTxt = value;
                RaisePropertyChanged(() => ContraindicationsNameTxt);
                UpdateSource();
            }
        }


        /// <summary>
        /// 疑似职业病
        /// </summary>
        public virtual string SuspectedTxt
        {
            get { return _suspectedTxt; }
            set
            {
                _suspectedTxt = value;
                RaisePropertyChanged(() => SuspectedTxt);
                UpdateSource();
            }
        }

        /// <summary>
        /// 全部项目信息
        /// </summary>
        public virtual List<PECodeDictDTO> CodeDictList
        {
            get { return _codeDictList; }
            set
            {
                _codeDictList = value;
                RaisePropertyChanged(() => CodeDictList);
            }
        }

        /// <summary>
        /// Loaded in Init. UpdateReport looks up the PrintReport and SendReportRegisterType entries
        /// here.
        /// </summary>
        public List<ServiceConfigDTO> ServiceConfigs
        {
            get { return _serviceConfigs; }
            set
            {
                _serviceConfigs = value;
                RaisePropertyChanged(() => ServiceConfigs);
            }
        }

        /// <summary>
        /// Register type dictionary (DJLX). UpdateReport matches the record's RegisterType2 against
        /// DictCode to get the dictionary Id that service configs refer to.
        /// </summary>
        public ObservableCollection<PECodeDictDTO> RegisterTypeDtos
        {
            get { return _registerTypeDtos; }
            set
            {
                _registerTypeDtos = value;
                RaisePropertyChanged(() => RegisterTypeDtos);
            }
        }

        /// <summary>
        /// 体检医师状态列表
        /// </summary>
        public virtual List<PECodeDictDTO> ConditionList
        {
            get { return _conditionList; }
            set
            {
                _conditionList = value;
                RaisePropertyChanged(() => ConditionList);
            }
        }


        /// <summary>
        /// 单位列表
        /// </summary>
        public virtual List<UnitCodeDTO> UnitCodeList
        {
            get { return _unitCodeList; }
            set
            {
                _unitCodeList = value;
                RaisePropertyChanged(() => UnitCodeList);
            }
        }

        /// <summary>
        /// 科室
        /// </summary>
        public virtual List<UnitDeptCodeDTO> UnitDeptCodeList
        {
            get { return _unitDeptCodeList; }
            set
            {
                _unitDeptCodeList = value;
                RaisePropertyChanged(() => UnitDeptCodeList);
            }
        }


        /// <summary>
        /// 职业禁忌证列表
        /// </summary>
        public virtual ObservableCollection<PECodeDictDTO> ContraindicationscheckDtoList
        {
            get { return _contraindicationscheckDtoList; }
            set
            {
                _contraindicationscheckDtoList = value;
                RaisePropertyChanged(() => ContraindicationscheckDtoList);
            }
        }

        /// <summary>
        /// 职业禁忌证所有列表
        /// </summary>
        public virtual ObservableCollection<PECodeDictDTO> ContraindicationsAllList
        {
            get { return _contraindicationsAllList; }
            set
            {
                _contraindicationsAllList = value;
                RaisePropertyChanged(() => ContraindicationsAllList);
            }
        }

        /// <summary>
        /// 疑似职业病所有列表
        /// </summary>
        public virtual ObservableCollection<PECodeDictDTO> SuspectedcheckAllList
        {
            get { return _suspectedcheckAllList; }
            set
            {
                _suspectedcheckAllList = value;
                RaisePropertyChanged(() => SuspectedcheckAllList);
            }
        }


        /// <summary>
        /// 疑似职业病列表
        /// </summary>
        public virtual ObservableCollection<PECodeDictDTO> SuspectedcheckDtoList
        {
            get { return _suspectedcheckDtoList; }
            set
            {
                _suspectedcheckDtoList = value;
                RaisePropertyChanged(() => SuspectedcheckDtoList);
            }
        }

        /// <summary>
        /// 职业检查结果
        /// </summary>
        public virtual List<BadrsnsResultDTO> BadrsnsResultDtos
        {
            get { return _badrsnsResultDtos; }
            set
            {
                _badrsnsResultDtos = value;
                RaisePropertyChanged(() => BadrsnsResultDtos);
            }
        }


        /// <summary>
        /// 登记信息
        /// </summary>
        public virtual RegisterInfoDTO RegisterInfoRecordDto
        {
            get { return _registerInfoRecordDto; }
            set
            {
                _registerInfoRecordDto = value;
                RaisePropertyChanged(() => RegisterInfoRecordDto);
            }
        }

        /// <summary>
        /// 登记表
        /// </summary>
        public virtual MedicalRegisterDTO MedicalRegisterDto
        {
            get { return _medicalRegisterDto; }
            set
            {
                _medicalRegisterDto = value;
                // Raised by string name rather than by expression, so renaming the property needs
                // this literal changed too.
                RaisePropertyChanged("MedicalRegisterDto");
            }
        }


        /// <summary>
        /// 完成总检(button)
        /// </summary>
        public virtual Visibility VisibilityCompleteGeneralInspection
        {
            get { return _visibilityCompleteGeneralInspection; }
            set
            {
                _visibilityCompleteGeneralInspection = value;
                RaisePropertyChanged(() => VisibilityCompleteGeneralInspection);
            }
        }


        /// <summary>
        /// 取消总检(button)
        /// </summary>
        public virtual Visibility VisibilityCancelGeneralInspection
        {
            get { return _visibilityCancelGeneralInspection; }
            set
            {
                _visibilityCancelGeneralInspection = value;
                RaisePropertyChanged(() => VisibilityCancelGeneralInspection);
            }
        }


        /// <summary>
        /// 强制完成(button)
        /// </summary>
        public virtual Visibility VisibilityImplement
        {
            get { return _visibilityImplement; }
            set
            {
                _visibilityImplement = value;
                RaisePropertyChanged(() => VisibilityImplement);
            }
        }


        /// <summary>
        /// 恢复完成(button)
        /// </summary>
        public virtual Visibility VisibilityImplements
        {
            get { return _visibilityImplements; }
            set
            {
                _visibilityImplements = value;
                RaisePropertyChanged(() => VisibilityImplements);
            }
        }


        /// <summary>
        /// 完成审核(button)
        /// </summary>
        public virtual Visibility VisibilityCompleteAudit
        {
            get { return _visibilityCompleteAudit; }
            set
            {
                _visibilityCompleteAudit = value;
                RaisePropertyChanged(() => VisibilityCompleteAudit);
            }
        }


        /// <summary>
        /// 取消审核(button)
        /// </summary>
        public virtual Visibility VisibilityCancelAudit
        {
            get { return _visibilityCancelAudit; }
            set
            {
                _visibilityCancelAudit = value;
                RaisePropertyChanged(() => VisibilityCancelAudit);
            }
        }

        /// <summary>
        /// 完成总检可用性
        /// </summary>
        public virtual bool IsEnabledCompleteGeneralInspection
        {
            get { return _isEnabledCompleteGeneralInspection; }
            set
            {
                _isEnabledCompleteGeneralInspection = value;
                RaisePropertyChanged(() => IsEnabledCompleteGeneralInspection);
            }
        }

        /// <summary>
        /// 取消总检可用性
        /// </summary>
        public virtual bool IsEnabledCancelGeneralInspection
        {
            get { return _isEnabledCancelGeneralInspection; }
            set
            {
                _isEnabledCancelGeneralInspection = value;
                RaisePropertyChanged(() => IsEnabledCancelGeneralInspection);
            }
        }


        /// <summary>
        /// 强制完成可用性
        /// </summary>
        public virtual bool IsEnabledImplement
        {
            get { return _isEnabledImplement; }
            set
            {
                _isEnabledImplement = value;
                RaisePropertyChanged(() => IsEnabledImplement);
            }
        }


        /// <summary>
        /// 恢复完成可用性
        /// </summary>
        public virtual bool IsEnabledImplements
        {
            get { return _isEnabledImplements; }
            set
            {
                _isEnabledImplements = value;
                RaisePropertyChanged(() => IsEnabledImplements);
            }
        }


        /// <summary>
        /// 完成审核可用性
        /// </summary>
        public virtual bool IsEnabledCompleteAudi
        {
            get { return _isEnabledCompleteAudi; }
            set
            {
                _isEnabledCompleteAudi = value;
                RaisePropertyChanged(() => IsEnabledCompleteAudi);
            }
        }


        /// <summary>
        /// 取消审核可用性
        /// </summary>
        public virtual bool IsEnabledCancelAudit
        {
            get { return _isEnabledCancelAudit; }
            set
            {
                _isEnabledCancelAudit = value;
                RaisePropertyChanged(() => IsEnabledCancelAudit);
            }
        }


        /// <summary>
        /// 是否复核
        /// </summary>
        public virtual bool IsReviewing
        {
            get { return _isReviewing; }
            set
            {
                _isReviewing = value;
                RaisePropertyChanged(() => IsReviewing);
            }
        }

        /// <summary>
        /// 时间是否可用
        /// </summary>
        public virtual bool IsEnabledDate
        {
            get { return _isEnabledDate; }
            set
            {
                _isEnabledDate = value;
                RaisePropertyChanged(() => IsEnabledDate);
            }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="unitClientServices"></param>
        /// <param name="unitDeptCodeClientServices"></param>
        /// <param name="unitGroupClientServices"></param>
        /// <param name="medicalAppointmentClientServices"></param>
        /// <param name="patientRegisterClientServices"></param>
        /// <param name="occupationalDiseaseBadrsnsClientServices"></param>
        /// <param name="badrsnsResultClientServices"></param>
        /// <param name="codeDictClientServices"></param>
        /// <param name="employeeClientServices"></param>
        /// <param name="medicalRegisterExtendClientServices"></param>
        /// <param name="medicalArchiveClientServices"></param>
        /// <param name="medicalSummaryClientServices"></param>
        /// <param name="medicalRecordDetailClientServices"></param>
        /// <param name="hisBasicDicClientServices"></param>
        /// <param name="reportClientServices"></param>
        /// <param name="reportTaskClientServices"></param>
        /// <param name="serviceConfigClientServices"></param>
        public GeneralInspectionViewModel(
            UnitClientServices unitClientServices,
            UnitDeptCodeClientServices unitDeptCodeClientServices,
            UnitGroupClientServices unitGroupClientServices,
            MedicalAppointmentClientServices medicalAppointmentClientServices,
            PatientRegisterClientServices patientRegisterClientServices,
            BadrsnsClientServices occupationalDiseaseBadrsnsClientServices,
            BadrsnsResultClientServices badrsnsResultClientServices,
            PECodeDictClientServices codeDictClientServices,
            EmployeeClientServices employeeClientServices,
            MedicalRegisterExtendClientServices medicalRegisterExtendClientServices,
            MedicalArchiveClientServices medicalArchiveClientServices,
            MedicalSummaryClientServices medicalSummaryClientServices,
            MedicalRecordDetailClientServices medicalRecordDetailClientServices,
            HISBasicDicClientServices hisBasicDicClientServices,
            ReportClientServices reportClientServices,
            ReportTaskClientServices reportTaskClientServices,
            ServiceConfigClientServices serviceConfigClientServices)
        {
            // Services are stored before Init runs, because Init immediately calls the employee,
            // dictionary, service-config and unit services.
            _unitClientServices = unitClientServices;
            _unitDeptCodeClientServices = unitDeptCodeClientServices;
            _unitGroupClientServices = unitGroupClientServices;
            _medicalAppointmentClientServices = medicalAppointmentClientServices;
            _patientRegisterClientServices = patientRegisterClientServices;
            // The search DTO gets empty archive and register children so the name and exam-code
            // filter fields can bind without null checks.
            RegisterInfoSearchDto = new RegisterInfoDTO();
            RegisterInfoSearchDto.MedicalArchiveDto = new MedicalArchiveDTO();
            RegisterInfoSearchDto.MedicalRegisterDto = new MedicalRegisterDTO();
            // Fills only dates that are still default(DateTime). On day N the window runs from day
            // N-3 at 00:00:00 to day N at 23:59:59.
            if (RegisterInfoSearchDto.StartDateTime == new DateTime())
            {
                RegisterInfoSearchDto.StartDateTime =
                    DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd 00:00:00").ToDateTime();
            }

            if (RegisterInfoSearchDto.EndDateTime == new DateTime())
            {
                RegisterInfoSearchDto.EndDateTime = DateTime.Now.ToString("yyyy-MM-dd 23:59:59").ToDateTime();
            }

            _badrsnsClientServices = occupationalDiseaseBadrsnsClientServices;
            _badrsnsResultClientServices = badrsnsResultClientServices;
            _codeDictClientServices = codeDictClientServices;
            _employeeClientServices = employeeClientServices;
            _medicalRegisterExtendClientServices = medicalRegisterExtendClientServices;
            _medicalArchiveClientServices = medicalArchiveClientServices;
            _medicalSummaryClientServices = medicalSummaryClientServices;
            _medicalRecordDetailClientServices = medicalRecordDetailClientServices;
            _hisBasicDicClientServices = hisBasicDicClientServices;
            _reportTaskClientServices = reportTaskClientServices;
            _reportClientServices = reportClientServices;
            // Filter values 1 to 5 match stored PEStatus 0 to 4 through PEStatus - 1 in the
            // search, while 6 selects printed rows by PrintMark instead.
            PEStatusList.Add(new SexModel { Name = "全部", Value = 0 });
            PEStatusList.Add(new SexModel { Name = "未检", Value = 1 });
            PEStatusList.Add(new SexModel { Name = "在检", Value = 2 });
            PEStatusList.Add(new SexModel { Name = "待总检", Value = 3 });
            PEStatusList.Add(new SexModel { Name = "已总检", Value = 4 });
            PEStatusList.Add(new SexModel { Name = "已审核", Value = 5 });
            PEStatusList.Add(new SexModel { Name = "已打印", Value = 6 });

            _serviceConfigClientServices = serviceConfigClientServices;

            // Init's Task is not awaited, so the dictionary and employee lists fill in after the
            // constructor returns. Code that runs right after construction cannot rely on
            // CodeDictList being loaded.
            Init();
            if (RegisterInfoSearchDtoList.Count > 0)
            {
                InitOccupationalDiseaseSearch();
            }
        }

        #endregion
        #region 方法

        /// <summary>
        /// 查询登记记录
        /// </summary>
        /// <returns></returns>
        public async Task InitOccupationalDiseaseSearch()
        {
            // Shows the busy indicator. The finally block hides it again even if the query throws.
            var mainWindowViewModel = ViewModelLocator.MainWindowViewModel;
            mainWindowViewModel.WaitIndicator(true, "数据加载中");
            try
            {
            await Task.Run(async () =>
            {
                // Normalizes the chosen dates to whole days, so a picked end date includes
                // everything up to 23:59:59 on that day.
                RegisterInfoSearchDto.StartDateTime =
                    RegisterInfoSearchDto.StartDateTime.ToString("yyyy-MM-dd 00:00:00").ToDateTime();
                RegisterInfoSearchDto.EndDateTime =
                    RegisterInfoSearchDto.EndDateTime.ToString("yyyy-MM-dd 23:59:59").ToDateTime();
                // The server query returns rows for the date window and other search fields. Every
                // filter below is applied on the client.
                var registerInfoSearchDtos = new ObservableCollection<RegisterInfoSearchDTO>(
                    await _patientRegisterClientServices.GetRegisterInfoSearchsDto(RegisterInfoSearchDto));
                // Rows whose RegisterType2 is "5" are always excluded, whatever filter is chosen.
                registerInfoSearchDtos = new ObservableCollection<RegisterInfoSearchDTO>(
                    registerInfoSearchDtos.Where(q => q.RegisterType2 != "5"));
                // A filter of 0 means all statuses. For example, filter 4 keeps rows with stored
                // PEStatus 3, the value CompleteGeneralInspectionCmd writes.
                if (PEStatus != 0)
                {
                    // Filter 6 ignores PEStatus and keeps only rows with PrintMark "1".
                    if (PEStatus == 6)
                    {
                        registerInfoSearchDtos = new ObservableCollection<RegisterInfoSearchDTO>(
                            registerInfoSearchDtos.Where(q => q.PrintMark == "1"));
                    }
                    else
                    {
                        registerInfoSearchDtos = new ObservableCollection<RegisterInfoSearchDTO>(
                            registerInfoSearchDtos.Where(q => q.PEStatus == PEStatus - 1));
                    }
                }

                // The trimmed check makes the "all" entry's single-space code count as no filter.
                if (!string.IsNullOrEmpty(RegisterType2) && !string.IsNullOrEmpty(RegisterType2.Trim()))
                {
                    registerInfoSearchDtos = new ObservableCollection<RegisterInfoSearchDTO>(
                        registerInfoSearchDtos.Where(q => q.RegisterType2 == RegisterType2));
                }

                // The list is replaced as a whole inside the worker task, so bindings get one
                // change notification for the final filtered result.
                RegisterInfoSearchDtoList = registerInfoSearchDtos;
            });
            }
            finally
            {
            mainWindowViewModel.WaitIndicator(false, "数据加载中");
            }
        }

        /// <summary>
        /// 初始化基础数据
        /// </summary>
        /// <returns></returns>
        public async Task Init()
        {
            // One employee fetch feeds both doctor lists, split by the inspection and audit flags.
            var employeeDtos = await _employeeClientServices.GetEmployee();
            EmployeeDtos = new ObservableCollection<HREmployeeDTO>(
                employeeDtos.Where(q => q.GeneralInspectionAuthority == "1").ToList());
            ExamineEmployeeDtos = new ObservableCollection<HREmployeeDTO>(
                employeeDtos.Where(q => q.AuditPower == "1").ToList());
            // CodeDictList must be assigned before the lookups below, because
            // GetPECodeDictDtoByPidPinyin and treeSelects read it.
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
            ServiceConfigs = await _serviceConfigClientServices.GetAllServiceConfigs();
            // Register types come from the dictionary root whose pinyin code is DJLX, ordered by
            // Sort.
            RegisterTypeDtos = new ObservableCollection<PECodeDictDTO>(
                GetPECodeDictDtoByPidPinyin("DJLX").OrderBy(q => q.Sort));
            ConditionList = GetPECodeDictDtoByPidPinyin("BLJKZTJ");
            // The "all" choice uses DictCode " " so the search treats it as no filter. It is added
            // before the real types, so it appears first.
            RegisterType2Dtos.Add(new PECodeDictDTO { DictName = "全部", DictCode = " " });
            foreach (var registerType in GetPECodeDictDtoByPidPinyin("DJLX").OrderBy(q => q.Sort).ToList())
            {
                RegisterType2Dtos.Add(registerType);
            }

            UnitCodeList = await _unitClientServices.GetAllUnitCodes();
            // Builds the tree from every root (ParentId 0), then picks the two disease subtrees by
            // their exact names.
            var codeDictTree = treeSelects(CodeDictList.Where(q => q.ParentId == 0).ToList());
            ContraindicationsList = codeDictTree.FirstOrDefault(q => q.Name == "职业禁忌证");
            SuspectedList = codeDictTree.FirstOrDefault(q => q.Name == "疑似职业病");
            // Flat lists of the direct children of each subtree. The search methods filter these
            // lists and never the tree.
            ContraindicationsAllList = new ObservableCollection<PECodeDictDTO>(
                CodeDictList.Where(q => q.ParentId == ContraindicationsList.Id).ToList());
            SuspectedcheckAllList = new ObservableCollection<PECodeDictDTO>(
                CodeDictList.Where(q => q.ParentId == SuspectedList.Id).ToList());
        }

        /// <summary>
        /// 重置职业禁忌证列表
        /// </summary>
        /// <param name="tabooName"></param>
        public void Contraindications(string tabooName)
        {
            // Rebuilds the checklist from the dictionary children of the contraindications subtree
            // and clears every IsChecked flag, so Detailed can re-check only what the saved
            // results name.
            ContraindicationscheckDtoList = new ObservableCollection<PECodeDictDTO>();
            ContraindicationscheckDtoList = new ObservableCollection<PECodeDictDTO>(
                CodeDictList.Where(q => q.ParentId == ContraindicationsList.Id).ToList());
            foreach (var contraindicationscheckDto in ContraindicationscheckDtoList)
            {
                contraindicationscheckDto.IsChecked = false;
            }
        }

        /// <summary>
        /// 重置疑似职业病列表
        /// </summary>
        /// <param name="tabooName"></param>
        public void Suspected(string tabooName)
        {
            // Rebuilds the suspected-disease checklist from the dictionary and unchecks every
            // entry before Detailed applies saved results.
            SuspectedcheckDtoList = new ObservableCollection<PECodeDictDTO>();
            SuspectedcheckDtoList = new ObservableCollection<PECodeDictDTO>(
                CodeDictList.Where(q => q.ParentId == SuspectedList.Id).ToList());
            foreach (var suspectedcheckDto in SuspectedcheckDtoList)
            {
                suspectedcheckDto.IsChecked = false;
            }
        }

        /// <summary>
        /// 根据父级拼音码获取字典子项
        /// </summary>
        /// <param name="pinyin"></param>
        /// <returns></returns>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            try
            {
                // Finds the root entry (ParentId 0) with the given pinyin code and returns its
                // direct children. For example, "DJLX" yields the register types.
                var codeDict = CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0);
                if (codeDict == null)
                {
                    // An unknown code gives an empty list rather than null, so callers can chain
                    // OrderBy or FirstOrDefault.
                    return new List<PECodeDictDTO>();
                }

                return CodeDictList.Where(q => q.ParentId == codeDict.Id).ToList();
            }
            catch (Exception)
            {
                // Any exception, such as CodeDictList not loaded yet, also yields an empty list.
                return new List<PECodeDictDTO>();
            }
        }

        /// <summary>
        /// 构建字典树
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public ObservableCollection<CodeDictTreeModel> treeSelects(List<PECodeDictDTO> query)
        {
            // Recursive depth-first build. Each node's children are found by scanning CodeDictList
            // for its Id, so the cost grows with nodes times dictionary size.
            var treeModels = new ObservableCollection<CodeDictTreeModel>();
            for (int i = 0; i < query.Count; i++)
            {
                var parent = query[i];
                var children = CodeDictList.Where(q => q.ParentId == parent.Id).ToList();
                var treeModel = new CodeDictTreeModel
                {
                    Id = parent.Id,
                    Name = parent.DictName,
                    DictCode = parent.DictCode,
                    ParentId = parent.ParentId
                };
                // Leaves get Children = null rather than an empty collection, so code walking the
                // tree must test for null before iterating.
                if (children.Count != 0)
                {
                    treeModel.Children = treeSelects(children);
                }
                else
                {
                    treeModel.Children = null;
                }

                treeModels.Add(treeModel);
            }

            return treeModels;
        }

        /// <summary>
        /// 绑定职业禁忌证搜索
        /// </summary>
        private void SearchContraindicationscheck(string contraindicationscheckSearch)
        {
            // A null or empty search restores the full list. Otherwise it keeps entries whose
            // DictName contains the text as an ordinal, case-sensitive substring.
            if (contraindicationscheckSearch != null && contraindicationscheckSearch.Length > 0)
            {
                ContraindicationscheckDtoList = new ObservableCollection<PECodeDictDTO>(ContraindicationsAllList
                    .Where(q => q.DictName.Contains(contraindicationscheckSearch)).ToList());
            }
            else
            {
                ContraindicationscheckDtoList = new ObservableCollection<PECodeDictDTO>(ContraindicationsAllList);
            }
        }

        /// <summary>
        /// 搜索疑似职业病
        /// </summary>
        /// <param name="suspectedcheckSearch"></param>
        private void SearchSuspectedcheck(string suspectedcheckSearch)
        {
            // Works the same way as the contraindication search, but over the suspected-disease
            // entries.
            if (suspectedcheckSearch != null && suspectedcheckSearch.Length > 0)
            {
                SuspectedcheckDtoList = new ObservableCollection<PECodeDictDTO>(SuspectedcheckAllList
                    .Where(q => q.DictName.Contains(suspectedcheckSearch)).ToList());
            }
            else
            {
                SuspectedcheckDtoList = new ObservableCollection<PECodeDictDTO>(SuspectedcheckAllList);
            }
        }

        #endregion

        #region 命令

        /// <summary>
        /// 查看详细
        /// </summary>
        public RelayCommand<RegisterInfoSearchDTO> DetailedCmd => new Lazy<RelayCommand<RegisterInfoSearchDTO>>(() =>
        {
            // Each read of DetailedCmd creates a new Lazy and a new command, so nothing is cached
            // between reads.
            return new RelayCommand<RegisterInfoSearchDTO>(DetailedAsync);
        }).Value;

        /// <summary>
        /// async void adapter so RelayCommand can start the Task-returning Detailed. Detailed
        /// catches and logs its own exceptions.
        /// </summary>
        private async void DetailedAsync(RegisterInfoSearchDTO registerInfoDto)
        {
            await Detailed(registerInfoDto);
        }

        /// <summary>
        /// 加载详细信息
        /// </summary>
        /// <param name="registerInfoDto"></param>
        /// <returns></returns>
        public async Task Detailed(RegisterInfoSearchDTO registerInfoDto)
        {
            try
            {
                // Only one hard-coded user id may edit the dates. Every other user gets them
                // read-only.
                if (LoginUserInstanceModel.UserId == "100025")
                {
                    IsEnabledDate = true;
                }
                else
                {
                    IsEnabledDate = false;
                }

                // Every selection gets a fresh, empty advice list. AddExceptionCmd returns early
                // while this is null, so adding advice depends on Detailed having run.
                MedicalAdvicesList = new ObservableCollection<MedicalAdviceDTO>();
                // Clearing the selection resets all findings and disables editing without calling
                // any service.
                if (registerInfoDto == null)
                {
                    IsEnabled = false;
                    IsNoabnormal = false;
                    Reviewcheck = false;
                    Suspectedcheck = false;
                    OtherDiseasescheck = false;
                    Contraindicationscheck = false;
                    NoAbnormalityWasFoundTxt = "";
                    ContraindicationsNameTxt = "";
                    OtherDiseasesTxt = "";
                    OtherDiseasesText = "";
                    ReviewTxt = "";
                    SuspectedTxt = "";
                    return;
                }

                // Flag goes to "0" before any remote call and back to "1" only after every saved
                // result has been applied.
                Flag = "0";
                // Resets both checklists before the saved results re-check their entries below.
                Suspected("");
                Contraindications("");
                IsEnabled = true;
                IsNoabnormal = false;
                Reviewcheck = false;
                Suspectedcheck = false;
                OtherDiseasescheck = false;
                Contraindicationscheck = false;
                // Each of these setters calls UpdateSource, so the source lists are rebuilt
                // several times. The later assignments of the source lists override them.
                NoAbnormalityWasFoundTxt = "";
                ContraindicationsNameTxt = "";
                OtherDiseasesTxt = "";
                OtherDiseasesText = "";
                ReviewTxt = "";
                SuspectedTxt = "";
                var medicalRegisterDto =
                    await _patientRegisterClientServices.GetMedicalRegisterByIdPECode(registerInfoDto.PECode);
                // A stored IsReviewing of 1 means review is already done, so the review action is
                // disabled. Any other value enables it.
                if (medicalRegisterDto.IsReviewing == 1)
                {
                    IsReviewing = false;
                }
                else
                {
                    IsReviewing = true;
                }

                // Fills the archive on the existing object and then reassigns it, which raises the
                // change notification for bindings on RegisterInfoRecordDto.
                var registerInfoRecordDto = RegisterInfoRecordDto;
                registerInfoRecordDto.MedicalArchiveDto =
                    await _medicalArchiveClientServices.GetMedicalArchiveByIdArchiveCode(medicalRegisterDto.ArchiveCode);
                RegisterInfoRecordDto = registerInfoRecordDto;
                MedicalRegisterExtendDto =
                    await _medicalRegisterExtendClientServices.GetMedicalRegisterExtend(registerInfoDto.PECode);
                if (medicalRegisterDto.CheckType == ExtensionsConvert.EnumValueToString(CheckTypeEnum.Occupational))
                {
                    IsRiskFactorsVisibility = Visibility.Visible;
                }
                else
                {
                    IsRiskFactorsVisibility = Visibility.Hidden;
                }

                // IsGeneralInspection "9" is the value CompleteGeneralInspectionCmd writes:
                // inspection is done and awaiting audit. Cancelling the inspection and completing
                // the audit become available.
                if (medicalRegisterDto.IsGeneralInspection == "9")
                {
                    VisibilityCompleteGeneralInspection = Visibility.Hidden;
                    VisibilityCancelGeneralInspection = Visibility.Visible;
                    VisibilityCompleteAudit = Visibility.Visible;
                    VisibilityCancelAudit = Visibility.Hidden;
                    IsEnabledCompleteAudi = true;
                    IsEnabledCancelGeneralInspection = true;
                }

                // "1" is the value CompleteAuditCmd writes. Only cancel audit is enabled, and
                // cancelling the inspection is disabled until the audit is withdrawn.
                if (medicalRegisterDto.IsGeneralInspection == "1")
                {
                    VisibilityCompleteAudit = Visibility.Hidden;
                    VisibilityCancelAudit = Visibility.Visible;
                    VisibilityCompleteGeneralInspection = Visibility.Hidden;
                    VisibilityCancelGeneralInspection = Visibility.Visible;
                    IsEnabledCancelGeneralInspection = false;
                    IsEnabledCancelAudit = true;
                }

                // "0" is the value CancelGeneralInspectionCmd writes. Completing the inspection is
                // enabled and the audit button is shown but disabled. Any other value leaves the
                // buttons as they were for the previous record.
                if (medicalRegisterDto.IsGeneralInspection == "0")
                {
                    VisibilityCompleteAudit = Visibility.Visible;
                    VisibilityCompleteGeneralInspection = Visibility.Visible;
                    VisibilityCancelGeneralInspection = Visibility.Hidden;
                    VisibilityCancelAudit = Visibility.Hidden;
                    IsEnabledCompleteAudi = false;
                    IsEnabledCompleteGeneralInspection = true;
                }

                MedicalSummaryList =
                    await _medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(medicalRegisterDto.PECode);
                // Any force-ended summary shows the restore button instead of force-complete. Both
                // are enabled only while the row's status is below 3, that is, before the
                // inspection is completed.
                if (MedicalSummaryList.Where(q => q.ForcedEnd == "1").ToList().Count > 0)
                {
                    if (registerInfoDto.PEStatus < 3)
                    {
                        VisibilityImplements = Visibility.Visible;
                        VisibilityImplement = Visibility.Hidden;
                        IsEnabledImplements = true;
                        IsEnabledImplement = true;
                    }
                    else
                    {
                        VisibilityImplements = Visibility.Visible;
                        VisibilityImplement = Visibility.Hidden;
                        IsEnabledImplements = false;
                        IsEnabledImplement = false;
                    }
                }
                else
                {
                    // With nothing force-ended, only the force-complete button is offered.
                    VisibilityImplements = Visibility.Hidden;
                    VisibilityImplement = Visibility.Visible;
                    IsEnabledImplement = true;
                }

                // A missing inspection date defaults to now. It is kept in memory and is persisted
                // only when SaveCmd writes the register.
                if (!medicalRegisterDto.GeneralInspectionDate.HasValue)
                {
                    medicalRegisterDto.GeneralInspectionDate = DateTime.Now;
                }

                MedicalRegisterDto = medicalRegisterDto;
                var badrsnsDtos = await _badrsnsClientServices.GetBadrsns(registerInfoDto.PECode);
                RiskFactorsList = new ObservableCollection<BadrsnsDTO>(badrsnsDtos);
                // Risk factors with code "999" are dropped before the lists are built, so they can
                // never be chosen in any category.
                RiskFactorsList = new ObservableCollection<BadrsnsDTO>(
                    RiskFactorsList.Where(q => q.RiskFactorsCode != "999").ToList());
                // All five pick lists start as copies of the full risk factor list. The text
                // setters below then narrow them through UpdateSource.
                OtherDiseasesSourceList = new ObservableCollection<BadrsnsDTO>(RiskFactorsList);
                NoAbnormalityWasFoundSourceList = new ObservableCollection<BadrsnsDTO>(RiskFactorsList);
                ReviewSourceList = new ObservableCollection<BadrsnsDTO>(RiskFactorsList);
                ContraindicationsSourceList = new ObservableCollection<BadrsnsDTO>(RiskFactorsList);
                SuspectedSourceList = new ObservableCollection<BadrsnsDTO>(RiskFactorsList);

                var badrsnsResults = await _badrsnsResultClientServices.GetBadrsnsResult(registerInfoDto.PECode);
                // Rebuilds each category's text from the saved results by appending "name;". Two
                // no-abnormality results A and B give "A;B;".
                foreach (var badrsnsResult in badrsnsResults)
                {
                    if (badrsnsResult.CodeType == ((int)BadrsnsResultType.NoAbnormalityWasFound).ToString())
                    {
                        NoAbnormalityWasFoundTxt += badrsnsResult.RiskFactorsName + ";";
                        IsNoabnormal = true;
                    }

                    if (badrsnsResult.CodeType == ((int)BadrsnsResultType.Review).ToString())
                    {
                        ReviewTxt += badrsnsResult.RiskFactorsName + ";";
                        Reviewcheck = true;
                    }

                    if (badrsnsResult.CodeType == ((int)BadrsnsResultType.OtherDiseases).ToString())
                    {
                        OtherDiseasesTxt += badrsnsResult.RiskFactorsName + ";";
                        // Every other-diseases result carries the same remark from SaveCmd, so
                        // keeping the last one read restores the text.
                        OtherDiseasesText = badrsnsResult.Remark;
                        OtherDiseasescheck = true;
                    }

                    if (badrsnsResult.CodeType == ((int)BadrsnsResultType.Suspected).ToString())
                    {
                        // SaveCmd writes one suspected row per risk factor and per checked
                        // disease, so one name can appear in several rows. It is appended only the
                        // first time.
                        if (SuspectedTxt.Split(";").Where(q => q != "").ToList()
                                .Count(q => q == badrsnsResult.RiskFactorsName) == 0)
                        {
                            SuspectedTxt += badrsnsResult.RiskFactorsName + ";";
                        }

                        // The row's Remark holds the disease dictionary Id that SaveCmd stored. It
                        // is matched to a subtree child and then, by name, to the checklist entry
                        // so both show as checked.
                        var suspected = SuspectedList.Children
                            .FirstOrDefault(q => q.Id.ToString() == badrsnsResult.Remark);
                        suspected.IsChecked = true;
                        SuspectedcheckDtoList.FirstOrDefault(q => q.DictName == suspected.Name).IsChecked = true;
                        Suspectedcheck = true;
                    }

                    // Contraindication rows are handled the same way: the name is deduplicated and
                    // the Remark Id re-checks the tree child and the checklist entry.
                    if (badrsnsResult.CodeType == ((int)BadrsnsResultType.Contraindications).ToString())
                    {
                        if (ContraindicationsNameTxt.Split(";").Where(q => q != "").ToList()
                                .Count(q => q == badrsnsResult.RiskFactorsName) == 0)
                        {
                            ContraindicationsNameTxt += badrsnsResult.RiskFactorsName + ";";
                        }

                        var contraindications = ContraindicationsList.Children
                            .FirstOrDefault(q => q.Id.ToString() == badrsnsResult.Remark);
                        contraindications.IsChecked = true;
                        ContraindicationscheckDtoList.FirstOrDefault(q => q.DictName == contraindications.Name)
                            .IsChecked = true;
                        Contraindicationscheck = true;
                    }
                }

                Flag = "1";
            }
            catch (Exception e)
            {
                // Any failure is only logged. The screen keeps whatever state was applied before
                // the exception, and Flag stays "0".
                log.Error("总检诊台查看详细报错：" + DateTime.Now + ":" + e);
            }
        }


        /// <summary>
        /// 打开项目明细结果
        /// </summary>
        public RelayCommand<RegisterInfoSearchDTO> OpenProjectDetailedResultsCmd => _openProjectDetailedResultsCmd ??=
            new RelayCommand<RegisterInfoSearchDTO>(
                async (registerInfoSearchDto) =>
                {
                    // Created once through ??= and reused. A null row does nothing.
                    try
                    {
                        if (registerInfoSearchDto != null)
                        {
                            var projectDetailedResults = new ProjectDetailedResults();
                            var projectDetailedResultsViewModel = ViewModelLocator.Resolve<ProjectDetailedResultsViewModle>();
                            // The resolved view model is initialised with the exam code before the
                            // window opens. ShowDialog blocks until the window is closed.
                            projectDetailedResultsViewModel.Init(registerInfoSearchDto.PECode);
                            projectDetailedResults.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            projectDetailedResults.ShowDialog();
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error("总检诊台打开详细报错：" + DateTime.Now + ":" + e);
                    }
                });


        private RelayCommand<RegisterInfoSearchDTO> _openProjectDetailedResultsCmd;

        /// <summary>
        /// 搜索
        /// </summary>
        public RelayCommand SearchCmd
        {
            // Builds a new command on every read, like DetailedCmd.
            get { return new Lazy<RelayCommand>(() => { return new RelayCommand(Search); }).Value; }
        }

        private async void Search()
        {
            try
            {
                // Runs the server query and status filters first, then narrows the result locally
                // by name and exam code.
                await InitOccupationalDiseaseSearch();

                // A non-empty name filter drops rows with no name, then keeps those whose name
                // contains the text. The exam-code filter below works the same way.
                if (RegisterInfoSearchDto.MedicalArchiveDto.Name != null &&
                    RegisterInfoSearchDto.MedicalArchiveDto.Name != "")
                {
                    RegisterInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(
                        RegisterInfoSearchDtoList.Where(q => q.Name != null));
                    RegisterInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(
                        RegisterInfoSearchDtoList.Where(q =>
                            q.Name.Contains(RegisterInfoSearchDto.MedicalArchiveDto.Name)));
                }

                if (RegisterInfoSearchDto.MedicalRegisterDto.PECode != null &&
                    RegisterInfoSearchDto.MedicalRegisterDto.PECode != "")
                {
                    RegisterInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(
                        RegisterInfoSearchDtoList.Where(q => q.PECode != null));
                    RegisterInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(
                        RegisterInfoSearchDtoList.Where(q =>
                            q.PECode.Contains(RegisterInfoSearchDto.MedicalRegisterDto.PECode)));
                }
            }
            catch (Exception e)
            {
                // Search failures are logged without notifying the user.
                log.Error("总检诊台搜索报错：" + DateTime.Now + ":" + e);
            }
        }

        /// <summary>
        /// Backing fields for commands created on first use through ??=, so each command object is
        /// built once per view model.
        /// </summary>
        private RelayCommand _forceCompletionCmd;
        private RelayCommand _restoreCompletionCmd;
        private RelayCommand _generateReportCmd;
        private RelayCommand _automaticGeneralInspectionCmd;
        private RelayCommand _completeGeneralInspectionCmd;
        private RelayCommand _cancelGeneralInspectionCmd;
        private RelayCommand _completeAuditCmd;
        private RelayCommand _reviewingCmd;
        private RelayCommand _cancelAuditCmd;

        /// <summary>
        /// 强制完成
        /// </summary>
        public RelayCommand ForceCompletionCmd => _forceCompletionCmd ??= new RelayCommand(
            async () =>
            {
                // Runs only after the user confirms in the dialog.
                if (MessageBox.Show("是否将其他还没填的项目变成未检? ", "对话框标题", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) ==
                    System.Windows.Forms.DialogResult.OK)
                {
                    var saveMedicalRecordDetailDto = new List<MedicalRecordDetailDTO>();
                    var saveMedicalSummaryDto = new List<MedicalSummaryDTO>();
                    // Summaries and details are reloaded from the server, so the loop works on
                    // current data rather than on what Detailed loaded.
                    MedicalSummaryList =
                        await _medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(
                            MedicalRegisterDto.PECode);

                    List<MedicalRecordDetailDTO> medicalRecordDetailDtos =
                        await _medicalRecordDetailClientServices.GetMedicalRecordDetailListByIdPECode(
                            MedicalRegisterDto.PECode);
                    AllMedicalRecordDetail = new ObservableCollection<MedicalRecordDetailDTO>(medicalRecordDetailDtos);
                    foreach (var medicalSummary in MedicalSummaryList)
                    {
                        // A SettlementMark other than "1" or "2" counts as unfinished. Such a
                        // summary is force-ended with the "未检" text and stamped with the current
                        // user.
                        if (medicalSummary.SettlementMark != "1" && medicalSummary.SettlementMark != "2")
                        {
                            medicalSummary.ForcedEnd = "1";
                            medicalSummary.SettlementMark = "1";
                            medicalSummary.Summary = "未检";
                            medicalSummary.SummaryDate = DateTime.Now;
                            medicalSummary.SummaryDoctor = LoginUserInstanceModel.UserId;
                            medicalSummary.SummaryDoctorName = LoginUserInstanceModel.UserName;
                            medicalSummary.Reviser = LoginUserInstanceModel.UserId;
                            // Takes the combination's detail rows, excluding the one whose
                            // ProjectNumber equals the combination number itself. Every remaining
                            // row gets the result "未检".
                            MedicalRecordDetailList = new ObservableCollection<MedicalRecordDetailDTO>(
                                AllMedicalRecordDetail.Where(q =>
                                    q.CombinationCode == medicalSummary.CombinationNumber.Trim() &&
                                    q.ProjectNumber != medicalSummary.CombinationNumber.Trim()).ToList());
                            if (MedicalRecordDetailList != null)
                            {
                                foreach (var medicalRecordDetail in MedicalRecordDetailList)
                                {
                                    medicalRecordDetail.Result = "未检";
                                    saveMedicalRecordDetailDto.Add(medicalRecordDetail);
                                }
                            }

                            saveMedicalSummaryDto.Add(medicalSummary);
                        }
                    }

                    // Only the changed summaries and their detail rows are sent, after which the
                    // buttons switch to offer restore.
                    await _medicalSummaryClientServices.SaveMedicalSummaryDtoList(saveMedicalSummaryDto);
                    _medicalRecordDetailClientServices.UpdateMedicalRecordDetail(saveMedicalRecordDetailDto);
                    VisibilityImplement = Visibility.Hidden;
                    VisibilityImplements = Visibility.Visible;
                    IsEnabledImplements = true;
                }
            });


        /// <summary>
        /// 恢复完成
        /// </summary>
        public RelayCommand RestoreCompletionCmd => _restoreCompletionCmd ??= new RelayCommand(
            async () =>
            {
                if (MessageBox.Show("是否要恢复被强制完成的项目? ", "对话框标题", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) ==
                    System.Windows.Forms.DialogResult.OK)
                {
                    var saveMedicalSummaryDto = new List<MedicalSummaryDTO>();
                    MedicalSummaryList =
                        await _medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(
                            MedicalRegisterDto.PECode);

                    List<MedicalRecordDetailDTO> medicalRecordDetailDtos =
                        await _medicalRecordDetailClientServices.GetMedicalRecordDetailListByIdPECode(
                            MedicalRegisterDto.PECode);
                    AllMedicalRecordDetail = new ObservableCollection<MedicalRecordDetailDTO>(medicalRecordDetailDtos);
                    foreach (var medicalSummary in MedicalSummaryList)
                    {
                        // Only summaries with ForcedEnd "1" are reset. Their SettlementMark goes
                        // back to "0", which makes them unfinished again, so the completion
                        // commands refuse until they are summarised. Detail rows are not touched.
                        if (medicalSummary.ForcedEnd == "1")
                        {
                            medicalSummary.ForcedEnd = null;
                            medicalSummary.SettlementMark = "0";
                            medicalSummary.Summary = null;
                            medicalSummary.SummaryDate = null;
                            medicalSummary.SummaryDoctor = null;
                            medicalSummary.SummaryDoctorName = null;
                            medicalSummary.Reviser = LoginUserInstanceModel.UserId;
                            saveMedicalSummaryDto.Add(medicalSummary);
                        }
                    }

                    await _medicalSummaryClientServices.SaveMedicalSummaryDtoList(saveMedicalSummaryDto);
                    VisibilityImplements = Visibility.Hidden;
                    VisibilityImplement = Visibility.Visible;
                }
            });

        /// <summary>
        /// 生成报告
        /// </summary>
        public RelayCommand GenerateReportCmd => _generateReportCmd ??= new RelayCommand(
            async () =>
            {
                var generateReport = new GenerateReportView();
                var generateReportViewModel = ViewModelLocator.Resolve<GenerateReportViewModel>();
                generateReportViewModel.PECode = MedicalRegisterDto.PECode;
                // The report template depends on the logged-in hospital code. For any other code
                // the resolved view model keeps its own template.
                if (LoginUserInstanceModel.Hospital == "BRIVOTIA")
                {
                    generateReportViewModel.ReportTemplate = "个人健康体检";
                }
                else if (LoginUserInstanceModel.Hospital == "WELNOLIN")
                {
                    generateReportViewModel.ReportTemplate = "总检报告单";
                }


                generateReport.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                generateReport.ShowDialog();
            });

        /// <summary>
        /// 自动总检
        /// </summary>
        public RelayCommand AutomaticGeneralInspectionCmd => _automaticGeneralInspectionCmd ??= new RelayCommand(
            async () =>
            {
                if (MessageBox.Show("是否要自动总检? ", "对话框标题", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) ==
                    System.Windows.Forms.DialogResult.OK)
                {
                    var ni = 1;
                    var nj = 1;
                    MedicalSummaryList =
                        await _medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(
                            MedicalRegisterDto.PECode);
                    // Automatic inspection requires every summary to be finished. Any
                    // SettlementMark "0" stops it with a prompt to force-complete first.
                    if (MedicalSummaryList.FirstOrDefault(q => q.SettlementMark == "0") != null)
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", "还有未完成小结的项目,如果需要自动总检,请选择强制完成");
                        return;
                    }

                    List<MedicalRecordDetailDTO> medicalRecordDetailDtos =
                        await _medicalRecordDetailClientServices.GetMedicalRecordDetailListByIdPECode(
                            MedicalRegisterDto.PECode);
                    AllMedicalRecordDetail = new ObservableCollection<MedicalRecordDetailDTO>(medicalRecordDetailDtos);
                    var overview = "";
                    var proposal = "";
                    foreach (var medicalSummary in MedicalSummaryList)
                    {
                        // Trailing CR, LF and full-width semicolons are trimmed, then one
                        // full-width semicolon is appended, so "心率正常；\r\n" becomes "心率正常；".
                        medicalSummary.Summary = medicalSummary.Summary?.TrimEnd('\r', '\n', '；');
                        medicalSummary.Summary += "；";
                        if (medicalSummary.Summary == null)
                        {
                            if (ni == MedicalSummaryList.Count())
                            {
                                overview +=
                                    ni + "、" + AllMedicalRecordDetail.FirstOrDefault(q =>
                                        q.ProjectNumber.Trim() == medicalSummary.CombinationNumber.Trim())?.EntryName +
                                    "\n未检 ";
                            }
                            else
                            {
                                overview +=
                                    ni + "、" + AllMedicalRecordDetail.FirstOrDefault(q =>
                                        q.ProjectNumber.Trim() == medicalSummary.CombinationNumber.Trim())?.EntryName +
                                    "\n未检 ";
                            }
                        }
                        else
                        {
                            // Entries are numbered "1、", "2、" and so on, with the combination's
                            // entry name (taken from the detail row whose ProjectNumber equals the
                            // combination number) followed by the summary. Every entry except the
                            // last is followed by a blank line.
                            if (ni == MedicalSummaryList.Count())
                            {
                                overview +=
                                    ni + "、" + AllMedicalRecordDetail.FirstOrDefault(q =>
                                        q.ProjectNumber.Trim() == medicalSummary.CombinationNumber.Trim())?.EntryName +
                                    "\n" + medicalSummary.Summary;
                            }
                            else
                            {
                                overview +=
                                    ni + "、" + AllMedicalRecordDetail.FirstOrDefault(q =>
                                        q.ProjectNumber.Trim() == medicalSummary.CombinationNumber.Trim())?.EntryName +
                                    "\n" + medicalSummary.Summary + "\n\n";
                            }
                        }

                        // Advice text is split on '[' and renumbered across all summaries. For
                        // example, "[A]\nx[B]\ny" becomes "1、[A]\nx2、[B]\ny", and nj keeps
                        // counting into the next summary.
                        if (!string.IsNullOrEmpty(medicalSummary.Proposal))
                        {
                            foreach (var medicalSummaryProposal in medicalSummary.Proposal.Split("[")
                                .Where(q => q != "").ToList())
                            {
                                proposal += nj + "、[" + medicalSummaryProposal;
                                nj++;
                            }
                        }

                        ni++;
                    }


                    // The result goes onto a mapped copy that replaces MedicalRegisterDto, so
                    // bindings refresh. Nothing is sent to the server until SaveCmd runs.
                    var medicalRegisterDto = MedicalRegisterDto.MapTo<MedicalRegisterDTO>();
                    medicalRegisterDto.Overview = overview;
                    if (string.IsNullOrEmpty(proposal))
                    {
                        // When no summary carries advice, a fixed no-obvious-abnormality text is
                        // used instead.
                        medicalRegisterDto.Proposal = "未见明显异常";
                    }
                    else
                    {
                        medicalRegisterDto.Proposal = proposal;
                    }

                    MedicalRegisterDto = medicalRegisterDto;
                }
            });

        /// <summary>
        /// 完成总检
        /// </summary>
        public RelayCommand CompleteGeneralInspectionCmd => _completeGeneralInspectionCmd ??= new RelayCommand(
            async () =>
            {
                // Either inspection authority or audit power is enough to complete the inspection.
                if (LoginUserInstanceModel.AuditPower != "1" && LoginUserInstanceModel.GeneralInspectionAuthority != "1")
                {
                    NotificationExtensions.WarningNotificationWindow("提示", "非总检医生和审核医生，无法完成总检");
                    return;
                }

                if (MessageBox.Show("是否要完成总检? ", "对话框标题", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) ==
                    System.Windows.Forms.DialogResult.OK)
                {
                    MedicalSummaryList =
                        await _medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(
                            MedicalRegisterDto.PECode);
                    // The list is refetched, and any unfinished summary blocks completion, just as
                    // in automatic inspection.
                    if (MedicalSummaryList.FirstOrDefault(q => q.SettlementMark == "0") != null)
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", "还有未完成小结的项目,如果需要完成总检,请选择强制完成");
                        return;
                    }

                    // PEStatus 3 and IsGeneralInspection "9" are the values Detailed and the
                    // status filter read as inspected. ChiefExaminer records who completed it, and
                    // SaveCmd and the cancel command check it.
                    MedicalRegisterDto.PEStatus = 3;
                    MedicalRegisterDto.IsGeneralInspection = "9";
                    MedicalRegisterDto.ChiefExaminer = LoginUserInstanceModel.UserId;
                    await _patientRegisterClientServices.UpdatePatientRegister(MedicalRegisterDto);
                    // The register is written first, and then a mapped copy replaces the bound
                    // object so the view picks up the new values.
                    var medicalRegisterDto = MedicalRegisterDto.MapTo<MedicalRegisterDTO>();

                    MedicalRegisterDto = medicalRegisterDto;

                    VisibilityCompleteGeneralInspection = Visibility.Hidden;
                    VisibilityCancelGeneralInspection = Visibility.Visible;

                    IsEnabledCompleteAudi = true;
                    IsEnabledCancelGeneralInspection = true;
                    IsEnabledImplement = false;
                    IsEnabledImplements = false;
                    // The list refresh is started without awaiting it, so the command finishes
                    // while the search is still running.
                    InitOccupationalDiseaseSearch();
                }
            });

        /// <summary>
        /// 取消总检
        /// </summary>
        public RelayCommand CancelGeneralInspectionCmd => _cancelGeneralInspectionCmd ??=
            new RelayCommand(
                async () =>
                {
                    if (LoginUserInstanceModel.AuditPower != "1" &&
                        LoginUserInstanceModel.GeneralInspectionAuthority != "1")
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", "非总检医生和审核医生，无法取消总检");
                        return;
                    }

                    // A doctor with inspection authority only may cancel just their own
                    // inspections. Auditors and one hard-coded user id may cancel anyone's.
                    if (LoginUserInstanceModel.GeneralInspectionAuthority == "1" &&
                        MedicalRegisterDto.ChiefExaminer != LoginUserInstanceModel.UserId
                        && LoginUserInstanceModel.AuditPower != "1"
                        && LoginUserInstanceModel.UserId != "100025")
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", "无法取消他人的总检");
                        return;
                    }

                    if (MessageBox.Show("是否要取消总检? ", "对话框标题", MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Question) ==
                        System.Windows.Forms.DialogResult.OK)
                    {
                        // Sets PEStatus 1, clears ChiefExaminer and sets IsGeneralInspection "0",
                        // the state Detailed shows as not yet inspected.
                        MedicalRegisterDto.PEStatus = 1;
                        MedicalRegisterDto.IsGeneralInspection = "0";
                        MedicalRegisterDto.ChiefExaminer = null;
                        MedicalRegisterDto.GeneralInspectionDate = DateTime.Now;
                        await _patientRegisterClientServices.UpdatePatientRegister(MedicalRegisterDto);
                        var medicalRegisterDto = MedicalRegisterDto.MapTo<MedicalRegisterDTO>();

                        MedicalRegisterDto = medicalRegisterDto;


                        VisibilityCompleteGeneralInspection = Visibility.Visible;
                        VisibilityCancelGeneralInspection = Visibility.Hidden;
                        IsEnabledImplement = true;
                        IsEnabledImplements = true;
                        IsEnabledCompleteAudi = false;
                        IsEnabledCompleteGeneralInspection = true;
                        // After the register update, the server's status-change call runs, and
                        // then the list is refreshed and awaited.
                        await _patientRegisterClientServices.PEStatusChange(MedicalRegisterDto.PECode);
                        await InitOccupationalDiseaseSearch();
                    }
                });

        /// <summary>
        /// 完成审核
        /// </summary>
        public RelayCommand CompleteAuditCmd => _completeAuditCmd ??= new RelayCommand(
            async () =>
            {
                // Only users with audit power may audit.
                if (LoginUserInstanceModel.AuditPower != "1")
                {
                    NotificationExtensions.WarningNotificationWindow("提示", "非审核医生，无法审核");
                    return;
                }

                if (MessageBox.Show("是否要完成审核? ", "对话框标题", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) ==
                    System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        // Ensures the Pdf folder under the startup path exists before any export.
                        if (!Directory.Exists(Application.StartupPath + "\\Pdf\\"))
                        {
                            Directory.CreateDirectory(Application.StartupPath + "\\Pdf\\");
                        }

                        // An existing audit date is kept. Only a missing one is set to now.
                        if (!MedicalRegisterDto.AuditDate.HasValue)
                        {
                            MedicalRegisterDto.AuditDate = DateTime.Now;
                        }

                        // PEStatus 4 and IsGeneralInspection "1" are written before any report
                        // step, so the audited state is saved even if a later step throws.
                        MedicalRegisterDto.PEStatus = 4;
                        MedicalRegisterDto.IsGeneralInspection = "1";
                        MedicalRegisterDto.AuditDoctor = LoginUserInstanceModel.UserId;
                        await _patientRegisterClientServices.UpdatePatientRegister(MedicalRegisterDto);
                        var medicalRegisterDto = MedicalRegisterDto.MapTo<MedicalRegisterDTO>();
                        MedicalRegisterDto = medicalRegisterDto;


                        VisibilityCompleteAudit = Visibility.Hidden;
                        VisibilityCancelAudit = Visibility.Visible;
                        IsEnabledCancelGeneralInspection = false;
                        IsEnabledCancelAudit = true;
                        InitOccupationalDiseaseSearch();

                        // For one hard-coded hospital code, the audit also exports the report,
                        // uploads it and sends its metadata to HIS.
                        if (LoginUserInstanceModel.Hospital == "WELNOLIN")
                        {
                            string filePath = Environment.CurrentDirectory;
                            RMIManager.ProxyMode = "DllMode";
                            var reportManager = new ReportManager();
                            reportManager.DownloadAllReport();
                            var sqlParameters = new List<ReportSqlParameter>
                            {
                                new ReportSqlParameter { Name = "tjbh", ReplaceString = true, Value = MedicalRegisterDto.PECode }
                            };
                            // The report is built with the exam code as the "tjbh" parameter and
                            // exported as PDF/A-2b, named from the exam code plus the patient
                            // name.
                            var xRep = reportManager.BuildPreparedReport("总检报告单", "", sqlParameters).ReportObject as XtraReport;
                            PdfExportOptions options = new PdfExportOptions { PdfACompatibility = PdfACompatibility.PdfA2b };
                            //导出PDF到本地
                            string path = filePath + "\\PDF\\" + MedicalRegisterDto.PECode +
                                          RegisterInfoRecordDto.MedicalArchiveDto.Name + ".pdf";
                            xRep.ExportToPdf(path, options);

                            // FTP credentials come from the FtpUserName and FtpPassword app
                            // settings. The uploaded file is named by patient name only.
                            var ftpClient = new FtpClient("ftp://files.example:7001",
                                System.Configuration.ConfigurationManager.AppSettings["FtpUserName"], System.Configuration.ConfigurationManager.AppSettings["FtpPassword"]); //上传文件到ftp服务器
                            var filename = "";
                            var safeFileName = "";
                            filename = path;
                            safeFileName = RegisterInfoRecordDto.MedicalArchiveDto.Name + ".pdf";
                            ftpClient.put(safeFileName, filename);

                            var medicalArchiveDto =
                                await _medicalArchiveClientServices.GetMedicalArchiveByIdArchiveCode(MedicalRegisterDto
                                    .ArchiveCode);
                            // The message body comes from the XML template file. string.Format
                            // fills its numbered placeholders in argument order, so the argument
                            // list must match the template's slots one for one.
                            XmlDocument xmlDocument = new XmlDocument();
                            xmlDocument.Load(filePath + "/XML/SendPdfInfoXML.xml");

                            string txtApplyFormXml = xmlDocument.InnerXml;
                            // Age is the difference in years only. Someone born in year Y is sent
                            // as Y+40 minus Y = 40 all through year Y+40, whatever the birth
                            // month. The sex code is "0" followed by the numeric value, so 1
                            // becomes "01".
                            txtApplyFormXml = string.Format(txtApplyFormXml,
                                "01",
                                "02",
                                "PE",
                                "L",
                                "L001",
                                PubId.SnowflakeId,
                                "体检报告",
                                medicalArchiveDto.HISID,
                                "",
                                MedicalRegisterDto.PECount.ToString(),
                                MedicalRegisterDto.PECode,
                                "8",
                                "",
                                "",
                                (DateTime.Now.Year - medicalArchiveDto.Birthday.Year),
                                "年",
                                "0" + RegisterInfoRecordDto.MedicalArchiveDto.Sex.ToString(),
                                RegisterInfoRecordDto.MedicalArchiveDto.SexTxt,
                                "",
                                DateTime.Now.ToString(),
                                "http://files.example:8093/PIES/" + safeFileName,
                                LoginUserInstanceModel.UserName,
                                LoginUserInstanceModel.UserId,
                                DateTime.Now.ToString(),
                                LoginUserInstanceModel.UserName,
                                LoginUserInstanceModel.UserId
                            );

                            _hisBasicDicClientServices.SendPdfInfo(txtApplyFormXml);

                            MedicalSummaryList =
                                await _medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(
                                    MedicalRegisterDto.PECode);
                            if (MedicalSummaryList.FirstOrDefault(q => q.SettlementMark == "0") != null)
                            {
                                NotificationExtensions.WarningNotificationWindow("提示", "还有未完成小结的项目,如果需要完成审核,请选择强制完成");
                                return;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors are logged and shown. Status changes written before the failure
                        // stay on the server.
                        log.Error("审核报错:" + DateTime.Now + ":" + e);
                        NotificationExtensions.FailNotificationWindow("审核报错", e.Message);
                    }
                }
            });

        /// <summary>
        /// 复核
        /// </summary>
        public RelayCommand ReviewingCmd => _reviewingCmd ??= new RelayCommand(
            async () =>
            {
                // Review applies only to one hard-coded hospital code and runs after confirmation.
                if (LoginUserInstanceModel.Hospital == "BRIVOTIA")
                {
                    if (MessageBox.Show("是否要完成复核? ", "对话框标题", MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Question) ==
                        System.Windows.Forms.DialogResult.OK)
                    {
                        // Certificate type "88" blocks review with a message saying the
                        // certificate number is empty. For every other type, UpdateReport runs and
                        // any exception is logged and shown.
                        if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType != "88")
                        {
                            try
                            {
                                await UpdateReport();
                            }
                            catch (Exception e)
                            {
                                log.Error("复核报错:" + DateTime.Now + ":" + e);
                                NotificationExtensions.FailNotificationWindow("复核报错", e.Message);
                            }
                        }
                        else
                        {
                            NotificationExtensions.FailNotificationWindow("复核报错", "此人证件号为空无法复核");
                            return;
                        }
                    }
                }
            });

        /// <summary>
        /// Reads the whole file into one array sized from its length and returns it as Base64 for
        /// the EMR upload in UpdateReport.
        /// </summary>
        public string pdfToBase64(string url)
        {
            FileStream fs = new FileStream(url, FileMode.Open);
            byte[] bt = new byte[(int)fs.Length];
            fs.Read(bt, 0, (int)fs.Length);
            fs.Close();
            
            return Convert.ToBase64String(bt);
        }

        /// <summary>
        /// 调用复核
        /// </summary>
        /// <returns></returns>
        public async Task UpdateReport()
        {
            // issendOut becomes the emr_tag value sent in the second EMR call.
            bool issendOut = false;

            // The default template is replaced by the PrintReport config whose DictCodeId equals
            // the register type's dictionary Id. For example, type Id 12 with a row DictCodeId
            // "12" and ConfigValue "T" uses template "T".
            string ReportTemplate = "个人健康体检";
            PECodeDictDTO codeDictDto = RegisterTypeDtos.FirstOrDefault(q => q.DictCode == MedicalRegisterDto.RegisterType2);
            if (codeDictDto != null)
            {
                List<ServiceConfigDTO> serviceConfigDtos = ServiceConfigs.Where(q => q.ConfigEnName == "PrintReport").ToList();
                if (serviceConfigDtos.Count > 0)
                {
                    var serviceConfigDto = serviceConfigDtos.FirstOrDefault(q => q.DictCodeId == codeDictDto.Id.ToString());
                    if (serviceConfigDto != null)
                    {
                        ReportTemplate = serviceConfigDto.ConfigValue;
                    }
                }
            }
            // SendReportRegisterType holds comma-separated dictionary Ids. For example, "12,15"
            // with type Id 15 sets issendOut to true.
            ServiceConfigDTO serviceConfigDto1 = ServiceConfigs.FirstOrDefault(q => q.ConfigEnName == "SendReportRegisterType");
            if (serviceConfigDto1 != null)
            {
                var sendReports = serviceConfigDto1.ConfigValue.Split(",");
                issendOut = sendReports.Contains(codeDictDto.Id.ToString());
            }
            // The ZJLB dictionary maps certificate type codes to the names sent as patient_idtype.
            var registerTypeDtos = GetPECodeDictDtoByPidPinyin("ZJLB");
            string filePath = Environment.CurrentDirectory;
            RMIManager.ProxyMode = "DllMode";
            var reportManager = new ReportManager();
            reportManager.DownloadAllReport();
            var sqlParameters = new List<ReportSqlParameter>
            {
                new ReportSqlParameter { Name = "tjbh", ReplaceString = true, Value = MedicalRegisterDto.PECode }
            };
            // The report is built and exported as PDF/A-2b under the PDF folder, named by exam
            // code, so each export overwrites the previous one for that code.
            var xRep = reportManager.BuildPreparedReport(ReportTemplate, "", sqlParameters).ReportObject as XtraReport;
            PdfExportOptions options = new PdfExportOptions { PdfACompatibility = PdfACompatibility.PdfA2b };
            //导出PDF到本地
            string path = filePath + "\\PDF\\" + MedicalRegisterDto.PECode + ".pdf";
            xRep.ExportToPdf(path, options);
            
            string base64string = pdfToBase64(path);
            //进行更新    
            var importEMRModel = new ImportEMRModel()
            {
                HospitalID = "brivotia",
                PatientID = MedicalRegisterDto.ArchiveCode,
                VisitNo = MedicalRegisterDto.PECode,
                VisitType = "3",
                EMRType = "体检报告",
                EMRName = "体检报告",
                ExtProperty =
                    "visit_dept_id={0};visit_dept_name=体检中心;hospital_name=示例医院;patient_idtype={1};patient_idno={2};patient_telno={3};patient_name={4};patient_gender={5};patient_dob={6};address_full={7}",
                XmlContent = "",
                DocFormat = "PDF",
                DocContent = base64string,
                XmlFormat = "DATA",
                DataSource = "体检系统",
                InputUserID = LoginUserInstanceModel.UserId,
                InputUserName = LoginUserInstanceModel.UserName,
                Token = System.Configuration.ConfigurationManager.AppSettings["EMRToken"],
                VisitTime = MedicalRegisterDto.PEDate.ToString("yyyy-MM-dd HH:mm:ss")
            };
            importEMRModel.ExtProperty = string.Format(importEMRModel.ExtProperty, "3170001",
                registerTypeDtos.FirstOrDefault(q => q.DictCode == RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType)
                    .DictName, RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo,
                RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber,
                RegisterInfoRecordDto.MedicalArchiveDto.Name, RegisterInfoRecordDto.MedicalArchiveDto.SexTxt,
                RegisterInfoRecordDto.MedicalArchiveDto.Birthday.ToString("yyyy-MM-dd"),
                RegisterInfoRecordDto.MedicalArchiveDto.Address
            );

            // The visit import's result is not checked. Only the document import below decides
            // success.
            await _reportClientServices.ImportVisit(importEMRModel);

            // The second call sends the PDF itself. ExtProperty keeps only {2}, so formatting with
            // three arguments gives "emr_tag=1" or "emr_tag=0".
            var importEMRModel2 = new ImportEMRModel()
            {
                HospitalID = "brivotia",
                PatientID = MedicalRegisterDto.ArchiveCode,
                VisitNo = MedicalRegisterDto.PECode,
                VisitType = "3",
                EMRType = "体检报告",
                EMRName = "体检报告",
                ExtProperty = "emr_tag={2}",
                XmlContent =
                    "<root><row de_time=\"{0}\" de_name=\"{1}\" de_value=\"{2}\"/><row de_time=\"{3}\" de_name=\"{4}\" de_value=\"{5}\"/></root>",
                DocFormat = "PDF",
                DocContent = base64string,
                XmlFormat = "DATA",
                DataSource = "体检系统",
                InputUserID = LoginUserInstanceModel.UserId,
                InputUserName = LoginUserInstanceModel.UserName,
                Token = System.Configuration.ConfigurationManager.AppSettings["EMRToken"],
                VisitTime = MedicalRegisterDto.PEDate.ToString("yyyy-MM-dd HH:mm:ss")
            };
            importEMRModel2.ExtProperty = string.Format(importEMRModel2.ExtProperty,
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), MedicalRegisterDto.PECode, issendOut ? "1" : "0");
            // XmlContent gets two rows: the advice row stamped now, and the overview row stamped
            // with the inspection date, or left empty when that date is missing. Both values are a
            // single space.
            importEMRModel2.XmlContent = string.Format(importEMRModel2.XmlContent,
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "医生建议", " ",
                !MedicalRegisterDto.GeneralInspectionDate.HasValue
                    ? ""
                    : MedicalRegisterDto.GeneralInspectionDate.ToDate().ToString("yyyy-MM-dd HH:mm:ss"), "体检综述", " ");
            var retValue = await _reportClientServices.ImportEMR(importEMRModel2);
            // Code 1 counts as success. A report task with status 1 is saved and the register is
            // marked reviewed (IsReviewing 1), which Detailed later reads to disable review.
            if (retValue.Code == 1)
            {
                var saveReportTask = new ReportTaskDTO()
                {
                    PECode = MedicalRegisterDto.PECode,
                    Status = 1,
                    SendDate = DateTime.Now,
                    ImportEMRResult = "1",
                    ImportEMRNo = retValue.Message
                };
                await _reportTaskClientServices.SaveReportTask(saveReportTask);
                IsReviewing = false;
                await _patientRegisterClientServices.UpdateReview(new MedicalRegisterDTO
                {
                    PECode = MedicalRegisterDto.PECode,
                    IsReviewing = 1,
                    ReviewDoctorCode = LoginUserInstanceModel.UserId,
                    ReviewDoctorName = LoginUserInstanceModel.UserName,
                    ReviewDate = DateTime.Now
                });
                NotificationExtensions.SuccessNotificationWindow("成功", "复核成功");
            }
            else
            {
                // On failure a task with status 0 is saved, carrying the returned message, and an
                // error is shown. The register is not marked reviewed.
                var saveReportTask = new ReportTaskDTO()
                {
                    PECode = MedicalRegisterDto.PECode,
                    Status = 0,
                    SendDate = DateTime.Now,
                    ImportEMRResult = "0",
                    ImportEMRNo = retValue.Message
                };
                await _reportTaskClientServices.SaveReportTask(saveReportTask);
                NotificationExtensions.FailNotificationWindow("错误", "发送PDF报告有问题");
            }
        }

        // 对传输数据进行xml内容转义,防止内部有特殊字符
        public static string ConvertXml(string xml)
        {
            xml = "\u0001" + xml;
            int index = 0;
            while (true)
            {
                // Each "&;" becomes "&amp;" by replacing the '&' with "&amp" and keeping the ';'.
                // The search resumes after the inserted text.
                int j = xml.IndexOf("&;", index);
                index = j + 1;
                if (j > 0)
                {
                    xml = xml.Substring(0, j) + "&amp" + xml.Substring(j + 1);
                    continue;
                }

                break;
            }

            while (true)
            {
                // Each pass searches from the start again. This ends because "&lt;" contains no
                // '<'. The '>' and '"' loops below work the same way with "&gt;" and "&quot;".
                int j = xml.IndexOf("<");
                if (j > 0)
                {
                    xml = xml.Substring(0, j) + "&lt;" + xml.Substring(j + 1);
                    continue;
                }

                break;
            }

            while (true)
            {
                int j = xml.IndexOf(">");
                if (j > 0)
                {
                    xml = xml.Substring(0, j) + "&gt;" + xml.Substring(j + 1);
                    continue;
                }

                break;
            }

            while (true)
            {
                int j = xml.IndexOf("\"");
                if (j > 0)
                {
                    xml = xml.Substring(0, j) + "&quot;" + xml.Substring(j + 1);
                    continue;
                }

                break;
            }

            return xml.Replace('\u0001'.ToString(), "");
        }


        /// <summary>
        /// 取消审核
        /// </summary>
        public RelayCommand CancelAuditCmd => _cancelAuditCmd ??= new RelayCommand(
            async () =>
            {
                // Only auditors may cancel, and only the doctor who audited or one hard-coded user
                // id may cancel that audit.
                if (LoginUserInstanceModel.AuditPower != "1")
                {
                    NotificationExtensions.WarningNotificationWindow("提示", "非审核医生，无法取消审核");
                    return;
                }

                if (MedicalRegisterDto.AuditDoctor !=
                    LoginUserInstanceModel.UserId && LoginUserInstanceModel.UserId != "100025")
                {
                    NotificationExtensions.WarningNotificationWindow("提示", "无法更改他人的审核信息");
                    return;
                }

                if (MessageBox.Show("是否要取消审核? ", "对话框标题", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) ==
                    System.Windows.Forms.DialogResult.OK)
                {
                    // Returns the record to PEStatus 3 and IsGeneralInspection "9", the same state
                    // CompleteGeneralInspectionCmd leaves. AuditDoctor is cleared and AuditDate is
                    // stamped now.
                    MedicalRegisterDto.PEStatus = 3;
                    MedicalRegisterDto.IsGeneralInspection = "9";
                    MedicalRegisterDto.AuditDoctor = null;
                    MedicalRegisterDto.AuditDate = DateTime.Now;
                    await _patientRegisterClientServices.UpdatePatientRegister(MedicalRegisterDto);
                    var medicalRegisterDto = MedicalRegisterDto.MapTo<MedicalRegisterDTO>();

                    MedicalRegisterDto = medicalRegisterDto;

                    VisibilityCompleteAudit = Visibility.Visible;
                    VisibilityCancelAudit = Visibility.Hidden;
                    IsEnabledCancelGeneralInspection = true;
                    IsEnabledCompleteAudi = true;
                    // The list refresh is started without awaiting it.
                    InitOccupationalDiseaseSearch();
                }
            });

        /// <summary>
        /// 科室
        /// </summary>
        public RelayCommand<UnitCodeDTO> UnitCodeCmd => new Lazy<RelayCommand<UnitCodeDTO>>(() =>
        {
            // Builds a new command on every read.
            return new RelayCommand<UnitCodeDTO>(UnitCode);
        }).Value;

        private async void UnitCode(UnitCodeDTO unitCodeDto)
        {
            var registerInfoSearchDto = RegisterInfoSearchDto;
            // The chosen department is cleared because departments belong to a unit. The
            // department list is then reloaded for the new unit.
            registerInfoSearchDto.MedicalRegisterDto.Department = null;
            registerInfoSearchDto.MedicalRegisterDto.UnitNumber = unitCodeDto.UnitNumber;
            RegisterInfoSearchDto = registerInfoSearchDto;
            UnitDeptCodeList =
                await _unitDeptCodeClientServices.GetUnitDeptCode(unitCodeDto.UnitNumber);
        }

        /// <summary>
        /// 回车搜索
        /// </summary>
        public RelayCommand<KeyEventArgs> EnterSelectCommand => _enterSelectCommand ??=
            new RelayCommand<KeyEventArgs>(ExecuteEnterPasswordCommandAsync);

        private RelayCommand<KeyEventArgs> _enterSelectCommand;


        private async void ExecuteEnterPasswordCommandAsync(KeyEventArgs parameter)
        {
            // Enter re-runs only the server query and status filters, not the name and exam-code
            // filters that Search adds. When exactly one row comes back it is opened without
            // awaiting Detailed.
            if (parameter.Key == Key.Enter)
            {
                await InitOccupationalDiseaseSearch();

                if (RegisterInfoSearchDtoList.Count == 1)
                {
                    Detailed(RegisterInfoSearchDtoList.FirstOrDefault());
                }
            }
        }

        private RelayCommand _addExceptionCmd;

        /// <summary>
        /// 新增建议
        /// </summary>
        public RelayCommand AddExceptionCmd => _addExceptionCmd ??= new RelayCommand(
            async () =>
            {
                // MedicalAdvicesList is null until Detailed has run, so no advice can be added
                // before a record is loaded.
                if (MedicalAdvicesList == null)
                {
                    return;
                }

                var suggestedDescriptionView = new SuggestedDescriptionView();
                var suggestedDescriptionViewModel = ViewModelLocator.Resolve<SuggestedDescriptionViewModel>();
                suggestedDescriptionViewModel.Init();
                suggestedDescriptionView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                suggestedDescriptionView.ShowDialog();
                // The selection is read after the modal dialog closes. A missing selection or name
                // adds nothing.
                var medicalAdviceDto = suggestedDescriptionViewModel.SelectMedicalAdvice;

                if (medicalAdviceDto?.Name != null)
                {
                    var medicalRegisterDto = MedicalRegisterDto.MapTo<MedicalRegisterDTO>();
                    // Advice is stored in the register's Proposal as "[name]\ncontent\n\n". An
                    // identical block already present is not added again, so choosing the same
                    // advice twice leaves one copy.
                    var proposal = "[" + suggestedDescriptionViewModel.SelectMedicalAdvice.Name + "]\n" +
                                   suggestedDescriptionViewModel.SelectMedicalAdvice
                                       .SuggestedContent + "\n\n";
                    if (medicalRegisterDto.Proposal?.Contains(proposal) != true)
                    {
                        MedicalAdvicesList.Add(medicalAdviceDto);
                        medicalRegisterDto.Proposal += "[" + suggestedDescriptionViewModel.SelectMedicalAdvice.Name +
                                                       "]\n" +
                                                       suggestedDescriptionViewModel.SelectMedicalAdvice
                                                           .SuggestedContent + "\n\n";
                        MedicalRegisterDto = medicalRegisterDto;
                    }
                }
            });

        private RelayCommand<MedicalAdviceDTO> _delProposal;

        /// <summary>
        /// 删除建议
        /// </summary>
        public RelayCommand<MedicalAdviceDTO> DelProposal => _delProposal ??= new RelayCommand<MedicalAdviceDTO>(
            async (medicalAdviceDto) =>
            {
                if (medicalAdviceDto == null)
                {
                    return;
                }

                MedicalAdvicesList.Remove(medicalAdviceDto);
                var medicalRegisterDto = MedicalRegisterDto.MapTo<MedicalRegisterDTO>();
                // The block is removed by exact text. If the Proposal was edited so the block no
                // longer matches, the list entry is removed but the text stays.
                var proposal = "[" + medicalAdviceDto.Name + "]\n" +
                               medicalAdviceDto.SuggestedContent + "\n\n";
                var content = medicalRegisterDto.Proposal?.Replace(proposal, "");
                medicalRegisterDto.Proposal = content;
                MedicalRegisterDto = medicalRegisterDto;
            });


        /// <summary>
        /// 添加检查结果
        /// </summary>
        /// <param name="tabooName">风险因素名称</param>
        /// <param name="code"></param>
        /// <param name="remark"></param>
        private void Add(string tabooName, string code, string remark)
        {
            // Splits the ';'-terminated text into names and skips empty parts. Names not found in
            // RiskFactorsList are ignored, and each found one becomes a result row with a new
            // snowflake Id and the given code and remark.
            foreach (var badrsns in tabooName.Split(";").Where(q => q != "").ToList())
            {
                var badrsnsName = RiskFactorsList.FirstOrDefault(q => q.RiskFactorsName == badrsns);
                if (badrsnsName != null)
                {
                    var badrsnsResultDto = new BadrsnsResultDTO
                    {
                        Id = PubId.SnowflakeId,
                        CodeType = code,
                        TJBH = badrsnsName.TJBH,
                        ZYB_BADRSNS_ID = badrsnsName.Id,
                        RiskFactorsName = badrsnsName.RiskFactorsName,
                        RiskFactorsCode = badrsnsName.RiskFactorsCode,
                        Remark = remark
                    };
                    BadrsnsResultDtos.Add(badrsnsResultDto);
                }
            }
        }

        /// <summary>
        /// 删除指定类型的检查结果
        /// </summary>
        /// <param name="code"></param>
        private void Remove(string code)
        {
            // ToList takes a snapshot first, because removing from the list while enumerating it
            // directly would throw.
            foreach (var c in BadrsnsResultDtos.Where(q => q.CodeType == code).ToList())
            {
                BadrsnsResultDtos.Remove(c);
            }
        }

        private void UpdateSource()
        {
            // Array positions 0 to 4 match the Source(own) calls below, so each category skips
            // only its own text.
            var chosen = new[] { NoAbnormalityWasFoundTxt, ReviewTxt, OtherDiseasesTxt, ContraindicationsNameTxt, SuspectedTxt };
            // A category's source holds the risk factors not named in any other category's text.
            // Risks A, B and C with review "A;" and suspected "B;" give no-abnormality {C}, review
            // {A,C} and suspected {B,C}. Null texts are ignored.
            ObservableCollection<BadrsnsDTO> Source(int own) => new ObservableCollection<BadrsnsDTO>(RiskFactorsList.Where(q =>
                !chosen.Where((txt, i) => i != own && txt != null).Any(txt => txt.Split(";").Contains(q.RiskFactorsName))));
            NoAbnormalityWasFoundSourceList = Source(0);
            ReviewSourceList = Source(1);
            OtherDiseasesSourceList = Source(2);
            ContraindicationsSourceList = Source(3);
            SuspectedSourceList = Source(4);
        }

        /// <summary>
        /// 保存
        /// </summary>
        public RelayCommand SaveCmd => _saveCmd ??= new RelayCommand(
            async () =>
            {
                // Saving needs inspection authority, audit power or the one hard-coded user id.
                if (LoginUserInstanceModel.GeneralInspectionAuthority != "1" &&
                    LoginUserInstanceModel.AuditPower != "1" && LoginUserInstanceModel.UserId != "100025")
                {
                    NotificationExtensions.FailNotificationWindow("提示", "保存失败：非总检医生或审核医生，无法保存");
                    return;
                }

                // Once a chief examiner is set, only that doctor or an auditor may change the
                // findings.
                if (MedicalRegisterDto.ChiefExaminer != null &&
                    MedicalRegisterDto.ChiefExaminer != LoginUserInstanceModel.UserId
                    && LoginUserInstanceModel.AuditPower != "1")
                {
                    NotificationExtensions.FailNotificationWindow("提示", "保存失败：无法更改他人的总检信息，如果对总检信息有疑问，请联系总检医生");
                    return;
                }


                if (MedicalRegisterDto.ChiefExaminer != null &&
                    MedicalRegisterDto.ChiefExaminer != LoginUserInstanceModel.UserId
                    && LoginUserInstanceModel.AuditPower != "1")
                {
                    NotificationExtensions.FailNotificationWindow("提示", "保存失败：无法更改他人的总检信息，如果对总检信息有疑问，请联系总检医生");
                    return;
                }

                //已经完成总检了
                if (MedicalRegisterDto.PEStatus == 3 && LoginUserInstanceModel.AuditPower != "1")
                {
                    NotificationExtensions.FailNotificationWindow("提示", "已经完成总检了，无法保存，请先取消总检");
                    return;
                }

                //已经完成审核了
                if (MedicalRegisterDto.PEStatus == 4)
                {
                    NotificationExtensions.FailNotificationWindow("提示", "已经完成审核了，无法保存，请先取消审核");
                    return;
                }


                // The result list starts empty on every save, so it holds exactly the rows built
                // below.
                BadrsnsResultDtos = new List<BadrsnsResultDTO>();
                var code = ((int)BadrsnsResultType.NoAbnormalityWasFound).ToString();
                Remove(code);

                // Each non-empty text becomes one row per named risk factor with its category
                // code. Other diseases also carry OtherDiseasesText as the remark.
                if (NoAbnormalityWasFoundTxt != "")
                {
                    Add(NoAbnormalityWasFoundTxt, ((int)BadrsnsResultType.NoAbnormalityWasFound).ToString(), "");
                }

                code = ((int)BadrsnsResultType.Review).ToString();
                Remove(code);

                if (ReviewTxt != "")
                {
                    Add(ReviewTxt, ((int)BadrsnsResultType.Review).ToString(), "");
                }

                code = ((int)BadrsnsResultType.OtherDiseases).ToString();
                Remove(code);

                if (OtherDiseasesTxt != "")
                {
                    Add(OtherDiseasesTxt, ((int)BadrsnsResultType.OtherDiseases).ToString(), OtherDiseasesText);
                }

                // For every contraindication risk factor, one row is written per checked
                // contraindication entry, with the entry's dictionary Id as the Remark. Two risks
                // and three checked entries give six rows, which Detailed deduplicates when it
                // reloads them.
                foreach (var contraindicationsNameTxt in ContraindicationsNameTxt.Split(";").Where(q => q != "")
                             .ToList())
                {
                    if (contraindicationsNameTxt != null)
                    {
                        var contraindicationscheckDtoList =
                            ContraindicationscheckDtoList.Where(q => q.IsChecked).ToList();
                        var badrsnsDTO = RiskFactorsList.FirstOrDefault(q => q.RiskFactorsName == contraindicationsNameTxt);
                        foreach (var contraindicationscheckDto in contraindicationscheckDtoList)
                        {
                            var badrsnsResultDto = new BadrsnsResultDTO
                            {
                                Id = PubId.SnowflakeId,
                                CodeType = ((int)BadrsnsResultType.Contraindications).ToString(),
                                TJBH = badrsnsDTO.TJBH,
                                ZYB_BADRSNS_ID = badrsnsDTO.Id,
                                RiskFactorsName = badrsnsDTO.RiskFactorsName,
                                RiskFactorsCode = badrsnsDTO.RiskFactorsCode,
                                Remark = contraindicationscheckDto.Id.ToString(),
                            };
                            BadrsnsResultDtos.Add(badrsnsResultDto);
                        }
                    }
                }

                // Suspected diseases follow the same per-risk, per-checked-entry pattern, storing
                // the disease dictionary Id in Remark.
                foreach (var SuspectedTxt in this.SuspectedTxt.Split(";").Where(q => q != "").ToList())
                {
                    if (SuspectedTxt != null)
                    {
                        var suspectedcheckDtoList = SuspectedcheckDtoList.Where(q => q.IsChecked).ToList();
                        var badrsnsDTO = RiskFactorsList.FirstOrDefault(q => q.RiskFactorsName == SuspectedTxt);
                        foreach (var suspectedcheckDto in suspectedcheckDtoList)
                        {
                            var badrsnsResultDto = new BadrsnsResultDTO
                            {
                                Id = PubId.SnowflakeId,
                                CodeType = ((int)BadrsnsResultType.Suspected).ToString(),
                                TJBH = badrsnsDTO.TJBH,
                                ZYB_BADRSNS_ID = badrsnsDTO.Id,
                                RiskFactorsName = badrsnsDTO.RiskFactorsName,
                                RiskFactorsCode = badrsnsDTO.RiskFactorsCode,
                                Remark = suspectedcheckDto.Id.ToString(),
                            };
                            BadrsnsResultDtos.Add(badrsnsResultDto);
                        }
                    }
                }

                // The writes run in order: extension record, register, then results (only when
                // there are any). An exception midway leaves the earlier writes saved. A failed
                // register result is reported after the results have already been written.
                if (MedicalRegisterDto.PECode != null)
                {
                    try
                    {
                        await _medicalRegisterExtendClientServices.UpdateMedicalRegisterExtend(
                            MedicalRegisterExtendDto);
                        var saveMedicalRegisterDto =
                            await _patientRegisterClientServices.UpdatePatientRegister(MedicalRegisterDto);
                        if (BadrsnsResultDtos.Count() > 0)
                        {
                            await _badrsnsResultClientServices.Save(BadrsnsResultDtos);
                        }

                        if (!saveMedicalRegisterDto.Success)
                        {
                            NotificationExtensions.SuccessNotificationWindow("提示",
                                saveMedicalRegisterDto.Message);
                            return;
                        }

                        NotificationExtensions.SuccessNotificationWindow("提示", "保存成功");
                    }
                    catch (Exception e)
                    {
                        log.Error("总检诊台保存报错：" + DateTime.Now + ":" + e);
                        NotificationExtensions.FailNotificationWindow("提示", "保存失败：" + e.Message);
                    }
                }
            });

        private RelayCommand _saveCmd;

        /// <summary>
        /// 上传---FTP
        /// </summary>
        /// <param name="filename"></param>
        public void Upload(string filename)
        {
            // Uploads the file under its own name, streaming it in 2048-byte chunks through the
            // request that Connect prepares.
            FileInfo fi = new FileInfo(filename);

            string url = "ftp://files.example:7001/" + fi.Name;

            // Connect must run first because it creates the request stored in the shared reqFTP
            // field.
            Connect(url); //连接  
            reqFTP.KeepAlive = false; //请求完毕是否关闭控制连接    
            reqFTP.Method = WebRequestMethods.Ftp.UploadFile; //操作命令  
            reqFTP.ContentLength = fi.Length; //上传文件大小   

            int buffLength = 2048; //读写文件缓冲区   
            byte[] buff = new byte[buffLength];
            int contentLen;
            FileStream fs = fi.OpenRead(); //打开需要上传的文件 
            try
            {
                long allbye = (long)fi.Length;
                int startbye = 0;
                //把上传的文件写入流         
                Stream strm = reqFTP.GetRequestStream();

                // Reads and writes chunks until Read returns 0 at end of file.
                contentLen = fs.Read(buff, 0, buffLength); //每次读文件流的2kb

                while (contentLen != 0) //当文件没有读完时
                {
                    strm.Write(buff, 0, contentLen);
                    contentLen = fs.Read(buff, 0, buffLength);
                    startbye = startbye + buffLength;
                }

                strm.Close(); //关闭连接和流       
                fs.Close();
            }
            catch (Exception ex)
            {
                // A failure shows a notification and closes the file. The exception is not
                // rethrown.
                NotificationExtensions.FailNotificationWindow("提示", "上传失败,原因: " + ex.Message);
                fs.Close();
            }
        }

        /// <summary>
        /// 连接FTP--(上传准备)
        /// </summary>
        /// <param name="path"></param>
        private void Connect(String path)
        {
            // Prepares a binary upload in active mode (UsePassive false), with credentials from
            // the FtpUserName and FtpPassword app settings.
            reqFTP = (FtpWebRequest)WebRequest.Create(new Uri(path)); //创建FtpWebRequest对象
            reqFTP.Method = WebRequestMethods.Ftp.UploadFile;         //操作命令  
            reqFTP.UseBinary = true;                                  //指定数据传输类型     
            reqFTP.UsePassive = false;
            reqFTP.Credentials = new NetworkCredential(System.Configuration.ConfigurationManager.AppSettings["FtpUserName"], System.Configuration.ConfigurationManager.AppSettings["FtpPassword"]); //ftp用户名和密码
        }

        /// <summary>
        /// Set by Connect and then used by Upload. Each Upload call replaces it with a fresh
        /// request.
        /// </summary>
        private FtpWebRequest reqFTP;
        #endregion
    }
}
