/*
 * Tells ITriggerService.UpdateTask whether to add a new task or update one.
 */
namespace Sollador.DataSpider.WebStudio.Models.Trigger
{

    public enum UpdateTaskCommand
    {
        Add,
        Update
    }
}
