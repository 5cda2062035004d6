/*
 * Plain data holder for a HIS clinic item; the price is kept as a string, so callers must parse it
 * before doing arithmetic.
 */
namespace VELRINIX.PEIS.PEClient.Model.HIS
{
    public class ClinicInfo
    {
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string Unit { get; set; }
        public string Price { get; set; }
        /// <summary>
        /// 拼音码
        /// </summary>
        public string SpellCode { get; set; }
        /// <summary>
        /// 执行科室编码
        /// </summary>
        public string DeptCode { get; set; }
    }
}
