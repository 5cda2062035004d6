/*
 * Computes age in completed years from a birthday up to DateTime.Today, returning 0 for an unset
 * or future birthday.
 */
using System;

namespace VELRINIX.Infrastructure.Common.Common
{
    /// <summary>
    /// 年龄计算
    /// </summary>
    public static class AgeEntry
    {
        /// <summary>
        /// 按出生日期计算到今天的周岁；出生日期未填（DateTime.MinValue）或晚于今天时返回 0
        /// </summary>
        public static int GetAge(DateTime birthday)
        {
            DateTime today = DateTime.Today;
            if (birthday == DateTime.MinValue || birthday.Date > today)
            {
                return 0;
            }
            int age = today.Year - birthday.Year;
            // The year difference drops by one until this year's birthday is reached, e.g. born on
            // day 15 of month 6 and checked on day 14 of month 6 twenty-four years later gives 24
            // - 1 = 23.
            if (today.Month < birthday.Month || (today.Month == birthday.Month && today.Day < birthday.Day))
            {
                age--;
            }
            return age;
        }
    }
}
