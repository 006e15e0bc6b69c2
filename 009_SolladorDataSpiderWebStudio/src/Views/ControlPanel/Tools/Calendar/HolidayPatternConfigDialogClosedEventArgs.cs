/*
 * Immutable event data for HolidayPatternConfigDialog.Closed. It carries the dialog result, the
 * holiday that was being edited and the holiday built on OK. The dialog passes null for the new
 * holiday on Cancel, and all three values are set once in the constructor.
 */
#region Using Directives

using System;

using Sollador.DataSpider.WebStudio.Models.Calendar;

#endregion

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar
{
    public class HolidayPatternConfigDialogClosedEventArgs : EventArgs
    {

        #region Private Fields

        readonly HolidayPatternConfigDialogResult result;
        readonly PeriodicHoliday oldHoliday;
        readonly PeriodicHoliday newHoliday;

        #endregion

        #region Ctor

        public HolidayPatternConfigDialogClosedEventArgs(
            HolidayPatternConfigDialogResult result,
            PeriodicHoliday oldHoliday,
            PeriodicHoliday newHoliday)
        {
            this.result = result;
            this.oldHoliday = oldHoliday;
            this.newHoliday = newHoliday;
        }

        #endregion

        #region Public Properties

        public HolidayPatternConfigDialogResult Result
        {
            get
            {
                return result;
            }
        }

        public PeriodicHoliday OldHoliday
        {
            get
            {
                return oldHoliday;
            }
        }

        public PeriodicHoliday NewHoliday
        {
            get
            {
                return newHoliday;
            }
        }

        #endregion

    }
}
