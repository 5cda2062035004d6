namespace VELRINIX.PEIS.PEClient.Model
{
    /// <summary>
    /// 电子健康卡持卡人
    /// </summary>
    public class outData_data
    {
        public string userName { get; set; }
        /// <summary>
        /// 证件号
        /// </summary>
        public string idNo { get; set; }
        /// <summary>
        /// 证件类型（01 身份证）
        /// </summary>
        public string idType { get; set; }
        /// <summary>
        /// 卡号
        /// </summary>
        public string aaz500 { get; set; }
    }
}
