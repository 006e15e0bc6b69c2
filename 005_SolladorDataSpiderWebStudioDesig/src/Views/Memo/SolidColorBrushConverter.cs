namespace Sollador.DataSpider.WebStudio.Designer.Views.Memo
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;

    /// <summary>
    /// SolidColorBrushConverter
    /// </summary>
    public class SolidColorBrushConverter : IValueConverter
    {
        /// <summary>
        /// Convert Color to SolidColorBrush
        /// </summary>
        /// <param name="value">Color</param>
        /// <param name="targetType">SolidColorBrush</param>
        /// <param name="parameter">null</param>
        /// <param name="culture">null</param>
        /// <returns>SolidColorBrush</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws when the value is not a Color, including when it is null. A new
            // brush is created on every call.
            var colorValue = (Color) value;
            return new SolidColorBrush(colorValue);
        }

        /// <summary>
        /// Convet SolidColorBrush to Color
        /// </summary>
        /// <param name="value">SolidColorBrush</param>
        /// <param name="targetType">Color</param>
        /// <param name="parameter">null</param>
        /// <param name="culture">null</param>
        /// <returns>Color</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only SolidColorBrush is accepted; other brush types throw at the cast, and null
            // throws when reading Color.
            var brushValue = (SolidColorBrush)value;
            return brushValue.Color;
        }
    }
}
