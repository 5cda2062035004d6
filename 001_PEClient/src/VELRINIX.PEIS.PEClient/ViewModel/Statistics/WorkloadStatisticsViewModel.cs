/*
 * Backs a workload statistics screen: filter lists are loaded once on construction, and a search
 * turns the filters into three statistics queries plus local filtering, then publishes the rows
 * and totals. Init runs without being awaited. It loads the HIS contrast mappings first, then the
 * code dictionary, which the second register-type list is built from, and then departments,
 * register types and unit codes. A search can start from SearchCmd or from Enter through
 * EnterSelectCommand, and runs on a background task. UploadBill reads the rows and AllMoney left
 * by the last search and maps them to HIS charge codes through HISContrast.
 */
using DevExpress.Mvvm;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.ClientInfrastructure.Model.HIS;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.PhysicalExaminationInquiry;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.WebFramework.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace VELRINIX.PEIS.PEClient.ViewModel.Statistics
{
    /// <summary>
    /// 工作量统计VM
    /// </summary>
    public class WorkloadStatisticsViewModel : BaseViewModel
    {
        /// <summary>
        /// Name/value pair shown in the first register-type list; Value is the enum value string,
        /// or a single space for the "全部" entry.
        /// </summary>
        public class RegisterType
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }
        WorkloadStatisticsClientServices _workloadStatisticsClientServices;

        private UnitClientServices _unitClientServices;
        private DepartmentCodeClientServices _departmentCodeClientServices;
        private HISBasicDicClientServices _hISBasicDicClientServices;
        private HISContrastClientServices _hISContrastClientServices;
        private PECodeDictClientServices _codeDictClientServices;

        public WorkloadStatisticsViewModel(WorkloadStatisticsClientServices workloadStatisticsClientServices,
            UnitClientServices unitClientServices, DepartmentCodeClientServices departmentCodeClientServices,
            HISBasicDicClientServices hISBasicDicClientServices,
            HISContrastClientServices hISContrastClientServices,
            PECodeDictClientServices codeDictClientServices)
        {
            _workloadStatisticsClientServices = workloadStatisticsClientServices;
            _unitClientServices = unitClientServices;
            _departmentCodeClientServices = departmentCodeClientServices;
            _hISBasicDicClientServices = hISBasicDicClientServices;
            _hISContrastClientServices = hISContrastClientServices;
            _codeDictClientServices = codeDictClientServices;
            // Init is async void and not awaited, so the constructor returns before the lists are
            // filled; each list stays null or at its initial value until its step in Init
            // completes.
            Init();
        }
        private DelegateCommand _searchCmd;
        private async void Init()
        {
            // Loaded before anything else so that UploadBill can map item codes to charge codes
            // once a search has run.
            HISContrast = await _hISContrastClientServices.GetHISContrasts();
            // Must finish before the RegisterType2List step below, which reads CodeDictList
            // through GetPECodeDictDtoByPidPinyin.
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
            // The "全部" entry is added first so it stays at index 0 ahead of the enum entries
            // appended later in Init.
            RegisterTypeList = new ObservableCollection<RegisterType>();
            RegisterTypeList.Add(new RegisterType
            {
                Name = "全部",
                Value = " ",
            });
            // Takes the direct children of the top-level dictionary entry with pinyin code "DJLX",
            // ordered by Sort; an empty list comes back if that entry is missing.
            RegisterType2List = new ObservableCollection<PECodeDictDTO>(GetPECodeDictDtoByPidPinyin("DJLX").OrderBy(q => q.Sort));
            // Inserted at index 0 after sorting so the "全部" entry always leads the list; its
            // DictCode is a single space.
            RegisterType2List.Insert(0, new PECodeDictDTO() { DictName = "全部", DictCode = " " });
            StartTime = DateTime.Now;
            EndTime = DateTime.Now;
            // Same pattern as the register lists: a "全部" entry with a single-space code, followed
            // by every department the service returns.
            ImplementDepts = new ObservableCollection<DepartmentCodeDTO>();
            ImplementDepts.Add(new DepartmentCodeDTO() { DeptName = "全部", DeptCode = " " });
            var result1 = (await _departmentCodeClientServices.GetAllDepartmentCode());
            foreach (var item in result1)
            {
                ImplementDepts.Add(item);
            }
            // Distinct drops repeated values when several enum members share one underlying value,
            // so each value appears once in the list.
            var RegisterTypeEnumEnums = Enum.GetValues<RegisterTypeEnum>().Distinct();
            foreach (RegisterTypeEnum item in RegisterTypeEnumEnums)
            {
                // Each enum value becomes one list entry whose display text and value come from
                // the EnumToString and EnumValueToString extensions.
                var type = new RegisterType()
                {
                    Name = ((Enum)item).EnumToString(),
                    Value = ((Enum)item).EnumValueToString(),
                };
                RegisterTypeList.Add(type);
            }
            // Unit codes are loaded last; nothing else in Init depends on them.
            var data = (await _unitClientServices.GetAllUnitCodes());
            UnitCodeList = data;
        }

        public DelegateCommand SearchCmd
        {
            get
            {
                // Each read of SearchCmd builds a new command that awaits the same search method
                // EnterSelectCommand uses.
                return _searchCmd = new DelegateCommand(async () =>
                {
                    await this.GetAllWorkloadStatisticsDtos();
                });
            }
        }
        /// <summary>
        /// Finds the top-level entry (ParentId 0) whose PinyinCode matches, then returns every
        /// entry whose ParentId equals that entry's Id. For example, if "DJLX" has Id 7, it returns
        /// all entries with ParentId 7. It returns an empty list when there is no such parent or
        /// when the lookup throws.
        /// </summary>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            try
            {
                PECodeDictDTO codeDict = CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0);
                if (codeDict is null)
                {
                    return new List<PECodeDictDTO>();
                }
                return CodeDictList.Where(q => q.ParentId == codeDict.Id).ToList();
            }
            catch (Exception)
            {
                return new List<PECodeDictDTO>();
            }
        }
        public RelayCommand UploadBillCmd
        {
            get
            {
                // The Lazy is created and read on every get, so each access yields a new
                // RelayCommand bound to UploadBill.
                return new Lazy<RelayCommand>(() => new RelayCommand(() => UploadBill())).Value;
            }
        }

        /// <summary>
        /// Sends the current workload rows as one charge message. Rows whose item codes map to the
        /// same HIS charge code are merged into one charge item. Any exception, including the one
        /// thrown when no search has run yet and WorkloadStatisticsDtos is null, ends in the
        /// failure notice.
        /// </summary>
        private async void UploadBill()
        {
            try
            {
                SendPiesChargeInfoModel postInfo = new SendPiesChargeInfoModel();
                postInfo.chargeUniq = DateTime.Now.ToString("yyyyMMddhhmmss");
                // Total, discounted and final price all take AllMoney from the last search, so
                // they match the sum of TotalPrice over the displayed rows.
                postInfo.totalPrice = this.AllMoney;
                postInfo.discount = "1.00";
                postInfo.discountPrice = this.AllMoney;
                postInfo.lastPrice = this.AllMoney;
                postInfo.groupValid = "1";
                postInfo.chargeItems = new ChargeItems();
                postInfo.chargeItems.chargeItem = new List<ChargeItem>();
                foreach (var workloadStatisticsDto in WorkloadStatisticsDtos)
                {
                    // Looks up the charge code by comparing trimmed ProjectNumber with the row's
                    // trimmed ItemCode, then checks whether a charge item with that code is
                    // already in the message. A row with no mapping yields a null code, so it
                    // matches an earlier item whose code is also null.
                    var item = postInfo.chargeItems.chargeItem.FirstOrDefault(q => q.itemCode == HISContrast.FirstOrDefault(a => a.ProjectNumber.Trim() == workloadStatisticsDto.ItemCode.Trim())?.ChargeItemCode);
                    if (item is null)
                    {
                        // The first row for a charge code supplies the name, time, unit price and
                        // doctor; later rows with the same code only add to its quantity and
                        // sumPrice.
                        ChargeItem chargeItem = new ChargeItem();

                        chargeItem.itemName = workloadStatisticsDto.ItemName;
                        chargeItem.itemCode = HISContrast.FirstOrDefault(q => q.ProjectNumber.Trim() == workloadStatisticsDto.ItemCode.Trim())?.ChargeItemCode;
                        chargeItem.operateTime = workloadStatisticsDto.ResultDate;
                        chargeItem.quantity = workloadStatisticsDto.Quantity;
                        chargeItem.price = workloadStatisticsDto.Price;
                        chargeItem.sumPrice = workloadStatisticsDto.TotalPrice;
                        chargeItem.applyDoctorCode = workloadStatisticsDto.DrawBillDoctorCode;
                        chargeItem.applyDoctorName = workloadStatisticsDto.DrawBillDoctor;
                        postInfo.chargeItems.chargeItem.Add(chargeItem);
                    }
                    else
                    {
                        // Running totals are kept as strings. For example, quantities "2" and "3"
                        // become "5", and sums "20" and "30.5" become "50.50", because the total
                        // is reformatted to two decimals.
                        item.quantity = (item.quantity.ToInt() + workloadStatisticsDto.Quantity.ToInt()).ToString();
                        item.sumPrice = (item.sumPrice.ToDouble(0d) + workloadStatisticsDto.TotalPrice.ToDouble(0d)).ToString("0.00");
                    }
                }
                await _hISBasicDicClientServices.SendPiesChargeInfo(postInfo);
                // The notification is shown through the dispatcher so the window is created on the
                // UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    NotificationExtensions.SuccessNotificationWindow("提示", "上传成功!");
                });
            }
            catch (Exception exp)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    NotificationExtensions.FailNotificationWindow("提示", "上传失败：" + exp.Message);
                });
            }
        }
        #region 属性


        private DelegateCommand<KeyEventArgs> _enterSelectCommand;

        /// <summary>
        /// Created on first use and cached in the field, so the same command instance is returned
        /// afterwards.
        /// </summary>
        public DelegateCommand<KeyEventArgs> EnterSelectCommand =>
            _enterSelectCommand ?? (_enterSelectCommand = new DelegateCommand<KeyEventArgs>(this.ExecuteEnterPasswordCommandAsync));

        /// <summary>
        /// Runs the search only for the Enter key; every other key is ignored.
        /// </summary>
        private async void ExecuteEnterPasswordCommandAsync(KeyEventArgs parameter)
        {
            if (parameter.Key == Key.Enter)
            {
                await this.GetAllWorkloadStatisticsDtos();
            }
        }

        /// <summary>
        /// Shows the wait indicator and then runs the whole query and filter step on a background
        /// task. Any failure is reported through the dispatcher. The finally block hides the
        /// indicator whether the search succeeds or fails.
        /// </summary>
        private async Task GetAllWorkloadStatisticsDtos()
        {
            var mainWindowViewModel = ViewModelLocator.MainWindowViewModel;
            mainWindowViewModel.WaitIndicator(true, "数据加载中");
            try
            {
            await Task.Run(async () =>
            {

                // The service takes the recheck flag as a string: "1" when IsRecheck is set,
                // otherwise "0".
                string isRecheck = "0";
                if (IsRecheck)
                {
                    isRecheck = "1";
                }
                // The three calls receive identical filter arguments, so the summary, item and
                // detail results cover the same range. ItemName, BillDoctor and ImplementDept are
                // not sent; they are applied locally below.
                var dtoResult = await _workloadStatisticsClientServices.GetWorkloadStatistics(StartTime, EndTime, RegisterTypeValue, RegisterType2Value, isRecheck, PECode);
                var itemResult = await _workloadStatisticsClientServices.GetItemStatisticsDtos(StartTime, EndTime, RegisterTypeValue, RegisterType2Value, isRecheck, PECode);
                var physicalExaminationInquiryDtos = await Task.Run(async () =>
                {
                    // Detail records are ordered by DrawBillDoctor before being stored.
                    var re = new ObservableCollection<PhysicalExaminationInquiryDTO>((await _workloadStatisticsClientServices.GetWorkloadStatisticDetaileds(StartTime, EndTime, RegisterTypeValue, RegisterType2Value, isRecheck, PECode)).OrderBy(q => q.DrawBillDoctor));
                    return re;
                });
                PhysicalExaminationInquiryDtos = new ObservableCollection<PhysicalExaminationInquiryDTO>(physicalExaminationInquiryDtos);
                // Item-name filtering is a substring match applied to the workload and item
                // results only; the detail records are not narrowed by it.
                if (!string.IsNullOrEmpty(ItemName))
                {
                    dtoResult = dtoResult.Where(q => q.ItemName.Contains(ItemName)).ToList();
                    itemResult = itemResult.Where(q => q.ItemName.Contains(ItemName)).ToList();

                }
                // The doctor filter narrows only the workload rows, so the item statistics and the
                // people count ignore it.
                if (!string.IsNullOrEmpty(BillDoctor))
                {
                    dtoResult = dtoResult.Where(q => q.DrawBillDoctor.Contains(BillDoctor)).ToList();
                }
                // Skipped when no department is chosen or the choice is "全部". Otherwise, workload
                // and item rows need an exact department match. A detail record is kept only if at
                // least one of its items has that Dept, and its item list is then cut down to
                // those items. For example, with items in departments A and B and filter A, the
                // record stays with only its A items; a record with only B items is dropped.
                if (!string.IsNullOrEmpty(ImplementDept) && ImplementDept != "全部")
                {
                    dtoResult = dtoResult.Where(q => q.ExecutiveDepartment == ImplementDept).ToList();
                    itemResult = itemResult.Where(q => q.ExecutiveDepartment == ImplementDept).ToList();
                    PhysicalExaminationInquiryDtos = new ObservableCollection<PhysicalExaminationInquiryDTO>(PhysicalExaminationInquiryDtos.Where(q =>
                    q.physicalExaminationInquiryItemDto.Where(a => a.Dept == ImplementDept).ToList().Count() > 0));
                    foreach (var item in PhysicalExaminationInquiryDtos)
                    {
                        // This replaces the item list on the DTO objects themselves; the trimmed
                        // lists are what the bound collection shows.
                        item.physicalExaminationInquiryItemDto = item.physicalExaminationInquiryItemDto.Where(q => q.Dept == ImplementDept).ToList();
                    }
                }
                WorkloadStatisticsDtos = new ObservableCollection<WorkloadStatisticsDTO>(dtoResult);
                // Money is summed as double and shown with two decimals, for example "12.5" +
                // "7.25" gives "19.75"; quantities are summed as integers.
                AllMoney = WorkloadStatisticsDtos.Sum(q => q.TotalPrice.ToDouble(0d)).ToString("0.00");
                AllQuantity = WorkloadStatisticsDtos.Sum(q => q.Quantity.ToInt()).ToString();
                ItemStatisticsDtos = new ObservableCollection<ItemStatisticsDTO>(itemResult);
                // Counts detail records after the department filter only; the item-name and doctor
                // filters do not change this number.
                AllPeopleNumber = PhysicalExaminationInquiryDtos.Count().ToString();
                return "";
            });
            }
            catch (Exception exp)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    NotificationExtensions.FailNotificationWindow("提示", "数据加载失败：" + exp.Message);
                });
            }
            finally
            {
                // Uses the same message text as the call that showed the indicator.
                mainWindowViewModel.WaitIndicator(false, "数据加载中");
            }
        }

        /// <summary>
        /// dtos
        /// </summary>
        private ObservableCollection<WorkloadStatisticsDTO> _workloadStatisticsDtos;

        /// <summary>
        /// dtos
        /// </summary>
        public ObservableCollection<WorkloadStatisticsDTO> WorkloadStatisticsDtos
        {
            get { return _workloadStatisticsDtos; }
            set
            {
                _workloadStatisticsDtos = value;
                // Every setter in this region raises PropertyChanged unconditionally, even when
                // the new value equals the old one.
                this.RaisePropertyChanged("WorkloadStatisticsDtos");
            }
        }

        private string _allQuantity;

        public string AllQuantity
        {
            get { return _allQuantity; }
            set
            {
                _allQuantity = value;
                this.RaisePropertyChanged("AllQuantity");
            }
        }

        private string _allPeopleNumber;

        public string AllPeopleNumber
        {
            get { return _allPeopleNumber; }
            set
            {
                _allPeopleNumber = value;
                this.RaisePropertyChanged("AllPeopleNumber");
            }
        }

        private ObservableCollection<PhysicalExaminationInquiryDTO> _physicalExaminationInquiryDtos;

        /// <summary>
        /// Replaced, not modified in place, during each search, so bindings refresh through the
        /// property change notice.
        /// </summary>
        public virtual ObservableCollection<PhysicalExaminationInquiryDTO> PhysicalExaminationInquiryDtos
        {
            get { return _physicalExaminationInquiryDtos; }
            set
            {
                _physicalExaminationInquiryDtos = value;
                this.RaisePropertyChanged("PhysicalExaminationInquiryDtos");
            }
        }

        private ObservableCollection<ItemStatisticsDTO> _itemStatisticsDtos;

        public virtual ObservableCollection<ItemStatisticsDTO> ItemStatisticsDtos
        {
            get { return _itemStatisticsDtos; }
            set
            {
                _itemStatisticsDtos = value;
                this.RaisePropertyChanged("ItemStatisticsDtos");
            }
        }

        private string _allMoney;

        /// <summary>
        /// Formatted text with two decimals, set by each search and read by UploadBill as the price
        /// total.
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
        private string _itemName;

        /// <summary>
        /// Matched as a substring against ItemName of the workload and item rows.
        /// </summary>
        public string ItemName
        {
            get { return _itemName; }
            set
            {
                _itemName = value;
                this.RaisePropertyChanged("ItemName");
            }
        }

        private string _peCode;

        public string PECode
        {
            get { return _peCode; }
            set
            {
                _peCode = value;
                this.RaisePropertyChanged("PECode");
            }
        }
        /// <summary>
        /// Starts as an empty list so lookups return null instead of failing before Init replaces
        /// it; UploadBill searches it by ProjectNumber.
        /// </summary>
        private List<HISContrastDTO> _hISContrast = new List<HISContrastDTO>();

        public virtual List<HISContrastDTO> HISContrast
        {
            get { return _hISContrast; }
            set
            {
                _hISContrast = value;
                this.RaisePropertyChanged("HISContrast");
            }
        }
        private string _billDoctor;

        /// <summary>
        /// Matched as a substring against DrawBillDoctor of the workload rows.
        /// </summary>
        public string BillDoctor
        {
            get { return _billDoctor; }
            set
            {
                _billDoctor = value;
                this.RaisePropertyChanged("BillDoctor");
            }
        }
        private DateTime _startTime;

        /// <summary>
        /// Set to the current date and time in Init and passed unchanged to all three statistics
        /// calls together with EndTime.
        /// </summary>
        public DateTime StartTime
        {
            get { return _startTime; }
            set
            {
                _startTime = value;
                this.RaisePropertyChanged("StartTime");
            }
        }

        private DateTime _endTime;

        public DateTime EndTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                this.RaisePropertyChanged("EndTime");
            }
        }

        private string _registerTypeValue;

        /// <summary>
        /// Passed unchanged to all three statistics calls; the "全部" choice in RegisterTypeList
        /// carries a single space.
        /// </summary>
        public string RegisterTypeValue
        {
            get { return _registerTypeValue; }
            set
            {
                _registerTypeValue = value;
                this.RaisePropertyChanged("RegisterTypeValue");
            }
        }
        /// <summary>
        /// 登记类型2
        /// </summary>
        private string _registerType2Value;

        /// <summary>
        /// 登记类型2
        /// </summary>
        public string RegisterType2Value
        {
            // Passed as the fourth argument to all three statistics calls.
            get { return _registerType2Value; }
            set
            {
                _registerType2Value = value;
                this.RaisePropertyChanged("RegisterType2Value");
            }
        }
        private string _unitNumber;

        public string UnitNumber
        {
            get { return _unitNumber; }
            set
            {
                _unitNumber = value;
                this.RaisePropertyChanged("UnitNumber");
            }
        }

        private ObservableCollection<RegisterType> _registerTypeList;

        public ObservableCollection<RegisterType> RegisterTypeList
        {
            get { return _registerTypeList; }
            set
            {
                _registerTypeList = value;
                this.RaisePropertyChanged("RegisterTypeList");
            }
        }
        private ObservableCollection<PECodeDictDTO> _registerType2List;

        public ObservableCollection<PECodeDictDTO> RegisterType2List
        {
            get { return _registerType2List; }
            set
            {
                _registerType2List = value;
                this.RaisePropertyChanged("RegisterType2List");
            }
        }

        private ObservableCollection<DepartmentCodeDTO> _implementDepts;

        /// <summary>
        /// Holds the "全部" entry first, followed by the departments loaded in Init.
        /// </summary>
        public ObservableCollection<DepartmentCodeDTO> ImplementDepts
        {
            get { return _implementDepts; }
            set
            {
                _implementDepts = value;
                this.RaisePropertyChanged("ImplementDepts");
            }
        }
        private string _implementDept;

        /// <summary>
        /// Compared with "全部" and then matched exactly against ExecutiveDepartment and item Dept
        /// during a search.
        /// </summary>
        public string ImplementDept
        {
            get { return _implementDept; }
            set
            {
                _implementDept = value;
                this.RaisePropertyChanged("ImplementDept");
            }
        }
        private List<UnitCodeDTO> _unitCodeList = new List<UnitCodeDTO>();

        /// <summary>
        /// Filled at the end of Init from the unit code service.
        /// </summary>
        public virtual List<UnitCodeDTO> UnitCodeList
        {
            get { return _unitCodeList; }
            set
            {
                _unitCodeList = value;
                this.RaisePropertyChanged("UnitCodeList");
            }
        }

        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();

        /// <summary>
        /// Starts empty and is replaced in Init; GetPECodeDictDtoByPidPinyin reads parent and child
        /// entries from it.
        /// </summary>
        public virtual List<PECodeDictDTO> CodeDictList
        {
            get { return _codeDictList; }
            set
            {
                _codeDictList = value;
                this.RaisePropertyChanged("CodeDictList");
            }
        }

        private bool _isRecheck;

        /// <summary>
        /// Sent to the statistics service as "1" or "0".
        /// </summary>
        public bool IsRecheck
        {
            get { return _isRecheck; }
            set
            {
                _isRecheck = value;
                this.RaisePropertyChanged("IsRecheck");
            }
        }
        #endregion
    }
}
