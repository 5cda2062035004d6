// Stand-in for DevExpress.XtraPrinting.Export.Pdf.Image, which a file names in a using alias: a plain class.
namespace DevExpress.XtraPrinting.Export.Pdf
{
    public class Image
    {
    }
}
