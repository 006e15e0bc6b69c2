/*
 * Creates the designer tab and opens projects in it. When the designer view model's initialization
 * completes, its designer and project explorer UI services are registered and actions are wired
 * for activation, tab close and the close button, after which the finished tool is handed to the
 * caller. Activation with a repository path that is not yet in the workspace creates a project
 * model and opens it. Opening ties the project's loading status to the locked state of the view
 * model and tab header, then either refreshes the project or first offers to restore it from an
 * existing automatic backup. A failed refresh closes the project again and rethrows the error.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views.ProjectExplorer;
using Sollador.DataSpider.WebStudio.Resources.Designer;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Designer.Views
{
    /// <summary>
    /// Creates the designer tool of the studio.
    /// </summary>
    public class DesignerFactory : IStudioToolFactory
    {
        private readonly Studio studio;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignerFactory"/> class.
        /// </summary>
        /// <param name="studio">The studio.</param>
        public DesignerFactory(Studio studio)
        {
            // A null studio fails the assertion here rather than later inside the asynchronous
            // callbacks.
            Assert.NotNull(studio, "Studio");

            this.studio = studio;
        }

        /// <summary>
        /// Creates the studio tool.
        /// </summary>
        /// <param name="callback">The callback.</param>
        public void CreateStudioTool(Action<StudioTool> callback)
        {
            var designerTool = new StudioTool();
            var designer = new Designer();
            var designerPane = designer.DesignerPane;
            // Declared before it is assigned so that the initialization callback below can refer
            // to the view model; the callback reads it when it runs.
            DesignerViewModel viewModel = null;

            viewModel = new DesignerViewModel(studio.ViewModel.StudioContext, () =>
            {
                var designerContext = viewModel.DesignerContext;

                // Both UI services are registered before the view is bound, so the designer can
                // find them from the start.
                IDesignerUiService designerUiService = new DesignerUiService(designerContext, studio, designerPane);
                designerContext.ServiceContainer.RegisterUiService(designerUiService);

                IProjectExplorerUiService projectExplorerUiService = new ProjectExplorerUiService(designerContext);
                designerContext.ServiceContainer.RegisterUiService(projectExplorerUiService);

                designer.DataContext = viewModel;
                designerTool.UserControl = designer;
                designerTool.ActivatedAction = openArg =>
                {
                    // Activation must carry exactly one argument: the repository path of the
                    // project to open.
                    Assert.IsTrue(openArg.Args.Length == 1, "Invalid Argument");

                    var repositoryPath = (string)openArg.Args[0];
                    // A null or empty path activates the tab without opening anything.
                    if (string.IsNullOrEmpty(repositoryPath))
                    {
                        return;
                    }

                    var contextService = viewModel.DesignerContext.GetService<IContextService>();
                    var projectService = studio.ViewModel.StudioContext.GetService<IProjectService>();

                    // A project that is already in the workspace is not opened a second time.
                    var project = contextService.Workspace.GetProject(repositoryPath);
                    if (project != null)
                    {
                        // Project exists
                        return;
                    }

                    project = new ProjectModel(viewModel.DesignerContext) { RepositoryPath = repositoryPath };

                    // The name from the project list is used only when the path is listed there;
                    // otherwise the model keeps its default name.
                    var projectName = projectService.GetProjectNameFromProjectList(repositoryPath);
                    if (projectName != null)
                    {
                        project.Name = projectName;
                    }

                    OpenProject(viewModel, openArg.AlreadyOpend, project);
                };

                designerTool.TabClosedAction = () =>
                {
                    // Closing the tab disposes the designer pane, so the pane is not used again
                    // after this.
                    designerPane.Dispose();
                };

                designerTool.CloseBottonClickAction = () =>
                {
                    // During a logout the exit confirmation also offers Cancel; otherwise it asks
                    // only Yes or No.
                    var dialogType = studio.IsLogoutInProgress ? ConfirmDialogType.YesNoCancel : ConfirmDialogType.YesNo;

                    var commandService = viewModel.DesignerContext.GetService<ICommandService>();
                    var exitCommand = commandService.GetCommand(CommandKey.Exit);
                    exitCommand.Execute(dialogType);
                };

                // The tool reaches the caller only from inside the initialization callback, after
                // every action above has been set.
                if (callback != null)
                {
                    callback(designerTool);
                }
            });
        }

        private void OpenProject(DesignerViewModel viewModel, bool designerOpened, ProjectModel project)
        {
            var workspaceService = viewModel.DesignerContext.GetService<IWorkspaceService>();

            // Init and Loading lock the designer. Loaded unlocks it only if no other project is
            // still loading. Other statuses leave the lock as it is.
            EventHandler<ProjectStatusChangeEventArgs> projectStatusChanged = (s, e) =>
            {
                switch (e.Status)
                {
                    case ProjectStatus.Init:
                    case ProjectStatus.Loading:
                        viewModel.IsLocked = true;
                        break;
                    case ProjectStatus.Loaded:
                        viewModel.IsLocked = viewModel.HasLoadingProject;
                        break;
                }
            };

            // The handlers are attached before the project is added, so status changes raised
            // while it is added are seen.
            project.StatusChanged += projectStatusChanged;

            var tabHeader = studio.GetImageTabFor(typeof(Designer));

            // Mirrors the view model's lock onto the designer tab header.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = (s, e) =>
            {
                if (e.PropertyName == "IsLocked")
                {
                    tabHeader.IsLocked = viewModel.IsLocked;
                }
            };

            viewModel.PropertyChanged += propertyChanged;

            viewModel.AddProject(project);

            // Held in a one-element array so the handler can refer to itself and unsubscribe once
            // it has run.
            EventHandler<Framework.Util.EventArgs<ProjectModel>>[] projectClosed = { null };
            projectClosed[0] = (s, e) =>
            {
                // Only the close of this project, matched by repository path, detaches the
                // handlers and clears both locks.
                if (e.Arg.RepositoryPath == project.RepositoryPath)
                {
                    viewModel.PropertyChanged -= propertyChanged;
                    project.StatusChanged -= projectStatusChanged;
                    viewModel.IsLocked = false;
                    tabHeader.IsLocked = false;
                    viewModel.ProjectClosed -= projectClosed[0];
                }
            };

            viewModel.ProjectClosed += projectClosed[0];

            workspaceService.GetProjectBackupStatusAsync(project, status =>
            {
                // The backup status arrives asynchronously, so the rest of the work is moved back
                // onto the main thread.
                ThreadUtil.InvokeInMainThread(() =>
                {
                    if (!status.Exists)
                    {
                        // With no backup, the project is refreshed directly with the flag set to
                        // true.
                        workspaceService.RefreshProjectAsync(project, true, exception => HandleRefreshProjectException(exception, viewModel, project, designerOpened));
                        return;
                    }

                    // Shows confirm dialog if the backup exists.
                    var backupTime = status.LastModified;
                    var uiService = studio.ViewModel.StudioContext.GetUiService<IStudioUiService>();

                    // The time the backup was last modified is appended to the message so the user
                    // can judge how recent it is.
                    uiService.ShowConfirmDialog(
                        DesignerStrings.RestoreFromAutoBackupTitle,
                        DesignerStrings.RestoreFromAutoBackupMessage + backupTime,
                        result =>
                        {
                            if (result.Option == ConfirmDialogOption.Yes)
                            {
                                // Restores from backup files.
                                workspaceService.RestoreProjectFromBackupAsync(project,
                                    projectModel =>
                                    {
                                        ThreadUtil.InvokeInMainThread(() =>
                                        {
                                            // After a restore the refresh runs with the flag set
                                            // to false.
                                            workspaceService.RefreshProjectAsync(project, false, exception =>
                                            {
                                                HandleRefreshProjectException(exception, viewModel, project, designerOpened);
                                                // This line runs only after a successful refresh,
                                                // because a failure is rethrown in the line above.
                                                // It marks the restored project as modified.
                                                project.IsModified = true;
                                            });
                                        });
                                    }
                                );
                            }
                            else
                            {
                                // Declining the restore refreshes the project exactly as when no
                                // backup exists.
                                workspaceService.RefreshProjectAsync(project, true, exception => HandleRefreshProjectException(exception, viewModel, project, designerOpened));
                            }
                        }
                    );
                });
            });
        }

        /// <summary>
        /// Does nothing when the exception is null; callers pass every refresh result through here.
        /// </summary>
        private static void HandleRefreshProjectException(Exception exception, DesignerViewModel viewModel, ProjectModel project, bool designerOpened)
        {
            if (exception != null)
            {
                viewModel.CloseProject(project, null);
                // If the designer tab was opened only to show this project, the tab is closed
                // together with the project.
                if (!designerOpened)
                {
                    var designerUiService = viewModel.DesignerContext.GetUiService<IDesignerUiService>();
                    designerUiService.CloseDesignerTab();
                }

                // The error is rethrown after the cleanup, so it reaches whoever invoked the
                // refresh callback.
                throw exception;
            }
        }
    }
}
