/*
 * Calendar operations that deliver results only through callbacks, never return values. Custom
 * calendars are listed, read, added, updated and removed by name. The base calendar and the
 * holiday dates for a periodic holiday rule come from separate calls.
 */
using System;

using Sollador.DataSpider.WebStudio.Models.Calendar;
using Sollador.DataSpider.Framework.Services;

namespace Sollador.DataSpider.WebStudio.Services
{

    public interface ICalendarService : IService
    {
        void GetCustomCalendarInfos(Action<CustomCalendarInfo[]> callback);
        void GetCustomCalendar(string name, Action<CustomCalendar> callback);
        void RemoveCustomCalendar(string name, Action callback);
        void AddCustomCalendar(CustomCalendar calendar, Action callback);
        void UpdateCustomCalendar(string name, CustomCalendar calendar, Action callback);
        void GetBaseCalendar(Action<BaseCalendar> callback);
        void CalculateHolidays(PeriodicHoliday periodicHoliday, Action<DateTime[]> callback);
    }
}
