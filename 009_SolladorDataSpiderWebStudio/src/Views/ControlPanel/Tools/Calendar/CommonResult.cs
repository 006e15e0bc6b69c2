/*
 * Calendar tool command keys, plus the tool's own add or edit mode enum.
 */
namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Calendar
{
    public enum CommandKey
    {
        Create,
        Edit,
        Delete,
        Refresh
    }

    public enum EditMode
    {
        Add,
        Edit
    }
}
