/*
 * Converts a yearly holiday pattern into indexes into the shared option lists and back again.
 * Initialize takes either a DateDefinition (month and day of month) or a DayOfWeekDefinition
 * (month, ordinal and weekday) and stores the index of each matching option. CreateDefinition
 * reverses this by reading the option values at the stored indexes and passing them to
 * HolidayPattern.CreateDefinition. The IsDateBase flag chooses which of the two sets of indexes is
 * used. Initialize does not change IsDateBase, so the caller has to set it to match the definition
 * it passes in.
 */
using System;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models.Calendar;
using static Sollador.DataSpider.WebStudio.Models.Calendar.HolidayPattern;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar {
	public class YearlyPatternViewModel : INotifyPropertyChanged {
		public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
		private bool isDateBase = true;

		public bool IsDateBase {
			get { return this.isDateBase; }
			set { this.isDateBase = value; NotifyPropertyChanged("IsDateBase"); }
		}

		/// <summary>
		/// The lists come from static arrays on Option, so every instance indexes the same lists.
		/// </summary>
		public Option[] Months {
			get { return Option.Months; }
		}

		/// <summary>
		/// The date form and the weekday form keep separate month indexes, so switching IsDateBase
		/// does not lose the month chosen on the other form.
		/// </summary>
		private int selectedIndex_Months_Date;
		public int SelectedIndex_Months_Date {
			get { return this.selectedIndex_Months_Date; }
			set { this.selectedIndex_Months_Date = value; NotifyPropertyChanged("SelectedIndex_Months_Date"); }
		}

		public Option[] DaysOfMonth {
			get { return Option.DaysOfMonth; }
		}

		private int selectedIndex_DaysOfMonth;
		public int SelectedIndex_DaysOfMonth {
			get { return this.selectedIndex_DaysOfMonth; }
			set { this.selectedIndex_DaysOfMonth = value; NotifyPropertyChanged("SelectedIndex_DaysOfMonth"); }
		}

		private int selectedIndex_Months_DayOfWeek;
		public int SelectedIndex_Months_DayOfWeek {
			get { return this.selectedIndex_Months_DayOfWeek; }
			set { this.selectedIndex_Months_DayOfWeek = value; NotifyPropertyChanged("SelectedIndex_Months_DayOfWeek"); }
		}

		public Option[] Ordinals {
			get { return Option.Ordinals; }
		}

		private int selectedIndex_Ordinals;
		public int SelectedIndex_Ordinals {
			get { return this.selectedIndex_Ordinals; }
			set { this.selectedIndex_Ordinals = value; NotifyPropertyChanged("SelectedIndex_Ordinals"); }
		}

		public Option[] DaysOfWeek {
			get { return Option.DaysOfWeek; }
		}

		private int selectedIndex_DaysOfWeek;
		public int SelectedIndex_DaysOfWeek {
			get { return this.selectedIndex_DaysOfWeek; }
			set { this.selectedIndex_DaysOfWeek = value; NotifyPropertyChanged("SelectedIndex_DaysOfWeek"); }
		}

		public void Initialize(IPatternDefinition definition) {
			// Any definition that is not a DateDefinition goes to the cast below. A different type
			// makes that cast throw, and null fails when its Month is read.
			var dateDefinition = definition as DateDefinition;
			if (dateDefinition != null) {
				SelectedIndex_Months_Date = Option.IndexOf(Months, dateDefinition.Month);
				SelectedIndex_DaysOfMonth = Option.IndexOf(DaysOfMonth, dateDefinition.DayOfMonth);
			} else {
				var dayOfWeekDefinition = (DayOfWeekDefinition)definition;
				SelectedIndex_Months_DayOfWeek = Option.IndexOf(Months, dayOfWeekDefinition.Month);
				SelectedIndex_Ordinals = Option.IndexOf(Ordinals, dayOfWeekDefinition.Ordinal);
				SelectedIndex_DaysOfWeek = Option.IndexOf(DaysOfWeek, dayOfWeekDefinition.DayOfWeek);
			}
		}


		/// <summary>
		/// Each stored index must lie within its array, or the lookup throws. An index that was
		/// never set is 0, which selects the first option of that list.
		/// </summary>
		public IPatternDefinition CreateDefinition() {
			// The backing field is read directly, so the branch follows the last value assigned to
			// IsDateBase, whether or not Initialize was called.
			if (this.isDateBase) {
				return HolidayPattern.CreateDefinition(
					Months[this.selectedIndex_Months_Date].Value,
					DaysOfMonth[this.selectedIndex_DaysOfMonth].Value);
			} else {
				// The three-argument overload builds the weekday-based form, for example month,
				// ordinal and weekday such as the second Monday of a given month.
				return HolidayPattern.CreateDefinition(
					Months[this.selectedIndex_Months_DayOfWeek].Value,
					Ordinals[this.selectedIndex_Ordinals].Value,
					DaysOfWeek[this.selectedIndex_DaysOfWeek].Value);
			}
		}

		private void NotifyPropertyChanged(string propertyName) {
			this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
