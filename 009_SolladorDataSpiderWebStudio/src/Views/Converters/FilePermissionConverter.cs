/*
 * One-way XAML value converter that turns a bound permission value into display text by converting
 * it to an integer and passing it to FilePermission.ToString.
 */
using System;
using System.Windows.Data;
using Sollador.DataSpider.WebStudio.Models.FileSystem;

namespace Sollador.DataSpider.WebStudio.Views.Converters
{
    public class FilePermissionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value becomes 0, and a non-numeric string throws FormatException.
            int permission = System.Convert.ToInt32(value);
            return FilePermission.ToString(permission);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
