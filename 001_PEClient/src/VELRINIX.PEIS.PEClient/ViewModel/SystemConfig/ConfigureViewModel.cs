/*
 * Lets the user edit the service address and printer name from the executable's appSettings, and
 * writes both back to the config file when SaveCmd runs.
 */
using System.Configuration;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.PEClient.Extensions;

namespace VELRINIX.PEIS.PEClient.ViewModel.SystemConfig
{
    /// <summary>
    /// 本机配置（程序配置文件中的服务地址与打印机）
    /// </summary>
    public class ConfigureViewModel : BaseViewModel
    {
        /// <summary>
        /// These initialisers read the values once, when the view model is built; a missing key
        /// gives null.
        /// </summary>
        private string _systemUrl = ConfigurationManager.AppSettings["SystemUrl"];
        private string _printer = ConfigurationManager.AppSettings["Printer"];

        /// <summary>
        /// 服务地址
        /// </summary>
        public string SystemUrl
        {
            get { return _systemUrl; }
            set { _systemUrl = value; RaisePropertyChanged("SystemUrl"); }
        }

        /// <summary>
        /// 打印机
        /// </summary>
        public string Printer
        {
            get { return _printer; }
            set { _printer = value; RaisePropertyChanged("Printer"); }
        }

        /// <summary>
        /// 保存到程序配置文件
        /// </summary>
        public RelayCommand SaveCmd => new RelayCommand(() =>
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Removing the key first means the saved entry holds only the new value.
            config.AppSettings.Settings.Remove("SystemUrl");
            config.AppSettings.Settings.Add("SystemUrl", SystemUrl);
            config.AppSettings.Settings.Remove("Printer");
            config.AppSettings.Settings.Add("Printer", Printer);
            // Modified mode writes only the settings that changed.
            config.Save(ConfigurationSaveMode.Modified);
            // Without this refresh, later AppSettings reads in this process would keep returning
            // the cached old values.
            ConfigurationManager.RefreshSection("appSettings");
            "提示".SuccessNotificationWindow("保存成功，服务地址在下次启动时生效");
        });
    }
}
