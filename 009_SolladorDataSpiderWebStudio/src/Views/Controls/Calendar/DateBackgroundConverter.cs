/*
 * Picks the background brush for a calendar date. The ConverterParameter must be a
 * HolidayCollection: dates it contains get a tinted brush, and all other dates get white.
 * Conversion is one-way, and ConvertBack throws.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Calendar
{
	public class DateBackgroundConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var date = (DateTime)value;
			// A null parameter makes the Contains call throw, and a parameter of any other type
			// fails the cast.
			var holidays = (HolidayCollection)parameter;
			if (!holidays.Contains(date))
				return new SolidColorBrush(Colors.White);
			return new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0xE4, 0xC4));
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
