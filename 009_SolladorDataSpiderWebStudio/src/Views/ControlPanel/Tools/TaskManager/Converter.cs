/*
 * One-way binding converters for the task manager view. One turns a timestamp into whole seconds
 * elapsed, and the other turns a queue position into display text. Both throw from ConvertBack.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.TaskManager;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.TaskManager
{
	public class IdleSecondConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var dateTime = (DateTime)value;
			// Elapsed milliseconds are rounded to a long and then integer-divided. For example,
			// 2,999.6 ms rounds to 3,000 and shows as 3. A future time gives a negative count.
			return System.Convert.ToInt64((DateTime.Now - dateTime).TotalMilliseconds) / 1000;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	public class QueueOrderConverter : IValueConverter
	{
		/// <summary>
		/// Position 0 means the task is executing; any other value, e.g. 2, is inserted into the
		/// waiting text.
		/// </summary>
		private const int QueueOrderExecuing = 0;

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var queueOrder = (int) value;
			switch (queueOrder)
			{
				case QueueOrderExecuing:
					return TaskManagerStrings.QueueOrderExecuting;
				default:
					return String.Format(TaskManagerStrings.QueueOrderWaiting, queueOrder);
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
