namespace VELRINIX.PEIS.PEClient.Model
{
    /// <summary>
    /// 电子健康卡解码结果
    /// </summary>
    public class outData
    {
        /// <summary>
        /// 1 成功
        /// </summary>
        public string flag { get; set; }
        public outData_data data { get; set; }
    }
}
