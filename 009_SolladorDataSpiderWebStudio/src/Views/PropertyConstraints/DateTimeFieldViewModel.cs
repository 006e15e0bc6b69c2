/*
 * Splits a SimpleProperty's text into separate Date and Time bindings. The stored text is the
 * DateTime formatted with dateFormatPattern, followed by a two-character "00" suffix. Nothing is
 * loaded until DateFormatPattern is first set. From then on, changes flow both ways: a
 * PropertyValueChanged event re-syncs Date and Time, and each setter rewrites the property by
 * merging its own half with the other half taken from the stored value. Errors are reported
 * against both Date and Time.
 */
using System.Collections;
using System.ComponentModel;
using System;
using System.Globalization;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class DateTimeFieldViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        private readonly SimpleProperty property;
        private DateTime date;
        private DateTime time;
        private string dateFormatPattern;
        private string errorMessage;

        public DateTimeFieldViewModel(SimpleProperty property)
        {
            this.property = property;
            // The handler casts e.NewValue to SimpleProperty and re-reads Date and Time from it.
            this.property.PropertyValueChanged += (s, e) => SetDateTime((SimpleProperty)e.NewValue);
        }

        public string DateFormatPattern
        {
            get { return dateFormatPattern; }
            set
            {
                // Only the first assignment is accepted, and later ones are ignored. That first
                // assignment also loads the initial Date and Time.
                if (dateFormatPattern == null)
                {
                    dateFormatPattern = value;
                    SetDateTime(property);
                }
            }
        }

        public DateTime Date
        {
            get { return date; }
            set
            {
                if (date != value)
                {
                    date = value;
                    UpdateDateValue();
                    NotifyPropertyChanged("Date");
                }
            }
        }

        public DateTime Time
        {
            get { return time; }
            set
            {
                if (time != value)
                {
                    time = value;
                    UpdateTimeValue();
                    NotifyPropertyChanged("Time");
                }
            }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value;
                // Raises the event for both bound names, because GetErrors returns the same
                // message whatever name is asked.
                ErrorsChanged(this, new DataErrorsChangedEventArgs("Date"));
                ErrorsChanged(this, new DataErrorsChangedEventArgs("Time"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = (sender, e) => { };

        public System.Collections.IEnumerable GetErrors(string propertyName)
        {
            if (HasErrors)
            {
                yield return ErrorMessage;
            }
        }

        public bool HasErrors
        {
            get { return errorMessage != null; }
        }

        private void SetDateTime(SimpleProperty property)
        {
            if (!string.IsNullOrEmpty(property.Value))
            {
                var dt = this.ToDateTime(property);
                // Comparing only the calendar parts means a change in time alone does not reassign
                // Date, and so does not trigger a redundant write-back.
                if (date.Year != dt.Year || date.Month != dt.Month || date.Day != dt.Day)
                {
                    Date = dt;
                }
                if (time.Hour != dt.Hour || time.Minute != dt.Minute || time.Second != dt.Second)
                {
                    Time = dt;
                }
            }
            else
            {
                // Both fields become midnight today. The Date setter writes the property first, so
                // the Time setter then finds a non-empty value and takes its date part from it.
                Date = DateTime.Today;
                Time = DateTime.Today;
            }
        }

        private void UpdateDateValue()
        {
            DateTime dt;
            if (!string.IsNullOrEmpty(property.Value))
            {
                var original = ToDateTime(property);
                // Replaces only the year, month and day, and keeps the time of day already stored
                // in the property rather than the one in the time field. Anything below seconds is
                // dropped.
                dt = new DateTime(date.Year, date.Month, date.Day, original.Hour, original.Minute, original.Second);
            }
            else
            {
                // With nothing stored yet, both halves come from the fields.
                dt = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
            }
            property.Value = ToPropertyValue(dt);
        }

        private void UpdateTimeValue()
        {
            DateTime dt;
            if (!string.IsNullOrEmpty(property.Value))
            {
                var original = ToDateTime(property);
                // Mirrors UpdateDateValue: the stored date is kept and only hours, minutes and
                // seconds come from the time field.
                dt = new DateTime(original.Year, original.Month, original.Day, time.Hour, time.Minute, time.Second);
            }
            else
            {
                dt = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
            }
            property.Value = ToPropertyValue(dt);
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        private DateTime ToDateTime(SimpleProperty property)
        {
            // Strips the two characters that ToPropertyValue appends. With the pattern "HHmm", for
            // example, "093000" becomes "0930" before parsing. A value shorter than two characters
            // throws ArgumentOutOfRangeException.
            var value = property.Value.Substring(0, property.Value.Length - 2);
            return DateTime.ParseExact(value, dateFormatPattern, CultureInfo.InvariantCulture);
        }

        private string ToPropertyValue(DateTime dateTime)
        {
            // Appends "00" so that ToDateTime can strip it again and the value survives a round
            // trip.
            return dateTime.ToString(dateFormatPattern, CultureInfo.InvariantCulture) + "00";
        }
    }
}
