/*
 * Backs a WPF screen for searching physical-examination registrations, previewing their reports,
 * printing them and sending them as PDFs to an EMR service. The constructor stores the client
 * services, sets a default five-day date filter and starts Init, which loads the dictionaries,
 * units, report list and status choices that the filter controls bind to.
 * InitOccupationalDiseaseSearch queries registrations, loads ServiceConfigs and narrows the rows
 * in memory. PrintReportCmd and UpdateReportCmd then act on the rows whose IsChecked is set, and
 * they rely on ReportTemplate or ServiceConfigs having been filled by an earlier selection or
 * search. Selecting a row runs Detailed, which picks a template from the PrintReport service
 * configs and builds the preview bound to PEReportDocumentSource through the ReportTemplate setter
 * and DetailedReport. Each report is built through ReportManager with a single tjbh parameter that
 * carries the row's PE code.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Documents;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Extensions;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Core.Native;
using VELRINIX.PEIS.DTO.BookingSystem.PE.System;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.Report;
using VELRINIX.PEIS.PEClient.Extensions;
using DevExpress.XtraPrinting;
using VELRINIX.PEIS.DTO.BookingSystem.SystemConfig;
using VELRINIX.PEIS.WebFramework.Enums;
using NE.Common.RMI;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Report;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.System;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.SystemConfig;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.PEClient.Model;
using VELRINIX.PEIS.PEClient.Model.Dict;

using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.Model.Models;
using NE.Reports;
using DevExpress.XtraReports.UI;

namespace VELRINIX.PEIS.PEClient.ViewModel.Report
{
    /// <summary>
    /// View model bound by the report screen. Its property setters raise change notifications by
    /// name, and the ReportTemplate setter also rebuilds the preview.
    /// </summary>
    public class PEReportViewModel : BaseViewModel
    {

        #region 
        /// <summary>
        /// Client services injected through the constructor; every backend call made by this screen
        /// goes through one of these.
        /// </summary>
        private PatientRegisterClientServices _patientRegisterClientServices;
        private SysReportClientServices _sysReportClientServices;
        private MedicalSummaryClientServices _medicalSummaryClientServices;
        private PECodeDictClientServices _codeDictClientServices;
        private PEItemCodeClientServices _projectCodeClientServices;
        private UnitClientServices _unitClientServices;
        private ReportTaskClientServices _reportTaskClientServices;
        private MedicalArchiveClientServices _medicalArchiveClientServices;
        private ReportClientServices _reportClientServices;
        private ServiceConfigClientServices _serviceConfigClientServices;
        #endregion

        /// <summary>
        /// Code of the registration being previewed; DetailedReport passes it as the tjbh report
        /// parameter. A search sets it to the PE code typed in the filter, which may be null or
        /// empty, and Detailed then overwrites it with the selected row's code.
        /// </summary>
        public string PECode;

        #region 
        /// <summary>
        /// Stores the services and prepares an empty filter with archive and register parts. It
        /// then starts Init without awaiting it, so the lookup lists fill in after construction
        /// returns.
        /// </summary>
        public PEReportViewModel(PatientRegisterClientServices patientRegisterClientServices,
            SysReportClientServices sysReportClientServices,
            MedicalSummaryClientServices medicalSummaryClientServices,
            PEItemCodeClientServices projectCodeClientServices,
            PECodeDictClientServices codeDictClientServices,
            UnitClientServices unitClientServices, 
            ReportTaskClientServices reportTaskClientServices,
            MedicalArchiveClientServices medicalArchiveClientServices,
            ReportClientServices reportClientServices,
            ServiceConfigClientServices serviceConfigClientServices)
        {
            _patientRegisterClientServices = patientRegisterClientServices;
            _sysReportClientServices = sysReportClientServices;
            _medicalSummaryClientServices = medicalSummaryClientServices;
            _projectCodeClientServices = projectCodeClientServices;
            _codeDictClientServices = codeDictClientServices;
            _unitClientServices = unitClientServices;

            RegisterInfoSearchDto = new RegisterInfoDTO();
            RegisterInfoSearchDto.MedicalArchiveDto = new MedicalArchiveDTO();
            RegisterInfoSearchDto.MedicalRegisterDto = new MedicalRegisterDTO();
            // The default range runs from five days back through today. For example, at 14:30 on
            // day 10, StartDateTime becomes day 5 at 00:00:00 and EndDateTime becomes day 10 at
            // 23:59:59.
            if (RegisterInfoSearchDto.StartDateTime == DateTime.MinValue)
                RegisterInfoSearchDto.StartDateTime =
                    (DateTime.Now.AddDays(-5).ToString("yyyy-MM-dd 00:00:00")).ToDateTime();
            if (RegisterInfoSearchDto.EndDateTime == DateTime.MinValue)
                RegisterInfoSearchDto.EndDateTime = DateTime.Now.ToString("yyyy-MM-dd 23:59:59").ToDateTime();
            // The check type filter starts as 职业健康检查, stored as its enum string.
            RegisterInfoSearchDto.MedicalRegisterDto.CheckType = CheckTypeEnum.职业健康检查.EnumValueToString();
            _reportTaskClientServices = reportTaskClientServices;
            _medicalArchiveClientServices = medicalArchiveClientServices;
            _reportClientServices = reportClientServices;
            _serviceConfigClientServices = serviceConfigClientServices;
            Init();
        }
        #endregion



        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public async Task InitOccupationalDiseaseSearch()
        {
            // The wait indicator is switched on before the try so that the finally block switches
            // it off whether the query succeeds or throws.
            MainWindowViewModel mainWindowViewModel = ViewModelLocator.MainWindowViewModel;
            mainWindowViewModel.WaitIndicator(true, "数据加载中");//loading...
            try
            {
            // Filter dates are snapped to whole days, starting at 00:00:00 and ending at 23:59:59,
            // so a single-day range still returns that day's rows.
            RegisterInfoSearchDto.StartDateTime =
                (RegisterInfoSearchDto.StartDateTime.ToString("yyyy-MM-dd 00:00:00")).ToDateTime();
            RegisterInfoSearchDto.EndDateTime =
                (RegisterInfoSearchDto.EndDateTime.ToString("yyyy-MM-dd 23:59:59")).ToDateTime();
            var registerInfoSearchDto = RegisterInfoSearchDto.MapTo<RegisterInfoDTO>();

            // The server query receives the whole filter DTO. The rows it returns are then
            // narrowed in memory by name, PE code, sex, unit and status.
            var registes = await _patientRegisterClientServices.GetRegisterInfoSearchsDto(RegisterInfoSearchDto);
            var registerInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(registes); 
            // Loading configs and filtering run on a thread-pool thread. Each filter step replaces
            // the captured local list, and the list is read back after the await.
            await Task.Run(async () =>
            {
                // ServiceConfigs is assigned only here. Detailed and UpdateReportCmd read it, so
                // they rely on a search having run first.
                var serviceConfigss = await _serviceConfigClientServices.GetAllServiceConfigs();
                ServiceConfigs = serviceConfigss;
                 
                PECode = RegisterInfoSearchDto.MedicalRegisterDto.PECode;
                registerInfoSearchDto.MedicalArchiveDto = new MedicalArchiveDTO();
                registerInfoSearchDto.MedicalRegisterDto = new MedicalRegisterDTO();

                // The name filter is a case-sensitive substring match. Rows with a null name are
                // dropped first so that Contains is never called on null.
                if (RegisterInfoSearchDto.MedicalArchiveDto.Name != null && RegisterInfoSearchDto.MedicalArchiveDto.Name != "")
                {
                    registerInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(registerInfoSearchDtoList.Where(q => q.Name != null));
                    registerInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(registerInfoSearchDtoList.Where(q => q.Name.Contains(RegisterInfoSearchDto.MedicalArchiveDto.Name)));
                }

                // The PE code filter works the same way as a substring match, so typing part of a
                // code keeps every row whose code contains it.
                if (RegisterInfoSearchDto.MedicalRegisterDto.PECode != null && RegisterInfoSearchDto.MedicalRegisterDto.PECode != "")
                {
                    registerInfoSearchDtoList =
                        new ObservableCollection<RegisterInfoSearchDTO>(registerInfoSearchDtoList.Where(q => q.PECode != null));
                    registerInfoSearchDtoList =
                        new ObservableCollection<RegisterInfoSearchDTO>(registerInfoSearchDtoList.Where(q => q.PECode
                            .Contains(RegisterInfoSearchDto.MedicalRegisterDto.PECode)));
                }

                // Sex holds the selected dictionary value as text. It is converted with ToInt and
                // compared with each row's numeric Sex.
                if (Sex != null && Sex != "")
                    registerInfoSearchDtoList =
                        new ObservableCollection<RegisterInfoSearchDTO>(
                            registerInfoSearchDtoList.Where(q => q.Sex == Sex.ToInt()));

                // The unit filter is an exact match. The "全部" entry added by Init has UnitNumber "
                // ", which trims to empty, so choosing it skips this filter.
                if (RegisterInfoSearchDto.MedicalRegisterDto.UnitNumber != null &&
                    RegisterInfoSearchDto.MedicalRegisterDto.UnitNumber.Trim() != "")
                {
                    registerInfoSearchDtoList =
                        new ObservableCollection<RegisterInfoSearchDTO>(registerInfoSearchDtoList.Where(q => q.UnitNumber != null));
                    registerInfoSearchDtoList =
                        new ObservableCollection<RegisterInfoSearchDTO>(registerInfoSearchDtoList.Where(q => q.UnitNumber
                            == RegisterInfoSearchDto.MedicalRegisterDto.UnitNumber));
                }

                //体检状态
                if (RegisterInfoSearchDto.MedicalRegisterDto.PEStatus != (int) PEStatusEnum.全部)
                {
                    // PEStatusEnum.全部 skips status filtering entirely. The 已打印 choice matches rows
                    // by PrintMark "1", the value PrintReportCmd writes after printing, rather
                    // than by PEStatus.
                    if (RegisterInfoSearchDto.MedicalRegisterDto.PEStatus == (int) PEStatusEnum.已打印)
                    {
                        registerInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(registerInfoSearchDtoList
                            .Where(q =>
                                q.PrintMark=="1"));
                    }
                    else
                    {
                        // For every other choice, the list value is one above the stored status.
                        // For example, choosing a value of 3 keeps rows whose PEStatus is 2.
                        registerInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(registerInfoSearchDtoList
                            .Where(q =>
                                q.PEStatus == RegisterInfoSearchDto.MedicalRegisterDto.PEStatus -
                                1).ToList());
                    }
                }
            });

            // When the filters leave exactly one row, its report is previewed straight away
            // without the user having to select it.
            if (registerInfoSearchDtoList.Count == 1)
            {
                await Detailed(registerInfoSearchDtoList[0]);
            }
            // Results are copied into a fresh ObservableCollectionCore assigned through the
            // property, so the grid binding receives a new collection rather than item-by-item
            // edits to the old one.
            RegisterInfoSearchDtoList.BeginUpdate();
            RegisterInfoSearchDtoList = new ObservableCollectionCore<RegisterInfoSearchDTO>();
            registerInfoSearchDtoList.ForEach(q =>
            {
                RegisterInfoSearchDtoList.Add(q);
            });
            RegisterInfoSearchDtoList.EndUpdate();
            registerInfoSearchDto.MedicalRegisterDto.PEStatus = RegisterInfoSearchDto.MedicalRegisterDto.PEStatus;
            }
            catch (Exception ex)
            {
                "提示".FailNotificationWindow("查询错误：" + ex.Message);
            }
            finally
            {
                mainWindowViewModel.WaitIndicator(false, "数据加载中");
            }
        }

        /// <summary>
        /// Loads the lookup data that the filter controls bind to. UnitCodeList and PEStatusList
        /// are appended to rather than replaced, so each call adds its entries again; the
        /// constructor is the only caller here.
        /// </summary>
        public async Task Init()
        {
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
            // TreeModel supplies the sex list from the "XB" dictionary group. Register types come
            // from this class's own lookup for "DJLX", ordered by Sort.
            var treeModel = new TreeModel(CodeDictList);
            var reportList = await _sysReportClientServices.GetSysReportList();
            ReportList =new ObservableCollection<SysReportDTO>(reportList);
            SexList = treeModel.GetPECodeDictDtoByPidPinyin("XB");
            RegisterTypeDtos = new ObservableCollection<PECodeDictDTO>(this.GetPECodeDictDtoByPidPinyin("DJLX").OrderBy(q=>q.Sort));
            // The first unit entry stands for all units; the search treats its single-space
            // UnitNumber as no unit filter.
            UnitCodeList.Add(new UnitCodeDTO() { UnitNumber = " ", UnitName = "全部" });
            var uniDtos = await _unitClientServices.GetAllUnitCodes();
            // Units whose number is "99999" are left out of the choices.
            var uniDtoList = uniDtos.Where(q => q.UnitNumber != "99999").ToList();
            foreach (var uniDto in uniDtoList)
            {
                UnitCodeList.Add(uniDto);
            }
            // These are the status choices read by the search's PEStatus filter. 全部 turns the
            // filter off, and 已打印 switches it to the PrintMark check.
            PEStatusList.Add(new SexModel() { Name = "全部", Value = PEStatusEnum.全部.ToInt() });
            PEStatusList.Add(new SexModel() { Name = "未检", Value = PEStatusEnum.未检.ToInt() });
            PEStatusList.Add(new SexModel() { Name = "在检", Value = PEStatusEnum.在检.ToInt() });
            PEStatusList.Add(new SexModel() { Name = "待总检", Value = PEStatusEnum.待总检.ToInt() });
            PEStatusList.Add(new SexModel() { Name = "已总检", Value = PEStatusEnum.已总检.ToInt() });
            PEStatusList.Add(new SexModel() { Name = "已审核", Value = PEStatusEnum.已审核.ToInt() });
            PEStatusList.Add(new SexModel() { Name = "已打印", Value = PEStatusEnum.已打印.ToInt() });
        }

        /// <summary>
        /// Created on first access and reused afterwards. It runs the same search as pressing Enter
        /// in EnterSelectCommand.
        /// </summary>
        private RelayCommand _searchCmd;
        /// <summary>
        /// 查询命令
        /// </summary>
        public RelayCommand SearchCmd
        {
            get
            {
                return _searchCmd ?? (_searchCmd = new RelayCommand(async () =>
                {
                    await InitOccupationalDiseaseSearch();
                }));
            }
        }

        private RelayCommand _printReportCmd;
        /// <summary>
        /// 打印报告
        /// </summary>
        public RelayCommand PrintReportCmd
        {
            get
            {
                // Prints every checked row whose status is 已总检 or 已审核; other checked rows are
                // skipped without notice. The work runs on a thread-pool thread, and its
                // exceptions reach the catch below through the await.
                return _printReportCmd ?? (_printReportCmd = new RelayCommand(async () =>
                {
                    try
                    {
                        await Task.Run(async () =>
                        {
                            // The checked rows are snapshotted with ToList before the loop, so
                            // changes to IsChecked during printing do not affect this run.
                            var registerInfoSearchDtoList = RegisterInfoSearchDtoList.Where(q =>
                                q.IsChecked).ToList();


                            foreach (var registerInfoSearchDto in registerInfoSearchDtoList)
                            {

                                if (registerInfoSearchDto.PEStatus == PEStatusEnum.已总检.ToInt()
                                    || registerInfoSearchDto.PEStatus == PEStatusEnum.已审核.ToInt())
                                {
                                    var patientRegister =
                                        await _patientRegisterClientServices.GetMedicalRegisterByIdPECode(registerInfoSearchDto.PECode);
                                    // The report manager is put into DllMode and downloads all
                                    // report definitions before building, once for each printed
                                    // row.
                                    RMIManager.ProxyMode = "DllMode";
                                    var manager = new ReportManager();
                                    manager.DownloadAllReport();
                                    manager.DeployMode = EnumReportDeployMode.Server;
                                    var sqlParameters = new List<ReportSqlParameter>();
                                    sqlParameters.Add(new ReportSqlParameter
                                    {
                                        Name = "tjbh",
                                        ReplaceString = true,
                                        Value = registerInfoSearchDto.PECode
                                    });
                                    // Every row is printed with the screen's current
                                    // ReportTemplate, the one Detailed last chose, not with a
                                    // template looked up for that row's register type.
                                    var reObj = manager.BuildPreparedReport(this.ReportTemplate, "", sqlParameters);
                                    // The target printer name comes from the Printer app setting.
                                    string printer = ConfigurationManager.AppSettings["Printer"];
                                    reObj.Print(printer);
                                    // Setting PrintMark to "1", along with the print date and
                                    // user, is what lets the 已打印 status filter find this
                                    // registration later.
                                    patientRegister.PrintMark = "1";
                                    patientRegister.LastPrintedDate =
                                        DateTime.Now;
                                    patientRegister.LastPrinter = LoginUserInstanceModel.UserId;
                                    await _patientRegisterClientServices.UpdatePatientRegister(patientRegister);
                                    // After the register update, a second call passes the PE code
                                    // to UpdatePrintingNumber.
                                    await _patientRegisterClientServices.UpdatePrintingNumber(registerInfoSearchDto.PECode);
                                    
                                }
                            }
                        });
                        //实时更新数据
                        InitOccupationalDiseaseSearch();
                    }
                    catch (Exception ex)
                    {
                        "提示".FailNotificationWindow("打印报告错误：" + ex.Message);
                    }
                }));
            }
        }

        /// <summary>
        /// Looks up a dictionary group by its PinyinCode and returns that group's children. For
        /// example, if the entry with PinyinCode "ZJLB" has Id 40, every entry whose ParentId is 40
        /// is returned. Only the first matching group is used, and an unknown code gives an empty
        /// list.
        /// </summary>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            // The Id is converted through ToInt to a string and parsed back to long in the
            // comparison below.
            var codeDictDto = CodeDictList.Where(q => q.PinyinCode == pinyin).FirstOrDefault()?.Id.ToInt().ToString();
            if (codeDictDto == null)
            {
                return new List<PECodeDictDTO>();
            }
            return CodeDictList.Where(q => q.ParentId ==long.Parse(codeDictDto)).ToList();
        }

        private RelayCommand<System.Windows.Controls.CheckBox> _allSelectCmd;
        /// <summary>
        /// 全选取消全选
        /// </summary>
        public RelayCommand<System.Windows.Controls.CheckBox> AllSelectCmd
        {
            get
            {
                // Sets every listed row's IsChecked to the header checkbox state. The checkbox's
                // IsChecked must not be null, because .Value is read directly.
                return _allSelectCmd ?? (_allSelectCmd = new RelayCommand<System.Windows.Controls.CheckBox>(async (checkBox) =>
                {
                    var registerInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(RegisterInfoSearchDtoList);
                    foreach (var registerInfoSearchDto in registerInfoSearchDtoList)
                    {
                        registerInfoSearchDto.IsChecked = checkBox.IsChecked.Value;
                    }
                    // The rows are re-added to a fresh collection so that the grid shows the new
                    // check states.
                    RegisterInfoSearchDtoList.BeginUpdate();
                    RegisterInfoSearchDtoList = new ObservableCollectionCore<RegisterInfoSearchDTO>();
                    registerInfoSearchDtoList.ForEach(q =>
                    {
                        RegisterInfoSearchDtoList.Add(q);
                    });
                    RegisterInfoSearchDtoList.EndUpdate();
                }));
            }
        }

        private RelayCommand _updateReportCmd;
        /// <summary>
        /// PDF上传
        /// </summary>
        public RelayCommand UpdateReportCmd
        {
            get
            {
                // Exports each qualifying checked row's report as a PDF and sends it to the EMR
                // service in two calls, ImportVisit and then ImportEMR, recording the outcome as a
                // ReportTask. A failed ImportEMR stops the loop at that row and skips the success
                // message. Rows that do not qualify are skipped silently, and the success message
                // still appears.
                return _updateReportCmd ?? (_updateReportCmd = new RelayCommand(async () =>
                {
                    try
                    {
                        var registerInfoSearchDtoList = RegisterInfoSearchDtoList.Where(q =>
                            q.IsChecked).ToList();
                        foreach (var registerInfoSearchDto in registerInfoSearchDtoList)
                        {
                            // The send runs only when the login user's hospital equals this
                            // literal; for any other value, every row is skipped.
                            if (LoginUserInstanceModel.Hospital == "BRIVOTIA")
                            {
                                bool issendOut = false;
                                // The template defaults to 个人健康体检. It is replaced by the
                                // PrintReport config whose DictCodeId equals the row's
                                // register-type dictionary Id, the same lookup Detailed performs.
                                string reportTemplate = "个人健康体检";

                                var registerTypeDto = RegisterTypeDtos.FirstOrDefault(q => q.DictCode == registerInfoSearchDto.RegisterType2);
                                if (registerTypeDto != null)
                                {
                                    var serviceConfigsList = ServiceConfigs.Where(q => q.ConfigEnName == "PrintReport").ToList();
                                    if (serviceConfigsList.Count > 0)
                                    {
                                        var serviceConfigss = serviceConfigsList.FirstOrDefault(q => q.DictCodeId == registerTypeDto.Id.ToString());

                                        if (serviceConfigss != null)
                                        {
                                            reportTemplate = serviceConfigss.ConfigValue;
                                        }
                                    }
                                }

                                // SendReportRegisterType holds comma-separated register-type Ids.
                                // If the row's register-type Id is listed, issendOut becomes true,
                                // which later sets emr_tag to 1. For example, a value of "5,7" and
                                // a register-type Id of 7 gives true.
                                var serviceConfigs = ServiceConfigs.FirstOrDefault(q => q.ConfigEnName == "SendReportRegisterType");
                                if (serviceConfigs != null)
                                {
                                    var regTypes = serviceConfigs.ConfigValue.Split(",");
                                    issendOut = registerTypeDto != null && regTypes.Contains(registerTypeDto.Id.ToString());
                                }

                                // Archive and register are fetched fresh so that the checks and
                                // EMR fields use stored values rather than the grid row.
                                var medicalArchiveDto = await _medicalArchiveClientServices
                                    .GetMedicalArchiveByIdArchiveCode(registerInfoSearchDto.ArchiveCode);

                                var patientRegister =
                                    await _patientRegisterClientServices.GetMedicalRegisterByIdPECode(registerInfoSearchDto.PECode);

                                // A row is sent only when its certificate type is not "88", an ID
                                // card number is present and the stored register status is above
                                // 3; otherwise it is passed over.
                                if (medicalArchiveDto.CertificatesType != "88" && !string.IsNullOrEmpty(medicalArchiveDto.IdCardNo ) && patientRegister.PEStatus > 3)
                                {
                                    // The ZJLB dictionary entries supply the certificate type name
                                    // written into the visit's patient_idtype.
                                    var zjlb = GetPECodeDictDtoByPidPinyin("ZJLB");
                                    var systemPath = System.Environment.CurrentDirectory;

                                    RMIManager.ProxyMode = "DllMode";
                                    var manager = new ReportManager();
                                    manager.DownloadAllReport();
                                    var sqlParameters = new List<ReportSqlParameter>();
                                    sqlParameters.Add(new ReportSqlParameter
                                    {
                                        Name = "tjbh",
                                        ReplaceString = true,
                                        Value = registerInfoSearchDto.PECode
                                    });
                                    // The report is built per row from the template chosen above,
                                    // not from the screen's ReportTemplate, and is cast to
                                    // XtraReport for the PDF export.
                                    var xtractresult = manager.BuildPreparedReport(reportTemplate, "", sqlParameters).ReportObject as XtraReport;
                                    PdfExportOptions pdfOptions = new PdfExportOptions { PdfACompatibility = PdfACompatibility.PdfA2b };
                                    // The PDF is written to a PDF folder under the process's
                                    // current directory and named by PE code. It is then read back
                                    // whole as Base64 and used in both EMR calls.
                                    string url = systemPath + "\\PDF\\" + registerInfoSearchDto.PECode + ".pdf";
                                    xtractresult.ExportToPdf(url, pdfOptions);
                                    string base64string = pdfToBase64(url);
                                    // 导入就诊
                                    var visitModel = new ImportEMRModel()
                                    {
                                        HospitalID = "brivotia", //医院ID
                                        PatientID = registerInfoSearchDto.ArchiveCode, //患者唯一标识
                                        VisitNo = registerInfoSearchDto.PECode, //业务ID 唯一
                                        VisitType = "3", //2-住院,1-门诊,3-体检
                                        EMRType = "体检报告", //病历类型
                                        EMRName = "体检报告", //病历名称
                                        ExtProperty = "visit_dept_id={0};visit_dept_name=体检中心;hospital_name=样例卫生院;patient_idtype={1};patient_idno={2};patient_telno={3};patient_name={4};patient_gender={5};patient_dob={6};address_full={7}", //扩展属性
                                        XmlContent = "",
                                        DocFormat = "PDF", //NONE,PDF,RTF,TIF,XML,WORD
                                        DocContent = base64string, //文档内容
                                        XmlFormat = "DATA", //NONE,DATA,CLOB,FILE
                                        DataSource = "体检系统", //系统来源，数据源，和EMR保持一致
                                        InputUserID = LoginUserInstanceModel.UserId, //操作者ID
                                        InputUserName = LoginUserInstanceModel.UserName, //操作者姓名
                                        Token = ConfigurationManager.AppSettings["EMRToken"], //KEY
                                        VisitTime = registerInfoSearchDto.PEDate.ToString("yyyy-MM-dd HH:mm:ss") //visit_time
                                    };

                                    // Fills the eight placeholders. {0} is the literal for
                                    // visit_dept_id. {1} is the certificate type name, falling
                                    // back to 居民身份证 when the type is null or not in ZJLB. {2} is
                                    // CertificatesNo, or IdCardNo when CertificatesNo is null. The
                                    // rest are phone, name, sex text, birthday as yyyy-MM-dd and
                                    // address, with an empty address when it is null.
                                    visitModel.ExtProperty = string.Format(visitModel.ExtProperty, "3170001", medicalArchiveDto.CertificatesType == null ? "居民身份证" : zjlb.FirstOrDefault(q => q.DictCode == medicalArchiveDto.CertificatesType)?.DictName == null ? "居民身份证" : zjlb.FirstOrDefault(q => q.DictCode == medicalArchiveDto.CertificatesType)?.DictName, medicalArchiveDto.CertificatesNo==null? medicalArchiveDto.IdCardNo: medicalArchiveDto.CertificatesNo, medicalArchiveDto.ContactNumber, medicalArchiveDto.Name, medicalArchiveDto.SexTxt, medicalArchiveDto.Birthday.ToString("yyyy-MM-dd"), medicalArchiveDto.Address==null?"":medicalArchiveDto.Address);
                                    // Only the ImportEMR result below decides whether the row
                                    // counts as sent.
                                    await _reportClientServices.ImportVisit(visitModel);

                                    var model1 = new ImportEMRModel()
                                    {
                                        HospitalID = "brivotia", //医院ID
                                        PatientID = registerInfoSearchDto.ArchiveCode, //患者唯一标识
                                        VisitNo = registerInfoSearchDto.PECode, //业务ID 唯一
                                        VisitType = "3",//2-住院,1-门诊,3-体检
                                        EMRType = "体检报告",//病历类型，可为空
                                        EMRName = "体检报告",//病历名称
                                        ExtProperty = "emr_tag={2}",
                                        XmlContent = "<root><row de_time=\"{0}\" de_name=\"{1}\" de_value=\"{2}\"/><row de_time=\"{3}\" de_name=\"{4}\" de_value=\"{5}\"/></root>",
                                        DocFormat = "PDF",//NONE,PDF,RTF,TIF,XML,WORD
                                        DocContent = base64string,
                                        XmlFormat = "DATA",//NONE,DATA,CLOB,FILE
                                        DataSource = "体检系统",//系统来源，数据源，和EMR保持一致
                                        InputUserID = LoginUserInstanceModel.UserId,//操作者ID
                                        InputUserName = LoginUserInstanceModel.UserName,//操作者姓名
                                        Token = ConfigurationManager.AppSettings["EMRToken"], //KEY
                                        VisitTime = registerInfoSearchDto.PEDate.ToString("yyyy-MM-dd HH:mm:ss"),//visit_time
                                    };

                                    // The template contains only {2}, so ExtProperty becomes
                                    // emr_tag=1 when issendOut is true and emr_tag=0 otherwise.
                                    model1.ExtProperty = string.Format(model1.ExtProperty, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                      patientRegister.PECode, issendOut ? "1" : "0");

                                    // XmlContent gets two rows: 医生建议 stamped with AuditDate and
                                    // 体检综述 stamped with GeneralInspectionDate, each with a
                                    // single-space value. A null date gives an empty de_time.
                                    model1.XmlContent = string.Format(model1.XmlContent,
                                        patientRegister.AuditDate == null?"": patientRegister.AuditDate.ToDate().ToString("yyyy-MM-dd HH:mm:ss"),
                                        "医生建议", " ",
                                        patientRegister.GeneralInspectionDate==null?"": patientRegister.GeneralInspectionDate.ToDate().ToString("yyyy-MM-dd HH:mm:ss"),
                                        "体检综述", " ");

                                    var res = await _reportClientServices.ImportEMR(model1);
                                    // Code 1 counts as success: the task is saved with Status 1
                                    // and the service message as ImportEMRNo. Any other code saves
                                    // Status 0 with the message, shows an error naming the PE code
                                    // and returns, so later checked rows are not sent.
                                    if (res.Code == 1)
                                    {
                                        var reportTask2 = new ReportTaskDTO()
                                        {
                                            PECode = registerInfoSearchDto.PECode,
                                            Status = 1,
                                            SendDate = DateTime.Now,
                                            ImportEMRResult = "1",
                                            ImportEMRNo = res.Message
                                        };
                                        await _reportTaskClientServices.SaveReportTask(reportTask2);
                                    }
                                    else
                                    {
                                        var reportTask2 = new ReportTaskDTO()
                                        {
                                            PECode = registerInfoSearchDto.PECode,
                                            Status = 0,
                                            SendDate = DateTime.Now,
                                            ImportEMRResult = "0",
                                            ImportEMRNo = res.Message
                                        };
                                        await _reportTaskClientServices.SaveReportTask(reportTask2);
                                        "错误".FailNotificationWindow("发送" + registerInfoSearchDto.PECode + "的PDF报告有问题");
                                        return;
                                    }



                                }
                            }
                        }
                        "成功".SuccessNotificationWindow("发送PDF报告完成");
                    }
                    catch (Exception ex)
                    {
                        "提示".FailNotificationWindow("上传报告错误" + ex.Message);
                    }
                }));
            }
        }
        /// <summary>
        /// Escapes text for XML. The pair "&amp;;" becomes "&amp;amp;", and &lt;, &gt; and double
        /// quotes become &amp;lt;, &amp;gt; and &amp;quot;. A bare &amp; with no semicolon after it
        /// is left unchanged. For example, a&lt;b"c becomes a&amp;lt;b&amp;quot;c.
        /// </summary>
        public static string ConvertXml(string xml)
        {
            xml = "\u0001" + xml;

            int pos = 0;
            while (true)
            {
                int i = xml.IndexOf("&;", pos);
                // pos moves past the & just handled, so the inserted "amp" is not searched again.
                pos = i + 1;
                if (i <= 0)
                {
                    break;
                }
                // The ; after the index is kept, so "&;" turns into "&amp;".
                xml = xml.Substring(0, i) + "&amp" + xml.Substring(i + 1); //替换
            }

            while (true)
            {
                // Each of these loops rescans from the start. The replacement texts contain no <,
                // > or double quote, so each loop ends once none of its character remains.
                int i = xml.IndexOf("<");
                if (i <= 0)
                {
                    break;
                }
                xml = xml.Substring(0, i) + "&lt;" + xml.Substring(i + 1); //替换
            }

            while (true)
            {
                int i = xml.IndexOf(">");
                if (i <= 0)
                {
                    break;
                }
                xml = xml.Substring(0, i) + "&gt;" + xml.Substring(i + 1); //替换
            }

            while (true)
            {
                int i = xml.IndexOf("\"");
                if (i <= 0)
                {
                    break;
                }
                xml = xml.Substring(0, i) + "&quot;" + xml.Substring(i + 1); //替换
            }

            return xml.Replace('\u0001'.ToString(), ""); //第一个参数为原先要替换的符号，第二个参数为要替换的符号
        }
        /// <summary>
        /// Reads the whole file into memory with a single Read call and returns it as Base64. The
        /// length is cast to int, so the file must stay below 2 GB.
        /// </summary>
        public string pdfToBase64(string url)
        {
            FileStream fs = new FileStream(url, FileMode.Open);
            byte[] bytes = new byte[(int)fs.Length];
            fs.Read(bytes, 0, (int)fs.Length);
            fs.Close();
            return Convert.ToBase64String(bytes);
        }

        private RelayCommand<RegisterInfoSearchDTO> _detailedCmd;
        /// <summary>
        /// 查询体检报告
        /// </summary>
        public RelayCommand<RegisterInfoSearchDTO> DetailedCmd
        {
            get
            {

                // Runs Detailed for the row passed in from the view; a null row does nothing.
                return _detailedCmd ?? (_detailedCmd = new RelayCommand<RegisterInfoSearchDTO>(async (registerInfoSearchDto) =>
                {
                    await Detailed(registerInfoSearchDto);
                }));
            }
        }

        /// <summary>
        /// Shows one registration: it sets RegisterInfoDto, loads the unfinished exam items for its
        /// PE code, picks the report template and builds the preview.
        /// </summary>
        private async Task Detailed(RegisterInfoSearchDTO registerInfoSearchDto)
        { 
            if (registerInfoSearchDto != null)
            {
                RegisterInfoDto = registerInfoSearchDto;
                // The unfinished summary data is passed back to the item-code service, which
                // resolves it into the pending items shown in NotFinishedProjectCodeList.
                var notFinishedMedicalSummaryDto = await _medicalSummaryClientServices.GetNotFinishedMedicalSummaryDto(registerInfoSearchDto.PECode);

                List<PEItemCodeDTO> projectCode = await _projectCodeClientServices.GetProjectCodes(notFinishedMedicalSummaryDto);
                NotFinishedProjectCodeList = new ObservableCollection<PEItemCodeDTO>(projectCode);

     
                // PECode must be set before ReportTemplate below, because the ReportTemplate
                // setter calls DetailedReport, which reads PECode.
                PECode = registerInfoSearchDto.PECode;
                // The template lookup needs ServiceConfigs from a prior search. If the register
                // type is unknown or there are no PrintReport configs, ReportTemplate keeps its
                // previous value, and the preview is rebuilt with that template for this PE code.
                var registerTypeDto = RegisterTypeDtos.FirstOrDefault(q => q.DictCode == registerInfoSearchDto.RegisterType2);
                if (registerTypeDto != null)
                {
                    var serviceConfigsList = ServiceConfigs.Where(q => q.ConfigEnName == "PrintReport").ToList();
                    if (serviceConfigsList.Count > 0)
                    {
                        var serviceConfigss = serviceConfigsList.FirstOrDefault(q => q.DictCodeId == registerTypeDto.Id.ToString());

                        if (serviceConfigss != null)
                        {
                            // This assignment already runs DetailedReport, so the call at the end
                            // builds the preview a second time.
                            ReportTemplate = serviceConfigss.ConfigValue;
                        }
                        else
                        {
                            // With no config for this register type, both the template and the
                            // preview are cleared.
                            ReportTemplate = null;
                            PEReportDocumentSource = null;
                        }
                    }
                }
                DetailedReport();//报表打印，客户端
            }
        }

        /// <summary>
        /// 预览报告
        /// </summary>
        public void DetailedReport()
        {
            // Builds the preview from ReportTemplate and PECode; it does nothing when no template
            // is set.
            if (this.ReportTemplate != null)
            {
                // Failures are caught and dropped, so a bad template or query shows no message.
                try
                {
                    RMIManager.ProxyMode = "DllMode";
                    var manager = new ReportManager();
                    manager.DownloadAllReport();
                    var sqlParameters = new List<ReportSqlParameter>();
                    sqlParameters.Add(new ReportSqlParameter()
                        {Name = "tjbh", ReplaceString = true, Value = PECode});
                    // The built report is cast to XtraReport, handed to the preview binding and
                    // then generated with CreateDocument.
                    var xtractresult = manager.BuildPreparedReport(this.ReportTemplate, "", sqlParameters)
                        .ReportObject as XtraReport;
                    PEReportDocumentSource = xtractresult;
                    xtractresult.CreateDocument();
                }
                catch (Exception)
                {

                }

            }
        }

        private RelayCommand<KeyEventArgs> _enterSelectCommand;

        public RelayCommand<KeyEventArgs> EnterSelectCommand
        {
            get
            {
                // The command is created with keepTargetAlive set to false, so it holds its
                // handler only weakly.
                return _enterSelectCommand
                       ?? (_enterSelectCommand = new RelayCommand<KeyEventArgs>(ExecuteEnterSelectAsync, false));
            }
        }

        /// <summary>
        /// Starts the search only for the Enter key; all other keys are ignored.
        /// </summary>
        private async void ExecuteEnterSelectAsync(KeyEventArgs parameter)
        {
            if (parameter.Key == Key.Enter)
            {
                await InitOccupationalDiseaseSearch();
            }
        }

        /// <summary>
        /// Rows bound to the result grid. The search and select-all both replace the whole
        /// collection through the setter.
        /// </summary>
        private ObservableCollectionCore<RegisterInfoSearchDTO> _registerInfoSearchDtoList = new ObservableCollectionCore<RegisterInfoSearchDTO>();
        public virtual ObservableCollectionCore<RegisterInfoSearchDTO> RegisterInfoSearchDtoList
        {
            get { return _registerInfoSearchDtoList; }
            set
            {
                _registerInfoSearchDtoList = value;
                RaisePropertyChanged("RegisterInfoSearchDtoList");
            }
        }

        private ObservableCollection<SysReportDTO> _reportList = new ObservableCollection<SysReportDTO>();
        public virtual ObservableCollection<SysReportDTO> ReportList
        {
            get { return _reportList; }
            set
            {
                _reportList = value;
                RaisePropertyChanged("ReportList");
            }
        }

        /// <summary>
        /// Status choices filled by Init; each Value is compared with the filter's PEStatus during
        /// a search.
        /// </summary>
        private ObservableCollection<SexModel> _peStatusList = new ObservableCollection<SexModel>();
        public virtual ObservableCollection<SexModel> PEStatusList
        {
            get { return _peStatusList; }
            set
            {
                _peStatusList = value;
                RaisePropertyChanged("PEStatusList");
            }
        }

        /// <summary>
        /// Pending exam items for the row shown in detail, replaced by each call to Detailed.
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _notFinishedProjectCodeList = new ObservableCollection<PEItemCodeDTO>();
        public virtual ObservableCollection<PEItemCodeDTO> NotFinishedProjectCodeList
        {
            get { return _notFinishedProjectCodeList; }
            set
            {
                _notFinishedProjectCodeList = value;
                RaisePropertyChanged("NotFinishedProjectCodeList");
            }
        }

        /// <summary>
        /// Filter criteria bound to the search controls and sent as-is to the server query.
        /// </summary>
        private RegisterInfoDTO _registerInfoSearchDto = new RegisterInfoDTO();
        public virtual RegisterInfoDTO RegisterInfoSearchDto
        {
            get { return _registerInfoSearchDto; }
            set
            {
                _registerInfoSearchDto = value;
                RaisePropertyChanged("RegisterInfoSearchDto");
            }
        }

        /// <summary>
        /// Row currently shown in detail, set by Detailed.
        /// </summary>
        private RegisterInfoSearchDTO _registerInfoDto = new RegisterInfoSearchDTO();
        public virtual RegisterInfoSearchDTO RegisterInfoDto
        {
            get { return _registerInfoDto; }
            set
            {
                _registerInfoDto = value;
                RaisePropertyChanged("RegisterInfoDto");
            }
        }

        /// <summary>
        /// Flat code dictionary loaded by Init; GetPECodeDictDtoByPidPinyin walks it by PinyinCode
        /// and ParentId.
        /// </summary>
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();
        public virtual List<PECodeDictDTO> CodeDictList
        {
            get { return _codeDictList; }
            set
            {
                _codeDictList = value;
                RaisePropertyChanged("CodeDictList");
            }
        }

        private List<PECodeDictDTO> _sexList = new List<PECodeDictDTO>();
        public virtual List<PECodeDictDTO> SexList
        {
            get { return _sexList; }
            set
            {
                _sexList = value;
                RaisePropertyChanged("SexList");
            }
        }

        private ObservableCollection<PECodeDictDTO> _registerTypeDtos = new ObservableCollection<PECodeDictDTO>();
        public ObservableCollection<PECodeDictDTO> RegisterTypeDtos
        {
            get { return _registerTypeDtos; }
            set
            {
                _registerTypeDtos = value;
                RaisePropertyChanged("RegisterTypeDtos");
            }
        }

        /// <summary>
        /// Selected sex dictionary value as text; null or empty means no sex filter.
        /// </summary>
        private string _sex;
        public virtual string Sex
        {
            get { return _sex; }
            set
            {
                _sex = value;
                RaisePropertyChanged("Sex");
            }
        }

        /// <summary>
        /// Stays null until the first search loads it.
        /// </summary>
        private List<ServiceConfigDTO> _serviceConfigs;
        public List<ServiceConfigDTO> ServiceConfigs
        {
            get { return _serviceConfigs; }
            set
            {
                _serviceConfigs = value;
                RaisePropertyChanged("ServiceConfigs");
            }
        }

        private string _reporttemplate;
        public virtual string ReportTemplate
        {
            get { return _reporttemplate; }
            set
            {
                // The preview is rebuilt before the change notification is raised, so every
                // assignment runs DetailedReport, and assigning null leaves the preview as it was.
                _reporttemplate = value;
                DetailedReport();
                RaisePropertyChanged("ReportTemplate");
            }
        }

        /// <summary>
        /// The object shown by the preview control; DetailedReport sets it to the built XtraReport,
        /// and Detailed clears it to null.
        /// </summary>
        private object _peReportDocumentSource;
        public virtual object PEReportDocumentSource
        {
            get { return _peReportDocumentSource; }
            set
            {
                _peReportDocumentSource = value;
                RaisePropertyChanged("PEReportDocumentSource");
            }
        }

        /// <summary>
        /// Unit choices; the first entry, with UnitNumber " ", stands for all units.
        /// </summary>
        private ObservableCollection<UnitCodeDTO> _unitCodeList = new ObservableCollection<UnitCodeDTO>();
        public virtual ObservableCollection<UnitCodeDTO> UnitCodeList
        {
            get { return _unitCodeList; }
            set
            {
                _unitCodeList = value;
                RaisePropertyChanged("UnitCodeList");
            }
        }
    }
}
