/*
 * Pairs a disease code with a checked flag for one pie chart entry.
 */
namespace VELRINIX.PEIS.DTO.BookingSystem.PE
{
    /// <summary>
    /// 疾病饼图的一项
    /// </summary>
    public class PieSeries
    {
        public string DiseaseCode { get; set; }
        public bool IsChecked { get; set; }
    }
}
