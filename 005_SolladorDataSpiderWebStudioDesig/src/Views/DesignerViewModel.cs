/*
 * Drives the designer window: it builds the designer's services and panel view models once an
 * asynchronous DesignerContext reports it is ready, keeps the list of open editors, and tracks
 * which designer part and which editor are active. When the selection service activates a model,
 * an open editor for it is reused, or a new one is created through the model's editor factory,
 * loading script content first when it is not yet loaded. Changing the active part rebuilds the
 * common command menus. Changing the active editor moves the scripts' IsEditing flags, swaps the
 * tool palette and refreshes execution command state. Removing projects, folders or scripts from
 * the workspace closes the editors that show them, and execution events switch the Stop and
 * DebugRun commands on and off.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Workspace;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views.Debug;
using Sollador.DataSpider.WebStudio.Designer.Views.ExecLog;
using Sollador.DataSpider.WebStudio.Designer.Views.History;
using Sollador.DataSpider.WebStudio.Designer.Views.ProjectExplorer;
using Sollador.DataSpider.WebStudio.Designer.Views.PropertyInspector;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Config;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Designer.Views
{
    /// <summary>
    /// Is the binding source for the designer view. It is also the menu provider and editor
    /// container passed as "this" to SetupCommands, SetupExtensionMenuCommands and
    /// CreateEditorViewModel.
    /// </summary>
    public class DesignerViewModel : INotifyPropertyChanged, IDisposable, IMenuProvider, IEditorViewModelContainer
    {
        #region Fields

        /// <summary>
        /// Created in the constructor. The service fields and panel view models below are filled
        /// only from inside its ready callback.
        /// </summary>
        private readonly DesignerContext context;
        /// <summary>
        /// Open editors. OnEditorsCollectionChanged reacts when items are removed; adding is done
        /// through AddEditorViewModel so the script loading handler is attached.
        /// </summary>
        private readonly ObservableCollection<IEditorViewModel> editors = new ObservableCollection<IEditorViewModel>();

        // Service
        private IDesignerPartViewModel activeDesignerPart;
        /// <summary>
        /// Change it only through the ActiveEditor property so that OnActiveEditorChanged runs.
        /// Internal code reads the field directly to avoid that side effect.
        /// </summary>
        private IEditorViewModel activeEditor;
        /// <summary>
        /// Every service field stays null until the context callback runs, so any command property,
        /// Dispose or handler that uses them needs that callback to have completed first.
        /// </summary>
        private ISystemService systemService;
        private ISelectionService selectionService;
        private IWorkspaceService workspaceService;
        private IScriptExecutionService executionService;
        private IContextService contextService;
        private ICommandService commandService;
        private IClipboardService clipboardService;

        // ViewModel
        private ExplorerTreeViewModel explorerTreeViewModel;
        private PropertyInspectorViewModel propertyInspectorViewModel;
        private HistoryTreeViewModel historyTreeViewModel;
        private ExecutionLogViewModel executionLogViewModel;
        private DebugInfoViewModel debugInfoViewModel;
        private ErrorDetailLogViewModel errorDetailLogViewModel;
        private ToolPaletteViewModell toolPaletteViewModel;

        // Misc
        private PaletteItemCategoryViewModel[] paletteItemCategories = new PaletteItemCategoryViewModel[0];
        /// <summary>
        /// Null until RefreshExecutableState's sibling RefreshExtensionMenus first sets it to an
        /// empty array; the active editor may then replace it through SetupExtensionMenuCommands.
        /// </summary>
        private MenuItemContainerViewModel[] extensionMenus;
        private CommandMenuItemViewModel[] additionalToolMenuItems;
        /// <summary>
        /// Its timer is configured from the designer config at startup and again in
        /// OnDesignerConfigSaved whenever the config is saved.
        /// </summary>
        private AutoBackupProcess autoBackupProcess;

        // Events
        public event EventHandler<EventArgs<ProjectModel>> ProjectClosed = (sender, e) => { };
        /// <summary>
        /// Both events start with an empty handler, so raising them needs no null check. Dispose
        /// resets PropertyChanged to a new empty handler, which drops every binding subscriber.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
        #endregion

        /// <summary>
        /// Apart from creating the context, all setup lives in func, which is handed to the
        /// DesignerContext constructor. Services, panels and event subscriptions exist only once
        /// the context invokes func, and the optional callback tells the caller that setup has
        /// finished.
        /// </summary>
        public DesignerViewModel(StudioContext studioContext, Action callback)
        {
            Action<Exception> func = (Exception exception) =>
            {
                if (exception != null)
                {
                    // A failure reported by the context is rethrown through
                    // ThreadUtil.InvokeInMainThread, so it surfaces on the UI thread and not
                    // inside the context's callback.
                    ThreadUtil.InvokeInMainThread(() => { throw exception; });
                }
                // Services are resolved only now, after the context is ready; the panel view
                // models below are built from the same context.
                systemService = context.GetService<ISystemService>();
                selectionService = context.GetService<ISelectionService>();
                workspaceService = context.GetService<IWorkspaceService>();
                executionService = context.GetService<IScriptExecutionService>();
                contextService = context.GetService<IContextService>();
                commandService = context.GetService<ICommandService>();
                clipboardService = context.GetService<IClipboardService>();

                explorerTreeViewModel = new ExplorerTreeViewModel(context);
                propertyInspectorViewModel = new PropertyInspectorViewModel(context);
                historyTreeViewModel = new HistoryTreeViewModel(context);
                executionLogViewModel = new ExecutionLogViewModel(context);
                debugInfoViewModel = new DebugInfoViewModel(context);
                errorDetailLogViewModel = new ErrorDetailLogViewModel(context);
                toolPaletteViewModel = new ToolPaletteViewModell(context);

                // Settings
                DesignerConfigManager.Instance.DesignerConfigSaved += OnDesignerConfigSaved;

                // Create AutoBackupProcess
                autoBackupProcess = new AutoBackupProcess(systemService, contextService, workspaceService,
                    DesignerConfigManager.Instance.ConfigModel.IsBackupEnabled, DesignerConfigManager.Instance.ConfigModel.BackupInterval);

                // Editor
                editors.CollectionChanged += OnEditorsCollectionChanged;

                // Initialize
                selectionService.Activated += OnSelectionServiceActivated;     // Active 되었을 때
                selectionService.Selected += OnSelectionServiceSelected;      // Select  되었을 때

                // Removing a project from the workspace collection goes through
                // OnProjectChildModelRemoved to CloseProject, which closes its editors and clears
                // its caches.
                contextService.Workspace.Projects.ChildModelRemoved += OnProjectChildModelRemoved;
                // The context's lock state is mirrored into IsLocked, so bindings receive a
                // PropertyChanged for "IsLocked".
                contextService.LockStateChanged += OnContextServiceLockStateChanged;

                // These four handlers keep the Stop and DebugRun enabled state in step with script
                // runs.
                executionService.ExecutionStarted += OnExecutionStarted;
                executionService.ExecutionEnded += OnExecutionEnded;
                executionService.CompileFailed += OnCompileFailed;
                executionService.Breakpoint += OnBreakpoint;

                // Runs with no active part or editor yet, so this only clears the delegate
                // commands and sets both extension menu arrays to empty arrays.
                RefreshCommonMenus();
                RefreshExtensionMenus();

                if (callback != null)
                {
                    callback();
                }
            };

            context = new DesignerContext(studioContext, func);
        }

        /// <summary>
        /// Uses the service fields and panel view models created in the context callback, so it
        /// needs that callback to have run. Subscriptions made in the callback are detached here in
        /// turn.
        /// </summary>
        public void Dispose()
        {
            context.Dispose();
            autoBackupProcess.Dispose();

            executionService.ExecutionStarted -= OnExecutionStarted;
            executionService.ExecutionEnded -= OnExecutionEnded;
            executionService.CompileFailed -= OnCompileFailed;
            executionService.Breakpoint -= OnBreakpoint;

            DesignerConfigManager.Instance.DesignerConfigSaved -= OnDesignerConfigSaved;

            explorerTreeViewModel.Dispose();
            executionLogViewModel.Dispose();
            errorDetailLogViewModel.Dispose();
            debugInfoViewModel.Dispose();
            historyTreeViewModel.Dispose();

            // Replacing the event with a no-op handler drops all bound listeners at once, with no
            // need to know who subscribed.
            PropertyChanged = (sender, e) => { };

            editors.Clear();
            editors.CollectionChanged -= OnEditorsCollectionChanged;

            selectionService.Activated -= OnSelectionServiceActivated;
            selectionService.Selected -= OnSelectionServiceSelected;

            contextService.Workspace.Projects.ChildModelRemoved -= OnProjectChildModelRemoved;
            contextService.LockStateChanged -= OnContextServiceLockStateChanged;

            clipboardService.Clear();
            GC.SuppressFinalize(this);
        }

        #region Properties

        public DesignerContext DesignerContext
        {
            get
            {
                return context;
            }
        }
        private StudioContext StudioContext
        {
            get
            {
                return context.StudioContext;
            }
        }
        /// <summary>
        /// Setting a different editor runs OnActiveEditorChanged. Setting the same instance does
        /// nothing, and no PropertyChanged is raised for this property.
        /// </summary>
        public IEditorViewModel ActiveEditor
        {
            get
            {
                return activeEditor;
            }
            set
            {
                if (activeEditor == value)
                {
                    return;
                }
                activeEditor = value;
                OnActiveEditorChanged();
            }
        }

        /// <summary>
        /// Read from the shared config on every get, with no change notification.
        /// OnDesignerConfigSaved pushes new values to each open script canvas instead.
        /// </summary>
        public bool IsPspDataFlowVisible
        {
            get
            {
                return DesignerConfigManager.Instance.ConfigModel.IsPspDataFlowVisible;
            }
        }
        public ExplorerTreeViewModel ExplorerTreeViewModel
        {
            get
            {
                return explorerTreeViewModel;
            }
        }
        public PropertyInspectorViewModel PropertyInspectorViewModel
        {
            get
            {
                return propertyInspectorViewModel;
            }
        }
        public HistoryTreeViewModel HistoryTreeViewModel
        {
            get
            {
                return historyTreeViewModel;
            }
        }
        public ExecutionLogViewModel ExecutionLogViewModel
        {
            get
            {
                return executionLogViewModel;
            }
        }
        public DebugInfoViewModel DebugInfoViewModel
        {
            get
            {
                return debugInfoViewModel;
            }
        }
        public ErrorDetailLogViewModel ErrorDetailLogViewModel
        {
            get
            {
                return errorDetailLogViewModel;
            }
        }
        public ToolPaletteViewModell ToolPaletteViewModel
        {
            get
            {
                return toolPaletteViewModel;
            }
        }
        public ObservableCollection<IEditorViewModel> Editors
        {
            get
            {
                return editors;
            }
        }

        /// <summary>
        /// 현재 작업 아이템을 담고있는 DesignerView을 가지고 있다. (가장 상위)
        /// </summary>
        public IDesignerPartViewModel ActiveDesignerPart
        {
            get
            {
                return activeDesignerPart;
            }
            // OnActiveDesignerPartChanged runs before the notification. By the time listeners hear
            // about the new part, the menus have been rebuilt, and ActiveEditor has been switched
            // if the part is an editor.
            set
            {
                if (activeDesignerPart == value)
                {
                    return;
                }
                activeDesignerPart = value;
                OnActiveDesignerPartChanged();
                NotifyPropertyChanged("ActiveDesignerPart");
            }
        }
        public PaletteItemCategoryViewModel[] PaletteItemCategories
        {
            get
            {
                return paletteItemCategories;
            }
            // Compares references, so assigning a new array always notifies, even an empty one
            // replacing another empty one.
            private set
            {
                if (paletteItemCategories == value)
                {
                    return;
                }
                paletteItemCategories = value;
                NotifyPropertyChanged("PaletteItemCategories");
            }
        }
        /// <summary>
        /// Backed by the context service rather than a field. The setter notifies on every
        /// assignment, so LoadScriptAsync's true/false pair produces two notifications.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return contextService.IsLocked;
            }
            set
            {
                contextService.IsLocked = value;
                NotifyPropertyChanged("IsLocked");
            }
        }
        /// <summary>
        /// True when any project item in the explorer has a model whose Status is not Loaded. Items
        /// with no model are skipped, and an empty explorer gives false.
        /// </summary>
        public bool HasLoadingProject
        {
            get
            {
                return explorerTreeViewModel.WorkspaceItems.OfType<ProjectItemViewModel>().
                    Any(projectItemContext => projectItemContext.ProjectModel != null && projectItemContext.ProjectModel.Status != ProjectStatus.Loaded);
            }
        }
        /// <summary>
        /// The team menu is collapsed unless team development is enabled in the studio context, and
        /// is visible otherwise.
        /// </summary>
        public Visibility TeamMenuVisibility
        {
            get
            {
                if (!StudioContext.IsTeamDevelopmentEnabled)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each command property asks commandService for the shared SimpleCommand under its key on
        /// every get. The command service owns these instances and their enabled state.
        /// </summary>
        public SimpleCommand NewProjectCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.NewProject);
            }
        }
        public SimpleCommand NewDirectoryCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.NewDirectory);
            }
        }
        public SimpleCommand NewScriptCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.NewScript);
            }
        }

        public SimpleCommand NewVariableCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.NewVariable);
            }
        }
        public SimpleCommand OpenProjectCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.OpenProject);
            }
        }
        public SimpleCommand SaveProjectCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.SaveProject);
            }
        }
        public SimpleCommand CommitProjectCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.CommitProject);
            }
        }
        public SimpleCommand UpdateProjectCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.UpdateProject);
            }
        }
        public SimpleCommand RenameProjectCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.RenameProject);
            }
        }
        public SimpleCommand CloseProjectCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.CloseProject);
            }
        }
        public SimpleCommand DeployProjectCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.DeployProject);
            }
        }
        public SimpleCommand GenerateProjectDocumentCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.GenerateProjectDocument);
            }
        }
        public SimpleCommand ExportScriptExecutionXmlCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.ExportScriptExecutionXmlCommand);
            }
        }
        public SimpleCommand RestoreProjectCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.RestoreProject);
            }
        }
        public SimpleCommand RestoreScriptCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.RestoreScript);
            }
        }
        public SimpleCommand ReplaceProjectWithLatestVersionCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.ReplaceProjectWithLatestVersion);
            }
        }
        public SimpleCommand ReplaceScriptWithLatestVersionCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.ReplaceScriptWithLatestVersion);
            }
        }
        public SimpleCommand RestoreScriptFromLocalHitoryCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.RestoreScriptFromLocalHistory);
            }
        }
        public SimpleCommand PropertyCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.Property);
            }
        }

        public SimpleCommand ExitCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.Exit);
            }
        }
        public SimpleCommand CutCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.Cut);
            }
        }
        public SimpleCommand CopyCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.Copy);
            }
        }
        public SimpleCommand PasteCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.Paste);
            }
        }
        public SimpleCommand DeleteCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.Delete);
            }
        }
        public SimpleCommand SelectAllCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.SelectAll);
            }
        }
        public SimpleCommand ShowPspDataFlowCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.ShowPspDataFlow);
            }
        }
        public SimpleCommand HideGridCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.HideGrid);
            }
        }
        public SimpleCommand Show32x32GridCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.Show32x32Grid);
            }
        }
        public SimpleCommand Show16x16GridCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.Show16x16Grid);
            }
        }
        public SimpleCommand Show8x8GridCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.Show8x8Grid);
            }
        }
        public SimpleCommand AlignLeftCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.AlignLeft);
            }
        }
        public SimpleCommand AlignRightCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.AlignRight);
            }
        }
        public SimpleCommand AlignTopCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.AlignTop);
            }
        }
        public SimpleCommand AlignBottomCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.AlignBottom);
            }
        }
        public SimpleCommand AdjustHorizontalCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.AdjustHorizontal);
            }
        }
        public SimpleCommand AdjustVerticalCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.AdjustVertical);
            }
        }
        public SimpleCommand ToggleBreakpointCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.ToggleBreakpoint);
            }
        }
        public SimpleCommand DeleteAllBreakpointsCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.DeleteAllBreakpoints);
            }
        }
        public SimpleCommand DebugRunCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.DebugRun);
            }
        }
        public SimpleCommand RunCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.Run);
            }
        }
        public SimpleCommand StopCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.Stop);
            }
        }
        public SimpleCommand BuildCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.Build);
            }
        }
        public SimpleCommand HelpCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.Help);
            }
        }
        public SimpleCommand CloseEditorCommand
        {
            get
            {
                // Builds a new command on each get. It closes whichever editor is active when it
                // executes, not when the command was fetched, and does nothing when no editor is
                // active.
                return new SimpleCommand()
                {
                    ExecuteAction = (object param) =>
                    {
                        if (activeEditor != null)
                        {
                            RemoveEditorViewModel(activeEditor);
                        }
                    }
                };
            }
        }
        public SimpleCommand CloseAllEditorCommand
        {
            get
            {
                return new SimpleCommand()
                {
                    ExecuteAction = (object param) =>
                    {
                        // ToArray takes a snapshot, because RemoveEditorViewModel changes editors
                        // while the loop runs.
                        foreach (var editor in editors.ToArray())
                        {
                            RemoveEditorViewModel(editor);
                        }
                    }
                };
            }
        }
        public SimpleCommand ConfigOptionCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.ConfigOption);
            }
        }
        public SimpleCommand VersionInfoCommand
        {
            get
            {
                return commandService.GetCommand(CommandKey.Version);
            }
        }
        #endregion

        #region Additional Menu Candidate

        /// <summary>
        /// Detaches the loading-status handler that AddEditorViewModel attached, then removes the
        /// editor. The removal fires OnEditorsCollectionChanged, which disposes the editor and
        /// picks the next active part. An editor that is not in the list is simply not removed.
        /// </summary>
        public void RemoveEditorViewModel(IEditorViewModel editor)
        {
            if (editor.Script != null && editor.Script.ScriptModel != null)
            {
                editor.Script.ScriptModel.LoadingStatusChanged -= OnEditorScriptModelLoadingStatusChanged;
            }
            editors.Remove(editor);
        }

        /// <summary>
        /// The setter notifies on every assignment. RefreshExtensionMenus resets it to an empty
        /// array before the active editor fills it again.
        /// </summary>
        public MenuItemContainerViewModel[] ExtensionMenus
        {
            get
            {
                return extensionMenus;
            }
            set
            {
                extensionMenus = value;
                NotifyPropertyChanged("ExtensionMenus");
            }
        }

        public CommandMenuItemViewModel[] AdditionalToolMenuItems
        {
            get
            {
                return additionalToolMenuItems;
            }
            set
            {
                additionalToolMenuItems = value;
                NotifyPropertyChanged("AdditionalToolMenuItems");
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Besides registering the project in the workspace and the explorer, it subscribes to
        /// script and folder removals so that deleting them closes their editors. CloseProject
        /// removes these two subscriptions.
        /// </summary>
        public void AddProject(ProjectModel project)
        {
            contextService.Workspace.Projects.Add(project);
            explorerTreeViewModel.AddProject(project);
            project.Scripts.ChildModelRemoved += OnScriptsChildModelRemoved;
            project.Folders.ChildModelRemoved += OnFoldersChildModelRemoved;
        }
        /// <summary>
        /// Editors and the explorer entry are removed synchronously. The server cache is then
        /// cleared, and only after that the project backup; the optional callback gets the
        /// cache-clear response, and ProjectClosed is raised only after the backup clear finishes.
        /// The handlers are detached as soon as the async chain has started.
        /// </summary>
        internal void CloseProject(ProjectModel project, Action<Response> callback = null)
        {
            CloseProjectEditor(project);
            explorerTreeViewModel.RemoveProject(project);
            workspaceService.ClearServerCacheAsync(project, (Response res) =>
                {
                    workspaceService.ClearProjectBackupAsync(project, () =>
                        {
                            if (callback != null)
                            {
                                callback(res);
                            }
                            ProjectClosed(this, new EventArgs<ProjectModel>(project));
                        });
                });
            project.Scripts.ChildModelRemoved -= OnScriptsChildModelRemoved;
            project.Folders.ChildModelRemoved -= OnFoldersChildModelRemoved;
        }
        /// <summary>
        /// Forwards to the auto-backup process; it needs the context callback to have created that
        /// process.
        /// </summary>
        internal void KeepAlive()
        {
            autoBackupProcess.KeepAlive();
        }
        /// <summary>
        /// Clears every delegate command first, then lets the active part register its own. With no
        /// active part, the delegate commands stay cleared.
        /// </summary>
        public void RefreshCommonMenus()
        {
            commandService.ClearDelegateCommand();
            if (ActiveDesignerPart != null)
            {
                ActiveDesignerPart.SetupCommands(this);
            }
        }
        /// <summary>
        /// Resets both menu arrays before asking the active editor to fill them. An editor that
        /// adds nothing, or no editor at all, leaves empty menus rather than the previous editor's
        /// entries.
        /// </summary>
        public void RefreshExtensionMenus()
        {
            ExtensionMenus = new MenuItemContainerViewModel[0];
            AdditionalToolMenuItems = new CommandMenuItemViewModel[0];
            if (ActiveEditor != null)
            {
                ActiveEditor.SetupExtensionMenuCommands(this);
            }
        }
        #endregion
        #region Private Method

        private void OnEditorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // The work is marshalled to the main thread, because removal can be triggered from
            // async callbacks. Only Remove and Reset are handled; Add and other actions are
            // ignored here.
            ThreadUtil.InvokeInMainThread(() =>
            {
                if (args.Action == NotifyCollectionChangedAction.Remove || args.Action == NotifyCollectionChangedAction.Reset)
                {
                    // A Remove or Reset event that carries no old items ends here with no cleanup.
                    if (args.OldItems == null || args.OldItems.Count == 0)
                    {
                        return;
                    }
                    // remove
                    foreach (var item in args.OldItems)
                    {
                        OnEditorsCollectionRemoved(item);
                    }
                    // 모든 Editor가 제거되었을 경우.
                    if (Editors == null || Editors.Count == 0)
                    {
                        // Once the last editor is gone, ActiveEditor is set to null explicitly.
                        // That clears the editing script and empties the tool palette through
                        // OnActiveEditorChanged.
                        ActiveEditor = null;
                    }
                }
            });

        }
        /// <summary>
        /// For each removed editor: its script stops being marked as editing, both active
        /// references are cleared, a surviving script editor on the same script is activated if
        /// there is one, and the removed editor is then disposed. Items that are not
        /// IEditorViewModel are ignored.
        /// </summary>
        private void OnEditorsCollectionRemoved(object item)
        {
            IEditorViewModel editor = item as IEditorViewModel;
            if (editor == null)
            {
                return;
            }

            if (editor.Script != null)
            {
                editor.Script.ScriptModel.IsEditing = false;
            }

            // The part is cleared before the editor. The first assignment rebuilds menus with no
            // part; the second runs OnActiveEditorChanged with null, so no stale editor stays
            // active.
            ActiveDesignerPart = null;
            ActiveEditor = null;

            IEditorViewModel scriptEditor = GetParentScriptEditorViewModel(editor);
            if (scriptEditor != null)
            {
                // Because the script editor is also an IEditorViewModel,
                // OnActiveDesignerPartChanged makes it the ActiveEditor as well. Example: closing
                // a secondary editor on script S while S's ScriptEditorViewModel is still open
                // hands focus back to that script editor.
                ActiveDesignerPart = scriptEditor;
            }

            editor.Dispose();
        }
        /// <summary>
        /// Returns null when the closing editor is itself a script editor or has no script.
        /// Otherwise it returns the first open ScriptEditorViewModel whose Script is the same
        /// instance, or null if none is open.
        /// </summary>
        private IEditorViewModel GetParentScriptEditorViewModel(IEditorViewModel closingEditor)
        {
            if (closingEditor is ScriptEditorViewModel)
            {
                return null;
            }

            if (closingEditor.Script == null)
            {
                return null;
            }

            var targetEditor = editors.FirstOrDefault(
                editor => (editor is ScriptEditorViewModel) && (editor.Script == closingEditor.Script));

            return targetEditor;
        }

        /// <summary>
        /// An editor already open for the same RelatedModel is reused and made the active part.
        /// Otherwise an editor is created through the model's IEditorViewModelFactory adapter, and
        /// models without that adapter are ignored.
        /// </summary>
        private void OnSelectionServiceActivated(object sender, ValueChangedEventArgs<DataModel> valueChangedEventArgs)
        {
            if (valueChangedEventArgs.NewValue == null)
            {
                return;
            }

            DataModel activated = valueChangedEventArgs.NewValue;

            var exist = editors.FirstOrDefault(item => item.RelatedModel == activated);
            if (exist != null)
            {
                ActiveDesignerPart = exist;
                return;
            }
            if (!activated.HasAdapter<IEditorViewModelFactory>())
            {
                return;
            }
            var factory = activated.GetAdapter<IEditorViewModelFactory>();
            if (factory == null)
            {
                return;
            }

            // A script whose container models are not loaded yet gets its editor only after
            // LoadScriptAsync completes. Any other model, or an already loaded script, gets its
            // editor right away.
            if ((factory is ScriptEditorViewModelFactory) && !((ScriptModel)activated).ScriptContent.ContainerModelsLoaded)
            {
                ScriptModel script = (ScriptModel)activated;
                // Runs as the load callback, so the editor is created and activated only after the
                // open finishes.
                Action<Exception> action = (Exception exception) =>
                    {
                        exist = factory.CreateEditorViewModel(DesignerContext, this, activated);
                        AddEditorViewModel(exist);
                        ActiveDesignerPart = exist;
                    };

                LoadScriptAsync(script, action);
            }
            else
            {
                exist = factory.CreateEditorViewModel(DesignerContext, this, activated);
                AddEditorViewModel(exist);
                ActiveDesignerPart = exist;
            }
        }

        /// <summary>
        /// Sets IsLocked to true while the script opens. The finally block unlocks it even if the
        /// callback throws; if OpenScriptAsync never calls back, the designer stays locked.
        /// </summary>
        private void LoadScriptAsync(ScriptModel script, Action<Exception> callback)
        {
            IsLocked = true;
            IScriptService scriptService = DesignerContext.GetService<IScriptService>();

            scriptService.OpenScriptAsync(script, (Exception exception) =>
                {
                    try
                    {
                        if (callback != null)
                        {
                            callback(exception);
                        }
                    }
                    finally
                    {
                        IsLocked = false;
                    }
                });
        }

        private void OnSelectionServiceSelected(object sender, ValueChangedEventArgs<DataModel> valueChangedEventArgs)
        {
            // The common menus are rebuilt only when the event arguments themselves are null; any
            // other selection change is ignored here.
            if (valueChangedEventArgs == null)
            {
                RefreshCommonMenus();
            }
        }
        /// <summary>
        /// Applies a saved config without a restart: the backup timer gets the new enabled flag and
        /// interval, and each open editor whose canvas is a ScriptCanvasViewModel gets the new PSP
        /// data flow visibility. Other canvases are skipped by OfType.
        /// </summary>
        private void OnDesignerConfigSaved(object sender, EventArgs<DesignerConfigModel> eventArgs)
        {
            DesignerConfigModel designerConfigModel = eventArgs.Arg;

            autoBackupProcess.ConfigureTimer(designerConfigModel.IsBackupEnabled, designerConfigModel.BackupInterval);

            var scriptEditors = editors.Select(editor => editor.CanvasViewModel).OfType<ScriptCanvasViewModel>();
            foreach (var scriptEditor in scriptEditors)
            {
                scriptEditor.IsPspDataFlowVisible = designerConfigModel.IsPspDataFlowVisible;
            }
        }
        /// <summary>
        /// 프로젝트가 닫힐 때의 예외 처리.
        /// </summary>
        private void OnProjectChildModelRemoved(object sender, ContainerModelEventArgs<ProjectModel> e)
        {
            // ProjectModel will be closing. The ProjectModel is ChildModel, subject to closed(ChildModelRemoved).
            // propertyGrid에서 팝업이 떠있는 경우에. WorkspaceService.Close시. ContainerModel이 없는 상태로 PropertyGrid가 접근함.

            CloseProject(e.Target, null);
        }

        /// <summary>
        /// 폴더가 삭제되었을 때의 예외 처리.
        /// </summary>
        private void OnFoldersChildModelRemoved(object sender, ContainerModelEventArgs<FolderModel> e)
        {
            // The folder's project is read from the folder itself, because the sender is only the
            // folder collection.
            FolderModel folder = e.Target;
            ProjectModel project = folder.Project;
            // DeleteFolder removes the folder's contents from the project collections, so each
            // removal fires the matching ChildModelRemoved handler and closes any affected
            // editors.
            DeleteFolder(project, folder);
        }

        /// <summary>
        /// 스크립트가 프로젝트에서 지워질 때의 예외 처리
        /// </summary>
        private void OnScriptsChildModelRemoved(object sender, ContainerModelEventArgs<ScriptModel> e)
        {
            ScriptModel script = e.Target;
            ProjectModel project = script.Project;
            // Editors are closed on the main thread, because the editor collection drives the UI.
            ThreadUtil.InvokeInMainThread(() =>
                {
                    DeleteScript(project, script);
                });
        }

        private void OnContextServiceLockStateChanged(object sender, ValueChangedEventArgs<bool> args)
        {
            // Assigning through the property notifies bindings of the service's new lock state.
            IsLocked = args.NewValue;
        }
        #region 실행 commandState를 갱신하기 위한 이벤트 처리

        /// <summary>
        /// Stop is enabled while a run is in progress; RefreshExecutableState then lets the command
        /// service recompute the other execution commands.
        /// </summary>
        private void OnExecutionStarted(object sender, ExecutionStartEventArgs args)
        {
            commandService.GetCommand(CommandKey.Stop).IsEnabled = true;
            RefreshExecutableState();
        }
        private void OnExecutionEnded(object sender, ExecutionEndEventArgs args)
        {
            // A normal end and a failed compile both end the run, so both disable Stop and refresh
            // the execution commands.
            commandService.GetCommand(CommandKey.Stop).IsEnabled = false;
            RefreshExecutableState();
        }
        private void OnCompileFailed(object sender, CompileFailEventArgs args)
        {
            commandService.GetCommand(CommandKey.Stop).IsEnabled = false;
            RefreshExecutableState();
        }

        private void OnBreakpoint(object sender, EventArgs args)
        {
            // A breakpoint only enables DebugRun; Stop and the other commands keep their current
            // state.
            commandService.GetCommand(CommandKey.DebugRun).IsEnabled = true;
        }
        #endregion
        /// <summary>
        /// The menus are rebuilt for the new part first. If the part is an editor other than the
        /// current one, it becomes ActiveEditor and the extension menus are rebuilt for it; a
        /// non-editor part leaves ActiveEditor as it is.
        /// </summary>
        private void OnActiveDesignerPartChanged()
        {
            RefreshCommonMenus();

            // 활성화된 part가 Editor이면 그에 맞게 활성화된 editor를 바꾸어준다. (ex; QueryView->QueryEditor )
            if (ActiveDesignerPart is IEditorViewModel && activeEditor != ActiveDesignerPart)
            {
                ActiveEditor = (IEditorViewModel)ActiveDesignerPart;
                RefreshExtensionMenus();
            }
        }
        private void OnActiveEditorChanged()
        {
            // During logout, changes of the active editor are ignored, so no IsEditing flags,
            // palette or command state are touched.
            if (Sollador.DataSpider.WebStudio.Views.Studio.Instance.IsLogoutInProgress)
            {
                return;
            }

            // 편집 중이지 않은 스크립트는 unlocking.(activedEdior에 포함되지 않은 경우)
            foreach (var editor in editors)
            {
                // Each other editor's script is marked as not editing. An editor that shares the
                // active editor's script is also cleared here, but the flag is set back to true
                // further down.
                if (editor != activeEditor && editor.Script != null)
                {
                    editor.Script.ScriptModel.IsEditing = false;
                }
            }
            // 스크립트 편집 시작
            contextService.EditingScript = activeEditor == null ? null : activeEditor.Script;

            // Execution command state is recomputed here, after the context service's editing
            // script has been updated.
            RefreshExecutableState();

            // The old palette categories are disposed and replaced with an empty array, so the
            // palette stays empty until the new editor's categories arrive.
            if (paletteItemCategories != null)
            {
                foreach (var category in paletteItemCategories)
                {
                    category.Dispose();
                }
            }
            PaletteItemCategories = new PaletteItemCategoryViewModel[0];
            if (activeEditor != null)
            {
                // Loading runs through a callback; when it finishes, the list replaces the empty
                // array and the binding is notified.
                activeEditor.LoadToolPaletteItemCategories((list) =>
                    {
                        PaletteItemCategories = list.ToArray();
                    });
                ScriptContent script = activeEditor.Script;
                if (script != null)
                {
                    // The active editor's script is marked as editing last, after the loop has
                    // cleared the others.
                    script.ScriptModel.IsEditing = true;
                }
            }
        }
        /// <summary>
        /// Reacts only when a script starts loading, not when it finishes. Every open editor on
        /// that script's content is then removed, so reloading a script closes its editors.
        /// </summary>
        private void OnEditorScriptModelLoadingStatusChanged(object sender, EventArgs eventArgs)
        {
            ScriptModel scriptModel = (ScriptModel)sender;

            if (!scriptModel.IsLoading)
            {
                return;
            }

            // The snapshot lets editors be removed while the results are enumerated.
            var items = editors.ToArray().Where(editor => editor.Script != null && editor.Script == scriptModel.ScriptContent);
            foreach (var item in items)
            {
                // editor dispose.
                editors.Remove(item);
            }
        }

        private void CloseProjectEditor(ProjectModel project)
        {
            // Matches editors by project reference and closes each one through
            // RemoveEditorViewModel, working on a snapshot.
            var items = editors.ToArray().Where(item => item.Project == project);
            foreach (var item in items)
            {
                // editor dispose.
                RemoveEditorViewModel(item);
            }
        }

        private void DeleteScript(ProjectModel project, ScriptModel script)
        {
            // Matches by script content identity, so every editor on the deleted script closes,
            // including secondary editors.
            var items = editors.ToArray().Where(item => script.ScriptContent == item.Script);
            foreach (var item in items)
            {
                // editor dispose.
                RemoveEditorViewModel(item);
            }
        }
        /// <summary>
        /// Walks the folder depth-first. Each subfolder is removed from project.Folders before its
        /// own children are visited, and scripts are removed from project.Scripts. Example: folder
        /// A holding folder B with script s removes B, then recurses into B and removes s.
        /// </summary>
        private void DeleteFolder(ProjectModel project, FolderModel folder)
        {
            // recursive
            foreach (var child in project.GetChildren(folder))
            {
                if (child is FolderModel)
                {
                    FolderModel childFolder = (FolderModel)child;
                    project.Folders.Remove(childFolder);
                    DeleteFolder(project, childFolder);
                }
                else if (child is ScriptModel)
                {
                    project.Scripts.Remove((ScriptModel)child);
                }
            }
        }

        // 아래 함수를 수행하면, CommandState가 갱신된다
        private void RefreshExecutableState()
        {
            // Delegates to the command service, which recomputes the enabled state of the
            // execution commands.
            commandService.RefreshExecutionCommandState();
        }

        /// <summary>
        /// Attaches the loading-status handler before adding, so a later reload of the script
        /// closes this editor. The add itself is ignored by OnEditorsCollectionChanged.
        /// </summary>
        private void AddEditorViewModel(IEditorViewModel editor)
        {
            if (editor.Script != null && editor.Script.ScriptModel != null)
            {
                editor.Script.ScriptModel.LoadingStatusChanged += OnEditorScriptModelLoadingStatusChanged;
            }
            editors.Add(editor);
        }

        private void NotifyPropertyChanged(string name)
        {
            // The event is never null, thanks to its initializer and the reset in Dispose.
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
