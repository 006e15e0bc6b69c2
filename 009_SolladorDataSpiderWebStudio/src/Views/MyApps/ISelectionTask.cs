namespace Sollador.DataSpider.WebStudio.Views.MyApps
{
    /// <summary>
    /// A task that the task panel lists while an item is selected (TaskPanel.TaskPanelModel.SetSelectionTasks).
    /// </summary>
    public interface ISelectionTask : ITask
    {
    }
}
