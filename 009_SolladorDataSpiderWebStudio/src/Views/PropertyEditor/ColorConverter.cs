/*
 * Converts a string holding a signed 32-bit ARGB integer into a solid brush, for one-way bindings
 * only. Null or text that does not parse gives one shared transparent brush.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
	/// <summary>
	/// 정수 문자열을 Brush로 변환
	/// </summary>
	public class ColorConverter : IValueConverter
	{
		private static readonly SolidColorBrush TRANSPARENT_BRUSH = new SolidColorBrush(Color.FromArgb(0,0,0,0));

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			int argb = 0;
			bool parsed = int.TryParse((string)value, out argb);
			if (!parsed)
			{
				return TRANSPARENT_BRUSH;
			}

			// "X8" writes the value as eight hex digits, with negatives in two's complement, so
			// -16776961 becomes FF0000FF: alpha 255, red 0, green 0, blue 255.
			string hex = argb.ToString("X8");

			byte a = System.Convert.ToByte(hex.Substring(0, 2), 16);
			byte r = System.Convert.ToByte(hex.Substring(2, 2), 16);
			byte g = System.Convert.ToByte(hex.Substring(4, 2), 16);
			byte b = System.Convert.ToByte(hex.Substring(6, 2), 16);

			return new SolidColorBrush(Color.FromArgb(a, r, g, b));
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
