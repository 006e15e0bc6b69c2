/*
 * Bridges a date control and a SimpleProperty that stores the date as text. The constructor parses
 * the stored text by trying three slash-separated formats in turn. Assigning Date writes the text
 * back, using a format chosen by IsPickerVisible and UpDownFormat. A single error message is
 * reported through INotifyDataErrorInfo.
 */
using System.Collections;
using System.ComponentModel;
using System;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class DateFieldViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        private readonly SimpleProperty property;
        private DateTime date;
        private string errorMessage;
        private bool isUpDownVisible;
        private DateUpDownFormat upDownFormat;

        public DateFieldViewModel(SimpleProperty property)
        {
            this.property = property;
            // When the value is null or empty, Date starts at today, and nothing is written back
            // until Date is assigned.
            if (string.IsNullOrEmpty(property.Value))
            {
                date = DateTime.Today;
            }
            else
	        {
                try
                {
                    // The escaped slashes are literal, and InvariantCulture fixes the digits, so a
                    // value needs a four-digit year, then month, then day.
                    date = DateTime.ParseExact(property.Value, "yyyy\\/MM\\/dd", System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    try
                    {
                        // Fallback for values that start with a literal "0000" in place of the
                        // year and carry only month and day.
                        date = DateTime.ParseExact(property.Value, "0000\\/MM\\/dd", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        // Last fallback, with literal zeros for both year and month. If this parse
                        // fails too, the FormatException leaves the constructor.
                        date = DateTime.ParseExact(property.Value, "0000\\/00\\/dd", System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        public DateTime Date
        {
            get { return date; }
            set
            {
                // Assigning an equal date does nothing, so neither a write-back nor a notification
                // happens.
                if (date != value)
                {
                    date = value;
                    UpdatePropertyValue();
                    NotifyPropertyChanged("Date");
                }
            }
        }

        /// <summary>
        /// Defaults to true, so the full year/month/day format is used until the view turns the
        /// picker off.
        /// </summary>
        private bool isPickerVisible = true;

        public bool IsPickerVisible
        {
            get { return isPickerVisible; }
            set
            {
                isPickerVisible = value;
                NotifyPropertyChanged("IsPickerVisible");
            }
        }

        public bool IsUpDownVisible
        {
            get { return isUpDownVisible; }
            set
            {
                isUpDownVisible = value;
                NotifyPropertyChanged("IsUpDownVisible");
            }
        }

        public DateUpDownFormat UpDownFormat
        {
            get { return upDownFormat; }
            set
            {
                upDownFormat = value;
                NotifyPropertyChanged("UpDownFormat");
            }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value;
                // Raises ErrorsChanged only for "Date". Because GetErrors ignores propertyName,
                // the same message is returned for any name asked.
                ErrorsChanged(this, new DataErrorsChangedEventArgs("Date"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = (sender, e) => { };

        /// <summary>
        /// An iterator that yields nothing when there is no error, and otherwise yields only the
        /// single message.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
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

        private void UpdatePropertyValue()
        {
            // The format stays null when the picker is hidden and UpDownFormat is neither
            // MonthAndDay nor DayOnly. ToString(null) then uses DateTime's default general format.
            string format = null;
            if (IsPickerVisible)
            {
                format = "yyyy\\/MM\\/dd";
            }
            else
            {
                switch (UpDownFormat)
                {
                    case DateUpDownFormat.MonthAndDay:
                        // Matches the constructor's second parse format, so a value written here
                        // is read back by its fallback.
                        format = "0000\\/MM\\/dd";
                        break;
                    case DateUpDownFormat.DayOnly:
                        format = "0000\\/00\\/dd";
                        break;
                }
            }
            property.Value = date.ToString(format);
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
