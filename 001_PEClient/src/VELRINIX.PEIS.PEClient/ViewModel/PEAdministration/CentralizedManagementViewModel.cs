/*
 * Drives a WPF screen that searches examination registrations by date, unit, group, department and
 * status, shows one person's details and item summaries, and acts on checked rows. The constructor
 * stores the injected client services, fills the status choices and starts Init, which loads the
 * HIS item mapping, departments and units that later commands read. A search fills a kept list and
 * a displayed list, and the status and filter commands rebuild the displayed one from them.
 * DetailedAsync sets PECode, RegisterInfoRecordDto, MedicalSummaryList and ProjectInformationList,
 * which abandon and recovery need, so a person must be opened first. Other commands print, export,
 * delete and push items to HIS.
 */
using DevExpress.Xpf.Core;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.ClientInfrastructure.Model.HIS;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View.PEAdministration;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using UnitClientServices = VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit.UnitClientServices;
using VELRINIX.PEIS.WebFramework.Enums;
using NE.Reports;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using System.Security.Cryptography;
using VELRINIX.PEIS.PEClient.ViewModel;
using PE.WebAPI.Models;
using NE.Common.RMI;
using System.Configuration;
using System.Runtime.CompilerServices;
using VELRINIX.PEIS.ClientInfrastructure;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// Keeps all screen state in bindable properties that raise change notifications through
    /// RaisePropertyChanged. Most commands act on the rows whose IsChecked is true in
    /// RegisterInfoSearchDtoList or MedicalSummaryList rather than on a single selected row.
    /// </summary>
    public class CentralizedManagementViewModel : BaseViewModel
    {
        /// <summary>
        ///     体检档案
        /// </summary>
        private VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive.MedicalArchiveClientServices
            _medicalArchiveClientServices;

        /// <summary>
        /// 系统代码字典
        /// </summary>
        private PECodeDictClientServices _codeDictClientServices;

        /// <summary>
        /// 职业病 
        /// </summary>
        private VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases.WorkHistoryClientServices _workHistoryClientServices;

        /// <summary>
        /// 职业病 
        /// </summary>
        private VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases.PastHistoryClientServices _pastHistoryClientServices;

        /// <summary>
        /// 职业病字典
        /// </summary>
        private VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict.PersonalHistoryDictionariesClientServices _personalHistoryDictionariesClientServices;

        /// <summary>
        /// Runs the registration search and loads the full register record for a PE code. It also
        /// saves register flags and deletes registrations in bulk.
        /// </summary>
        private PatientRegisterClientServices _patientRegisterClientServices;

        private VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases.PersonalHistoryRecordClientServices _personalHistoryRecordClientServices;

        /// <summary>
        /// 项目字典
        /// </summary>
        private PEItemCodeClientServices _projectCodeClientServices;

        /// <summary>
        /// 小结
        /// </summary>
        private MedicalSummaryClientServices _medicalSummaryClientServices;

        /// <summary>
        /// 体检单位
        /// </summary>
        private VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit.UnitClientServices _unitClientServices;
        /// <summary>
        /// 体检单位登记
        /// </summary>
        private VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit.UnitRecordClientServices _unitRecordClientServices;

        /// <summary>
        /// 单位部门
        /// </summary>
        private UnitDeptCodeClientServices _unitDeptCodeClientServices;
        /// <summary>
        /// Resolves the executing department code for a HIS charge item code. RePushCmd calls it
        /// once per pushed item.
        /// </summary>
        private VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS.HISBasicDicClientServices _hISBasicDicClientServices;
        private VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit.UnitGroupClientServices _unitGroupClientServices;
        /// <summary>
        /// Sends item applications to HIS and cancels or restores them. RePushCmd, AbandonedCmd and
        /// RecoveryCmd all go through it.
        /// </summary>
        private VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS.HisApplyClientServices _hisApplyClientServices;
        private DepartmentCodeClientServices _departmentCodeClientServices;
        private VELRINIX.PEIS.ClientInfrastructure.ClientServices.ChargeDetailedClientServices _chargeDetailedClientServices;
        /// <summary>
        /// Static, so one Process object is shared by every instance of this view model.
        /// PrintBarCode creates it on first use and then reuses it, waiting for the previous run to
        /// exit before starting the next one.
        /// </summary>
        private static Process process = null;
        /// <summary>
        /// Supplies the HIS mapping list that Init stores in HISContrast. That list links
        /// examination combination numbers to HIS charge item codes.
        /// </summary>
        private VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS.HISContrastClientServices _hISContrastClientServices;
        private VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE.MedicalRecordDetailClientServices _medicalRecordDetailClientServices;

        /// <summary>
        /// ChekAllAbandonInspectionCmd writes each checkbox state to this logger.
        /// </summary>
        ILogger log = LogManager.GetLogger("CentralizedManagementViewModel");

        /// <summary>
        /// All dependencies come in through this constructor, and nothing here checks them for
        /// null. The search criteria object and the status list are built before Init runs, because
        /// the view can bind to them immediately.
        /// </summary>
        public CentralizedManagementViewModel(
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive.MedicalArchiveClientServices
                medicalArchiveClientServices
            , VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict.PECodeDictClientServices codeDictClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases.WorkHistoryClientServices workHistoryClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases.PastHistoryClientServices pastHistoryClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register.PatientRegisterClientServices patientRegisterClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases.PersonalHistoryRecordClientServices personalHistoryRecordClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict.PersonalHistoryDictionariesClientServices personalHistoryDictionariesClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE.MedicalSummaryClientServices medicalSummaryClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE.MedicalRecordDetailClientServices medicalRecordDetailClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict.PEItemCodeClientServices projectCodeClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit.UnitClientServices unitClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit.UnitRecordClientServices unitRecordClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict.UnitDeptCodeClientServices unitDeptCodeClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit.UnitGroupClientServices unitGroupClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS.HISBasicDicClientServices hISBasicDicClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict.DepartmentCodeClientServices departmentCodeClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS.HisApplyClientServices  hisApplyClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.ChargeDetailedClientServices chargeDetailedClientServices,
            VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS.HISContrastClientServices hISContrastClientServices)
        {
            this._medicalArchiveClientServices = medicalArchiveClientServices;
            this._codeDictClientServices = codeDictClientServices;
            this._workHistoryClientServices = workHistoryClientServices;
            this._pastHistoryClientServices = pastHistoryClientServices;
            this._personalHistoryRecordClientServices = personalHistoryRecordClientServices;
            this._patientRegisterClientServices = patientRegisterClientServices;
            this._personalHistoryDictionariesClientServices = personalHistoryDictionariesClientServices;
            this._medicalSummaryClientServices = medicalSummaryClientServices;
            this._medicalRecordDetailClientServices = medicalRecordDetailClientServices;
            // The criteria object gets empty archive and register parts so that the search can
            // write unit, group and department into MedicalRegisterDto without null checks. Unset
            // dates default to a range from 15 days ago up to now.
            RegisterInfoSearchDto = new RegisterInfoDTO();
            RegisterInfoSearchDto.MedicalArchiveDto = new MedicalArchiveDTO();
            RegisterInfoSearchDto.MedicalRegisterDto = new MedicalRegisterDTO();
            if (RegisterInfoSearchDto.StartDateTime == default)
                RegisterInfoSearchDto.StartDateTime = DateTime.Now.AddDays(-15);
            if (RegisterInfoSearchDto.EndDateTime == default)
                RegisterInfoSearchDto.EndDateTime = DateTime.Now;

            this._projectCodeClientServices = projectCodeClientServices;
            this._unitClientServices = unitClientServices;
            this._unitRecordClientServices = unitRecordClientServices;
            this._unitDeptCodeClientServices = unitDeptCodeClientServices;
            this._unitGroupClientServices = unitGroupClientServices;
            this._hISBasicDicClientServices = hISBasicDicClientServices;
            this._departmentCodeClientServices = departmentCodeClientServices;
            this._chargeDetailedClientServices = chargeDetailedClientServices;
            this._hisApplyClientServices = hisApplyClientServices;
            this._hISContrastClientServices = hISContrastClientServices;
            // Status choices for the search: 0 applies no status filter, 6 filters on PrintMark,
            // and 1 to 5 match stored PEStatus 0 to 4 (the value minus one).
            // InitOccupationalDiseaseSearch and SelectStatus both apply this mapping. SexModel is
            // used here purely as a name/value pair.
            PEStatusList.Add(new SexModel()
            {
                Name = "全部",
                Value = 0
            });
            PEStatusList.Add(new SexModel()
            {
                Name = "未检",
                Value = 1
            });
            PEStatusList.Add(new SexModel()
            {
                Name = "在检",
                Value = 2
            });
            PEStatusList.Add(new SexModel()
            {
                Name = "待总检",
                Value = 3
            });
            PEStatusList.Add(new SexModel()
            {
                Name = "已总检",
                Value = 4
            });
            PEStatusList.Add(new SexModel()
            {
                Name = "已审核",
                Value = 5
            });
            PEStatusList.Add(new SexModel()
            {
                Name = "已打印",
                Value = 6
            });

            // Init is async void and is not awaited, so the constructor returns before
            // HISContrast, DepartmentCodeList and UnitCodeList are filled. A command run before it
            // finishes sees the initial empty lists.
            Init();
        }

        private ObservableCollection<SexModel> _peStatusList = new ObservableCollection<SexModel>();

        private List<DepartmentCodeDTO> _departmentCodeList = new List<DepartmentCodeDTO>();
        private ObservableCollection<UnitCodeDTO> _unitCodeList = new ObservableCollection<UnitCodeDTO>();
        private ObservableCollection<UnitDeptCodeDTO> _unitDeptCodeDTOList = new ObservableCollection<UnitDeptCodeDTO>();
        private ObservableCollection<UnitGroupDTO> _unitGroupDTOList = new ObservableCollection<UnitGroupDTO>();
        /// <summary>
        /// The first list is what the grid shows. The kept list holds the whole result of the last
        /// search, so status filtering can narrow or widen the view without another server call.
        /// </summary>
        private ObservableCollection<RegisterInfoSearchDTO> _registerInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>();
        private ObservableCollection<RegisterInfoSearchDTO> _registerInfoSearchKeepDtoList = new ObservableCollection<RegisterInfoSearchDTO>();
        private ObservableCollection<MedicalSummaryDTO> _medicalSummaryDtos = new ObservableCollection<MedicalSummaryDTO>();
        private ObservableCollection<MedicalRecordDetailDTO> _medicalRecordDetailDtos = new ObservableCollection<MedicalRecordDetailDTO>();
        private List<HISContrastDTO> _hISContrast = new List<HISContrastDTO>();
        private ObservableCollection<MedicalSummaryDTO> _medicalSummaryList = new ObservableCollection<MedicalSummaryDTO>();
        /// <summary>
        /// Both start null. ProjectInformationList is first assigned by DetailedAsync or RePushCmd,
        /// and MedicalRecordDetails by the abandon and recovery commands.
        /// </summary>
        private ObservableCollection<MedicalRecordDetailDTO> _medicalRecordDetails;
        private ObservableCollection<PEItemCodeDTO> _projectInformationList;

        /// <summary>
        /// Set by DetailedAsync to the PE code of the opened person. AbandonedCmd and RecoveryCmd
        /// return at once while it is null, and both use it to reload that person's summaries and
        /// details.
        /// </summary>
        public string PECode;
        private RegisterInfoDTO _registerInfoRecordDto = new RegisterInfoDTO();
        /// <summary>
        /// Search criteria bound to the view. InitOccupationalDiseaseSearch normalises its dates
        /// and writes the unit, group and department choices into it before each query.
        /// </summary>
        private RegisterInfoDTO _registerInfoSearchDto = new RegisterInfoDTO();

        /// <summary>
        /// Loads the lookup data used by later commands, in order: the HIS mapping, then the
        /// departments, then the units. Each await resumes on the calling context, so UnitCodeList
        /// is filled on the thread that created the view model.
        /// </summary>
        private async void Init()
        {
            HISContrast = await _hISContrastClientServices.GetHISContrasts();
            this.DepartmentCodeList = await (_departmentCodeClientServices.GetAllDepartmentCode());
            // The "all" entry uses a single space as its number. The search trims it to an empty
            // string, and SelectUnit still queries with it because it is not "99999".
            UnitCodeList.Add(new UnitCodeDTO() { UnitNumber = " ", UnitName = "全部" });
            foreach (UnitCodeDTO unitCodeDto in (await _unitClientServices.GetAllUnitCodes()).Where(q => q.UnitNumber != "99999"))
            {
                UnitCodeList.Add(unitCodeDto);
            }

        }

        /// <summary>
        /// Shows the wait indicator and runs the query on a pool thread, so the window stays
        /// responsive. Both result lists are replaced with new collections rather than edited in
        /// place. Exceptions inside the task are caught and dropped, so a failed query leaves the
        /// lists empty and shows no message.
        /// </summary>
        public async Task InitOccupationalDiseaseSearch()
        {
            var mainWindowViewModel = ViewModelLocator.MainWindowViewModel;
            mainWindowViewModel.WaitIndicator(true, "数据加载中");
            await Task.Run(async () =>
             {
                 try
                 {
                     RegisterInfoSearchKeepDtoList = new ObservableCollection<RegisterInfoSearchDTO>();

                     // Formatting with "D" and parsing back drops the time of day, turning the
                     // start into midnight of that date. The round trip uses the current culture
                     // for both steps.
                     RegisterInfoSearchDto.StartDateTime = Convert.ToDateTime(RegisterInfoSearchDto.StartDateTime.ToString("D").ToString());
                     // Extends the end to the last second of its day. For example, 14:30 on some
                     // day becomes 23:59:59 of that same day, so registrations made later that day
                     // are included.
                     RegisterInfoSearchDto.EndDateTime = ((DateTime)RegisterInfoSearchDto.EndDateTime).Date.AddDays(1).AddSeconds(-1);
                     // Trimming turns the space used by the "all" entries into an empty string. A
                     // null selection stays null.
                     RegisterInfoSearchDto.MedicalRegisterDto.UnitNumber = Unit?.Trim();
                     RegisterInfoSearchDto.MedicalRegisterDto.GroupNumber = GroupNumber?.Trim();
                     RegisterInfoSearchDto.MedicalRegisterDto.Department = Department?.Trim();
                     var res = await _patientRegisterClientServices.GetRegisterInfoSearchsDto(RegisterInfoSearchDto);
                     // The status filter runs on the client after the query. For example, choosing
                     // 3 keeps rows whose PEStatus is 2, and choosing 6 keeps rows with PrintMark
                     // "1" whatever their status.
                     if (PEStatus != 0)
                     {
                         if (PEStatus == 6)
                         {
                             res = res.Where(q => q.PrintMark == "1").ToList();
                         }
                         else
                         {
                             res = res.Where(q => q.PEStatus == PEStatus - 1).ToList();
                         }
                     }

                     // Both lists are built from the same ordered result. SelectStatus later
                     // copies from the kept list, so clicking a status radio button never goes
                     // back to the server.
                     RegisterInfoSearchKeepDtoList = new ObservableCollection<RegisterInfoSearchDTO>(res.OrderBy(q => q.PEStatus));
                     RegisterInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(res.OrderBy(q => q.PEStatus));

                 }
                 catch (Exception)
                 {
                 }


             });

            // Runs once the background task has finished. The task always completes normally
            // because its body swallows every exception, so the indicator is always cleared.
            mainWindowViewModel.WaitIndicator(false, "数据加载中");
        }

        /// <summary>
        /// Each read of this property builds a new Lazy and therefore a new RelayCommand. The
        /// command keeps no state of its own, so every instance runs DetailedAsync the same way.
        /// </summary>
        public RelayCommand<RegisterInfoSearchDTO> DetailedCmd => new Lazy<RelayCommand<RegisterInfoSearchDTO>>(
             () => new RelayCommand<RegisterInfoSearchDTO>((DetailedAsync))
        ).Value;


        /// <summary>
        /// Opens one person: it sets PECode, loads their record details, loads their item summaries
        /// and names them from the item codes, then loads the full register record. A null argument
        /// does nothing. The later commands rely on the four properties set here belonging to the
        /// same person.
        /// </summary>
        private async void DetailedAsync(RegisterInfoSearchDTO RegisterInfoDTO)
        {
            if (RegisterInfoDTO != null)
            {
                PECode = RegisterInfoDTO.PECode;

                // 体检记录信息
                var MedicalRecordDetailDtos = await this._medicalRecordDetailClientServices.GetMedicalRecordDetailListByIdPECode(RegisterInfoDTO.PECode);
                this.MedicalRecordDetailDtos = new ObservableCollection<MedicalRecordDetailDTO>(MedicalRecordDetailDtos);

                // 体检项目信息
                var medicalSummaryList = await this._medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(RegisterInfoDTO.PECode);
                var ProjectInformationList = await this._projectCodeClientServices.GetProjectCodes(medicalSummaryList);
                this.ProjectInformationList = new ObservableCollection<PEItemCodeDTO>(ProjectInformationList);
                // Pairs summaries with item codes by position. This assumes GetProjectCodes
                // returns one entry per summary in the same order; a shorter list throws an index
                // error here. The same pairing appears in RePushCmd, AbandonedCmd and RecoveryCmd.
                for (int i = 0; i < medicalSummaryList.Count; i++)
                {
                    medicalSummaryList[i].CombinationName = this.ProjectInformationList[i].EntryName;
                }
                MedicalSummaryList = new ObservableCollection<MedicalSummaryDTO>(medicalSummaryList);


                // AbandonedCmd and RecoveryCmd read the PE code for their charge-detail lookup
                // from this record, and pass the whole record to HIS.
                RegisterInfoRecordDto = await this._patientRegisterClientServices.GetRegisterInfoRecordDto(RegisterInfoDTO.PECode);

            }
        }

        /// <summary>
        /// 打印指引单
        /// </summary>
        public RelayCommand PrintGuidanceSheetCmd => new Lazy<RelayCommand>(
            () => new RelayCommand((PrintGuidanceSheet))
        ).Value;
        /// <summary>
        /// For each checked person in turn, this prints the configured guidance-sheet report and
        /// then marks their registration as printed. With nothing checked it only shows a warning.
        /// Because people are handled one after another, a failure stops the remaining ones while
        /// earlier sheets stay printed and flagged.
        /// </summary>
        private async void PrintGuidanceSheet()
        {
            var registerInfoSearchDto = RegisterInfoSearchDtoList.Where(q => q.IsChecked == true).ToList();
            if (registerInfoSearchDto.Count() == 0)
            { NotificationExtensions.WarningNotificationWindow("提示", "请选择需要打印指引单的人员"); return; }
            foreach (RegisterInfoSearchDTO item in registerInfoSearchDto)
            {
                // The report manager is created and all reports are downloaded again for every
                // person, not once per run.
                RMIManager.ProxyMode = "DllMode";
                var reportManager = new ReportManager();
                reportManager.DownloadAllReport();
                reportManager.DeployMode = EnumReportDeployMode.DataHSNUATReport;
                var rptPara2 = new System.Collections.Generic.List<ReportSqlParameter>();
                // The report gets the PE code through the "tjbh" parameter, with ReplaceString
                // set. The printer name comes from the "Printer" app setting.
                rptPara2.Add(new ReportSqlParameter { Name = "tjbh", ReplaceString = true, Value = item.PECode });
                var prpt = reportManager.BuildPreparedReport(LoginUserInstanceModel.DefaultGuidanceSheet, "", rptPara2);
                var PrinterName = ConfigurationManager.AppSettings["Printer"];
                prpt.Print(PrinterName);
                // The flag is written only after Print returns, so a person whose print throws is
                // not marked as printed.
                RegisterInfoDTO RegisterInfoRecordDto = await this._patientRegisterClientServices.GetRegisterInfoRecordDto(item.PECode);
                RegisterInfoRecordDto.MedicalRegisterDto.GuideSheetPrintFlag = "1";
                await this._patientRegisterClientServices.UpdatePatientRegister(RegisterInfoRecordDto.MedicalRegisterDto);

            }
        }

        /// <summary>
        /// 打印条码
        /// </summary>
        public RelayCommand PrintBarCodeCmd => new Lazy<RelayCommand>(
            () => new RelayCommand((PrintBarCode))
        ).Value;

        /// <summary>
        /// Starts an external barcode program once per checked person, passing "Bar;TJ;" followed
        /// by the PE code, user name and user code, separated by semicolons. There are no awaits,
        /// so everything runs on the calling thread.
        /// </summary>
        private async void PrintBarCode()
        {
            var registerInfoSearchDto = RegisterInfoSearchDtoList.Where(q => q.IsChecked == true).ToList();
            if (registerInfoSearchDto.Count() == 0)
            { NotificationExtensions.WarningNotificationWindow("提示", "请选择需要打印条码的人员"); return; }

            foreach (RegisterInfoSearchDTO item in registerInfoSearchDto)
            {
                // The first run starts the shared process directly. Later runs wait for the
                // previous run to exit and then start the same object again with new arguments.
                if (process == null)
                {
                    process = new Process();
                    process.StartInfo.FileName = @"C:\Program Files\LisClient\AutoUpdate.exe";
                    process.StartInfo.Arguments = ("Bar;" + "TJ;" + item.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";");
                    process.Start();
                }
                else
                {
                    process.WaitForExit();
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.Arguments = ("Bar;" + "TJ;" + item.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";");
                    process.Start();
                }
                // StartInfo changes made after Start only affect the next Start. The 4.5-second
                // sleep blocks the calling thread once per person.
                process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                Thread.Sleep(4500);
            }
        }

        private RelayCommand<CheckBox> _allSelectCmd;
        /// <summary>
        /// 全选
        /// </summary>
        public RelayCommand<CheckBox> AllSelectCmd => _allSelectCmd
            ?? (_allSelectCmd = new RelayCommand<CheckBox>(async checkBox =>
            {
                // Sets every row's IsChecked on a copy and then assigns the copy back, so the
                // property change refreshes the whole grid. The cast throws if the checkbox is in
                // its indeterminate (null) state.
                ObservableCollection<RegisterInfoSearchDTO> searchDtos = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchDtoList);
                foreach (var queryDto in searchDtos)
                {
                    queryDto.IsChecked = (bool)checkBox.IsChecked;
                }
                RegisterInfoSearchDtoList = searchDtos;
            }));

        private RelayCommand<CheckBox> _chekAllAbandonInspectionCmd;
        /// <summary>
        /// 全选
        /// </summary>
        public RelayCommand<CheckBox> ChekAllAbandonInspectionCmd => _chekAllAbandonInspectionCmd
            ?? (_chekAllAbandonInspectionCmd = new RelayCommand<CheckBox>(async checkBox =>
            {
                // Same as AllSelectCmd, applied to the item summaries of the opened person. It
                // logs the checkbox state once per row.
                ObservableCollection<MedicalSummaryDTO> searchDtos = new ObservableCollection<MedicalSummaryDTO>(MedicalSummaryList);
                foreach (var queryDto in searchDtos)
                {
                    queryDto.IsChecked = (bool)checkBox.IsChecked;
                    log.Info(checkBox.IsChecked.ToString() + "," + checkBox.IsChecked.Value.ToString());
                }
                MedicalSummaryList = searchDtos;
            }));

        private RelayCommand _exportExcel;
        /// <summary>
        /// 导出Excel
        /// </summary>
        public RelayCommand ExportExcelCmd => _exportExcel
            ?? (_exportExcel = new RelayCommand((() =>
            {
                // Exports only checked rows. With none checked, the file still gets a header row.
                // Canceling the folder dialog exports nothing.
                List<RegisterInfoSearchDTO> rs = RegisterInfoSearchDtoList.Where(q => q.IsChecked == true).ToList();

                var t = ToDataTable(rs);
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog
                {
                    Description = @"请选择文件导出的路径"
                };
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var textualFolder = dialog.SelectedPath;
                    // Always writes "导出.xlsx" into the chosen folder, replacing any file already
                    // there, because TableToExcel opens it with FileMode.Create.
                    TableToExcel(t, textualFolder + @"\导出.xlsx");

                    NotificationExtensions.SuccessNotificationWindow("提示", "导出成功");

                }
            })
            ));


        /// <summary>
        /// Builds a table named after T, with one column per public instance property and one row
        /// per item. Values are read by reflection in property order. Any exception gives back an
        /// empty table, which TableToExcel turns into a sheet with no rows.
        /// </summary>
        private DataTable ToDataTable<T>(List<T> items)
        {
            try
            {
                var tb = new DataTable(typeof(T).Name);

                PropertyInfo[] props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
                foreach (var prop in props)
                {
                    // DataTable columns do not accept Nullable<T> types, so nullable value types
                    // are unwrapped to their base type first. A null value then goes into the row
                    // as DBNull.
                    Type propertyType = GetCoreType(prop.PropertyType);
                    tb.Columns.Add(prop.Name, propertyType);
                }
                foreach (var item in items)
                {
                    var values = new object[props.Length];
                    for (var i = 0; i < props.Length; i++)
                    {
                        values[i] = props[i].GetValue(item, null);
                    }
                    tb.Rows.Add(values);
                }

                return tb;
            }
            catch (Exception)
            {
                return new DataTable();
            }


        }

        /// <summary>
        /// Returns the type a DataTable column can hold. For example, int? gives int, while int and
        /// string come back unchanged.
        /// </summary>
        public System.Type GetCoreType(System.Type t)
        {
            if (t != null && IsNullable(t))
            {
                if (!t.IsValueType)
                {
                    return t;
                }
                else
                {
                    return System.Nullable.GetUnderlyingType(t);
                }
            }
            else
            {
                return t;
            }
        }
        /// <summary>
        /// True for reference types and for Nullable&lt;T&gt;. For example, string gives true, int?
        /// gives true, and int gives false.
        /// </summary>
        public static bool IsNullable(Type t)
        {
            return !t.IsValueType || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>));
        }

        /// <summary>  
        /// 将DataTable数据导入到excel中  
        /// </summary>  
        /// <param name="dt">要导入的数据</param>  
        /// <param name="file">导入路径(包含文件名与扩展名)</param>  
        public void TableToExcel(DataTable dt, string file)
        {
            // The file extension picks the format: XSSF for .xlsx, HSSF for .xls. Any other
            // extension returns without writing a file.
            NPOI.SS.UserModel.IWorkbook workbook;
            string fileExt = Path.GetExtension(file).ToLower();
            if (fileExt == ".xlsx") { workbook = new NPOI.XSSF.UserModel.XSSFWorkbook(); }
            else if (fileExt == ".xls") { workbook = new NPOI.HSSF.UserModel.HSSFWorkbook(); }
            else { workbook = null; }
            if (workbook == null) {  return; }
            // The sheet takes the table name, which for an export from ToDataTable is the element
            // type name.
            NPOI.SS.UserModel.ISheet sheet = string.IsNullOrEmpty(dt.TableName) ? workbook.CreateSheet("Sheet1") : workbook.CreateSheet(dt.TableName);
            //表头
            NPOI.SS.UserModel.IRow row = sheet.CreateRow(0);
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                NPOI.SS.UserModel.ICell cell = row.CreateCell(i);
                cell.SetCellValue(dt.Columns[i].ColumnName);
            }
            //数据
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Data rows start at sheet row 1, below the header. Three table rows, for example,
                // fill sheet rows 1 to 3.
                NPOI.SS.UserModel.IRow rowTmp = sheet.CreateRow(i + 1);
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    NPOI.SS.UserModel.ICell cell = rowTmp.CreateCell(j);
                    // Every cell is written as text through ToString, so numbers and dates lose
                    // their types, and DBNull becomes an empty string.
                    cell.SetCellValue(dt.Rows[i][j].ToString());
                }
            }
            // 写入文件  
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // The workbook is built fully in memory and then written to disk in one write.
            workbook.Write(ms);
            byte[] data = ms.ToArray();
            using (FileStream fs = new FileStream(file, FileMode.Create, FileAccess.Write))
            {
                fs.Write(data, 0, data.Length);
                fs.Flush();
            }
        }
        #region 查询
        private RelayCommand _searchCmd;
        /// <summary>
        /// 查询
        /// </summary>
        public RelayCommand SearchCmd => _searchCmd
            ?? (_searchCmd = new RelayCommand(async () =>
            {
                // The search is started but not awaited, so the command finishes at once. The wait
                // indicator covers the time until the results arrive.
                InitOccupationalDiseaseSearch();
            }));



        private RelayCommand _rePushCmd;
        /// <summary>
        /// 重推
        /// </summary>
        public RelayCommand RePushCmd => _rePushCmd
            ?? (_rePushCmd = new RelayCommand(async () =>
            {
                // For each checked person, this sends their examination items to HIS. People who
                // already have charge details are skipped. The branch depends on the plan price
                // and the unit number: one path posts exam or check applications, the other
                // creates HIS applications and saves the returned numbers as charge details.
                // Everything runs one person at a time.
                var registerInfoSearchDto = RegisterInfoSearchDtoList.Where(q => q.IsChecked == true).ToList();
                foreach (var item in registerInfoSearchDto)
                {
                    // Loads and names the summaries with the same positional pairing as
                    // DetailedAsync. It also replaces ProjectInformationList, so after the loop
                    // that list belongs to the last person processed.
                    var medicalSummaryList = await this._medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(item.PECode);
                    var ProjectInformationList = await this._projectCodeClientServices.GetProjectCodes(medicalSummaryList);
                    this.ProjectInformationList = new ObservableCollection<PEItemCodeDTO>(ProjectInformationList);
                    for (int i = 0; i < medicalSummaryList.Count; i++)
                    {
                        medicalSummaryList[i].CombinationName = this.ProjectInformationList[i].EntryName;
                    }
                    var chargeDetailed = await this._chargeDetailedClientServices.GetChargeDetaileds(item.PECode);
                    if (chargeDetailed.Count > 0)
                    {
                        continue;
                    }
                    var RegisterInfoRecordDto = await this._patientRegisterClientServices.GetRegisterInfoRecordDto(item.PECode);

                    // A null plan type makes the price comparison false. For unit "99999", that
                    // person then goes to the charge-detail branch, the same as any non-zero
                    // price.
                    if (RegisterInfoRecordDto.MedicalPlanTypeDto?.Price == 0 || item.UnitNumber != "99999")
                    {
                        if (medicalSummaryList != null)
                        {
                            foreach (var medicalSummary in medicalSummaryList)
                            {
                                // Both codes are trimmed before they are compared. Items with no
                                // mapping, or with a null charge item code, are skipped without a
                                // message.
                                var hISapps = HISContrast.FirstOrDefault(q => q.ProjectNumber.Trim() == medicalSummary.CombinationNumber.Trim());
                                if (hISapps?.ChargeItemCode != null)
                                {
                                    var checkAppInfo1 = new CheckAppInfoAddModel();
                                    checkAppInfo1.applyDeptCode = "171";
                                    checkAppInfo1.applyDoctorName = LoginUserInstanceModel.UserName;
                                    checkAppInfo1.applyDoctorCode = LoginUserInstanceModel.UserCode;
                                    checkAppInfo1.execDeptCode = await (_hISBasicDicClientServices.GetDeptInfo(hISapps?.ChargeItemCode));
                                    checkAppInfo1.ItemCode = hISapps?.ChargeItemCode;
                                    checkAppInfo1.ItemName = medicalSummary.CombinationName;
                                    checkAppInfo1.quantity = "1";
                                    checkAppInfo1.Name = RegisterInfoRecordDto.MedicalArchiveDto.Name;
                                    checkAppInfo1.medicalNo = RegisterInfoRecordDto.MedicalRegisterDto.PECode;
                                    checkAppInfo1.IdCardNo = RegisterInfoRecordDto.MedicalArchiveDto.IdCardNo;
                                    checkAppInfo1.ContactNumber = RegisterInfoRecordDto.MedicalArchiveDto.ContactNumber;
                                    checkAppInfo1.Sex = RegisterInfoRecordDto.MedicalArchiveDto.Sex;
                                    checkAppInfo1.Birthday = RegisterInfoRecordDto.MedicalArchiveDto.Birthday;
                                    checkAppInfo1.Address = RegisterInfoRecordDto.MedicalArchiveDto.Address;
                                    checkAppInfo1.MaritalStatus = RegisterInfoRecordDto.MedicalArchiveDto.MaritalStatus.ToInt();
                                    checkAppInfo1.PECount = RegisterInfoRecordDto.MedicalRegisterDto.PECount.ToString();
                                    checkAppInfo1.ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode;
                                    checkAppInfo1.UnitNumber = RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber;
                                    checkAppInfo1.PEItemCode = medicalSummary.CombinationNumber;
                                    checkAppInfo1.StatusCode = "FD";
                                    // The item's department must be in DepartmentCodeList; a
                                    // missing one makes the DeptType read throw. Departments that
                                    // are neither exam nor check type are not sent.
                                    var departmentCodeDto = DepartmentCodeList.FirstOrDefault(q => q.DeptCode.Trim() == medicalSummary.DepartmentCode.Trim());
                                    if (departmentCodeDto.DeptType == DeptTypeEnum.DeptTypeExam.EnumValueToString())
                                    {
                                        var result = await this._hisApplyClientServices.ExamAppInfoAdd(checkAppInfo1);
                                        if (result.Code != 1)
                                        {
                                            NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                                            // A failed exam or check post stops the whole command.
                                            // Later items and later checked people are not
                                            // processed.
                                            return;
                                        }
                                    }
                                    else if (departmentCodeDto.DeptType == DeptTypeEnum.DeptTypeCheck.EnumValueToString())
                                    {
                                        var result = await this._hisApplyClientServices.CheckAppInfoAdd(checkAppInfo1);
                                        if (result.Code != 1)
                                        {
                                            NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (medicalSummaryList != null)
                        {
                            var chargeDetailedList = new List<ChargeDetailedDTO>();
                            foreach (var medicalSummary1 in medicalSummaryList)
                            {
                                var chargeDetailedDto = new ChargeDetailedDTO();
                                // This lookup compares the codes without trimming, unlike the
                                // first branch.
                                var hISapps = HISContrast.FirstOrDefault(q => q.ProjectNumber == medicalSummary1.CombinationNumber);
                                if (hISapps?.ChargeItemCode != null)
                                {
                                    var ApplyFormInfo = new ApplyFormInfo
                                    {
                                        cardNo = RegisterInfoRecordDto.MedicalArchiveDto.CardNo,
                                        applyDeptCode = "171",
                                        applyDoctor = LoginUserInstanceModel.UserName + "/" + LoginUserInstanceModel.UserCode,
                                        execDeptCode = await (_hISBasicDicClientServices.GetDeptInfo(hISapps?.ChargeItemCode)),
                                        clinicCode = hISapps?.ChargeItemCode,
                                        quantity = "1",
                                        medicalNo = RegisterInfoRecordDto.MedicalRegisterDto.PECode
                                    };
                                    // A failed application or a missing returned value shows a
                                    // message and moves on to the next item. The items that did
                                    // succeed are still saved below.
                                    var returnMsg = await this._hisApplyClientServices.HisApplyNew(ApplyFormInfo);
                                    if (returnMsg?.Data == null || returnMsg.Code != 1)
                                    {
                                        NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                                        continue;
                                    }
                                    var result = new ReturnMsg
                                    {
                                        returnCode = returnMsg.Code.ToString(),
                                        returnMessage = returnMsg.Message,
                                        pkValues = returnMsg.Data.ToString()
                                    };
                                    // The value HIS returns is stored as the application number on
                                    // a charge detail of item type "2" and charge type "1".
                                    chargeDetailedDto.HisApplyNo = result.pkValues;
                                    chargeDetailedDto.ItemCode = medicalSummary1.CombinationNumber;
                                    chargeDetailedDto.ItemName = medicalSummary1.CombinationName;
                                    chargeDetailedDto.DeptCode = medicalSummary1.DepartmentCode;
                                    chargeDetailedDto.ItemType = "2";
                                    chargeDetailedDto.ChargeType = "1";  //医院体检中心收费
                                    chargeDetailedList.Add(chargeDetailedDto);
                                }
                            }
                            // The collected charge details are saved in one call per person. This
                            // also happens when the list is empty because every item was skipped
                            // or failed.
                            await this._chargeDetailedClientServices.SaveChargeDetaileds(chargeDetailedList);
                        }
                    }
                }
            }, false)
            );
        #endregion

        #region 弃检


        private RelayCommand _abandonedCmd;
        /// <summary>
        /// 弃检
        /// </summary>
        public RelayCommand AbandonedCmd => _abandonedCmd
            ?? (_abandonedCmd = new RelayCommand(async () =>
            {
                // Abandons the checked items of the opened person. It refuses items whose
                // SettlementMark is "1" or "2", asks for confirmation, then cancels each item
                // through HIS, marks its detail results and summary as abandoned, and saves the
                // summaries together before reloading them. Nothing on the server changes until
                // the user confirms.
                if (PECode == null)
                { return; }
                List<MedicalSummaryDTO> medicalSummarys = new List<MedicalSummaryDTO>();
                var medicalSummaryList = MedicalSummaryList.Where(q => q.IsChecked == true).ToList();
                if (medicalSummaryList.Count() == 0)
                { NotificationExtensions.WarningNotificationWindow("提示", "请选择需要弃检的项目"); return; }
                // If any checked item is "1" or "2", the whole selection is rejected, not only
                // those items.
                if (medicalSummaryList.FirstOrDefault(q => q.SettlementMark == "1") != null)
                { NotificationExtensions.WarningNotificationWindow("提示", "无法弃检已经自动小结后的项目"); return; }
                if (medicalSummaryList.FirstOrDefault(q => q.SettlementMark == "2") != null)
                { NotificationExtensions.WarningNotificationWindow("提示", "无法弃检已经弃检后的项目"); return; }
                if (DXMessageBox.Show("是否弃检这些项目?", "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    try
                    {
                        // Charge details are read once for the person and passed in every cancel
                        // request. The item codes are copied from ProjectInformationList, so
                        // DetailedAsync must already have filled it.
                        var chargeDetailedList = await this._chargeDetailedClientServices.GetChargeDetaileds(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                        foreach (MedicalSummaryDTO medicalSummary in medicalSummaryList)
                        {
                            // A failed cancel shows a message and skips that item, so its details
                            // and summary are left alone. The remaining items still go ahead.
                            var result = await this._hisApplyClientServices.Cancel(new OrderDTO { chargeDetailedList = chargeDetailedList, medicalSummary = medicalSummary, RegisterInfoRecordDto = RegisterInfoRecordDto, HISContrastList = HISContrast, ChargeDetailedDtos = chargeDetailedList, DepartmentCodeList = this.DepartmentCodeList, UserName = LoginUserInstanceModel.UserName, UserCode = LoginUserInstanceModel.UserCode, ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(this.ProjectInformationList) });
                            if (result.Code != 1)
                            {
                                NotificationExtensions.FailNotificationWindow("提示", "弃检失败");
                                continue;
                            }
                            var medicalRecordDetails = new ObservableCollection<MedicalRecordDetailDTO>(await this._medicalRecordDetailClientServices.GetMedicalRecordDetailListByIdPECode(PECode));
                            // Keeps the detail rows that belong to this combination, excluding the
                            // row whose project number equals the combination number, in display
                            // order. Those rows are then written back with the result text.
                            MedicalRecordDetails = new ObservableCollection<MedicalRecordDetailDTO>(medicalRecordDetails.Where(q => (q.CombinationCode == medicalSummary.CombinationNumber.Trim()) && q.ProjectNumber != medicalSummary.CombinationNumber.Trim()).OrderBy(q => q.DisplayOrder));
                            foreach (MedicalRecordDetailDTO item in MedicalRecordDetails)
                            {
                                item.Result = "弃检";
                            }
                            await this._medicalRecordDetailClientServices.UpdateMedicalRecordDetail(MedicalRecordDetails.MapToList<MedicalRecordDetailDTO>());
                            // The summary changes are collected and saved only after the loop. If
                            // an exception happens midway, items already cancelled in HIS and
                            // already detail-updated keep that state, but their summaries are not
                            // saved.
                            medicalSummary.SettlementMark = "2";   //2弃检
                            medicalSummary.Summary = "弃检";
                            medicalSummary.Proposal = null;
                            medicalSummary.Reviser = LoginUserInstanceModel.UserId;
                            medicalSummary.SummaryDoctor = LoginUserInstanceModel.UserId;
                            medicalSummary.SummaryDate = DateTime.Now;
                            medicalSummary.SummaryDoctorName = LoginUserInstanceModel.UserName;
                            medicalSummary.OperatorName = LoginUserInstanceModel.UserName;
                            medicalSummary.Operator= LoginUserInstanceModel.UserId;
                            medicalSummarys.Add(medicalSummary);
                        }

                        // The list is reloaded and renamed only when the save succeeds. A failed
                        // save shows no message and leaves the grid unchanged.
                        if ((await _medicalSummaryClientServices.SaveMedicalSummaryDtoList(medicalSummarys)).Success)
                        {
                            NotificationExtensions.SuccessNotificationWindow("提示", "弃检成功");
                            medicalSummaryList = await this._medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(PECode);
                            var ProjectInformationList = await this._projectCodeClientServices.GetProjectCodes(medicalSummaryList);
                            this.ProjectInformationList = new ObservableCollection<PEItemCodeDTO>(ProjectInformationList);
                            for (int i = 0; i < medicalSummaryList.Count; i++)
                            {
                                medicalSummaryList[i].CombinationName = this.ProjectInformationList[i].EntryName;
                            }
                            MedicalSummaryList = new ObservableCollection<MedicalSummaryDTO>(medicalSummaryList);
                        }
                    }
                    catch (Exception e)
                    {
                        NotificationExtensions.FailNotificationWindow("提示", "弃检失败" + e.Message);
                    }
                }
            }));


        private RelayCommand _recoveryCmd;
        /// <summary>
        /// 恢复弃检
        /// </summary>
        public RelayCommand RecoveryCmd => _recoveryCmd
            ?? (_recoveryCmd = new RelayCommand(async () =>
            {
                // Reverses AbandonedCmd for the opened person. It accepts only items currently
                // marked "2", restores each one through HIS, clears its detail results, resets its
                // summary to "0", and then saves the summaries together and reloads them.
                if (PECode == null)
                { return; }
                List<MedicalSummaryDTO> medicalSummarys = new List<MedicalSummaryDTO>();
                var medicalSummaryList = MedicalSummaryList.Where(q => q.IsChecked == true).ToList();
                if (medicalSummaryList.Count() == 0)
                { NotificationExtensions.WarningNotificationWindow("提示", "请选择需要恢复弃检的项目"); return; }
                // A single checked item not marked "2" rejects the whole selection.
                if (medicalSummaryList.FirstOrDefault(q => q.SettlementMark != "2") != null)
                { NotificationExtensions.WarningNotificationWindow("提示", "无法恢复非弃检的项目"); return; }
                if (DXMessageBox.Show("是否恢复这些已经弃检的项目?", "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    try
                    {
                        var chargeDetailedList = await this._chargeDetailedClientServices.GetChargeDetaileds(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
                        foreach (MedicalSummaryDTO medicalSummary in medicalSummaryList)
                        {
                            var result = await this._hisApplyClientServices.Recovery(new OrderDTO { chargeDetailedList = chargeDetailedList, medicalSummary = medicalSummary, RegisterInfoRecordDto = RegisterInfoRecordDto, HISContrastList = HISContrast, ChargeDetailedDtos = chargeDetailedList, DepartmentCodeList = this.DepartmentCodeList, UserName = LoginUserInstanceModel.UserName, UserCode = LoginUserInstanceModel.UserCode, ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(this.ProjectInformationList) });
                            if (result.Code != 1)
                            {
                                NotificationExtensions.FailNotificationWindow("提示", "恢复弃检失败");
                                continue;
                            }
                            var medicalRecordDetails = new ObservableCollection<MedicalRecordDetailDTO>(await this._medicalRecordDetailClientServices.GetMedicalRecordDetailListByIdPECode(PECode));
                            MedicalRecordDetails = new ObservableCollection<MedicalRecordDetailDTO>(medicalRecordDetails.Where(q => (q.CombinationCode == medicalSummary.CombinationNumber.Trim()) && q.ProjectNumber != medicalSummary.CombinationNumber.Trim()).OrderBy(q => q.DisplayOrder));

                            foreach (MedicalRecordDetailDTO item in MedicalRecordDetails)
                            {
                                // Clearing the result puts the detail rows back to having no
                                // result. Only the rows that AbandonedCmd's filter would select
                                // are touched.
                                item.Result = null;
                            }
                            await this._medicalRecordDetailClientServices.UpdateMedicalRecordDetail(MedicalRecordDetails.MapToList<MedicalRecordDetailDTO>());
                            // Only the mark, summary text, proposal and reviser are reset. The
                            // summary doctor, date and operator written when the item was
                            // abandoned are kept.
                            medicalSummary.SettlementMark = "0";//0未小结
                            medicalSummary.Summary = null;
                            medicalSummary.Proposal = null;
                            medicalSummary.Reviser = LoginUserInstanceModel.UserId;
                            medicalSummarys.Add(medicalSummary);
                        }
                        if ((await _medicalSummaryClientServices.SaveMedicalSummaryDtoList(medicalSummarys)).Success)
                        {
                            NotificationExtensions.SuccessNotificationWindow("提示", "恢复弃检成功");
                            medicalSummaryList = await this._medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(PECode);
                            var ProjectInformationList = await this._projectCodeClientServices.GetProjectCodes(medicalSummaryList);
                            this.ProjectInformationList = new ObservableCollection<PEItemCodeDTO>(ProjectInformationList);
                            for (int i = 0; i < medicalSummaryList.Count; i++)
                            {
                                medicalSummaryList[i].CombinationName = this.ProjectInformationList[i].EntryName;
                            }
                            MedicalSummaryList = new ObservableCollection<MedicalSummaryDTO>(medicalSummaryList);
                        }
                    }
                    catch (Exception e)
                    {
                        NotificationExtensions.FailNotificationWindow("提示", "恢复弃检失败" + e.Message);
                    }
                }
            }));
        #endregion

        #region 删除人员
        private RelayCommand _delRegistersCmd;
        /// <summary>
        /// 删除人员
        /// </summary>
        public RelayCommand DelRegistersCmd => _delRegistersCmd
            ?? (_delRegistersCmd = new RelayCommand(async () =>
            {
                // After confirmation, deletes every checked registration in one server call on a
                // pool thread. The notification and the removal from the grid are sent to the UI
                // thread, because the observable list and the windows belong to it.
                if (DXMessageBox.Show("是否删除这些人员登记信息?", "对话框标题", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    var mainWindowViewModel = ViewModelLocator.MainWindowViewModel;
                    mainWindowViewModel.WaitIndicator(true, "数据加载中");
                    // The checked rows are read inside the background task, so any change to the
                    // checkboxes after confirmation but before this runs would be included.
                    await Task.Run(async () =>
                    {
                        var registerInfoSearchDto = RegisterInfoSearchDtoList.Where(q => q.IsChecked == true).ToList();
                        List<string> PECode = new List<string>();
                        foreach (var item in registerInfoSearchDto)
                        {
                            PECode.Add(item.PECode);
                        }
                        var del = await this._patientRegisterClientServices.AllDelete(PECode);
                        if (del.Success)
                        {
                            // Only after a successful delete are the rows removed from the
                            // displayed list. On failure the server message is shown and the grid
                            // is left unchanged.
                            Application.Current.Dispatcher.Invoke(async () =>
                            {
                                NotificationExtensions.SuccessNotificationWindow("提示", del.Message);
                                foreach (var item in registerInfoSearchDto)
                                {
                                    RegisterInfoSearchDtoList.Remove(item);
                                }
                            });
                        }
                        else
                        {
                            Application.Current.Dispatcher.Invoke(async () =>
                            {
                                NotificationExtensions.FailNotificationWindow("提示", "删除个人信息：" + del.Message);
                            });
                        }
                    });
                    mainWindowViewModel.WaitIndicator(false, "数据加载中");
                }
            }));
        #endregion

        private RelayCommand _filterWholeCmd;
        public RelayCommand FilterWholeCmd => _filterWholeCmd
            ?? (_filterWholeCmd = new RelayCommand(async () =>
            {
                // Runs the same search as SearchCmd but awaits it, and keeps every returned row.
                await InitOccupationalDiseaseSearch();
            }));


        private RelayCommand _openEloamCmd;
        public RelayCommand OpenEloamCmd => _openEloamCmd
            ?? (_openEloamCmd = new RelayCommand(async () =>
            {
                // Opens the view as a modal dialog centered on the screen, so the command does not
                // return until it is closed.
                var winItemHistory = new EloamView { WindowStartupLocation = WindowStartupLocation.CenterScreen };
                winItemHistory.ShowDialog();

            }));



        private RelayCommand<RadioButton> _selectStatus;
        /// <summary>
        /// 按状态筛选
        /// </summary>
        public RelayCommand<RadioButton> SelectStatus => _selectStatus
            ?? (_selectStatus = new RelayCommand<RadioButton>(async radioButton =>
            {
                // Reads the status from the Name of the WrapPanel inside the radio button, after
                // trimming leading underscores. For example, "_3" gives 3, which keeps kept-list
                // rows with PEStatus 2. This filters the last search result without calling the
                // server.
                WrapPanel clickRadioButton = radioButton.Content as WrapPanel;
                string peStatus = clickRadioButton.Name.TrimStart('_');

                if (peStatus.ToInt() == 0)
                {
                    RegisterInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchKeepDtoList);
                }
                else if (peStatus.ToInt() == 6)
                {
                    RegisterInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchKeepDtoList.Where(q => q.PrintMark == "1"));
                }
                else
                {
                    RegisterInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchKeepDtoList.Where(q => q.PEStatus == peStatus.ToInt() - 1));

                }

            }));

        private RelayCommand _filterPersonalCmd;
        public RelayCommand FilterPersonalCmd => _filterPersonalCmd
            ?? (_filterPersonalCmd = new RelayCommand(async () =>
            {
                await InitOccupationalDiseaseSearch();
                // After the search, keeps only rows whose unit number is "99999". This filter
                // stacks on top of any status filter the search already applied.
                RegisterInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchDtoList.Where(q => q.UnitNumber == "99999"));
            }));

        private RelayCommand<KeyEventArgs> _enterSelectCommand;

        //回车开始查询
        public RelayCommand<KeyEventArgs> EnterSelectCommand => _enterSelectCommand
            ?? (_enterSelectCommand = new RelayCommand<KeyEventArgs>(ExecuteEnterPasswordCommandAsync));
        /// <summary>
        /// Any key other than Enter is ignored. Enter runs the full search.
        /// </summary>
        private async void ExecuteEnterPasswordCommandAsync(KeyEventArgs parameter)
        {
            if (parameter.Key == Key.Enter)
            {
                await InitOccupationalDiseaseSearch();
            }
        }

        private RelayCommand _filterGroupCmd;
        public RelayCommand FilterGroupCmd => _filterGroupCmd
            ?? (_filterGroupCmd = new RelayCommand(async () =>
            {
                await InitOccupationalDiseaseSearch();
                // Keeps rows that have a unit number other than "99999". Rows with a null unit
                // number are dropped as well.
                RegisterInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchDtoList.Where(q => q.UnitNumber != "99999" && q.UnitNumber != null));
            }));

        private RelayCommand<UnitCodeDTO> _getAllUnitGroupCmd;

        public RelayCommand<UnitCodeDTO> GetAllUnitGroupCmd
        {
            get
            {
                // The getter builds a new command on every read and stores it in the field. A null
                // unit does nothing; otherwise the department and group lists are reloaded for
                // that unit.
                _getAllUnitGroupCmd = new RelayCommand<UnitCodeDTO>(async (unitCodeDto) =>
                {
                    if (unitCodeDto != null)
                    {
                        this.SelectUnit(unitCodeDto.UnitNumber);
                    }
                });
                return _getAllUnitGroupCmd;
            }
        }

        /// <summary>
        /// Rebuilds the department and group lists for a unit, putting an "all" entry with a space
        /// code first in each. Unit "99999" leaves both lists as they were. It is async void, so
        /// callers such as the Unit setter return before the lists are filled. Any exception is
        /// swallowed.
        /// </summary>
        public async void SelectUnit(string unitNumber)
        {
            try
            {
                if (unitNumber != "99999")
                {
                    UnitDeptCodeList = new ObservableCollection<UnitDeptCodeDTO>();
                    UnitDeptCodeList.Add(new UnitDeptCodeDTO() { DeptName = "全部", DeptCode = " " });
                    foreach (UnitDeptCodeDTO unitDeptCodeDto in await this._unitDeptCodeClientServices.GetUnitDeptCode(unitNumber))
                    {
                        UnitDeptCodeList.Add(unitDeptCodeDto);
                    }
                    // GroupNumber is cleared because a group chosen under the previous unit may
                    // not exist under the new one.
                    GroupNumber = null;
                    UnitGroupList = new ObservableCollection<UnitGroupDTO>();
                    UnitGroupList.Add(new UnitGroupDTO() { GroupName = "全部", GroupNumber = " " });
                    foreach (UnitGroupDTO unitDeptCodeDto in await this._unitGroupClientServices.GetAllUnitGroup(unitNumber))
                    {
                        UnitGroupList.Add(unitDeptCodeDto);
                    }

                }
            }
            catch (Exception)
            {
            }
        }


        #region 属性 基本信息

        public virtual ObservableCollection<SexModel> PEStatusList
        {
            get => _peStatusList;
            set
            { this._peStatusList = value; RaisePropertyChanged(() => PEStatusList); }
        }

        /// <summary>
        /// 科室列表
        /// </summary>
        public List<DepartmentCodeDTO> DepartmentCodeList
        {
            get => _departmentCodeList;
            set
            {
                this._departmentCodeList = value;
                RaisePropertyChanged(() => DepartmentCodeList);
            }
        }

        /// <summary>
        /// 单位单号
        /// </summary>
        public ObservableCollection<UnitCodeDTO> UnitCodeList
        {
            get => _unitCodeList;
            set
            {
                this._unitCodeList = value;
                RaisePropertyChanged(() => UnitCodeList);
            }
        }
        private string _unit;
        public string Unit
        {
            get => _unit;
            set
            {
                this._unit = value;
                // Setting the unit reloads its departments and groups. The reload is not awaited,
                // so the change notification is raised before the new lists arrive.
                this.SelectUnit(value);
                RaisePropertyChanged(() => Unit);
            }
        }

        /// <summary>
        /// 单位部门
        /// </summary>
        public ObservableCollection<UnitDeptCodeDTO> UnitDeptCodeList
        {
            get => _unitDeptCodeDTOList;
            set
            {
                this._unitDeptCodeDTOList = value;
                RaisePropertyChanged(() => UnitDeptCodeList);
            }
        }
        /// <summary>
        /// 单位分组
        /// </summary>
        public virtual ObservableCollection<UnitGroupDTO> UnitGroupList
        {
            get => _unitGroupDTOList;
            set
            {
                this._unitGroupDTOList = value;
                RaisePropertyChanged(() => UnitGroupList);
            }
        }

        private string _groupNumber;

        public string GroupNumber
        {
            get => _groupNumber;
            set { _groupNumber = value; RaisePropertyChanged(() => GroupNumber); }
        }

        private string _department;

        public string Department
        {
            get => _department;
            set { _department = value; RaisePropertyChanged(() => Department); }
        }

        private int _peStatus;

        /// <summary>
        /// Status chosen for the search, using the 0 to 6 values of PEStatusList. It is applied on
        /// the client after the server query.
        /// </summary>
        public int PEStatus
        {
            get => _peStatus;
            set { _peStatus = value; RaisePropertyChanged(() => PEStatus); }
        }
        /// <summary>
        /// 人员类表
        /// </summary>
        public virtual ObservableCollection<RegisterInfoSearchDTO> RegisterInfoSearchDtoList
        {
            get => _registerInfoSearchDtoList;
            set
            {
                this._registerInfoSearchDtoList = value;
                RaisePropertyChanged(() => RegisterInfoSearchDtoList);
            }
        }


        /// <summary>
        /// 人员保存类表
        /// </summary>
        public virtual ObservableCollection<RegisterInfoSearchDTO> RegisterInfoSearchKeepDtoList
        {
            // Unfiltered copy of the last search result. SelectStatus filters from this list
            // instead of querying again.
            get => _registerInfoSearchKeepDtoList;
            set
            {
                this._registerInfoSearchKeepDtoList = value;
                RaisePropertyChanged(() => RegisterInfoSearchKeepDtoList);
            }
        }




        /// <summary>
        /// 体检总检信息
        /// </summary>
        public virtual ObservableCollection<MedicalSummaryDTO> MedicalSummaryDtos
        {
            get => _medicalSummaryDtos;
            set
            {
                _medicalSummaryDtos = value;
                RaisePropertyChanged(() => MedicalSummaryDtos);
            }
        }


        public virtual ObservableCollection<MedicalRecordDetailDTO> MedicalRecordDetailDtos
        {
            get => _medicalRecordDetailDtos;
            set
            {
                _medicalRecordDetailDtos = value;
                RaisePropertyChanged(() => MedicalRecordDetailDtos);
            }
        }



        /// <summary>
        /// HIS mapping loaded by Init. RePushCmd looks up charge item codes in it, and the cancel
        /// and recovery requests pass it along.
        /// </summary>
        public List<HISContrastDTO> HISContrast
        {
            get => _hISContrast;
            set { this._hISContrast = value; RaisePropertyChanged(() => HISContrast); }
        }

        /// <summary>
        /// 体检小结信息
        /// </summary>
        public virtual ObservableCollection<MedicalSummaryDTO> MedicalSummaryList
        {
            get => _medicalSummaryList;
            set
            {
                _medicalSummaryList = value;
                RaisePropertyChanged(() => MedicalSummaryList);
            }
        }

        /// <summary>
        /// 体检明细信息
        /// </summary>
        public ObservableCollection<MedicalRecordDetailDTO> MedicalRecordDetails
        {
            get => _medicalRecordDetails;
            set
            {
                _medicalRecordDetails = value;
                RaisePropertyChanged(() => MedicalRecordDetails);
            }
        }




        /// <summary>
        /// 体检项目信息
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> ProjectInformationList
        {
            get => _projectInformationList;
            set
            {
                _projectInformationList = value;
                RaisePropertyChanged(() => ProjectInformationList);
            }
        }


        /// <summary>
        /// 人员记录信息
        /// </summary>
        public virtual RegisterInfoDTO RegisterInfoRecordDto
        {
            // Full register record of the person opened by DetailedAsync. AbandonedCmd and
            // RecoveryCmd take its PE code for the charge-detail lookup.
            get => _registerInfoRecordDto;
            set
            {
                _registerInfoRecordDto = value;
                RaisePropertyChanged(() => RegisterInfoRecordDto);
            }
        }

        public virtual RegisterInfoDTO RegisterInfoSearchDto
        {
            get => _registerInfoSearchDto;
            set
            {
                _registerInfoSearchDto = value;
                RaisePropertyChanged(() => RegisterInfoSearchDto);
            }
        }
        private ObservableCollection<PEItemCodeDTO> _selectedItems = new ObservableCollection<PEItemCodeDTO>();
        public virtual ObservableCollection<PEItemCodeDTO> SelectedItems
        {
            get => _selectedItems;
            set
            {
                this._selectedItems = value;
                RaisePropertyChanged(() => SelectedItems);
            }
        }
        #endregion
    }
}
