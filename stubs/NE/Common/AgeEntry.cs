// Stand-in for NE.Common's AgeEntry: an age as the lab dictionaries write it (the bounds of a reference
// range, e.g. "18", "18Y", "6个月", "3天", "12小时", "1岁6月"), parsed so that it can be compared with a
// patient's age in hours.
using System;
using System.Globalization;

namespace NE.Common
{
    public class AgeEntry
    {
        private const int HoursPerDay = 24;
        private const int HoursPerWeek = 7 * HoursPerDay;
        private const int HoursPerMonth = 30 * HoursPerDay;
        private const int HoursPerYear = 365 * HoursPerDay;

        private AgeEntry(int? totalHours)
        {
            TotalHours = totalHours;
        }

        /// <summary>
        /// The age in hours (a year 365 days, a month 30, a week 7); null when the text gives no age.
        /// </summary>
        public int? TotalHours { get; }

        /// <summary>
        /// Parses an age: numbers, each followed by its unit (Y/y/岁/年, M/月/个月, W/周, D/天/日, H/时/小时);
        /// a number without a unit counts years. Returns null for an empty text, and an entry without
        /// TotalHours for a text that is no age.
        /// </summary>
        public static AgeEntry Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            var s = text.Trim();
            long total = 0;
            var i = 0;
            var any = false;
            while (i < s.Length)
            {
                while (i < s.Length && char.IsWhiteSpace(s[i]))
                {
                    i++;
                }
                if (i >= s.Length)
                {
                    break;
                }
                var start = i;
                while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.'))
                {
                    i++;
                }
                if (i == start || !decimal.TryParse(s.Substring(start, i - start), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var number))
                {
                    return new AgeEntry(null);
                }
                while (i < s.Length && char.IsWhiteSpace(s[i]))
                {
                    i++;
                }
                var hoursPerUnit = ReadUnit(s, ref i);
                if (hoursPerUnit == 0)
                {
                    return new AgeEntry(null);
                }
                total += (long)Math.Round(number * hoursPerUnit, MidpointRounding.AwayFromZero);
                any = true;
            }
            if (!any || total > int.MaxValue)
            {
                return new AgeEntry(null);
            }
            return new AgeEntry((int)total);
        }

        /// <summary>
        /// Reads the unit at position i (moving past it) and returns its hours; no unit (end of text or a
        /// next number) means years; an unknown unit gives 0.
        /// </summary>
        private static int ReadUnit(string s, ref int i)
        {
            if (i >= s.Length || char.IsDigit(s[i]))
            {
                return HoursPerYear;
            }
            string[][] units =
            {
                new[] { "小时", "时", "H", "h" },
                new[] { "个月", "月", "M", "m" },
                new[] { "岁", "年", "Y", "y" },
                new[] { "周", "W", "w" },
                new[] { "天", "日", "D", "d" }
            };
            int[] hours = { 1, HoursPerMonth, HoursPerYear, HoursPerWeek, HoursPerDay };
            for (var u = 0; u < units.Length; u++)
            {
                foreach (var unit in units[u])
                {
                    if (string.CompareOrdinal(s, i, unit, 0, unit.Length) == 0)
                    {
                        i += unit.Length;
                        return hours[u];
                    }
                }
            }
            return 0;
        }
    }
}
