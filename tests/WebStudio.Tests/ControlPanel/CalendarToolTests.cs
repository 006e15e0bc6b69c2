/*
 * Tests the calendar tool's view models: a yearly holiday pattern rebuilt from a definition, a
 * calendar model that merges and removes a base calendar's holidays as the selection changes and
 * checks names, and a list view model that loads and deletes calendars. The first two tests need
 * no server. The list test answers the server's calendar-info command with two entries and checks
 * the command sent on delete. StudioServer is disposed after that test through IDisposable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Sollador.DataSpider.WebStudio.Models.Calendar;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar;
using WebStudio.Tests.Models;
using Xunit;

namespace WebStudio.Tests.ControlPanel
{
    public class CalendarToolTests
    {
        [Fact]
        public void AYearlyHolidayPatternIsAppliedAsItWasSet()
        {
            var yearly = new YearlyPatternViewModel();

            // The second Monday of November (months count from 0, days of the week from Sunday = 1).
            yearly.Initialize(HolidayPattern.CreateDefinition(10, 2, 2));
            // IsDateBase picks the kind of definition CreateDefinition builds; false yields a
            // weekday-based one, read back as month 10, ordinal 2, day 2.
            yearly.IsDateBase = false;
            var byWeekday = Assert.IsType<HolidayPattern.DayOfWeekDefinition>(yearly.CreateDefinition());
            Assert.Equal(new[] { 10, 2, 2 }, new[] { byWeekday.Month, byWeekday.Ordinal, byWeekday.DayOfWeek });

            // The same view model is reused: a date definition for January 31 (month 0) with
            // IsDateBase true comes back as a DateDefinition.
            yearly.Initialize(HolidayPattern.CreateDefinition(0, 31));
            yearly.IsDateBase = true;
            var byDate = Assert.IsType<HolidayPattern.DateDefinition>(yearly.CreateDefinition());
            Assert.Equal(new[] { 0, 31 }, new[] { byDate.Month, byDate.DayOfMonth });

            // A month the list does not offer can't be made into a pattern again.
            yearly.Initialize(HolidayPattern.CreateDefinition(12, 1));
            // Month indices run from 0 to 11, so 12 is past the end and CreateDefinition throws
            // IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => yearly.CreateDefinition());
        }

        [Fact]
        public void ABaseCalendarsHolidaysComeAndGoWithTheChoiceAndTheNameStaysUnique()
        {
            // "Office" is later refused as a name while "Plant", the edited calendar's own name,
            // is accepted.
            var model = new CalendarModel(new[] { "Plant", "Office" });
            // SelectedIndex 1 below picks this calendar, and 0 stands for no base calendar.
            model.BaseCalendars.Add(new BaseCalendar { Name = "National", Holidays = new[] { Day(1, 1), Day(5, 3) } });
            model.Initialize(new CustomCalendar
            {
                Name = "Plant",
                IsBaseCalendarUsed = false,
                Holidays = new[] { Day(5, 3), Day(8, 15) },
                PeriodicHolidays = new PeriodicHoliday[0]
            });
            // Initializing with an existing calendar puts the model in Edit mode and takes over
            // its flag for using a base calendar.
            Assert.Equal(EditMode.Edit, model.Mode);
            Assert.False(model.IsBaseCalendarUsed);

            model.SelectedIndex = 1;
            Assert.True(model.IsBaseCalendarUsed);
            // The base calendar's days are appended after the calendar's own, keeping duplicates,
            // so May 3 appears twice.
            Assert.Equal(new[] { Day(5, 3), Day(8, 15), Day(1, 1), Day(5, 3) }, model.Holidays);
            // Back to no base calendar: one copy of each of its days leaves, the day set by hand stays.
            model.SelectedIndex = 0;
            // Traced: from [May 3, Aug 15, Jan 1, May 3], one Jan 1 and the first May 3 go,
            // leaving [Aug 15, May 3].
            Assert.Equal(new[] { Day(8, 15), Day(5, 3) }, model.Holidays);

            model.Name = "Plant";
            // The setter throws ValidationException for a listed name and for one with a colon,
            // and Name keeps "Plant".
            Assert.Throws<ValidationException>(() => model.Name = "Office");
            Assert.Throws<ValidationException>(() => model.Name = "a:b");
            Assert.Equal("Plant", model.Name);
        }

        private static DateTime Day(int month, int day)
        {
            // A fixed year makes equal month and day give equal dates in the comparisons.
            return new DateTime(2011, month, day);
        }
    }

    [Collection("StudioServer")]
    public class CalendarListTests : IDisposable
    {
        private readonly StudioServer server = new StudioServer();

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void TheCalendarsListedAreThoseOfTheServerAndADeletedOneLeavesBoth()
        {
            server.Answer("calendarManager/getCustomCalendarInfos", c =>
                "<customCalendarInfo name='Plant' created='1290000000000' modified='1300000000000'/>" +
                "<customCalendarInfo name='Office' created='1290000000000' modified='1290000000000'/>");
            var viewModel = new CalendarMainViewModel(server.Login());
            server.Drain();
            // After Drain, the list holds the server's calendars in the order the server sent
            // them.
            Assert.Equal(new[] { "Plant", "Office" }, viewModel.Calendars.Select(c => c.Name));

            viewModel.Delete(viewModel.Calendars.Where(c => c.Name == "Plant").ToArray());
            server.Drain();
            // Delete sends one removeCustomCalendar command whose name element holds the deleted
            // calendar, and drops it from the list.
            Assert.Equal("Plant", server.Commands("calendarManager/removeCustomCalendar").Single().Element("name").Value);
            Assert.Equal(new[] { "Office" }, viewModel.Calendars.Select(c => c.Name));
        }
    }
}
