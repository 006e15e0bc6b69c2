namespace Sollador.DataSpider.WebStudio.Views.MyApps
{
    /// <summary>
    /// A task that the task panel lists while nothing is selected (TaskPanel.TaskPanelModel.SetGeneralTasks).
    /// </summary>
    public interface IGeneralTask : ITask
    {
    }
}
