// Stand-in for DevExpress.XtraReports.UI.XtraReport, a renderer: CreateDocument renders the report's
// DataSource as text lines (a record per line, "Name=Value" pairs of its public properties) and
// ExportToPdf writes those lines to the given file; a viewer given the report (a ContentControl) shows them.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    public class XtraReport
    {
        private List<string> _document;

        /// <summary>
        /// The data the report shows: one record, or a list of records.
        /// </summary>
        public object DataSource { get; set; }

        public void CreateDocument()
        {
            _document = new List<string>();
            if (DataSource is string || !(DataSource is IEnumerable records))
            {
                records = DataSource == null ? new object[0] : new[] { DataSource };
            }
            foreach (object record in records)
            {
                _document.Add(RenderRecord(record));
            }
        }

        public void ExportToPdf(string path, PdfExportOptions options)
        {
            if (_document == null)
            {
                CreateDocument();
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            var lines = new List<string> { "PdfACompatibility=" + (options?.PdfACompatibility ?? PdfACompatibility.None) };
            lines.AddRange(_document);
            File.WriteAllLines(path, lines, Encoding.UTF8);
        }

        /// <summary>
        /// The rendered lines, which a ContentControl given the report shows as its preview.
        /// </summary>
        public override string ToString()
        {
            if (_document == null)
            {
                CreateDocument();
            }
            return string.Join(System.Environment.NewLine, _document);
        }

        private static string RenderRecord(object record)
        {
            if (record == null || record is string || record.GetType().IsPrimitive)
            {
                return System.Convert.ToString(record);
            }
            return string.Join("; ", record.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0)
                .Select(p => p.Name + "=" + p.GetValue(record)));
        }
    }
}
