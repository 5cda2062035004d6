/*
 * Builds an uppercase pinyin initials code from Chinese text: ASCII letters and digits are kept,
 * other ASCII is dropped, and each CJK ideograph becomes one initial. A character is first encoded
 * as GB2312 and its two-byte code is looked up in the boundary table. If that fails, its position
 * under Chinese collation is compared with a list of reference characters. Either source may be
 * missing at run time, in which case its step is skipped, and characters with no result are
 * dropped.
 */
using System;
using System.Globalization;
using System.Text;

namespace VELRINIX.Infrastructure.Common.Extensions
{
    /// <summary>
    /// 汉字转拼音首字母（用于生成检索用的拼音简码）
    /// </summary>
    public static class PinYinExtensions
    {
        /// <summary>
        /// 拼音首字母，与 GB2312 一级汉字区位码分界对应（一级汉字按拼音排序）
        /// </summary>
        private const string Initials = "ABCDEFGHJKLMNOPQRSTWXYZ";

        /// <summary>
        /// 各首字母在 GB2312 一级汉字中的起始区位码（高字节*256+低字节），最后一项为一级汉字结束位置之后
        /// </summary>
        private static readonly int[] Gb2312Bounds =
        {
            45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 49062, 49324, 49896,
            50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52980, 53689, 54481, 55290
        };

        /// <summary>
        /// 不在 GB2312 一级汉字内的汉字（二级字、生僻字），按中文拼音排序与各首字母的第一个字比较得出首字母
        /// </summary>
        private const string CollationBounds = "阿八擦搭讹发嘎哈讥咔垃妈拿哦趴七然撒他挖夕丫匝";

        /// <summary>
        /// Null when GB2312 cannot be created; GetInitial then relies on collation alone.
        /// </summary>
        private static readonly Encoding Gb2312 = CreateGb2312();

        /// <summary>
        /// Null when no usable Chinese collation exists; together with a null encoding, every
        /// ideograph is dropped.
        /// </summary>
        private static readonly CompareInfo ChineseCompare = CreateChineseCompare();

        /// <summary>
        /// 取字符串的拼音首字母（大写）：汉字转为首字母，英文字母和数字原样保留，其余字符（空格、标点等）忽略
        /// 如 "体检中心A区" 得到 "TJZXA"
        /// </summary>
        public static string PinYin(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            var builder = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                // ASCII characters never reach GetInitial; letters and digits are copied
                // unchanged, while spaces and punctuation are skipped.
                if (c < 128)
                {
                    if (char.IsLetterOrDigit(c))
                    {
                        builder.Append(c);
                    }
                    continue;
                }
                char initial = GetInitial(c);
                if (initial != '\0')
                {
                    builder.Append(initial);
                }
            }
            return builder.ToString();
        }

        private static char GetInitial(char c)
        {
            if (!IsChinese(c))
            {
                return '\0';
            }
            if (Gb2312 != null)
            {
                byte[] bytes = Gb2312.GetBytes(new[] { c });
                // A character GB2312 cannot encode becomes a one-byte replacement, so only a true
                // two-byte code takes this path.
                if (bytes.Length == 2)
                {
                    int code = bytes[0] * 256 + bytes[1];
                    // The last table entry is an exclusive end, so codes outside the table's span
                    // go to the collation fallback.
                    if (code >= Gb2312Bounds[0] && code < Gb2312Bounds[Gb2312Bounds.Length - 1])
                    {
                        // Takes the last boundary not greater than the code; because of the
                        // exclusive end, the index stays within the 23 initials.
                        int index = Array.FindLastIndex(Gb2312Bounds, bound => code >= bound);
                        return Initials[index];
                    }
                }
            }
            if (ChineseCompare != null)
            {
                string text = c.ToString();
                // Scans from the last reference character down and returns the first one the
                // character sorts at or after. Anything sorting before the second entry falls
                // through to 'A'.
                for (int i = CollationBounds.Length - 1; i > 0; i--)
                {
                    if (ChineseCompare.Compare(text, CollationBounds[i].ToString()) >= 0)
                    {
                        return Initials[i];
                    }
                }
                return Initials[0];
            }
            return '\0';
        }

        private static bool IsChinese(char c)
        {
            // Covers the CJK Unified Ideographs, Extension A and Compatibility Ideographs blocks;
            // other characters, such as full-width punctuation, yield '\0' and are dropped.
            return (c >= '\u4E00' && c <= '\u9FFF') || (c >= '\u3400' && c <= '\u4DBF') || (c >= '\uF900' && c <= '\uFAFF');
        }

        private static Encoding CreateGb2312()
        {
            try
            {
                // Code-page encodings such as GB2312 are available on .NET Core only after this
                // provider is registered; GetEncoding throws ArgumentException if the name is
                // still unknown.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                return Encoding.GetEncoding("GB2312", EncoderFallback.ReplacementFallback, DecoderFallback.ReplacementFallback);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// 中文（拼音）排序规则；运行环境不支持时（如全球化固定模式）返回 null
        /// </summary>
        private static CompareInfo CreateChineseCompare()
        {
            try
            {
                CompareInfo compareInfo = CultureInfo.GetCultureInfo("zh-CN").CompareInfo;
                // A collation that does not put these sample characters in pinyin order is
                // rejected, so the fallback never applies a non-pinyin ordering.
                return compareInfo.Compare("阿", "八") < 0 && compareInfo.Compare("八", "匝") < 0 ? compareInfo : null;
            }
            catch (CultureNotFoundException)
            {
                return null;
            }
        }
    }
}
