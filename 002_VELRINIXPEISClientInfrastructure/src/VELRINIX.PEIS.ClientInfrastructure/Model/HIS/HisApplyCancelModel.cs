/*
 * Three string fields for a cancel request; the @ prefix lets the C# keyword operator be used as a
 * property name.
 */
namespace VELRINIX.PEIS.ClientInfrastructure.Model.HIS
{
    public class HisApplyCancelModel
    {
        public string cardNo { get; set; }
        public string hisApplyNo { get; set; }
        public string @operator { get; set; }
    }
}
