/*
 * Trigger status choice for server migration; None is the default value.
 */
namespace Sollador.DataSpider.WebStudio.Models.ServerMigration
{

    public enum TriggerStatusOption
    {
        None,
        Enable,
        Disable
    }
}
