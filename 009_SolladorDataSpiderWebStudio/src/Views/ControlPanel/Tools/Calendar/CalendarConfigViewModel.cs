/*
 * Drives the editor for one custom calendar, made of individual holidays and periodic-holiday
 * rules on top of a base calendar. The constructor requests the base calendar, and only when that
 * callback runs does InitializeCalendar load the named custom calendar or start an empty one.
 * Periodic-holiday edits change the rule list at once, while the dates those rules produce are
 * added or removed later in the service's calculation callbacks. Save copies the model into a
 * CustomCalendar, adds or updates it depending on the edit mode, and raises SaveCompleted when the
 * service calls back. Only the root login user can edit or execute.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Calendar;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar {
    public class CalendarConfigViewModel : StudioBaseViewModel {
        /// <summary>
        /// The name the calendar was opened with, or null for a new calendar; updates use it as the
        /// key, so a renamed calendar still replaces the stored one.
        /// </summary>
        private readonly string originalName;
        private readonly CalendarModel calendar;
        private readonly ValidationService validationService;
        private readonly ICalendarService calendarService;
        private bool canEdit;
        private bool canExecute;

        public CalendarConfigViewModel(StudioContext context, string calendarName, string[] names)
                : base(context) {
            originalName = calendarName;
            calendar = new CalendarModel(names);
            validationService = new ValidationService();
            // Each validation run recomputes CanExecute from the current error state.
            validationService.ValidationExecuted += validationService_ValidationExecuted;
            calendarService = StudioContext.GetService<ICalendarService>();
            // Setup continues in InitializeCalendar once the service delivers the base calendar.
            calendarService.GetBaseCalendar(InitializeCalendar);
            // Non-root users get a read-only editor with execution turned off, and the validation
            // handler keeps execution off for them.
            CanEdit = StudioContext.LoginUser.IsRoot;
            CanExecute = StudioContext.LoginUser.IsRoot;
        }
        
        public string TodayString {
            get {
                // In a custom format, '/' is replaced by the current culture's date separator, so
                // the text may not contain slashes.
                return DateTime.Today.ToString("yyyy/MM/dd");
            }
        }

        public CalendarModel Calendar {
            get {
                return calendar;
            }
        }

        public ValidationService ValidationService {
            get {
                return validationService;
            }
        }

        public bool CanEdit {
            get {
                return canEdit;
            }
            set {
                canEdit = value;
                NotifyPropertyChanged("CanEdit");
            }
        }

        public bool CanExecute {
            get {
                return canExecute;
            }
            set {
                canExecute = value;
                NotifyPropertyChanged("CanExecute");
            }
        }

        public event EventHandler SaveCompleted = (sender, e) => {
        };
        /// <summary>
        /// Discards all rules and explicit holidays, then refills the holidays from the base
        /// calendar at SelectedIndex; SelectedIndex must point into BaseCalendars.
        /// </summary>
        public void ResetHolidays() {
            calendar.PeriodicHolidays.Clear();
            calendar.Holidays.Clear();
            calendar.AddHolidays(calendar.BaseCalendars[calendar.SelectedIndex].Holidays);
        }

        /// <summary>
        /// The rule is listed at once, but its dates join Holidays only when CalculateHolidays
        /// calls back.
        /// </summary>
        public void AddPeriodicHoliday(PeriodicHoliday periodicHoliday) {
            calendarService.CalculateHolidays(periodicHoliday, holidays => {
                calendar.AddHolidays(holidays);
            });
            calendar.PeriodicHolidays.Add(periodicHoliday);
        }

        /// <summary>
        /// The calls are nested so the old rule's dates are removed before the new rule's dates are
        /// added; a date produced by both rules therefore ends up present. The rule is swapped in
        /// place at the same index right away. oldHoliday must be in the list, because IndexOf
        /// returns -1 otherwise and RemoveAt(-1) throws.
        /// </summary>
        public void ReplacePeriodicHoliday(PeriodicHoliday oldHoliday, PeriodicHoliday newHoliday) {
            calendarService.CalculateHolidays(oldHoliday, oldHolidays => {
                calendar.RemoveHolidays(oldHolidays);
                calendarService.CalculateHolidays(newHoliday, newHolidays => {
                    calendar.AddHolidays(newHolidays);
                });
            });
            int index = calendar.PeriodicHolidays.IndexOf(oldHoliday);
            calendar.PeriodicHolidays.RemoveAt(index);
            calendar.PeriodicHolidays.Insert(index, newHoliday);
        }

        /// <summary>
        /// The rule leaves the list at once; the dates it produced are removed from Holidays in the
        /// callback.
        /// </summary>
        public void RemovePeriodicHoliday(PeriodicHoliday periodicHoliday) {
            calendarService.CalculateHolidays(periodicHoliday, holidays => {
                calendar.RemoveHolidays(holidays);
            });
            calendar.PeriodicHolidays.Remove(periodicHoliday);
        }

        public void Save() {
            // Copies into arrays, so the saved CustomCalendar holds snapshots rather than the
            // model's live collections.
            DateTime[] holidays = new DateTime[calendar.Holidays.Count];
            calendar.Holidays.CopyTo(holidays, 0);
            PeriodicHoliday[] periodicHolidays = new PeriodicHoliday[calendar.PeriodicHolidays.Count];
            calendar.PeriodicHolidays.CopyTo(periodicHolidays, 0);

            CustomCalendar customCalendar = new CustomCalendar {
                Name = calendar.Name,
                Holidays = holidays,
                IsBaseCalendarUsed = calendar.IsBaseCalendarUsed,
                PeriodicHolidays = periodicHolidays
            };

            // Add mode creates a new calendar; any other mode updates the calendar stored under
            // originalName.
            if (calendar.Mode == EditMode.Add) {
                calendarService.AddCustomCalendar(customCalendar, NotifySaveCompleted);
            } else {
                calendarService.UpdateCustomCalendar(originalName, customCalendar, NotifySaveCompleted);
            }
        }

        private void NotifySaveCompleted() {
            SaveCompleted(this, EventArgs.Empty);
        }

        /// <summary>
        /// Adds the single base calendar first. A null originalName then initializes a fresh model;
        /// otherwise the stored custom calendar is fetched and loaded into the model when it
        /// arrives.
        /// </summary>
        private void InitializeCalendar(BaseCalendar baseCalendar) {
            calendar.BaseCalendars.Add(baseCalendar);
            if (originalName == null) {
                calendar.Initialize(null);
            } else {
                calendarService.GetCustomCalendar(originalName, customCalendar => {
                    calendar.Initialize(customCalendar);
                });
            }
        }

        /// <summary>
        /// Root users can execute only while validation reports no errors; for anyone else,
        /// execution stays disabled whatever the result.
        /// </summary>
        private void validationService_ValidationExecuted(object sender, EventArgs e) {
            if (StudioContext.LoginUser.IsRoot) {
                CanExecute = !validationService.HasErrors;
            } else {
                CanExecute = false;
            }
        }
    }
}
