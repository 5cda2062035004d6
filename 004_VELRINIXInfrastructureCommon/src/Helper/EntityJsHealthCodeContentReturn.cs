namespace VELRINIX.Infrastructure.Common.Helper
{
    /// <summary>
    /// 电子健康卡二维码解析出的持卡人信息（字段名与健康卡平台返回的一致）
    /// </summary>
    public class EntityJsHealthCodeContentReturn
    {
        /// <summary>
        /// 姓名
        /// </summary>
        public string user_name { get; set; }

        /// <summary>
        /// 性别（1 男，2 女）
        /// </summary>
        public string user_sex { get; set; }

        /// <summary>
        /// 出生日期（yyyyMMdd）
        /// </summary>
        public string birthday { get; set; }

        /// <summary>
        /// 证件类型（01 居民身份证）
        /// </summary>
        public string id_type { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string id_no { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string mobile_phone { get; set; }

        /// <summary>
        /// 电子健康卡卡号
        /// </summary>
        public string card_no { get; set; }
    }
}
