/*
 * Explicit numeric ids for server item categories; None is zero, so a default value means no
 * category.
 */
namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    public enum CategoryId
    {
        None = 0,
        User = 1,
        Group = 2,
        Service = 3,
        GlobalResource = 4,
        EnvironmentVariable = 5,
        Trigger = 6,
        Calendar = 7,
        Project = 8,
        Logger = 9,
        MountPoint = 10,
        GlobalSchema = 11
    }
}
