namespace VELRINIX.PEIS.DTO.BookingSystem.PE
{
    /// <summary>
    /// 体检单位
    /// </summary>
    public class UnitCodeDTO
    {
        /// <summary>
        /// 单位编号
        /// </summary>
        public string UnitNumber { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName { get; set; }
        /// <summary>
        /// 拼音码
        /// </summary>
        public string PinyinAbbreviation { get; set; }
    }
}
