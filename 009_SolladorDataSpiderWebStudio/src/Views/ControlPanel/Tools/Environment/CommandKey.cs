/*
 * Command keys for the environment tool: add, edit, delete and reload.
 */
namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Environment
{
    public enum CommandKey
    {
        Add,
        Edit,
        Delete,
        Reload
    }
}
