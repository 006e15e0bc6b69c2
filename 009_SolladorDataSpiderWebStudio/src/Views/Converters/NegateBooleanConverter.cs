/*
 * XAML value converter that inverts a bound boolean in both directions of a binding.
 */
using System;
using System.Windows.Data;

namespace Sollador.DataSpider.WebStudio.Views.Converters
{
    public class NegateBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws on null or non-bool values, so the bound source must be a
            // plain bool.
            var boolean = (bool)value;
            return !boolean;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var boolean = (bool) value;
            return !boolean;
        }
    }
}
