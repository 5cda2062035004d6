using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using NE.Reports;
using Xunit;

namespace VELRINIX.PEIS.Tests.Reports
{
    /// <summary>
    /// A report exported as the final review exports it (总检): the file holds the prepared report.
    /// </summary>
    public class ReportExportTests
    {
        [Fact]
        public void ExportedReport_HoldsTheTemplateAndParametersOfThePreparedReport()
        {
            var path = Path.Combine(Path.GetTempPath(), "peis-report-" + Guid.NewGuid().ToString("N") + ".pdf");
            var reportManager = new ReportManager();
            reportManager.DownloadAllReport();
            var sqlParameters = new List<ReportSqlParameter> { new ReportSqlParameter { Name = "tjbh", ReplaceString = true, Value = "202401010007" } };

            var xRep = reportManager.BuildPreparedReport("总检报告单", "", sqlParameters).ReportObject as XtraReport;
            xRep.ExportToPdf(path, new PdfExportOptions { PdfACompatibility = PdfACompatibility.PdfA2b });

            var lines = File.ReadAllLines(path);
            File.Delete(path);
            Assert.Contains("Report=总检报告单", lines);
            Assert.Contains("tjbh=202401010007", lines);
        }
    }
}
