/*
 * Opens the script that a script-call component calls and makes it the active selection. A
 * same-project call resolves the script name in the calling component's own project. Otherwise the
 * command looks up the named service, its project metadata and the workspace. If the project is
 * already in the workspace, the script is activated at once; if not, the script list is checked, a
 * designer is opened for that project, and the script is activated once the project reports
 * Loaded. CanExecute enables the command only when the needed names are non-blank and free of
 * variables.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptCall
{
    /// <summary>
    /// スクリプトコールから呼び出し先のスクリプトを開くコマンドクラスです。
    /// </summary>
    public class OpenScriptCommand : ICommand
    {
        private readonly DesignerContext context;

        /// <summary>
        /// This is the project of the calling component's script, fixed at construction and used
        /// for same-project calls.
        /// </summary>
        private readonly ProjectModel parentProject;

        /// <summary>
        /// The config is read again on every Execute and CanExecute, so edits to its properties are
        /// seen without recreating the command.
        /// </summary>
        private readonly ScriptCallConfig config;

        public OpenScriptCommand(DesignerContext context, ScriptCallComponentModel componentModel, ScriptCallConfig config)
        {
            this.context = context;
            this.parentProject = componentModel.Script.ScriptModel.Project;
            this.config = config;
        }

        /// <summary>
        /// Occurs when changes occur that affect whether the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged = (sender, e) => { };

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">
        /// Data used by the command.  If the command does not require data to be passed, this object can be set to null.
        /// </param>
        public void Execute(object parameter)
        {
            if (config.SameProject)
            {
                this.ActivateScript(this.parentProject, config.ScriptNameInProject);
            }
            else
            {
                // Services are fetched only on the cross-project path; all later steps run inside
                // the GetServices callback.
                var serviceServicePlugin = context.GetService<IServiceService>();
                var contextService = context.GetService<IContextService>();
                var studioUiService = context.GetUiService<IStudioUiService>();
                var projectService = context.GetService<IProjectService>();

                serviceServicePlugin.GetServices(
                    serviceObjs =>
                    {
                        // Service names are compared with case-sensitive Equals. An unmatched name
                        // ends the command with an error dialog.
                        var service = serviceObjs.FirstOrDefault(sv => sv.Name.Equals(config.ServiceName));
                        if (service == null)
                        {
                            studioUiService.ShowErrorDialog(ScriptStrings.ScriptCallOpenErrorDialogTitle, ScriptStrings.ScriptCallOpenError_ServiceNotFound);
                            return;
                        }

                        // The metadata supplies the RepositoryPath under which the workspace is
                        // searched for the project.
                        var projectMetaData = projectService.GetProjectModel(service.Project);
                        if (projectMetaData == null)
                        {
                            studioUiService.ShowErrorDialog(ScriptStrings.ScriptCallOpenErrorDialogTitle, ScriptStrings.ScriptCallOpenError_ProjectNotFound);
                            return;
                        }

                        var projectModel = contextService.Workspace.GetProject(projectMetaData.RepositoryPath);
                        if (projectModel != null)
                        {
                            // The project is already in the workspace, so the script is activated
                            // directly, without opening a designer.
                            this.ActivateScript(projectModel, config.ScriptNameInService);
                        }
                        else
                        {
                            // The script name is checked against the service project's script list
                            // before any designer opens, so an unknown name only shows an error.
                            projectService.GetScriptNamesAsync(
                                service.Project,
                                names =>
                                    {
                                        if (!names.Contains(config.ScriptNameInService))
                                        {
                                            studioUiService.ShowErrorDialog(ScriptStrings.ScriptCallOpenErrorDialogTitle, ScriptStrings.ScriptCallOpenError_ScriptNotFound);
                                            return;
                                        }

                                        studioUiService.OpenDesigner(
                                            service.Project, 
                                            studioTool =>
                                            {
                                                ProjectModel openedProject = contextService.Workspace.GetProject(service.Project);

                                                // Activation is moved into the StatusChanged handler
                                                // and runs only when the status is Loaded, not
                                                // directly in the OpenDesigner callback.
                                                openedProject.StatusChanged += (s, e) =>
                                                {
                                                    if (e.Status == ProjectStatus.Loaded)
                                                    {
                                                        ActivateScript(openedProject, config.ScriptNameInService);
                                                    }
                                                };
                                            });
                                    });
                        }
                    });
            }
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">
        /// Data used by the command.  If the command does not require data to be passed, this object can be set to null.
        /// </param>
        /// <returns>
        /// True if this command can be executed; otherwise, false.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // Same-project calls need only ScriptNameInProject; other calls need both ServiceName
            // and ScriptNameInService.
            if (this.config.SameProject)
            {
                if (string.IsNullOrWhiteSpace(this.config.ScriptNameInProject))
                {
                    return false;
                }

                // A name for which VariableUtil.IsVariableIncluded returns true disables the
                // command, just as a null, empty or whitespace name does.
                if (VariableUtil.IsVariableIncluded(this.config.ScriptNameInProject))
                {
                    return false;
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(this.config.ServiceName))
                {
                    return false;
                }

                if (VariableUtil.IsVariableIncluded(this.config.ServiceName))
                {
                    return false;
                }

                if (string.IsNullOrWhiteSpace(this.config.ScriptNameInService))
                {
                    return false;
                }

                if (VariableUtil.IsVariableIncluded(this.config.ScriptNameInService))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Notifies listeners that the value for <see cref="ScriptCallConfig"/> or <see cref="config"/> has changed.
        /// </summary>
        public void NotifyCanExecuteChanged()
        {
            // CanExecuteChanged starts with an empty handler, so raising it never meets a null
            // event; callers raise it after changing the config so that bindings call CanExecute
            // again.
            this.CanExecuteChanged(this, EventArgs.Empty);
        }

        private void ActivateScript(ProjectModel project, string scriptName)
        {
            // This takes the first child of the project's Scripts whose Name equals scriptName by
            // case-sensitive comparison.
            var script = project.Scripts.Children.FirstOrDefault(sc => sc.Name.Equals(scriptName));
            if (script == null)
            {
                this.context.GetUiService<IStudioUiService>()
                    .ShowErrorDialog(ScriptStrings.ScriptCallOpenErrorDialogTitle, ScriptStrings.ScriptCallOpenError_ScriptNotFound);
                return;
            }

            // Both Execute paths end here, and a found script is made active through the selection
            // service.
            ISelectionService selService = this.context.GetService<ISelectionService>();
            selService.Activate(script);
        }
    }
}
