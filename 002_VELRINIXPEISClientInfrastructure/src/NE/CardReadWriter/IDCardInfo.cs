namespace NE.CardReadWriter
{
    /// <summary>
    /// 身份证读卡结果
    /// </summary>
    public class IDCardInfo
    {
        /// <summary>
        /// 是否读卡成功
        /// </summary>
        public bool readSuccess { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 性别：1 男，2 女
        /// </summary>
        public int sex { get; set; }

        /// <summary>
        /// 出生日期（yyyyMMdd）
        /// </summary>
        public string birthday { get; set; }

        /// <summary>
        /// 住址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// 身份证号
        /// </summary>
        public string cardID { get; set; }
    }
}
