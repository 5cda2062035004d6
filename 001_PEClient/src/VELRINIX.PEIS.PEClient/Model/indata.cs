namespace VELRINIX.PEIS.PEClient.Model
{
    /// <summary>
    /// 电子健康卡解码请求
    /// </summary>
    public class indata
    {
        /// <summary>
        /// 卡码
        /// </summary>
        public string idcode { get; set; }
        public indata_data data { get; set; }
    }
}
