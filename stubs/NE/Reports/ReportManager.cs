// Stand-in for NE.Reports' ReportManager, the report engine's entry: prepares a report from a template
// name, data and parameters. The stand-in renders nothing: it writes the prepared report (template name,
// deploy mode, data, parameters) to a file in the report output folder (ReportOutput).
using System;
using System.Collections.Generic;

namespace NE.Reports
{
    public class ReportManager
    {
        /// <summary>
        /// Where the engine takes its templates from and how it prints.
        /// </summary>
        public EnumReportDeployMode DeployMode { get; set; }

        /// <summary>
        /// Brings the local report templates up to date. The stand-in has no templates to fetch: it makes
        /// sure the output folder exists.
        /// </summary>
        public void DownloadAllReport()
        {
            ReportOutput.EnsureFolder();
        }

        /// <summary>
        /// Prepares the report of the named template with the given data (may be empty) and parameters, and
        /// writes the prepared report to the output folder.
        /// </summary>
        public PreparedReport BuildPreparedReport(string reportName, string data, List<ReportSqlParameter> parameters)
        {
            if (string.IsNullOrWhiteSpace(reportName))
            {
                throw new ArgumentException("A report template name is needed.", nameof(reportName));
            }
            var report = new PreparedReport(reportName, data, parameters ?? new List<ReportSqlParameter>(), DeployMode);
            report.WritePrepared();
            return report;
        }
    }
}
