/*
 * Maps a boolean binding value to an opacity, so deleted items draw at half opacity and all others
 * draw fully opaque.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ProjectExplorer
{
    /// <summary>
    /// DeleteがonのときOpacityを0.5にする
    /// </summary>
    public class DeletedOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed directly, so the binding must supply a bool.
            if ((bool)value)
            {
                return 0.5;
            }
            return 1.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
