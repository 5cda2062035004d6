// Stand-in for DevExpress.Xpf.WindowsUI.WinUIMessageBox: shows WPF's MessageBox.
using System.Windows;

namespace DevExpress.Xpf.WindowsUI
{
    /// <summary>
    /// Shows WPF's standard MessageBox, not DevExpress's Windows UI style message box.
    /// </summary>
    public static class WinUIMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBox.Show(messageBoxText, caption, button, icon);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon,
            MessageBoxResult defaultResult, MessageBoxOptions options)
        {
            return MessageBox.Show(messageBoxText, caption, button, icon, defaultResult, options);
        }
    }
}
