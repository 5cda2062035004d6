using System.Configuration;

namespace VELRINIX.PEIS.Tests.Support
{
    /// <summary>
    /// Writes appSettings of the test host's configuration file, as the client's settings would hold them.
    /// </summary>
    public static class AppSettings
    {
        private static readonly object Sync = new object();

        public static void Set(string key, string value)
        {
            lock (Sync)
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // Remove before Add, because Add on a key that already exists appends the new
                // value to the old one. A null value leaves the key removed.
                config.AppSettings.Settings.Remove(key);
                if (value != null)
                {
                    config.AppSettings.Settings.Add(key, value);
                }
                config.Save(ConfigurationSaveMode.Modified);
                // Drops the cached section, so the next read of the appSettings comes from the
                // file just saved.
                ConfigurationManager.RefreshSection("appSettings");
            }
        }
    }
}
