/*
 * Builds and maintains a project explorer tree. The top-level collection holds one project item
 * per open project, and each project item holds nested folder, script and variable items built
 * from the project models. Copy, cut, paste, move and delete requests are turned into model
 * operations such as MoveFolder, CopyScript and Remove. The tree then follows the resulting model
 * events, so the view models are not reshaped directly. Selection, the copied item and the project
 * and script conflict flags are shared through the context service, whose change events drive
 * command enablement and context-menu state. Commands are created before the context menus that
 * reference them, and SetupCommands points the global command keys at this tree's commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.License;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.WebStudio.Resources.Designer;
using Sollador.DataSpider.WebStudio.Resources.Designer.ProjectExplorer;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ProjectExplorer
{
    /// <summary>
    /// View model behind the project explorer tree. Model events can arrive off the UI thread, so
    /// most tree updates are marshalled with ThreadUtil.InvokeInMainThread.
    /// </summary>
    public class ExplorerTreeViewModel : DesignerBaseViewModel, IViewerViewModel, IDesignerPartViewModel, IDisposable
    {
        /// <summary>
        /// Services resolved once from the designer context in the constructor and kept for the
        /// object's lifetime.
        /// </summary>
        private readonly ISelectionService selectionService;
        private readonly IContextService contextService;
        private readonly ICommandService commandService;
        private readonly IWorkspaceService workspaceService;
        private readonly IProjectService projectService;        

        /// <summary>
        /// One menu array per item kind, built once in the constructor. The same array instance is
        /// handed to every item of that kind, so all folders share one folder menu.
        /// </summary>
        private readonly IMenuItemViewModel[] projectContextMenuItems;
        private readonly IMenuItemViewModel[] folderContextMenuItems;
        private readonly IMenuItemViewModel[] scriptContextMenuItems;
        private readonly IMenuItemViewModel[] variableContextMenuItems;

        /// <summary>
        /// Root collection of the tree. Only AddProject adds to it, so its entries are always
        /// project items, and folders, scripts and variables live in the items' Children.
        /// </summary>
        private readonly ObservableCollection<WorkspaceItemViewModel> workspaceItems = new ObservableCollection<WorkspaceItemViewModel>();

        private readonly SimpleCommand copyCommand;
        private readonly SimpleCommand cutCommand;
        private readonly SimpleCommand pasteCommand;
        private readonly SimpleCommand deleteCommand;
        private readonly SimpleCommand propertyCommand;
        private readonly SimpleCommand helpCommand;

        /// <summary>
        /// Backing field shared by SelectedWorkspaceItem and SelectWorkspaceItem. Copy, cut and
        /// paste read this field rather than the context service's selection.
        /// </summary>
        private WorkspaceItemViewModel selectedWorkspaceItem;
        /// <summary>
        /// View model currently on the clipboard. Write it through the CopiedWorkspaceItem
        /// property, so the context service sees the same item.
        /// </summary>
        private WorkspaceItemViewModel copiedWorkspaceItem;

        /// <summary>
        /// Cached conflict flags for the selected project and script. The constructor seeds them,
        /// and context-service events keep them current.
        /// </summary>
        private bool isProjectConflicting;
        private bool isScriptConflicting;

        public ExplorerTreeViewModel(DesignerContext context)
            : base(context)
        {
            selectionService = context.GetService<ISelectionService>();
            contextService = context.GetService<IContextService>();
            commandService = context.GetService<ICommandService>();
            workspaceService = context.GetService<IWorkspaceService>();
            projectService = context.GetService<IProjectService>();

            // The commands must exist before the menus are built, because the Create…ContextMenu
            // methods put copyCommand, pasteCommand and the other command fields into menu items.
            // If the menus were built first, those fields would still be null.
            copyCommand = CreateCopyCommand();
            cutCommand = CreateCutCommand();
            pasteCommand = CreatePasteCommand();
            deleteCommand = CreateDeleteCommand();
            propertyCommand = CreatePropertyCommand();
            helpCommand = commandService.GetCommand(CommandKey.DesignerDefaultHelp);

            projectContextMenuItems = CreateProjectContextMenu();
            folderContextMenuItems = CreateFolderContextMenu();
            scriptContextMenuItems = CreateScriptContextMenu();
            variableContextMenuItems = CreateVariableContextMenu();

            // Seeds each flag from the current selection, then updates it whenever the selected
            // project or script changes. A null selection counts as not conflicting.
            isProjectConflicting = contextService.SelectedProject != null && contextService.SelectedProject.IsConflicting;
            contextService.SelectedProjectChanged += (s, e) => IsProjectConflicting = e.NewValue != null && e.NewValue.IsConflicting;
            isScriptConflicting = contextService.SelectedScript != null && contextService.SelectedScript.IsConflicting;
            contextService.SelectedScriptChanged += (s, e) => IsScriptConflicting = e.NewValue != null && e.NewValue.IsConflicting;

            // Keeps this tree's clipboard in step when the context service's copied item changes.
            // A null value clears the buffer and its cut marker. Any other value is resolved to
            // the matching view model in this tree. ClearCopyBuffer does nothing when the buffer
            // is already empty, so the null that its own setter writes back ends here.
            contextService.CopiedWorkspaceItemChanged += (s, e) =>
                {
                    if (e.NewValue == null)
                    {
                        ClearCopyBuffer();
                    }
                    else
                    {
                        CopiedWorkspaceItem = LookupWorkspaceItem(e.NewValue);
                    }
                };
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Resolved from DesignerContext on every access rather than cached in a field.
        /// </summary>
        private IProjectExplorerUiService ProjectExplorerUiService
        {
            get { return DesignerContext.GetUiService<IProjectExplorerUiService>(); }
        }

        /// <summary>
        /// Writing this property also publishes the underlying model, or null, to
        /// contextService.CopiedWorkspaceItem, so the copied item is visible outside this tree.
        /// </summary>
        private WorkspaceItemViewModel CopiedWorkspaceItem
        {
            get { return copiedWorkspaceItem; }
            set
            {
                copiedWorkspaceItem = value;
                contextService.CopiedWorkspaceItem = copiedWorkspaceItem == null ? null : copiedWorkspaceItem.Model;
            }
        }

        public ObservableCollection<WorkspaceItemViewModel> WorkspaceItems
        {
            get { return workspaceItems; }
        }

        /// <summary>
        /// Setting this only updates the field and raises the change notification. It does not
        /// inform selectionService; use SelectWorkspaceItem when the selection must reach the rest
        /// of the designer.
        /// </summary>
        public WorkspaceItemViewModel SelectedWorkspaceItem
        {
            get { return this.selectedWorkspaceItem; }
            set
            {
                this.selectedWorkspaceItem = value;
                this.NotifyPropertyChanged("SelectedWorkspaceItem");
            }
        }

        public bool IsScriptConflicting
        {
            get { return this.isScriptConflicting; }
            set
            {
                this.isScriptConflicting = value;
                this.NotifyPropertyChanged("IsScriptConflicting");
            }
        }

        public bool IsProjectConflicting
        {
            get { return this.isProjectConflicting; }
            set
            {
                this.isProjectConflicting = value;
                this.NotifyPropertyChanged("IsProjectConflicting");
            }
        }

        public SimpleCommand CopyCommand
        {
            get { return copyCommand; }
        }

        public SimpleCommand CutCommand
        {
            get { return cutCommand; }
        }

        public SimpleCommand PasteCommand
        {
            get { return pasteCommand; }
        }

        public SimpleCommand DeleteCommand
        {
            get { return deleteCommand; }
        }

        public SimpleCommand PropertyCommand
        {
            get { return propertyCommand; }
        }

        public SimpleCommand HelpCommand
        {
            get { return helpCommand; }
        }

        /// <summary>
        /// Retargets the shared Copy, Cut, Paste, Delete, Property and Help delegate commands so
        /// they run this tree's commands. The select-all, data-flow, grid and alignment commands
        /// are disabled while this tree supplies the commands.
        /// </summary>
        public void SetupCommands(IMenuProvider provider)
        {
            commandService.GetDelegateCommand(CommandKey.Copy).DelegateTarget = CopyCommand;
            commandService.GetDelegateCommand(CommandKey.Cut).DelegateTarget = CutCommand;
            commandService.GetDelegateCommand(CommandKey.Paste).DelegateTarget = PasteCommand;
            commandService.GetDelegateCommand(CommandKey.Delete).DelegateTarget = DeleteCommand;
            commandService.GetDelegateCommand(CommandKey.Property).DelegateTarget = PropertyCommand;
            commandService.GetCommand(CommandKey.SelectAll).IsEnabled = false;
            commandService.GetDelegateCommand(CommandKey.Help).DelegateTarget = HelpCommand;
            commandService.GetCommand(CommandKey.ShowPspDataFlow).IsEnabled = false;
            commandService.GetCommand(CommandKey.HideGrid).IsEnabled = false;
            commandService.GetCommand(CommandKey.Show32x32Grid).IsEnabled = false;
            commandService.GetCommand(CommandKey.Show16x16Grid).IsEnabled = false;
            commandService.GetCommand(CommandKey.Show8x8Grid).IsEnabled = false;
            commandService.GetCommand(CommandKey.AlignRight).IsEnabled = false;
            commandService.GetCommand(CommandKey.AlignLeft).IsEnabled = false;
            commandService.GetCommand(CommandKey.AlignTop).IsEnabled = false;
            commandService.GetCommand(CommandKey.AlignBottom).IsEnabled = false;
            commandService.GetCommand(CommandKey.AdjustHorizontal).IsEnabled = false;
            commandService.GetCommand(CommandKey.AdjustVertical).IsEnabled = false;
        }

        /// <summary>
        /// Duplicates are detected by RepositoryPath, and a second add of the same path throws. The
        /// order is: add the root item, subscribe to the project's model events, build the children
        /// from the model, then select the new project item.
        /// </summary>
        public void AddProject(ProjectModel project)
        {
            if (SearchProject(project.RepositoryPath) != null)
            {
                throw new InvalidOperationException("Project Already Added. repositoryPath=" + project.RepositoryPath);
            }

            var projectItem = new ProjectItemViewModel(DesignerContext, project, projectContextMenuItems);
            AddWorkspaceItem(projectItem);
            AddProjectEventHandlers(project);
            AddProjectChildItems(project, projectItem);

            this.SelectedWorkspaceItem = projectItem;
        }

        /// <summary>
        /// Clears the clipboard first if the copied item belongs to this project, or if its model
        /// is already null. A cut buffer then cannot point into a project that is no longer in the
        /// tree. The root item is removed by a Name match, because a ProjectModel is not a
        /// FolderModel.
        /// </summary>
        public void RemoveProject(ProjectModel project)
        {
            if (CopiedWorkspaceItem != null)
            {
                if (CopiedWorkspaceItem.Model == null || project == GetProjectModel(CopiedWorkspaceItem))
                {
                    ClearCopyBuffer();
                }
            }
            RemoveProjectEventHandlers(project);
            RemoveWorkspaceItem(project);
            SelectedWorkspaceItem = null;
        }

        public ProjectItemViewModel SearchProject(string repositoryPath)
        {
            // Linear scan of the root items comparing RepositoryPath exactly. Returns null when no
            // project matches, and the callers in the move methods rely on both sides resolving to
            // the same instance.
            ProjectItemViewModel result = (ProjectItemViewModel)WorkspaceItems.FirstOrDefault(item => item is ProjectItemViewModel && ((ProjectItemViewModel)item).ProjectModel.RepositoryPath == repositoryPath);
            return result;
        }

        /// <summary>
        /// Updates the field, notifies the view, and forwards the selection to selectionService.
        /// Models that are not DataModel instances, and a null item, are forwarded as a null
        /// selection.
        /// </summary>
        public void SelectWorkspaceItem(WorkspaceItemViewModel item)
        {
            selectedWorkspaceItem = item;
            NotifyPropertyChanged("SelectedWorkspaceItem");

            DataModel dataModel = item == null ? null : item.Model as DataModel;
            selectionService.Select(dataModel);
        }

        /// <summary>
        /// Script items are passed to selectionService.Activate, and variable items open the
        /// variable property dialog. Any other item kind is ignored.
        /// </summary>
        public void OpenWorkspaceItem(WorkspaceItemViewModel item)
        {
            if (item.Model is ScriptModel)
            {
                selectionService.Activate((ScriptModel)item.Model);
            }
            if (item.Model is VariableModel)
            {
                VariableModel variable = (VariableModel)item.Model;
                OpenVariableProperty(variable);
            }
        }

        /// <summary>
        /// Drops source just before target inside target's parent, using target's current index.
        /// For example, with parent children [A, B, C] and target B, the index is 1. Returns false
        /// when the pair is rejected and true otherwise, including when source is none of the three
        /// handled kinds. The tree itself changes later through the model events raised by the
        /// Move… call.
        /// </summary>
        public bool MoveBefore(WorkspaceItemViewModel source, WorkspaceItemViewModel target)
        {
            if (source is FolderItemViewModel)
            {
                // Folders can only be placed next to folders or scripts.
                if (!(target is FolderItemViewModel) && !(target is ScriptItemViewModel))
                {
                    return false;
                }

                FolderItemViewModel sourceFolderItem = (FolderItemViewModel)source;
                // Source and target project items are both found by repository path and compared
                // by reference, so moves across projects are refused.
                ProjectItemViewModel sourceProjectItem = SearchProject(sourceFolderItem.FolderModel.Project.RepositoryPath);

                ProjectItemViewModel targetProjectItem = SearchProject(GetProjectModel(target).RepositoryPath);
                if (sourceProjectItem != targetProjectItem)
                {
                    return false;
                }

                // Finds the folder or project item that holds target. Folders are located by Path,
                // and scripts by their Name, which is treated as a slash-separated path.
                WorkspaceItemViewModel targetParentItem = SearchParentItem(target, targetProjectItem);
                // Refuses two cases that would move a folder beside its own content: the folder
                // placed next to one of its direct children, or the target's parent lying anywhere
                // inside the moving folder's subtree.
                if (source == targetParentItem)
                {
                    return false;
                }

                if (HasItem(source, targetParentItem, true))
                {
                    return false;
                }

                ProjectModel project = (ProjectModel)targetProjectItem.Model;
                int index = targetParentItem.Children.IndexOf(target);
                // A project item as parent means the target sits at the project's top level, so
                // the root-level move overload is used. Otherwise the parent is a folder.
                if (targetParentItem is ProjectItemViewModel)
                {
                    project.MoveFolderToRoot(sourceFolderItem.Model as FolderModel, index);
                }
                else
                {
                    project.MoveFolder(sourceFolderItem.Model as FolderModel, targetParentItem.Model as FolderModel, index);
                }
            }
            else if (source is ScriptItemViewModel)
            {
                if (!(target is FolderItemViewModel) && !(target is ScriptItemViewModel))
                {
                    return false;
                }

                ScriptItemViewModel sourceScriptItem = (ScriptItemViewModel)source;

                ProjectItemViewModel sourceProjectItem = SearchProject(sourceScriptItem.ScriptModel.Project.RepositoryPath);

                ProjectItemViewModel targetProjectItem = SearchProject(GetProjectModel(target).RepositoryPath);
                if (sourceProjectItem != targetProjectItem)
                {
                    return false;
                }

                // Scripts get no ancestry check. Only folder moves are checked against landing
                // inside their own subtree.
                WorkspaceItemViewModel targetParentItem = SearchParentItem(target, targetProjectItem);
                int index = targetParentItem.Children.IndexOf(target);

                ProjectModel project = (ProjectModel)targetProjectItem.Model;
                if (targetParentItem is ProjectItemViewModel)
                {
                    project.MoveScriptToRoot(sourceScriptItem.Model as ScriptModel, index);
                }
                else
                {
                    project.MoveScriptToFolder(sourceScriptItem.Model as ScriptModel, targetParentItem.Model as FolderModel, index);
                }
            }
            else if (source is VariableItemViewModel)
            {
                // A variable can only be placed next to another variable. The two variables may
                // belong to different scripts, as long as both scripts are in the same project.
                if (!(target is VariableItemViewModel))
                {
                    return false;
                }

                VariableModel sourceVariable = ((VariableItemViewModel)source).VariableModel;
                VariableModel targetVariable = ((VariableItemViewModel)target).VariableModel;
                ScriptContent sourceScript = sourceVariable.Script;
                ScriptContent targetScript = targetVariable.Script;

                if (sourceScript.ScriptModel.Project != targetScript.ScriptModel.Project)
                {
                    return false;
                }

                // The position comes from the target script's Variables container, not from the
                // tree. MoveVariable is then called on the target script.
                int index = targetScript.Variables.IndexOf(targetVariable);
                targetScript.MoveVariable(sourceVariable, index);
            }
            return true;
        }

        /// <summary>
        /// Same rules as MoveBefore, except that the index is one past the target. For example,
        /// with parent children [A, B, C] and target B, the index is 2, and with target C it is 3,
        /// which appends after the last child.
        /// </summary>
        public bool MoveAfter(WorkspaceItemViewModel source, WorkspaceItemViewModel target)
        {
            if (source is FolderItemViewModel)
            {
                if (!(target is FolderItemViewModel) && !(target is ScriptItemViewModel))
                {
                    return false;
                }

                FolderItemViewModel sourceFolderItem = (FolderItemViewModel)source;

                ProjectItemViewModel sourceProjectItem = SearchProject(sourceFolderItem.FolderModel.Project.RepositoryPath);

                ProjectItemViewModel targetProjectItem = SearchProject(GetProjectModel(target).RepositoryPath);
                if (sourceProjectItem != targetProjectItem)
                {
                    return false;
                }

                WorkspaceItemViewModel targetParentItem = SearchParentItem(target, targetProjectItem);
                if (source == targetParentItem)
                {
                    return false;
                }

                if (HasItem(source, targetParentItem, true))
                {
                    return false;
                }

                ProjectModel project = (ProjectModel)targetProjectItem.Model;
                // One past target's position, so the moved folder lands directly after it.
                int index = targetParentItem.Children.IndexOf(target) + 1;
                if (targetParentItem is ProjectItemViewModel)
                {
                    project.MoveFolderToRoot(sourceFolderItem.Model as FolderModel, index);
                }
                else
                {
                    project.MoveFolder(sourceFolderItem.Model as FolderModel, targetParentItem.Model as FolderModel, index);
                }
            }
            else if (source is ScriptItemViewModel)
            {
                if (!(target is FolderItemViewModel) && !(target is ScriptItemViewModel))
                {
                    return false;
                }

                ScriptItemViewModel sourceScriptItem = (ScriptItemViewModel)source;

                ProjectItemViewModel sourceProjectItem = SearchProject(sourceScriptItem.ScriptModel.Project.RepositoryPath);

                ProjectItemViewModel targetProjectItem = SearchProject(GetProjectModel(target).RepositoryPath);
                if (sourceProjectItem != targetProjectItem)
                {
                    return false;
                }

                WorkspaceItemViewModel targetParentItem = SearchParentItem(target, targetProjectItem);

                ProjectModel project = (ProjectModel)targetProjectItem.Model;
                // One past target's position, so the moved script lands directly after it.
                int index = targetParentItem.Children.IndexOf(target) + 1;
                if (targetParentItem is ProjectItemViewModel)
                {
                    project.MoveScriptToRoot(sourceScriptItem.Model as ScriptModel, index);
                }
                else
                {
                    project.MoveScriptToFolder(sourceScriptItem.Model as ScriptModel, targetParentItem.Model as FolderModel, index);
                }
            }
            else if (source is VariableItemViewModel)
            {
                if (!(target is VariableItemViewModel))
                {
                    return false;
                }

                VariableModel sourceVariable = ((VariableItemViewModel)source).VariableModel;
                VariableModel targetVariable = ((VariableItemViewModel)target).VariableModel;
                ScriptContent sourceScript = sourceVariable.Script;
                ScriptContent targetScript = targetVariable.Script;

                if (sourceScript.ScriptModel.Project != targetScript.ScriptModel.Project)
                {
                    return false;
                }

                // One past the target variable's position inside its script's Variables container.
                int index = targetScript.Variables.IndexOf(targetVariable) + 1;
                targetScript.MoveVariable(sourceVariable, index);
            }
            return true;
        }

        /// <summary>
        /// Moves source to become a child of target, with no index, as used by paste after cut and
        /// by dropping onto a container. The cutpaste flag only decides whether a refused self-move
        /// shows an error dialog. Returns false when the move is refused.
        /// </summary>
        public bool MoveInto(WorkspaceItemViewModel source, WorkspaceItemViewModel target, bool cutpaste = false)
        {
            if (source is FolderItemViewModel)
            {
                // Folders can only go into another folder or directly under a project.
                if (!(target is FolderItemViewModel) && !(target is ProjectItemViewModel))
                {
                    return false;
                }

                // HasItem(source, target, true) is true when target is the folder itself or lies
                // anywhere in its subtree. Moving a folder there would make it its own ancestor,
                // so the move is refused.
                if (HasItem(source, target, true))
                {
                    if (cutpaste)
                    {
                        StudioUiService.ShowErrorDialog(ProjectExplorerStrings.PasteErrorDialogTitle, ProjectExplorerStrings.PasteErrorMessage);
                    }
                    return false;
                }

                FolderItemViewModel sourceFolderItem = (FolderItemViewModel)source;
                // When target is a project item it is already the project. Otherwise its project
                // is found through the model and repository path.
                ProjectItemViewModel targetProjectItem = target is ProjectItemViewModel ? (ProjectItemViewModel)target : SearchProject(GetProjectModel(target).RepositoryPath);

                // Project models are compared by reference, so a folder cannot be cut from one
                // project and pasted into another.
                if (sourceFolderItem.FolderModel.Project != targetProjectItem.ProjectModel)
                {
                    return false;
                }

                ProjectModel targetProject = (ProjectModel)targetProjectItem.Model;
                if (target is ProjectItemViewModel)
                {
                    targetProject.MoveFolderToRoot(sourceFolderItem.Model as FolderModel);
                }
                else
                {
                    targetProject.MoveFolder(sourceFolderItem.Model as FolderModel, target.Model as FolderModel);
                }
            }
            else if (source is ScriptItemViewModel)
            {
                if (!(target is FolderItemViewModel) && !(target is ProjectItemViewModel))
                {
                    return false;
                }

                ScriptItemViewModel sourceScriptItem = (ScriptItemViewModel)source;
                ProjectItemViewModel sourceProjectItem = SearchProject(sourceScriptItem.ScriptModel.Project.RepositoryPath);

                // For scripts the project check compares the source project item's model with the
                // target's model. The outcome matches the folder case: only moves within one
                // project are accepted.
                ProjectModel targetProject = GetProjectModel(target);
                if (sourceProjectItem.ProjectModel != targetProject)
                {
                    return false;
                }

                ProjectModel targetProjectModel = targetProject;
                if (target is ProjectItemViewModel)
                {
                    targetProjectModel.MoveScriptToRoot(sourceScriptItem.Model as ScriptModel);
                }
                else
                {
                    targetProjectModel.MoveScriptToFolder(sourceScriptItem.Model as ScriptModel, target.Model as FolderModel);
                }
            }
            else if (source is VariableItemViewModel)
            {
                // Variables can only be moved into a script, and only within the same project.
                if (!(target is ScriptItemViewModel))
                {
                    return false;
                }

                VariableModel saveVariable = ((VariableItemViewModel)source).VariableModel;
                ScriptContent sourceScript = saveVariable.Script;
                ScriptContent targetScript = ((ScriptItemViewModel)target).ScriptModel.ScriptContent;

                if (sourceScript.ScriptModel.Project != targetScript.ScriptModel.Project)
                {
                    return false;
                }
                targetScript.MoveVariable(saveVariable);
            }
            return true;
        }

        /// <summary>
        /// Copies source into target asynchronously. The callback receives any exception from the
        /// model's copy operation, or null. Every rejected combination still calls the callback
        /// with null, so a caller waiting on it can release its state. Unlike MoveInto, no
        /// same-project check is made: the copy is created in the target's project.
        /// </summary>
        public void CopyInto(WorkspaceItemViewModel source, WorkspaceItemViewModel target, Action<Exception> callback = null)
        {
            if (source is FolderItemViewModel)
            {
                if (!(target is FolderItemViewModel) && !(target is ProjectItemViewModel))
                {
                    if (callback != null)
                    {
                        callback(null);
                    }
                    return;
                }

                // Copying a folder into itself or into its own subtree is refused, and an error
                // dialog is always shown.
                if (HasItem(source, target, true))
                {
                    StudioUiService.ShowErrorDialog(ProjectExplorerStrings.PasteErrorDialogTitle, ProjectExplorerStrings.PasteErrorMessage);
                    if (callback != null)
                    {
                        callback(null);
                    }
                    return;
                }

                FolderItemViewModel sourceFolderItem = (FolderItemViewModel)source;
                // Resolves the project that receives the copy. The target itself serves when it is
                // a project item.
                ProjectItemViewModel targetProjectItem = target is ProjectItemViewModel ? (ProjectItemViewModel)target : SearchProject(GetProjectModel(target).RepositoryPath);
                CopyFolder(sourceFolderItem, target, targetProjectItem.ProjectModel, exception =>
                    {
                        if (callback != null)
                        {
                            callback(exception);
                        }
                    });
            }
            else if (source is ScriptItemViewModel)
            {
                if (!(target is FolderItemViewModel) && !(target is ProjectItemViewModel))
                {
                    if (callback != null)
                    {
                        callback(null);
                    }
                    return;
                }

                ScriptItemViewModel sourceScriptItem = (ScriptItemViewModel)source;
                ProjectModel targetProject = GetProjectModel(target);
                CopyScript(sourceScriptItem, target, targetProject, exception =>
                    {
                        if (callback != null)
                        {
                            callback(exception);
                        }
                    });
            }
            else if (source is VariableItemViewModel)
            {
                if (!(target is ScriptItemViewModel))
                {
                    if (callback != null)
                    {
                        callback(null);
                    }
                    return;
                }

                // Variable copies complete synchronously through CopyVariable, and the callback
                // then runs immediately with null.
                VariableModel sourceVariable = ((VariableItemViewModel)source).VariableModel;
                ScriptContent targetScript = ((ScriptItemViewModel)target).ScriptModel.ScriptContent;
                targetScript.CopyVariable(sourceVariable);
                if (callback != null)
                {
                    callback(null);
                }
            }
        }

        /// <summary>
        /// Clears the cut marker before dropping the reference, so the item stops showing as cut.
        /// The property setter also clears the context service's copied item.
        /// </summary>
        public void ClearCopyBuffer()
        {
            if (CopiedWorkspaceItem != null)
            {
                CopiedWorkspaceItem.IsCut = false;
                CopiedWorkspaceItem = null;
            }
        }

        /// <summary>
        /// Any earlier copied item loses its cut marker, and the current selection becomes the
        /// copied item. A copy therefore always replaces the previous clipboard content.
        /// </summary>
        public void WorkspaceItemCopy()
        {
            if (CopiedWorkspaceItem != null)
            {
                CopiedWorkspaceItem.IsCut = false;
            }
            CopiedWorkspaceItem = selectedWorkspaceItem;
        }

        /// <summary>
        /// Copy first, then mark the new clipboard item as cut, so a following paste moves it
        /// instead of copying it.
        /// </summary>
        public void WorkspaceItemCut()
        {
            WorkspaceItemCopy();
            CopiedWorkspaceItem.IsCut = true;
        }

        /// <summary>
        /// A cut item is moved into the selection, and a copied item is duplicated there. After a
        /// successful move, an item whose model still exists stays in the buffer as a plain copy,
        /// so a further paste copies it again. If its Model has become null, the buffer is emptied.
        /// </summary>
        public void WorkspaceItemPaste()
        {
            if (CopiedWorkspaceItem.IsCut)
            {
                bool moved = MoveInto(CopiedWorkspaceItem, selectedWorkspaceItem, true);
                if (moved)
                {
                    if (CopiedWorkspaceItem.Model != null)
                    {
                        CopiedWorkspaceItem.IsCut = false;
                    }
                    else
                    {
                        CopiedWorkspaceItem = null;
                    }
                }
            }
            else
            {
                // IsPasting suppresses the auto-selection done by the child-added handlers while
                // copied items arrive. IsLocked is held until the asynchronous copy reports back.
                contextService.IsPasting = true;
                contextService.IsLocked = true;

                var copied = CopiedWorkspaceItem;
                var selected = selectedWorkspaceItem;
                CopyInto(copied, selected, exception =>
                    {
                        // Both flags are reset on the main thread whether or not the copy failed.
                        // An exception is then shown in an error dialog.
                        ThreadUtil.InvokeInMainThread(delegate
                            {
                                contextService.IsLocked = false;
                                contextService.IsPasting = false;
                            });
                        if (exception != null)
                        {
                            StudioUiService.ShowErrorDialog(exception);
                        }
                    });
            }
        }

        /// <summary>
        /// Decides whether the paste command is enabled. A null target or an empty clipboard gives
        /// false. Otherwise the target's CanMoveInto or CanCopyInto decides, depending on whether
        /// the clipboard holds a cut or a copy.
        /// </summary>
        public bool WorkspaceItemCanPaste(WorkspaceItemViewModel target)
        {
            if (target == null)
            {
                return false;
            }

            if (CopiedWorkspaceItem == null)
            {
                return false;
            }

            if (CopiedWorkspaceItem.IsCut)
            {
                return target.CanMoveInto(CopiedWorkspaceItem);
            }
            else
            {
                return target.CanCopyInto(CopiedWorkspaceItem);
            }
        }

        /// <summary>
        /// Adds the new folder's item on the main thread. AddFolderItem reuses an existing item
        /// with the same path. The new folder becomes the selection unless its project is still
        /// loading or a paste is in progress, so bulk loads and pastes do not jump the selection
        /// around.
        /// </summary>
        private void OnFoldersChildModelAdded(object sender, ContainerModelEventArgs<FolderModel> e)
        {
            ThreadUtil.InvokeInMainThread(delegate
            {
                FolderModel folder = e.Target;
                ProjectItemViewModel projectItem = SearchProject(folder.Project.RepositoryPath);
                FolderItemViewModel folderItem = AddFolderItem(projectItem, folder);
                if (!projectItem.IsLoading && !contextService.IsPasting)
                {
                    this.SelectedWorkspaceItem = folderItem;
                }
            });
        }

        /// <summary>
        /// Removes the folder item on the main thread. The item is found under its parent by folder
        /// Path.
        /// </summary>
        private void OnFoldersChildModelRemoved(object sender, ContainerModelEventArgs<FolderModel> e)
        {
            ThreadUtil.InvokeInMainThread(delegate
            {
                FolderModel folder = e.Target;
                ProjectItemViewModel projectItem = SearchProject(folder.Project.RepositoryPath);
                RemoveFolderItem(projectItem, folder);
            });
        }

        /// <summary>
        /// A root-level structure change rebuilds the whole project subtree. Any other change
        /// rebuilds only the affected folder's subtree. Both paths clear the children and recreate
        /// them from the model.
        /// </summary>
        private void OnFoldersStructureChanged(object sender, FolderStructureChangeEventArgs e)
        {
            if (e.IsRootStructureChanged)
            {
                RefreshProjectItemContext(e.Project);
                return;
            }

            FolderModel folder = e.Folder;
            RefreshFolderItemContext(folder);
        }

        /// <summary>
        /// Events with a null script are ignored. Otherwise the script item is added on the main
        /// thread and selected under the same loading and pasting conditions as folders.
        /// </summary>
        private void OnScriptsChildModelAdded(object sender, ContainerModelEventArgs<ScriptModel> e)
        {
            ThreadUtil.InvokeInMainThread(delegate
            {
                ScriptModel script = e.Target;
                if (script == null)
                {
                    return;
                }
                ProjectItemViewModel projectItem = SearchProject(script.Project.RepositoryPath);
                ScriptItemViewModel scriptItem = AddScriptItem(projectItem, script);
                if (!projectItem.IsLoading && !contextService.IsPasting)
                {
                    SelectedWorkspaceItem = scriptItem;
                }
            });
        }

        /// <summary>
        /// Removes the script item on the main thread. Events with a null script are ignored.
        /// </summary>
        private void OnScriptsChildModelRemoved(object sender, ContainerModelEventArgs<ScriptModel> e)
        {
            ThreadUtil.InvokeInMainThread(delegate
            {
                ScriptModel script = e.Target;
                if (script == null)
                {
                    return;
                }
                ProjectItemViewModel projectItem = SearchProject(script.Project.RepositoryPath);
                RemoveScriptItem(projectItem, script);
            });
        }

        /// <summary>
        /// Five subscriptions per project: script add and remove, folder add and remove, and folder
        /// structure changes. RemoveProjectEventHandlers must detach exactly the same set.
        /// </summary>
        private void AddProjectEventHandlers(ProjectModel project)
        {
            project.Scripts.ChildModelAdded += OnScriptsChildModelAdded;
            project.Scripts.ChildModelRemoved += OnScriptsChildModelRemoved;

            project.Folders.ChildModelAdded += OnFoldersChildModelAdded;
            project.Folders.ChildModelRemoved += OnFoldersChildModelRemoved;

            project.FolderStructureChanged += OnFoldersStructureChanged;
        }

        private void RemoveProjectEventHandlers(ProjectModel project)
        {
            // Detaches the same method groups attached in AddProjectEventHandlers, so a removed
            // project no longer updates this tree.
            project.Scripts.ChildModelAdded -= OnScriptsChildModelAdded;
            project.Scripts.ChildModelRemoved -= OnScriptsChildModelRemoved;

            project.Folders.ChildModelAdded -= OnFoldersChildModelAdded;
            project.Folders.ChildModelRemoved -= OnFoldersChildModelRemoved;

            project.FolderStructureChanged -= OnFoldersStructureChanged;
        }

        /// <summary>
        /// Chooses the project-root or folder overload of the model copy from the target item's
        /// kind, and forwards the callback unchanged. Any other target kind throws
        /// ArgumentException.
        /// </summary>
        private void CopyScript(ScriptItemViewModel sourceScriptItem, WorkspaceItemViewModel targetItem, ProjectModel targetProjectModel, Action<Exception> callback)
        {
            if (targetItem is ProjectItemViewModel)
            {
                targetProjectModel.CopyScriptToRoot(sourceScriptItem.ScriptModel, callback);
            }
            else if (targetItem is FolderItemViewModel)
            {
                targetProjectModel.CopyScript(sourceScriptItem.ScriptModel, targetItem.Model as FolderModel, callback);
            }
            else
            {
                throw new ArgumentException(string.Format("Invalid Target WorkspaceItemContext Type: {0}", targetItem.GetType()));
            }
        }

        /// <summary>
        /// Folder counterpart of CopyScript, with the same target rules and the same callback
        /// forwarding.
        /// </summary>
        private void CopyFolder(FolderItemViewModel sourceFolderItem, WorkspaceItemViewModel targetItem, ProjectModel targetProjectModel, Action<Exception> callback)
        {
            if (targetItem is ProjectItemViewModel)
            {
                targetProjectModel.CopyFolderToRoot(sourceFolderItem.FolderModel, callback);
            }
            else if (targetItem is FolderItemViewModel)
            {
                targetProjectModel.CopyFolder(sourceFolderItem.FolderModel, targetItem.Model as FolderModel, callback);
            }
            else
            {
                throw new ArgumentException(string.Format("Invalid Target WorkspaceItemContext Type: {0}", targetItem.GetType()));
            }
        }

        /// <summary>
        /// Discards all of the project item's children and rebuilds them from the current model.
        /// </summary>
        private void RefreshProjectItemContext(ProjectModel projectModel)
        {
            ProjectItemViewModel projectItemVM = SearchProject(projectModel.RepositoryPath);
            projectItemVM.Children.Clear();
            AddProjectChildItems(projectModel, projectItemVM);
        }

        /// <summary>
        /// Throws InvalidOperationException if either the project item or the folder item cannot be
        /// found. Otherwise the folder's children are cleared and rebuilt from the model.
        /// </summary>
        private void RefreshFolderItemContext(FolderModel folder)
        {
            ProjectItemViewModel projectItemVM = SearchProject(folder.Project.RepositoryPath);
            if (projectItemVM == null)
            {
                throw new InvalidOperationException("ProjectItemContext not found. repository path = " + folder.Project.RepositoryPath);
            }

            FolderItemViewModel folderItemVM = SearchFolder(folder.Path, projectItemVM);
            if (folderItemVM == null)
            {
                throw new InvalidOperationException("folder not found. path = " + folder.Path);
            }

            folderItemVM.Children.Clear();
            AddFolderChildItems(projectItemVM, folder);
        }

        /// <summary>
        /// Folders supply their Path and scripts supply their Name, both read as slash-separated
        /// paths. Any other item kind throws ArgumentException.
        /// </summary>
        private WorkspaceItemViewModel SearchParentItem(WorkspaceItemViewModel item, ProjectItemViewModel projectItem)
        {
            string path;
            if (item is FolderItemViewModel)
            {
                path = ((FolderItemViewModel)item).FolderModel.Path;
            }
            else if (item is ScriptItemViewModel)
            {
                path = ((ScriptItemViewModel)item).ScriptModel.Name;
            }
            else
            {
                throw new ArgumentException(string.Format("Invalid WorkspaceItemContext Type: {0}", item.GetType()));
            }

            return SearchParentItem(path, projectItem);
        }

        /// <summary>
        /// Falls back to the project item when no parent folder is found. That covers an empty
        /// parent path as well as a parent folder that is not in the tree.
        /// </summary>
        private WorkspaceItemViewModel SearchParentItem(string path, ProjectItemViewModel projectItem)
        {
            WorkspaceItemViewModel parentItem;
            FolderItemViewModel folderItem = SearchParentFolder(path, projectItem);
            if (folderItem == null)
            {
                parentItem = projectItem;
            }
            else
            {
                parentItem = folderItem;
            }
            return parentItem;
        }

        private FolderItemViewModel SearchParentFolder(string path, ProjectItemViewModel projectItem)
        {
            string parentFolderPath = ProjectModelUtil.GetParentFolderPath(path);
            return SearchFolder(parentFolderPath, projectItem);
        }

        /// <summary>
        /// Walks the path one segment at a time, matching each level by its full path. For example,
        /// for "a/b/c" it looks under the project for a folder with Path "a", under that for "a/b",
        /// then for "a/b/c". Any missing level returns null, and an empty or null path returns null
        /// at once.
        /// </summary>
        private FolderItemViewModel SearchFolder(string path, ProjectItemViewModel projectItemViewModel)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            string[] elements = path.Split('/');
            if (elements.Length < 1)
            {
                return null;
            }

            WorkspaceItemViewModel currentParent = projectItemViewModel;
            FolderItemViewModel lastMatched = null;
            foreach (string element in elements)
            {
                string currentPath = lastMatched == null ? element : lastMatched.FolderModel.Path + "/" + element;
                FolderItemViewModel matched = (FolderItemViewModel)currentParent.Children.FirstOrDefault(item => item is FolderItemViewModel && ((FolderItemViewModel)item).FolderModel.Path == currentPath);
                if (matched == null)
                {
                    return null;
                }
                lastMatched = matched;
                currentParent = matched;
            }
            return lastMatched;
        }

        /// <summary>
        /// Builds the top level from GetChildren called with a null folder. Each folder item is
        /// added before recursing into it, because AddFolderItem and AddScriptItem find their
        /// parent by path and need the parent folder already in the tree.
        /// </summary>
        private void AddProjectChildItems(ProjectModel project, ProjectItemViewModel projectItem)
        {
            foreach (DataModel childModel in ProjectModelUtil.GetChildren(project, null))
            {
                if (childModel is FolderModel)
                {
                    AddFolderItem(projectItem, (FolderModel)childModel);
                    AddFolderChildItems(projectItem, (FolderModel)childModel);
                }
                else if (childModel is ScriptModel)
                {
                    AddScriptItem(projectItem, (ScriptModel)childModel);
                }
            }
        }

        /// <summary>
        /// Depth-first recursion under one folder. As at the top level, each folder item exists
        /// before its own children are added.
        /// </summary>
        private void AddFolderChildItems(ProjectItemViewModel projectItem, FolderModel folder)
        {
            foreach (DataModel childModel in ProjectModelUtil.GetChildren(projectItem.ProjectModel, folder))
            {
                if (childModel is FolderModel)
                {
                    AddFolderItem(projectItem, (FolderModel)childModel);
                    AddFolderChildItems(projectItem, (FolderModel)childModel);
                }
                else if (childModel is ScriptModel)
                {
                    AddScriptItem(projectItem, (ScriptModel)childModel);
                }
            }
        }

        /// <summary>
        /// Reuses a child folder with the same Path when one is already present, so calling this
        /// twice for one folder yields a single item.
        /// </summary>
        private FolderItemViewModel AddFolderItem(ProjectItemViewModel projectItem, FolderModel folder)
        {
            WorkspaceItemViewModel parentItem = SearchParentItem(folder.Path, projectItem);

            FolderItemViewModel folderItem = (FolderItemViewModel)parentItem.Children.FirstOrDefault(item => item is FolderItemViewModel && ((FolderItemViewModel)item).FolderModel.Path == folder.Path);
            if (folderItem == null)
            {
                folderItem = new FolderItemViewModel(DesignerContext, folder, folderContextMenuItems);
                AddWorkspaceItem(parentItem, folderItem);
            }
            return folderItem;
        }

        private void RemoveFolderItem(ProjectItemViewModel projectItem, FolderModel folder)
        {
            WorkspaceItemViewModel parentItem = SearchParentItem(folder.Path, projectItem);
            RemoveWorkspaceItem(parentItem, folder);
        }

        /// <summary>
        /// Creates the script's item and appends it to its parent folder or project. When the
        /// script still has the default index, it gets the larger of the parent's child count and
        /// one past the highest script index already present. For example, with two folders and one
        /// script at index 0, the count is 3 and one past the maximum is 1, so the script gets 3.
        /// With an empty parent it gets 0.
        /// </summary>
        private ScriptItemViewModel AddScriptItem(ProjectItemViewModel projectItem, ScriptModel script)
        {
            var scriptItem = new ScriptItemViewModel(DesignerContext, script, scriptContextMenuItems);
            WorkspaceItemViewModel parentItem = SearchParentItem(script.Name, projectItem);
            if (script.Index == ScriptModel.IndexDefaultValue)
            {
                int maxIndex = -1;
                foreach (WorkspaceItemViewModel item in parentItem.Children)
                {
                    if (item is ScriptItemViewModel && ((ScriptItemViewModel)item).ScriptModel.Index > maxIndex)
                    {
                        maxIndex = ((ScriptItemViewModel)item).ScriptModel.Index;
                    }
                }
                script.Index = parentItem.Children.Count > maxIndex + 1 ? parentItem.Children.Count : maxIndex + 1;
            }

            AddWorkspaceItem(parentItem, scriptItem);

            // Variable items are added only when script content is already loaded. Otherwise they
            // are built when ScriptCreated fires.
            if (script.ScriptContent != null)
            {
                AddVariableItems(scriptItem, script.ScriptContent);
            }

            // Each time the script's content is created, the old variable children are cleared on
            // the main thread and rebuilt from the new content, which also subscribes to that
            // content's variable events.
            script.ScriptCreated += delegate(object s, EventArgs<ScriptContent> e)
                {
                    ThreadUtil.InvokeInMainThread(() => scriptItem.Children.Clear());
                    AddVariableItems(scriptItem, e.Arg);
                };

            return scriptItem;
        }

        /// <summary>
        /// The script item is located under its parent folder or project by Name.
        /// </summary>
        private void RemoveScriptItem(ProjectItemViewModel projectItem, ScriptModel script)
        {
            WorkspaceItemViewModel parentItem = SearchParentItem(script.Name, projectItem);
            RemoveWorkspaceItem(parentItem, script);
        }

        /// <summary>
        /// Adds an item for each current variable, then keeps the script item's children in step
        /// with the Variables container's add, move and remove events. Inserts use the container's
        /// index, so tree order follows the model order.
        /// </summary>
        private void AddVariableItems(ScriptItemViewModel scriptItem, ScriptContent script)
        {
            foreach (VariableModel variable in script.Variables.Children)
            {
                AddWorkspaceItem(scriptItem, new VariableItemViewModel(DesignerContext, variable, variableContextMenuItems));
            }

            script.Variables.ChildModelAdded += delegate(object model, ContainerModelEventArgs<VariableModel> args)
                {
                    // While the script is loading, the item is inserted on the main thread and
                    // nothing is selected. After loading, the item is inserted directly and
                    // selected unless a paste is in progress.
                    if (script.IsLoading)
                    {
                        ThreadUtil.InvokeInMainThread(() => InsertWorkspaceItem(scriptItem, new VariableItemViewModel(DesignerContext, args.Target, variableContextMenuItems), args.Index));
                        return;
                    }
                    
                    VariableItemViewModel variableItem = new VariableItemViewModel(DesignerContext, args.Target, variableContextMenuItems);
                    InsertWorkspaceItem(scriptItem, variableItem, args.Index);
                    if (!contextService.IsPasting)
                    {
                        this.SelectedWorkspaceItem = variableItem;
                    }
                };
            script.Variables.ChildModelMoved += delegate(object model, ContainerModelEventArgs<VariableModel> args)
                {
                    MoveWorkspaceItem(scriptItem, args.Index, args.Target);
                };
            script.Variables.ChildModelRemoved += delegate(object model, ContainerModelEventArgs<VariableModel> args) { RemoveWorkspaceItem(scriptItem, args.Target); };
        }

        private void InsertWorkspaceItem(WorkspaceItemViewModel parent, WorkspaceItemViewModel item, int index)
        {
            parent.Children.Insert(index, item);
        }

        private void AddWorkspaceItem(WorkspaceItemViewModel item)
        {
            workspaceItems.Add(item);
        }

        private void AddWorkspaceItem(WorkspaceItemViewModel parent, WorkspaceItemViewModel item)
        {
            parent.Children.Add(item);
        }

        private void RemoveWorkspaceItem(NamedObject target)
        {
            RemoveWorkspaceItem(workspaceItems, target);
        }

        private void RemoveWorkspaceItem(WorkspaceItemViewModel parent, NamedObject target)
        {
            RemoveWorkspaceItem(parent.Children, target);
        }

        /// <summary>
        /// Folders are matched by Path, and every other kind by Name. Only the first match is
        /// handled: it is disposed, then removed. If nothing matches, nothing happens.
        /// </summary>
        private void RemoveWorkspaceItem(ObservableCollection<WorkspaceItemViewModel> parent, NamedObject target)
        {
            WorkspaceItemViewModel matched;
            if (target is FolderModel)
            {
                matched = parent.FirstOrDefault(item => item is FolderItemViewModel && ((FolderItemViewModel)item).FolderModel.Path == ((FolderModel)target).Path);
            }
            else
            {
                matched = parent.FirstOrDefault(item => item.Name == target.Name);
            }

            if (matched != null)
            {
                matched.Dispose();
                parent.Remove(matched);
            }
        }

        /// <summary>
        /// Removes the item and reinserts it, so the index applies to the list after removal. For
        /// example, moving x in [x, y, z] to index 2 gives [y, z] and then [y, z, x].
        /// </summary>
        private void MoveWorkspaceItem(WorkspaceItemViewModel parent, int index, NamedObject target)
        {
            WorkspaceItemViewModel matched = parent.Children.FirstOrDefault(item => item.Name == target.Name);
            if (matched != null)
            {
                parent.Children.Remove(matched);
                parent.Children.Insert(index, matched);
            }
        }

        /// <summary>
        /// The team-development entries are visible only when
        /// StudioContext.IsTeamDevelopmentEnabled is true, and that value is read once when the
        /// menu is built. The Paste and Delete entries use the same command objects as the keyboard
        /// bindings.
        /// </summary>
        private IMenuItemViewModel[] CreateProjectContextMenu()
        {
            var createNewMenu = new MenuItemContainerViewModel(DesignerStrings.CreateNew);
            createNewMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.Folder, commandService.GetCommand(CommandKey.NewDirectory)));
            createNewMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.Script, commandService.GetCommand(CommandKey.NewScript)));

            var teamDevelMenu = new MenuItemContainerViewModel(DesignerStrings.TeamDevelopment) { IsVisible = StudioContext.IsTeamDevelopmentEnabled };
            teamDevelMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.CommitProject, commandService.GetCommand(CommandKey.CommitProject)) { IsVisible = StudioContext.IsTeamDevelopmentEnabled });
            teamDevelMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.UpdateProject, commandService.GetCommand(CommandKey.UpdateProject)) { IsVisible = StudioContext.IsTeamDevelopmentEnabled });
            teamDevelMenu.AddSubMenuItem(new MenuSeparatorViewModel() { IsVisible = StudioContext.IsTeamDevelopmentEnabled });
            teamDevelMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.ReplaceProjectWithLatestVersion, commandService.GetCommand(CommandKey.ReplaceProjectWithLatestVersion)) { IsVisible = StudioContext.IsTeamDevelopmentEnabled });

            var conflictMenu = new MenuItemContainerViewModel(DesignerStrings.ProjectConflictSolution) { IsVisible = StudioContext.IsTeamDevelopmentEnabled, IsEnabled = this.IsProjectConflicting };
            // The project conflict submenu follows the selected project: it is enabled only while
            // that project reports IsConflicting.
            contextService.SelectedProjectChanged += (s, e) => conflictMenu.IsEnabled = e.NewValue != null && e.NewValue.IsConflicting;
            conflictMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.ShowProjectConflictState, commandService.GetCommand(CommandKey.ShowProjectConflictState)) { IsVisible = StudioContext.IsTeamDevelopmentEnabled });
            conflictMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.ReplaceProjectWithLatestVersion, commandService.GetCommand(CommandKey.ReplaceProjectWithLatestVersion)) { IsVisible = StudioContext.IsTeamDevelopmentEnabled });
            conflictMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.ResetProjectConflictState, commandService.GetCommand(CommandKey.ResetProjectConflictState)) { IsVisible = StudioContext.IsTeamDevelopmentEnabled });

            teamDevelMenu.AddSubMenuItem(new MenuSeparatorViewModel() { IsVisible = StudioContext.IsTeamDevelopmentEnabled });
            teamDevelMenu.AddSubMenuItem(conflictMenu);

            IMenuItemViewModel[] menu = new IMenuItemViewModel[]
                {
                    createNewMenu,
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(MenuStrings.Paste, pasteCommand),
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(MenuStrings.Delete, deleteCommand),
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(DesignerStrings.CloseProject, commandService.GetCommand(CommandKey.CloseProject)),
                    new MenuSeparatorViewModel() { IsVisible = StudioContext.IsTeamDevelopmentEnabled },
                    teamDevelMenu,
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(DesignerStrings.DeployProject, commandService.GetCommand(CommandKey.DeployProject)),
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(DesignerStrings.RestoreProject, commandService.GetCommand(CommandKey.RestoreProject)),
                    new MenuSeparatorViewModel(),
                    CreatePspDataFlowMenu(),
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(DesignerStrings.GenerateProjectDocument, commandService.GetCommand(CommandKey.GenerateProjectDocument))
                };
            return menu;
        }

        /// <summary>
        /// Folder menu: create-new entries, the shared cut, copy, paste and delete commands, and a
        /// data-flow submenu.
        /// </summary>
        private IMenuItemViewModel[] CreateFolderContextMenu()
        {
            var createNewMenu = new MenuItemContainerViewModel(DesignerStrings.CreateNew);
            createNewMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.Folder, commandService.GetCommand(CommandKey.NewDirectory)));
            createNewMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.Script, commandService.GetCommand(CommandKey.NewScript)));

            IMenuItemViewModel[] menu = new IMenuItemViewModel[]
                {
                    createNewMenu,
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(MenuStrings.Cut, cutCommand),
                    new CommandMenuItemViewModel(MenuStrings.Copy, copyCommand),
                    new CommandMenuItemViewModel(MenuStrings.Paste, pasteCommand),
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(MenuStrings.Delete, deleteCommand),
                    new MenuSeparatorViewModel(),
                    CreatePspDataFlowMenu()
                };
            return menu;
        }

        /// <summary>
        /// Script menu, including lock, export, restore, document and property entries, plus a
        /// team-development submenu with its own conflict section.
        /// </summary>
        private IMenuItemViewModel[] CreateScriptContextMenu()
        {
            var createNewMenu = new MenuItemContainerViewModel(DesignerStrings.CreateNew);
            createNewMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.Variable, commandService.GetCommand(CommandKey.NewVariable)));

            var teamDevelMenu = new MenuItemContainerViewModel(DesignerStrings.TeamDevelopment) { IsVisible = StudioContext.IsTeamDevelopmentEnabled };

            var replaceScriptCommand = new CommandMenuItemViewModel(DesignerStrings.ReplaceScriptWithLatestVersion, commandService.GetCommand(CommandKey.ReplaceScriptWithLatestVersion))
                {
                    IsVisible = StudioContext.IsTeamDevelopmentEnabled
                };
            // Changes the shared ReplaceScriptWithLatestVersion command itself, so every menu
            // entry bound to it is enabled only for a selected script that is not new.
            contextService.SelectedScriptChanged += (s, e) => commandService.GetCommand(CommandKey.ReplaceScriptWithLatestVersion).IsEnabled = e.NewValue != null && !e.NewValue.IsNew;

            teamDevelMenu.AddSubMenuItem(replaceScriptCommand);
            teamDevelMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.RestoreScriptFromLocalHistory, commandService.GetCommand(CommandKey.RestoreScriptFromLocalHistory))
                {
                    IsVisible = StudioContext.IsTeamDevelopmentEnabled
                });

            var conflictMenu = new MenuItemContainerViewModel(DesignerStrings.ScriptConflictSolution)
                {
                    IsVisible = StudioContext.IsTeamDevelopmentEnabled,
                    IsEnabled = contextService.SelectedScript != null && contextService.SelectedScript.IsConflicting
                };
            contextService.SelectedScriptChanged += (s, e) => conflictMenu.IsEnabled = e.NewValue != null && e.NewValue.IsConflicting;

            // The conflict-state entry reuses PropertyCommand, so it opens the script property
            // dialog.
            conflictMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.ShowScriptConflictState, PropertyCommand) { IsVisible = StudioContext.IsTeamDevelopmentEnabled });
            conflictMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.ReplaceScriptWithLatestVersion, commandService.GetCommand(CommandKey.ReplaceScriptWithLatestVersion))
                {
                    IsVisible = StudioContext.IsTeamDevelopmentEnabled
                });
            conflictMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.MarkAsMerged, commandService.GetCommand(CommandKey.ResetScriptConflictState)) { IsVisible = StudioContext.IsTeamDevelopmentEnabled });

            teamDevelMenu.AddSubMenuItem(new MenuSeparatorViewModel() { IsVisible = StudioContext.IsTeamDevelopmentEnabled });
            teamDevelMenu.AddSubMenuItem(conflictMenu);

            IMenuItemViewModel[] menu = new IMenuItemViewModel[]
                {
                    createNewMenu,
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(DesignerStrings.Open, commandService.GetCommand(CommandKey.OpenScript)),
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(MenuStrings.Cut, cutCommand),
                    new CommandMenuItemViewModel(MenuStrings.Copy, copyCommand),
                    new CommandMenuItemViewModel(MenuStrings.Paste, pasteCommand),
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(MenuStrings.Delete, deleteCommand),
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(DesignerStrings.LockScript, commandService.GetCommand(CommandKey.LockScript)),
                    new CommandMenuItemViewModel(DesignerStrings.UnlockScript, commandService.GetCommand(CommandKey.UnlockScript)),
                    new MenuSeparatorViewModel() { IsVisible = StudioContext.IsTeamDevelopmentEnabled },
                    teamDevelMenu,
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(DesignerStrings.ExportScriptExecutionXML, commandService.GetCommand(CommandKey.ExportScriptExecutionXmlCommand)),
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(DesignerStrings.RestoreScript, commandService.GetCommand(CommandKey.RestoreScript)),
                    new MenuSeparatorViewModel(),
                    CreatePspDataFlowMenu(),
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(DesignerStrings.GenerateScriptDocument, commandService.GetCommand(CommandKey.GenerateScriptDocument)),
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(MenuStrings.Property, PropertyCommand)
                };
            return menu;
        }

        /// <summary>
        /// Variable items offer cut, copy, delete and properties, but no paste or create entries.
        /// </summary>
        private IMenuItemViewModel[] CreateVariableContextMenu()
        {
            IMenuItemViewModel[] menu = new IMenuItemViewModel[]
                {
                    new CommandMenuItemViewModel(MenuStrings.Cut, cutCommand),
                    new CommandMenuItemViewModel(MenuStrings.Copy, copyCommand),
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(MenuStrings.Delete, deleteCommand),
                    new MenuSeparatorViewModel(),
                    new CommandMenuItemViewModel(MenuStrings.Property, PropertyCommand)
                };
            return menu;
        }

        /// <summary>
        /// Called once per menu so each menu gets its own container item. The enable and disable
        /// commands are shared from the command service.
        /// </summary>
        private IMenuItemViewModel CreatePspDataFlowMenu()
        {
            var pspDataFlowMenu = new MenuItemContainerViewModel(DesignerStrings.UpdatePspDataFlow);
            pspDataFlowMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.EnablePspDataFlow, commandService.GetCommand(CommandKey.EnablePspDataFlow)));
            pspDataFlowMenu.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.DisablePspDataFlow, commandService.GetCommand(CommandKey.DisablePspDataFlow)));
            return pspDataFlowMenu;
        }

        /// <summary>
        /// Runs against the context's selected script first, falling back to the selected variable.
        /// Enablement follows the selected item's SupportsPropertyEdit. When the item cannot be
        /// found in this tree, the enabled state is left as it was.
        /// </summary>
        private SimpleCommand CreatePropertyCommand()
        {
            var command = new SimpleCommand
                {
                    ExecuteAction = param =>
                        {    
                            if (contextService.SelectedScript != null)
                            {
                                OpenScriptProperty(this.DesignerContext, contextService.SelectedScript);
                            }
                            else if (contextService.SelectedVariable != null)
                            {
                                OpenVariableProperty(contextService.SelectedVariable);
                            }
                        }
                };

            WorkspaceItemViewModel workspaceItemViewModel = LookupWorkspaceItem(contextService.SelectedWorkspaceItem);
            if (workspaceItemViewModel != null)
            {
                command.IsEnabled = workspaceItemViewModel.SupportsPropertyEdit;
            }
            contextService.SelectedWorkspaceItemChanged += (s, e) =>
                {
                    WorkspaceItemViewModel itemViewModel = LookupWorkspaceItem(e.NewValue);
                    if (itemViewModel != null)
                    {
                        command.IsEnabled = itemViewModel.SupportsPropertyEdit;
                    }
                };

            return command;
        }

        /// <summary>
        /// Enabled for any selection except a project, both at creation and on every selection
        /// change. Running it clears the buffer first, through AbstractCopyCommand, then copies.
        /// </summary>
        private SimpleCommand CreateCopyCommand()
        {
            var command = new AbstractCopyCommand(this)
                {
                    CopyAction = param => WorkspaceItemCopy(),
                    IsEnabled = contextService.SelectedWorkspaceItem != null && !(contextService.SelectedWorkspaceItem is ProjectModel)
                };
            contextService.SelectedWorkspaceItemChanged += (s, e) => command.IsEnabled = e.NewValue != null && !(e.NewValue is ProjectModel);
            return command;
        }

        /// <summary>
        /// Same enablement as copy. It clears the buffer, then copies and marks the item as cut.
        /// </summary>
        private SimpleCommand CreateCutCommand()
        {
            var command = new AbstractCopyCommand(this)
                {
                    CopyAction = param => WorkspaceItemCut(),
                    IsEnabled = contextService.SelectedWorkspaceItem != null && !(contextService.SelectedWorkspaceItem is ProjectModel)
                };
            contextService.SelectedWorkspaceItemChanged += (s, e) => command.IsEnabled = e.NewValue != null && !(e.NewValue is ProjectModel);
            return command;
        }

        private SimpleCommand CreatePasteCommand()
        {
            var command = new SimpleCommand
                {
                    ExecuteAction = param => WorkspaceItemPaste(),
                    IsEnabled = WorkspaceItemCanPaste(LookupWorkspaceItem(contextService.SelectedWorkspaceItem))
                };
            // Recomputes paste availability whenever the selection changes, using the newly
            // selected item as the paste target.
            contextService.SelectedWorkspaceItemChanged += (s, e) => command.IsEnabled = WorkspaceItemCanPaste(LookupWorkspaceItem(e.NewValue));
            contextService.CopiedWorkspaceItemChanged += (s, e) => command.IsEnabled = WorkspaceItemCanPaste(LookupWorkspaceItem(e.NewValue));
            return command;
        }

        /// <summary>
        /// Removes whatever the context reports as selected, checked in this order: script, then
        /// folder, then variable, then project. Each removal waits for a Yes in the confirmation
        /// dialog. The clipboard is cleared beforehand when it holds the item being deleted or
        /// something inside it.
        /// </summary>
        private SimpleCommand CreateDeleteCommand()
        {
            var command = new SimpleCommand
                {
                    ExecuteAction = delegate
                        {
                            if (ClearClipboardRequired(this.CopiedWorkspaceItem, LookupWorkspaceItem(this.contextService.SelectedWorkspaceItem)))
                            {
                                ClearCopyBuffer();
                            }
                            if (contextService.SelectedScript != null)
                            {
                                // The script and its project are captured now, so a delayed
                                // confirmation still removes the item that was selected when the
                                // command ran. After removal, the project's script info is saved
                                // asynchronously.
                                ScriptModel script = contextService.SelectedScript;
                                ProjectModel project = script.Project;
                                ShowDeleteConfDialog(script.Name, () =>
                                    {
                                        project.Scripts.Remove(script);
                                        workspaceService.SaveScriptInfoAsync(project);
                                    });
                            }
                            else if (contextService.SelectedFolder != null)
                            {
                                ProjectModel project = contextService.SelectedFolder.Project;
                                FolderModel folder = contextService.SelectedFolder;
                                ShowDeleteConfDialog(folder.Name, () =>
                                    {
                                        project.Folders.Remove(folder);
                                        workspaceService.SaveScriptInfoAsync(project);
                                    });
                            }
                            else if (contextService.SelectedVariable != null)
                            {
                                VariableModel variable = contextService.SelectedVariable;
                                ShowDeleteConfDialog(variable.Name, () =>
                                    {
                                        variable.Script.Variables.Remove(variable);
                                        // When the script's container models are not loaded, the
                                        // variable is also removed through the script service.
                                        if (!variable.Script.ContainerModelsLoaded)
                                        {
                                            DesignerContext.GetService<IScriptService>().RemoveVariableAsync(variable.Script.ScriptModel, variable, null);
                                        }
                                    });
                            }
                            else if (contextService.SelectedProject != null)
                            {
                                ProjectModel project = contextService.SelectedProject;
                                // Projects the logged-in user may not delete produce an error
                                // dialog and stop before any confirmation is asked.
                                if (!project.CanDelete(StudioContext.LoginUser))
                                {
                                    StudioUiService.ShowErrorDialog(ProjectExplorerStrings.DeleteProjectDialogTitle, ProjectExplorerStrings.DeleteProjectErrorMessage1 + "\n\n" + ProjectExplorerStrings.DeleteProjectErrorMessage2);
                                    return;
                                }
                                ShowDeleteConfDialog(contextService.SelectedProject.Name,
                                                     delegate
                                                         {
                                                             // The project is dropped from the workspace's
                                                             // project list only in the callback that
                                                             // RemoveProject invokes with the removed path.
                                                             this.projectService.RemoveProject(project.HasServerProject, project.RepositoryPath, removedPath => this.contextService.Workspace.Projects.Remove(project));
                                                         });
                            }
                        },
                    IsEnabled = contextService.SelectedWorkspaceItem != null
                };
            contextService.SelectedWorkspaceItemChanged += (s, e) => command.IsEnabled = e.NewValue != null;
            return command;
        }

        /// <summary>
        /// Fetches the script's lock state asynchronously before showing the dialog. UNLOCKED and
        /// NOT_VERSIONED clear IsLocked, LOCKED and LOCKED_BY_OTHERS set it, and any other status
        /// leaves it unchanged. Scheduling options are enabled only for the SCHEDULED_BATCH license
        /// type.
        /// </summary>
        private void OpenScriptProperty(DesignerContext context, ScriptModel scriptModel)
        {
            IScriptService scriptService = context.GetService<IScriptService>();
            scriptService.GetScriptLockInfoAsync(scriptModel, (status, lockInfo) =>
            {
                scriptModel.LockInfo = lockInfo;
                switch (status)
                {
                    case LockStatus.UNLOCKED: 
                    case LockStatus.NOT_VERSIONED:
                        scriptModel.IsLocked = false;
                        break;
                    case LockStatus.LOCKED:
                    case LockStatus.LOCKED_BY_OTHERS:
                        scriptModel.IsLocked = true;
                        break;
                }

                bool enableScheduling = LicenseInfo.Type == LicensePackageType.SCHEDULED_BATCH;
                ProjectExplorerUiService.ShowScriptPropertyDialog(scriptModel, enableScheduling);
            });
        }

        private void OpenVariableProperty(VariableModel variable)
        {
            ProjectExplorerUiService.ShowVariablePropertyDialog(variable);
        }

        /// <summary>
        /// The delete action runs only when the user picks Yes, and a null action is tolerated.
        /// </summary>
        private void ShowDeleteConfDialog(string name, Action deleteAction)
        {
            StudioUiService.ShowConfirmDialog(ProjectExplorerStrings.DeleteConfirmDialogTitle, string.Format(ProjectExplorerStrings.DeleteConfirmMessage, name),
                                              args =>
                                                  {
                                                      if (args.Option != ConfirmDialogOption.Yes)
                                                      {
                                                          return;
                                                      }
                                                      if (deleteAction != null)
                                                      {
                                                          deleteAction();
                                                      }
                                                  });
        }

        /// <summary>
        /// Searches the whole tree for the item whose Model is the given object, comparing by
        /// reference. It returns null when the model has no item, including for a null model
        /// whenever every item has a model.
        /// </summary>
        private WorkspaceItemViewModel LookupWorkspaceItem(NamedObject model)
        {
            return LookupWorkspaceItem(workspaceItems.ToArray(), model);
        }

        /// <summary>
        /// Depth-first search that tests each item before its children. It iterates over ToArray
        /// copies, so collections changing during the walk do not break the enumeration.
        /// </summary>
        private WorkspaceItemViewModel LookupWorkspaceItem(WorkspaceItemViewModel[] items, NamedObject model)
        {
            foreach (WorkspaceItemViewModel item in items)
            {
                if (item.Model == model)
                {
                    return item;
                }
                WorkspaceItemViewModel lookuped = LookupWorkspaceItem(item.Children.ToArray(), model);
                if (lookuped != null)
                {
                    return lookuped;
                }
            }
            return null;
        }

        /// <summary>
        /// The clipboard must be cleared when the copied item is the one being deleted or lies
        /// inside it. For example, a copied script under folder F makes deleting F return true. A
        /// variable has no content of its own, so deleting a variable matters only when it is the
        /// copied item itself, and a null buffer never needs clearing.
        /// </summary>
        private static bool ClearClipboardRequired(WorkspaceItemViewModel copiedWorkspaceItem, WorkspaceItemViewModel removingItem)
        {
            if (copiedWorkspaceItem == null)
            {
                return false;
            }
            if (copiedWorkspaceItem == removingItem)
            {
                return true;
            }
            if (removingItem is VariableItemViewModel)
            {
                return false;
            }
            return HasItem(removingItem, copiedWorkspaceItem, true);
        }

        /// <summary>
        /// Climbs from any item kind to its owning project: folders and scripts through their
        /// Project, variables through their script. Any other kind throws ArgumentException.
        /// </summary>
        public static ProjectModel GetProjectModel(WorkspaceItemViewModel item)
        {
            if (item is ProjectItemViewModel)
            {
                return ((ProjectItemViewModel)item).ProjectModel;
            }
            if (item is FolderItemViewModel)
            {
                return ((FolderItemViewModel)item).FolderModel.Project;
            }
            if (item is ScriptItemViewModel)
            {
                return ((ScriptItemViewModel)item).ScriptModel.Project;
            }
            if (item is VariableItemViewModel)
            {
                return ((VariableItemViewModel)item).VariableModel.Script.ScriptModel.Project;
            }
            throw new ArgumentException(string.Format("Unknown WorkspaceItemContext Type: {0}", item.GetType()));
        }

        /// <summary>
        /// True when parent and target are the same item or share a Model, or when any direct child
        /// has target's Model. With recursive set, the same test is repeated down every child.
        /// Because matching is by model, two distinct view models for one model count as the same
        /// item.
        /// </summary>
        public static bool HasItem(WorkspaceItemViewModel parent, WorkspaceItemViewModel target, bool recursive)
        {
            if (parent == target || parent.Model == target.Model)
            {
                return true;
            }
            if (parent.Children.Any(item => item.Model == target.Model))
            {
                return true;
            }
            if (recursive)
            {
                foreach (WorkspaceItemViewModel child in parent.Children)
                {
                    if (HasItem(child, target, true))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Command whose execution always empties the clipboard before running CopyAction.
        /// CopyAction is read when the command runs, so it can be assigned in an object initializer
        /// after construction.
        /// </summary>
        private class AbstractCopyCommand : SimpleCommand
        {
            public AbstractCopyCommand(ExplorerTreeViewModel viewModel)
            {
                ExecuteAction = param =>
                    {
                        viewModel.ClearCopyBuffer();
                        if (CopyAction != null)
                        {
                            CopyAction(param);
                        }
                    };
            }

            public Action<object> CopyAction { get; set; }
        }
    }
}
