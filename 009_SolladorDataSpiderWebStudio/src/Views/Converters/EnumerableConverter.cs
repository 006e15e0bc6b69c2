/*
 * Shows a sequence as one string, joining each item's text with a separator taken from the binding
 * parameter, or ", " when that is null or empty. Conversion back is not supported.
 */
using System.Collections;
using System.Text;
using System.Windows.Data;

namespace Sollador.DataSpider.WebStudio.Views.Converters {

    public class EnumerableConverter : IValueConverter {

        public const string DefaultSeparator = ", ";

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var enumerable = (IEnumerable) value;
            var separator = (string) parameter;
            separator = string.IsNullOrEmpty(separator) ? DefaultSeparator : separator;
            return Concat(enumerable, separator);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Enumerable에 값들을 문자열로 변경하고 separator로 연결하여 반환한다. 값이 null이면 빈 문자열로 변경한다.
        /// </summary>
        /// <param name="enumerable"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static string Concat(IEnumerable enumerable, string separator = DefaultSeparator) {
            var count = 0;
            var builder = new StringBuilder();
            foreach (var value in enumerable) {
                count++;
                builder.Append(value).Append(separator);
            }
            // Only a non-empty sequence has a trailing separator to cut. Items 1, null and 3 with
            // ", " give "1, , 3", because a null item appends nothing, and an empty sequence gives
            // an empty string.
            if (count > 0) {
                builder.Remove(builder.Length - separator.Length, separator.Length);
            }
            return builder.ToString();
        }

    }

}
