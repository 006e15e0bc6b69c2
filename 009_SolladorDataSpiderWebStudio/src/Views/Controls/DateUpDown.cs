/*
 * Up/down spinner for a DateTime whose text shows either month and day or the day alone, depending
 * on Format. Increment and decrement read the caret position from the text box found in the visual
 * tree and step either the month or the day. A step past either DateTime limit wraps to the
 * opposite limit, and the caret is then put back where it was. In day-only mode every change,
 * including a switch of Format, moves the month back to January and keeps the year.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sollador.DataSpider.WebStudio.Views.Controls 
{
    public class DateUpDown : UpDownBase<DateTime>
    {
        /// <summary>
        /// Defaults to MonthAndDay. OnFormatChanged runs on every change, so switching to DayOnly
        /// moves Value into January at once.
        /// </summary>
        public static readonly DependencyProperty FormatProperty 
            = DependencyProperty.Register("Format", typeof(DateUpDownFormat), typeof(DateUpDown), new PropertyMetadata(DateUpDownFormat.MonthAndDay, OnFormatChanged));

        public DateUpDown()
            : base()
        {
        }

        public DateUpDownFormat Format
        {
            get { return (DateUpDownFormat) GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        protected override void OnIncrement()
        {
            int selectionStart = GetTextBox(this).SelectionStart;
            try
            {
                // In MonthAndDay the text is "MM/dd", so a caret at index 0 or 1 sits in the month
                // digits and steps the month. Anywhere else, or in DayOnly, the day is stepped.
                // Example: Jan 31 with the caret at 1 becomes Feb 28 or 29, because AddMonths
                // clamps the day.
                if (Format == DateUpDownFormat.MonthAndDay && selectionStart < 2)
                {
                    this.Value = Value.AddMonths(1);
                }
                else
                {
                    this.Value = Value.AddDays(1);
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                this.Value = DateTime.MinValue;
            }
            // Day steps can cross a month boundary: Jan 31 plus one day is Feb 1, which DayOnly
            // pulls back to Jan 1.
            SetToJanuaryIfDayOnly();
            GetTextBox(this).SelectionStart = selectionStart;
        }

        protected override void OnDecrement()
        {
            int selectionStart = GetTextBox(this).SelectionStart;
            try
            {
                if (Format == DateUpDownFormat.MonthAndDay && selectionStart < 2)
                {
                    this.Value = Value.AddMonths(-1);
                }
                else
                {
                    this.Value = Value.AddDays(-1);
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                this.Value = DateTime.MaxValue;
            }
            SetToJanuaryIfDayOnly();
            GetTextBox(this).SelectionStart = selectionStart;
        }

        protected override DateTime ParseValue(string text)
        {
            switch (Format)
            {
                case DateUpDownFormat.MonthAndDay:
                    // The year always comes from the current Value. Text such as "02/30", a
                    // non-number, or text with no slash makes the constructor, int.Parse or the
                    // index throw.
                    string[] mmdd = text.Split('/');
                    return new DateTime(Value.Year, int.Parse(mmdd[0]), int.Parse(mmdd[1]));

                case DateUpDownFormat.DayOnly:
                    return new DateTime(Value.Year, Value.Month, int.Parse(text));

                default:
                    throw new ArgumentException(string.Format("Unknown DateUpDownFormat: {0}", Format));
            }
        }

        protected override string FormatValue()
        {
            return Value.ToString(this.FormatString);
        }

        private void SetToJanuaryIfDayOnly()
        {
            if (Format == DateUpDownFormat.DayOnly)
            {
                var month = Value.Month;
                // AddMonths(1 - month) lands in January; for example, month 5 adds -4. January has
                // 31 days, so the day is never clamped.
                this.Value = Value.AddMonths(1 - month);
            }
        }

        private TextBox GetTextBox(DependencyObject d)
        {
            // The loop returns on its first child, so only the first child at each level is
            // followed, down to a TextBox or to a leaf, which yields null.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(d); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(d, i);
                if (child is TextBox)
                {
                    return (TextBox) child;
                }
                else
                {
                    return GetTextBox(child);
                }
            }
            return null;
        }

        #region Property Callback

        private string FormatString {
            get {
                switch (Format) {
                    case DateUpDownFormat.MonthAndDay:
                        return "MM/dd";
                    case DateUpDownFormat.DayOnly:
                        return "dd";
                    default:
                        throw new InvalidOperationException(string.Format("unknown DateUpDownFormat: [{0}]", Format));
                }
            }
        }
        #endregion

        #region Event Handler

        private static void OnFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DateUpDown) d;
            control.SetToJanuaryIfDayOnly();
        }
        #endregion
    }
}
