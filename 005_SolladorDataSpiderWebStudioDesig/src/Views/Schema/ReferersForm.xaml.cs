/*
 * Builds and shows the list of places in referring projects that use a given global schema as
 * input, output or both. The form creates the view model, subscribes to its completion event and
 * starts the lookup. The view model asks the schema service for the repository paths of referring
 * projects, refreshes the project list, then refreshes each project and opens its scripts to
 * inspect variable-processing components. Each match is classified and appended to the observable
 * Referers collection on the main thread, which the form shows through its data context. When the
 * last project has been scanned, or at once if none resolved, LoadingCompleted fires and the form
 * hides its progress bar and warns if any path had no project.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.GlobalSchema;
using Sollador.DataSpider.WebStudio.Resources.Designer.Schema;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Schema
{
    public class ReferersViewModel
    {
        private readonly StudioContext context;

        private readonly IGlobalSchemaService globalSchemaService;

        /// <summary>
        /// Filled only through AddReferer on the main thread; observable so bound views see each
        /// referer as it arrives.
        /// </summary>
        private readonly ObservableCollection<Referer> referers;

        /// <summary>
        /// Raised either right away when no projects resolve, or after the last project finishes
        /// its scan.
        /// </summary>
        public event EventHandler<EventArgs> LoadingCompleted;

        public ReferersViewModel(StudioContext context)
        {
            this.context = context;
            globalSchemaService = context.GetService<IGlobalSchemaService>();

            referers = new ObservableCollection<Referer>();
        }

        public IEnumerable<Referer> Referers
        {
            get { return referers; }
        }

        /// <summary>
        /// False when some referring repository paths had no project model; the form reads it on
        /// completion to decide whether to show an error dialog.
        /// </summary>
        public bool IsAllTheReferringProjectsLoaded { get; set; }

        #region Fabrication

        public void ConfigureReferers(string schemaName)
        {
            // Declared before assignment so the callback lambda passed to the constructor can
            // refer to the same DesignerContext once it exists.
            Models.DesignerContext designerContext = null;
            designerContext = new Models.DesignerContext(context, exception =>
                {
                    if (exception != null)
                    {
                        throw exception;
                    }
                    
                    var projectService = context.GetService<IProjectService>();
                            
                    // Chains three asynchronous steps: fetch the referring paths, refresh the
                    // project list so lookups see current projects, then scan them.
                    globalSchemaService.GetReferringProjectRepositoryPaths(schemaName, paths =>
                    projectService.RefreshProjectList(() => DoConfigureReferers(projectService, designerContext, schemaName, paths)));
                });
        }

        private void DoConfigureReferers(IProjectService projectService, Models.DesignerContext designerContext, string schemaName, string[] paths)
        {
            // Paths with no known project are dropped, and each remaining one is rewrapped in a
            // new ProjectModel bound to this designer context, keeping only its repository path.
            var projects = paths
               .Select(projectService.GetProjectModel)
               .Where(project => project != null)
               .Select(project => new Models.Project.ProjectModel(designerContext) { RepositoryPath = project.RepositoryPath })
               .ToList();

            var total = projects.Count;
            // A one-element counter shared by every project's completion callback; when it reaches
            // total, the scan is complete.
            var count = new int[] { 0 };

            // Example: three paths of which one has no project give total 2, so this is false and
            // the form later shows the load error.
            IsAllTheReferringProjectsLoaded = total == paths.Length;
            // With nothing to scan, no refresh callback would ever run, so completion is raised
            // here directly.
            if (total == 0 && LoadingCompleted != null)
            {
                LoadingCompleted(this, EventArgs.Empty);
            }
            var workspaceService = designerContext.GetService<Services.IWorkspaceService>();
            var scriptService = designerContext.GetService<Services.IScriptService>();
            foreach (var project in projects)
            {
                var currentProject = project;
                // Once the project is refreshed, its scripts are scanned through the executor.
                workspaceService.RefreshProjectAsync(currentProject, true, exception =>
                {
                    if (exception != null)
                    {
                        throw exception;
                    }
                    Framework.Util.ExecutorFactory.Get().BeginInvoke(() =>
                    {
                        foreach (var script in currentProject.Scripts)
                        {
                            // Opened synchronously so ScriptContent is available before its
                            // components are read.
                            scriptService.OpenScriptSync(script);
                            foreach (var component in script.ScriptContent.Components)
                            {
                                var variableComponent = component as Models.Script.VariableProcessingComponentModel;
                                if (variableComponent == null)
                                {
                                    continue;
                                }
                                // Components whose input and output schema names both differ from
                                // schemaName come back as None and are skipped.
                                var category = RefererUtil.GetCategoty(schemaName, variableComponent);
                                if (category == RefererUtil.Category.None)
                                {
                                    continue;
                                }
                                // Per-iteration copies give each queued main-thread call its own
                                // component and script.
                                var c = component;
                                var s = script;
                                Framework.Util.ThreadUtil.InvokeInMainThread(() => AddReferer(currentProject, c, s.Name, category));
                            }
                        }
                        // Counted after all of a project's scripts are queued; only the callback
                        // that brings the count to total raises completion.
                        count[0]++;
                        if (count[0] != total)
                        {
                            return;
                        }
                        Framework.Util.ThreadUtil.InvokeInMainThread(() =>
                        {
                            if (LoadingCompleted != null)
                            {
                                LoadingCompleted(this, EventArgs.Empty);
                            }
                        });
                    }, null);
                });
            }
        }

        private void AddReferer(Models.Project.ProjectModel project, Models.Script.ComponentModel component, string scriptName, RefererUtil.Category category)
        {
            // Project is shown as an expression built from name, owner and shared flag, and Io
            // holds the localized label for the category.
            referers.Add(new Referer
            {
                Component = component,
                Project = GlobalSchemaUtil.ToProjectExpression(project.Name, project.Owner, project.IsShared),
                ScriptName = scriptName,
                Io = RefererUtil.ToLabel(category)
            });
        }

        #endregion
    }

    class RefererUtil
    {
        /// <summary>
        /// Compares the schema name with the component's input and output names; for example, name
        /// Orders with input Orders and output Customers gives In, and with both set to Orders
        /// gives Both.
        /// </summary>
        internal static Category GetCategoty(string name, Sollador.DataSpider.WebStudio.Designer.Models.Script.VariableProcessingComponentModel component)
        {
            var input = component.InputGlobalSchemaName;
            var output = component.OutputGlobalSchemaName;
            if (name.Equals(input) && name.Equals(output))
            {
                return Category.Both;
            }
            if (name.Equals(input))
            {
                return Category.In;
            }
            if (name.Equals(output))
            {
                return Category.Out;
            }
            return Category.None;
        }

        internal static string ToLabel(Category category)
        {
            switch (category)
            {
                // None maps to an empty label; values outside the enum reach the default branch
                // and throw.
                case Category.None:
                    return "";
                case Category.In:
                    return SchemaStrings.Input;
                case Category.Out:
                    return SchemaStrings.Output;
                case Category.Both:
                    return SchemaStrings.Io;
                default:
                    throw new NotImplementedException("Can't find any label for: " + category);
            }
        }

        internal enum Category
        {
            None = 0,
            In = 1,
            Out = 2,
            Both = 3
        }

    }

    public partial class ReferersForm : UserControl
    {
        private readonly StudioContext context;

        private readonly ReferersViewModel viewModel;

        /// <summary>
        /// Construction goes through this factory because the constructor is private.
        /// </summary>
        public static ReferersForm Create(StudioContext context, string schemaName)
        {
            return new ReferersForm(context, schemaName);
        }

        private ReferersForm(StudioContext context, string schemaName)
        {
            InitializeComponent();

            this.context = context;
            viewModel = new ReferersViewModel(context);
            // Subscribed before ConfigureReferers starts, so a completion raised during that call
            // is not missed.
            viewModel.LoadingCompleted += CompleteLoading;
            viewModel.ConfigureReferers(schemaName);
            DataContext = viewModel;
        }

        /// <summary>
        /// Runs when loading ends; warns when some referring paths had no project, then hides the
        /// indeterminate progress bar.
        /// </summary>
        private void CompleteLoading(object sender, EventArgs eventArgs)
        {
            if (!viewModel.IsAllTheReferringProjectsLoaded)
            {
                var uiService = context.GetUiService<IStudioUiService>();
                uiService.ShowMessageDialog(SchemaStrings.ProjectLoadErrorTitle, SchemaStrings.ProjectLoadErrorMessage, null);
            }
            ProgressBar.IsIndeterminate = false;
            ProgressBar.Visibility = Visibility.Collapsed;
        }
    }
}
