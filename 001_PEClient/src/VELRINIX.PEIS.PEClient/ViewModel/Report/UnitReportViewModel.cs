/*
 * View model for a unit report screen. On construction it sets a one-year date range ending now
 * and asynchronously loads the unit codes (leaving out unit number "99999") and the available
 * report templates. Choosing a unit loads that unit's batch records and preselects one batch.
 * Choosing a template, or running SearchCmd, builds a prepared DevExpress report from the date
 * range and the batch, and exposes it to the view as a document source. Building is silently
 * skipped until a template, a unit and a batch are all set, and any failure clears the document
 * source and shows the exception message.
 */
namespace VELRINIX.PEIS.PEClient.ViewModel.Report
{
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using VELRINIX.PEIS.ClientInfrastructure.ClientServices.System;
    using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
    using VELRINIX.PEIS.Core.Entities.TJ.Unit;
    using VELRINIX.PEIS.DTO.BookingSystem.PE;
    using VELRINIX.PEIS.DTO.BookingSystem.PE.System;
    using NE.Common.RMI;
    using NE.Reports;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class UnitReportViewModel : BaseViewModel
    {
        private UnitClientServices _unitClientServices;
        private UnitRecordClientServices _unitRecordClientServices;
        private SysReportClientServices _sysReportClientServices;
        private RelayCommand _searchCmd;

        private string _reporttemplate;
        private object _peReportDocumentSource;

        private ObservableCollection<SysReportDTO> _reportList = new ObservableCollection<SysReportDTO>();
        private DateTime _startDateTime;
        private DateTime _endDateTime;
        private List<UnitCodeDTO> _unitCodeList = new List<UnitCodeDTO>();
        private string _unit;
        private ObservableCollection<UnitRecordDTO> _batchList;
        private string _batch;

        public UnitReportViewModel(UnitClientServices unitClientServices, UnitRecordClientServices unitRecordClientServices, SysReportClientServices sysReportClientServices)
        {
            _unitClientServices = unitClientServices;
            _unitRecordClientServices = unitRecordClientServices;
            _sysReportClientServices = sysReportClientServices;
            // Init is async void, so the constructor returns before the service calls finish; the
            // lists arrive later through property change notifications.
            this.Init();
        }

        public async void Init()
        {
            // Both ends keep the current time of day, so the range runs from this moment one year
            // ago up to now.
            this.StartDateTime = System.DateTime.Now.AddYears(-1);
            this.EndDateTime = System.DateTime.Now;
            var unitCodeList = await _unitClientServices.GetAllUnitCodes();
            this.UnitCodeList = unitCodeList.Where(q => q.UnitNumber != "99999").ToList();

            var reportList = await _sysReportClientServices.GetSysReportList();
            this.ReportList = new ObservableCollection<SysReportDTO>(reportList);
        }

        /// <summary>
        /// The command is created once on first access. Its lambda awaits nothing, so
        /// DetailedReport runs synchronously on the thread that executes the command.
        /// </summary>
        public RelayCommand SearchCmd => _searchCmd ?? (_searchCmd = new RelayCommand(async () =>
        {
            DetailedReport();
        }));

        /// <summary>
        /// Returns without any message when the template is null or when Unit or Batch is empty.
        /// Unit is only checked here; the query gets only the dates and the batch.
        /// </summary>
        public void DetailedReport()
        {
            if (ReportTemplate != null)
            {
                if (string.IsNullOrEmpty(this.Unit))
                {
                    return;
                }

                if (string.IsNullOrEmpty(this.Batch))
                {
                    return;
                }


                try
                {
                    // 下载报表
                    RMIManager.ProxyMode = "DllMode";
                    // The proxy mode is set before the manager is created, and all reports are
                    // downloaded again on every build.
                    ReportManager reportManager = new ReportManager();
                    reportManager.DownloadAllReport();
                    List<ReportSqlParameter> l_parameters = new List<ReportSqlParameter>();
                    // With ReplaceString set, each value is passed under the parameter name the
                    // template's SQL uses: sDate, eDate and DWJLBH.
                    l_parameters.Add(new ReportSqlParameter() { Name = "sDate", ReplaceString = true, Value = this.StartDateTime });
                    l_parameters.Add(new ReportSqlParameter() { Name = "eDate", ReplaceString = true, Value = this.EndDateTime });
                    l_parameters.Add(new ReportSqlParameter() { Name = "DWJLBH", ReplaceString = true, Value = this.Batch });

                    // The as cast yields null if the prepared object is not an XtraReport;
                    // CreateDocument then throws, and the catch below clears the document source.
                    DevExpress.XtraReports.UI.XtraReport paperReport = reportManager.BuildPreparedReport(ReportTemplate, "", l_parameters).ReportObject as DevExpress.XtraReports.UI.XtraReport;


                    // The report is handed to the view first, and its pages are generated
                    // afterwards by CreateDocument.
                    this.PEReportDocumentSource = paperReport;
                    paperReport.CreateDocument();
                }
                catch (Exception ex)
                {
                    // Clearing the source keeps the viewer from showing an earlier report after a
                    // failed build.
                    this.PEReportDocumentSource = null;
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Fills the batch list for the chosen unit, then preselects one record from a second
        /// service call. Batch becomes null when that call returns no record.
        /// </summary>
        private async void SelectUnit(string uintNumber)
        {
            var unitRecordList = await _unitRecordClientServices.GetUnitRecordCodes(uintNumber);
            this.BatchList = new ObservableCollection<UnitRecordDTO>(unitRecordList);
            var unitRecord = await _unitRecordClientServices.GetUnitRecordCode(uintNumber);
            this.Batch = unitRecord?.UnitRecordNo.ToString();
        }

        public virtual ObservableCollection<SysReportDTO> ReportList
        {
            get { return _reportList; }
            set
            {
                _reportList = value;
                RaisePropertyChanged("ReportList");
            }
        }

        public virtual string ReportTemplate
        {
            get { return _reporttemplate; }
            set
            {
                _reporttemplate = value;
                // The report is rebuilt before the change notification is raised, so selecting a
                // template shows a report right away once unit and batch are set.
                DetailedReport();
                RaisePropertyChanged("ReportTemplate");
            }
        }

        public virtual object PEReportDocumentSource
        {
            get { return _peReportDocumentSource; }
            set
            {
                _peReportDocumentSource = value;
                RaisePropertyChanged("PEReportDocumentSource");
            }
        }

        public System.DateTime StartDateTime
        {
            get
            {
                return this._startDateTime;
            }
            set
            {
                this._startDateTime = value;
                this.RaisePropertyChanged("StartDateTime");
            }
        }

        public System.DateTime EndDateTime
        {
            get
            {
                return this._endDateTime;
            }
            set
            {
                this._endDateTime = value;
                this.RaisePropertyChanged("EndDateTime");
            }
        }

        public List<UnitCodeDTO> UnitCodeList
        {
            get
            {
                return this._unitCodeList;
            }
            set
            {
                this._unitCodeList = value;
                this.RaisePropertyChanged("UnitCodeList");
            }
        }

        public string Unit
        {
            get
            {
                return this._unit;
            }
            set
            {
                this._unit = value;
                // SelectUnit is not awaited, so BatchList and Batch are updated some time after
                // this setter returns.
                this.SelectUnit(value);
                this.RaisePropertyChanged("Unit");
            }
        }

        public ObservableCollection<UnitRecordDTO> BatchList
        {
            get
            {
                return this._batchList;
            }
            set
            {
                this._batchList = value;
                this.RaisePropertyChanged("BatchList");
            }
        }

        public string Batch
        {
            get
            {
                return this._batch;
            }
            set
            {
                // Changing the batch does not rebuild the report; a new report needs SearchCmd or
                // a new template selection.
                this._batch = value;

                this.RaisePropertyChanged("Batch");
            }
        }
    }
}
