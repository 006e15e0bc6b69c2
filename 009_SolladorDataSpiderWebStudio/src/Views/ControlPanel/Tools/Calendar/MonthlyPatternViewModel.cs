/*
 * Defines the selectable options for holiday patterns and the view model for the monthly part of
 * one. Option pairs an integer value with a display label, and its static properties build the
 * day-of-month, ordinal, day-of-week and month lists through OptionUtil, a new array on each
 * access. MonthlyPatternViewModel keeps the form state for two kinds of monthly rule, one by day
 * of the month and one by an ordinal plus a day of the week, storing list choices as indexes into
 * those arrays. Initialize turns a stored definition into values and indexes, and CreateDefinition
 * maps the indexes back to option values to build a new definition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.WebStudio.Models.Calendar;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Calendar;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar
{
    public struct Option
    {
        readonly int value;
        readonly string label;

        public Option( int value, string label )
        {
            this.value = value;
            this.label = label;
        }

        public int Value
        {
            get
            {
                return this.value;
            }
        }

        public string Label
        {
            get
            {
                return this.label;
            }
        }

        public static Option[] DaysOfMonth
        {
            get
            {
                return OptionUtil.CreateDayOfMonthOptions();
            }
        }

        public static Option[] Ordinals
        {
            get
            {
                return OptionUtil.CreateOrdinalOptions();
            }
        }

        public static Option[] DaysOfWeek
        {
            get
            {
                return OptionUtil.CreateDayOfWeekOptions();
            }
        }

		public static Option[] Months
		{
			get
			{
				return OptionUtil.CreateMonthOptions();
			}
		}

        /// <summary>
        /// Linear search returning the index of the first option whose Value matches, or -1 when
        /// none does; in DaysOfMonth, value 15 gives index 14.
        /// </summary>
        public static int IndexOf( Option[] options, int value )
        {
            for ( int i = 0; i < options.Length; i++ )
            {
                if ( options[i].Value == value )
                {
                    return i;
                }
            }

            return -1;
        }

        static class OptionUtil
        {
            static readonly int firstDayOfMonth = 1;
            static readonly int lastDayOfMonth = 31;

            public static Option[] CreateDayOfMonthOptions()
            {
                List<Option> options = new List<Option>();

                // Both bounds are inclusive, giving 31 options for days 1 to 31, each labelled
                // with its number.
                for ( int day = firstDayOfMonth; day < lastDayOfMonth + 1; day++ )
                {
                    options.Add( new Option( day, day.ToString() ) );
                }

                return options.ToArray();
            }

            public static Option[] CreateOrdinalOptions()
            {
                return new Option[]
                {
                    new Option( 1, CalendarStrings.First ),
                    new Option( 2, CalendarStrings.Second ),
                    new Option( 3, CalendarStrings.Third ),
                    new Option( 4, CalendarStrings.Fourth ),
                    new Option( 5, CalendarStrings.Fifth )
                };
            }

            public static Option[] CreateDayOfWeekOptions()
            {
                // Weekday values run from 1 for Sunday to 7 for Saturday.
                return new Option[]
                {
                    new Option( 1, CalendarStrings.Sunday ),
                    new Option( 2, CalendarStrings.Monday ),
                    new Option( 3, CalendarStrings.Tuesday ),
                    new Option( 4, CalendarStrings.Wednesday ),
                    new Option( 5, CalendarStrings.Thursday ),
                    new Option( 6, CalendarStrings.Friday ),
                    new Option( 7, CalendarStrings.Saturday )
                };
            }

            public static Option[] CreateMonthOptions()
            {
                // Month values are zero-based, January being 0, unlike the 1-based day and ordinal
                // lists.
                return new Option[]
                {
                    new Option( 0, CalendarStrings.January ),
                    new Option( 1, CalendarStrings.February ),
                    new Option( 2, CalendarStrings.March ),
                    new Option( 3, CalendarStrings.April ),
                    new Option( 4, CalendarStrings.May ),
                    new Option( 5, CalendarStrings.June ),
                    new Option( 6, CalendarStrings.July ),
                    new Option( 7, CalendarStrings.August ),
                    new Option( 8, CalendarStrings.September ),
                    new Option( 9, CalendarStrings.October ),
                    new Option( 10, CalendarStrings.November ),
                    new Option( 11, CalendarStrings.December )
                };
            }
        }
    }

	public class MonthlyPatternViewModel : INotifyPropertyChanged
	{
		#region Fields

		/// <summary>
		/// Holds the errors for the two NumOfMonth properties; HolidayPatternConfigViewModel
		/// listens to its ValidationExecuted event.
		/// </summary>
		readonly ValidationService validationService = new ValidationService();

		/// <summary>
		/// The defaults pick date-based mode with 1 for both counts, and the zero indexes select
		/// the first entry of each list: day 1, the first ordinal and Sunday.
		/// </summary>
		bool isDateBase = true;
		int numOfMonth_Date = 1;
		int selectedIndex_DaysOfMonth;
		int numOfMonth_DayOfWeek = 1;
		int selectedIndex_Ordinals;
		int selectedIndex_DaysOfWeek;

		#endregion

		#region Events

		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		#endregion

		#region Constructors
		public MonthlyPatternViewModel() { }
		#endregion

		#region Public Properties

		public ValidationService ValidationService
		{
			get
			{
				return this.validationService;
			}
		}

		/// <summary>
		/// Checks only the property that the current mode uses, so an invalid value left in the
		/// other mode's field is ignored.
		/// </summary>
		public bool HasErrors
		{
			get
			{
				return this.IsDateBase ? 
					this.validationService.GetErrors( "NumOfMonth_Date" ).Count != 0 : this.validationService.GetErrors( "NumOfMonth_DayOfWeek" ).Count != 0;
			}
		}

		public bool IsDateBase
		{
			get
			{
				return this.isDateBase;
			}
			set
			{
				// No validation runs here; HolidayPatternConfigViewModel sets this from its
				// IsDateBaseChanged handler.
				this.isDateBase = value;
				this.NotifyPropertyChanged( "IsDateBase" );
			}
		}

		/// <summary>
		/// The Range attribute rejects values below 1; the setter checks it through
		/// ValidationUtil.ValidateProperty before the field changes.
		/// </summary>
		[Range( 1, Int32.MaxValue, ErrorMessageResourceType = typeof( CalendarStrings ), ErrorMessageResourceName = "NotIntErrorMessage" )]
		public int NumOfMonth_Date
		{
			get
			{
				return this.numOfMonth_Date;
			}
			set
			{
				ValidationUtil.ValidateProperty( this, value, "NumOfMonth_Date" );
				this.numOfMonth_Date = value;
				this.NotifyPropertyChanged( "NumOfMonth_Date" );
			}
		}

		public Option[] DaysOfMonth
		{
			get
			{
				return Option.DaysOfMonth;                
			}
		}

		/// <summary>
		/// An index into DaysOfMonth, not the day itself; index 0 is day 1.
		/// </summary>
		public int SelectedIndex_DaysOfMonth
		{
			get
			{
				return this.selectedIndex_DaysOfMonth;
			}
			set
			{
				this.selectedIndex_DaysOfMonth = value;
				this.NotifyPropertyChanged( "SelectedIndex_DaysOfMonth" );
			}
		}

		/// <summary>
		/// Same rule as NumOfMonth_Date, for the ordinal-and-weekday mode.
		/// </summary>
		[Range( 1, Int32.MaxValue, ErrorMessageResourceType = typeof( CalendarStrings ), ErrorMessageResourceName = "NotIntErrorMessage" )]
		public int NumOfMonth_DayOfWeek
		{
			get
			{
				return this.numOfMonth_DayOfWeek;
			}
			set
			{
				ValidationUtil.ValidateProperty( this, value, "NumOfMonth_DayOfWeek" );
				this.numOfMonth_DayOfWeek = value;
				this.NotifyPropertyChanged( "NumOfMonth_DayOfWeek" );
			}
		}

		public Option[] Ordinals
		{
			get
			{
			    return Option.Ordinals;
			}
		}

		/// <summary>
		/// Like the weekday index below, an index into its list that CreateDefinition turns into
		/// the option value.
		/// </summary>
		public int SelectedIndex_Ordinals
		{
			get
			{
				return this.selectedIndex_Ordinals;
			}
			set
			{
				this.selectedIndex_Ordinals = value;
				this.NotifyPropertyChanged( "SelectedIndex_Ordinals" );
			}
		}

		public Option[] DaysOfWeek
		{
			get
			{
                return Option.DaysOfWeek;
			}
		}

		public int SelectedIndex_DaysOfWeek
		{
			get
			{
				return this.selectedIndex_DaysOfWeek;
			}
			set
			{
				this.selectedIndex_DaysOfWeek = value;
				this.NotifyPropertyChanged( "SelectedIndex_DaysOfWeek" );
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Assigns through the property setters, so values are validated and change notifications
		/// raised; IsDateBase is not set here and comes from the parent view model.
		/// </summary>
		public void Initialize( HolidayPattern.IPatternDefinition definition )
		{
			if ( definition is HolidayPattern.DateDefinition )
			{
				HolidayPattern.DateDefinition d = ( HolidayPattern.DateDefinition ) definition;

				this.NumOfMonth_Date = d.Month;
                // A day not found in the list stores -1.
                this.SelectedIndex_DaysOfMonth = Option.IndexOf(this.DaysOfMonth, d.DayOfMonth);
			}
			else
			{
				// Any definition that is not a DateDefinition is cast to DayOfWeekDefinition, and
				// another type throws InvalidCastException.
				HolidayPattern.DayOfWeekDefinition d = ( HolidayPattern.DayOfWeekDefinition ) definition;

				this.NumOfMonth_DayOfWeek = d.Month;
                this.SelectedIndex_Ordinals = Option.IndexOf(this.Ordinals, d.Ordinal);
                this.SelectedIndex_DaysOfWeek = Option.IndexOf(this.DaysOfWeek, d.DayOfWeek);
			}
		}

		/// <summary>
		/// Only the mode chosen by isDateBase is read. Example: with isDateBase false,
		/// NumOfMonth_DayOfWeek 1, ordinal index 1 and weekday index 6, the call receives 1, 2 and
		/// 7.
		/// </summary>
		public HolidayPattern.IPatternDefinition CreateDefinition()
		{
			if ( this.isDateBase )
			{
				// With numOfMonth_Date 3 and day index 14, this passes 3 and 15.
				return HolidayPattern.CreateDefinition( this.numOfMonth_Date, this.DaysOfMonth[this.selectedIndex_DaysOfMonth].Value );
			}
			else
			{
                return HolidayPattern.CreateDefinition(this.numOfMonth_DayOfWeek, this.Ordinals[this.selectedIndex_Ordinals].Value, this.DaysOfWeek[this.selectedIndex_DaysOfWeek].Value);
			}
		}

		#endregion

		#region Private Methods

		void NotifyPropertyChanged( string propertyName )
		{
			// PropertyChanged starts as an empty delegate, so raising it needs no null check.
			this.PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
		}

		#endregion
	}
}
