/*
 * Shows a small always-on-top notice near the bottom-right of the work area, and the notice closes
 * itself after three seconds. The three public extension methods take the title as the receiving
 * string and differ only in the text colour. All three run through Show on the application
 * dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace VELRINIX.PEIS.PEClient.Extensions
{
    /// <summary>
    /// 右下角自动关闭的提示窗
    /// </summary>
    public static class NotificationExtensions
    {
        public static void WarningNotificationWindow(this string title, string message)
        {
            Show(title, message, Brushes.DarkOrange);
        }

        public static void FailNotificationWindow(this string title, string message)
        {
            Show(title, message, Brushes.Red);
        }

        public static void SuccessNotificationWindow(this string title, string message)
        {
            Show(title, message, Brushes.Green);
        }

        private static void Show(string title, string message, Brush brush)
        {
            // Invoke runs synchronously on the UI thread, so a caller on a worker thread waits
            // until the window is shown. Without a current Application, nothing appears.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                var area = SystemParameters.WorkArea;
                // A width of 320 placed at Right - 330 leaves a 10-pixel gap at the right edge.
                // ShowActivated false keeps focus in the current window. Each call opens its own
                // window at the same spot.
                var window = new Window
                {
                    Title = title,
                    Content = new TextBlock { Text = message, Foreground = brush, Margin = new Thickness(16), TextWrapping = TextWrapping.Wrap },
                    Width = 320,
                    SizeToContent = SizeToContent.Height,
                    Topmost = true,
                    ShowActivated = false,
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.Manual,
                    Left = area.Right - 330,
                    Top = area.Bottom - 160
                };
                // Each notice gets its own timer, and the tick handler stops it so it fires only
                // once.
                var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    window.Close();
                };
                window.Show();
                timer.Start();
            });
        }
    }
}
