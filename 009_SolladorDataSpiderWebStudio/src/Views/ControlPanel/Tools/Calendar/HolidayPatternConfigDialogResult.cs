/*
 * OK or Cancel result of the holiday pattern dialog; the default value is OK.
 */
namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar
{
    public enum HolidayPatternConfigDialogResult
    {
        OK,
        Cancel
    }
}
