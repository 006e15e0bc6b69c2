/*
 * Backs the list of custom calendars. It holds observable rows built from the service's calendar
 * infos and lets the user delete rows or reload the list. InitCalendars clears the rows at once
 * and adds the new ones in the service callback, so the list is empty until that callback runs. A
 * row is removed only after the service reports that the calendar was removed.
 */
using System.Collections.ObjectModel;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Calendar;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar {
    public class CalendarMainViewModel : StudioBaseViewModel {
        private readonly ObservableCollection<CalendarInfoModel> calendars;
        private readonly ICalendarService calendarService;

        public CalendarMainViewModel(StudioContext studioContext)
                : base(studioContext) {
            calendars = new ObservableCollection<CalendarInfoModel>();
            calendarService = studioContext.GetService<ICalendarService>();
            InitCalendars();
        }

        public System.Collections.Generic.IEnumerable<CalendarInfoModel> Calendars {
            get {
                return calendars;
            }
        } 

        public bool CanEdit {
            get {
                return Studio.StudioContext.LoginUser.IsRoot;
            }
        }

        /// <summary>
        /// Sends one removal request per calendar, and each row disappears only when its own
        /// callback runs.
        /// </summary>
        public void Delete(CalendarInfoModel[] calendarInfos) {
            foreach (CalendarInfoModel calendarInfo in calendarInfos) {
                Delete(calendarInfo);
            }
        }

        public void Refresh() {
            InitCalendars();
        }

        private void InitCalendars() {
            calendars.Clear();
            calendarService.GetCustomCalendarInfos(infos => {
                foreach (CustomCalendarInfo info in infos) {
                    calendars.Add(new CalendarInfoModel(info));
                }
            });
        }

        /// <summary>
        /// Removes the row by reference, so it must be the same CalendarInfoModel instance that is
        /// held in calendars.
        /// </summary>
        private void Delete(CalendarInfoModel calendar) {
            calendarService.RemoveCustomCalendar(calendar.Name, () => {
                calendars.Remove(calendar);
            });
        }
    }
}
