/*
 * Backs a WPF screen for settling charges on one unit batch. Choosing a Unit loads its batches and
 * departments. SearchCmd loads the batch's stored settlement together with its charge rows and
 * summary rows, and the money setters keep total, discount ratio, discounted amount and final
 * amount in step as the user edits them. SaveCmd stores a new settlement record, and ForcedEndCmd
 * marks unsettled summaries of the listed examinations as settled and forced-ended.
 * PrintHealthCertificateCmd prints a charge list, and UploadBillCmd sends the summary rows as
 * charge items to the HIS service before flagging the batch as uploaded. Every command reads the
 * shared Batch, Unit and money properties, so the force-end and upload actions depend on the
 * collections a prior search fills.
 */
using DevExpress.Mvvm.Native;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Pub;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PhysicalExaminationInquiry;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using UnitClientServices = VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit.UnitClientServices;
using VELRINIX.PEIS.ClientInfrastructure.Model.HIS;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.PhysicalExaminationInquiry;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using NE.Common.RMI;
using NE.Reports;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace VELRINIX.PEIS.PEClient.ViewModel.Report
{
    /// <summary>
    /// Derives from MvvmLight's ViewModelBase, so each bound setter below can notify the view
    /// through RaisePropertyChanged.
    /// </summary>
    public  class PhysicalExaminationInquiryViewModle:GalaSoft.MvvmLight.ViewModelBase
    {
        //获取接口
       PhysicalExaminationInquiryClientServices _physicalExaminationInquiryClientServices;
        /// <summary>
        /// Service clients handed in through the constructor and held for the life of the view
        /// model; each command calls the one it needs.
        /// </summary>
        UnitRecordClientServices _unitRecordClientServices;
        UnitDeptCodeClientServices _unitDeptCodeClientServices;
        UnitClientServices _unitClientServices;
        UnitStatementClientServices _unitStatementClientServices;
        HISContrastClientServices _hISContrastClientServices;
        HISBasicDicClientServices _hISBasicDicClientServices;
        MedicalSummaryClientServices _medicalSummaryClientServices;
        DepartmentCodeClientServices _departmentCodeClientServices;
        ChargeDetailedClientServices _chargeDetailedClientServices;
        HisApplyClientServices _hisApplyClientServices;
        MedicalArchiveClientServices _medicalArchiveClientServices;
        PatientRegisterClientServices _patientRegisterClientServices;

        /// <summary>
        /// HIS mapping rows loaded by Init; UploadBill matches each summary item's code against
        /// their ProjectNumber to find the HIS charge item code. It starts as an empty list, so
        /// lookups made before Init finishes find no match rather than failing on null.
        /// </summary>
        private List<HISContrastDTO> _hISContrast = new List<HISContrastDTO>();
        private RelayCommand _searchCmd;
        private RelayCommand _forcedEndCmd;
        private RelayCommand _saveCmd;
        /// <summary>
        /// Both collections stay null until the first search fills them: charge rows per
        /// examination, which ForcedEndCmd walks, and summary rows per item, which UploadBill turns
        /// into charge items.
        /// </summary>
        private ObservableCollection<PhysicalExaminationInquiryDTO> _physicalExaminationInquiryDtos;
        private ObservableCollection<WorkloadStatisticsDTO> _physicalExaminationInquiryGathers;
        private List<DepartmentCodeDTO> _departmentCodeList = new List<DepartmentCodeDTO>();
        private List<UnitCodeDTO> _unitCodeList     = new List<UnitCodeDTO> ();
        private List<UnitDeptCodeDTO> _unitDeptCodeDTOList = new List<UnitDeptCodeDTO>();
         /// <summary>
         /// Default range set in the constructor: from 24 hours before construction up to
         /// construction time.
         /// </summary>
         DateTime _startDateTime;
         DateTime _endDateTime;
         string _allMoney;
        /// <summary>
        /// Gate for the Discount setter: only when it is true does a new discount recompute
        /// DiscountMoney and FinalMoney. FinalMoney clears it before writing Discount, so the two
        /// setters do not call each other endlessly, and the Discount setter turns it back on.
        /// </summary>
        public bool IsDiscount;
         string _discount;
         string _discountMoney;
         string _finalMoney;
         string _reason;
         string _unit;
         string _unitName;
         string _batch;
        ObservableCollection<UnitRecordDTO> _batchList;
        /// <summary>
        /// Backs IsUpload, which SearchCmd derives from the stored statement and UploadBill clears.
        /// </summary>
        private bool _isUpload;

        /// <summary>
        /// Init is started without being awaited, so the constructor returns before the unit, HIS
        /// mapping and department lists arrive.
        /// </summary>
        public PhysicalExaminationInquiryViewModle(PhysicalExaminationInquiryClientServices physicalExaminationInquiryClientServices, UnitRecordClientServices unitRecordClientServices, UnitDeptCodeClientServices unitDeptCodeClientServices, UnitClientServices unitClientServices, UnitStatementClientServices unitStatementClientServices, HISContrastClientServices hISContrastClientServices, HISBasicDicClientServices hISBasicDicClientServices, MedicalSummaryClientServices medicalSummaryClientServices, DepartmentCodeClientServices departmentCodeClientServices, ChargeDetailedClientServices chargeDetailedClientServices, HisApplyClientServices hisApplyClientServices, MedicalArchiveClientServices medicalArchiveClientServices, PatientRegisterClientServices patientRegisterClientServices)
        {
            //初始化时间
            StartDateTime = DateTime.Now.AddDays(-1);
            EndDateTime = DateTime.Now.AddMinutes(0);

            _physicalExaminationInquiryClientServices = physicalExaminationInquiryClientServices;
            _unitRecordClientServices = unitRecordClientServices;
            _unitDeptCodeClientServices = unitDeptCodeClientServices;
            _unitClientServices = unitClientServices;
            _unitStatementClientServices = unitStatementClientServices;
            _hISContrastClientServices = hISContrastClientServices;
            _hISBasicDicClientServices = hISBasicDicClientServices;
            _medicalSummaryClientServices = medicalSummaryClientServices;
            _departmentCodeClientServices = departmentCodeClientServices;
            _chargeDetailedClientServices = chargeDetailedClientServices;
            _hisApplyClientServices = hisApplyClientServices;
            _medicalArchiveClientServices = medicalArchiveClientServices;
            _patientRegisterClientServices = patientRegisterClientServices;
            Init();
        }

        /// <summary>
        /// 页面启动时的应该初始化的数据
        /// </summary>
        private async void Init()
        {
            //初始化单位名称List
            UnitCodeList = await _unitClientServices.GetAllUnitCodes();
            //初始化HIS对照表
            HISContrast = await _hISContrastClientServices.GetHISContrasts();
            //初始化科室Id名称
            DepartmentCodeList = await _departmentCodeClientServices.GetAllDepartmentCode();
        }

        /// <summary>
        /// 查询
        /// </summary>
        public RelayCommand SearchCmd
        {
            get
            {
               // Built once and cached in _searchCmd. The handler shows the busy indicator and
               // reads the stored settlement for Batch. It then loads that batch's charge rows and
               // summary rows before hiding the indicator.
               return _searchCmd ??
                      (_searchCmd = new RelayCommand(
                       async () =>
                       {
                           var mainWindowViewModel = ViewModelLocator.MainWindowViewModel;
                           mainWindowViewModel.WaitIndicator(true, "数据加载中");

                           //获取当前批次点击情况下的信息
                            var getUnitStatementIsUpload = await _unitStatementClientServices.GetUnitStatement(Batch);
                           // The view's IsUpload is the inverse of the stored flag: a statement
                           // already marked 1 yields false, and any other value yields true.
                           if (getUnitStatementIsUpload.IsUpload == 1)
                           {
                               IsUpload = false;
                           }
                           else
                           {
                               IsUpload = true;
                           }
                           // Order matters here: AllMoney is set before Discount and FinalMoney so
                           // their setters compute against the new total. FinalMoney is set last,
                           // which recomputes Discount as FinalMoney / AllMoney rounded to two
                           // places, replacing the stored discount text. For example, a total of
                           // 1000 and a received amount of 850 give Discount "0.85" and
                           // DiscountMoney "850.00".
                           Reason = getUnitStatementIsUpload.Remarks;
                           AllMoney = getUnitStatementIsUpload.BookkeepingAmount.ToString();
                           Discount = getUnitStatementIsUpload.Discount.ToString();
                           FinalMoney = getUnitStatementIsUpload.AmountActuallyReceived.ToString();

                           //查询当前批次下的收费信息
                           var physicalExaminationInquiryDtos = await Task<ObservableCollection<PhysicalExaminationInquiryDTO>>.Run(() =>
                            {
                                // GetPhysicalExaminationInquiry is called without await, so it is
                                // wrapped in Task.Run to keep that wait off the UI thread.
                                var inquiryDtos =
                                    new ObservableCollection<PhysicalExaminationInquiryDTO>(
                                        _physicalExaminationInquiryClientServices.GetPhysicalExaminationInquiry(Batch));

                                // Only when the stored bookkeeping amount converts to zero through
                                // ToInt is the total rebuilt as the sum of the rows'
                                // AlreadyInspectItemMoney, formatted to two decimals; rows of 120
                                // and 80.5 give "200.50". Discount and FinalMoney are not
                                // recomputed from this new total.
                                if (AllMoney.ToInt() == 0)
                               {
                                   AllMoney = inquiryDtos.Sum(q => q.AlreadyInspectItemMoney.ToDouble()).ToString("0.00");
                               }
                               return inquiryDtos;
                           });
                           // Assigned after the await, replacing the previous search's rows.
                           PhysicalExaminationInquiryDtos = new ObservableCollection<PhysicalExaminationInquiryDTO>(physicalExaminationInquiryDtos);

                           //查询当前批次下的汇总信息
                           var physicalExaminationInquiryGathers = await Task< ObservableCollection<WorkloadStatisticsDTO>>.Run(async () =>
                            {
                                // GetPhysicalExaminationInquiryGather is asynchronous, so it is
                                // awaited inside the background task; its rows later become
                                // UploadBill's charge items.
                                return new ObservableCollection<WorkloadStatisticsDTO>(await _physicalExaminationInquiryClientServices.GetPhysicalExaminationInquiryGather(Batch));
                           });
                           PhysicalExaminationInquiryGathers = new ObservableCollection<WorkloadStatisticsDTO>(physicalExaminationInquiryGathers);

                           // Reached only when every awaited call above completes without
                           // throwing.
                           mainWindowViewModel.WaitIndicator(false, "数据加载中");
                       }));
            }
        }

        /// <summary>
        /// 强制结束
        /// </summary>
        public RelayCommand ForcedEndCmd
        {
            get
            {
                // Cached like SearchCmd. After the user confirms, each summary whose
                // SettlementMark is "0" is marked settled and forced-ended, then saved. Summaries
                // are processed one at a time, following the order of the listed examinations.
                return _forcedEndCmd ??
                       (_forcedEndCmd = new RelayCommand(
                           async () =>
                           {
                               if (DevExpress.Xpf.Core.DXMessageBox.Show("是否全部强制结束了?", "对话框标题", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                               {
                                   var mainWindowViewModel = ViewModelLocator.MainWindowViewModel;
                                   mainWindowViewModel.WaitIndicator(true, "数据加载中");

                                   // Stops the command when no search has filled the rows yet; the
                                   // indicator is hidden again before returning.
                                   if (PhysicalExaminationInquiryDtos == null)
                                   {
                                       DevExpress.Xpf.Core.DXMessageBox.Show("请先查询在强制完成", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                                       mainWindowViewModel.WaitIndicator(false, "数据加载中");

                                       return;
                                   }
                                   foreach (var physicalExaminationInquiryDto in PhysicalExaminationInquiryDtos)
                                   {
                                       // Summaries whose mark is anything other than "0" are
                                       // skipped, so running the command a second time saves
                                       // nothing new for them.
                                       var medicalSummaryDtos = (await _medicalSummaryClientServices.GetMedicalSummaryListByIdPECode(physicalExaminationInquiryDto.PECode)).Where(q => q.SettlementMark == "0");
                                       foreach (var medicalSummaryDto in medicalSummaryDtos)
                                       {
                                           medicalSummaryDto.SettlementMark = "1";
                                           medicalSummaryDto.ForcedEnd = "1";
                                           // Each save is awaited before the next one starts, so a
                                           // failure ends the loop with the earlier summaries
                                           // already saved.
                                           await _medicalSummaryClientServices.SaveMedicalSummaryDto(medicalSummaryDto);
                                       }
                                   }

                                   mainWindowViewModel.WaitIndicator(false, "数据加载中");
                               }
                           }));
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public RelayCommand SaveCmd
        {
            get
            {
                // Cached like the other commands. Before saving, a final amount that differs from
                // the discounted amount must come with a reason; when the two match, the reason is
                // overwritten with "无".
                return _saveCmd ??
                       (_saveCmd = new RelayCommand(
                           async () =>
                           {
                               // This is an ordinal comparison of the two texts, so "850" and
                               // "850.00" count as different. FinalMoney's setter derives
                               // DiscountMoney from a ratio rounded to two places. A total of 1000
                               // with a final amount of 853 therefore gives ratio 0.85 and
                               // DiscountMoney "850.00", which requires a reason.
                               if (FinalMoney != DiscountMoney)
                               {
                                   if ( string.IsNullOrEmpty(Reason))
                                   {
                                       MessageBox.Show("最终价格和折扣价格不一致,请输入修改金额的理由");
                                       return;
                                   }
                               }
                               else
                               {
                                   Reason = "无";
                               }

                               // Each save builds a new statement whose SettlementNo is the
                               // SnowflakeId from PubId and whose date is the current time.
                               // Amounts are parsed from the bound text and PreferentialAmount is
                               // always 0. The logged-in user is recorded as both clearing person
                               // and bookkeeper.
                               UnitStatementDTO unitStatementDto = new UnitStatementDTO
                               {
                                   SettlementNo = PubId.SnowflakeId.ToString(),
                                   SettlementDate = DateTime.Now,
                                   UnitNumber = Unit,
                                   BookkeepingAmount = AllMoney.ToDecimal(),
                                   Discount = Discount.ToDecimal(),
                                   PreferentialAmount = 0,
                                   AmountActuallyReceived = FinalMoney.ToDecimal(),
                                   UnitRecordNo = Batch,
                                   Remarks = Reason,
                                   ClearingPerson = LoginUserInstanceModel.UserId,
                                   UnitBookkeeper = LoginUserInstanceModel.UserName
                               };

                               // The success message follows the awaited save, so it appears only
                               // if SaveUnitStatement completes without throwing.
                               await _unitStatementClientServices.SaveUnitStatement(unitStatementDto);
                               MessageBox.Show("保存成功");
                           }));
            }
        }

        /// <summary>
        /// 打印单位收费清单
        /// </summary>
        public RelayCommand PrintHealthCertificateCmd
        {
            get
            {
                // The Lazy is read immediately, so each read of this property builds a new
                // RelayCommand instead of reusing one.
                return new Lazy<RelayCommand>(() => new RelayCommand(PrintHealthCertificate)).Value;
            }
        }
        /// <summary>
        /// 打印单位收费清单
        /// </summary>
        private async void PrintHealthCertificate()
        {
            // Every print sets RMIManager.ProxyMode, creates a new ReportManager and calls
            // DownloadAllReport before the report is built. The output then goes to the printer
            // named in the report definition.
            RMIManager.ProxyMode = "DllMode";
            var reportManager = new ReportManager();
            reportManager.DownloadAllReport();
            reportManager.DeployMode = EnumReportDeployMode.用报表定义的打印机打印;
            // Parameters are taken from the current bound values, so the printout shows whatever
            // unit, batch and money figures are on screen, whether or not they were saved.
            List<ReportSqlParameter> report = new List<ReportSqlParameter>();
            report.Add(new ReportSqlParameter { Name = "dwmc", Value = UnitName });
            report.Add(new ReportSqlParameter { Name = "dyrq", Value = DateTime.Now.ToString("yyyy/MM/dd") });
            report.Add(new ReportSqlParameter { Name = "pc", Value = Batch, ReplaceString = true });
            // Money values are parsed to decimal and written back with the invariant culture, so
            // the decimal separator is always a dot whatever the machine's regional settings.
            report.Add(new ReportSqlParameter { Name = "zjg", Value = AllMoney.ToDecimal().ToString(System.Globalization.CultureInfo.InvariantCulture), ReplaceString = true});
            report.Add(new ReportSqlParameter { Name = "zhekou", Value = Discount.ToDecimal().ToString(System.Globalization.CultureInfo.InvariantCulture), ReplaceString = true });
            report.Add(new ReportSqlParameter { Name = "zzjg", Value = FinalMoney.ToDecimal().ToString(System.Globalization.CultureInfo.InvariantCulture), ReplaceString = true });
            report.Add(new ReportSqlParameter { Name = "ly", Value = Reason });


            PreparedReport preparedReport = reportManager.BuildPreparedReport("单位收费清单", "", report);
            // The printer name comes from the BarCodePrinter app setting; ConfigurationManager
            // returns null when that key is absent.
            var BarCodePrinter = ConfigurationManager.AppSettings["BarCodePrinter"];
            preparedReport.Print(BarCodePrinter);
        }


        /// <summary>
        /// 上传账单
        /// </summary>
        public RelayCommand UploadBillCmd
        {
            get
            {
                // Same pattern as PrintHealthCertificateCmd: a new command is built on every read.
                return new Lazy<RelayCommand>(() => new RelayCommand(UploadBill)).Value;
            }
        }

        /// <summary>
        /// 上传账单
        /// </summary>
        private async void UploadBill()
        {
            // Shows the indicator, then builds and sends the charge payload on a thread-pool
            // thread. Both the success path and the failure path hide the indicator.
            var mainWindowViewModel = ViewModelLocator.MainWindowViewModel;
            mainWindowViewModel.WaitIndicator(true, "数据加载中");
            await Task.Run(async () =>
            {
                try
                {

                    SendPiesChargeInfoModel sendInfoDto = new SendPiesChargeInfoModel();
                    // Upload identifier built from the current time, formatted down to the second.
                    sendInfoDto.chargeUniq = DateTime.Now.ToString("yyyyMMddhhmmss");
                    // The totals are sent as the bound strings, without reformatting.
                    sendInfoDto.totalPrice = AllMoney;
                    sendInfoDto.discount = Discount;
                    sendInfoDto.discountPrice = DiscountMoney;
                    sendInfoDto.lastPrice = FinalMoney;
                    sendInfoDto.groupValid = "0";
                    sendInfoDto.chargeItems = new ChargeItems();
                    sendInfoDto.chargeItems.chargeItem = new List<ChargeItem>();
                    // Each summary row becomes one charge item. If no search has filled the
                    // summary rows, the loop throws and the catch below reports the failure.
                    foreach (var physicalExaminationInquiryGather in PhysicalExaminationInquiryGathers)
                    {
                        if (physicalExaminationInquiryGather.ItemName != "体检费")
                        {
                            var chargeItemDto = new ChargeItem();
                            chargeItemDto.itemName = physicalExaminationInquiryGather.ItemName;
                            // The HIS code is the ChargeItemCode of the first mapping whose
                            // trimmed ProjectNumber equals the trimmed item code. With no match it
                            // is null and the item is still sent.
                            chargeItemDto.itemCode = HISContrast.FirstOrDefault(q => q.ProjectNumber.Trim() == physicalExaminationInquiryGather.ItemCode.Trim())?.ChargeItemCode;
                            chargeItemDto.operateTime = physicalExaminationInquiryGather.ResultDate;
                            chargeItemDto.quantity = physicalExaminationInquiryGather.Quantity;
                            chargeItemDto.price = physicalExaminationInquiryGather.Price;
                            chargeItemDto.sumPrice = physicalExaminationInquiryGather.TotalPrice;
                            chargeItemDto.applyDoctorCode = physicalExaminationInquiryGather.DrawBillDoctorCode;
                            chargeItemDto.applyDoctorName = physicalExaminationInquiryGather.DrawBillDoctor;
                            sendInfoDto.chargeItems.chargeItem.Add(chargeItemDto);
                        }
                        else
                        {
                            var chargeItemDto = new ChargeItem();
                            chargeItemDto.itemName = physicalExaminationInquiryGather.ItemName;
                            chargeItemDto.itemCode = HISContrast.FirstOrDefault(q => q.ProjectNumber.Trim() == physicalExaminationInquiryGather.ItemCode.Trim())?.ChargeItemCode;
                            chargeItemDto.operateTime = physicalExaminationInquiryGather.ResultDate;
                            chargeItemDto.quantity = physicalExaminationInquiryGather.Quantity;
                            chargeItemDto.price = physicalExaminationInquiryGather.Price;
                            // The row named "体检费" absorbs the whole discount: its sum is its
                            // TotalPrice minus (AllMoney − FinalMoney). For example, TotalPrice
                            // 300, AllMoney 1000 and FinalMoney 850 give 300 − 150 = 150. This
                            // makes the item sums add up to the final amount whenever the rows
                            // total AllMoney.
                            chargeItemDto.sumPrice =(physicalExaminationInquiryGather.TotalPrice.ToDecimal()-(AllMoney.ToDecimal()-FinalMoney.ToDecimal())).ToString();
                            chargeItemDto.applyDoctorCode = physicalExaminationInquiryGather.DrawBillDoctorCode;
                            chargeItemDto.applyDoctorName = physicalExaminationInquiryGather.DrawBillDoctor;
                            sendInfoDto.chargeItems.chargeItem.Add(chargeItemDto);

                        }
                    }
                    // The HIS send comes first, and the batch is flagged as uploaded only after it
                    // returns, so a failed send leaves the batch unflagged.
                    await _hISBasicDicClientServices.SendPiesChargeInfo(sendInfoDto);
                    await _unitStatementClientServices.UnitStatementUpload(Batch);

                    // Matches what SearchCmd derives from a stored flag of 1.
                    IsUpload = false;

                    // The success notice is marshalled through the dispatcher because this code
                    // runs inside Task.Run, off the UI thread.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        NotificationExtensions.SuccessNotificationWindow("提示", "上传成功");
                    }));
                    mainWindowViewModel.WaitIndicator(false, "数据加载中");
                }
                catch (Exception e)
                {
                    // Any exception from building the payload, sending it or flagging the batch
                    // ends up here, and its message is shown.
                    NotificationExtensions.FailNotificationWindow("提示", $"上传失败：{e.Message}");
                    mainWindowViewModel.WaitIndicator(false, "数据加载中");
                }
            });
        }

        #region//绑定的属性
        /// <summary>
        /// Charge rows of the searched batch, replaced on each search; they stay null until then,
        /// which ForcedEndCmd checks.
        /// </summary>
        public virtual ObservableCollection<PhysicalExaminationInquiryDTO> PhysicalExaminationInquiryDtos
        {
            get
            {
                return _physicalExaminationInquiryDtos;
            }

            set
            {
                _physicalExaminationInquiryDtos = value;
                RaisePropertyChanged("PhysicalExaminationInquiryDtos");
            }
        }

        /// <summary>
        /// Summary rows of the searched batch; UploadBill turns each one into a charge item.
        /// </summary>
        public virtual ObservableCollection<WorkloadStatisticsDTO> PhysicalExaminationInquiryGathers
        {
            get
            {
                return _physicalExaminationInquiryGathers;
            }

            set
            {
                _physicalExaminationInquiryGathers = value;
                RaisePropertyChanged("PhysicalExaminationInquiryGathers");
            }
        }

        /// <summary>
        /// 查询单位信息
        /// </summary>
        /// <param name="uintNumber"></param>
        private async void SelectUnit(string uintNumber)
        {
            // Runs from the Unit setter without being awaited. The name lookup dereferences the
            // first matching unit, so an unknown number throws. The empty catch then ends the
            // method, leaving the batch list, batch and department list from the previous unit.
            try
            {
                //名称
                UnitName = UnitCodeList.FirstOrDefault(q => q.UnitNumber == uintNumber).UnitName;

                //判断是单位还是个检
                if (uintNumber != "99999" && uintNumber!= null)
                {
                    // For any other unit, this loads its batch records first. It then sets Batch
                    // to the UnitRecordNo of the record that GetUnitRecordCode returns, or null
                    // when that call returns none. Finally it loads the unit's department codes.
                    List<UnitRecordDTO> unitRecordDtos = await _unitRecordClientServices.GetUnitRecordCodes(uintNumber);
                    BatchList = new ObservableCollection<UnitRecordDTO>(unitRecordDtos);

                    //获取最高的批次
                    var getUnitRecordCodeDto = await _unitRecordClientServices.GetUnitRecordCode(uintNumber);
                    Batch = getUnitRecordCodeDto?.UnitRecordNo.ToString();

                    UnitDeptCodeList =await _unitDeptCodeClientServices.GetUnitDeptCode(uintNumber);
                }
                else
                {
                    // Unit "99999" or a null number gets empty lists and an empty Batch.
                    BatchList =new ObservableCollection<UnitRecordDTO>();
                    Batch = "";
                    UnitDeptCodeList = new List<UnitDeptCodeDTO>();
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Replaced by Init once the mapping loads; UploadBill reads it from a background thread.
        /// </summary>
        public virtual List<HISContrastDTO> HISContrast
        {
            get { return _hISContrast; }
            set
            {
                _hISContrast = value;
                this.RaisePropertyChanged("HISContrast");
            }
        }

        /// <summary>
        /// Loaded once by Init.
        /// </summary>
        public List<DepartmentCodeDTO> DepartmentCodeList
        {
            get { return _departmentCodeList; }
            set
            {
                _departmentCodeList = value;
                this.RaisePropertyChanged("DepartmentCodeList");
            }
        }

        public DateTime StartDateTime
        {
            get { return _startDateTime; }
            set
            {
                _startDateTime = value;
                this.RaisePropertyChanged("StartDateTime");
            }
        }
        public DateTime EndDateTime
        {
            get { return _endDateTime; }
            set
            {
                _endDateTime = value;
                this.RaisePropertyChanged("EndDateTime");
            }
        }

        /// <summary>
        /// Loaded by Init; SelectUnit looks up UnitName here, so a unit chosen before this load
        /// completes finds no match.
        /// </summary>
        public List<UnitCodeDTO> UnitCodeList
        {
            get { return _unitCodeList; }
               set
            {
                _unitCodeList = value;
                this.RaisePropertyChanged("UnitCodeList");
            }
        }

        /// <summary>
        /// Total before discount. The Discount and FinalMoney setters read it, but changing it does
        /// not recompute them.
        /// </summary>
        public string AllMoney
        {
            get { return _allMoney; }
            set
            {
                _allMoney = value;
                this.RaisePropertyChanged("AllMoney");
            }
        }

        /// <summary>
        /// With IsDiscount on, a new ratio sets DiscountMoney and FinalMoney to AllMoney × ratio,
        /// formatted to two decimals; for example, 1000 × 0.9 gives "900.00" for both. Writing
        /// FinalMoney re-enters this setter with the flag off, so that inner call only stores the
        /// recomputed ratio, here "0.90". The flag is switched on again before the outer change
        /// notification.
        /// </summary>
        public string Discount
        {
            get { return _discount; }
            set
            {
                _discount = value;
                if (IsDiscount)
                {
                    DiscountMoney = (AllMoney.ToDouble() * Discount.ToDouble()).ToString("0.00");
                    FinalMoney = (AllMoney.ToDouble() * Discount.ToDouble()).ToString("0.00");
                }
                IsDiscount = true;
                this.RaisePropertyChanged("Discount");
            }
        }

        /// <summary>
        /// Total × ratio, as recomputed by the Discount and FinalMoney setters; SaveCmd compares it
        /// with FinalMoney.
        /// </summary>
        public string DiscountMoney
        {
            get { return _discountMoney; }
            set
            {
                _discountMoney = value;
                this.RaisePropertyChanged("DiscountMoney");
            }
        }

        /// <summary>
        /// Writing the final amount back-computes the ratio as FinalMoney / AllMoney rounded to two
        /// places, then DiscountMoney from that rounded ratio; 853 out of 1000 gives "0.85" and
        /// "850.00". IsDiscount is cleared first so that the Discount setter does not overwrite
        /// FinalMoney again.
        /// </summary>
        public string FinalMoney
        {
            get { return _finalMoney; }
            set
            {
                _finalMoney = value;
                this.RaisePropertyChanged("FinalMoney");
                IsDiscount = false;
                Discount = (FinalMoney.ToDouble() / AllMoney.ToDouble()).ToString("0.00");
                DiscountMoney = (AllMoney.ToDouble() * Discount.ToDouble()).ToString("0.00");
            }
        }

        /// <summary>
        /// Filled from the statement's Remarks by SearchCmd, required by SaveCmd when FinalMoney
        /// and DiscountMoney differ, and printed as the ly parameter.
        /// </summary>
        public string Reason
        {
            get { return _reason; }
            set
            {
                _reason = value;
                this.RaisePropertyChanged("Reason");
            }
        }

        /// <summary>
        /// Setting a unit starts SelectUnit before notifying the view. Because that call is not
        /// awaited, BatchList, Batch and UnitDeptCodeList update only after its service calls
        /// return.
        /// </summary>
        public string Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                SelectUnit(value);
                this.RaisePropertyChanged("Unit");
            }
        }

        public string UnitName
        {
            get { return _unitName; }
            set
            {
                _unitName = value;
                this.RaisePropertyChanged("UnitName");
            }
        }

        /// <summary>
        /// Batch number that every command passes to the services; SelectUnit sets it to the batch
        /// returned for the chosen unit.
        /// </summary>
        public string Batch
        {
            get { return _batch; }
            set
            {
                _batch = value;
                this.RaisePropertyChanged("Batch");
                }
        }

        public ObservableCollection<UnitRecordDTO> BatchList
        {
            get { return _batchList; }
            set
            {
                _batchList = value;
                this.RaisePropertyChanged("BatchList");
            }
        }

        /// <summary>
        /// Department codes of the chosen unit, replaced on each call to SelectUnit.
        /// </summary>
        public virtual List<UnitDeptCodeDTO> UnitDeptCodeList
        {
            get { return _unitDeptCodeDTOList; }
            set
            {
                _unitDeptCodeDTOList = value;
                RaisePropertyChanged("UnitDeptCodeList");
            }
        }

        /// <summary>
        /// Inverse of the stored upload flag as set by SearchCmd; UploadBill sets it to false after
        /// a successful upload.
        /// </summary>
        public bool IsUpload
        {
            get
            {
                return _isUpload;
            }
            set
            {
                _isUpload = value;
                RaisePropertyChanged("IsUpload");
            }
        }

        #endregion
    }
}
