using Newtonsoft.Json;

namespace VELRINIX.Infrastructure.Common.Helper
{
    /// <summary>
    /// JSON 帮助类
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// JSON 字符串反序列化为 T（忽略 T 中没有的字段）；字符串为空时返回 default
        /// </summary>
        public static T ParseFormByJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
