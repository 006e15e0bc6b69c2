/*
 * Binds a PaddingMode to a group of radio buttons, where each button's converter parameter holds
 * one mode's internal value. Convert reports whether the bound mode is that button's mode, and
 * ConvertBack returns the mode named by the parameter.
 */
using System;
using System.Windows.Data;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public class PaddingModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null mode or a missing parameter is returned as it is instead of being compared.
            if (value == null || parameter == null)
            {
                return value;
            }

            return ((PaddingMode)value).Value == parameter.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return value;
            }

            // The incoming value's true or false state is not inspected; any non-null value yields
            // the parameter's mode, and an unknown parameter throws from FromValue.
            return PaddingMode.FromValue(parameter.ToString());
        }
    }
}
