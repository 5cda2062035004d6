/*
 * Static wrappers around DevExpress DXMessageBox.Show that fix the caption, buttons and icon for
 * common dialogs: delete confirmation, warning, confirmation, info and error. Each hands back the
 * MessageBoxResult so callers can branch on Yes/No or OK.
 */
using DevExpress.Xpf.Core;
using System.Windows;

namespace VELRINIX.PEIS.ClientInfrastructure.Extensions
{
    public static class MessageBoxExtensions
    {
        /// <summary>
        /// 删除确认
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static MessageBoxResult DeleteWarn(string content)
        {
            // YesNo buttons with an exclamation icon; callers should go ahead with the deletion
            // only on MessageBoxResult.Yes.
            return DXMessageBox.Show(content, "确认删除", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// 提示
        /// </summary>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="button"></param>
        /// <returns></returns>
        public static MessageBoxResult Warn(string title, string content, MessageBoxButton button)
        {
            // Warn takes the title before the content, but Show takes the content first, so the
            // order is reversed when passing them on; the caller also chooses the buttons.
            return DXMessageBox.Show(content, title, button, MessageBoxImage.Exclamation);
        }
        /// <summary>
        /// 确认信息
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static MessageBoxResult Confrim(string content)
        {
            // Same YesNo buttons as DeleteWarn, but with an information icon and a neutral
            // caption.
            return DXMessageBox.Show(content, "确认信息", MessageBoxButton.YesNo, MessageBoxImage.Information);
        }

        /// <summary>
        /// info信息
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static MessageBoxResult Info(string content)
        {
            return DXMessageBox.Show(content, "提示", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// 错误
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static MessageBoxResult Error(string content)
        {
            return DXMessageBox.Show(content, "出现错误", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
