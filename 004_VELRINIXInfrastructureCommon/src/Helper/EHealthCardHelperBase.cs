using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace VELRINIX.Infrastructure.Common.Helper
{
    /// <summary>
    /// 电子健康卡解析基类：把扫码枪读到的电子健康卡（健康码）二维码内容解析为持卡人信息
    /// </summary>
    public abstract class EHealthCardHelperBase
    {
        /// <summary>
        /// 配置项名：电子健康卡解析器的类型（程序集限定类型名，须继承 EHealthCardHelperBase 且有无参构造函数）
        /// </summary>
        public const string HelperTypeSetting = "EHealthCardHelper";

        /// <summary>
        /// 取当前使用的解析器：配置项 EHealthCardHelper 指定的类型，未配置时为默认解析器 EHealthCardHelper
        /// </summary>
        public static EHealthCardHelperBase GetEHealthCardHelper()
        {
            string typeName = ConfigurationManager.AppSettings[HelperTypeSetting];
            if (string.IsNullOrWhiteSpace(typeName))
            {
                return new EHealthCardHelper();
            }
            Type type = Type.GetType(typeName.Trim(), true);
            if (!typeof(EHealthCardHelperBase).IsAssignableFrom(type))
            {
                throw new ConfigurationErrorsException("配置项 " + HelperTypeSetting + " 的类型 " + typeName + " 不是 EHealthCardHelperBase 的子类");
            }
            return (EHealthCardHelperBase)Activator.CreateInstance(type);
        }

        /// <summary>
        /// 解析电子健康卡二维码内容
        /// </summary>
        public abstract EntityJsHealthCodeContentReturn EHealthCardConvert(string cardContent);
    }

    /// <summary>
    /// 默认的电子健康卡解析器：二维码内容为持卡人信息的 JSON（可包在 data 节点里），
    /// 或 name=value 以 &amp; 分隔的串（可带 URL 前缀，取 ? 之后的部分）；
    /// 字段名不区分大小写和下划线（user_name / userName），也认 name、sex、phone、aaz500（卡号）；
    /// 缺出生日期、性别时由 18 位身份证号推出
    /// </summary>
    public class EHealthCardHelper : EHealthCardHelperBase
    {
        /// <summary>
        /// 归一化字段名（小写、去下划线）到持卡人信息属性的对应
        /// </summary>
        private static readonly Dictionary<string, Action<EntityJsHealthCodeContentReturn, string>> Setters =
            new Dictionary<string, Action<EntityJsHealthCodeContentReturn, string>>
            {
                { "username", (e, v) => e.user_name = v },
                { "name", (e, v) => e.user_name = v },
                { "usersex", (e, v) => e.user_sex = v },
                { "sex", (e, v) => e.user_sex = v },
                { "birthday", (e, v) => e.birthday = v },
                { "idtype", (e, v) => e.id_type = v },
                { "idno", (e, v) => e.id_no = v },
                { "mobilephone", (e, v) => e.mobile_phone = v },
                { "phone", (e, v) => e.mobile_phone = v },
                { "cardno", (e, v) => e.card_no = v },
                { "aaz500", (e, v) => e.card_no = v }
            };

        /// <summary>
        /// 解析电子健康卡二维码内容；内容为空或认不出持卡人信息时抛 FormatException
        /// </summary>
        public override EntityJsHealthCodeContentReturn EHealthCardConvert(string cardContent)
        {
            if (string.IsNullOrWhiteSpace(cardContent))
            {
                throw new FormatException("电子健康卡内容为空");
            }
            string text = cardContent.Trim();
            IEnumerable<KeyValuePair<string, string>> fields = text.StartsWith("{", StringComparison.Ordinal) ? ReadJson(text) : ReadQuery(text);

            var entity = new EntityJsHealthCodeContentReturn();
            foreach (KeyValuePair<string, string> field in fields)
            {
                string key = field.Key.Replace("_", string.Empty).ToLowerInvariant();
                if (Setters.TryGetValue(key, out Action<EntityJsHealthCodeContentReturn, string> setter))
                {
                    setter(entity, field.Value?.Trim());
                }
            }
            if (string.IsNullOrEmpty(entity.user_name) && string.IsNullOrEmpty(entity.id_no) && string.IsNullOrEmpty(entity.card_no))
            {
                throw new FormatException("无法识别的电子健康卡内容：" + text);
            }
            CompleteFromIdCard(entity);
            Normalize(entity);
            return entity;
        }

        /// <summary>
        /// 出生日期统一为 yyyyMMdd，性别统一为 1（男）/ 2（女）
        /// </summary>
        private static void Normalize(EntityJsHealthCodeContentReturn entity)
        {
            if (!string.IsNullOrEmpty(entity.birthday) && !(entity.birthday.Length == 8 && entity.birthday.All(char.IsDigit))
                && DateTime.TryParse(entity.birthday, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime birthday))
            {
                entity.birthday = birthday.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            }
            switch (entity.user_sex?.ToUpperInvariant())
            {
                case "男":
                case "M":
                    entity.user_sex = "1";
                    break;
                case "女":
                case "F":
                    entity.user_sex = "2";
                    break;
            }
        }

        private static IEnumerable<KeyValuePair<string, string>> ReadJson(string json)
        {
            JObject root = JObject.Parse(json);
            JObject data = root["data"] as JObject;
            IEnumerable<JProperty> properties = data != null ? root.Properties().Concat(data.Properties()) : root.Properties();
            return properties
                .Where(p => p.Value.Type != JTokenType.Object && p.Value.Type != JTokenType.Array)
                .Select(p => new KeyValuePair<string, string>(p.Name, p.Value.Type == JTokenType.Null ? null : p.Value.ToString()));
        }

        private static IEnumerable<KeyValuePair<string, string>> ReadQuery(string text)
        {
            int question = text.IndexOf('?');
            string query = question >= 0 ? text.Substring(question + 1) : text;
            foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    yield return new KeyValuePair<string, string>(
                        Uri.UnescapeDataString(pair.Substring(0, equals)),
                        Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' ')));
                }
            }
        }

        /// <summary>
        /// 证件为居民身份证（或未给证件类型）且号码为 18 位时，补出生日期（yyyyMMdd）和性别（第 17 位奇数为男 1，偶数为女 2）
        /// </summary>
        private static void CompleteFromIdCard(EntityJsHealthCodeContentReturn entity)
        {
            string idNo = entity.id_no;
            if (string.IsNullOrEmpty(idNo) || idNo.Length != 18 || !(string.IsNullOrEmpty(entity.id_type) || entity.id_type == "01"))
            {
                return;
            }
            if (string.IsNullOrEmpty(entity.id_type))
            {
                entity.id_type = "01";
            }
            if (string.IsNullOrEmpty(entity.birthday))
            {
                entity.birthday = idNo.Substring(6, 8);
            }
            if (string.IsNullOrEmpty(entity.user_sex) && char.IsDigit(idNo[16]))
            {
                entity.user_sex = (idNo[16] - '0') % 2 == 1 ? "1" : "2";
            }
        }
    }
}
