/*
 * Converts numeric text to an int for the binding target, and converts the value back to text.
 * Text that is not an integer gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace VELRINIX.PEIS.PEClient.Converters
{
    /// <summary>
    /// 以文本保存的编号（如 ProjectResultsDTO.DiseaseCode）与列表项的数字编号（如 MedicalAdviceDTO.Number）互转，使下拉框的选中值两边类型一致
    /// </summary>
    public class NumberTextConverter : IValueConverter
    {
        public static readonly NumberTextConverter Instance = new NumberTextConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only strings are parsed: "12" gives 12, while "A1", null or an already boxed int 12
            // give null.
            return int.TryParse(value as string, out var number) ? number : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value becomes its ToString text, so 12 becomes "12"; null stays null.
            return value?.ToString();
        }
    }
}
