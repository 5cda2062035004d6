// Stand-in for DevExpress.XtraPrinting.PdfExportOptions: the options of a PDF export.
namespace DevExpress.XtraPrinting
{
    public class PdfExportOptions
    {
        public PdfACompatibility PdfACompatibility { get; set; }
    }
}
