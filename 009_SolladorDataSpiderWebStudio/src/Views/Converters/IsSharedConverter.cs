/*
 * XAML value converter that shows a localized shared label for a true flag and an empty string
 * otherwise; going back, null or empty text maps to null and anything else goes through
 * Convert.ToBoolean.
 */
using System;
using System.Windows.Data;
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Views.Converters
{
    public class IsSharedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value converts to false.
            bool isShared = System.Convert.ToBoolean(value);
            return isShared ? StudioStrings.SharedLabel : "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value == null || string.IsNullOrEmpty(value.ToString()) ? null : (object) System.Convert.ToBoolean(value);
        }
    }
}
