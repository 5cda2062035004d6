/*
 * Lists the available report definitions and, for the exam code held in PECode, builds a preview
 * of whichever report template is selected, or prints it. The constructor starts loading the
 * report list without waiting for it. Setting ReportTemplate rebuilds the preview at once, so
 * PECode should be set before a template is chosen. The print command checks the exam's register
 * status, sends the report to the printer named in the app settings, and then records the print on
 * that register.
 */
using DevExpress.Xpf.Accordion;
using VELRINIX.Infrastructure.Common;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.System;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE.System;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View;
using VELRINIX.PEIS.PEClient.View.Report;
using NE.Common.RMI;
using NE.Reports;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Configuration;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace VELRINIX.PEIS.PEClient.ViewModel.Report
{
    public class GenerateReportViewModel : BaseViewModel
    {
        private PatientRegisterClientServices _patientRegisterClientServices;
        private SysReportClientServices _sysReportClientServices;
        RelayCommand _printReportCmd;
        public string PECode;
        private object _peReportDocumentSource;
        private string _reporttemplate;
        private ObservableCollection<SysReportDTO> _reportList = new ObservableCollection<SysReportDTO>();
        public GenerateReportViewModel(SysReportClientServices sysReportClientServices, PatientRegisterClientServices patientRegisterClientServices)
        {
            _sysReportClientServices = sysReportClientServices;
            _patientRegisterClientServices = patientRegisterClientServices;
            Init();
        }
        /// <summary>
        /// The constructor does not await this, so ReportList stays the empty starting collection
        /// until the service call returns; the list is then replaced as a whole, which raises
        /// change notification.
        /// </summary>
        private async void Init()
        {
            var ReportList1 = await _sysReportClientServices.GetSysReportList();
            ReportList = new ObservableCollection<SysReportDTO>(ReportList1);
        }
        public void DetailedReport()

        {
            try
            {
                // Each preview sets the proxy mode, creates a new ReportManager and downloads all
                // reports before building the selected template.
                RMIManager.ProxyMode = "DllMode";
                ReportManager reportMana = new ReportManager();
                reportMana.DownloadAllReport();
                List<ReportSqlParameter> parames = new List<ReportSqlParameter>();
                // The exam code is passed as the "tjbh" parameter with ReplaceString set; if
                // PECode is still null at this point, the value passed is null.
                parames.Add(new ReportSqlParameter { Name = "tjbh", ReplaceString = true, Value = PECode });
                var report = reportMana.BuildPreparedReport(ReportTemplate, "", parames).ReportObject as DevExpress.XtraReports.UI.XtraReport;
                // The view is given the report before its pages are generated by CreateDocument.
                PEReportDocumentSource = report;
                report.CreateDocument();
            }
            catch (Exception ex)
            {
                // Any failure while building the preview clears it and shows only the exception
                // message.
                PEReportDocumentSource = null;
                System.Windows.MessageBox.Show(ex.Message);
            }
        }


        public RelayCommand PrintReportCmd
        {
            get
            {
                return _printReportCmd ?? (_printReportCmd = new RelayCommand(async () =>
                {

                    var medicalReg = await _patientRegisterClientServices.GetMedicalRegisterByIdPECode(this.PECode);
                    // Printing goes ahead only when PEStatus is 4 or 5; for any other status the
                    // command returns without any message.
                    if (medicalReg.PEStatus == 4 || medicalReg.PEStatus == 5)
                    {
                        RMIManager.ProxyMode = "DllMode";
                        ReportManager reportMana = new ReportManager();

                        reportMana.DownloadAllReport();
                        reportMana.DeployMode = EnumReportDeployMode.ClientPrint;
                        List<ReportSqlParameter> parames = new List<ReportSqlParameter>();
                        parames.Add(new ReportSqlParameter { Name = "tjbh", ReplaceString = true, Value = PECode });
                        PreparedReport preport = reportMana.BuildPreparedReport(ReportTemplate, "", parames);

                        // An absent "Printer" key yields null.
                        var Printeer = System.Configuration.ConfigurationManager.AppSettings["Printer"];
                        preport.Print(Printeer); //调用指定打印机进行打印

                        // After printing, the register is stamped with mark "1", the current time
                        // and the logged-in user, then saved; the printing number is updated
                        // afterwards in a separate call keyed by PECode.
                        medicalReg.PrintMark = "1";
                        medicalReg.LastPrintedDate = DateTime.Now;
                        medicalReg.LastPrinter = LoginUserInstanceModel.UserId;
                        await _patientRegisterClientServices.UpdatePatientRegister(medicalReg);
                        await _patientRegisterClientServices.UpdatePrintingNumber(PECode);
                    }
                }));
            }
        }

        public virtual object PEReportDocumentSource { get => _peReportDocumentSource; set { _peReportDocumentSource = value; RaisePropertyChanged(() => PEReportDocumentSource); } }
        /// <summary>
        /// The preview is rebuilt synchronously before the change notification is raised, and this
        /// happens on every assignment, even when the same template is assigned again.
        /// </summary>
        public virtual string ReportTemplate { get => _reporttemplate; set { _reporttemplate = value; DetailedReport(); RaisePropertyChanged(() => ReportTemplate); } }
        public virtual ObservableCollection<SysReportDTO> ReportList { get => _reportList; set { _reportList = value; RaisePropertyChanged(() => ReportList); } }
    }
}
