/*
 * Holds the editable state of one custom calendar: its name, the chosen base calendar, a list of
 * holiday dates and its periodic holidays, and raises PropertyChanged as they change. The
 * constructor seeds the base-calendar list with a shared "no holiday" entry and copies the names
 * already in use. Initialize then either loads an existing calendar in edit mode or picks a new
 * name in add mode. Only after Initialize does a change of SelectedIndex merge the last base
 * calendar's dates into Holidays or remove them, and every holiday change replaces the whole
 * Holidays collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Calendar;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Calendar;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar
{
	public class CalendarModel : INotifyPropertyChanged
	{
		#region fields

		/// <summary>
		/// Names the calendar name must not equal; the Name setter throws a ValidationException on
		/// a match.
		/// </summary>
		readonly List<String> nameList;
		readonly ObservableCollection<BaseCalendar> baseCalendars;
		readonly ObservableCollection<PeriodicHoliday> periodicHolidays;

		bool initialized;
		EditMode mode;
		String name;
		Int32 selectedIndex;
		ObservableCollection<DateTime> holidays;

		/// <summary>
		/// Shared sentinel entry; IsBaseCalendarUsed compares entries to it by reference, so only
		/// this instance means no base calendar.
		/// </summary>
		static readonly BaseCalendar noHolidayCalendar = new BaseCalendar()
		{
			Name = CalendarStrings.NoHoliday,
			Holidays = new DateTime[] { }
		};

		#endregion

		#region Event

		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		#endregion

		#region constructor

		public CalendarModel(String[] names)
		{
			this.baseCalendars = new ObservableCollection<BaseCalendar>
			{
				noHolidayCalendar,
			};
			this.periodicHolidays = new ObservableCollection<PeriodicHoliday>();
			this.nameList = new List<String>(names);
			this.Holidays = new ObservableCollection<DateTime>();
		}

		#endregion

		#region public methods

		public void Initialize( CustomCalendar calendar )
		{
			if ( calendar != null )
			{
				this.mode = EditMode.Edit;
				// The name is removed before Name is set below, otherwise CheckDuplication would
				// reject the calendar's unchanged name.
				this.nameList.Remove( calendar.Name );    //check the duplication of the name only when adding new one

				this.Name = calendar.Name;

				// Selection happens while initialized is still false, so SetHolidays returns
				// early; the saved dates come only from the AddHolidays call below.
				this.SelectedIndex = calendar.IsBaseCalendarUsed ?
					this.baseCalendars.Count - 1 : this.baseCalendars.IndexOf( noHolidayCalendar );

				this.AddHolidays( calendar.Holidays );
				foreach (var item in calendar.PeriodicHolidays)
				{
					this.periodicHolidays.Add( item );
				}
			}
			else
			{
				this.mode = EditMode.Add;
				this.Name = new NamingManager( this.nameList.ToArray() ).NewName( CalendarStrings.NewCalendar );
			}

			this.initialized = true;
		}

		#endregion

		#region public properties

		[CustomValidation( typeof( FileNameValidator ), "ValidateFileName" )]
		[Required( ErrorMessageResourceType = typeof( CalendarStrings ), ErrorMessageResourceName = "CalendarNameRequiredErrorMessage" )]
		public String Name
		{
			get
			{
				return this.name;
			}
			set
			{
				// Attribute checks run first, then the duplicate check; if either throws, the old
				// name stays and no notification is raised.
				ValidationUtil.ValidateProperty( this, value, "Name" );

				this.CheckDuplication(value);

				this.name = value;

				this.NotifyPropertyChanged( "Name" );
			}
		}

		public Int32 SelectedIndex
		{
			get
			{
				return this.selectedIndex;
			}
			set
			{
				this.selectedIndex = value;
				this.NotifyPropertyChanged("SelectedIndex");

				this.SetHolidays();
			}
		}

		/// <summary>
		/// Every holiday edit assigns a new collection here instead of changing the old one, so
		/// bound views learn of it through the "Holidays" notification.
		/// </summary>
		public ObservableCollection<DateTime> Holidays
		{
			get
			{
				return this.holidays;
			}
			set
			{
				this.holidays = value;
				this.NotifyPropertyChanged( "Holidays" );
			}
		}

		public EditMode Mode
		{
			get
			{
				return this.mode;
			}
		}

		public ObservableCollection<BaseCalendar> BaseCalendars
		{
			get
			{
				return this.baseCalendars;
			}
		}

		public ObservableCollection<PeriodicHoliday> PeriodicHolidays
		{
			get
			{
				return this.periodicHolidays;
			}
		}

		public Boolean IsBaseCalendarUsed
		{
			get
			{
				// An index outside BaseCalendars makes the indexer throw
				// ArgumentOutOfRangeException.
				return ( this.BaseCalendars[ this.selectedIndex ] != noHolidayCalendar );
			}
		}

		public String[] PeriodicHolidayNames
		{
			get
			{
				List<string> names = new List<string>();

				foreach (var periodicHoliday in this.periodicHolidays)
				{
					names.Add( periodicHoliday.Name );
				}

				return names.ToArray();
			}
		}

		#endregion

		#region method

		/// <summary>
		/// Appends without removing duplicates, so adding a date already present leaves two equal
		/// entries.
		/// </summary>
		public void AddHolidays(IEnumerable<DateTime> dates)
		{
			List<DateTime> newHolidays = new List<DateTime>(this.Holidays);
			newHolidays.AddRange(dates);
			this.Holidays = new ObservableCollection<DateTime>(newHolidays);
		}

		/// <summary>
		/// List.Remove drops only the first equal entry for each date, so a date held twice and
		/// removed once keeps one copy.
		/// </summary>
		public void RemoveHolidays(IEnumerable<DateTime> dates)
		{
			List<DateTime> newHolidays = new List<DateTime>(this.Holidays);

			foreach (DateTime date in dates)
				newHolidays.Remove(date);
			
			this.Holidays = new ObservableCollection<DateTime>(newHolidays);
		}


		void CheckDuplication(String value)
		{
			if (nameList.Contains(value))
			{
				throw new ValidationException(CalendarStrings.DuplicateCalendarErrorMessage);
			}
		}

		void SetHolidays()
		{
			if (this.initialized == false)
				return;

			// Always takes the last base calendar, whichever entry is selected; only whether the
			// selection is the no-holiday entry decides between adding and removing its dates.
			BaseCalendar calendar = this.BaseCalendars[this.BaseCalendars.Count - 1];
			
			if (this.IsBaseCalendarUsed)
				this.AddHolidays(calendar.Holidays);
			else
				this.RemoveHolidays(calendar.Holidays);
		}

		void NotifyPropertyChanged( String propertyName )
		{
			this.PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
		}

		#endregion
	}
}
