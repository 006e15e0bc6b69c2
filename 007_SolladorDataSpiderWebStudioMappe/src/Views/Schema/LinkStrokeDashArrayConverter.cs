/*
 * Turns a boolean into a dash pattern for link lines: true gives 5 units drawn and 2 units of gap,
 * while false gives an empty collection, which draws solid.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
    public class LinkStrokeDashArrayConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var vv = new DoubleCollection();
            if ((bool)value)
            {
                vv.Add(5);
                vv.Add(2);
            }
            return vv;
        }

        /// <summary>
        /// No real reverse conversion exists; every call returns false.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }

        #endregion
    }
}
