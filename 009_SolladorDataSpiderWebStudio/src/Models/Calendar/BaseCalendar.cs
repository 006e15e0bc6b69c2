/*
 * Data holder pairing a calendar name with its holiday dates.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.Calendar
{
    public class BaseCalendar : ICalendar
    {
        public string Name { get; set; }
        public DateTime[] Holidays { get; set; }
    }
}
