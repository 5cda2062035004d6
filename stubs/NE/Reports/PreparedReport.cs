// Stand-in for NE.Reports' PreparedReport, a report ready to show or print. The stand-in's report is
// the record of what was asked: it is written to the output folder when prepared and again when printed.
using System;
using System.Collections.Generic;
using System.Linq;
using NE.Common.RMI;

namespace NE.Reports
{
    public class PreparedReport
    {
        private readonly string _reportName;
        private readonly string _data;
        private readonly List<ReportSqlParameter> _parameters;
        private readonly EnumReportDeployMode _deployMode;
        private readonly string _proxyMode;
        private readonly DateTime _prepared = DateTime.Now;
        private object _reportObject;

        internal PreparedReport(string reportName, string data, List<ReportSqlParameter> parameters, EnumReportDeployMode deployMode)
        {
            _reportName = reportName;
            _data = data;
            _parameters = parameters.ToList();
            _deployMode = deployMode;
            _proxyMode = RMIManager.ProxyMode;
        }

        /// <summary>
        /// The report document for a viewer or an export (the callers cast it to
        /// DevExpress.XtraReports.UI.XtraReport): a new report of that type, holding this prepared report,
        /// when a loaded assembly defines it, otherwise this prepared report.
        /// </summary>
        public object ReportObject
        {
            get
            {
                if (_reportObject == null)
                {
                    _reportObject = CreateReportDocument() ?? this;
                }
                return _reportObject;
            }
        }

        /// <summary>
        /// Prints the report on the named printer (null or empty: the default printer). The stand-in writes
        /// the printed report, with the printer's name, to the output folder.
        /// </summary>
        public void Print(string printerName)
        {
            var content = Describe();
            content["Printer"] = string.IsNullOrEmpty(printerName) ? "(default)" : printerName;
            content["Printed"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            ReportOutput.Write(_reportName, "print", content);
        }

        internal void WritePrepared()
        {
            ReportOutput.Write(_reportName, "prepared", Describe());
        }

        private Dictionary<string, object> Describe()
        {
            return new Dictionary<string, object>
            {
                ["Report"] = _reportName,
                ["DeployMode"] = _deployMode.ToString(),
                ["ProxyMode"] = _proxyMode,
                ["Prepared"] = _prepared.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                ["Data"] = string.IsNullOrEmpty(_data) ? null : _data,
                ["Parameters"] = _parameters.Select(p => new Dictionary<string, object>
                {
                    ["Name"] = p.Name,
                    ["Value"] = FormatValue(p.Value),
                    ["ReplaceString"] = p.ReplaceString
                }).ToList()
            };
        }

        private static string FormatValue(object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case DateTime date:
                    return date.ToString("yyyy-MM-dd HH:mm:ss");
                case IFormattable formattable:
                    return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// A new report document whose data (DataSource) is this prepared report as "Name=Value" lines: its own
        /// fields (template, deploy mode, data, ...) and then each parameter.
        /// </summary>
        private object CreateReportDocument()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType("DevExpress.XtraReports.UI.XtraReport", false);
                if (type != null && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    var document = Activator.CreateInstance(type);
                    var lines = Describe().Where(p => p.Key != "Parameters").Select(p => p.Key + "=" + p.Value).ToList();
                    lines.AddRange(_parameters.Select(p => p.Name + "=" + FormatValue(p.Value)));
                    type.GetProperty("DataSource")?.SetValue(document, lines);
                    return document;
                }
            }
            return null;
        }
    }
}
