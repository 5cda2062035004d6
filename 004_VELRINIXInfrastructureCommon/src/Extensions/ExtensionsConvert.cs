/*
 * Converts loosely typed values (object, string, enum) to int, decimal, double and DateTime
 * without throwing, returning 0, DateTime.MinValue or a caller default on failure. String parsing
 * tries the invariant culture first and falls back to the current culture. Non-string values go
 * through Convert, and only format, cast and overflow exceptions are turned into defaults. The
 * enum helpers give either the numeric value or a Description-based display name.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace VELRINIX.Infrastructure.Common.Extensions
{
    /// <summary>
    /// 类型转换扩展：字符串、数值、日期、枚举之间的转换与判断
    /// 转换失败时不抛异常，返回类型的默认值（0、DateTime.MinValue）
    /// </summary>
    public static class ExtensionsConvert
    {
        /// <summary>
        /// 可识别的日期时间格式（含界面拼出的 "yyyy-MM-dd 00:00 00" 这类秒前无冒号的写法、身份证上的 yyyyMMdd）
        /// </summary>
        private static readonly string[] DateTimeFormats =
        {
            "yyyy-MM-dd HH:mm:ss",
            "yyyy-MM-dd HH:mm ss",
            "yyyy-MM-dd HH:mm",
            "yyyy-MM-dd",
            "yyyy/M/d H:mm:ss",
            "yyyy/M/d H:mm ss",
            "yyyy/M/d H:mm",
            "yyyy/M/d",
            "yyyy-M-d H:mm:ss",
            "yyyy-M-d",
            "yyyy.M.d",
            "yyyy年M月d日",
            "yyyyMMddHHmmss",
            "yyyyMMdd"
        };

        /// <summary>
        /// Accepts only optional sign, digits and an optional fraction with digits after the point,
        /// so ".5", "1e3" and "1,000" do not match.
        /// </summary>
        private static readonly Regex NumberRegex = new Regex(@"^[+-]?\d+(\.\d+)?$", RegexOptions.Compiled);

        /// <summary>
        /// 转为 int：数值、枚举取其值，字符串按整数或小数（截去小数部分）解析；null、空串、无法转换或超出 int 范围时返回 0
        /// </summary>
        public static int ToInt(this object value)
        {
            if (value == null || value is DBNull)
            {
                return 0;
            }
            // Boxed int is returned directly; enums go through Convert.ToInt32.
            if (value is int intValue)
            {
                return intValue;
            }
            if (value is Enum enumValue)
            {
                return EnumToInt(enumValue);
            }
            if (value is string text)
            {
                text = text.Trim();
                // Integer parsing fails on "1,000" or "12.9", so those fall through to decimal
                // parsing, where NumberStyles.Number accepts thousands separators and a fraction:
                // "1,000" gives 1000 and "-12.9" gives -12.
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int parsed))
                {
                    return parsed;
                }
                return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal number) ? DecimalToInt(number) : 0;
            }
            try
            {
                // Other types such as long, double or bool go through Convert.ToDecimal, e.g. true
                // gives 1, while a DateTime raises InvalidCastException and a double NaN raises
                // OverflowException, both ending as 0.
                return DecimalToInt(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return 0;
            }
        }

        private static int DecimalToInt(decimal number)
        {
            // Truncation is toward zero before the range check, so 3000000000 returns 0 instead of
            // wrapping to a negative int.
            number = decimal.Truncate(number);
            return number < int.MinValue || number > int.MaxValue ? 0 : (int)number;
        }

        /// <summary>
        /// 字符串转为 DateTime（支持 "yyyy-MM-dd HH:mm:ss"、"yyyy/M/d"、"yyyyMMdd" 等格式）；无法转换时返回 DateTime.MinValue
        /// </summary>
        public static DateTime ToDateTime(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return DateTime.MinValue;
            }
            string text = value.Trim();
            // The exact formats are tried first, so compact strings such as eight digits
            // (yyyyMMdd) or fourteen digits (yyyyMMddHHmmss) are read reliably. Free-form parsing
            // follows, first with the current culture and then with the invariant one.
            if (DateTime.TryParseExact(text, DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime result)
                || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out result)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out result))
            {
                return result;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// 转为日期时间：DateTime（含可空）原样返回，字符串按 ToDateTime 解析，整数先按 yyyyMMdd 解析，其余数值按 Excel（OLE 自动化）日期解析；
        /// null 或无法转换时返回 DateTime.MinValue
        /// </summary>
        public static DateTime ToDate(this object value)
        {
            switch (value)
            {
                case null:
                case DBNull _:
                    return DateTime.MinValue;
                case DateTime dateTime:
                    return dateTime;
                case DateTimeOffset dateTimeOffset:
                    // An offset value is converted to local time, so the returned clock time may
                    // differ from the one it was stored with.
                    return dateTimeOffset.LocalDateTime;
                case string text:
                    return text.ToDateTime();
                case int _:
                case long _:
                    // The integer is first rendered as digits and tried through ToDateTime, so
                    // eight- or fourteen-digit values read as compact dates; only if that yields
                    // MinValue is it treated as an OLE Automation serial number.
                    DateTime compact = Convert.ToString(value, CultureInfo.InvariantCulture).ToDateTime();
                    return compact != DateTime.MinValue ? compact : FromOADate(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                case double _:
                case float _:
                case decimal _:
                    return FromOADate(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                default:
                    // Any other type is formatted with the current culture and parsed as a string.
                    return Convert.ToString(value, CultureInfo.CurrentCulture).ToDateTime();
            }
        }

        private static DateTime FromOADate(double oaDate)
        {
            // Values outside this window return MinValue instead of reaching DateTime.FromOADate,
            // which throws for values it cannot represent.
            return oaDate >= -657434.0 && oaDate < 2958466.0 ? DateTime.FromOADate(oaDate) : DateTime.MinValue;
        }

        /// <summary>
        /// 转为 decimal：数值直接转换，字符串按数字解析；null、空串或无法转换时返回 0
        /// </summary>
        public static decimal ToDecimal(this object value)
        {
            if (value == null || value is DBNull)
            {
                return 0m;
            }
            if (value is decimal number)
            {
                return number;
            }
            if (value is string text)
            {
                // Shares TryParseDecimal with IsDecimal, so IsDecimal(s) is true exactly when this
                // branch returns a parsed value.
                return TryParseDecimal(text, out decimal parsed) ? parsed : 0m;
            }
            try
            {
                return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return 0m;
            }
        }

        /// <summary>
        /// decimal 四舍五入保留 digits 位小数
        /// </summary>
        public static decimal ToDecimal(this decimal value, int digits)
        {
            // AwayFromZero rounds midpoints up in magnitude, e.g. 2.345m with 2 digits gives 2.35
            // and -2.345m gives -2.35. Math.Round throws ArgumentOutOfRangeException if digits is
            // outside 0 to 28.
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 转为 double：数值直接转换，字符串按数字解析；null、空串或无法转换时返回 defaultValue
        /// </summary>
        public static double ToDouble(this object value, double defaultValue = 0d)
        {
            if (value == null || value is DBNull)
            {
                return defaultValue;
            }
            if (value is string text)
            {
                text = text.Trim();
                // Both attempts allow exponents and thousands separators, e.g. "1,234.5" gives
                // 1234.5 under the invariant culture; the current culture is tried only if that
                // fails.
                return double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double parsed)
                    || double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out parsed)
                    ? parsed
                    : defaultValue;
            }
            try
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// double 四舍五入保留 digits 位小数
        /// </summary>
        public static double ToDouble(this double value, int digits)
        {
            // Math.Round on double throws ArgumentOutOfRangeException if digits is outside 0 to
            // 15.
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 是否为数字：可带正负号的整数或小数（如 "12"、"-3.5"），不含空格以外的其他字符
        /// </summary>
        public static bool IsNumber(this string value)
        {
            return !string.IsNullOrWhiteSpace(value) && NumberRegex.IsMatch(value.Trim());
        }

        /// <summary>
        /// 是否可转换为 decimal（允许千分位、前后空格）
        /// </summary>
        public static bool IsDecimal(this string value)
        {
            return TryParseDecimal(value, out decimal _);
        }

        private static bool TryParseDecimal(string value, out decimal result)
        {
            result = 0m;
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            string text = value.Trim();
            // NumberStyles.Number permits leading and trailing white space, a leading sign,
            // thousands separators and a decimal point, but no exponent.
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out result)
                || decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out result);
        }

        /// <summary>
        /// 枚举值转为其数值的字符串（如 SexEnum.Male = 1 得到 "1"）
        /// </summary>
        public static string EnumValueToString(this Enum value)
        {
            // The "D" format gives the underlying number even for values with no named member.
            return value.ToString("D");
        }

        /// <summary>
        /// 枚举值转为 int
        /// </summary>
        public static int EnumToInt(this Enum value)
        {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 枚举值转为显示名称：有 [Description] 时取描述，否则取枚举名
        /// </summary>
        public static string EnumToString(this Enum value)
        {
            string name = value.ToString();
            // For a value with no single named member, ToString gives a number or a comma-joined
            // list, GetField finds nothing, and that text is returned as the name.
            FieldInfo field = value.GetType().GetField(name);
            DescriptionAttribute description = field?.GetCustomAttribute<DescriptionAttribute>();
            return description != null ? description.Description : name;
        }

        /// <summary>
        /// 枚举值转为存储用的状态值（其数值的字符串，如 YesNoEnum.YES 得到 "1"），用于与 DTO 的状态字段比较
        /// </summary>
        public static string ExtExtensionsConvert(this Enum value)
        {
            return EnumValueToString(value);
        }
    }
}
