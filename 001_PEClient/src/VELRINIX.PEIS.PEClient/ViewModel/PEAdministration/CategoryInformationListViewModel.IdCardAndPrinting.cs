/*
 * Adds commands to this partial view model that turn a card read into a new registration record,
 * print reports and barcodes for the current record, and merge questionnaire choices into the
 * selected items. The card command builds a fresh RegisterInfoDTO from the reader's fields, resets
 * the item lists and search texts, assigns it to RegisterInfoRecordDto and then chooses a plan.
 * Every other command reads RegisterInfoRecordDto, chiefly its PECode, so a record must be loaded
 * first. Both report commands print through ReportManager to the AppSettings Printer, then stamp
 * the register and save it through the patient register service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Common;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View;
using VELRINIX.PEIS.PEClient.View.EFrom;
using VELRINIX.PEIS.PEClient.ViewModel.EFrom;
using Microsoft.Win32;
using NE.CardReadWriter;
using NE.Common.RMI;
using NE.Reports;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// 单位体检登记视图模型
    /// </summary>
    public partial class CategoryInformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// 读取证件
        /// </summary>
        public RelayCommand ReadIdCardCmd => new Lazy<RelayCommand>(() => new RelayCommand(ReadIdCardAsync)).Value;

        /// <summary>
        /// Runs as async void from the command, so any exception has to be caught here; the catch
        /// turns every failure into the same "read failed" notice, including a short card number or
        /// a failed service call.
        /// </summary>
        private async void ReadIdCardAsync()
        {
            try
            {
                // Clears the appointment before reading so a new card never carries over the
                // previous person's appointment.
                MedicalAppointmentDto = null;
                // The reader is set up on each call with Init before ReadCard, and only the
                // success path reaches CloseComm further down.
                var reader = new CVRIDCardReader();
                reader.Init();
                var info = reader.ReadCard();
                // On a failed read no record is built and the form keeps its previous contents.
                if (info.readSuccess)
                {
                    IsAdd = true;
                    #region   写入控件信息

                    // Starts from empty archive and register objects, so nothing from the
                    // previously shown person leaks into the new record.
                    var registerInfoRecord = new RegisterInfoDTO
                    {
                        MedicalArchiveDto = new MedicalArchiveDTO(),
                        MedicalRegisterDto = new MedicalRegisterDTO()
                    };                    
                    // Registration and examination dates both start as the moment of the card
                    // read.
                    registerInfoRecord.MedicalRegisterDto.RegisterDate = DateTime.Now;
                    registerInfoRecord.MedicalRegisterDto.PEDate = DateTime.Now;
                    registerInfoRecord.MedicalArchiveDto.CertificatesType = "01";

                    registerInfoRecord.MedicalArchiveDto.Name = info.name;
                    registerInfoRecord.MedicalArchiveDto.CertificatesNo = info.cardID;                    
                    registerInfoRecord.MedicalArchiveDto.IdCardNo = info.cardID;
                    //左侧组合
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                    // Narrows the left list, loaded just above, to entries whose Sign is "0",
                    // while the right list below keeps the full unfiltered set.
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q => q.Sign == "0").ToList());
                    //右侧组合
                    CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());


                    registerInfoRecord.MedicalArchiveDto.Address = info.address;
                    // OnLoad makes the image read the whole stream during EndInit, so the stream
                    // need not stay open afterwards.
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    var s = System.Environment.CurrentDirectory;
                    // Reads zp.bmp from the current working directory, not the application folder;
                    // if the file is missing, ReadAllBytes throws and the catch reports a read
                    // failure.
                    image.StreamSource = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(s + "\\zp.bmp"));
                    image.EndInit();
                    // Freezing makes the image read-only and usable from threads other than the
                    // one that built it.
                    image.Freeze();

                    HeadPicture = image;
                    // Takes only the contact number from the archive already stored under this
                    // card number; the rest of the archive comes from the card.
                    registerInfoRecord.MedicalArchiveDto.ContactNumber = (await _medicalArchiveClientServices.GetMedicalArchiveByIdCardNo(info.cardID)).ContactNumber;
                    SearchItemsList = "";
                    SearchPackageList = "";
                    SearchSelectedItemsList = "";
                    registerInfoRecord.MedicalArchiveDto.Sex = info.sex;
                    ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                    registerInfoRecord.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
                    // A new examination code is generated for every read; the print commands later
                    // pass this code to their reports.
                    registerInfoRecord.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();

                    // Carries the unit number over from the record shown before the read, so this
                    // reads RegisterInfoRecordDto before the new record replaces it at the
                    // assignment below.
                    registerInfoRecord.MedicalRegisterDto.UnitNumber = RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber;
                    registerInfoRecord.MedicalRegisterDto.GroupNumber = null;
                    registerInfoRecord.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                    registerInfoRecord.MedicalPlanTypeDto = null;
                    {
                        SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                        registerInfoRecord.SelectedProjectCodes = new List<PEItemCodeDTO>();
                        registerInfoRecord.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                        // SexSelected is true only when the card's sex value equals 1; any other
                        // value sets it false.
                        if (info.sex == 1)
                        {
                            SexSelected = true;
                        }
                        else
                        {
                            SexSelected = false;
                        }
                        // Takes eight characters starting at index 6, which in an 18-character
                        // resident ID is the birth date. Example: characters 19900307 give DD
                        // "1990", MM "03", YY "07" and the string "1990/03/07". A number shorter
                        // than 14 characters throws and ends in the catch.
                        var cardD = info.cardID.Substring(6, 8);
                        var DD = cardD.Substring(0, 4);
                        var MM = cardD.Substring(4, 2);
                        var YY = cardD.Substring(6, 2);
                        // The age comes from that parsed date, while Birthday below is set
                        // separately from the reader's own birthday field.
                        registerInfoRecord.MedicalRegisterDto.Age = AgeEntry.GetAge(ExtensionsConvert.ToDateTime(DD + "/" + MM + "/" + YY));
                        // Uses the first secrecy level as the default when the list has any
                        // entries; an empty list leaves the level unset.
                        if (SecrecyLevelList.Count > 0)
                        {
                            registerInfoRecord.MedicalRegisterDto.SecrecyLevel = (SecrecyLevelList[0].DictCode);
                        }

                        // From this point the code reads the new record through
                        // RegisterInfoRecordDto, so the branches below test whatever that property
                        // returns.
                        RegisterInfoRecordDto = registerInfoRecord;

                        Birthday = info.birthday.ToDate();

                        RiskFactorsText = ""; //清空既往史
                        ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                        // Closes the reader's port once the card data is copied, before the plan
                        // and unit handling begins.
                        reader.CloseComm();
                        // With a plan type present, the matching entry in MedicalPlanDtos is
                        // ticked and the plan is applied. Otherwise, for any unit number but
                        // "99999", a group number loads that group's details and a null group
                        // applies an empty plan.
                        if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)  //判断有无体检计划
                        {
                            if (MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanCode == RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode) != null)
                            {
                                MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanCode == RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode).IsChecked = true;
                            }
                            RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = true;
                            ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);
                        }//选择体检计划处理
                        else if (RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber != "99999")
                        {
                            // A group number loads the group's details; with no group an empty
                            // MedicalPlanTypeDTO is passed to ChoiceMedicalPlan.
                            if (RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber != null)
                            {
                                GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                            }
                            else
                            {
                                ChoiceMedicalPlan(new MedicalPlanTypeDTO());
                            }
                        }
                        // Rebuilds MedicalPlanDtos in DisplayOrder order, replacing the collection
                        // as a whole rather than sorting it in place.
                        var medicalPlanTypeDtos = MedicalPlanDtos.OrderBy(q => q.DisplayOrder).ToList();
                        MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(medicalPlanTypeDtos);
                        // When default packages are on, the plan whose name equals AppSettings
                        // "DefaultPackage" is ticked and applied after the ordering; if no name
                        // matches, nothing more is chosen.
                        if (IsDefaultPackage)
                        {
                            var dream = MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanName == ConfigurationManager.AppSettings["DefaultPackage"]);
                            if (dream != null)
                            {
                                dream.IsChecked = true;
                                ChoiceMedicalPlan(dream);
                            }
                        }

                    }
                    #endregion
                }
                else
                {
                    // The notice is marshalled through the application dispatcher so it is shown
                    // on the UI thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", "读卡失败");
                    });
                }
            }
            catch (Exception)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    NotificationExtensions.WarningNotificationWindow("提示", "读卡失败");
                });
            }
        }

        /// <summary>
        /// 打印导检单
        /// </summary>
        public RelayCommand PrintGuidanceSheetCmd => new Lazy<RelayCommand>(() => new RelayCommand(PrintGuidanceSheet)).Value;

        /// <summary>
        /// Uses the user's default guidance sheet unless a service config for the record's
        /// RegisterType2 names a different report; every failure is caught and the method ends
        /// without any notice.
        /// </summary>
        private async void PrintGuidanceSheet()
        {
            try
            {
                string reportName = LoginUserInstanceModel.DefaultGuidanceSheet;
                var registerTypeDto = RegisterTypeDtos.FirstOrDefault(q => q.DictCode == RegisterInfoRecordDto.MedicalRegisterDto.RegisterType2);
                if (registerTypeDto != null)
                {
                    // The filtered list replaces ServiceConfigs itself, so after the first call
                    // the property holds only "GuidanceSheet" entries.
                    ServiceConfigs = ServiceConfigs.Where(q => q.ConfigEnName == ("GuidanceSheet")).ToList();
                    if (ServiceConfigs.Count > 0)
                    {
                        // Configs are matched on DictCodeId, which holds the register type's Id as
                        // a string.
                        var serviceConfigDto = ServiceConfigs.FirstOrDefault(q => q.DictCodeId == registerTypeDto.Id.ToString());
                        if (serviceConfigDto != null)
                        {
                            reportName = (serviceConfigDto.ConfigValue);
                        }
                    }
                }
                // The proxy mode is set before the ReportManager is created, and all reports are
                // downloaded on every print.
                RMIManager.ProxyMode = "DllMode";
                ReportManager reportManager = new ReportManager();
                reportManager.DownloadAllReport();
                reportManager.DeployMode = EnumReportDeployMode.Product;
                //创建参数
                List<ReportSqlParameter> reportSqlParameterCollection = new List<ReportSqlParameter>();
                // The examination code fills the tjbh parameter with ReplaceString set, so the
                // report is built for this one registration.
                reportSqlParameterCollection.Add(new ReportSqlParameter { Name = "tjbh", ReplaceString = true, Value = RegisterInfoRecordDto.MedicalRegisterDto.PECode });

                //获取打印对象
                PreparedReport report = reportManager.BuildPreparedReport(reportName, "", reportSqlParameterCollection);

                // The printer name comes from AppSettings "Printer".
                string pname = System.Configuration.ConfigurationManager.AppSettings["Printer"];
                report.Print(pname);
                // These register fields change only after Print returns, so a print that throws
                // leaves the stored register untouched.
                RegisterInfoRecordDto.MedicalRegisterDto.PEDate = DateTime.Now;
                RegisterInfoRecordDto.MedicalRegisterDto.ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode;
                RegisterInfoRecordDto.MedicalRegisterDto.GuideSheetPrintFlag = "1";
                // Saves the updated register through the service; a failure here is swallowed by
                // the same empty catch.
                await _patientRegisterClientServices.UpdatePatientRegister(RegisterInfoRecordDto.MedicalRegisterDto);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 打印Lis条码
        /// </summary>
        public RelayCommand PrintLisBarCodeCmd => new Lazy<RelayCommand>(() => new RelayCommand(PrintLisBarCode)).Value;

        /// <summary>
        /// 打印Lis条码：由检验客户端打印当前登记人员的采血管条码
        /// </summary>
        private void PrintLisBarCode()
        {
            try
            {
                // The process field is kept between calls: the first call creates and starts it, a
                // later call restarts it only once it has exited, and while it is still running
                // the call does nothing.
                if (process == null)
                {
                    process = new System.Diagnostics.Process();
                    process.StartInfo.FileName = "C:\\Program Files\\LisClient\\AutoUpdate.exe";
                    // Arguments are semicolon separated: "Bar", "TJ", the examination code, the
                    // user name and the user code, each followed by a semicolon.
                    process.StartInfo.Arguments = "Bar;TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";
                    process.Start();
                }
                else if (process.HasExited)
                {
                    // Restarts reuse the same StartInfo, so the arguments are rebuilt here for the
                    // record that is current now.
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.Arguments = "Bar;TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";
                    process.Start();
                }
                // Setting the window style after Start only affects the next restart of this
                // process object.
                process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            }
            catch (Exception)
            {
                // Any failure, such as the program being missing, shows a notice instead of
                // propagating.
                NotificationExtensions.WarningNotificationWindow("提示", "打印Lis条码失败");
            }
        }

        /// <summary>
        /// 打印健康证
        /// </summary>
        public RelayCommand PrintHealthCertificateCmd => new Lazy<RelayCommand>(() => new RelayCommand(PrintHealthCertificate)).Value;

        /// <summary>
        /// Follows the same steps as the guidance sheet print but always uses the report named
        /// "健康证", sets GuideSheetPrintFlag to "1" as well, and shows a notice when anything fails.
        /// </summary>
        private async void PrintHealthCertificate()
        {
            try
            {
            RMIManager.ProxyMode = "DllMode";
            ReportManager reportManager = new ReportManager();
            reportManager.DownloadAllReport();
            reportManager.DeployMode = EnumReportDeployMode.Product;
            //创建参数
            List<ReportSqlParameter> reportSqlParameterCollection = new List<ReportSqlParameter>();
            reportSqlParameterCollection.Add(new ReportSqlParameter { Name = "tjbh", ReplaceString = true, Value = RegisterInfoRecordDto.MedicalRegisterDto.PECode });

            //获取打印对象
            PreparedReport report = reportManager.BuildPreparedReport("健康证","", reportSqlParameterCollection);

            string pname = System.Configuration.ConfigurationManager.AppSettings["Printer"];
            report.Print(pname);
            // The register is stamped and saved only after a successful Print call.
            RegisterInfoRecordDto.MedicalRegisterDto.PEDate = DateTime.Now;
            RegisterInfoRecordDto.MedicalRegisterDto.ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode;
            RegisterInfoRecordDto.MedicalRegisterDto.GuideSheetPrintFlag = "1";
            await _patientRegisterClientServices.UpdatePatientRegister(RegisterInfoRecordDto.MedicalRegisterDto);
            }
            catch (Exception)
            {
                NotificationExtensions.WarningNotificationWindow("提示", "打印健康证失败");
            }
        }

        /// <summary>
        /// 调查问卷
        /// </summary>
        public RelayCommand FillInEFromCmd => new Lazy<RelayCommand>(() => new RelayCommand(FillInEFrom)).Value;

        /// <summary>
        /// 填写问卷
        /// </summary>
        private async void FillInEFrom()
        {
            // An empty certificate number asks for confirmation, and Cancel stops before the
            // questionnaire opens; with a number present no dialog is shown.
            if (string.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo) && System.Windows.Forms.MessageBox.Show("证件号为空是否继续（证件号为空会影响到汇总情况）", "对话框标题", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            // The view model is resolved and prepared before the modal window is shown, and its
            // IsDetermine flag is read once ShowDialog returns.
            FillInEFromsView view = new FillInEFromsView();
            var vm = ViewModelLocator.Resolve<FillInEFromViewModel>();
            vm.Init();
            vm.TitleTxt = RegisterInfoRecordDto.MedicalArchiveDto.Name + "   问卷填写";
            vm.CertificatesNo = RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo;
            view.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            view.ShowDialog();
            // Only checked questionnaire combinations are merged, and only when the dialog sets
            // IsDetermine.
            if (vm.IsDetermine)
            {
                //vm.ItemComboList 传回组合列表
                var itemComboList = vm.ItemComboList.Where(q=>q.IsChecked);
                // Both lists are rebuilt as copies through MapToList and assigned back at the end,
                // so each bound collection is replaced once, not edited item by item.
                var combinationLists = new ObservableCollection<PEItemCodeDTO>(CombinationList.MapToList<PEItemCodeDTO>());
                var combinationKeepLists = new ObservableCollection<PEItemCodeDTO>(CombinationKeepList.MapToList<PEItemCodeDTO>());
                foreach (var itemCombo in itemComboList)
                {
                    // Combinations already in SelectedItems are skipped, so a questionnaire item
                    // is never added twice. A new item must exist in both lists, because
                    // FirstOrDefault's result is used without a null check.
                    if (SelectedItems.FirstOrDefault(q=>q.ItemNumber== itemCombo.ItemNumber)==null)
                    {
                        combinationLists.FirstOrDefault(q => q.ItemNumber == itemCombo.ItemNumber).IsChecked = true;
                        combinationKeepLists.FirstOrDefault(q => q.ItemNumber == itemCombo.ItemNumber).IsChecked = true;
                        // ChoiceProjectCode applies each newly added combination to the
                        // registration.
                        ChoiceProjectCode(itemCombo);
                    }

                }
                // The property setters receive the new collections with the ticks already set.
                CombinationList = combinationLists;
                CombinationKeepList = combinationKeepLists;
            }
        }

        /// <summary>
        /// 读取证件
        /// </summary>
        public RelayCommand ReadICCardCmd => new Lazy<RelayCommand>(() => new RelayCommand(ReadICCard)).Value;
    }
}
