/*
 * Builds one command object per CommandKey when the service is constructed and hands them out to
 * the designer's menus and toolbars through GetCommand. Each command reads the current project,
 * folder or script from the context service only when it runs, and most keep IsEnabled in step
 * with the selection by subscribing to the context service's change events. Actions chain
 * asynchronous calls to the workspace, project, script, service and file-system services, and show
 * dialogs from their callbacks. Long operations set the context service's IsLocked flag and clear
 * it in the callback. Save prompts on close and exit run as iterator continuations that pause at
 * each yield until a dialog callback calls DoNext.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Models.Services
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Xml;
    using System.Xml.Linq;

    using Sollador.DataSpider.Framework.Assertion;
    using Sollador.DataSpider.Framework.Util;
    using Sollador.DataSpider.WebStudio.Designer.Models.Project;
    using Sollador.DataSpider.WebStudio.Designer.Models.Script;
    using Sollador.DataSpider.WebStudio.Designer.Models.Workspace;
    using Sollador.DataSpider.WebStudio.Designer.Services;
    using Sollador.DataSpider.WebStudio.Designer.Views.Option;
    using Sollador.DataSpider.WebStudio.Models.Communication;
    using Sollador.DataSpider.WebStudio.Models.Config;
    using Sollador.DataSpider.WebStudio.Models.Project;
    using Sollador.DataSpider.WebStudio.Models.Util;
    using Sollador.DataSpider.WebStudio.Resources.Designer.Services;
    using Sollador.DataSpider.WebStudio.Services;
    using Sollador.DataSpider.WebStudio.Views.Controls;
    using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
    using Sollador.DataSpider.WebStudio.Views.Util;

    using ISelectionService = WebStudio.Designer.Services.ISelectionService;
    using ScriptContent = WebStudio.Designer.Models.Script.ScriptContent;
    using ScriptModel = WebStudio.Designer.Models.Script.ScriptModel;
    using VariableModel = WebStudio.Designer.Models.Script.VariableModel;

    public class CommandService : DesignerBaseService, ICommandService
    {
        private readonly ISelectionService selectionService;

        private readonly WebStudio.Designer.Services.IWorkspaceService workspaceService;

        private readonly WebStudio.Services.IProjectService projectService;

        private readonly IScriptService scriptService;

        private readonly WebStudio.Services.IServiceService serviceService;

        private readonly IContextService contextService;

        private readonly IScriptExecutionService executionService;

        private readonly WebStudio.Services.IFileSystemService fileSystemService;

        /// <summary>
        /// Filled once by Initialize and never changed afterwards, so a key is either present for
        /// the life of the service or GetCommand throws for it. Dictionary.Add throws on a repeated
        /// key, so each key may be registered only once.
        /// </summary>
        private readonly Dictionary<CommandKey, SimpleCommand> commandMap = new Dictionary<CommandKey, SimpleCommand>();

        /// <summary>
        /// Every collaborator is required. The asserts run before any field is set, so a null
        /// dependency stops construction before the command map is built.
        /// </summary>
        public CommandService(
            DesignerContext context,
            ISelectionService selectionService,
            IWorkspaceService workspaceService,
            WebStudio.Services.IProjectService projectService,
            IScriptService scriptService,
            WebStudio.Services.IServiceService serviceService,
            IContextService contextService,
            IScriptExecutionService executionService,
            WebStudio.Services.IFileSystemService fileSystemService)
            : base(context)
        {
            // The base constructor has already received context by this point, so this assert
            // checks it only after base(context) has run.
            Assert.NotNull(context, "Context");
            Assert.NotNull(selectionService, "SelectionService");
            Assert.NotNull(workspaceService, "WorkspaceService");
            Assert.NotNull(projectService, "ProjectService");
            Assert.NotNull(scriptService, "ScriptService");
            Assert.NotNull(serviceService, "ServiceService");
            Assert.NotNull(contextService, "ContextService");
            Assert.NotNull(executionService, "ExecutionService");
            Assert.NotNull(fileSystemService, "FileSystemService");

            this.selectionService = selectionService;
            this.workspaceService = workspaceService;
            this.projectService = projectService;
            this.scriptService = scriptService;
            this.serviceService = serviceService;
            this.contextService = contextService;
            this.executionService = executionService;
            this.fileSystemService = fileSystemService;

            // Initialize must come after all fields are assigned, because the command factories
            // read contextService and subscribe to its events while they build each command's
            // initial IsEnabled.
            this.Initialize();
        }

        #region ICommandService Members

        /// <summary>
        /// Checks ContainsKey before indexing, so an unregistered key raises ArgumentException
        /// carrying the key's name rather than the dictionary's KeyNotFoundException.
        /// </summary>
        public SimpleCommand GetCommand(CommandKey key)
        {
            if (!this.commandMap.ContainsKey(key))
            {
                throw new ArgumentException("Command not found. key=" + key);
            }

            return this.commandMap[key];
        }

        /// <summary>
        /// Only the keys that Initialize registers with new DelegateCommand pass this check. Keys
        /// built by the Create factories hold plain SimpleCommand or ProjectCommand instances, and
        /// asking for them here throws ArgumentException.
        /// </summary>
        public DelegateCommand GetDelegateCommand(CommandKey key)
        {
            SimpleCommand command = this.GetCommand(key);
            if (!(command is DelegateCommand))
            {
                throw new ArgumentException("Command is not a DelegateCommand. key=" + key);
            }

            return (DelegateCommand)command;
        }

        /// <summary>
        /// Recomputes Build, Run and DebugRun from two inputs: whether a script is open for editing
        /// and whether a run is in progress. Stop is not touched here. This is called on every
        /// EditingScriptChanged event and again when an execution confirm dialog is cancelled.
        /// </summary>
        public void RefreshExecutionCommandState()
        {
            ScriptContent editingScript = this.contextService.EditingScript;
            this.commandMap[CommandKey.Build].IsEnabled = editingScript != null;

            // Example: a script is open and nothing is running, so Build, Run and DebugRun are all
            // enabled. While a run is in progress, canExecuting is false and Run is disabled.
            bool canExecuting = !this.executionService.IsExecuting() && editingScript != null;
            // DebugRun stays enabled while execution is stopped at a breakpoint even though
            // IsExecuting is true, because ExecuteScript then resumes the debugging script rather
            // than starting a new run.
            this.commandMap[CommandKey.DebugRun].IsEnabled = canExecuting || this.executionService.IsStoppingAtBreakpoint;
            this.commandMap[CommandKey.Run].IsEnabled = canExecuting;
        }

        /// <summary>
        /// Detaches every DelegateCommand that Initialize registers, which is the same twenty keys
        /// listed here. If a key were added here without also registering it as a DelegateCommand,
        /// GetDelegateCommand would throw.
        /// </summary>
        public void ClearDelegateCommand()
        {
            this.GetDelegateCommand(CommandKey.Copy).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.Cut).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.Paste).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.Delete).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.Property).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.SelectAll).DelegateTarget = null;
            // Help is the one forwarder that is not left empty: it falls back to the
            // DesignerDefaultHelp command, which Initialize registers, so Help keeps working when
            // no view has set its own target.
            this.GetDelegateCommand(CommandKey.Help).DelegateTarget = this.GetCommand(CommandKey.DesignerDefaultHelp);
            this.GetDelegateCommand(CommandKey.ShowPspDataFlow).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.HideGrid).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.Show32x32Grid).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.Show16x16Grid).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.Show8x8Grid).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.AlignLeft).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.AlignRight).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.AlignTop).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.AlignBottom).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.AdjustHorizontal).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.AdjustVertical).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.ToggleBreakpoint).DelegateTarget = null;
            this.GetDelegateCommand(CommandKey.DeleteAllBreakpoints).DelegateTarget = null;
        }
        #endregion

        #region Events Listener
        /// <summary>
        /// Registers every command. The entries created with new DelegateCommand have no action of
        /// their own and forward to whatever DelegateTarget a view assigns. The order of
        /// registration matters only in that RefreshExecutionCommandState indexes Build, Run and
        /// DebugRun directly, so those must exist before the EditingScriptChanged subscription at
        /// the end can fire.
        /// </summary>
        private void Initialize()
        {
            this.commandMap.Add(CommandKey.NewProject, this.CreateNewProjectCommand());
            this.commandMap.Add(CommandKey.NewDirectory, this.CreateNewDirectoryCommand());
            this.commandMap.Add(CommandKey.NewScript, this.CreateNewScriptCommand());
            this.commandMap.Add(CommandKey.NewVariable, this.CreateNewVariableCommand());
            this.commandMap.Add(CommandKey.OpenProject, this.CreateOpenProjectCommand());
            this.commandMap.Add(CommandKey.OpenScript, this.CreateOpenScriptCommand());
            this.commandMap.Add(CommandKey.SaveProject, this.CreateSaveProjectCommand());
            this.commandMap.Add(CommandKey.CommitProject, this.CreateCommitProjectCommand());
            this.commandMap.Add(CommandKey.UpdateProject, this.CreateUpdateProjectCommand());
            this.commandMap.Add(CommandKey.RenameProject, this.CreateRenameProjectCommand());
            this.commandMap.Add(CommandKey.CloseProject, this.CreateCloseProjectCommand());
            this.commandMap.Add(CommandKey.DeployProject, this.CreateDeployProjectCommand());
            this.commandMap.Add(CommandKey.ExportScriptExecutionXmlCommand, this.CreateExportScriptExecutionXmlCommand());
            this.commandMap.Add(CommandKey.RestoreProject, this.CreateRestoreProjectCommand());
            this.commandMap.Add(CommandKey.RestoreScript, this.CreateRestoreScriptCommand());
            this.commandMap.Add(CommandKey.ReplaceProjectWithLatestVersion, this.CreateReplaceProjectWithLatestVersionCommand());
            this.commandMap.Add(CommandKey.ReplaceScriptWithLatestVersion, this.CreateReplaceScriptWithLatestVersionCommand());
            this.commandMap.Add(CommandKey.RestoreScriptFromLocalHistory, this.CreateRestoreScriptFromLocalHistoryCommand());
            this.commandMap.Add(CommandKey.ShowProjectConflictState, this.CreateShowProjectConflictStateCommand());
            this.commandMap.Add(CommandKey.ResetProjectConflictState, this.CreateResetProjectConflictStateCommand());
            this.commandMap.Add(CommandKey.ResetScriptConflictState, this.CreateResetScriptConflictStateCommand());
            this.commandMap.Add(CommandKey.LockScript, this.CreateLockScriptCommand());
            this.commandMap.Add(CommandKey.UnlockScript, this.CreateUnlockScriptCommand());
            this.commandMap.Add(CommandKey.GenerateProjectDocument, this.CreateGenerateProjectDocumentCommand());
            this.commandMap.Add(CommandKey.GenerateScriptDocument, this.CreateGenerateScriptDocumentCommand());

            // Property and the editing, grid, alignment and breakpoint keys are plain forwarders.
            // ClearDelegateCommand resets all of them together.
            this.commandMap.Add(CommandKey.Property, new DelegateCommand());

            this.commandMap.Add(CommandKey.Exit, this.CreateExitCommand());
            this.commandMap.Add(CommandKey.Copy, new DelegateCommand());
            this.commandMap.Add(CommandKey.Cut, new DelegateCommand());
            this.commandMap.Add(CommandKey.Paste, new DelegateCommand());
            this.commandMap.Add(CommandKey.Delete, new DelegateCommand());
            this.commandMap.Add(CommandKey.SelectAll, new DelegateCommand());
            this.commandMap.Add(CommandKey.ShowPspDataFlow, new DelegateCommand());
            this.commandMap.Add(CommandKey.HideGrid, new DelegateCommand());
            this.commandMap.Add(CommandKey.Show32x32Grid, new DelegateCommand());
            this.commandMap.Add(CommandKey.Show16x16Grid, new DelegateCommand());
            this.commandMap.Add(CommandKey.Show8x8Grid, new DelegateCommand());
            this.commandMap.Add(CommandKey.AlignLeft, new DelegateCommand());
            this.commandMap.Add(CommandKey.AlignRight, new DelegateCommand());
            this.commandMap.Add(CommandKey.AlignTop, new DelegateCommand());
            this.commandMap.Add(CommandKey.AlignBottom, new DelegateCommand());
            this.commandMap.Add(CommandKey.AdjustHorizontal, new DelegateCommand());
            this.commandMap.Add(CommandKey.AdjustVertical, new DelegateCommand());

            // Run, DebugRun, Stop and Build all start disabled. The first three only change
            // through RefreshExecutionCommandState or their own actions.
            this.commandMap.Add(CommandKey.DebugRun, this.CreateDebugRunCommand());
            this.commandMap.Add(CommandKey.Run, this.CreateRunCommand());
            this.commandMap.Add(CommandKey.Stop, this.CreateStopCommand());
            this.commandMap.Add(CommandKey.Build, this.CreateBuildCommand());
            this.commandMap.Add(CommandKey.ToggleBreakpoint, new DelegateCommand());
            this.commandMap.Add(CommandKey.DeleteAllBreakpoints, new DelegateCommand());

            this.commandMap.Add(CommandKey.ConfigOption, this.CreateConfigOptionCommand());

            this.commandMap.Add(CommandKey.Help, new DelegateCommand());
            this.commandMap.Add(CommandKey.DesignerDefaultHelp, this.CreateDesignerDefaultHelpCommand());
            this.commandMap.Add(CommandKey.Version, this.CreateVersionInfoCommand());
            // The same factory serves both keys. The flag decides only which confirmation message
            // is shown and which value is written to the selected project, folder or script.
            this.commandMap.Add(CommandKey.EnablePspDataFlow, this.CreateUpdatePspDataFlowCommand(true));
            this.commandMap.Add(CommandKey.DisablePspDataFlow, this.CreateUpdatePspDataFlowCommand(false));

            // This is the only subscription made here rather than inside a factory. It keeps the
            // run and build commands in line with whichever script the editor currently holds.
            this.contextService.EditingScriptChanged += delegate
            {
                this.RefreshExecutionCommandState();
            };
        }

        /// <summary>
        /// Sets no IsEnabled, so it keeps SimpleCommand's default state and is not tied to the
        /// selection.
        /// </summary>
        private SimpleCommand CreateNewProjectCommand()
        {
            return new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    this.DesignerUiService.ShowCreateNewProjectDialog();
                }
            };
        }

        /// <summary>
        /// Accepts either a selected project or a selected folder; with neither selected, the
        /// action does nothing. The completion callback passed to the dialog ignores the new
        /// folder.
        /// </summary>
        private SimpleCommand CreateNewDirectoryCommand()
        {
            SimpleCommand command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    // The project branch is tested first, so if the context reports both a project
                    // and a folder, the folder is ignored. With a folder selected, the folder's
                    // own Project is passed alongside it.
                    if (this.contextService.SelectedProject != null)
                    {
                        this.DesignerUiService.ShowCreateNewFolderDialog(this.contextService.SelectedProject, null, folder => { });
                    }
                    else if (this.contextService.SelectedFolder != null)
                    {
                        this.DesignerUiService.ShowCreateNewFolderDialog(this.contextService.SelectedFolder.Project, this.contextService.SelectedFolder, folder => { });
                    }
                },
                IsEnabled = this.contextService.SelectedProject != null || this.contextService.SelectedFolder != null
            };

            // Recomputes the same expression used for the initial IsEnabled. If either copy is
            // changed on its own, the enabled state at startup will disagree with the state after
            // the first selection change.
            this.contextService.SelectedWorkspaceItemChanged += (s, e) =>
                {
                    command.IsEnabled = this.contextService.SelectedProject != null || this.contextService.SelectedFolder != null;
                };

            return command;
        }

        /// <summary>
        /// Follows the same project-or-folder rules as CreateNewDirectoryCommand. The only
        /// difference is that the dialog's callback passes the created script to
        /// selectionService.Activate.
        /// </summary>
        private SimpleCommand CreateNewScriptCommand()
        {
            SimpleCommand command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    if (this.contextService.SelectedProject != null)
                    {
                        this.DesignerUiService.ShowCreateNewScriptDialog(
                            this.contextService.SelectedProject,
                            null,
                            script => this.selectionService.Activate(script));
                    }
                    else if (this.contextService.SelectedFolder != null)
                    {
                        this.DesignerUiService.ShowCreateNewScriptDialog(
                            this.contextService.SelectedFolder.Project,
                            this.contextService.SelectedFolder,
                            script => this.selectionService.Activate(script));
                    }
                },
                IsEnabled = this.contextService.SelectedProject != null || this.contextService.SelectedFolder != null
            };

            this.contextService.SelectedWorkspaceItemChanged += (s, e) =>
                {
                    command.IsEnabled = this.contextService.SelectedProject != null || this.contextService.SelectedFolder != null;
                };

            return command;
        }

        /// <summary>
        /// Needs a selected script. The dialog receives a VariableModel built against the script
        /// content and a name proposed by NewVariableName. Whether the variable is actually added
        /// is left to the dialog.
        /// </summary>
        private SimpleCommand CreateNewVariableCommand()
        {
            var command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    if (this.contextService.SelectedScript == null)
                    {
                        return;
                    }

                    ScriptContent script = this.contextService.SelectedScript.ScriptContent;
                    VariableModel variableModel = new VariableModel(script);
                    string variableName = script.NewVariableName();

                    this.DesignerUiService.ShowNewVariableDialog(script, variableModel, variableName);
                },
                IsEnabled = this.contextService.SelectedScript != null
            };

            // Listens to SelectedWorkspaceItemChanged rather than SelectedScriptChanged, as the
            // other script commands do, and re-reads SelectedScript from the context.
            this.contextService.SelectedWorkspaceItemChanged += (s, e) =>
                {
                    command.IsEnabled = this.contextService.SelectedScript != null;
                };

            return command;
        }

        private SimpleCommand CreateOpenProjectCommand()
        {
            return new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    this.DesignerUiService.ShowOpenProjectChooser();
                }
            };
        }

        /// <summary>
        /// Activates the selected script through the selection service. The action does not check
        /// for null itself and relies on the command being disabled when nothing is selected.
        /// </summary>
        private SimpleCommand CreateOpenScriptCommand()
        {
            SimpleCommand command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    this.selectionService.Activate(this.contextService.SelectedScript);
                },
                IsEnabled = this.contextService.SelectedScript != null
            };

            // Takes the enabled state from the event's NewValue instead of re-reading the context
            // service.
            this.contextService.SelectedScriptChanged += (s, e) =>
                {
                    command.IsEnabled = e.NewValue != null;
                };

            return command;
        }

        /// <summary>
        /// Saves the project of the current selection only when it has unsaved changes. An
        /// unmodified project, or a selection with no project, returns without showing anything.
        /// </summary>
        private SimpleCommand CreateSaveProjectCommand()
        {
            SimpleCommand command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    ProjectModel project = this.contextService.GetProject();
                    if (project == null)
                    {
                        return;
                    }

                    // Returning here avoids a server round trip and skips locking the UI when
                    // there is nothing to save.
                    if (!project.IsModified)
                    {
                        return;
                    }

                    // The UI stays locked for the whole asynchronous save. The callback clears the
                    // flag before it checks for an error, so the lock is released on both success
                    // and failure.
                    this.contextService.IsLocked = true;

                    // Save project.
                    this.workspaceService.SaveProjectAsync(
                        project,
                        this.StudioContext.IsTeamDevelopmentEnabled,
                        (e) =>
                            {
                                this.contextService.IsLocked = false;
                                if (e != null)
                                {
                                    this.DesignerUiService.ShowSaveProjectErrorDialog(e, null);
                                }
                            });
                },
                IsEnabled = this.contextService.SelectedWorkspaceItem != null
            };

            this.contextService.SelectedWorkspaceItemChanged += (s, e) =>
            {
                command.IsEnabled = e.NewValue != null;
            };

            return command;
        }

        /// <summary>
        /// Commits only after a successful local save. Non-root users also need a writable project.
        /// Conflicts found during the commit are handled by DoCommit's conflict callback.
        /// </summary>
        private SimpleCommand CreateCommitProjectCommand()
        {
            var command = new ProjectCommand(this.contextService)
            {
                ExecuteAction = param =>
                {
                    var project = this.contextService.GetProject();
                    if (project == null)
                    {
                        return;
                    }

                    // A root login skips the writable check entirely. Any other user is stopped
                    // with a permission message before anything is saved.
                    if (!this.StudioContext.LoginUser.IsRoot && !project.IsWritable)
                    {
                        this.StudioUiService.ShowMessageDialog(
                            ServicesStrings.CommitProjectErrorDialogTitle,
                            ServicesStrings.CommitProjectErrorPermissionNotEnoughMessage,
                            null);
                        return;
                    }

                    // If the local save reports an exception, the error dialog is shown and the
                    // commit is never attempted.
                    this.workspaceService.SaveProjectLocalAsync(
                            project,
                            e =>
                                {
                                    if (e != null)
                                    {
                                        this.DesignerUiService.ShowSaveProjectErrorDialog(e, null);
                                        return;
                                    }
                                    // The completion callback is empty, so nothing about the
                                    // project is refreshed after a commit.
                                    this.DoCommit(project, prj =>
                                        {
                                            // doesn't refresh status. This is team development specification.
                                        });
                                });
                }
            };

            return command;
        }

        /// <summary>
        /// Runs four asynchronous steps in order: save locally, update from the server, show any
        /// conflict dialog, then refresh the project and mark the conflicts. A failed local save
        /// stops the chain at the first step with an error dialog.
        /// </summary>
        private SimpleCommand CreateUpdateProjectCommand()
        {
            var command = new ProjectCommand(this.contextService)
            {
                ExecuteAction = param =>
                {
                    var project = this.contextService.GetProject();
                    if (project == null)
                    {
                        return;
                    }

                    // Uses a local-only save, as the commit command does, before pulling from the
                    // server.
                    this.workspaceService.SaveProjectLocalAsync(project, delegate(Exception e)
                        {
                            if (e != null)
                            {
                                this.DesignerUiService.ShowSaveProjectErrorDialog(e, null);
                                return;
                            }
                            // Each conflict status has its own handling. An unknown status throws,
                            // and then the refresh below never runs.
                            this.workspaceService.UpdateProjectAsync(project, delegate(UpdateResult updateResult)
                                {
                                    // Declared outside the switch so that the refresh callback,
                                    // which runs later, can still read it. Only the
                                    // ScriptsConflict case fills it.
                                    List<Models.Script.ScriptModel> scriptConflictScripts = new List<Models.Script.ScriptModel>();
                                    switch (updateResult.ConflictStatus)
                                    {
                                        case ConflictStatus.ProjectConflict:
                                            List<Models.Script.ScriptModel> projectConflictScripts = new List<Models.Script.ScriptModel>();
                                            // Collects local scripts that share a name with a
                                            // remote script but carry a different ID. For example,
                                            // local "A" with ID 1 and remote "A" with ID 2 make
                                            // "A" a project conflict, while remote "A" with ID 1
                                            // does not.
                                            foreach (var ls in updateResult.LocalProject.Scripts)
                                            {
                                                foreach (var rs in updateResult.RemoteProject.Scripts)
                                                {
                                                    if (rs.Name == ls.Name && rs.ID != ls.ID)
                                                    {
                                                        projectConflictScripts.Add(ls);
                                                    }
                                                }
                                            }

                                            this.DesignerUiService.ShowProjectConflictDialog(updateResult, projectConflictScripts.ToArray());
                                            break;
                                        case ConflictStatus.ScriptsConflict:
                                            scriptConflictScripts.AddRange(updateResult.ConflictScripts);
                                            this.DesignerUiService.ShowScriptConflictDialog(updateResult.ConflictScripts);
                                            break;
                                        case ConflictStatus.NoConflict:
                                            break;
                                        default:
                                            throw new InvalidOperationException();
                                    }

                                    // Refresh project.
                                    this.workspaceService.RefreshProjectAsync(
                                        project,
                                        delegate(Exception exception)
                                            {
                                                if (exception != null)
                                                {
                                                    throw exception;
                                                }

                                                // For any conflict, the newest entry of the
                                                // repository's version history is stored as
                                                // ConflictVersionInfo. A null or empty history
                                                // leaves the property as it was.
                                                if (updateResult.ConflictStatus != ConflictStatus.NoConflict)
                                                {
                                                    this.projectService.GetVersionHistory(project.RepositoryPath, versionInfos =>
                                                        {
                                                            if (versionInfos != null && versionInfos.Any())
                                                            {
                                                                project.ConflictVersionInfo = versionInfos.Last();
                                                            }
                                                        });
                                                }

                                                // Runs after the refresh, so the flag lands on the
                                                // scripts the project holds at that point. Scripts
                                                // are matched by name, not by reference, against the
                                                // conflict list from the update.
                                                foreach (var conflictScript in scriptConflictScripts)
                                                {
                                                    foreach (var script in project.Scripts)
                                                    {
                                                        if (conflictScript.Name == script.Name)
                                                        {
                                                            script.IsConflicting = true;
                                                        }
                                                    }
                                                }
                                            });
                                });
                        });
                }
            };

            return command;

        }

        /// <summary>
        /// Opens the rename dialog for the selection's project. The dialog carries out the rename.
        /// </summary>
        private SimpleCommand CreateRenameProjectCommand()
        {
            SimpleCommand command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    ProjectModel project = this.contextService.GetProject();
                    if (project == null)
                    {
                        return;
                    }

                    // Update ProjectRepository title.
                    this.DesignerUiService.ShowProjectRenameDialog(project);
                },
                IsEnabled = this.contextService.SelectedWorkspaceItem != null
            };

            this.contextService.SelectedWorkspaceItemChanged += (s, e) =>
            {
                command.IsEnabled = e.NewValue != null;
            };

            return command;
        }

        /// <summary>
        /// Closing removes the project from the workspace. A loaded project with unsaved changes is
        /// first offered a save through the continuation-based dialog, and it is removed only if
        /// that finishes without an exception.
        /// </summary>
        private SimpleCommand CreateCloseProjectCommand()
        {
            SimpleCommand command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    ProjectModel project = this.contextService.GetProject();
                    if (project == null)
                    {
                        return;
                    }

                    // The workspace is read now, when the command runs, and the removal callback
                    // uses this same instance even if the context's workspace changes while the
                    // dialog is open.
                    var workspace = this.contextService.Workspace;

                    // A project that is not in the Loaded state, or has no changes, is removed at
                    // once without a prompt.
                    if (project.Status == ProjectStatus.Loaded && project.IsModified)
                    {
                        SaveDialogContext context = new SaveDialogContext
                                                        {
                                                            Project = project,
                                                            IsTeamDevelopmentEnabled = this.StudioContext.IsTeamDevelopmentEnabled,
                                                            Action = exception =>
                                                            {
                                                                if (exception != null)
                                                                {
                                                                    return;
                                                                }

                                                                // This is reached after Yes with a successful save,
                                                                // or after No, since both call Action with null. A
                                                                // failed save passes its exception and the project
                                                                // stays open. No Cancel button is offered because
                                                                // this context keeps the default YesNo dialog type.
                                                                workspace.Projects.Remove(project);
                                                            }
                                                        };

                        this.ShowSaveProjectDialog(context);
                    }
                    else
                    {
                        // Remove project ui.
                        workspace.Projects.Remove(project);
                    }
                },
                IsEnabled = this.contextService.SelectedWorkspaceItem != null
            };

            this.contextService.SelectedWorkspaceItemChanged += (s, e) =>
            {
                command.IsEnabled = e.NewValue != null;
            };

            return command;
        }

        /// <summary>
        /// Deploys in three stages: check the login user's deploy right against the repository's
        /// access control list, optionally save unsaved changes, then confirm a commit and run the
        /// deploy wizard.
        /// </summary>
        private SimpleCommand CreateDeployProjectCommand()
        {
            SimpleCommand command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    var project = this.contextService.GetProject();
                    if (project == null)
                    {
                        return;
                    }

                    // The permission check waits for the asynchronous ACL lookup. Every later step
                    // runs inside this callback.
                    this.projectService.GetAccessControlList(project.RepositoryPath, acl =>
                    {
                        if (!this.projectService.CanDeploy(acl, this.StudioContext.LoginUser))
                        {
                            this.StudioUiService.ShowMessageDialog(
                                ServicesStrings.DeployProjectErrorDialogTitle,
                                ServicesStrings.DeployProjectErrorPermissionNotEnoughMessage,
                                null);
                            return;
                        }

                        // Unsaved changes must be saved before deploying. Any answer other than
                        // Yes leaves the project unsaved and cancels the deploy.
                        if (project.IsModified)
                        {
                            this.StudioUiService.ShowConfirmDialog(
                                ServicesStrings.SaveProjectToServerDialogTitle,
                                null,
                                string.Format(ServicesStrings.SaveProjectConfirmMessage, project.Name),
                                Sollador.DataSpider.WebStudio.Views.Controls.ConfirmDialogType.YesCancel,
                                arg =>
                                    {
                                        if (arg.Option != ConfirmDialogOption.Yes)
                                        {
                                            return;
                                        }

                                        // The save here is a full SaveProjectAsync that passes the
                                        // team-development flag, unlike the local save used by
                                        // commit and update.
                                        this.contextService.IsLocked = true;

                                        this.workspaceService.SaveProjectAsync(
                                        project,
                                        this.StudioContext.IsTeamDevelopmentEnabled,
                                        (e) =>
                                            {
                                                this.contextService.IsLocked = false;
                                                if (e != null)
                                                {
                                                    throw e;
                                                }
                                                // Reached only when the save returned no exception.
                                                this.ConfirmCommitAndDeploy(project);
                                            });
                                    });
                        }
                        else
                        {
                            this.ConfirmCommitAndDeploy(project);
                        }
                    });
                },
                IsEnabled = this.contextService.SelectedWorkspaceItem != null
            };

            this.contextService.SelectedWorkspaceItemChanged += (s, e) =>
            {
                command.IsEnabled = e.NewValue != null;
            };

            return command;
        }

        /// <summary>
        /// Asks for an output file, then has the server build an execution XML for the selected
        /// script and writes it to that file. The settings come from the designer configuration at
        /// the moment the user confirms.
        /// </summary>
        private SimpleCommand CreateExportScriptExecutionXmlCommand()
        {
            SimpleCommand command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    ScriptModel selectedScriptModel = this.contextService.SelectedScript;
                    if (selectedScriptModel == null)
                    {
                        return;
                    }

                    this.DesignerUiService.ShowExportScriptSaveDialog(
                        (result, streamProvider) =>
                        {
                            // The dialog result is compared with true, so both false and a null
                            // result mean the user cancelled and nothing is requested.
                            if (result == true)
                            {
                                var args = ScriptExecutionXmlArgs.Create()
                                                   .ProjectName(selectedScriptModel.Project.ServiceName)
                                                   .ScriptFullPath(selectedScriptModel.Name)
                                                   .ExecutionType(DesignerConfigManager.Instance.ConfigModel.GetExecutionType())
                                                   .TypeSwitchEnabled(DesignerConfigManager.Instance.ConfigModel.IsTypeSwitchChecked)
                                                   .XmlLogEnabled(DesignerConfigManager.Instance.ConfigModel.IsXmlLogChecked)
                                                   .LogLevel(DesignerConfigManager.Instance.ConfigModel.GetLogLevelString());

                                // Only variables flagged as InputParam are listed as inputs. For
                                // example, a script with variables a (input) and b (not input)
                                // adds only a.
                                foreach (VariableModel input in selectedScriptModel.ScriptContent.Variables)
                                {
                                    if (input.InputParam)
                                    {
                                        args.InputVariable(input.Name);
                                    }
                                }

                                // The file is opened only when the server's document arrives, so a
                                // cancelled or failed request leaves no file behind.
                                this.scriptService.GetScriptExecutionXml(args.Args,
                                                                         doc =>
                                                                             {
                                                                                 using (
                                                                                     Stream stream =
                                                                                         streamProvider.Open())
                                                                                 {
                                                                                     XmlWriterSettings settings =
                                                                                         new XmlWriterSettings
                                                                                             {
                                                                                                 Indent = true,
                                                                                                 Encoding =
                                                                                                     Encoding.UTF8
                                                                                             };
                                                                                     XmlWriter writer =
                                                                                         XmlWriter.Create(stream,
                                                                                                          settings);
                                                                                     doc.WriteTo(writer);
                                                                                     // Flush pushes the writer's buffered output into the
                                                                                     // stream before the using block disposes the stream.
                                                                                     // Without it, the saved file could be left empty or
                                                                                     // cut short.
                                                                                     writer.Flush();
                                                                                 }
                                                                             });
                            }
                        });
                },
                IsEnabled = this.contextService.SelectedScript != null
            };

            this.contextService.SelectedScriptChanged += (s, e) =>
            {
                command.IsEnabled = e.NewValue != null;
            };

            return command;
        }

        /// <summary>
        /// Chooses the restore dialog by the team-development setting. Both dialogs receive the
        /// same project. No IsEnabled is set here.
        /// </summary>
        private SimpleCommand CreateRestoreProjectCommand()
        {
            return new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    ProjectModel project = this.contextService.GetProject();
                    if (project == null)
                    {
                        return;
                    }

                    if (this.StudioContext.IsTeamDevelopmentEnabled)
                    {
                        this.DesignerUiService.ShowTeamDevProjectRestoreDialog(project);
                    }
                    else
                    {
                        this.DesignerUiService.ShowProjectRestoreDialog(project);
                    }
                }
            };
        }

        /// <summary>
        /// Locks the UI and hands the restore to the workspace service, along with a version picker
        /// and one callback per outcome. Each callback decides whether the lock stays on.
        /// </summary>
        private SimpleCommand CreateRestoreScriptCommand()
        {
            SimpleCommand command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    ScriptContent selectedScript = this.contextService.SelectedScript.ScriptContent;
                    if (selectedScript == null)
                    {
                        return;
                    }

                    // Set before RestoreScript is called, so the UI is blocked for the whole
                    // server exchange, including the version choice.
                    this.contextService.IsLocked = true;

                    ScriptModel selectedScriptModel = this.contextService.SelectedScript;
                    // In the order passed, the callbacks handle: script not changed, script
                    // changed (keeps the lock on), script locked by another user, error, and a
                    // final callback that only releases the lock. The locked-by-user callback
                    // shows the holder's user name and lock date.
                    this.workspaceService.RestoreScript(
                        selectedScriptModel,
                        new ConcreteRestoreDialogueModel(this.DesignerUiService),
                        () =>
                        {
                            // Use case Script not changed on server.
                            this.contextService.IsLocked = false;
                        },
                        () =>
                        {
                            // Use case Script changed on server.
                            this.contextService.IsLocked = true;
                        },
                        info =>
                        {
                            this.contextService.IsLocked = false;
                            string message = string.Format(
                                ServicesStrings.ScriptLockedAndCannotRestoreMessage,
                                info.UserName,
                                info.LockedDate);
                            this.StudioUiService.ShowMessageDialog(
                                ServicesStrings.ScriptRestoreErrorDialogTitle, message, null);
                        },
                        error =>
                        {
                            this.contextService.IsLocked = false;
                            this.StudioUiService.ShowErrorDialog(error, null);
                        },
                        () =>
                        {
                            this.contextService.IsLocked = false;
                        });
                },
                IsEnabled = this.contextService.SelectedScript != null
            };

            this.contextService.SelectedScriptChanged += (s, e) =>
            {
                command.IsEnabled = e.NewValue != null;
            };

            return command;
        }

        /// <summary>
        /// Opens the document options dialog for the selection's project. Generation and download
        /// happen later, in DoGenerateProjectDocument.
        /// </summary>
        private SimpleCommand CreateGenerateProjectDocumentCommand()
        {
            var command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    var project = this.contextService.GetProject();
                    if (project == null)
                    {
                        return;
                    }

                    this.ShowGenerateProjectDocumentDialog(project);
                },
                IsEnabled = this.contextService.SelectedWorkspaceItem != null
            };

            this.contextService.SelectedWorkspaceItemChanged += (s, e) =>
            {
                command.IsEnabled = e.NewValue != null;
            };

            return command;
        }

        /// <summary>
        /// Same as the project variant but for the selected script. It is enabled by
        /// SelectedScriptChanged instead of by the workspace selection.
        /// </summary>
        private SimpleCommand CreateGenerateScriptDocumentCommand()
        {
            var command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    if (this.contextService.SelectedScript == null)
                    {
                        return;
                    }

                    this.ShowGenerateScriptDocumentDialog(this.contextService.SelectedScript);
                },
                IsEnabled = this.contextService.SelectedScript != null
            };

            this.contextService.SelectedScriptChanged += (s, e) =>
            {
                command.IsEnabled = e.NewValue != null;
            };

            return command;
        }

        /// <summary>
        /// Asks for confirmation, then restores the project from the server and refreshes it once
        /// the restore completes. The refresh gets a null callback, so its outcome is not reported
        /// here.
        /// </summary>
        private SimpleCommand CreateReplaceProjectWithLatestVersionCommand()
        {
            var command = new ProjectCommand(this.contextService)
            {
                ExecuteAction = param =>
                {
                    var project = this.contextService.GetProject();
                    if (project == null)
                    {
                        return;
                    }

                    // Only Yes proceeds. Any other answer leaves the local project untouched.
                    this.StudioUiService.ShowConfirmDialog(
                        ServicesStrings.ReplaceProjectWithLatestVersionDialogTitle,
                        ServicesStrings.ReplaceProjectWithLatestVersionConfirmMessage,
                        args =>
                        {
                            if (args.Option == ConfirmDialogOption.Yes)
                            {
                                // Replace project.
                                this.workspaceService.RestoreProjectAsync(
                                    project,
                                    "",
                                    p => this.workspaceService.RefreshProjectAsync(project, null));
                            }
                        });
                }
            };

            return command;
        }

        /// <summary>
        /// Re-reads the conflict state from the server and shows the project conflict dialog only
        /// for ProjectConflict. No IsEnabled is set here.
        /// </summary>
        private SimpleCommand CreateShowProjectConflictStateCommand()
        {
            SimpleCommand command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    ProjectModel project = this.contextService.GetProject();
                    if (project == null)
                    {
                        return;
                    }

                    this.workspaceService.RefreshProjectConflictStateAsync(project, updateResult =>
                    {
                        // Uses the same same-name, different-ID rule as the update command to list
                        // the conflicting local scripts.
                        switch (updateResult.ConflictStatus)
                        {
                            case ConflictStatus.ProjectConflict:
                                var projectConflictScripts = new List<Models.Script.ScriptModel>();
                                foreach (var ls in updateResult.LocalProject.Scripts)
                                {
                                    foreach (var rs in updateResult.RemoteProject.Scripts)
                                    {
                                        if (rs.Name == ls.Name && rs.ID != ls.ID)
                                        {
                                            projectConflictScripts.Add(ls);
                                        }
                                    }
                                }

                                this.DesignerUiService.ShowProjectConflictDialog(updateResult, projectConflictScripts.ToArray());
                                break;
                            // Script conflicts are ignored here, unlike in the update command,
                            // which shows a dialog for them.
                            case ConflictStatus.ScriptsConflict:
                            case ConflictStatus.NoConflict:
                                break;
                            default:
                                throw new InvalidOperationException();
                        }
                    });
                }
            };

            return command;
        }

        /// <summary>
        /// Lets the user keep the local version of a conflicting project. Nothing happens unless
        /// the project is currently marked as conflicting and the user confirms.
        /// </summary>
        private SimpleCommand CreateResetProjectConflictStateCommand()
        {
            SimpleCommand command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    ProjectModel project = this.contextService.GetProject();
                    if (project == null)
                    {
                        return;
                    }

                    // Returning here means a project without a conflict shows no dialog at all.
                    if (!project.IsConflicting)
                    {
                        return;
                    }

                    this.StudioUiService.ShowConfirmDialog(
                        ServicesStrings.ContinueLocalProjectEditingDialogTitle,
                        ServicesStrings.ContinueLocalProjectEditingConfirmMessage,
                        args =>
                        {
                            if (args.Option == ConfirmDialogOption.Yes)
                            {
                                this.workspaceService.ResetProjectConflictStateAsync(
                                    project,
                                    p => this.workspaceService.RefreshProjectAsync(project, null));
                            }
                        });
                }
            };

            return command;
        }

        /// <summary>
        /// Clears the conflict mark on the selected script after confirmation, then refreshes the
        /// script's project so the change becomes visible.
        /// </summary>
        private SimpleCommand CreateResetScriptConflictStateCommand()
        {
            SimpleCommand command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    ScriptContent selectedScript = this.contextService.SelectedScript.ScriptContent;
                    if (selectedScript == null)
                    {
                        return;
                    }

                    ScriptModel selectedScriptModel = this.contextService.SelectedScript;
                    // The script-level IsConflicting flag is the one set by the update command
                    // after its refresh.
                    if (!selectedScriptModel.IsConflicting)
                    {
                        return;
                    }

                    this.StudioUiService.ShowConfirmDialog(
                        ServicesStrings.ContinueLocalScriptEditingDialogTitle,
                        ServicesStrings.ContinueLocalScriptEditingConfirmMessage,
                        args =>
                        {
                            if (args.Option == ConfirmDialogOption.Yes)
                            {
                                // The reset is addressed by project and script content ID rather
                                // than by name.
                                this.scriptService.ResetScriptConflictState(
                                    selectedScriptModel.Project,
                                    selectedScript.ID,
                                    scriptInfo =>
                                        {
                                            this.workspaceService.RefreshProjectAsync(
                                            selectedScriptModel.Project,
                                            null);
                                        });
                            }
                        });
                },
                IsEnabled = this.contextService.SelectedScript != null
            };

            this.contextService.SelectedScriptChanged += (s, e) =>
            {
                command.IsEnabled = e.NewValue != null;
            };

            return command;
        }

        /// <summary>
        /// Locks the selected script on the server. Non-root users need a writable project. The
        /// result callback is empty and does nothing.
        /// </summary>
        private SimpleCommand CreateLockScriptCommand()
        {
            SimpleCommand command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    ScriptContent script = this.contextService.SelectedScript.ScriptContent;
                    if (script == null)
                    {
                        return;
                    }

                    ScriptModel scriptModel = this.contextService.SelectedScript;

                    // This is the same root-or-writable rule used by commit and unlock, checked
                    // against the script's project.
                    if (!this.StudioContext.LoginUser.IsRoot && !scriptModel.Project.IsWritable)
                    {
                        this.StudioUiService.ShowMessageDialog(
                            ServicesStrings.LockErrorDialogTitle,
                            ServicesStrings.LockErrorPermissionNotEnoughMessage,
                            null);
                        return;
                    }

                    this.scriptService.LockScript(
                        scriptModel,
                        (status, info) =>
                        {
                            //// in UI handling is done automatically.
                        });
                },
                IsEnabled = this.contextService.SelectedScript != null
            };

            this.contextService.SelectedScriptChanged += (s, e) =>
            {
                command.IsEnabled = e.NewValue != null;
            };

            return command;
        }

        /// <summary>
        /// Asks the server for the current lock state before acting, so that the action taken
        /// matches the live state rather than the one displayed.
        /// </summary>
        private SimpleCommand CreateUnlockScriptCommand()
        {
            SimpleCommand command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    ScriptContent script = this.contextService.SelectedScript.ScriptContent;
                    if (script == null)
                    {
                        return;
                    }

                    ScriptModel scriptModel = this.contextService.SelectedScript;
                    // UNLOCKED and NOT_VERSIONED do nothing. LOCKED unlocks without asking.
                    // LOCKED_BY_OTHERS needs root or write permission plus a confirmation naming
                    // info.UserName. Any other value throws.
                    this.scriptService.GetScriptLockInfoAsync(scriptModel, (status, info) =>
                        {
                            switch (status)
                            {
                                case LockStatus.UNLOCKED:
                                    break;
                                case LockStatus.LOCKED:
                                    this.scriptService.UnlockScript(scriptModel, s => { });
                                    break;
                                // The permission check runs before the confirmation, so a user
                                // without rights never sees the prompt.
                                case LockStatus.LOCKED_BY_OTHERS:
                                    if (!this.StudioContext.LoginUser.IsRoot && !scriptModel.Project.IsWritable)
                                    {
                                        this.StudioUiService.ShowMessageDialog(
                                            ServicesStrings.UnlockErrorDialogTitle,
                                            ServicesStrings.UnlockErrorPermissionNotEnoughMessage,
                                            null);
                                        return;
                                    }

                                    this.StudioUiService.ShowConfirmDialog(
                                        ServicesStrings.UnlockConfirmDialogTitle,
                                        string.Format(ServicesStrings.UnlockConfirmMessage, info.UserName),
                                        args =>
                                        {
                                            if (args.Option != ConfirmDialogOption.Yes)
                                            {
                                                return;
                                            }
                                            this.scriptService.UnlockScript(scriptModel, s => { });
                                        });
                                    break;
                                case LockStatus.NOT_VERSIONED:
                                    break;
                                default:
                                    throw new InvalidOperationException(string.Format("Invalid Staus Value. Value: {0}", status));
                            }
                        });
                },
                IsEnabled = this.contextService.SelectedScript != null
            };

            this.contextService.SelectedScriptChanged += (s, e) =>
            {
                command.IsEnabled = e.NewValue != null;
            };

            return command;
        }

        /// <summary>
        /// The script model is read from the current selection when the command runs, and the
        /// enabled state follows the selected script.
        /// </summary>
        private SimpleCommand CreateReplaceScriptWithLatestVersionCommand()
        {
            var command = new SimpleCommand
            {
                ExecuteAction = delegate
                    {
                        ScriptModel scriptModel = this.contextService.SelectedScript;
                        if (scriptModel == null)
                        {
                            return;
                        }

                        // Only Yes starts the restore. Any other answer leaves the script as it
                        // is.
                        this.StudioUiService.ShowConfirmDialog(
                            ServicesStrings.ReplaceScriptWithLatestVersionDialogTitle,
                            ServicesStrings.ReplaceScriptWithLatestVersionConfirmMessage,
                            args =>
                            {
                                if (args.Option == ConfirmDialogOption.Yes)
                                {
                                    this.scriptService.RestoreScript(
                                        scriptModel.Project,
                                        scriptModel.ScriptContent.ID,
                                        "",
                                        error =>
                                        {
                                            // When the restore fails, the error is shown and the
                                            // project refresh is skipped.
                                            if (error != null)
                                            {
                                                this.StudioUiService.ShowErrorDialog(error, null);
                                                return;
                                            }
                                            this.workspaceService.RefreshProjectAsync(scriptModel.Project, null);
                                        });
                                }
                            });
                    },
                IsEnabled = this.contextService.SelectedScript != null
            };

            this.contextService.SelectedScriptChanged += (s, e) =>
            {
                command.IsEnabled = e.NewValue != null;
            };

            return command;
        }

        /// <summary>
        /// Opens the local history dialog for the selected script. The dialog carries out the
        /// restore.
        /// </summary>
        private SimpleCommand CreateRestoreScriptFromLocalHistoryCommand()
        {
            SimpleCommand command = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    ScriptModel selectedScriptModel = this.contextService.SelectedScript;
                    if (selectedScriptModel == null)
                    {
                        return;
                    }

                    this.DesignerUiService.ShowScriptRestoreFromLocalHistoryDialog(selectedScriptModel);
                },
                IsEnabled = this.contextService.SelectedScript != null
            };

            this.contextService.SelectedScriptChanged += (s, e) =>
            {
                command.IsEnabled = e.NewValue != null;
            };

            return command;
        }

        /// <summary>
        /// Prompts to save every modified project, then removes all projects and closes the
        /// designer tab. A save failure or Cancel stops the exit.
        /// </summary>
        private SimpleCommand CreateExitCommand()
        {
            return new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    // The command parameter, when present, must be a ConfirmDialogType and sets
                    // the buttons of every save prompt. With no parameter the prompts use YesNo,
                    // which has no Cancel.
                    var context = new SaveDialogContext
                    {
                        Action = exception =>
                        {
                            // A save error cancels the logout and keeps every project open.
                            if (exception != null)
                            {
                                var service = this.DesignerContext.GetUiService<IStudioUiService>();
                                service.CancelLogout();
                                return;
                            }

                            // Takes a copy of the children so that removing projects inside the
                            // loop does not change the sequence being enumerated.
                            var projects = this.contextService.Workspace.Projects.Children.ToArray();
                            var designerUiService = this.DesignerContext
                                 .GetUiService<IDesignerUiService>();
                            // The tab is closed exactly once: after the last project has been
                            // removed, or immediately when the workspace holds no projects.
                            if (projects.Length > 0)
                            {
                                var lastProject = ArrayUtil.LastOf(projects);
                                foreach (var project in projects)
                                {
                                    this.contextService.Workspace.Projects.Remove(project);

                                    if (project == lastProject)
                                    {
                                        designerUiService.CloseDesignerTab();
                                    }
                                }
                            }
                            else
                            {
                                designerUiService.CloseDesignerTab();
                            }
                        },
                        DialogType = param == null ? Sollador.DataSpider.WebStudio.Views.Controls.ConfirmDialogType.YesNo : (Sollador.DataSpider.WebStudio.Views.Controls.ConfirmDialogType)param,
                        IsTeamDevelopmentEnabled = this.StudioContext.IsTeamDevelopmentEnabled
                    };

                    // Hands the whole save sequence to ShowSaveProjectDialogs. The Action above
                    // runs only when that sequence reaches its end.
                    Continuation<SaveDialogContext>.Invoke<SaveDialogContinuation>(this.ShowSaveProjectDialogs, context);
                }
            };
        }

        /// <summary>
        /// Disables Run and DebugRun before starting, so a second click cannot launch another run.
        /// If the confirm dialog is cancelled, RefreshExecutionCommandState enables them again.
        /// </summary>
        private SimpleCommand CreateDebugRunCommand()
        {
            return new SimpleCommand
            {
                ExecuteAction = param =>
                    {
                        this.GetCommand(CommandKey.Run).IsEnabled = false;
                        this.GetCommand(CommandKey.DebugRun).IsEnabled = false;
                        this.ExecuteScript(true);
                    },
                IsEnabled = false
            };
        }

        /// <summary>
        /// Same as DebugRun, but passes false, so ExecuteScript always targets the editing script.
        /// </summary>
        private SimpleCommand CreateRunCommand()
        {
            return new SimpleCommand
            {
                ExecuteAction = param =>
                    {
                        this.GetCommand(CommandKey.Run).IsEnabled = false;
                        this.GetCommand(CommandKey.DebugRun).IsEnabled = false;
                        this.ExecuteScript(false);
                    },
                IsEnabled = false
            };
        }

        /// <summary>
        /// Starts disabled, and RefreshExecutionCommandState leaves it alone.
        /// </summary>
        private SimpleCommand CreateStopCommand()
        {
            return new SimpleCommand
            {
                ExecuteAction = param => this.executionService.StopScript(),
                IsEnabled = false
            };
        }

        /// <summary>
        /// Compiles the editing script's model on the server. The action assumes EditingScript is
        /// non-null, which RefreshExecutionCommandState ensures by disabling Build otherwise.
        /// </summary>
        private SimpleCommand CreateBuildCommand()
        {
            return new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    this.executionService.BuildScript(this.contextService.EditingScript.ScriptModel, delegate(Response response)
                        {
                            // Only the first result is read, and the exact string "ok" means
                            // success.
                            if (response.Results[0].Status == "ok")
                            {
                                // The dialogs are posted to the main thread through
                                // ThreadUtil.InvokeInMainThread rather than shown directly from
                                // the response callback.
                                ThreadUtil.InvokeInMainThread(() => this.StudioUiService.ShowMessageDialog(
                                    ServicesStrings.BuildScriptDialogTitle,
                                    ServicesStrings.BuildScriptSuccessMessage,
                                    null));
                            }
                            else
                            {
                                // On failure, the message comes from the "exception" parameter's
                                // "message" entry and the detail text from the "stackTrace"
                                // parameter.
                                string message = response.Results[0].GetParam("exception")["message"];
                                string detail = response.Results[0].GetParam("stackTrace").Text;
                                ThreadUtil.InvokeInMainThread(() => this.StudioUiService.ShowErrorDialog(
                                    ServicesStrings.CompileErrorDialogTitle,
                                    string.Format(ServicesStrings.CompileErrorCauseMessage, message),
                                    detail,
                                    null));
                            }
                        });
                },
                IsEnabled = false
            };
        }

        /// <summary>
        /// Opens the option dialog. It is always available because no IsEnabled is set.
        /// </summary>
        private SimpleCommand CreateConfigOptionCommand()
        {
            return new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    this.DesignerUiService.ShowOptionDialog();
                }
            };
        }

        /// <summary>
        /// Shows the designer help page. This is the fallback target ClearDelegateCommand gives to
        /// Help.
        /// </summary>
        private SimpleCommand CreateDesignerDefaultHelpCommand()
        {
            return new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    HelpUtil.ShowHelp(HelpUtil.DesignerPath);
                }
            };
        }

        private SimpleCommand CreateVersionInfoCommand()
        {
            return new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    this.StudioUiService.ShowVersionInfo();
                }
            };
        }

        /// <summary>
        /// Writes the flag to the selected project, folder or script after confirmation. The
        /// in-memory model is updated first, then the server is updated asynchronously with a null
        /// callback.
        /// </summary>
        private SimpleCommand CreateUpdatePspDataFlowCommand(bool enablesPspDataFlow)
        {
            return new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    this.StudioUiService.ShowConfirmDialog(
                            ServicesStrings.PspDataFlowDialogTitle,
                            enablesPspDataFlow ? ServicesStrings.EnablePspDataFlowConfirmMessage : ServicesStrings.DisablePspDataFlowConfirmMessage,
                            result =>
                            {
                                if (result.Option != ConfirmDialogOption.Yes)
                                {
                                    return;
                                }

                                // Precedence is project, then folder, then script. With nothing
                                // selected, the confirmed change does nothing.
                                if (this.contextService.SelectedProject != null)
                                {
                                    this.contextService.SelectedProject.UpdatePspDataFlow(enablesPspDataFlow);
                                    this.DesignerContext.GetService<IScriptService>().UpdatePspDataFlowAsync(this.contextService.SelectedProject, enablesPspDataFlow, null);
                                }
                                else if (this.contextService.SelectedFolder != null)
                                {
                                    this.contextService.SelectedFolder.UpdatePspDataFlow(enablesPspDataFlow);
                                    this.DesignerContext.GetService<IScriptService>().UpdatePspDataFlowAsync(this.contextService.SelectedFolder, enablesPspDataFlow, null);
                                }
                                else if (this.contextService.SelectedScript != null)
                                {
                                    this.contextService.SelectedScript.ScriptContent.UpdatePspDataFlow(enablesPspDataFlow);
                                    // For a script, the server is updated only when the content's
                                    // ContainerModelsLoaded is false. Otherwise only the in-memory
                                    // script content changes.
                                    if (!this.contextService.SelectedScript.ScriptContent.ContainerModelsLoaded)
                                    {
                                        this.DesignerContext.GetService<IScriptService>().UpdatePspDataFlowAsync(this.contextService.SelectedScript, enablesPspDataFlow, null);
                                    }
                                }
                            });
                }
            };
        }
        #endregion

        /// <summary>
        /// Picks the script to run, optionally asks the user to confirm the execution type, and
        /// starts the run. Callers disable Run and DebugRun beforehand, and a cancelled confirm
        /// re-enables them.
        /// </summary>
        private void ExecuteScript(bool debugMode)
        {
            ScriptContent targetScript = null;

            // A debug request while stopped at a breakpoint targets the debugging script. Every
            // other request targets the editing script.
            if (debugMode && this.executionService.IsStoppingAtBreakpoint)
            {
                targetScript = this.contextService.DebuggingScript;
            }
            else
            {
                targetScript = this.contextService.EditingScript;
            }

            // A null target throws, with Run and DebugRun still left disabled by the calling
            // command.
            if (targetScript == null)
            {
                throw new InvalidOperationException("Execute TargetScript is null.");
            }

            ScriptModel targetScriptModel = targetScript.ScriptModel;

            // The confirmation shows the configured execution type in display form. Its "don't
            // show again" checkbox feeds back into the same config flag that
            // IsExecConfirmDialogRequired reads.
            if (IsExecConfirmDialogRequired())
            {
                string executionType =
                    RunOptionViewModel.ExecutionType2DisplayString(
                        DesignerConfigManager.Instance.ConfigModel.GetExecutionType());
                this.StudioUiService.ShowConfirmDialog(
                    ServicesStrings.ExecuteScriptDialogTitle,
                    null,
                    string.Format(ServicesStrings.ExecuteScriptConfirmMessage, executionType),
                    Sollador.DataSpider.WebStudio.Views.Controls.ConfirmDialogType.YesCancel,
                    true,
                    ServicesStrings.DonotShowDialogFutureLabel,
                    arg =>
                        {
                            // Stored whatever button is pressed. Ticking the checkbox sets
                            // IsNonDefaultTypeChecked to false, so IsExecConfirmDialogRequired
                            // returns false on every later run.
                            DesignerConfigManager.Instance.ConfigModel.IsNonDefaultTypeChecked = !arg.HideNextTime;

                            if (arg.Option != ConfirmDialogOption.Yes)
                            {
                                // Restores the command states that the Run or DebugRun action
                                // turned off before calling here.
                                this.RefreshExecutionCommandState();
                                return;
                            }

                            this.executionService.ExecuteScript(targetScriptModel, debugMode);
                        });
            }
            else
            {
                this.executionService.ExecuteScript(targetScriptModel, debugMode);
            }
        }

        /// <summary>
        /// Requires all three config conditions. For example, with IsNonDefaultTypeChecked and
        /// IsExecutionTypeChecked both true but GetExecutionType returning null, the run starts
        /// without a prompt.
        /// </summary>
        private static bool IsExecConfirmDialogRequired()
        {
            var config = DesignerConfigManager.Instance.ConfigModel;
            if (!config.IsNonDefaultTypeChecked)
            {
                return false;
            }

            if (!config.IsExecutionTypeChecked)
            {
                return false;
            }

            if (config.GetExecutionType() == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Wraps the workspace commit so that every caller shows the same project conflict dialog,
        /// built from the conflict info's update result and script list.
        /// </summary>
        private void DoCommit(Sollador.DataSpider.WebStudio.Designer.Models.Project.ProjectModel project, Action<Sollador.DataSpider.WebStudio.Designer.Models.Project.ProjectModel> committed)
        {
            this.workspaceService.Commit(
                project,
                conflictInfo => this.DesignerUiService.ShowProjectConflictDialog(conflictInfo.UpdateResult, conflictInfo.ProjectConflictScripts),
                committed);
        }

        /// <summary>
        /// Asks for a commit before deploying only with team development on and uncommitted changes
        /// present. In every other case the deploy wizard opens straight away.
        /// </summary>
        private void ConfirmCommitAndDeploy(ProjectModel project)
        {
            if (this.StudioContext.IsTeamDevelopmentEnabled && project.IsNotCommitted)
            {
                this.StudioUiService.ShowConfirmDialog(
                    ServicesStrings.SaveProjectToServerDialogTitle,
                    null,
                    string.Format(ServicesStrings.SaveProjectToServerForDeployConfirmMessage, project.Name),
                    Sollador.DataSpider.WebStudio.Views.Controls.ConfirmDialogType.YesCancel,
                    true,
                    ServicesStrings.DonotShowDialogFutureLabel,
                    arg =>
                        {
                            // The checkbox answer is stored even when the user declines.
                            DesignerConfigManager.Instance.ConfigModel.IsCommitConfirmDialogChecked = !arg.HideNextTime;

                            if (arg.Option != ConfirmDialogOption.Yes)
                            {
                                return;
                            }

                            // Deploy runs from the committed callback, so it starts only after the
                            // commit completes.
                            this.DoCommit(project, prj => this.Deploy(project));
                        });
            }
            else
            {
                this.Deploy(project);
            }
        }

        /// <summary>
        /// The wizard supplies the service name. Only Finish continues. The existing services are
        /// then fetched to decide whether an overwrite confirmation is needed.
        /// </summary>
        private void Deploy(ProjectModel project)
        {
            this.DesignerUiService.ShowDeployWizard(project, (e, serviceName) =>
                {
                    if (e.Result != WizardDialogResult.Finish)
                    {
                        return;
                    }

                    this.serviceService.GetServices(services =>
                        {
                            // Matching is an exact comparison on service name.
                            bool exists = services.FirstOrDefault(service => service.Name == serviceName) != null;
                            if (exists)
                            {
                                this.StudioUiService.ShowConfirmDialog(
                                    ServicesStrings.OrverwriteServiceDialogTitle,
                                    string.Format(ServicesStrings.OrverwriteServiceConfirmMessage, serviceName),
                                    arg =>
                                        {
                                            if (arg.Option != ConfirmDialogOption.Yes)
                                            {
                                                return;
                                            }

                                            this.DoDeploy(project, serviceName);
                                        });
                            }
                            else
                            {
                                this.DoDeploy(project, serviceName);
                            }
                        });
                });
        }

        /// <summary>
        /// Deploys the repository under the given service name. The callback receives the names of
        /// the scripts that failed.
        /// </summary>
        private void DoDeploy(ProjectModel project, string serviceName)
        {
            this.serviceService.Deploy(project.RepositoryPath, serviceName, failedScripts =>
                {
                    // An empty array counts as full success.
                    if (failedScripts.Length == 0)
                    {
                        this.StudioUiService.ShowMessageDialog(
                            ServicesStrings.DeployServiceDialogTitle,
                            string.Format(ServicesStrings.DeployServiceSuccessMessage, serviceName),
                            null);
                        return;
                    }

                    // Failed names are joined one per line. For example, "a" and "b" become "a\nb"
                    // in the failure dialog.
                    string failedScriptNames = string.Join("\n", failedScripts);
                    this.DesignerUiService.ShowDeployProjectFailedDialog(serviceName, failedScriptNames);
                });
        }

        #region SaveProject
        /// <summary>
        /// Runs as an iterator continuation. For each loaded, modified project it shows one save
        /// prompt, pauses at the yield until that prompt's completion calls cont.DoNext, and stops
        /// at the first save error. It then passes the error, or null, to the caller's Action.
        /// </summary>
        private IEnumerator ShowSaveProjectDialogs(Continuation<SaveDialogContext> cont)
        {
            // Both locals are captured by the shared callback. It records the prompt's outcome in
            // saveError and resumes this iterator.
            Action<Exception> callback = null;
            Exception saveError = null;

            foreach (var project in this.contextService.Workspace.Projects)
            {
                if (project.Status == ProjectStatus.Loaded && project.IsModified)
                {
                    // The callback is created on first use and reused for every project. Example:
                    // P1 saved without error and P2 answered No both pass null, so the loop
                    // finishes and Action receives null.
                    SaveDialogContext context = new SaveDialogContext
                    {
                        Project = project,
                        Action = callback ?? (callback = exception => { saveError = exception; cont.DoNext(); }),
                        DialogType = cont.Context.DialogType,
                        IsTeamDevelopmentEnabled = cont.Context.IsTeamDevelopmentEnabled
                    };

                    this.ShowSaveProjectDialog(context);
                    // Cancel on a prompt never calls Action, so this iterator stays paused here
                    // and the caller's Action is never invoked.
                    yield return 0;
                    // A failed save ends the loop, so the remaining modified projects are not
                    // offered a save.
                    if (saveError != null)
                    {
                        break;
                    }
                }
            }

            // saveError is null both when every project was saved or declined and when no project
            // needed saving.
            if (cont.Context.Action != null)
            {
                cont.Context.Action(saveError);
            }
        }

        /// <summary>
        /// Starts the single-project save prompt as its own continuation. The close command and the
        /// multi-project loop both go through here.
        /// </summary>
        private void ShowSaveProjectDialog(SaveDialogContext context)
        {
            Continuation<SaveDialogContext>.Invoke<SaveDialogContinuation>(this.ShowSaveProjectDialog, context);
        }

        /// <summary>
        /// Shows one save prompt and pauses. When the prompt finishes, it reports any save error to
        /// the user and then calls the context's Action with that error.
        /// </summary>
        private IEnumerator ShowSaveProjectDialog(Continuation<SaveDialogContext> cont)
        {
            var project = cont.Context.Project;
            // Assigned inside the save callback before DoNext is called, so the code after the
            // yield sees the result.
            Exception saveError = null;

            this.StudioUiService.ShowConfirmDialog(
                ServicesStrings.SaveProjectDialogTitle,
                null,
                string.Format(ServicesStrings.SaveProjectConfirmMessage, project.Name),
                cont.Context.DialogType,
                arg =>
                    {
                        // The options that are valid depend on cont.Context.DialogType. Any option
                        // other than Yes, No or Cancel throws.
                        switch (arg.Option)
                        {
                            // The UI stays locked during the save. The callback unlocks it and
                            // records the exception, if any, before resuming.
                            case ConfirmDialogOption.Yes:
                                this.contextService.IsLocked = true;
                                this.workspaceService.SaveProjectAsync(
                                project,
                                cont.Context.IsTeamDevelopmentEnabled,
                                exception =>
                                {
                                    this.contextService.IsLocked = false;
                                    saveError = exception;
                                    cont.DoNext();
                                });
                                break;
                            // Declining resumes immediately with saveError still null, so Action
                            // reports success and the caller carries on, for example by closing
                            // the project.
                            case ConfirmDialogOption.No:
                                cont.DoNext();
                                break;
                            // Cancel, offered only while logging out, resumes nothing: the whole
                            // chain of dialogs ends here without calling Action, and the logout is
                            // cancelled, so the designer stays open.
                            case ConfirmDialogOption.Cancel:
                                this.StudioUiService.CancelLogout();
                                break;
                            default:
                                throw new InvalidOperationException("Result value is invalid. value: " + arg.Option);
                        }
                    });
            // Pauses until DoNext is called from the Yes or No branch above.
            yield return null;

            // The error dialog's close callback resumes the iterator. Action therefore runs only
            // after the user has dismissed the error.
            if (saveError != null)
            {
                this.DesignerUiService.ShowSaveProjectErrorDialog(saveError, () => cont.DoNext());
                yield return null;
            }

            // Receives the save exception, or null. Callers use it to decide whether to close
            // projects or stop.
            if (cont.Context.Action != null)
            {
                cont.Context.Action(saveError);
            }
        }

        /// <summary>
        /// Exists only as the type argument passed to Continuation.Invoke for the save prompts.
        /// </summary>
        public class SaveDialogContinuation : Continuation<SaveDialogContext>
        {
        }

        /// <summary>
        /// Carries one save request through the continuation: the project, the completion Action,
        /// the dialog buttons and the team-development flag passed to SaveProjectAsync.
        /// </summary>
        public class SaveDialogContext
        {
            public SaveDialogContext()
            {
                // Defaults to YesNo, so only a caller that sets DialogType, as the exit command
                // does from its parameter, can offer Cancel.
                this.DialogType = Sollador.DataSpider.WebStudio.Views.Controls.ConfirmDialogType.YesNo;
            }

            public ProjectModel Project { get; set; }

            /// <summary>
            /// Called with null after a successful save or a decline, and with the exception after
            /// a failed save. It is not called when the user cancels.
            /// </summary>
            public Action<Exception> Action { get; set; }

            public Sollador.DataSpider.WebStudio.Views.Controls.ConfirmDialogType DialogType { get; set; }

            public bool IsTeamDevelopmentEnabled { get; set; }
        }

        /// <summary>
        /// A SimpleCommand that is enabled exactly when the context service can resolve a project,
        /// and updates that state on every SelectedProjectChanged event.
        /// </summary>
        private class ProjectCommand : SimpleCommand
        {
            private readonly IContextService contextService;

            public ProjectCommand(IContextService contextService)
            {
                Assert.NotNull(contextService, "ContextService");

                this.contextService = contextService;

                // The same GetProject check the project actions make at run time, so a disabled
                // command and an early return agree.
                this.IsEnabled = contextService.GetProject() != null;

                // Reads through the constructor parameter, which refers to the same object as the
                // stored field.
                contextService.SelectedProjectChanged += (s, e) =>
                {
                    this.IsEnabled = contextService.GetProject() != null;
                };
            }
        }

        /// <summary>
        /// Adapts the designer UI service to the version-picker role that RestoreScript expects, so
        /// the workspace service can ask the user to choose a version.
        /// </summary>
        private class ConcreteRestoreDialogueModel : RestoreDialogueModel
        {
            private readonly IDesignerUiService designerUiService;

            public ConcreteRestoreDialogueModel(IDesignerUiService designerUiService)
            {
                this.designerUiService = designerUiService;
            }

            /// <summary>
            /// The chosen version string reaches versionSelected through the restore dialog's
            /// callback.
            /// </summary>
            public void SelectVersion(Sollador.DataSpider.WebStudio.Models.Project.VersionInfo[] versionInfos, Action<string> versionSelected)
            {
                this.designerUiService.ShowScriptRestoreDialog(versionInfos, versionSelected);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The dialog collects the options and an output stream provider, then calls
        /// DoGenerateProjectDocument with them.
        /// </summary>
        private void ShowGenerateProjectDocumentDialog(ProjectModel projectModel)
        {
            this.DesignerUiService.ShowGenerateProjectDocumentDialog(projectModel, this.DoGenerateProjectDocument);
        }

        /// <summary>
        /// Has the server generate the document, downloads it into the stream provider, deletes the
        /// server-side folder that holds it, and reports success. The UI stays locked until the
        /// delete callback, or until an error is raised.
        /// </summary>
        private void DoGenerateProjectDocument(ProjectModel projectModel, bool pspDataFlowVisible, bool toExpandNodesWithoutMappingLink, IOutputStreamProvider streamProvider)
        {
            this.contextService.IsLocked = true;

            this.workspaceService.GenerateProjectDocument(
                projectModel, 
                pspDataFlowVisible, 
                toExpandNodesWithoutMappingLink, 
                delegate(string serverFilePath, Exception ex)
                {
                    // On a generation error, the lock is released before the exception is
                    // rethrown, so the UI is not left blocked.
                    if (ex != null)
                    {
                        this.contextService.IsLocked = false;
                        throw ex;
                    }
                
                    // The download finishes before the cleanup starts, because the delete is
                    // issued from the download's completion callback.
                    DownloadUtil.Download(this.fileSystemService, serverFilePath, streamProvider, () =>
                        {
                            // Keeps everything before the last "/". For example, "work/x/doc.zip"
                            // becomes "work/x". The server path must contain a "/" for this to
                            // work.
                            string serverFolderPath = serverFilePath.Substring(0, serverFilePath.LastIndexOf("/"));
                            // Deletes the whole containing folder, not just the file. The success
                            // message is shown only after the delete reports back.
                            this.fileSystemService.Delete(serverFolderPath, (parent, removed) =>
                                {
                                    this.contextService.IsLocked = false;
                                    this.StudioUiService.ShowMessageDialog(
                                        ServicesStrings.GenerateProjectSpecificationDialogTitle,
                                        ServicesStrings.GenerateProjectSpecificationSuccessMessage,
                                        null);
                                });
                        });
                });
        }

        /// <summary>
        /// Same role as ShowGenerateProjectDocumentDialog, but for a single script and
        /// DoGenerateScriptDocument.
        /// </summary>
        private void ShowGenerateScriptDocumentDialog(ScriptModel scriptModel)
        {
            this.DesignerUiService.ShowGenerateScriptDocumentDialog(scriptModel, this.DoGenerateScriptDocument);
        }

        /// <summary>
        /// Mirrors DoGenerateProjectDocument step for step: lock, generate, rethrow after unlocking
        /// on error, download, delete the server folder, unlock and report.
        /// </summary>
        private void DoGenerateScriptDocument(ScriptModel scriptModel, bool pspDataFlowVisible, bool toExpandNodesWithoutMappingLink, IOutputStreamProvider streamProvider)
        {
            this.contextService.IsLocked = true;

            this.workspaceService.GenerateScriptDocument(
                scriptModel,
                pspDataFlowVisible,
                toExpandNodesWithoutMappingLink, 
                delegate(string serverFilePath, Exception ex)
                {
                    if (ex != null)
                    {
                        this.contextService.IsLocked = false;
                        throw ex;
                    }

                    DownloadUtil.Download(this.fileSystemService, serverFilePath, streamProvider, () =>
                        {
                            // Same parent-folder derivation as for the project document, and the
                            // server path likewise needs a "/".
                            string serverFolderPath = serverFilePath.Substring(0, serverFilePath.LastIndexOf("/"));
                            this.fileSystemService.Delete(serverFolderPath, (parent, removed) =>
                                {
                                    this.contextService.IsLocked = false;
                                    this.StudioUiService.ShowMessageDialog(
                                        ServicesStrings.GenerateScriptSpecificationDialogTitle,
                                        ServicesStrings.GenerateScriptSpecificationSuccessMessage,
                                        null);
                                });
                        });
                });
        }
        #endregion
    }
}
