using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Sollador.DataSpider.WebStudio.Views.Converters {

    public class BooleanToVisibilityConverter : IValueConverter {

        /// <summary>
        /// Boolean을 Visibility로 변경한다.
        /// parameter가 null이면 true가 Visible이고, parameter가 true이면 false가 Visible이다.
        /// </summary>
        /// <param name="value">Boolean 값이어야 한다.</param>
        /// <param name="targetType">Visibility에 대응되므로 의미가 없다.</param>
        /// <param name="parameter">null이면 true가 Visible이고, true이면 false가 Visible이다.</param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Negates only when the parameter is a string that parses as true; a string that is
            // not "true" or "false" makes bool.Parse throw.
            var strParam = parameter as string;
            var isNegate = !string.IsNullOrEmpty(strParam) && bool.Parse(strParam);
            // A null or non-bool value throws here.
            var boolValue = (bool) value;
            boolValue = isNegate ? !boolValue : boolValue;
            return boolValue ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            var strParam = parameter as string;
            var isNegate = !string.IsNullOrEmpty(strParam) && bool.Parse(strParam);
            // Every Visibility other than Visible maps to false before the negation.
            var boolValue = (Visibility) value == Visibility.Visible;
            boolValue = isNegate ? !boolValue : boolValue;
            return boolValue;
        }

    }

}
