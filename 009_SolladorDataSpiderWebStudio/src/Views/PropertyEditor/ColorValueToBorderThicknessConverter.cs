/*
 * Gives a border width of "1" when the value parses as an integer and "0" otherwise. This is the
 * same test ColorConverter uses, so a border appears only where that converter yields a real
 * colour rather than the transparent brush.
 */
using System;
using System.Windows.Data;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
	/// <summary>
	/// 정수를 Thickness로 변환
	/// </summary>
	public class ColorValueToBorderThicknessConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			int argb = 0;
			bool parsed = int.TryParse((string)value, out argb);
			if (!parsed)
			{
				return "0";
			}

			return "1";
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
