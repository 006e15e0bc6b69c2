/*
 * Chooses the text brush for a calendar date by its day of week: Saturday and Sunday each get
 * their own color, and every other day gets a dark default. Only the DayOfWeek of the bound
 * DateTime is used, the parameter is ignored, and ConvertBack throws.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Calendar
{
	public class DateForegroundConverter : IValueConverter
	{
		#region IValueConverter Implementations

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The value must be a DateTime; null or any other type fails the unboxing cast.
			var date = (DateTime)value;
			switch (date.DayOfWeek)
			{
				case DayOfWeek.Saturday:
					return new SolidColorBrush(Color.FromArgb(0xFF, 0x33, 0x99, 0xFF));
				case DayOfWeek.Sunday:
					return new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0x66, 0x00));
				default:
					return new SolidColorBrush(Color.FromArgb(0xFF, 0x33, 0x33, 0x33));
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
