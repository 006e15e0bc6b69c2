/*
 * Talks to the server's calendarManager service and converts between its Param trees and calendar
 * objects. Each CalendarService method builds one command, posts it through
 * StudioContext.PostCommandAsync, and reads the first Result in the handler. CalendarUtil supplies
 * the two-way conversion for holidays, periodic holidays, patterns and spans, so the shapes its To
 * methods write are the shapes its From methods read. Dates travel as text in a fixed
 * year/month/day form with literal slashes, and booleans as bool.ToString text parsed back with
 * bool.Parse. The remaining classes are data carriers whose flags (IsDateBase, IsRepetition)
 * decide which concrete definition or end condition they hold.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Models.Calendar
{
    public class CalendarService : BaseService, ICalendarService
    {
        public CalendarService(StudioContext studioContext)
            : base(studioContext)
        {
        }

        /// <summary>
        /// Each customCalendarInfo param becomes an info holding its name and its created and
        /// modified attributes parsed with long.Parse. A missing or non-numeric attribute throws
        /// before the callback runs.
        /// </summary>
        public void GetCustomCalendarInfos(Action<CustomCalendarInfo[]> callback)
        {
            Request request = Request.CreateCommand("getCustomCalendarInfos").Request;
            StudioContext.PostCommandAsync("calendarManager", request, response =>
            {
                List<CustomCalendarInfo> infos = new List<CustomCalendarInfo>();
                foreach (Param p in response.Results[0].GetParams("customCalendarInfo"))
                    infos.Add(new CustomCalendarInfo(p["name"], long.Parse(p["created"]), long.Parse(p["modified"])));

                if (callback != null)
                    callback(infos.ToArray());
            }, true, true);
        }

        /// <summary>
        /// Rebuilds a full CustomCalendar from the single customCalendar param: the name, the
        /// baseCalendarUsed flag, the explicit holiday dates, then every periodicHoliday child in
        /// response order. PeriodicHolidays is always set, to an empty array when there are no such
        /// children.
        /// </summary>
        public void GetCustomCalendar(string name, Action<CustomCalendar> callback)
        {
            Request request = Request.CreateCommand("getCustomCalendar").Param("name", name).Request;
            StudioContext.PostCommandAsync("calendarManager", request, response =>
            {
                Param p = response.Results[0].GetParam("customCalendar");
                CustomCalendar calendar = new CustomCalendar()
                {
                    Name = p["name"],
                    IsBaseCalendarUsed = bool.Parse(p["baseCalendarUsed"]),
                    Holidays = CalendarUtil.FromHolidaysParam(p.GetParam("holidays"))
                };
                List<PeriodicHoliday> periodicHolidayList = new List<PeriodicHoliday>();
                foreach (Param periodicHoliday in p.GetParams("periodicHoliday"))
                    periodicHolidayList.Add(CalendarUtil.FromPeriodicHolidayParam(periodicHoliday));
                calendar.PeriodicHolidays = periodicHolidayList.ToArray();

                if (callback != null)
                    callback(calendar);
            }, true, true);
        }

        public void RemoveCustomCalendar(string name, Action callback)
        {
            Request request = Request.CreateCommand("removeCustomCalendar").Param("name", name).Request;
            StudioContext.PostCommandAsync("calendarManager", request, response =>
            {
                if (callback != null)
                    callback();
            }, true, true);
        }

        /// <summary>
        /// The calendar is converted before the request is built. A null Holidays or
        /// PeriodicHolidays array therefore throws here, on the calling thread, rather than in the
        /// response handler.
        /// </summary>
        public void AddCustomCalendar(CustomCalendar calendar, Action callback)
        {
            Param calendarParam = CalendarUtil.ToCustomCalendarParam(calendar);

            Request request = new Request().Command(new Command("addCustomCalendar").Param(calendarParam));
            StudioContext.PostCommandAsync("calendarManager", request, response =>
            {
                if (callback != null)
                    callback();
            }, true, true);
        }

        /// <summary>
        /// The name param is added ahead of the calendar param, so the command carries both the
        /// name argument and the calendar's own name attribute.
        /// </summary>
        public void UpdateCustomCalendar(string name, CustomCalendar calendar, Action callback)
        {
            Param calendarParam = CalendarUtil.ToCustomCalendarParam(calendar);

            Request request = new Request().Command(new Command("updateCustomCalendar").Param("name", name).Param(calendarParam));
            StudioContext.PostCommandAsync("calendarManager", request, response =>
            {
                if (callback != null)
                    callback();
            }, true, true);
        }

        /// <summary>
        /// Base calendar responses are read for only a name and holiday dates, with no periodic
        /// holidays.
        /// </summary>
        public void GetBaseCalendar(Action<BaseCalendar> callback)
        {
            Request request = Request.CreateCommand("getBaseCalendar").Request;
            StudioContext.PostCommandAsync("calendarManager", request, response =>
            {
                Param p = response.Results[0].GetParam("baseCalendar");
                BaseCalendar calendar = new BaseCalendar()
                {
                    Name = p["name"],
                    Holidays = CalendarUtil.FromHolidaysParam(p.GetParam("holidays"))
                };

                if (callback != null)
                    callback(calendar);
            }, true, true);
        }

        /// <summary>
        /// Sends one periodic holiday rule in the same shape used inside a custom calendar. The
        /// concrete dates that come back are parsed like any other holidays param.
        /// </summary>
        public void CalculateHolidays(PeriodicHoliday periodicHoliday, Action<DateTime[]> callback)
        {
            Request request = new Request().Command(new Command("calculateHolidays").
                Param(CalendarUtil.ToPeriodicHolidayParam(periodicHoliday)));
            StudioContext.PostCommandAsync("calendarManager", request, response =>
            {
                DateTime[] holidays = CalendarUtil.FromHolidaysParam(response.Results[0].GetParam("holidays"));

                if (callback != null)
                    callback(holidays);
            }, true, true);
        }
    }

    /// <summary>
    /// Conversions between calendar objects and Param trees, where each To method's output matches
    /// what the corresponding From method reads.
    /// </summary>
    public static class CalendarUtil
    {
        /// <summary>
        /// Reads each date child's text with ParseExact. The escaped slashes are literal, so the
        /// culture's date separator never applies. Text in any other form throws FormatException,
        /// and no date children gives an empty array.
        /// </summary>
        public static DateTime[] FromHolidaysParam(Param holidaysParam)
        {
            List<DateTime> dateList = new List<DateTime>();
            foreach (Param date in holidaysParam.GetParams("date"))
                dateList.Add(DateTime.ParseExact(date.Text, @"yyyy\/MM\/dd", CultureInfo.InvariantCulture));
            return dateList.ToArray();
        }

        /// <summary>
        /// Reads the name attribute plus the pattern and span children, each converted by its own
        /// helper.
        /// </summary>
        public static PeriodicHoliday FromPeriodicHolidayParam(Param periodicHolidayParam)
        {
            PeriodicHoliday periodicHoliday = new PeriodicHoliday()
            {
                Name = periodicHolidayParam["name"],
                Pattern = FromPatternParam(periodicHolidayParam.GetParam("pattern")),
                Span = FromSpanParam(periodicHolidayParam.GetParam("span"))
            };

            return periodicHoliday;
        }

        /// <summary>
        /// IsDateBase decides which definition attributes are read: month and dayOfMonth for a
        /// date-based rule, or month, ordinal and dayOfWeek otherwise. IsMonthly is only stored and
        /// does not affect parsing.
        /// </summary>
        private static HolidayPattern FromPatternParam(Param patternParam)
        {
            bool monthly = bool.Parse(patternParam["monthly"]);
            bool dateBase = bool.Parse(patternParam["dateBase"]);

            HolidayPattern pattern = new HolidayPattern()
            {
                IsMonthly = monthly,
                IsDateBase = dateBase
            };

            Param definitionParam = patternParam.GetParam("definition");
            if (dateBase)
            {
                pattern.Definition = HolidayPattern.CreateDefinition(
                    int.Parse(definitionParam["month"]),
                    int.Parse(definitionParam["dayOfMonth"]));
            }
            else
            {
                pattern.Definition = HolidayPattern.CreateDefinition(
                    int.Parse(definitionParam["month"]),
                    int.Parse(definitionParam["ordinal"]),
                    int.Parse(definitionParam["dayOfWeek"]));
            }

            return pattern;
        }

        /// <summary>
        /// IsRepetition decides the end condition: a count attribute when true, or a date attribute
        /// in the fixed slash form when false. Only the attribute for the chosen branch is read.
        /// </summary>
        private static HolidaySpan FromSpanParam(Param spanParam)
        {
            DateTime startDate = DateTime.ParseExact(spanParam["startDate"],
                @"yyyy\/MM\/dd", CultureInfo.InvariantCulture);
            bool repetition = bool.Parse(spanParam["repetition"]);

            HolidaySpan span = new HolidaySpan() { StartDate = startDate, IsRepetition = repetition };
            if (repetition)
            {
                span.EndCondition = HolidaySpan.CreateEndCondition(int.Parse(spanParam["count"]));
            }
            else
            {
                span.EndCondition = HolidaySpan.CreateEndCondition(
                    DateTime.ParseExact(spanParam["date"], @"yyyy\/MM\/dd", CultureInfo.InvariantCulture));
            }

            return span;
        }

        /// <summary>
        /// Writes a holidays param even when Holidays is empty, followed by one periodicHoliday
        /// param per rule, which is the layout GetCustomCalendar reads back. Both arrays must be
        /// non-null, since foreach over null throws NullReferenceException.
        /// </summary>
        public static Param ToCustomCalendarParam(CustomCalendar calendar)
        {
            Param calendarParam = new Param("customCalendar").
                Attr("name", calendar.Name).
                Attr("baseCalendarUsed", calendar.IsBaseCalendarUsed.ToString());
            Param holidaysParam = new Param("holidays");
            foreach (DateTime holiday in calendar.Holidays)
                holidaysParam.AddParam(new Param("date", holiday.ToString(@"yyyy\/MM\/dd", CultureInfo.InvariantCulture)));
            calendarParam.AddParam(holidaysParam);
            foreach (PeriodicHoliday periodicHoliday in calendar.PeriodicHolidays)
                calendarParam.AddParam(ToPeriodicHolidayParam(periodicHoliday));

            return calendarParam;
        }

        /// <summary>
        /// Emits the name attribute, then the pattern and span children, which is the layout
        /// FromPeriodicHolidayParam expects.
        /// </summary>
        public static Param ToPeriodicHolidayParam(PeriodicHoliday periodicHoliday)
        {
            Param periodicHolidayParam = new Param("periodicHoliday").
                Attr("name", periodicHoliday.Name);
            periodicHolidayParam.AddParam(ToPatternParam(periodicHoliday.Pattern));
            periodicHolidayParam.AddParam(ToSpanParam(periodicHoliday.Span));

            return periodicHolidayParam;
        }

        /// <summary>
        /// The cast follows IsDateBase, so Definition must be the matching type. For example, a
        /// DayOfWeekDefinition with IsDateBase true throws InvalidCastException.
        /// </summary>
        private static Param ToPatternParam(HolidayPattern pattern)
        {
            Param patternParam = new Param("pattern").
                Attr("monthly", pattern.IsMonthly.ToString()).
                Attr("dateBase", pattern.IsDateBase.ToString());

            Param definitionParam = new Param("definition");
            if (pattern.IsDateBase)
            {
                HolidayPattern.DateDefinition definition = (HolidayPattern.DateDefinition)pattern.Definition;
                definitionParam.Attr("month", definition.Month.ToString());
                definitionParam.Attr("dayOfMonth", definition.DayOfMonth.ToString());
            }
            else
            {
                HolidayPattern.DayOfWeekDefinition definition = (HolidayPattern.DayOfWeekDefinition)pattern.Definition;
                definitionParam.Attr("month", definition.Month.ToString());
                definitionParam.Attr("ordinal", definition.Ordinal.ToString());
                definitionParam.Attr("dayOfWeek", definition.DayOfWeek.ToString());
            }
            patternParam.AddParam(definitionParam);

            return patternParam;
        }

        /// <summary>
        /// EndCondition must be a Repetition when IsRepetition is true and an EndDate otherwise, or
        /// the cast throws InvalidCastException.
        /// </summary>
        private static Param ToSpanParam(HolidaySpan span)
        {
            Param spanParam = new Param("span").
                Attr("startDate", span.StartDate.ToString(@"yyyy\/MM\/dd", CultureInfo.InvariantCulture)).
                Attr("repetition", span.IsRepetition.ToString());

            if (span.IsRepetition)
            {
                HolidaySpan.Repetition repetition = (HolidaySpan.Repetition)span.EndCondition;
                spanParam.Attr("count", repetition.Count.ToString());
            }
            else
            {
                HolidaySpan.EndDate endDate = (HolidaySpan.EndDate)span.EndCondition;
                spanParam.Attr("date", endDate.Date.ToString(@"yyyy\/MM\/dd", CultureInfo.InvariantCulture));
            }

            return spanParam;
        }
    }

    /// <summary>
    /// Extends the explicit holiday dates with the base-calendar flag and rule-based periodic
    /// holidays.
    /// </summary>
    public class CustomCalendar : ICalendar
    {
        public string Name { get; set; }
        public DateTime[] Holidays { get; set; }
        public bool IsBaseCalendarUsed { get; set; }
        public PeriodicHoliday[] PeriodicHolidays { get; set; }
    }

    /// <summary>
    /// Immutable summary built from getCustomCalendarInfos, keeping created and modified as the raw
    /// long values parsed from the response.
    /// </summary>
    public class CustomCalendarInfo
    {
        private readonly string name;
        private readonly long created;
        private readonly long modified;

        public CustomCalendarInfo(string name, long created, long modified)
        {
            this.name = name;
            this.created = created;
            this.modified = modified;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public long Created
        {
            get
            {
                return this.created;
            }
        }

        public long Modified
        {
            get
            {
                return this.modified;
            }
        }
    }

    public partial class HolidayPattern
    {
        public bool IsMonthly { get; set; }
        /// <summary>
        /// Selects which Definition type is valid, as relied on by ToPatternParam and
        /// FromPatternParam.
        /// </summary>
        public bool IsDateBase { get; set; }
        public IPatternDefinition Definition { get; set; }

        public class DateDefinition : IPatternDefinition
        {
            public int Month { get; set; }
            public int DayOfMonth { get; set; }
        }

        public class DayOfWeekDefinition : IPatternDefinition
        {
            public int Month { get; set; }
            public int Ordinal { get; set; }
            public int DayOfWeek { get; set; }
        }

        /// <summary>
        /// The two overloads differ only by argument count: two ints give a date rule, and three
        /// give a day-of-week rule.
        /// </summary>
        public static DateDefinition CreateDefinition(int month, int dayOfMonth)
        {
            return new DateDefinition() { Month = month, DayOfMonth = dayOfMonth };
        }

        public static DayOfWeekDefinition CreateDefinition(int month, int ordinal, int dayOfWeek)
        {
            return new DayOfWeekDefinition() { Month = month, Ordinal = ordinal, DayOfWeek = dayOfWeek };
        }
    }

    public partial class HolidaySpan
    {
        public DateTime StartDate { get; set; }
        public bool IsRepetition { get; set; }
        public IEndCondition EndCondition { get; set; }

        public class Repetition : IEndCondition
        {
            public int Count { get; set; }
        }

        public class EndDate : IEndCondition
        {
            public DateTime Date { get; set; }
        }

        /// <summary>
        /// The overload is chosen by argument type: an int count yields Repetition and a DateTime
        /// yields EndDate. IsRepetition must be set to match.
        /// </summary>
        public static IEndCondition CreateEndCondition(int count)
        {
            return new Repetition { Count = count };
        }

        public static IEndCondition CreateEndCondition(DateTime date)
        {
            return new EndDate { Date = date };
        }
    }

    public class PeriodicHoliday
    {
        public string Name { get; set; }
        public HolidayPattern Pattern { get; set; }
        public HolidaySpan Span { get; set; }
    }
}
