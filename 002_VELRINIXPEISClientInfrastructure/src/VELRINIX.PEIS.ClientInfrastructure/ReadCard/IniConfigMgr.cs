/*
 * Looks up string settings in Card.ini in the application's base directory. Every call scans the
 * file line by line, with no caching. A missing file, missing section or missing key all give back
 * defaultValue.
 */
using System;
using System.IO;

namespace VELRINIX.PEIS.ClientInfrastructure.ReadCard
{
    /// <summary>
    /// 读卡配置（程序目录下的 Card.ini）
    /// </summary>
    public static class IniConfigMgr
    {
        /// <summary>
        /// 配置文件路径
        /// </summary>
        public static string FilePath => Path.Combine(AppContext.BaseDirectory, "Card.ini");

        /// <summary>
        /// 读取 [section] 下 key 的值，没有时返回 defaultValue
        /// </summary>
        public static string GetConfig(string section, string key, string defaultValue)
        {
            if (!File.Exists(FilePath))
            {
                return defaultValue;
            }
            var inSection = false;
            foreach (var raw in File.ReadAllLines(FilePath))
            {
                var line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // Every header resets inSection, so a key is matched only under the header it
                    // follows. Section names compare case-insensitively, and a repeated section is
                    // searched again.
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                }
                else if (inSection && line.Contains("=") && !line.StartsWith(";"))
                {
                    // Only the first = splits the line, and lines starting with ; are skipped. For
                    // Port = COM=3 under the right section, the key is Port and the value is
                    // COM=3. An empty value after = returns an empty string, not defaultValue.
                    var index = line.IndexOf('=');
                    if (string.Equals(line.Substring(0, index).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        return line.Substring(index + 1).Trim();
                    }
                }
            }
            return defaultValue;
        }
    }
}
