/*
 * Backs a follow-up statistics screen: on construction it fills dropdown sources for units,
 * follow-up states, register types, exam types and sexes from client services and a code
 * dictionary. GetFollowUpStatistics asks the statistics service for rows in the date range held by
 * RegisterInfoSearchDto. It then narrows them in memory by name, unit, follow-up state, sex,
 * register type and exam type, and sorts them by register date. DetailedCmd loads the follow-up
 * records of a chosen row. The fill-in and update commands open a FillInRecordsView dialog and
 * reload those records once it closes, and DelRecordsCmd deletes the record picked through
 * SelectCommand. FollowUpStatisticsDto and FollowUpRecordDto carry the current row and record from
 * one command to the next, and CompleteCmd marks a register as followed up and re-runs the query.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.FollowUp;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View.Statistics;

namespace VELRINIX.PEIS.PEClient.ViewModel.Statistics
{
    /// <summary>
    /// Every bindable property below raises a change notification under its own name in its setter,
    /// so the view rebinds whenever a whole collection is replaced; most code here replaces
    /// collections rather than changing them in place.
    /// </summary>
    public class FollowUpStatisticsViewModel : BaseViewModel
    {
        private FollowUpStatisticsClientServices _followUpStatisticsClientServices;
        private PatientRegisterClientServices _patientRegisterClientServices;
        private UnitClientServices _unitClientServices;
        private FollowUpRecordClientServices _followUpRecordClientServices;
        private PECodeDictClientServices _codeDictClientServices;

        /// <summary>
        /// The last two services default to null, yet Init uses the code dictionary service and
        /// GetFollowUpRecord uses the follow-up record service. Init is async void and is not
        /// awaited, so the constructor returns before the dropdown lists are filled.
        /// </summary>
        public FollowUpStatisticsViewModel(FollowUpStatisticsClientServices followUpStatisticsClientServices, 
            PatientRegisterClientServices patientRegisterClientServices,
            UnitClientServices unitClientServices,FollowUpRecordClientServices followUpRecordClientServices=null,
            PECodeDictClientServices codeDictClientServices=null)
        {
            _followUpStatisticsClientServices = followUpStatisticsClientServices;
            _patientRegisterClientServices = patientRegisterClientServices;
            _unitClientServices = unitClientServices;
            _followUpRecordClientServices = followUpRecordClientServices;
            _codeDictClientServices = codeDictClientServices;

            Init();
        }


        /// <summary>
        /// Order matters here: CodeDictList must be loaded before any GetPECodeDictDtoByPidPinyin
        /// call, because that lookup reads it.
        /// </summary>
        private async void Init()
        {
            #region 各种下拉列表
            // The leading entry has a single space as its UnitNumber. GetFollowUpStatistics trims
            // Unit and skips the unit filter when nothing is left, so picking this entry means no
            // unit filter.
            UnitCodeList.Add(new UnitCodeDTO() { UnitNumber = " ", UnitName = "全部" });
            // Units numbered "99999" are left out of the dropdown; the same number is matched by
            // the PEType and personal/group filters.
            var unitCodeList = (await _unitClientServices.GetAllUnitCodes()).Where(q => q.UnitNumber != "99999");
            foreach (var unitCode in unitCodeList)
            {
                UnitCodeList.Add(unitCode);
            }

            // The default search range is today, from 00:00:00 to 23:59:59, built by formatting
            // now and parsing the text back with ToDateTime. The nested DTOs are created empty so
            // GetFollowUpStatistics can read MedicalArchiveDto.Name without a null check.
            RegisterInfoSearchDto = new RegisterInfoDTO()
            {
                StartDateTime = DateTime.Now.ToString("yyyy-MM-dd 00:00:00").ToDateTime(),
                EndDateTime = DateTime.Now.ToString("yyyy-MM-dd 23:59:59").ToDateTime(),
                MedicalArchiveDto = new MedicalArchiveDTO(),
                MedicalRegisterDto = new MedicalRegisterDTO(),
            };

            //随访状态--下拉列表
            var followUpStateLists = new ObservableCollection<string>();
            // GetFollowUpStatistics switches on the exact strings "已随访" and "未随访", so "全部" or any
            // other value applies no follow-up state filter.
            followUpStateLists.Add("全部");
            followUpStateLists.Add("已随访");
            followUpStateLists.Add("未随访");
            FollowUpStateList = followUpStateLists;


            // Must come before the dictionary lookups below, which all search this list.
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
            //登记类型
            var registerType2Dto = new ObservableCollection<PECodeDictDTO>();
            // The "全部" placeholder goes first; its DictName matches the string that
            // GetFollowUpStatistics treats as no register type filter.
            registerType2Dto.Add(new PECodeDictDTO() { DictName = "全部" });
            // RegisterType2Dtos briefly holds only the sorted "DJLX" children; the loop below
            // copies them after the placeholder, and the combined list then replaces it.
            RegisterType2Dtos = new ObservableCollection<PECodeDictDTO>((GetPECodeDictDtoByPidPinyin("DJLX")).OrderBy(q => q.Sort));

            //体检类型
            PETypeList = new ObservableCollection<PECodeDictDTO>((GetPECodeDictDtoByPidPinyin("TJLX")).OrderBy(q => q.Sort));
            foreach (var item in RegisterType2Dtos) registerType2Dto.Add(item);
            RegisterType2Dtos = registerType2Dto;

            //性别
            SexList = new ObservableCollection<PECodeDictDTO>((GetPECodeDictDtoByPidPinyin("XB")).OrderBy(q => q.Sort));
            #endregion
        }

        /// <summary>
        /// 从缓存中获取pid(上级pinyin)的数字字典
        /// </summary>
        /// <param name="pinyin"></param>
        /// <returns></returns>
        public List<PECodeDictDTO > GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            // Two-step lookup: find the root entry (ParentId 0) whose PinyinCode equals the
            // argument, then return every entry whose ParentId is that root's Id. For example, a
            // root "XB" with Id 5 yields all entries with ParentId 5. The result is unsorted, so
            // callers order it by Sort. Any exception, such as CodeDictList being null, returns an
            // empty list instead.
            try
            {
                // If several root entries share the same pinyin code, the first one in list order
                // wins.
                var codeDict = CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0);
                if (codeDict == null)
                {
                    // An unknown code gives an empty list, never null, so callers can wrap the
                    // result in a collection directly.
                    return new List<PECodeDictDTO>();
                }

                return CodeDictList.Where(q => q.ParentId == codeDict.Id).ToList();
            }
            catch (Exception)
            {
                return new List<PECodeDictDTO>();
            }
        }



        #region 命令
        private DelegateCommand _searchCmd;

        public DelegateCommand SearchCmd
        {
            get
            {
                // This getter builds a new command on each read and stores it in the field, unlike
                // the filter commands further down, which create theirs once and reuse it.
                return _searchCmd = new DelegateCommand(async () =>
              {
                  await GetFollowUpStatistics();
              });
            }
        }


        private DelegateCommand<FollowUpRecordDTO> _selectCommand;

        public DelegateCommand<FollowUpRecordDTO> SelectCommand
        {
            get
            {
                // The clicked record becomes the current selection, which UpdateRecordsCmd passes
                // to the edit dialog and DelRecordsCmd deletes.
                return _selectCommand = new DelegateCommand<FollowUpRecordDTO>(async (followUpRecordDto) =>
                {
                    FollowUpRecordDto = followUpRecordDto;
                });
            }
        }

        private DelegateCommand<FollowUpStatisticsDTO> _completeCmd;

        public DelegateCommand<FollowUpStatisticsDTO> CompleteCmd
        {
            get
            {
                return _completeCmd = new DelegateCommand<FollowUpStatisticsDTO>(async (followUpStatisticsDto) =>
                {
                    if (followUpStatisticsDto == null)
                        return;
                    // Loads the full register by PE code and sets FollowUpState to 1, the value
                    // the "已随访" filter matches. It saves the register, shows the service's
                    // Message, and re-runs the query so the row's state shows the change.
                    var medicalRegister = await _patientRegisterClientServices.GetMedicalRegisterByIdPECode(followUpStatisticsDto.PECode);
                    medicalRegister.FollowUpState = 1;

                    JsonDataResult jsonDataResult = await _patientRegisterClientServices.UpdatePatientRegister(medicalRegister);

                    NotificationExtensions.SuccessNotificationWindow("提示", jsonDataResult.Message);
                    await GetFollowUpStatistics();
                });
            }
        }

        private DelegateCommand<FollowUpStatisticsDTO> _detailedCmd;

        public DelegateCommand<FollowUpStatisticsDTO> DetailedCmd
        {
            get
            {
                return _detailedCmd = new DelegateCommand<FollowUpStatisticsDTO>(async (followUpStatisticsDto) =>
                {
                    if (followUpStatisticsDto == null)
                        return;

                    // The selection is reset to an empty record before loading, so a record picked
                    // under an earlier row is not left behind for update or delete.
                    FollowUpRecordDto = new FollowUpRecordDTO();

                    FollowUpStatisticsDto = followUpStatisticsDto;
                    GeneralInspectionContent = followUpStatisticsDto.GeneralInspectionContent;
                    // GetFollowUpRecord is async void and is not awaited, so the record list fills
                    // in after this command returns.
                    GetFollowUpRecord(followUpStatisticsDto.PECode);
                });
            }
        }


        /// <summary>
        /// Replaces FollowUpRecordDtos with a new collection built from the service result for one
        /// PE code.
        /// </summary>
        public async void GetFollowUpRecord(string peCode)
        {
            var followUpRecordDtos = await _followUpRecordClientServices.GetFollowUpRecord(peCode);
            FollowUpRecordDtos = new ObservableCollection<FollowUpRecordDTO>(followUpRecordDtos);
        }




        private DelegateCommand<FollowUpStatisticsDTO> _fillInRecordsCmd;

        /// <summary>
        /// 登记记录
        /// </summary>
        public DelegateCommand<FollowUpStatisticsDTO> FillInRecordsCmd
        {
            get
            {
                return _fillInRecordsCmd = new DelegateCommand<FollowUpStatisticsDTO>(async (followUpStatisticsDto) =>
                {
                    if (followUpStatisticsDto == null)
                        return;

                    // The dialog's view model is resolved from ViewModelLocator and set up with
                    // the PE code and title, and Add is called on it before the dialog opens.
                    FillInRecordsView fillInRecordsView = new FillInRecordsView();
                    FillInRecordsViewModel fillInRecordsViewModel = ViewModelLocator.Resolve<FillInRecordsViewModel>();
                    // Storing the row here lets DelRecordsCmd later use its PE code for the blank
                    // record it creates.
                    FollowUpStatisticsDto= followUpStatisticsDto;

                    fillInRecordsViewModel.PECode = followUpStatisticsDto.PECode;
                    fillInRecordsViewModel.Title = followUpStatisticsDto.Name + " 随访记录填写";
                    fillInRecordsViewModel.Add();
                    fillInRecordsView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    // ShowDialog blocks until the dialog closes, so the reload below picks up
                    // whatever the user saved.
                    fillInRecordsView.ShowDialog();
                    GetFollowUpRecord(followUpStatisticsDto.PECode);
                });
            }
        }



        private DelegateCommand<FollowUpStatisticsDTO> _updateRecordsCmd;
        /// <summary>
        /// 修改记录
        /// </summary>
        public DelegateCommand<FollowUpStatisticsDTO> UpdateRecordsCmd
        {
            get
            {
                return _updateRecordsCmd = new DelegateCommand<FollowUpStatisticsDTO>(async (followUpStatisticsDto) =>
                {
                    if (followUpStatisticsDto == null)
                        return;

                    FillInRecordsView fillInRecordsView = new FillInRecordsView();
                    FillInRecordsViewModel fillInRecordsViewModel = ViewModelLocator.Resolve<FillInRecordsViewModel>();

                    fillInRecordsViewModel.PECode = followUpStatisticsDto.PECode;
                    fillInRecordsViewModel.Title = followUpStatisticsDto.Name + " 随访记录修改";
                    // Unlike the fill-in command, this passes the current FollowUpRecordDto, which
                    // was set by SelectCommand or left blank by DetailedCmd, and does not call
                    // Add.
                    fillInRecordsViewModel.FollowUpRecordDto = FollowUpRecordDto;
                    fillInRecordsView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    fillInRecordsView.ShowDialog();
                    GetFollowUpRecord(followUpStatisticsDto.PECode);
                });
            }
        }




        private DelegateCommand _delRecordsCmd;

        /// <summary>
        /// 删除记录
        /// </summary>
        public DelegateCommand DelRecordsCmd
        {
            get
            {
                return _delRecordsCmd = new DelegateCommand(async () =>
                {
                    // Does nothing unless a record is selected and that record carries a PE code.
                    if (FollowUpRecordDto == null || FollowUpRecordDto.PECode == null)
                        return;

                    JsonDataResult jsonDataResult = await _followUpRecordClientServices.DelFollowUpRecord(FollowUpRecordDto);
                    // After deleting, the selection becomes a fresh record with the current row's
                    // PE code, the current time as both follow-up and register date, and the
                    // logged-in user name as registrant. The record list is then reloaded.
                    NotificationExtensions.SuccessNotificationWindow("提示", jsonDataResult.Message);
                    //刷新清空
                    FollowUpRecordDto = new FollowUpRecordDTO()
                    {
                        PECode = FollowUpStatisticsDto.PECode,
                        FollowUpDate = DateTime.Now,
                        RegisterDate = DateTime.Now,
                        Registrant = LoginUserInstanceModel.UserName,
                    };
                    GetFollowUpRecord(FollowUpStatisticsDto.PECode);
                });
            }
        }
        #endregion


        #region 计算
        /// <summary>
        /// The wait indicator is turned on first and always turned off in the finally block. Any
        /// exception from the query or the filters is shown in a failure notification instead of
        /// being thrown.
        /// </summary>
        private async Task GetFollowUpStatistics()
        {
            var mainWindowViewModel = ViewModelLocator.MainWindowViewModel;
            mainWindowViewModel.WaitIndicator(true, "数据加载中");
            try
            {
            await Task.Run(async () =>
            {
                // Both bounds are widened to whole days. A start at 14:30 becomes 00:00:00 on the
                // same day, and an end at 09:00 becomes 23:59:59, so the entire end day is
                // included.
                RegisterInfoSearchDto.StartDateTime = RegisterInfoSearchDto.StartDateTime.ToString("yyyy-MM-dd 00:00:00").ToDateTime();
                RegisterInfoSearchDto.EndDateTime = RegisterInfoSearchDto.EndDateTime.ToString("yyyy-MM-dd 23:59:59").ToDateTime();


                // The service gets only the search DTO. Every filter after this runs in memory,
                // and each one replaces FollowUpStatisticsDtos with a new, narrower collection.
                var followUpStatisticsDtos = await _followUpStatisticsClientServices.GetFollowUpStatistics(RegisterInfoSearchDto);
                FollowUpStatisticsDtos = new ObservableCollection<FollowUpStatisticsDTO>(followUpStatisticsDtos);
                #region  筛选

                //姓名
                if (!String.IsNullOrEmpty(RegisterInfoSearchDto.MedicalArchiveDto.Name))
                {
                    // Keeps rows whose Name contains the typed text; string.Contains is an
                    // ordinal, case-sensitive match.
                    FollowUpStatisticsDtos = new ObservableCollection<FollowUpStatisticsDTO>(FollowUpStatisticsDtos.Where(q => q.Name.Contains(RegisterInfoSearchDto.MedicalArchiveDto.Name)).ToList());
                }

                //工作单位
                if (Unit != null && !String.IsNullOrEmpty(Unit.Trim()))
                {
                    // Exact match between the chosen Unit and each row's UnitNumber; a null or
                    // blank Unit, such as the leading space entry, skips this step.
                    FollowUpStatisticsDtos = new ObservableCollection<FollowUpStatisticsDTO>(FollowUpStatisticsDtos.Where(q => q.UnitNumber == Unit));
                }

                // "已随访" keeps rows with FollowUpState 1 and "未随访" keeps rows with 0; null or any
                // other text keeps all rows.
                switch (FollowUpState)
                {
                    case "已随访":
                        FollowUpStatisticsDtos = new ObservableCollection<FollowUpStatisticsDTO>(FollowUpStatisticsDtos.Where(q => q.FollowUpState == 1));
                        break;
                    case "未随访":
                        FollowUpStatisticsDtos = new ObservableCollection<FollowUpStatisticsDTO>(FollowUpStatisticsDtos.Where(q => q.FollowUpState == 0));
                        break;
                    default:
                        break;
                }

                // Skipped when Sex is null, empty or "全部"; otherwise the row's Sex string must
                // match exactly.
                if (Sex != "全部" && !string.IsNullOrEmpty(Sex))
                {
                    FollowUpStatisticsDtos = new ObservableCollection<FollowUpStatisticsDTO>((
                        FollowUpStatisticsDtos.Where(q => q.Sex == Sex)));
                }
                // Skipped for null, empty or the "全部" placeholder; otherwise each row's
                // RegisterType2 must equal the chosen value.
                if (RegisterType2Value != "全部" && !string.IsNullOrEmpty(RegisterType2Value))
                {
                    FollowUpStatisticsDtos = new ObservableCollection<FollowUpStatisticsDTO>((
                        FollowUpStatisticsDtos.Where(q => q.RegisterType2 == RegisterType2Value)));
                }

                // "0", the initial value, keeps all rows, and "1" keeps only unit "99999". Any
                // other value, null included, keeps every other row, including rows whose
                // UnitNumber is null.
                switch (PEType)
                {
                    case "0":
                        break;
                    case "1":
                        FollowUpStatisticsDtos = new ObservableCollection<FollowUpStatisticsDTO>((
                            FollowUpStatisticsDtos.Where(q => q.UnitNumber == "99999")));
                        break;
                    default:
                        FollowUpStatisticsDtos = new ObservableCollection<FollowUpStatisticsDTO>((
                            FollowUpStatisticsDtos.Where(q => q.UnitNumber != "99999")));
                        break;
                }

                // The last step sorts ascending by RegisterDate, so the grid order does not depend
                // on the service's order.
                FollowUpStatisticsDtos = new ObservableCollection<FollowUpStatisticsDTO>(FollowUpStatisticsDtos.OrderBy(q => q.RegisterDate));
                #endregion
            });
            }
            catch (Exception ex)
            {
                NotificationExtensions.FailNotificationWindow("提示", "数据加载失败：" + ex.Message);
            }
            finally
            {
            mainWindowViewModel.WaitIndicator(false, "数据加载中");
            }
        }
        #endregion


        #region 筛选Command
        private DelegateCommand _filterWholeCmd;
        /// <summary>
        /// 全部
        /// </summary>
        public DelegateCommand FilterWholeCmd
        {
            get
            {
                // Created once and cached in the field, so the view always binds to the same
                // command; it simply re-runs the full query.
                return _filterWholeCmd ?? (_filterWholeCmd = new DelegateCommand(async () =>
               {
                   await GetFollowUpStatistics();
               }));
            }
        }
        private DelegateCommand _filterPersonalCmd;
        /// <summary>
        /// 筛选--个检
        /// </summary>
        public DelegateCommand FilterPersonalCmd
        {
            get
            {
                return _filterPersonalCmd ?? (_filterPersonalCmd = new DelegateCommand(async () =>
                {
                    await GetFollowUpStatistics();
                    // Narrows the already filtered result. For example, if PEType is a value other
                    // than "0" or "1", the query has already dropped every "99999" row, so this
                    // leaves an empty list.
                    FollowUpStatisticsDtos = new ObservableCollection<FollowUpStatisticsDTO>(FollowUpStatisticsDtos.Where(q => q.UnitNumber == "99999"));
                }));
            }
        }

        private DelegateCommand _filterGroupCmd;
        /// <summary>
        /// 筛选--团检
        /// </summary>
        public DelegateCommand FilterGroupCmd
        {
            get
            {
                return _filterGroupCmd ?? (_filterGroupCmd = new DelegateCommand(async () =>
                {
                    await GetFollowUpStatistics();
                    // Unlike the PEType default branch, this also drops rows with a null
                    // UnitNumber.
                    FollowUpStatisticsDtos = new ObservableCollection<FollowUpStatisticsDTO>(FollowUpStatisticsDtos.Where(q => q.UnitNumber != "99999" && q.UnitNumber!=null));
                }));
            }
        }
        #endregion


        #region 属性
        /// <summary>
        /// The grid's row source, replaced wholesale by the query, the filter commands and the
        /// refresh after CompleteCmd.
        /// </summary>
        private ObservableCollection<FollowUpStatisticsDTO> _followUpStatisticsDtos;

        public ObservableCollection<FollowUpStatisticsDTO> FollowUpStatisticsDtos
        {
            get { return _followUpStatisticsDtos; }
            set
            {
                _followUpStatisticsDtos = value;
                RaisePropertyChanged(nameof(FollowUpStatisticsDtos));
            }
        }

        /// <summary>
        /// The row whose details and records are shown, set by DetailedCmd and FillInRecordsCmd.
        /// </summary>
        private FollowUpStatisticsDTO _followUpStatisticsDto;
        public FollowUpStatisticsDTO FollowUpStatisticsDto
        {
            get { return _followUpStatisticsDto; }
            set
            {
                _followUpStatisticsDto = value;
                RaisePropertyChanged(nameof(FollowUpStatisticsDto));
            }
        }

        /// <summary>
        /// Holds the date range and name criteria; GetFollowUpStatistics rewrites its two dates in
        /// place before each query.
        /// </summary>
        private RegisterInfoDTO _registerInfoSearchDto;

        public RegisterInfoDTO RegisterInfoSearchDto
        {
            get { return _registerInfoSearchDto; }
            set
            {
                _registerInfoSearchDto = value;
                RaisePropertyChanged(nameof(RegisterInfoSearchDto));
            }
        }

        /// <summary>
        /// Starts as an empty collection so Init can add to it without assigning it first.
        /// </summary>
        private ObservableCollection<UnitCodeDTO> _unitCodeList = new ObservableCollection<UnitCodeDTO>();
        /// <summary>
        /// 单位下拉列表
        /// </summary>
        public ObservableCollection<UnitCodeDTO> UnitCodeList
        {
            get { return _unitCodeList; }
            set
            {
                _unitCodeList = value;
                RaisePropertyChanged(nameof(UnitCodeList));
            }
        }

        /// <summary>
        /// Compared against each row's UnitNumber, so it holds a unit number rather than a unit
        /// name.
        /// </summary>
        private string _unit;

        public string Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                RaisePropertyChanged(nameof(Unit));
            }
        }

        /// <summary>
        /// Starts empty so the record grid has a source before any row is chosen.
        /// </summary>
        private ObservableCollection<FollowUpRecordDTO> _followUpRecordDtos = new ObservableCollection<FollowUpRecordDTO>();

        public ObservableCollection<FollowUpRecordDTO> FollowUpRecordDtos
        {
            get { return _followUpRecordDtos; }
            set
            {
                _followUpRecordDtos = value;
                RaisePropertyChanged(nameof(FollowUpRecordDtos));
            }
        }

        /// <summary>
        /// Copied from the chosen row by DetailedCmd for display.
        /// </summary>
        private string _generalInspectionContent;


        public string GeneralInspectionContent
        {
            get { return _generalInspectionContent; }
            set
            {
                _generalInspectionContent = value;
                RaisePropertyChanged(nameof(GeneralInspectionContent));
            }
        }

        /// <summary>
        /// The current record, shared by SelectCommand, UpdateRecordsCmd and DelRecordsCmd.
        /// </summary>
        private FollowUpRecordDTO _followUpRecordDto;

        public FollowUpRecordDTO FollowUpRecordDto
        {
            get { return _followUpRecordDto; }
            set
            {
                _followUpRecordDto = value;
                RaisePropertyChanged(nameof(FollowUpRecordDto));
            }
        }

        private ObservableCollection<string> _followUpStateList;

        /// <summary>
        /// 随访状态--下拉列表
        /// </summary>
        public ObservableCollection<string> FollowUpStateList
        {
            get { return _followUpStateList; }
            set
            {
                _followUpStateList = value;
                RaisePropertyChanged(nameof(FollowUpStateList));
            }
        }

        /// <summary>
        /// Matched as text against the "已随访" and "未随访" options built in Init.
        /// </summary>
        private string _followUpState;

        /// <summary>
        /// 随访状态
        /// </summary>
        public string FollowUpState
        {
            get { return _followUpState; }
            set
            {
                _followUpState = value;
                RaisePropertyChanged(nameof(FollowUpState));
            }
        }
        /// <summary>
        /// After Init, the first item is the "全部" placeholder, followed by the sorted "DJLX"
        /// entries.
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _registerType2Dtos = new ObservableCollection<PECodeDictDTO>();

        public ObservableCollection<PECodeDictDTO> RegisterType2Dtos
        {
            get { return _registerType2Dtos; }
            set
            {
                _registerType2Dtos = value;
                RaisePropertyChanged(nameof(RegisterType2Dtos));
            }
        }
        private ObservableCollection<PECodeDictDTO> _sexList = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// 性别
        /// </summary>
        public ObservableCollection<PECodeDictDTO> SexList
        {
            get { return _sexList; }
            set
            {
                _sexList = value;
                RaisePropertyChanged(nameof(SexList));
            }
        }

        /// <summary>
        /// Compared as a string with each row's Sex; "全部", null or empty means no sex filter.
        /// </summary>
        private string _sex;
        //性别
        public string Sex
        {
            get { return _sex; }
            set
            {
                _sex = value;
                RaisePropertyChanged(nameof(Sex));
            }
        }


        /// <summary>
        /// Compared as a string with each row's RegisterType2; "全部", null or empty means no
        /// register type filter.
        /// </summary>
        private string _registerType2Value;
        //登记类型
        public string RegisterType2Value
        {
            get { return _registerType2Value; }
            set
            {
                _registerType2Value = value;
                RaisePropertyChanged(nameof(RegisterType2Value));
            }
        }


        /// <summary>
        /// Reloaded from the service in Init. The dictionary lookups read it as a flat list of root
        /// and child entries linked by ParentId.
        /// </summary>
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();

        /// <summary>
        /// 数字字典查询用
        /// </summary>
        public virtual List<PECodeDictDTO> CodeDictList
        {
            get { return _codeDictList; }
            set
            {
                _codeDictList = value;
                RaisePropertyChanged(nameof(CodeDictList));
            }
        }

        private ObservableCollection<PECodeDictDTO> _peTypeList = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// 体检类型
        /// </summary>
        public ObservableCollection<PECodeDictDTO> PETypeList
        {
            get { return _peTypeList; }
            set
            {
                _peTypeList = value;
                RaisePropertyChanged(nameof(PETypeList));
            }
        }
        /// <summary>
        /// Starts at "0", which the query treats as no exam type filter, until the view sets
        /// another value.
        /// </summary>
        private string _peType = "0";

        /// <summary>
        /// 体检类型
        /// </summary>
        public string PEType
        {
            get { return _peType; }
            set
            {
                _peType = value;
                RaisePropertyChanged(nameof(PEType));
            }
        }
        #endregion
    }
}
