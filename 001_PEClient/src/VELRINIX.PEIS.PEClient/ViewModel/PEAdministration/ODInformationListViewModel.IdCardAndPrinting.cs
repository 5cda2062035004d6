/*
 * Drives a physical-exam registration screen: it starts a new registration from an ID-card read,
 * loads an earlier registration when a recheck code is confirmed with Enter, prints the guidance
 * sheet and health certificate, and filters the risk-factor list by name. Every flow reads or
 * replaces the shared RegisterInfoRecordDto. The card read builds a new record and swaps it in.
 * The recheck lookup overlays an earlier registration onto the current record and rebuilds the
 * risk-factor checks. The print commands build a report keyed by the record's PECode, print it,
 * and only then save PEDate and ArchiveCode and update the printing number.
 */
using DevExpress.Mvvm.DataAnnotations;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Common;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.Core.Entities.TJ;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.ViewModel;
using NE.CardReadWriter;
using NE.Common;
using NE.Common.RMI;
using NE.Reports;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Window = System.Windows.Window;
using AgeEntry = VELRINIX.Infrastructure.Common.Common.AgeEntry;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class ODInformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// Fills a new RegisterInfoDTO from the card, the photo file and the archive lookup, and
        /// makes it the current record. It then rebuilds the item lists, the code tree and the plan
        /// selection around that record. A failed read or any exception only shows a warning
        /// notification on the UI thread.
        /// </summary>
        async void ReadIdCardAsync()
        {
            // Declared outside the try so the finally block can close the reader on every path; it
            // stays null if the constructor throws, which the null-conditional close allows for.
            CVRIDCardReader driver = null;
            try
            {
                driver = new CVRIDCardReader();
                driver.Init();
                IDCardInfo idCardInfo = driver.ReadCard();
                if (idCardInfo.readSuccess)
                {
                    IsAdd = true;
                    RegisterInfoDTO info = new RegisterInfoDTO();
                    info.MedicalArchiveDto = new MedicalArchiveDTO();
                    info.MedicalRegisterDto = new MedicalRegisterDTO();
                    info.MedicalRegisterDto.RegisterDate = DateTime.Now;
                    info.MedicalRegisterDto.PEDate = DateTime.Now;
                    info.MedicalArchiveDto.CertificatesType = "01";
                    info.MedicalArchiveDto.Name = idCardInfo.name;
                    PEType = false;
                    info.MedicalArchiveDto.CertificatesNo = idCardInfo.cardID;
                    info.MedicalArchiveDto.IdCardNo = idCardInfo.cardID;
                    // The first assignment loads all combinations and the second narrows them to
                    // entries whose Sign is "0". CombinationKeepList comes from a separate call
                    // and keeps the full set.
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q => q.Sign == "0").ToList());
                    CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                    info.MedicalArchiveDto.Address = idCardInfo.address;


                    // OnLoad makes the bitmap read the whole stream during EndInit, and Freeze
                    // makes it immutable so the image can be used from another thread. A missing
                    // zp.bmp in the working directory makes ReadAllBytes throw, and the catch then
                    // shows the read-failure warning.
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    string folder = Environment.CurrentDirectory;
                    image.StreamSource = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(folder + "\\zp.bmp"));
                    image.EndInit();
                    image.Freeze();
                    HeadPicture = image;
                    // Only ContactNumber is taken from this lookup. If it yields null, reading
                    // ContactNumber throws and the catch reports a read failure.
                    var archiveInfo = await _medicalArchiveClientServices.GetMedicalArchiveByIdCardNo(idCardInfo.cardID);
                    SearchItemsList = "";
                    SearchPackageList = "";
                    SearchSelectedItemsList = "";

                    info.MedicalArchiveDto.ContactNumber = archiveInfo.ContactNumber;
                    info.MedicalArchiveDto.Sex = idCardInfo.sex ;
                    ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                    info.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
                    // Each successful read asks the service for a new PECode, so two reads produce
                    // two different exam codes.
                    info.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();
                    // The unit number is copied from the record that is about to be replaced, so
                    // this must run before RegisterInfoRecordDto is reassigned below. It also
                    // needs the current record and its MedicalRegisterDto to be non-null.
                    info.MedicalRegisterDto.UnitNumber = RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber;
                    info.MedicalRegisterDto.GroupNumber = null;
                    info.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                    info.MedicalPlanTypeDto = null;
                    SelectedItems= new ObservableCollection<PEItemCodeDTO>();
                    info.SelectedProjectCodes = new List<PEItemCodeDTO>();
                    info.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                    // Only a sex value of 1 sets SexSelected true; every other value, including 0,
                    // sets it false.
                    if(idCardInfo.sex == 1)
                    {
                        SexSelected = true;
                    }else
                    {
                        SexSelected= false;
                    }
                    // Takes eight characters starting at index 6 of the card number and splits
                    // them into a four-digit year, a two-digit month and a two-digit day. A card
                    // number shorter than 14 characters throws here and ends in the failure
                    // warning. The age itself comes from the card's birthday field below.
                    string birthday = idCardInfo.cardID.Substring(6, 8);
                    string _year = birthday.Substring(0, 4);
                    string _month = birthday.Substring(4, 2);
                    string _day = birthday.Substring(6, 2);

                    info.MedicalRegisterDto.Age = AgeEntry.GetAge(idCardInfo.birthday.ToDate());
                    // From here on, every step reads the new record through RegisterInfoRecordDto
                    // rather than through the local info.
                    RegisterInfoRecordDto = info;
                    Birthday = idCardInfo.birthday.ToDate();
                    // Rebuilds the code dictionary tree from its root entries, which are those
                    // with ParentId 0.
                    GetCodeDictTree(CodeDictList.Where(q => q.ParentId == 0).ToList());
                    ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                    // The record built above has MedicalPlanTypeDto and GroupNumber set to null,
                    // so it falls to the else branch. There ChoiceMedicalPlan runs with an empty
                    // plan unless the unit number is "99999". The other branches apply when a plan
                    // or group is present.
                    if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                    {
                        // Marks the matching entry in MedicalPlanDtos as checked and also the
                        // record's own plan object, because the two may be different instances.
                        if (MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanCode == RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode) != null)
                        {
                            MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanCode == RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode).IsChecked = true;
                        }
                        RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = true;
                        ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);
                    }
                    else
                    {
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
                    // The ordered copy replaces the collection with a new instance, so bindings
                    // see the plans sorted by DisplayOrder.
                    var MedicalPlanDtoOrder = MedicalPlanDtos.OrderBy(q => q.DisplayOrder).ToList();
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtoOrder);

                    if (IsDefaultPackage)
                    {
                        // Looks for the plan whose name equals the DefaultPackage app setting.
                        // When no plan matches, the selection made above stays as it is.
                        MedicalPlanTypeDTO medicalPlan = MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanName == ConfigurationManager.AppSettings["DefaultPackage"]);
                        if (medicalPlan != null)
                        {
                            medicalPlan.IsChecked = true;
                            ChoiceMedicalPlan(medicalPlan);
                        }
                    }

                }
                else
                {
                    // Invoked through the dispatcher so the warning window is created on the UI
                    // thread, whichever thread the async method resumes on.
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        NotificationExtensions.WarningNotificationWindow("提示", "读卡失败");
                    }));
                  

                }
            }
            catch (Exception ex)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    NotificationExtensions.WarningNotificationWindow("提示", "读卡失败");
                }));

            }
            finally
            {
                // Runs on success, on a failed read and after an exception, so the reader's port
                // is closed in every case.
                driver?.CloseComm();
            }
        }

        #region Commands

        #region GetAllUnitGroupDetailsCmd

        /// <summary>
        /// Creates the command once and caches it in a field. A null group argument is ignored;
        /// otherwise the group's details are loaded by its GroupNumber.
        /// </summary>
        public RelayCommand<UnitGroupDTO> GetAllUnitGroupDetailsCmd
        {
            get
            {
                return _getAllUnitGroupDetailsCmd
                    ?? (_getAllUnitGroupDetailsCmd = new RelayCommand<UnitGroupDTO>(async header =>
                    {
                        if (header == null)
                            return;
                        GetAllUnitGroupDetails(header.GroupNumber);
                    }));
            }
        }
        #endregion
        #region GetPECodeDetailsCmd

        public RelayCommand<KeyEventArgs> GetPECodeDetailsCmd
        {
            get
            {
                return _getPECodeDetailsCmd
                    ?? (_getPECodeDetailsCmd = new RelayCommand<KeyEventArgs>(async parameter =>
                    {
                        #region 查询出复检人员的基本信息
                        // Only Enter triggers the lookup; other keys do nothing. The lookup also
                        // stops early when there is no recheck code or the fetched data has no
                        // registration.
                        if (parameter.Key == Key.Enter)
                        {
                            if (RegisterInfoRecordDto.RecheckPECode == null)
                            {
                                return;
                            }

                            var data = await _patientRegisterClientServices.GetRegisterInfoRecordDto(RegisterInfoRecordDto.RecheckPECode);
                            #region
                            if (data.MedicalRegisterDto == null)
                            {
                                return;
                            }
                            // The current record is mapped into info, then selected fields from
                            // the earlier registration are laid over it. The whole record is
                            // assigned back only at the end, after the risk factors are processed.
                            RegisterInfoDTO info = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
                            #region 数据匹配
                           
                            info.MedicalRegisterDto.WorkType = data.MedicalRegisterDto.WorkType;
                            info.MedicalArchiveDto = data.MedicalArchiveDto;
                            info.AllAgeYear = data.AllAgeYear;
                            Birthday = data.MedicalArchiveDto.Birthday;
                            if (data.MedicalArchiveDto.Sex == 1)
                            {
                                SexSelected = true;
                            }
                            else
                            {
                                SexSelected = false;
                            }
                            info.MedicalRegisterDto.Age = data.MedicalRegisterDto.Age;
                            info.AllAgeMonth = data.AllAgeMonth;
                            info.DamageAgeMonth = data.DamageAgeMonth;
                            info.DamageAgeYear = data.DamageAgeYear;
                            info.MedicalRegisterDto.JobState = data.MedicalRegisterDto.JobState;
                            info.MedicalRegisterDto.JobNumber = data.MedicalRegisterDto.JobNumber;
                            info.MedicalRegisterDto.UnitNumber = data.MedicalRegisterDto.UnitNumber;
                            // The group is cleared while the unit is taken from the earlier
                            // registration, and GetAllUnitGroup then reloads the groups for that
                            // unit.
                            info.MedicalRegisterDto.GroupNumber = null;
                            info.RecheckPECode = RegisterInfoRecordDto.RecheckPECode;
                            GetAllUnitGroup(info.MedicalRegisterDto.UnitNumber);

                            #region 传输因素数据
                            List<string> factors = new List<string>();
                            if (data.MedicalRegisterDto.RiskFactors != null)
                            {
                                // Empty entries are dropped, so a stored value "12,999," yields
                                // the two codes "12" and "999".
                                factors = data.MedicalRegisterDto.RiskFactors.Split(",").Where(q => q != "").ToList();
                            }
                            RiskFactorsText = "";
                            // When any code contains "999", the other-name field is made visible
                            // and enabled; otherwise it is collapsed and disabled.
                            if (factors.Where(q => q.Contains("999")).ToList().Count > 0)
                            {
                                IsVisibilityOtherName = System.Windows.Visibility.Visible;
                                IsEnabledOtherName = true;
                            }
                            else
                            {
                                IsVisibilityOtherName = System.Windows.Visibility.Collapsed;
                                IsEnabledOtherName = false;
                            }
                            // The first pass clears the checks from the previous selection across
                            // parents and children, so only codes from this registration remain
                            // checked.
                            var list = RiskFactorsList?.Children;
                            if (list != null)
                            {
                                foreach (var FactorList in list)
                                {

                                    if (FactorList.Children != null)
                                    {
                                        foreach (var FactorList2 in FactorList.Children)
                                        {
                                            FactorList.IsChecked = false;
                                            FactorList2.IsChecked = false;
                                        }
                                    }
                                    else
                                    {
                                        FactorList.IsChecked = false;
                                    }
                                }
                            }
                            // For top-level nodes without children, the code is matched against
                            // the node itself. For nodes with children, it is matched against a
                            // child, and both parent and child are checked. Each matched name is
                            // appended with a trailing comma: codes matching "Noise" and "Dust"
                            // build "Noise,Dust,", which is trimmed to "Noise,Dust" below.
                            foreach (var Factor in factors)
                            {
                                #region
                                list = RiskFactorsList.Children;
                                if (list != null)
                                {


                                    foreach (var FactorList in list)
                                    {
                                        if (FactorList.Children == null)
                                        {
                                            if (FactorList.DictCode == Factor)
                                            {
                                                FactorList.IsChecked = true;
                                                RiskFactorsText = RiskFactorsText + FactorList.Name + ",";
                                            }
                                        }
                                        else
                                        {
                                            if (FactorList.Children.FirstOrDefault(q => q.DictCode == Factor) != null)
                                            {
                                                FactorList.IsChecked = true;
                                                FactorList.Children.FirstOrDefault(q => q.DictCode == Factor).IsChecked = true;
                                                RiskFactorsText = RiskFactorsText + FactorList.Children.FirstOrDefault(q => q.DictCode == Factor).Name + ",";
                                            }
                                        }
                                    }
                                    #endregion
                                }
                            }
                            foreach (var item in factors)
                            {
                                // Marks the same codes in the flat RiskFactorsKeep list, which the
                                // name filter further down draws from.
                                CodeDictTreeModel isOne = RiskFactorsKeep.FirstOrDefault(q => q.DictCode == item);
                                if (isOne != null)
                                {
                                    isOne.IsChecked = true;
                                }
                            }
                            if (RiskFactorsText != "")
                            {
                                RiskFactorsText = RiskFactorsText.Substring(0, RiskFactorsText.Length - 1);
                            }
                            SelectRiskFactors();
                            #endregion
                            RegisterInfoRecordDto = info;
                            #endregion
                            #endregion
                        }
                        #endregion
                    }));
            }
        }
        #endregion
        #region Command

        /// <summary>
        /// 打印指引单
        /// </summary>
        public RelayCommand PrintGuidanceSheetCmd
        {
            // Each access builds a new Lazy and reads its Value at once, so every get returns a
            // new RelayCommand.
            get { return new Lazy<RelayCommand>(() => new RelayCommand(PrintGuidanceSheet)).Value; }
        }
        /// <summary>
        /// Prints the guidance sheet chosen in LoginUserInstanceModel.DefaultGuidanceSheet, keyed
        /// by the current PECode, on the printer named in app settings. After printing, it saves
        /// the print time as PEDate along with the archive code, then updates the printing number.
        /// Because the saves come after Print, a failed build or print skips them, and the
        /// exception is swallowed without any message.
        /// </summary>
        async void PrintGuidanceSheet()
        {
            try
            {
                // The proxy mode and the report download are set up before BuildPreparedReport,
                // which uses the reports in Dll deploy mode.
                RMIManager.ProxyMode = "DllMode";

                ReportManager manager = new ReportManager();
                manager.DownloadAllReport();
                manager.DeployMode = EnumReportDeployMode.Dll;
                // 准备SQL参数，要打印出来的对象，

                List<ReportSqlParameter> sqlParameter = new List<ReportSqlParameter>();
                sqlParameter.Add(new ReportSqlParameter { Name = "tjbh", ReplaceString = true, Value = RegisterInfoRecordDto.MedicalRegisterDto.PECode });
                PreparedReport pr = manager.BuildPreparedReport(LoginUserInstanceModel.DefaultGuidanceSheet, "", sqlParameter);

                // 打印报告，指定打印机
                string printer = ConfigurationManager.AppSettings["Printer"];
                pr.Print(printer);
                // PEDate is overwritten with the time of printing, and the archive code is copied
                // from the archive part so the saved registration carries both.
                RegisterInfoRecordDto.MedicalRegisterDto.PEDate = DateTime.Now;
                RegisterInfoRecordDto.MedicalRegisterDto.ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode;
                await _patientRegisterClientServices.UpdatePatientRegister(RegisterInfoRecordDto.MedicalRegisterDto);
                await _patientRegisterClientServices.UpdatePrintingNumber(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
            }
            catch (Exception ex)
            {

            }


        }
        /// <summary>
        /// 打印条码
        /// </summary>
        public RelayCommand PrintLisBarCodeCmd
        {
            get { return new Lazy<RelayCommand>(() => new RelayCommand(StartAutoUpdate)).Value; }
        }
        /// <summary>
        /// 打印健康证
        /// </summary>
        public RelayCommand PrintHealthCertificateCmd
        {
            get { return new Lazy<RelayCommand>(() => new RelayCommand(PrintHealthCertificate)).Value; }
        }
        /// <summary>
        /// Follows the same steps as the guidance sheet, except the report name is fixed to "健康证"
        /// instead of coming from the login settings. Registration updates happen only after a
        /// successful print, and exceptions are swallowed.
        /// </summary>
        async void PrintHealthCertificate()
        {
            try
            {
                RMIManager.ProxyMode = "DllMode";

                ReportManager manager = new ReportManager();
                manager.DownloadAllReport();
                manager.DeployMode = EnumReportDeployMode.Dll;
                // 准备SQL参数，要打印出来的对象，

                List<ReportSqlParameter> sqlParameter = new List<ReportSqlParameter>();
                sqlParameter.Add(new ReportSqlParameter { Name = "tjbh", ReplaceString = true, Value = RegisterInfoRecordDto.MedicalRegisterDto.PECode });
                PreparedReport pr = manager.BuildPreparedReport("健康证", "", sqlParameter);

                // 打印报告，指定打印机
                string printer = ConfigurationManager.AppSettings["Printer"];
                pr.Print(printer);
                RegisterInfoRecordDto.MedicalRegisterDto.PEDate = DateTime.Now;
                RegisterInfoRecordDto.MedicalRegisterDto.ArchiveCode = RegisterInfoRecordDto.MedicalArchiveDto.ArchiveCode;
                await _patientRegisterClientServices.UpdatePatientRegister(RegisterInfoRecordDto.MedicalRegisterDto);
                await _patientRegisterClientServices.UpdatePrintingNumber(RegisterInfoRecordDto.MedicalRegisterDto.PECode);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// A non-empty value keeps the entries whose Name contains it, using ordinal,
        /// case-sensitive matching. Null or empty restores the full RiskFactorsKeep list. Either
        /// way a new collection is assigned, which the view picks up.
        /// </summary>
        public void SelectRiskFactorNameCmd(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                RiskFactors = new ObservableCollection<CodeDictTreeModel>(RiskFactorsKeep.Where(q => q.Name.Contains(value)).ToList());
            }
            else
            {
                RiskFactors = new ObservableCollection<CodeDictTreeModel>(RiskFactorsKeep);
            }
        }

        /// <summary>
        /// 读卡Command
        /// </summary>
        public RelayCommand ReadICCardCmd
        {
            // Like the other command getters here, each access creates a new command, this one
            // invoking ReadICCard.
            get { return new Lazy<RelayCommand>(() => new RelayCommand(ReadICCard)).Value; }
        }

        #endregion
        #endregion
    }

}
