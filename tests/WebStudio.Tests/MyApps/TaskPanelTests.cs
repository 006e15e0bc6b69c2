/*
 * Checks which of a screen's commands the task panel offers by filtering each CommandDictionary's
 * Commands on the IGeneralTask and ISelectionTask marker interfaces. The stub screens implement
 * the logs and projects interfaces with empty methods. The logs stub counts DownloadTextLog calls
 * so that running a task can be observed. The projects stub's AllowShareProject decides whether
 * the dictionary includes a selection task at all.
 */
using System.Linq;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.MyApps;
using Xunit;
using Logs = Sollador.DataSpider.WebStudio.Views.MyApps.Logs;
using Projects = Sollador.DataSpider.WebStudio.Views.MyApps.Projects;

namespace WebStudio.Tests.MyApps
{
    /// <summary>
    /// The task panel itself is a WPF control; these check the tasks its model picks: the commands
    /// marked general while nothing is selected, those marked selection tasks once an item is.
    /// </summary>
    public class TaskPanelTests
    {
        /// <summary>
        /// Filters on the marker interface alone, so Assert.Single on the result also proves that
        /// no other command carries that marker.
        /// </summary>
        private static MenuCommand[] General(MenuCommand[] commands) => commands.Where(c => c is IGeneralTask).ToArray();

        private static MenuCommand[] Selection(MenuCommand[] commands) => commands.Where(c => c is ISelectionTask).ToArray();

        [Fact]
        public void EachScreenMarksItsPanelTasksAndATaskRunsTheScreensAction()
        {
            var logs = new LogsScreen();
            var logCommands = new Logs.CommandDictionary(logs);
            // Among the logs commands only CreateCondition is general, and indexing the dictionary
            // by its key returns that same instance.
            Assert.Same(logCommands[Logs.CommandKey.CreateCondition], Assert.Single(General(logCommands.Commands)));
            // DownloadTextLog is the only selection task; it is cast to ITask so that its
            // Description can be read.
            var download = (ITask)Assert.Single(Selection(logCommands.Commands));
            Assert.Same(logCommands[Logs.CommandKey.DownloadTextLog], download);
            Assert.False(string.IsNullOrEmpty(download.Description));
            // Executing the task with a null parameter calls the screen's DownloadTextLog, which
            // the stub counts.
            download.Execute(null);
            Assert.Equal(1, logs.Downloads);

            // With sharing allowed, CreateProject is the single general task and ShareProject the
            // single selection task.
            var sharing = new Projects.CommandDictionary(new ProjectsScreen { AllowShareProject = true });
            Assert.Same(sharing[Projects.CommandKey.CreateProject], Assert.Single(General(sharing.Commands)));
            Assert.Same(sharing[Projects.CommandKey.ShareProject], Assert.Single(Selection(sharing.Commands)));
            // Sharing is offered only where the site allows it.
            Assert.Empty(Selection(new Projects.CommandDictionary(new ProjectsScreen()).Commands));
        }

        /// <summary>
        /// Stub logs screen in which only DownloadTextLog does anything, raising Downloads.
        /// </summary>
        private class LogsScreen : Logs.IMyLogs
        {
            public int Downloads;

            public void CreateCondition() { }
            public void EditCondition() { }
            public void DeleteCondition() { }
            public void ShowExecutionTrace() { }
            public void DownloadTextLog() { Downloads++; }
            public void Close() { }
            public void Refresh() { }
        }

        /// <summary>
        /// Stub projects screen whose only state is AllowShareProject; the command dictionary reads
        /// it when built.
        /// </summary>
        private class ProjectsScreen : Projects.IMyProjects
        {
            public bool AllowShareProject { get; set; }

            public void Open() { }
            public void CreateProject() { }
            public void Delete() { }
            public void EnterEditMode() { }
            public void ShareProject() { }
            public void ConfigTag() { }
            public void Download() { }
            public void Upload() { }
            public void ShowProperty() { }
            public void Close() { }
            public void Copy() { }
            public void Paste() { }
            public void SelectAll() { }
            public void Refresh() { }
            public void GenerateDocument() { }
            public void UpdatePspDataFlow(bool enablePspDataFlow) { }
        }
    }
}
