namespace VELRINIX.Infrastructure.Common.DataResult
{
    /// <summary>
    /// 接口返回结果
    /// </summary>
    public class JsonDataResult
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 结果代码（1 成功）
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public object Data { get; set; }
    }
}
