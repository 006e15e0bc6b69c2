/*
 * Edits a string property that holds a time of day, using a time picker. TimeEditor creates a
 * TimeField bound to a TimeFieldViewModel. SetConstraint then sets the picker's display format,
 * the popup selection mode and an error message from the field constraint. A change in the picker
 * is pushed into the view model's Time, which writes the property in "HH:mm:ss" form and zeroes
 * the seconds when the popup offers only hours and minutes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{

    public class TimeEditor : FieldConstraintEditor
    {
        public TimeEditor(Property property, EditorContext context)
            : base(property, context)
        { }
            
        protected override Control CreateControl()
        {
            // ViewModel is assigned only here, and SetConstraint uses both it and Control, so the
            // control must be created first.
            this.ViewModel = new TimeFieldViewModel(this.SimpleProperty);

            var field = new TimeField() { DataContext = this.ViewModel };

            field.TimePicker.ValueChanged += this.OnTimePickerValueChanged;

            return field;
        }

        public override void SetConstraint(FieldConstraint constraint)
        {
            base.SetConstraint(constraint);

            // The display format follows the enabled parts; for example, hours and minutes only
            // gives "HH:mm".
            this.TimeField.TimePicker.Format = new CustomTimeFormat(CreateFormatString(constraint));

            this.ViewModel.PopupMode = GetPopupTimeSelectionMode(constraint);
            // A null message clears the error reported for Time.
            this.ViewModel.ErrorMessage = constraint.HasError ? constraint.ErrorMessage : null;
        }

        void OnTimePickerValueChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            // Forces the picker's Value binding to write into the view model as soon as the value
            // changes.
            this.TimeField.TimePicker.GetBindingExpression(TimePicker.ValueProperty).UpdateSource();
        }

        SimpleProperty SimpleProperty
        {
            get { return (SimpleProperty)this.Property; }
        }

        TimeField TimeField
        {
            get { return (TimeField)this.Control; }
        }

        TimeFieldViewModel ViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// Joins the enabled parts with colons: all three give "HH:mm:ss", seconds alone gives
        /// "ss", and none gives an empty string.
        /// </summary>
        static string CreateFormatString(FieldConstraint constraint)
        {
            var items = new List<string>();

            // hourEnabled
            if ((bool)constraint["hourEnabled"])
            {
                items.Add("HH");
            }

            // minuteEnabled
            if ((bool)constraint["minuteEnabled"])
            {
                items.Add("mm");
            }

            // secondEnabled
            if ((bool)constraint["secondEnabled"])
            {
                items.Add("ss");
            }

            return String.Join(":", items);
        }

        static PopupTimeSelectionMode GetPopupTimeSelectionMode(FieldConstraint constraint)
        {
            // The popup offers seconds only when the constraint enables them; otherwise it is
            // limited to hours and minutes.
            if ((bool)constraint["secondEnabled"])
            {
                return PopupTimeSelectionMode.AllowSecondsSelection;
            }

            return PopupTimeSelectionMode.HoursAndMinutesOnly;
        }
    }

    /// <summary>
    /// Holds the edited time, copies it into the property on each change, and reports the
    /// constraint's error message against Time.
    /// </summary>
    public class TimeFieldViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        public TimeFieldViewModel(SimpleProperty property)
        {
            this.property = property;
            // An empty value shows the current time without writing it to the property. A
            // non-empty value must match "HH:mm:ss" exactly, e.g. "09:30:00", or ParseExact throws
            // FormatException.
            this.time = String.IsNullOrEmpty(property.Value) ?
                DateTime.Now :                                                              
                DateTime.ParseExact(property.Value, "HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public DateTime Time
        {
            get
            {
                return this.time;
            }

            set
            {
                // The property is written and PropertyChanged raised only when the time actually
                // changes.
                if (this.time != value)
                {
                    this.time = value;

                    this.UpdatePropertyValue();

                    this.NotifyPropertyChanged("Time");
                }
            }
        }

        public PopupTimeSelectionMode PopupMode
        {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;

                this.NotifyPropertyChanged("PopupMode");
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }

            set
            {
                this.errorMessage = value;

                // Raised for "Time", the only name this view model reports errors for.
                this.ErrorsChanged(this, new DataErrorsChangedEventArgs("Time"));
            }
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #endregion INotifyPropertyChanged implementation

        #region INotifyDataErrorInfo implementation

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

        /// <summary>
        /// The name is ignored: while a message is set, it is yielded for any property.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (this.HasErrors)
            {
                yield return this.ErrorMessage;
            }
        }

        public bool HasErrors
        {
            get
            {
                return this.errorMessage != null;
            }
        }

        #endregion INotifyDataErrorInfo implementation

        void UpdatePropertyValue()
        {
            // When the popup is limited to hours and minutes, seconds are written as zero:
            // 14:05:37 becomes "14:05:00". Otherwise it is written as "14:05:37".
            string format = this.PopupMode != PopupTimeSelectionMode.HoursAndMinutesOnly ?
                "HH:mm:ss" :
                "HH:mm:00";

            this.property.Value = this.time.ToString(format, CultureInfo.InvariantCulture);
        }

        void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        DateTime time;

        string errorMessage;

        PopupTimeSelectionMode mode;

        readonly SimpleProperty property;
    }
}
