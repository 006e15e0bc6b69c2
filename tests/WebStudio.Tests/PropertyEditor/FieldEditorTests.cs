/*
 * Tests the field editors' view models, each bound to a SimpleProperty or a TableProperty, with no
 * view. Each test sets a value on the view model and reads the property, or the reverse, pinning
 * the stored string formats. Dates are stored as yyyy/MM/dd, with zeros for parts the up/down
 * control hides, and times as HH:mm:ss whatever the culture's time separator. Time-span parts live
 * in the first table row, and a combo box stores the chosen item's Value. Errors set on a view
 * model are reported through HasErrors, GetErrors and ErrorsChanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Xunit;

namespace WebStudio.Tests.PropertyEditor
{
    /// <summary>
    /// The field editors' view models: what the user enters is written back to the property, and
    /// the constraint's error reaches the view through INotifyDataErrorInfo.
    /// </summary>
    public class FieldEditorTests
    {
        [Fact]
        public void FillinWritesTheValueBackAndReportsTheConstraintError()
        {
            var property = new SimpleProperty("host", "old");
            var viewModel = new FillinViewModel(property);
            var notified = new List<string>();
            // Collects the property names that ErrorsChanged reports; the end of the test expects
            // exactly two, both Text.
            viewModel.ErrorsChanged += (s, e) => notified.Add(e.PropertyName);

            // Setting Text writes the property at once, with no separate commit.
            viewModel.Text = "db01";
            Assert.Equal("db01", property.Value);
            // A change made on the property reaches the view model too.
            property.Value = "db02";
            Assert.Equal("db02", viewModel.Text);

            // An error message is reported against Text; setting it to null clears the error and
            // raises ErrorsChanged once more.
            viewModel.ErrorMessage = "required";
            Assert.True(viewModel.HasErrors);
            Assert.Equal(new[] { "required" }, viewModel.GetErrors("Text").Cast<string>());
            viewModel.ErrorMessage = null;
            Assert.False(viewModel.HasErrors);
            Assert.Empty(viewModel.GetErrors("Text").Cast<object>());
            Assert.Equal(new[] { "Text", "Text" }, notified);
        }

        [Fact]
        public void DateIsWrittenInTheFormOfTheVisibleControl()
        {
            var property = new SimpleProperty("day", "2012/03/04");
            var viewModel = new DateFieldViewModel(property);
            // The stored year/month/day string is parsed into Date.
            Assert.Equal(new DateTime(2012, 3, 4), viewModel.Date);

            viewModel.Date = new DateTime(2013, 5, 6);
            // Written zero-padded as yyyy/MM/dd: 6 May 2013 becomes 2013/05/06.
            Assert.Equal("2013/05/06", property.Value);

            // Without the year, the up/down control writes the year (and month) as zeros, and such
            // a value reads back.
            viewModel.IsPickerVisible = false;
            // With the picker hidden, the up/down control's format decides which parts are kept.
            viewModel.UpDownFormat = DateUpDownFormat.MonthAndDay;
            viewModel.Date = new DateTime(2013, 7, 8);
            // MonthAndDay zeroes the year, 8 July 2013 giving 0000/07/08; DayOnly then zeroes the
            // month too.
            Assert.Equal("0000/07/08", property.Value);
            viewModel.UpDownFormat = DateUpDownFormat.DayOnly;
            viewModel.Date = new DateTime(2013, 7, 9);
            Assert.Equal("0000/00/09", property.Value);
            // A new view model reads 0000/00/09 back with day 9.
            Assert.Equal(9, new DateFieldViewModel(property).Date.Day);
        }

        [Fact]
        public void TimeIsStoredWithItsSecondsAndColonsWhateverTheCulture()
        {
            // A culture with "." as its time separator; the stored value must still use colons.
            // The previous culture is restored in finally so that other tests run under it.
            var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.DateTimeFormat.TimeSeparator = ".";
            var previous = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = culture;
            try
            {
                var property = new SimpleProperty("at", "10:00:00");
                // Seconds selection is allowed, so the seconds are kept in the stored value.
                var viewModel = new TimeFieldViewModel(property) { PopupMode = PopupTimeSelectionMode.AllowSecondsSelection };
                viewModel.Time = new DateTime(2012, 3, 4, 12, 34, 56);
                Assert.Equal("12:34:56", property.Value);
                Assert.Equal(56, new TimeFieldViewModel(property).Time.Second);
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }

        [Fact]
        public void TimeSpanPartsLiveInTheFirstRowAndCarryTheirOwnErrors()
        {
            var property = new TableProperty("wait", "hour", "minutes", "second", "millisecond");
            // The row holds a zero-padded number and a ${t} variable.
            property.AddRow(new[] { "1", "007", "0", "${t}" });
            var viewModel = new TimeSpanViewModel(property);
            // Numbers lose their leading zeros (007 shows as 7), while a variable is shown as its
            // text.
            Assert.Equal(new[] { "1", "7", "0", "${t}" },
                new[] { viewModel.HoursValue, viewModel.MinutesValue, viewModel.SecondsValue, viewModel.MillisValue });

            // SecondsValue writes the third column of the first row.
            viewModel.SecondsValue = "45";
            Assert.Equal("45", property.Values[0][2]);

            var notified = new List<string>();
            viewModel.ErrorsChanged += (s, e) => notified.Add(e.PropertyName);
            // Setting ErrorMessages raises ErrorsChanged only for the property that has a message,
            // here MinutesValue.
            viewModel.ErrorMessages = new Dictionary<PropertyName, string> { { PropertyName.MinutesValue, "0-59" } };
            Assert.Equal(new[] { "MinutesValue" }, notified);
            // GetErrors matches the property name regardless of case.
            Assert.Equal(new[] { "0-59" }, viewModel.GetErrors("minutesvalue").Cast<string>());
            Assert.Empty(viewModel.GetErrors("HoursValue").Cast<object>());
        }

        [Fact]
        public void ComboBoxStoresTheValueOfTheChosenItem()
        {
            var property = new SimpleProperty("mode", "r");
            var viewModel = new MultiEditorFactory.ComboBoxViewModel(property);
            var read = new Item { DisplayString = "Read", Value = "r" };
            var write = new Item { DisplayString = "Write", Value = "w" };
            // Setting Items selects the item whose Value equals the stored value r.
            viewModel.Items = new[] { read, write };
            Assert.Same(read, viewModel.SelectedItem);

            viewModel.SelectedItem = write;
            Assert.Equal("w", property.Value);
            // An item that is not offered leaves the value as it was.
            viewModel.SelectedItem = new Item { Value = "x" };
            Assert.Equal("w", property.Value);
        }
    }
}
