/*
 * XAML value converter that shows a byte count as a digit-grouped number followed by a unit label
 * chosen by the converter parameter, and parses edited text back into a long.
 */
using System;
using System.Windows.Data;
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Views.Converters
{
    public class FileSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return "";
            long size;
            // The parse result is ignored, so text that is not an integer is shown as 0.
            long.TryParse(value.ToString(), out size);
            string unit = GetUnitString(parameter);
            // For example, 1234567 with parameter "Bytes" gives "1,234,567" followed by the
            // localized byte unit; grouping follows the current culture, not the culture argument.
            return string.Format("{0:#,0}" + unit, size);
        }

        private static string GetUnitString(object parameter)
        {
            string param = (string) parameter;
            switch (param)
            {
                case "Bytes": return StudioStrings.ByteUnit;
                default: return param;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            long size;
            bool converted = Int64.TryParse((string)value, out size);
            // Text that does not parse comes back as null rather than 0.
            return converted ? (object) size : null;
        }
    }
}
