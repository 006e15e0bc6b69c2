/*
 * Contract for a named calendar that carries its holiday dates.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.Calendar
{
    public interface ICalendar
    {
        string Name { get; set; }
        DateTime[] Holidays { get; set; }
    }
}
