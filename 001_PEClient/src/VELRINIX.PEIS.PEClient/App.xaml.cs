/*
 * Starts the client: registers code-page encodings, initializes the view-model locator, waits for
 * it to finish, then shows the login window.
 */
using System.Text;
using System.Threading;
using System.Windows;
using VELRINIX.PEIS.PEClient.View;
using VELRINIX.PEIS.PEClient.ViewModel;

namespace VELRINIX.PEIS.PEClient
{
    /// <summary>
    /// 程序入口：初始化视图模型管理类后打开登录窗口
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // 读卡器按 GB2312 解码持卡人信息
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            ViewModelLocator.Initialization();
            // Blocks the UI thread, polling every 50 ms, until the locator reports
            // IsInitialization; the login window appears only after that.
            while (!ViewModelLocator.IsInitialization)
            {
                Thread.Sleep(50);
            }
            new LoginView().Show();
        }
    }
}
