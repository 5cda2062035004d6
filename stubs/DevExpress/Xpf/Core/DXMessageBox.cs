// Stand-in for DevExpress.Xpf.Core.DXMessageBox: shows WPF's MessageBox.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    /// <summary>
    /// Shows WPF's standard MessageBox, not the themed dialog DevExpress draws.
    /// </summary>
    public static class DXMessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBox.Show(messageBoxText, caption, button, icon);
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return owner == null
                ? MessageBox.Show(messageBoxText, caption, button, icon)
                : MessageBox.Show(owner, messageBoxText, caption, button, icon);
        }
    }
}
