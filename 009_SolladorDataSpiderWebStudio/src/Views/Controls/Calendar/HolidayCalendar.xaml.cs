using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Calendar
{
	public partial class HolidayCalendar : System.Windows.Controls.Calendar
	{
		/// <summary>
		/// Either a plain sequence or one that raises collection-changed events can be assigned;
		/// the callback handles both.
		/// </summary>
		public static readonly DependencyProperty HolidaysProperty = DependencyProperty.Register("Holidays", typeof(IEnumerable<DateTime>), typeof(HolidayCalendar), new PropertyMetadata(OnHolidaysChanged));

		public HolidayCalendar()
		{
			InitializeComponent();
			// The day button style is read from this control's own resources, so the resource key
			// must match.
			CalendarDayButtonStyle = this.Resources["CalendarDayButtonStyle"] as Style;
		}

		public IEnumerable<DateTime> Holidays
		{
			get { return (IEnumerable<DateTime>)GetValue(HolidaysProperty); }
			set { SetValue(HolidaysProperty, value); }
		}

		private static void OnHolidaysChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var calendar = (HolidayCalendar)d;
			/// Holidays에 IEnumerable<DateTime> 타입 객체가 설정
			var holidays = e.NewValue as IEnumerable<DateTime>;
			// Any new sequence replaces the whole holiday set instead of merging with the dates
			// already held.
			if (holidays != null)
			{
				calendar.CrearHolidays();
				calendar.AddHolidays(holidays.ToArray());
			}
			/// Holidays에 INotifyCollectionChanged를 구현한 객체가 설정되면 객체의 변경에 대한 처리
			var observable = e.NewValue as INotifyCollectionChanged;
			if (observable != null)
			{
				// On every collection change the full set is rebuilt from the current Holidays
				// value, so adds, removes and resets all end the same way.
				observable.CollectionChanged += (sender, ev) =>
				{
					var removed = calendar.Holidays;
					if (removed == null)
					{
						return;
					}
					calendar.CrearHolidays();
					calendar.AddHolidays(removed.ToArray());
				};
			}
		}

		private void CrearHolidays()
		{
			this.HolidayCollection.Clear();
		}

		private void AddHolidays(params DateTime[] dates)
		{
			foreach (var date in dates)
			{
				this.HolidayCollection.Add(date);
			}
			Repaint();
		}

		private void RemoveHolidays(params DateTime[] dates)
		{
			foreach (var date in dates)
			{
				this.HolidayCollection.Remove(date);
			}
			Repaint();
		}

		/// <summary>
		/// The collection sits in the control's resources so the day button style can pass the same
		/// instance to the background converter.
		/// </summary>
		private HolidayCollection HolidayCollection
		{
			get { return this.Resources["HolidayCollection"] as HolidayCollection; }
		}

		/// <summary>
		/// Toggling IsTodayHighlighted twice leaves its value unchanged but makes the calendar
		/// redraw its day buttons, so new holiday backgrounds appear.
		/// </summary>
		private void Repaint()
		{
			IsTodayHighlighted = !IsTodayHighlighted;
			IsTodayHighlighted = !IsTodayHighlighted;
		}
	}

	/// <summary>
	/// Only the date part of each value is stored and compared, so 5 May at 09:00 and 5 May at
	/// midnight count as one holiday, and a duplicate add has no effect.
	/// </summary>
	public class HolidayCollection
	{
		private readonly ISet<DateTime> holidaySet = new HashSet<DateTime>();

		#region Public members

		/// <summary>
		/// Adds the date to the holiday list.
		/// </summary>
		/// <param name="holiday">the holiday date.</param>
		public void Add(DateTime holiday)
		{
			this.holidaySet.Add(holiday.Date);
		}

		/// <summary>
		/// Removes the date from the holiday list.
		/// </summary>
		/// <param name="holiday">the holiday date.</param>
		public void Remove(DateTime holiday)
		{
			this.holidaySet.Remove(holiday.Date);
		}

		/// <summary>
		/// Clears the list.
		/// </summary>
		public void Clear()
		{
			this.holidaySet.Clear();
		}

		/// <summary>
		/// Determines whether the date is a holiday.
		/// </summary>
		/// <param name="date">the date.</param>
		/// <returns><code>true</code> if the date is a holiday, otherwise <code>false</code>.</returns>
		public bool Contains(DateTime date)
		{
			return this.holidaySet.Contains(date.Date);
		}

		/// <summary>
		/// Gets the dates.
		/// </summary>
		/// <value>the dates.</value>
		public DateTime[] Dates
		{
			get
			{
				return this.holidaySet.ToArray();
			}
		}

		#endregion
	}
}
