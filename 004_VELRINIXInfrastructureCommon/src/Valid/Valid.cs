/*
 * Checks the formats of Chinese identity document numbers. The 18-character resident ID is checked
 * step by step: the first 17 characters must be digits, then the province prefix, the birth date
 * and a weighted checksum. Every other document type is matched by one precompiled regex through a
 * shared helper. That helper rejects null or empty input and trims the value before matching.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace VELRINIX.Infrastructure.Common.Valid
{
    /// <summary>
    /// 证件号码校验
    /// </summary>
    public static class Valid
    {
        /// <summary>
        /// 身份证前两位（省级行政区代码）
        /// </summary>
        private const string ProvinceCodes = "11,12,13,14,15,21,22,23,31,32,33,34,35,36,37,41,42,43,44,45,46,50,51,52,53,54,61,62,63,64,65,71,81,82,91";

        /// <summary>
        /// 身份证前 17 位的加权因子
        /// </summary>
        private static readonly int[] IdCardWeights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };

        /// <summary>
        /// 加权和除以 11 的余数对应的校验码
        /// </summary>
        private const string IdCardCheckCodes = "10X98765432";

        private static readonly Regex PassportRegex = new Regex(@"^[A-Za-z]{1,2}\d{7,8}$|^\d{9}$", RegexOptions.Compiled);

        private static readonly Regex OfficerCardRegex = new Regex(@"^[\u4E00-\u9FA5]{1,2}字第\d{4,8}号$", RegexOptions.Compiled);

        private static readonly Regex HongKongAndMacaoRegex = new Regex(@"^[HMhm](\d{8}|\d{10})$", RegexOptions.Compiled);

        /// <summary>
        /// A letter after the digits passes only inside both parentheses; a bare trailing letter
        /// fails.
        /// </summary>
        private static readonly Regex TaiWanRegex = new Regex(@"^(\d{8}|\d{10})(\([A-Za-z]\))?$", RegexOptions.Compiled);

        /// <summary>
        /// 校验 18 位居民身份证号：省份代码、出生日期、末位校验码（末位可为 X/x）
        /// </summary>
        public static bool VerifyIDCardNo(string idCardNo)
        {
            // The resident ID is not trimmed, unlike the regex-checked numbers, so surrounding
            // spaces make the length check fail.
            if (string.IsNullOrEmpty(idCardNo) || idCardNo.Length != 18)
            {
                return false;
            }
            int sum = 0;
            // The checksum is summed during the digit check, so any non-digit among the first 17
            // characters returns false before the sum is used.
            for (int i = 0; i < 17; i++)
            {
                if (idCardNo[i] < '0' || idCardNo[i] > '9')
                {
                    return false;
                }
                sum += (idCardNo[i] - '0') * IdCardWeights[i];
            }
            // Both characters are digits, so the substring can only match a whole entry of the
            // comma-separated list and never span a comma.
            if (ProvinceCodes.IndexOf(idCardNo.Substring(0, 2), StringComparison.Ordinal) < 0)
            {
                return false;
            }
            // Characters 7 to 14 hold the birth date; an impossible date such as 20230230 fails
            // parsing, and so does any date after today or before 1900.
            if (!DateTime.TryParseExact(idCardNo.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime birthday)
                || birthday > DateTime.Today || birthday.Year < 1900)
            {
                return false;
            }
            // For 110000199001010005 the weighted sum is 95, 95 % 11 = 7, and index 7 of the table
            // is '5', so the ID passes; upper-casing lets a final x match X.
            return char.ToUpperInvariant(idCardNo[17]) == IdCardCheckCodes[sum % 11];
        }

        /// <summary>
        /// 校验护照号：1~2 位字母加 7~8 位数字（如 E00000001），或 9 位数字
        /// </summary>
        public static bool VerifyofPassportCardNo(string cardNo)
        {
            return IsMatch(PassportRegex, cardNo);
        }

        /// <summary>
        /// 校验军官证号：如 甘字第0100000号
        /// </summary>
        public static bool VerifyofFicialCardNo(string cardNo)
        {
            return IsMatch(OfficerCardRegex, cardNo);
        }

        /// <summary>
        /// 校验港澳居民来往内地通行证号：H 或 M 加 8 位或 10 位数字（如 M10000000）
        /// </summary>
        public static bool VerifyofHongKongAndMacaoCardNo(string cardNo)
        {
            return IsMatch(HongKongAndMacaoRegex, cardNo);
        }

        /// <summary>
        /// 校验台湾居民来往大陆通行证号：8 位或 10 位数字，可带括号字母（如 10000000(B)）
        /// </summary>
        public static bool VerifyofTaiWanCardNo(string cardNo)
        {
            return IsMatch(TaiWanRegex, cardNo);
        }

        private static bool IsMatch(Regex regex, string value)
        {
            // Trimming only affects the match: " E1234567 " passes, and the caller's string is
            // unchanged.
            return !string.IsNullOrEmpty(value) && regex.IsMatch(value.Trim());
        }
    }
}
