/*
 * Maps a mount-type code string to its localized display label for one-way bindings; ConvertBack
 * is unsupported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Mount;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount
{
    /// <summary>
    /// A converter to convert mount type to string.
    /// </summary>
    public class MountTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return value;

            // A non-string value becomes null here and, like any unknown code, falls to default.
            // So "lsfs", "xyz" and a non-string all show the SimpleLFS label, while "elfs" and
            // "dbfs" get their own labels.
            switch (value as string)
            {
                case "lsfs":
                default:
                    return MountStrings.MountTypeSimpleLFS;
                case "elfs":
                    return MountStrings.MountTypeExtendedLFS;
                case "dbfs":
                    return MountStrings.MountTypeDBFS;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
