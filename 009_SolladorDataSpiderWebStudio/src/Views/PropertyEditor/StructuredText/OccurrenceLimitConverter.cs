/*
 * Maps a bool unlimited flag to a two-item selector index and back: false is index 0 (limited) and
 * true is index 1 (unlimited).
 */
using System;
using System.Windows.Data;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public class OccurrenceLimitConverter : IValueConverter
    {
        private const int INDEX_LIMITED = 0;
        private const int INDEX_UNLIMITED = 1;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or not a bool.
            bool isUnlimited = (bool)value;
            return isUnlimited ? INDEX_UNLIMITED : INDEX_LIMITED;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int index = (int)value;
            switch (index)
            {
                case INDEX_LIMITED:
                    return false;
                case INDEX_UNLIMITED:
                    return true;
                default:
                    // Any index other than 0 or 1, e.g. -1 for an empty selection, is rejected
                    // rather than mapped to a flag.
                    throw new ArgumentException(string.Format("unknown index: {0}", index));
            }
        }
    }
}
