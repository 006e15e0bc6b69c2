/*
 * OK or Cancel result of the calendar configuration dialog; the default value is OK.
 */
namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar
{
    public enum CalendarConfigDialogResult
    {
        OK,
        Cancel
    }
}
