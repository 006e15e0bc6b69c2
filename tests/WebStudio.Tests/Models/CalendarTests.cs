/*
 * Tests that custom calendars, with their fixed holidays and periodic holiday rules, are written
 * into the commands sent to the server and read back from its answers. The StudioServer test host
 * answers each command path as a test sets it up and records what was sent. The holiday
 * calculation is checked the same way, sending one rule and parsing the dates that come back. A
 * second test checks that holiday dates keep their Gregorian year when the current culture uses
 * another calendar.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Sollador.DataSpider.WebStudio.Models.Calendar;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Services;
using Xunit;

namespace WebStudio.Tests.Models
{
    /// <summary>
    /// Being in the StudioServer collection means xUnit never runs these tests alongside the other
    /// classes in that collection.
    /// </summary>
    [Collection("StudioServer")]
    public class CalendarTests : IDisposable
    {
        /// <summary>
        /// xUnit builds the class anew for each test, so every test gets a fresh server, disposed
        /// in Dispose.
        /// </summary>
        private readonly StudioServer server = new StudioServer();

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void CustomCalendarsAndTheirHolidayRulesGoToTheServerAndComeBack()
        {
            ICalendarService calendars = server.Login().GetService<ICalendarService>();
            // The server keeps the calendar it is given and hands it back by name.
            XElement stored = null;
            // The add handler keeps the customCalendar element it was sent and the get handler
            // returns it, so the model's own serialized XML is what gets read back.
            server.Answer("calendarManager/addCustomCalendar", c => { stored = c.Element("customCalendar"); return ""; });
            server.Answer("calendarManager/getCustomCalendar", c => stored.ToString());
            // The three-number CreateDefinition gives a by-weekday definition read back below as
            // Month 1, Ordinal 3, DayOfWeek 2. The count-based CreateEndCondition gives a
            // Repetition of 12.
            var thirdMonday = new PeriodicHoliday
            {
                Name = "Third Monday",
                Pattern = new HolidayPattern { IsMonthly = true, IsDateBase = false, Definition = HolidayPattern.CreateDefinition(1, 3, 2) },
                Span = new HolidaySpan { StartDate = new DateTime(2011, 1, 1), IsRepetition = true, EndCondition = HolidaySpan.CreateEndCondition(12) }
            };
            // The second rule uses the two-number CreateDefinition, read back as a date definition
            // of month and day, and ends on a date instead of after a count.
            var calendar = new CustomCalendar
            {
                Name = "Plant",
                IsBaseCalendarUsed = true,
                Holidays = new[] { new DateTime(2010, 5, 3), new DateTime(2010, 12, 31) },
                PeriodicHolidays = new[]
                {
                    thirdMonday,
                    new PeriodicHoliday
                    {
                        Name = "Founding day",
                        Pattern = new HolidayPattern { IsMonthly = false, IsDateBase = true, Definition = HolidayPattern.CreateDefinition(11, 23) },
                        Span = new HolidaySpan { StartDate = new DateTime(2012, 1, 1), IsRepetition = false, EndCondition = HolidaySpan.CreateEndCondition(new DateTime(2020, 11, 23)) }
                    }
                }
            };

            // Await blocks until the service calls the done callback.
            StudioServer.Await(done => calendars.AddCustomCalendar(calendar, done));
            // Fixed holidays are written as year/month/day with slashes and zero-padded month and
            // day.
            Assert.Equal(new[] { "2010/05/03", "2010/12/31" }, stored.Element("holidays").Elements("date").Select(d => d.Value));

            CustomCalendar back = StudioServer.Await<CustomCalendar>(done => calendars.GetCustomCalendar("Plant", done));
            Assert.Equal("Plant", back.Name);
            Assert.True(back.IsBaseCalendarUsed);
            Assert.Equal(calendar.Holidays, back.Holidays);
            Assert.Equal(new[] { "Third Monday", "Founding day" }, back.PeriodicHolidays.Select(h => h.Name));
            PeriodicHoliday monthly = back.PeriodicHolidays[0];
            Assert.True(monthly.Pattern.IsMonthly);
            // Assert.IsType both checks which definition class came back and returns it typed, so
            // its fields can be checked.
            var byWeekday = Assert.IsType<HolidayPattern.DayOfWeekDefinition>(monthly.Pattern.Definition);
            Assert.Equal(new[] { 1, 3, 2 }, new[] { byWeekday.Month, byWeekday.Ordinal, byWeekday.DayOfWeek });
            Assert.Equal(12, Assert.IsType<HolidaySpan.Repetition>(monthly.Span.EndCondition).Count);
            PeriodicHoliday yearly = back.PeriodicHolidays[1];
            var byDate = Assert.IsType<HolidayPattern.DateDefinition>(yearly.Pattern.Definition);
            Assert.Equal(new[] { 11, 23 }, new[] { byDate.Month, byDate.DayOfMonth });
            Assert.Equal(new DateTime(2012, 1, 1), yearly.Span.StartDate);
            Assert.Equal(new DateTime(2020, 11, 23), Assert.IsType<HolidaySpan.EndDate>(yearly.Span.EndCondition).Date);

            // A rule alone goes to the server, which answers with the days it falls on.
            server.Answer("calendarManager/calculateHolidays", c => "<holidays><date>2011/01/17</date><date>2011/02/21</date></holidays>");
            // Only the rule goes out; the dates in the answer are parsed into DateTime values in
            // the order the server gave them.
            DateTime[] days = StudioServer.Await<DateTime[]>(done => calendars.CalculateHolidays(thirdMonday, done));
            Assert.Equal(new[] { new DateTime(2011, 1, 17), new DateTime(2011, 2, 21) }, days);
            // Commands returns what was sent to that path; Single also asserts there was exactly
            // one call.
            XElement rule = server.Commands("calendarManager/calculateHolidays").Single().Element("periodicHoliday");
            Assert.Equal("3", (string)rule.Element("pattern").Element("definition").Attribute("ordinal"));
            Assert.Equal("12", (string)rule.Element("span").Attribute("count"));
        }

        [Fact]
        public void HolidaysAreWrittenWithTheGregorianYearWhateverTheUsersCalendar()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Thai culture uses the Buddhist calendar, whose year numbers differ from the
            // Gregorian ones, so writing or reading with the current culture's calendar would
            // shift the year.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            // The culture is restored in finally so a failed assertion cannot leave it changed for
            // later tests.
            try
            {
                var calendar = new CustomCalendar { Name = "Plant", Holidays = new[] { new DateTime(2010, 5, 3) }, PeriodicHolidays = new PeriodicHoliday[0] };
                Param holidays = CalendarUtil.ToCustomCalendarParam(calendar).GetParam("holidays");
                // The date only survives the round trip if writing and reading both use the
                // Gregorian year regardless of culture.
                Assert.Equal(calendar.Holidays, CalendarUtil.FromHolidaysParam(holidays));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
