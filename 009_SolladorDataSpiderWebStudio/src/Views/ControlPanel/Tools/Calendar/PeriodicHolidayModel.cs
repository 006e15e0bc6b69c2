/*
 * Holds the editable fields of a periodic holiday form and raises PropertyChanged for every setter
 * so that bound controls stay in sync. Fields start with defaults: the three flags are on, both
 * dates are today, and the count is 10. Name and Count are passed to
 * ValidationUtil.ValidateProperty before they are stored, and they carry Required and Range
 * attributes. IsDateBase also raises its own IsDateBaseChanged event with the old and new values.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.Calendar;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar {
	public class PeriodicHolidayModel : INotifyPropertyChanged {
		/// <summary>
		/// Both events start with an empty handler, so they can be raised without a null check even
		/// when nothing has subscribed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
		public event EventHandler<ValueChangedEventArgs<bool>> IsDateBaseChanged = (sender, e) => { };

		[Required(ErrorMessageResourceType = typeof(CalendarStrings), ErrorMessageResourceName="HolidayNameRequiredErrorMessage")]
		public string Name {
			get { return this.name; }
			set {
				// Validation runs before the assignment, so if it throws, the field keeps its old
				// value and no PropertyChanged is raised.
				ValidationUtil.ValidateProperty(this, value, "Name");
				this.name = value;
				NotifyPropertyChanged("Name");
			}
		}

		public bool IsMonthly {
			get { return this.isMonthly; }
			set {
				this.isMonthly = value;
				NotifyPropertyChanged("IsMonthly");
			}
		}

		public bool IsDateBase {
			get { return this.isDateBase; }
			set {
				// The old value is captured before the assignment so that IsDateBaseChanged can
				// report the transition. The event fires even when the new value equals the old
				// one.
				bool oldValue = this.isDateBase;
				this.isDateBase = value;
				NotifyPropertyChanged("IsDateBase");
				IsDateBaseChanged(this, new ValueChangedEventArgs<bool>(oldValue, this.isDateBase));
			}
		}

		public bool IsRepetition {
			get { return isRepetition; }
			set {
				this.isRepetition = value;
				NotifyPropertyChanged("IsRepetition");
			}
		}

		public DateTime StartDate {
			get { return this.startDate; }
			set { this.startDate = value; NotifyPropertyChanged("StartDate"); }
		}

		/// <summary>
		/// The accepted range is 1 to int.MaxValue, so a value of 0 or any negative count falls
		/// outside it.
		/// </summary>
		[Range(1, int.MaxValue, ErrorMessageResourceType = typeof(CalendarStrings), ErrorMessageResourceName="NotIntErrorMessage")]
		public int Count {
			get { return this.count; }
			set {
				// The check comes first here too, so a rejected count leaves the previous count in
				// place.
				ValidationUtil.ValidateProperty(this, value, "Count");
				this.count = value;
				NotifyPropertyChanged("Count");
			}
		}

		public DateTime EndDate {
			get { return this.endDate; }
			set { this.endDate = value; NotifyPropertyChanged("EndDate"); }
		}

		private void NotifyPropertyChanged(string propertyName) {
			this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		private bool isMonthly = true;
		private bool isDateBase = true;
		private bool isRepetition = true;
		/// <summary>
		/// DateTime.Today is read once per instance when it is constructed, so a model created just
		/// before midnight keeps that day's date.
		/// </summary>
		private DateTime startDate = DateTime.Today;
		private int count = 10;
		private DateTime endDate = DateTime.Today;
		private string name;
	}
}
