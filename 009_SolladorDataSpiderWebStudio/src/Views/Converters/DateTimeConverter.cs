/*
 * Formats a DateTime for display, turning null, and any value equal to DateTimeUtil.JavaEpoch in
 * universal time, into an empty string. Otherwise the parameter's text is used as the format, or
 * yyyy/MM/dd HH:mm:ss when there is no parameter. Conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.Converters {

    public class DateTimeConverter : IValueConverter {

        private const string DefaultFormat = "yyyy/MM/dd HH:mm:ss";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null) {
                return "";
            }
            var dt = (DateTime) value;
            if (dt.ToUniversalTime() == DateTimeUtil.JavaEpoch) {
                return "";
            }
            return parameter == null ? dt.ToString(DefaultFormat) : dt.ToString(parameter.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }

    }
}
