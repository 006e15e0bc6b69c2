using System;
using System.Linq;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using SchemaStrings = Sollador.DataSpider.WebStudio.Resources.Designer.Schema.SchemaStrings;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Schema
{
    public partial class RegisterGlobalSchemaPage_UpdateReferersViewModel
    {
        /// <summary>
        /// Loads every referring project that the project list knows into its own project model,
        /// opens each script and collects the components that refer to the schema. A path with no
        /// project, or a project that fails to load, makes IsAllTheReferringProjectsLoaded false.
        /// LoadingCompleted is raised on the main thread once the last project is scanned.
        /// </summary>
        private void DoConfigureReferers(string[] paths)
        {
            var projects = paths
                .Select(projectService.GetProjectModel)
                .Where(project => project != null)
                .Select(project => new ProjectModel(context) { RepositoryPath = project.RepositoryPath })
                .ToList();

            IsAllTheReferringProjectsLoaded = projects.Count == paths.Length;

            var total = projects.Count;
            var count = new[] { 0 };
            if (total == 0)
            {
                ThreadUtil.InvokeInMainThread(CompleteLoading);
                return;
            }

            foreach (var project in projects)
            {
                var currentProject = project;
                workspaceService.RefreshProjectAsync(currentProject, true, exception =>
                    ExecutorFactory.Get().BeginInvoke(() =>
                    {
                        if (exception != null)
                        {
                            IsAllTheReferringProjectsLoaded = false;
                        }
                        else
                        {
                            foreach (var script in currentProject.Scripts)
                            {
                                scriptService.OpenScriptSync(script);
                                foreach (var component in script.ScriptContent.Components)
                                {
                                    AddRefererIfReferring(currentProject, script, component);
                                }
                            }
                        }

                        bool last;
                        lock (count) last = ++count[0] == total;
                        if (last) ThreadUtil.InvokeInMainThread(CompleteLoading);
                    }, (Action<Exception>)null));
            }
        }

        private void CompleteLoading()
        {
            StatusLabel = IsEmpty() ? SchemaStrings.NoComponentFound : SchemaStrings.Ready;
            LoadingCompleted(this, EventArgs.Empty);
        }
    }
}
