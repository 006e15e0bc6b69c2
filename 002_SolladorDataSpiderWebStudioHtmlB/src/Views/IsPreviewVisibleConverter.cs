/*
 * Two-way converter between IsPreviewVisible and a tab index. True becomes 1 and false becomes 0.
 * Going back, only index 1 gives true, and 0, 2 or any other index gives false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Data;
using System.Globalization;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
	public class IsPreviewVisibleConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			bool isPreviewVisible = (bool)value;
			if (isPreviewVisible)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			int tabIndex = (int)value;
			if (tabIndex == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
