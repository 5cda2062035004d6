/*
 * Inverts a boolean in both directions for WPF bindings. Anything that is not a boolean true, null
 * included, converts to true.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace VELRINIX.PEIS.PEClient.Converters
{
    /// <summary>
    /// 布尔值取反（如 PEType 的 true个人 显示为“团体”未勾选，SexSelected 的 false 显示为“女”选中）
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        public static readonly InverseBooleanConverter Instance = new InverseBooleanConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Example: true gives false, while false, null or a non-boolean such as "x" give true.
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
