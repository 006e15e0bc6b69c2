/*
 * A binding converter that yields true when a string equals the converter parameter. Converting
 * back, true yields the parameter and anything else leaves the source unset.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Sollador.DataSpider.WebStudio.Views.Converters
{
    public class StringToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or any non-string value converts to false.
            if (!(value is string))
            {
                return false;
            }

            string contentType = (string) value;
            string param = parameter as string;
            // Case-sensitive equality; a null or non-string parameter makes param null, so the
            // result is false.
            return contentType.Equals(param);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is bool))
            {
                return DependencyProperty.UnsetValue;
            }

            // False returns UnsetValue, so the binding leaves the source value unchanged.
            return (bool) value ? parameter : DependencyProperty.UnsetValue;
        }
    }
}
