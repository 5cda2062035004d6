using Newtonsoft.Json;

namespace VELRINIX.Infrastructure.Common.Extensions
{
    /// <summary>
    /// JSON 序列化扩展
    /// </summary>
    public static class JsonExtensions
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateFormatString = "yyyy-MM-dd HH:mm:ss"
        };

        /// <summary>
        /// 对象序列化为 JSON 字符串（日期格式 yyyy-MM-dd HH:mm:ss，忽略循环引用）；null 得到 "null"
        /// </summary>
        public static string ToJson(this object value)
        {
            return JsonConvert.SerializeObject(value, Settings);
        }
    }
}
