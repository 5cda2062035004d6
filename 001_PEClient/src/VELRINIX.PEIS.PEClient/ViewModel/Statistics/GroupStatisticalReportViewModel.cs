/*
 * Drives a statistics screen that reports disease situations for one unit's examination batch.
 * Unit codes load at construction. Choosing a unit (GetUnitRecordNoCmd, then SelectUnit) fetches
 * that unit's batches into BatchListKeep and fills in any missing end times. SearchCmd then copies
 * the batches inside the StartDateTime–EndDateTime window into BatchList, and choosing a batch
 * sets the date range on RegisterInfoSearchDto and loads results through
 * GetRegisterInfoSearchList. The pie-series commands rebuild DetailedDiseaseSituationList from the
 * checked series, and the row commands open report and general-inspection dialogs for a selected
 * PECode.
 */
using AutoMapper.Execution;
using DevExpress.Mvvm;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.View.PEAdministration;
using VELRINIX.PEIS.PEClient.View.Statistics;
using VELRINIX.PEIS.PEClient.ViewModel.Report;
using VELRINIX.Infrastructure.Common;
using VELRINIX.Infrastructure.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.ViewModel.Statistics;
using AutoMapper;
using VELRINIX.Infrastructure.Common.AutoMapper;

namespace VELRINIX.PEIS.PEClient.ViewModel.Statistics
{
    /// <summary>
    /// 集团统计管理器视图模型
    /// </summary>
    public class GroupStatisticalReportViewModel : BaseViewModel
    {
        #region Fields

        //体检基本信息
        private PatientRegisterClientServices _patientRegisterClientServices;

        //单位编码
        private UnitClientServices _unitClientServices;

        //批次编码
        private UnitRecordClientServices _unitRecordClientServices;

        #endregion

        #region Commands

        /// <summary>
        /// Most command fields are overwritten with a new instance on every read of their property;
        /// only _generateReportCmd is reused once created.
        /// </summary>
        private DelegateCommand<UnitCodeDTO> _getUnitRecordNoCmd; //提取批次编码
        private DelegateCommand<RegisterInfoSearchDTO> _generateReportCmd; //报表
        private DelegateCommand<UnitRecordDTO> _selectUnitRecordNoCmd; //选择下拉列表批次
        private DelegateCommand<PieSeries> _getDetailedDiseaseSituationCmd; //获取详细疾病情况列表
        private DelegateCommand<CheckBox> _chekAllPieSeriesCmd; //全选按钮
        private DelegateCommand _searchCmd;
        private DelegateCommand<RegisterInfoSearchDTO> _viewGeneralInspectionCmd;
        private DelegateCommand<RegisterInfoSearchDTO> _selectRegisterInfoSearchCmd;
        #endregion

        #region Properties

        /// <summary>
        /// Holds the summary rows, pie series and detail rows returned by the service; it starts as
        /// an empty object so the pie-series commands and bindings have something to read before
        /// any batch is chosen.
        /// </summary>
        private RegisterInfoDiseaseSituationDTOs _registerInfoDiseaseSituationDto = new RegisterInfoDiseaseSituationDTOs();

        /// <summary>
        /// 体检信息和病症情况
        /// </summary>
        public RegisterInfoDiseaseSituationDTOs RegisterInfoDiseaseSituationDto
        {
            get { return _registerInfoDiseaseSituationDto; }
            set
            {
                _registerInfoDiseaseSituationDto = value;
                RaisePropertyChanged(() => RegisterInfoDiseaseSituationDto);
            }
        }


        /// <summary>
        /// Query sent to GetRegisterInfoDiseaseSituation. Its own StartDateTime and EndDateTime
        /// come from the chosen batch and are separate from this view model's StartDateTime and
        /// EndDateTime.
        /// </summary>
        private RegisterInfoDTO _registerInfoSearchDto = new RegisterInfoDTO();

        /// <summary>
        /// 搜索输入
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
        /// Filled once by Init with every unit code except those whose UnitNumber is "99999".
        /// </summary>
        private List<UnitCodeDTO> _unitCodeList = new List<UnitCodeDTO>();

        /// <summary>
        /// 单位编码列表(只有单位名称不同)
        /// </summary>
        public List<UnitCodeDTO> UnitCodeList
        {
            get { return _unitCodeList; }
            set
            {
                _unitCodeList = value;
                RaisePropertyChanged(() => UnitCodeList);
            }
        }

        /// <summary>
        /// Batches offered for selection. SearchCmd fills it with a filtered copy of BatchListKeep
        /// and SelectUnit empties it, so SelectUnitRecordNoCmd can only match batches present here.
        /// </summary>
        private ObservableCollection<UnitRecordDTO> _batchList;

        /// <summary>
        /// 单位编码批次情况列表
        /// </summary>
        public ObservableCollection<UnitRecordDTO> BatchList
        {
            get { return _batchList; }
            set
            {
                _batchList = value;
                RaisePropertyChanged(() => BatchList);
            }
        }

        /// <summary>
        /// Every batch of the chosen unit as fetched in SelectUnit, with missing end times already
        /// filled in; SearchCmd filters from it and returns early while it is still null.
        /// </summary>
        private ObservableCollection<UnitRecordDTO> _batchListKeep;

        /// <summary>
        /// 单位编码批次情况列表
        /// </summary>
        public ObservableCollection<UnitRecordDTO> BatchListKeep
        {
            get { return _batchListKeep; }
            set
            {
                _batchListKeep = value;
                RaisePropertyChanged(() => BatchListKeep);
            }
        }

        /// <summary>
        /// Record number, as text, of the unit record that GetUnitRecordCode returns for the chosen
        /// unit; null when that call returns null and empty when no valid unit is chosen.
        /// </summary>
        private string _batch;

        /// <summary>
        ///批次号
        /// </summary>
        public string Batch
        {
            get { return _batch; }
            set
            {
                _batch = value;
                RaisePropertyChanged(() => Batch);
            }
        }

        /// <summary>
        /// PE code of the row chosen through SelectRegisterInfoSearchCmd; cleared whenever another
        /// unit is chosen.
        /// </summary>
        private string _peCode;

        /// <summary>
        /// 体检号
        /// </summary>
        public string PECode
        {
            get { return _peCode; }
            set
            {
                _peCode = value;
                RaisePropertyChanged(() => PECode);
            }
        }

        /// <summary>
        /// Lower bound of the batch filter in SearchCmd; a batch passes only when its StartTime is
        /// strictly later than this.
        /// </summary>
        private DateTime _startDateTime;

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartDateTime
        {
            get { return _startDateTime; }
            set
            {
                _startDateTime = value;
                RaisePropertyChanged(() => StartDateTime);
            }
        }

        /// <summary>
        /// Upper bound of the batch filter in SearchCmd; a batch passes only when its EndTime is
        /// strictly earlier than this.
        /// </summary>
        private DateTime _endDateTime;

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndDateTime
        {
            get { return _endDateTime; }
            set
            {
                _endDateTime = value;
                RaisePropertyChanged(() => EndDateTime);
            }
        }

        /// <summary>
        /// 详细疾病情况列表
        /// </summary>
        private ObservableCollection<RegisterInfoDiseaseSituationDTO> _detailedDiseaseSituationList;
        /// <summary>
        /// Rebuilt from scratch by both pie-series commands; it holds the detail rows of every
        /// checked series, grouped in the order of the series.
        /// </summary>
        public ObservableCollection<RegisterInfoDiseaseSituationDTO> DetailedDiseaseSituationList
        {
            get { return _detailedDiseaseSituationList; }
            set
            {
                _detailedDiseaseSituationList = value;
                RaisePropertyChanged(() => DetailedDiseaseSituationList);
            }
        }


        /// <summary>
        /// 详细疾病情况列表头
        /// </summary>
        private string _registerInfoDiseaseSituationHeader;

        /// <summary>
        /// Header text made of the unit name and a total, which is 0 before a load and the number
        /// of summary rows after one.
        /// </summary>
        public string RegisterInfoDiseaseSituationHeader
        {
            get { return _registerInfoDiseaseSituationHeader; }
            set
            {
                _registerInfoDiseaseSituationHeader = value;
                RaisePropertyChanged(() => RegisterInfoDiseaseSituationHeader);
            }
        }

        /// <summary>
        /// 单位名称
        /// </summary>
        private string _unitName;

        public string UnitName
        {
            get { return _unitName; }
            set
            {
                _unitName = value;
                RaisePropertyChanged(() => UnitName);
            }
        }


        #endregion

        #region Ctor，Init

        /// <summary>
        /// Search defaults span three months before and three months after the current time, each
        /// cut to midnight by formatting with a zero time and parsing back; at 14:30, the start
        /// becomes 00:00 of the same day three months earlier. The view model's own date fields are
        /// still default here, so its two checks always pass.
        /// </summary>
        public GroupStatisticalReportViewModel(
            PatientRegisterClientServices patientRegisterClientServices,
            UnitClientServices unitClientServices, UnitRecordClientServices unitRecordClientServices
        )
        {
            // Creates the nested archive and register objects so that bindings, and the register's
            // UnitRecordNo cleared in SearchCmd, have objects to work on.
            RegisterInfoSearchDto = new RegisterInfoDTO();
            RegisterInfoSearchDto.MedicalArchiveDto = new MedicalArchiveDTO();
            RegisterInfoSearchDto.MedicalRegisterDto = new MedicalRegisterDTO();
            if (RegisterInfoSearchDto.StartDateTime == default(DateTime))
                RegisterInfoSearchDto.StartDateTime = DateTime.Now
                    .AddMonths(-3).ToString(format: "yyyy-MM-dd 00:00:00").ToDateTime();
            if (RegisterInfoSearchDto.EndDateTime == default(DateTime))
                RegisterInfoSearchDto.EndDateTime = DateTime.Now
                    .AddMonths(3).ToString(format: "yyyy-MM-dd 00:00:00").ToDateTime();
            if (StartDateTime == default(DateTime))
                StartDateTime = DateTime.Now.AddMonths(-3)
                    .ToString(format: "yyyy-MM-dd 00:00:00")
                    .ToDateTime();
            if (EndDateTime == default(DateTime))
                EndDateTime = DateTime.Now.AddMonths(3)
                    .ToString(format: "yyyy-MM-dd 00:00:00")
                    .ToDateTime();
            // Services are stored before Init runs, because Init calls the unit service straight
            // away.
            _patientRegisterClientServices = patientRegisterClientServices;
            _unitClientServices = unitClientServices;
            _unitRecordClientServices = unitRecordClientServices;
            // Initial header with no unit and a count of 0; GetUnitRecordNoCmd and
            // GetRegisterInfoSearchList replace it later.
            RegisterInfoDiseaseSituationHeader = "单位名称： *体检总人数：0";
            // Init is async void, so the constructor returns before the unit list arrives;
            // UnitCodeList fills in later through its change notification.
            Init();
        }

        private async void Init()
        {
            //绑定下拉菜单
            List<UnitCodeDTO> list = await _unitClientServices.GetAllUnitCodes();
            // Units numbered "99999" are left out of the drop-down; SelectUnit also skips the
            // batch fetch for that number.
            UnitCodeList = list
                .Where(q => q.UnitNumber != "99999")
                .ToList();
        }

        //填充详细信息列表
        public async void GetRegisterInfoSearchList()
        {
            // Sends the current query, whose range was set by SelectUnitRecordNoCmd, and replaces
            // the whole result object through the property so every binding refreshes.
            RegisterInfoDiseaseSituationDto =
                await _patientRegisterClientServices.GetRegisterInfoDiseaseSituation(
                    RegisterInfoSearchDto);

            // The count is the number of SummaryDiseaseSituationDTO entries, so a result with
            // three summary rows shows 3.
            RegisterInfoDiseaseSituationHeader = "单位名称：" + UnitName + "*体检总人数：" +
                                                 RegisterInfoDiseaseSituationDto
                                                     .SummaryDiseaseSituationDTO.Count();
        }

        public DelegateCommand<UnitCodeDTO> GetUnitRecordNoCmd
        {
            get
            {
                // Runs when a unit is picked: it stores the name, resets the header count to 0 and
                // starts SelectUnit without awaiting it, so the command returns before the batches
                // load. A null selection does nothing.
                return _getUnitRecordNoCmd =
                    new DelegateCommand<UnitCodeDTO>(async unitCodeDto =>
                    {
                        if (unitCodeDto != null)
                        {
                            UnitName = unitCodeDto.UnitName;
                            RegisterInfoDiseaseSituationHeader = "单位名称：" + UnitName + " *体检总人数：0";
                            SelectUnit(unitCodeDto.UnitNumber);
                        }
                    });
            }
        }

        private async void SelectUnit(string uintNumber)
        {
            // Any exception from the service calls is caught and dropped, leaving whatever state
            // was set before it was thrown.
            try
            {
                // Both ends of the query range are set to now, and the previous result, batch list
                // and PE code are cleared, so nothing from the earlier unit stays on screen until
                // a batch is chosen.
                RegisterInfoSearchDto.StartDateTime = DateTime.Now;
                RegisterInfoSearchDto.EndDateTime = DateTime.Now;
                RegisterInfoDiseaseSituationDto =
                    new RegisterInfoDiseaseSituationDTOs();
                BatchList =
                    new ObservableCollection<UnitRecordDTO>();
                PECode = null;
                // Only a non-null number other than "99999" fetches batches; otherwise
                // BatchListKeep becomes empty and Batch becomes blank.
                if (uintNumber != "99999" && uintNumber != null)
                {
                    List<UnitRecordDTO> list = await _unitRecordClientServices.GetUnitRecordCodes(
                        uintNumber);
                    BatchListKeep =
                        new ObservableCollection<UnitRecordDTO>(list);
                    // A batch with no EndTime is closed at the start date of the next examination,
                    // found by TimesOfPhysicalExamination + 1, or at now if there is no next one.
                    // With batches 1, 2 and 3 all open, batch 1 ends on 2's start date, batch 2 on
                    // 3's, and batch 3 at now. This gives SearchCmd an EndTime to compare for
                    // these batches.
                    foreach (var batchKeep in BatchListKeep)
                    {
                        if (!batchKeep.EndTime.HasValue)
                        {
                            var batch = BatchListKeep.FirstOrDefault(q =>
                                q.TimesOfPhysicalExamination ==
                                batchKeep.TimesOfPhysicalExamination + 1);
                            if (batch != null) batchKeep.EndTime = batch.StartTime.ToDate();
                            else batchKeep.EndTime = DateTime.Now;
                        }
                    }

                    // A second call fetches a single record for the unit; Batch takes its
                    // UnitRecordNo as text, or null when the call returns null.
                    UnitRecordDTO unitRecordDtoBatch =
                        await _unitRecordClientServices
                            .GetUnitRecordCode(uintNumber);

                    Batch = unitRecordDtoBatch?.UnitRecordNo
                        .ToString();
                }
                else
                {
                    BatchListKeep = new ObservableCollection<UnitRecordDTO>();
                    Batch = "";
                }
            }
            catch (Exception)
            {
            }
        }

        public DelegateCommand<UnitRecordDTO> SelectUnitRecordNoCmd
        {
            get
            {
                // Picking a batch looks up the entry in BatchList with the same UnitRecordNo, so
                // this command depends on SearchCmd having filled BatchList first. A null
                // selection does nothing.
                return _selectUnitRecordNoCmd =
                    new DelegateCommand<UnitRecordDTO>(
                        async unitRecordDto =>
                        {
                            if (unitRecordDto != null)
                            {
                                //选择开始时间
                                var batch = BatchList.FirstOrDefault(q =>
                                    q.UnitRecordNo ==
                                    unitRecordDto.UnitRecordNo);
                                // The range starts at the batch's StartTime. It ends at the
                                // batch's EndTime if that is set, else at the start date of the
                                // next examination, else at now, the same rule SelectUnit applies.
                                RegisterInfoSearchDto.StartDateTime =
                                    batch.StartTime;
                                //结束时间默认为为结束时间不为空的
                                //如果结束时间为空默认当前时间
                                if (!batch.EndTime.HasValue)
                                {
                                    batch = BatchList.FirstOrDefault(q =>
                                        q.TimesOfPhysicalExamination ==
                                        batch.TimesOfPhysicalExamination + 1);
                                    if (batch != null)
                                        RegisterInfoSearchDto.EndDateTime =
                                            batch.StartTime.ToDate();
                                    else
                                        RegisterInfoSearchDto.EndDateTime =
                                            DateTime.Now;
                                }
                                else
                                    RegisterInfoSearchDto.EndDateTime =
                                        batch.EndTime.ToDate();

                                // Started without awaiting; the results and header update when the
                                // service replies.
                                GetRegisterInfoSearchList();
                            }
                        });
            }
        }


        public DelegateCommand<RegisterInfoSearchDTO> GenerateReportCmd
        {
            get
            {
                // Created once and cached in its field, unlike the other commands.
                return _generateReportCmd ?? (_generateReportCmd =
                    new DelegateCommand<RegisterInfoSearchDTO>(
                        async (registerInfoSearchDto) =>
                        {
                            // A row without a PECode opens nothing.
                            if (registerInfoSearchDto.PECode == null) return;
                            GenerateReportView generateReportView =
                                new GenerateReportView();
                            // The resolved report view model gets the PE code, and gets a report
                            // template name for two specific hospital values of the logged-in
                            // user; for any other value the template is left as the resolved
                            // instance had it.
                            GenerateReportViewModel vm =
                                ViewModelLocator.Resolve<GenerateReportViewModel>();
                            vm.PECode = registerInfoSearchDto.PECode;
                            if (LoginUserInstanceModel.Hospital == "BRIVOTIA")
                                vm.ReportTemplate = "个人健康体检";
                            else if (LoginUserInstanceModel.Hospital ==
                                     "WELNOLIN")
                                vm.ReportTemplate = "总检报告单";
                            generateReportView.WindowStartupLocation =
                                WindowStartupLocation.CenterScreen;
                            // ShowDialog blocks until the report window is closed.
                            generateReportView.ShowDialog();
                        }));
            }
        }

        #endregion

        //第二行列表被选中
        public DelegateCommand<PieSeries> GetDetailedDiseaseSituationCmd
        {
            get
            {
                // The PieSeries argument is not read. The list is rebuilt from every series whose
                // IsChecked is true, adding the detail rows whose DiseaseCode equals that series'
                // code. With series A and B checked, A's rows come first, then B's; two checked
                // series with the same code add the same rows twice.
                return _getDetailedDiseaseSituationCmd =
                    new DelegateCommand<PieSeries>(async (p) =>
                    {
                        DetailedDiseaseSituationList =
                            new
                                ObservableCollection<
                                    RegisterInfoDiseaseSituationDTO>();
                        foreach (var pieSerie in RegisterInfoDiseaseSituationDto
                            .PieSeries.Where(q => q.IsChecked).ToList())
                        {
                            foreach (
                                var registerInfoDiseaseSituationDto in
                                new
                                    ObservableCollection<
                                        RegisterInfoDiseaseSituationDTO>(
                                        RegisterInfoDiseaseSituationDto
                                            .DetailedDiseaseSituationDTO.Where(
                                                q => q.DiseaseCode ==
                                                     pieSerie.DiseaseCode)
                                            .ToList()))
                            {
                                DetailedDiseaseSituationList.Add(
                                    registerInfoDiseaseSituationDto);
                            }
                        }
                    });
            }
        }

        public DelegateCommand<CheckBox> ChekAllPieSeriesCmd

        {
            get
            {
                // The checkbox state is cast to bool, so the checkbox must hold true or false when
                // the command runs; a null state makes the cast throw.
                return _chekAllPieSeriesCmd = new DelegateCommand<CheckBox>(
                    async (checkBox) =>
                    {
                        // The series are mapped to a list, marked, and stored back. The whole
                        // result object is then passed through MapTo and assigned through the
                        // property, so bindings on RegisterInfoDiseaseSituationDto receive a
                        // change notification.
                        var pieSeriesList =
                            RegisterInfoDiseaseSituationDto.PieSeries
                                .MapToList<PieSeries>();
                        foreach (var pieseries in pieSeriesList)
                        {
                            pieseries.IsChecked = (bool) checkBox.IsChecked;
                        }

                        RegisterInfoDiseaseSituationDto.PieSeries =
                            pieSeriesList;
                        RegisterInfoDiseaseSituationDTOs
                            registerInfoDiseaseSituationDto =
                                RegisterInfoDiseaseSituationDto.MapTo<
                                    RegisterInfoDiseaseSituationDTOs>();
                        RegisterInfoDiseaseSituationDto =
                            registerInfoDiseaseSituationDto;
                        // Detail rows are then rebuilt from the checked series in the same way as
                        // in GetDetailedDiseaseSituationCmd; when every series is unchecked, the
                        // list ends up empty.
                        DetailedDiseaseSituationList =
                            new
                                ObservableCollection<
                                    RegisterInfoDiseaseSituationDTO>();
                        foreach (var pieSerie in RegisterInfoDiseaseSituationDto
                            .PieSeries.Where(q => q.IsChecked).ToList())
                        {
                            foreach (
                                var registerInfoDiseaseSituationDto1 in
                                new
                                    ObservableCollection<
                                        RegisterInfoDiseaseSituationDTO>(
                                        RegisterInfoDiseaseSituationDto
                                            .DetailedDiseaseSituationDTO.Where(
                                                q => q.DiseaseCode ==
                                                     pieSerie.DiseaseCode)
                                            .ToList()))
                            {
                                DetailedDiseaseSituationList.Add(
                                    registerInfoDiseaseSituationDto1);
                            }
                        }
                    });
            }
        }

        //点击搜索时
        public DelegateCommand SearchCmd
        {
            get
            {
                // Does nothing until a unit has been chosen and BatchListKeep exists.
                return _searchCmd = new DelegateCommand(async () =>
                {
                    if (BatchListKeep == null)
                        return;
                    // Both bounds are strict: a batch that starts exactly at StartDateTime or ends
                    // exactly at EndDateTime is left out.
                    BatchList =
                        new ObservableCollection<UnitRecordDTO>(
                            BatchListKeep.Where(q =>
                                q.EndTime < EndDateTime &&
                                q.StartTime > StartDateTime).ToList());
                    // The query is passed through MapTo, the result's register UnitRecordNo is
                    // cleared, and the result is assigned back through the property so bindings on
                    // RegisterInfoSearchDto are notified.
                    var registerInfoSearchDto = RegisterInfoSearchDto.MapTo<RegisterInfoDTO>();
                    registerInfoSearchDto.MedicalRegisterDto.UnitRecordNo = null;
                    RegisterInfoSearchDto = registerInfoSearchDto;
                });
            }
        }

        public DelegateCommand<RegisterInfoSearchDTO> ViewGeneralInspectionCmd
        {
            get
            {
                return _viewGeneralInspectionCmd = new DelegateCommand<RegisterInfoSearchDTO>(
                    async (registerInfoSearchDto) =>
                    {
                        if (registerInfoSearchDto != null)
                        {
                            // Waits on the lookup's Result for the row's PE code, then opens a
                            // dialog showing the register's Overview, titled with the register's
                            // PECode, a slash and the row's Name. A null row does nothing.
                            var medicalList =
                                _patientRegisterClientServices.GetMedicalRegisterByIdPECode(
                                    registerInfoSearchDto.PECode).Result;
                            ViewGeneralInspectionView viewGeneralInspectionView = new ViewGeneralInspectionView();
                            var vm = ViewModelLocator.ViewGeneralInspectionViewModel;
                            vm.Overview = medicalList.Overview;
                            vm.Title = medicalList.PECode + "/" + registerInfoSearchDto.Name;
                            viewGeneralInspectionView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            viewGeneralInspectionView.ShowDialog();
                        }
                    });
            }
        }

        public DelegateCommand<RegisterInfoSearchDTO> SelectRegisterInfoSearchCmd
        {
            get
            {
                return _selectRegisterInfoSearchCmd =
                    new DelegateCommand<RegisterInfoSearchDTO>(
                        async (registerInfoSearchDto) =>
                        {
                            // Only stores the chosen row's PE code; a null selection keeps the
                            // previous value.
                            if (registerInfoSearchDto != null)
                            {
                                PECode = registerInfoSearchDto.PECode;
                            }
                        });
            }
        }
    }
}
