/*
 * Formats a DateTime as a start time for display. A value equal to DateTimeUtil.JavaEpoch in UTC
 * is shown as the not-started text instead. Converting back throws NotSupportedException.
 */
using System;
using System.Windows.Data;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.TaskManager;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.TaskManager
{
	public class StartTimeConverter : IValueConverter
	{
		/// <summary>
		/// In this custom pattern, the '/' and ':' characters are replaced by the culture's own
		/// date and time separators.
		/// </summary>
		private const string Format = "yyyy/MM/dd HH:mm:ss";

		public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			DateTime time = (DateTime) value;
			if (time.ToUniversalTime() == DateTimeUtil.JavaEpoch)
			{
				return TaskManagerStrings.QueueOrderNotStarted;
			}
			return time.ToString( Format, culture );
		}

		public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			throw new NotSupportedException();
		}
	}
}
