/*
 * Converter for one-way bindings that reports whether a MountType value matches a string given as
 * the binding parameter; ConvertBack is unsupported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount
{
    public class MountTypeBoolConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or parameter is passed through unchanged instead of becoming false.
            if (value == null || parameter == null)
                return value;

            // The value must be a MountType, or the cast throws.
            string string1 = MountTypeUtil.ConvertToString((MountType)value);

            // True only when the string form equals parameter.ToString() exactly.
            return string1 == parameter.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
