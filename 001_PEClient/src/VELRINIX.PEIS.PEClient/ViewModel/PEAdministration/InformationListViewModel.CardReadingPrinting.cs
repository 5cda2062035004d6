/*
 * Fills this view model's registration record from a card read, prints the guidance sheet and
 * health certificate, and handles the risk-factor and medical-plan selection commands. The ID-card
 * reader and the IC card reader each build a fresh RegisterInfoDTO, reset the search text,
 * selected items and combination lists, and compute age from the birth digits in the ID number.
 * Only then do they assign RegisterInfoRecordDto, so bindings see a complete record. The print
 * methods pass the record's PE code to the report and, after printing, write PEDate and
 * ArchiveCode back through the register service. The risk-factor command turns the checked nodes
 * of RiskFactorsList into display text and a code list stored on the same record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using DevExpress.Mvvm.POCO;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ReadCard;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.Infrastructure.Common.Common;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.Model.HIS;
using Newtonsoft.Json;
using NE.Reports;
using System.Configuration;
using NE.CardReadWriter;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// FileName: InformationListViewModel.cs
    /// Description: 信息列表ViewModel
    /// </summary>
    public partial class InformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// 读卡
        /// </summary>
        private async void ReadIdCardAsync()
        {
            // Declared outside the try so the finally block can close the port; it stays null if
            // the constructor throws, and the null-conditional call in finally allows for that.
            CVRIDCardReader cvrCardReader = null;
            try
            {
                //千哲读IC卡3.0
                cvrCardReader = new CVRIDCardReader();
                // Init runs before ReadCard; any exception from either lands in the catch and
                // shows the same read-failure warning as an unsuccessful read.
                cvrCardReader.Init();
                IDCardInfo info = cvrCardReader.ReadCard();//读卡

                if (info.readSuccess)
                {
                    IsAdd = true;
                    RegisterInfoDTO registerInfoRecord = new RegisterInfoDTO();
                    registerInfoRecord.MedicalArchiveDto = new MedicalArchiveDTO();
                    registerInfoRecord.MedicalRegisterDto = new MedicalRegisterDTO();
                    // Registration and PE dates both start at the moment of the read;
                    // PrintGuidanceSheet later restamps PEDate when it prints.
                    registerInfoRecord.MedicalRegisterDto.RegisterDate = DateTime.Now;
                    registerInfoRecord.MedicalRegisterDto.PEDate = DateTime.Now;
                    registerInfoRecord.MedicalArchiveDto.Birthday = info.birthday.ToDate();//出生日
                    registerInfoRecord.MedicalArchiveDto.CertificatesType = "01";
                    registerInfoRecord.MedicalArchiveDto.Name = info.name;//病人姓名
                    registerInfoRecord.MedicalArchiveDto.CertificatesNo = info.cardID;//身份证号
                    registerInfoRecord.MedicalArchiveDto.IdCardNo = info.cardID;//卡号

                    // Each combination list is rebuilt from its own service call, so the available
                    // and kept lists start from the same full set for this new record.
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                    CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                    registerInfoRecord.MedicalArchiveDto.Address = info.address;
                    //图片
                    var bitmap = new System.Windows.Media.Imaging.BitmapImage();
                    bitmap.BeginInit();
                    // OnLoad makes EndInit decode the whole image from the memory stream at once,
                    // and Freeze makes the bitmap read-only so any thread can use it; the photo is
                    // read from zp.bmp in the process's current directory.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    var temp = Environment.CurrentDirectory;
                    bitmap.StreamSource = (Stream)new MemoryStream(File.ReadAllBytes(temp + @"\zp.bmp"));
                    bitmap.EndInit();
                    bitmap.Freeze();
                    HeadPicture = bitmap;
                    //根据身份证查询该档案是否存在
                    MedicalArchiveDTO medicalArchiveDto = await _medicalArchiveClientServices.GetMedicalArchiveByIdCardNo(info.cardID);
                    //电话号码
                    registerInfoRecord.MedicalArchiveDto.ContactNumber = medicalArchiveDto.ContactNumber;
                    // Clearing the three search strings resets the item, package and selected-item
                    // filters for the new registrant.
                    SearchItemsList = "";
                    SearchPackageList = "";
                    SearchSelectedItemsList = "";
                    registerInfoRecord.MedicalArchiveDto.Sex = info.sex;
                    ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                    registerInfoRecord.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
                    // A fresh PE code is generated for each successful read; the print methods
                    // later pass it as the report's tjbh parameter.
                    registerInfoRecord.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();
                    // UnitNumber is copied from the record currently shown, before
                    // RegisterInfoRecordDto is replaced below, so the new registrant keeps the
                    // previous record's unit.
                    registerInfoRecord.MedicalRegisterDto.UnitNumber = RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber;
                    registerInfoRecord.MedicalRegisterDto.GroupNumber = null;

                    registerInfoRecord.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                    registerInfoRecord.MedicalPlanTypeDto = null;
                    SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                    registerInfoRecord.SelectedProjectCodes = new List<PEItemCodeDTO>();
                    //所有套餐相关的体检项目
                    registerInfoRecord.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                    // SexSelected is true only when the card's sex value equals 1; any other value
                    // leaves it false.
                    if (info.sex == 1)
                    {
                        SexSelected = true;
                    }
                    else
                    {
                        SexSelected = false;
                    }
                    //计算年龄
                    string birthDayStrSpan = info.cardID.Substring(6, 8);
                    string year = birthDayStrSpan.Substring(0, 4);
                    string month = birthDayStrSpan.Substring(4, 2);
                    string day = birthDayStrSpan.Substring(6, 2);
                    registerInfoRecord.MedicalRegisterDto.Age = AgeEntry.GetAge((year + "/" + month + "/" + day).ToDateTime());

                    // The finished record is assigned before the plan logic below, which reads
                    // RegisterInfoRecordDto rather than the local variable.
                    RegisterInfoRecordDto = registerInfoRecord;

                    //初始化危害因素
                    var me = GetCodeDictTree(CodeDictList.Where(q => q.ParentId == 0).ToList());
                    RiskFactorsList = me.Where(q => q.Name == "危害因素").FirstOrDefault();
                    RiskFactorsText = "";
                    RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors = "";


                    //所有套装相关的体检项目
                    ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());

                    //处理选中套餐
                    if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                    {
                        // The plan-list entry with the same MedicalPlanCode is checked too, so the
                        // visible list matches the record's plan before ChoiceMedicalPlan applies
                        // it.
                        if (MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanCode == RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode) != null)
                        {
                            MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanCode == RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode).IsChecked = true;
                        }
                        //选中套餐
                        RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = true;
                        ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);
                    }
                    else
                    {
                        // Without a plan, a group number loads that group's details; otherwise an
                        // empty MedicalPlanTypeDTO is passed to ChoiceMedicalPlan. A unit number
                        // equal to 99999 skips both.
                        if (RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber != "99999")
                        {
                            if (RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber != null)
                            {
                                GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                            }
                            else
                            {
                                ChoiceMedicalPlan(new MedicalPlanTypeDTO());
                            }
                        }
                    }
                    // The plans are re-sorted by DisplayOrder and reassigned as a new collection,
                    // which replaces the bound list.
                    var mpdto = MedicalPlanDtos.OrderBy(q => q.DisplayOrder).ToList();
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(mpdto);
                    if (IsDefaultPackage)
                    {
                        // The default plan is matched by name against the DefaultPackage app
                        // setting; when nothing matches, no plan is checked or applied.
                        var mp = MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanName == ConfigurationManager.AppSettings["DefaultPackage"]);
                        if (mp != null)
                        {
                            mp.IsChecked = true;
                            ChoiceMedicalPlan(mp);
                        }
                    }
                }
                else
                {
                    // Dispatcher.Invoke shows the warning on the UI thread and waits until it
                    // returns; finally still closes the reader after the return.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", @"读卡失败");
                    }));
                    return;
                }
            }
            catch (Exception)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    NotificationExtensions.WarningNotificationWindow("提示", @"读卡失败");
                }));
            }
            finally
            {
                cvrCardReader?.CloseComm();
            }
        }

        /// <summary>
        /// 打印指引单
        /// </summary>
        public RelayCommand PrintGuidanceSheetCmd => new Lazy<RelayCommand>(() => new RelayCommand(PrintGuidanceSheet, false)).Value;

        /// <summary>
        /// 打印指引单
        /// </summary>
        private async void PrintGuidanceSheet()
        {
            try
            {
                // The proxy mode is set and all report definitions are downloaded before the
                // deploy mode is set to Database and the report is built.
                NE.Common.RMI.RMIManager.ProxyMode = "DllMode";
                NE.Reports.ReportManager mgr = new NE.Reports.ReportManager();
                mgr.DownloadAllReport();
                mgr.DeployMode = NE.Reports.EnumReportDeployMode.Database;

                List<NE.Reports.ReportSqlParameter> parameters = new List<NE.Reports.ReportSqlParameter>();
                // The single tjbh parameter carries the current PE code with ReplaceString set,
                // which ties the printed sheet to RegisterInfoRecordDto's registration.
                parameters.Add(new NE.Reports.ReportSqlParameter()
                {
                    Name = "tjbh",
                    ReplaceString = true,
                    Value = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                });
                //报表的模板
                NE.Reports.PreparedReport pReport = mgr.BuildPreparedReport(LoginUserInstanceModel.DefaultGuidanceSheet, "", parameters);
                //打印机名称
                var printer = ConfigurationManager.AppSettings["Printer"];
                // Printing runs before any record update, so an exception while building or
                // printing skips both service calls, and the empty catch ends the method without a
                // message.
                pReport.Print(printer);
                // After printing, PEDate is restamped and the archive's ArchiveCode is copied onto
                // the register DTO. UpdatePatientRegister is awaited before UpdatePrintingNumber,
                // so the printing count changes only after the register update completes without
                // throwing.
                RegisterInfoRecordDto.MedicalRegisterDto.PEDate = DateTime.Now;
                RegisterInfoRecordDto.MedicalRegisterDto.ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode;
                await _patientRegisterClientServices.UpdatePatientRegister(RegisterInfoRecordDto.MedicalRegisterDto);
                await _patientRegisterClientServices.UpdatePrintingNumber(RegisterInfoRecordDto.MedicalRegisterDto.PECode);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 打印采血管LIS条码
        /// </summary>
        public RelayCommand PrintLisBarCodeCmd => new Lazy<RelayCommand>(() => new RelayCommand(KillLisProcess, false)).Value;

        /// <summary>
        /// 打印健康证
        /// </summary>
        public RelayCommand PrintHealthCertificateCmd => new Lazy<RelayCommand>(() => new RelayCommand(PrintHealthCertificate, false)).Value;

        /// <summary>
        /// 打印健康证
        /// </summary>
        private async void PrintHealthCertificate()
        {
            try
            {
            // Uses the same report pipeline as PrintGuidanceSheet, but the template is fixed by
            // name instead of taken from the login user's DefaultGuidanceSheet, and failures are
            // logged instead of dropped.
            NE.Common.RMI.RMIManager.ProxyMode = "DllMode";
            NE.Reports.ReportManager mgr = new NE.Reports.ReportManager();
            mgr.DownloadAllReport();
            mgr.DeployMode = NE.Reports.EnumReportDeployMode.Database;
            List<NE.Reports.ReportSqlParameter> parameters = new List<NE.Reports.ReportSqlParameter>();
            parameters.Add(new NE.Reports.ReportSqlParameter()
            {
                Name = "tjbh",
                ReplaceString = true,
                Value = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
            });
            //获取报表的模板
            PreparedReport pReport = mgr.BuildPreparedReport("健康证", "", parameters);
            //获取打印机名称
            var printer = ConfigurationManager.AppSettings["Printer"];
            pReport.Print(printer);
            RegisterInfoRecordDto.MedicalRegisterDto.PEDate = DateTime.Now;
            RegisterInfoRecordDto.MedicalRegisterDto.ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode;
            await _patientRegisterClientServices.UpdatePatientRegister(RegisterInfoRecordDto.MedicalRegisterDto);
            await _patientRegisterClientServices.UpdatePrintingNumber(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
            }
            catch (Exception exception)
            {
                // Only the exception message is logged, prefixed with the action name; when
                // printing fails, the record updates above never run.
                log.Error("打印健康证:" + exception.Message);
            }
        }


        /// <summary>
        /// 读IC卡
        /// </summary>
        public RelayCommand ReadICCardCmd => new Lazy<RelayCommand>(() => new RelayCommand(ReadICCard, false)).Value;

        /// <summary>
        /// 读IC卡
        /// </summary>
        private async void ReadICCard()
        {
            try
            {
                string icCardNo = "";
                //读取医保卡（基于“SunLike”公司提供的领用版驱动程序进行调试）
                string areaOrCardType = ConfigurationManager.AppSettings["Card_AreaOrCardType"];
                string hospitalKey = ConfigurationManager.AppSettings["Card_HospitalKey"];
                // The reader is created from the Card_AreaOrCardType and Card_HospitalKey
                // settings. The number and Message are both read before Close, and a non-empty
                // Message counts as failure even if a number came back.
                ICardNumberReader cardReader = HealthCardReaderMgr.CreateCardReader(areaOrCardType, hospitalKey);
                icCardNo = cardReader.ReadCardNumber();
                string err_msg = cardReader.Message;
                cardReader.Close();
                if (!string.IsNullOrEmpty(err_msg))
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", @"读卡失败");
                    }));
                    return;
                }
                // The visibility, width and occupational-disease flags set up the registration
                // layout before any record data is loaded; they stay set even if the later lookup
                // finds no insurance record.
                IsAdd = true;
                IsVisibility = Visibility.Visible;
                PackageWidth = "1*";
                IsVisibilityInformation = Visibility.Collapsed;
                //职业体检默认不选中中毒与职业性耳鼻咽喉口腔疾病
                IsOccupationalDiseases = false;
                RegisterInfoDTO registerInfoRecord = new RegisterInfoDTO();
                registerInfoRecord.MedicalArchiveDto = new MedicalArchiveDTO();
                registerInfoRecord.MedicalRegisterDto = new MedicalRegisterDTO();
                registerInfoRecord.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                registerInfoRecord.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
                //取医保信息
                SickBasicInfo sickBasicInfo = JsonConvert.DeserializeObject<SickBasicInfo>((await _hISBasicDicClientServices.GetSickBasicInfoByIcCardNo(
                    icCardNo)).ToString());
                // A null deserialization result means the card number is not registered: the
                // number is logged, the user is warned, and RegisterInfoRecordDto is left
                // unchanged.
                if (sickBasicInfo == null)
                {
                    log.Info("未注册卡号:" + icCardNo);
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", @"医保卡未注册");
                    }));
                    return;
                }
                //病人基本信息没有读取
                if (string.IsNullOrEmpty(registerInfoRecord.MedicalArchiveDto.ArchiveCode))
                {
                    // The archive was created just above, so this branch tests its initial
                    // ArchiveCode. When taken, the archive is replaced with one built from the
                    // insurance record's card, HIS id, name, sex, ID number, pinyin code and
                    // phone.
                    registerInfoRecord.MedicalArchiveDto = new MedicalArchiveDTO
                    {
                        CardNo = sickBasicInfo.IcCardId,
                        HISID = sickBasicInfo.SickId,
                        Name = sickBasicInfo.SickName,
                        Sex = sickBasicInfo.Sex.ToInt(),
                        IdCardNo = sickBasicInfo.IdCardNo, //卡号
                        CertificatesNo = sickBasicInfo.IdCardNo,
                        PinyinAbbreviation = sickBasicInfo.SpellCode,
                        ContactNumber = sickBasicInfo.FamilyPhone //联系电话
                    };
                }
                // The address is copied only when the logged-in hospital code equals this one
                // value.
                if (LoginUserInstanceModel.Hospital == "BRIVOTIA")
                {
                    registerInfoRecord.MedicalArchiveDto.Address = sickBasicInfo.CommunicateAddress;
                }
                registerInfoRecord.MedicalArchiveDto.CardNo = sickBasicInfo.IcCardId;
                //计算年龄
                string birthDayStrSpan = sickBasicInfo.IdCardNo.Length == 15 ? "19" + sickBasicInfo.IdCardNo.Substring(6, 6) : sickBasicInfo.IdCardNo.Substring(6, 8);
                string year = birthDayStrSpan.Substring(0, 4);
                string month = birthDayStrSpan.Substring(4, 2);
                string day = birthDayStrSpan.Substring(6, 2);
                registerInfoRecord.MedicalRegisterDto.Age = AgeEntry.GetAge((year + "/" + month + "/" + day).ToDateTime());
                SearchItemsList = "";
                SearchPackageList = "";
                SearchSelectedItemsList = "";
                registerInfoRecord.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();
                registerInfoRecord.MedicalRegisterDto.RegisterDate = DateTime.Now;
                registerInfoRecord.MedicalRegisterDto.PEDate = DateTime.Now;
                // This birthday from the ID digits is overwritten further down by
                // sickBasicInfo.Birthdate, so the insurance record's date stays on the archive
                // while Age keeps using the ID digits.
                registerInfoRecord.MedicalArchiveDto.Birthday = (year + "/" + month + "/" + day).ToDateTime();
                SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                //清掉之前选择的套餐
                var mpd = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos);
                var mdp = mpd.FirstOrDefault(q => q.IsChecked == true);
                if (mdp != null)
                {
                    mdp.IsChecked = false;
                }
                MedicalPlanDtos = mpd;
                // The three combination lists are reloaded, each from its own service call, so
                // items picked for a previous registrant don't carry over.
                CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());

                IsHitTestVisible = true;
                SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();

                registerInfoRecord.MedicalArchiveDto.CertificatesType = "01";
                // The archive's unit number is set to the literal 99999, the same value
                // ReadIdCardAsync compares against before choosing a plan.
                registerInfoRecord.MedicalArchiveDto.UnitNumber = "99999";
                registerInfoRecord.MedicalArchiveDto.Birthday = sickBasicInfo.Birthdate;
                // SexSelected follows the insurance record's sex text and is true only for an
                // exact match with 男.
                if (sickBasicInfo.Sex == "男")
                {
                    SexSelected = true;
                }
                else
                {
                    SexSelected = false;
                }
                //初始化危害因素
                var me = GetCodeDictTree(CodeDictList.Where(q => q.ParentId == 0).ToList());
                RiskFactorsList = me.Where(q => q.Name == "危害因素").FirstOrDefault();
                RiskFactorsText = "";
                registerInfoRecord.MedicalRegisterDto.RiskFactors = "";
                IsEnabled = true;
                // The record is published only after every field is set, and PEType is set to true
                // after it.
                RegisterInfoRecordDto = registerInfoRecord;
                PEType = true;
            }
            catch (Exception exception)
            {
                log.Error("读IC卡:" + exception.Message);
            }
        }

        /// <summary>
        /// 选择危害因素
        /// </summary>
        public RelayCommand SelectRiskFactorsCmd =>
            _selectRiskFactorsCmd ?? (_selectRiskFactorsCmd = new RelayCommand(async () =>
                {
                    // Both the display text and the code list are cleared first, so each run
                    // rebuilds them from the current check states instead of appending.
                    RiskFactorsText = "";
                    RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors = "";
                    var factorsList = new List<CodeDictTreeModel>();
                    // Only two levels are read: a child that has Children contributes its checked
                    // children and is itself ignored, while a leaf child contributes itself when
                    // checked. RiskFactorsList must be non-null here.
                    foreach (CodeDictTreeModel item in RiskFactorsList.Children)
                    {
                        if (item.Children != null)
                        {
                            factorsList.AddRange(item.Children.Where(q => q.IsChecked == true).ToList());
                        }
                        else
                        {
                            if (item.IsChecked)
                            {
                                factorsList.Add(item);
                            }
                        }
                    }
                    if (factorsList.Count > 0)
                    {
                        foreach (var item in factorsList)
                        {
                            // Each name and DictCode is appended with a trailing comma, in the
                            // same order.
                            RiskFactorsText += item.Name + ",";
                            RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors += item.DictCode + ",";
                        }
                    }
                    // Both strings grow together, so a non-empty display text means the code
                    // string is also non-empty, and each loses its final comma. For example,
                    // checked items named A (code 101) and B (code 10999) give the text A,B and
                    // RiskFactors 101,10999.
                    if (RiskFactorsText != "")
                    {
                        RiskFactorsText = RiskFactorsText.Substring(0, RiskFactorsText.Length - 1);
                        RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors = RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors.Substring(0,
                            RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors.Length - 1);
                    }

                    //判断其他是否选中
                    var otherlist = factorsList.Where(q => q.DictCode.Contains("999")).ToList();
                    // Any collected DictCode containing 999 shows and enables the other-name
                    // field, as 10999 does in the example above; when none matches, the field is
                    // hidden and disabled.
                    if (otherlist.Count > 0)
                    {
                        IsVisibilityOtherName = Visibility.Visible;
                        IsEnabledOtherName = true;
                    }
                    else
                    {
                        IsVisibilityOtherName = Visibility.Collapsed;
                        IsEnabledOtherName = false;
                    }
                })
            );

        /// <summary>
        /// 选择体检套餐
        /// </summary>
        public RelayCommand<MedicalPlanTypeDTO> ChoiceMedicalPlanCmd =>
            _choiceMedicalPlanCmd ?? (_choiceMedicalPlanCmd = new RelayCommand<MedicalPlanTypeDTO>(
                async (medicalPlanTypeDto) =>
                {
                    // The lambda is async but contains no await, so ChoiceMedicalPlan runs
                    // synchronously with the parameter passed from the view; the command is cached
                    // in _choiceMedicalPlanCmd after the first read.
                    ChoiceMedicalPlan(medicalPlanTypeDto);
                })
            );
    }
}
