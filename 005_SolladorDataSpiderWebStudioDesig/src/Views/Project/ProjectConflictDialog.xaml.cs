/*
 * Shows a local and a remote version of a project side by side for a conflict. The view model
 * builds two separate explorer tree view models and sets each as the DataContext of the dialog's
 * matching tree control. It then loads one project into each tree, turns off dragging on items at
 * every depth, and colors red the scripts whose names match the given conflicted scripts. Version
 * details are read from ConflictInfo, partly through a cast to VersionInfo. OKCommand only closes
 * the dialog.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Media;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Workspace;
using Sollador.DataSpider.WebStudio.Designer.Views.ProjectExplorer;
using Sollador.DataSpider.WebStudio.Designer.Views.Project;
using Sollador.DataSpider.WebStudio.Models.Project;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    public partial class ProjectConflictDialog : XamDialogWindow
    {
        public ProjectConflictDialog()
        {
            InitializeComponent();
        }
    }

    public class ProjectConflictDialogViewModel : DesignerBaseViewModel
    {
        private readonly DataSpider.Framework.Util.SimpleCommand okCommand;
        private readonly ExplorerTreeViewModel localProjectTreeModel;
        private readonly ExplorerTreeViewModel remoteProjectTreeModel;
        /// <summary>
        /// A single static brush, shared by every instance, that marks conflicted script names.
        /// </summary>
        private static readonly Brush ID_CONFILCTED_SCRIPT_TEXT_COLOR = new SolidColorBrush(Colors.Red);
        private readonly ConflictInfo conflictInfo;
        public ProjectConflictDialogViewModel(DesignerContext context , ProjectConflictDialog dialog, ProjectModel localProject, ProjectModel remoteProject , ScriptModel[] idConflictedScripts,ConflictInfo conflictInfo) : base(context)
        {
            this.localProjectTreeModel = new ExplorerTreeViewModel(context);
            this.remoteProjectTreeModel = new ExplorerTreeViewModel(context);
            // Each tree control binds to its own tree view model instead of to this view model.
            dialog.LocalProjectTree.DataContext = this.localProjectTreeModel;
            dialog.RemoteProjectTree.DataContext = this.remoteProjectTreeModel;

            this.okCommand = new DataSpider.Framework.Util.SimpleCommand
            {
                ExecuteAction = (param) =>
                {
                    dialog.Close();
                }
            };

            this.conflictInfo = conflictInfo;
            this.localProjectTreeModel.AddProject(localProject);
            // Must run after AddProject, because it only touches items that already exist in the
            // tree.
            SetDraggable(this.localProjectTreeModel, false);
            // The same conflicted-script array is applied to both trees, and matching is done by
            // script name alone.
            SetConflictScripts(this.localProjectTreeModel, idConflictedScripts);

            this.remoteProjectTreeModel.AddProject(remoteProject);
            SetDraggable(this.remoteProjectTreeModel, false);
            SetConflictScripts(this.remoteProjectTreeModel, idConflictedScripts);
        }

        public System.Windows.Input.ICommand OKCommand { get { return this.okCommand; } }
        public IEnumerable LocalProjectTreeItems { get { return this.localProjectTreeModel.WorkspaceItems; } }
        public IEnumerable RemoteProjectTreeItems { get { return this.remoteProjectTreeModel.WorkspaceItems; } }
        /// <summary>
        /// Modified and Modifier are read through a cast of conflictInfo to VersionInfo, while
        /// Comment and LocalModified are read from it directly.
        /// </summary>
        public DateTime Modified { get { return ((VersionInfo)conflictInfo).Modified; } }
        public string Modifier { get { return ((VersionInfo)conflictInfo).Modifier; } }

        public String Comment { get { return conflictInfo.Comment; } }

        public DateTime LocalModified { get { return conflictInfo.LocalModified; } }

        private void SetDraggable(ExplorerTreeViewModel treeViewModel , bool draggable)
        {
            SetDraggable(treeViewModel.WorkspaceItems, draggable);
        }

        /// <summary>
        /// Recurses into Children, so every nested item is updated, not just the top level. Each
        /// element is cast to WorkspaceItemViewModel by the foreach.
        /// </summary>
        private static void SetDraggable(IEnumerable items , bool draggable)
        { 
            foreach (WorkspaceItemViewModel item in items)
            {
                item.IsDraggable = draggable;
                SetDraggable(item.Children, draggable);
            }
        }
        /// <summary>
        /// Conflicted scripts that have no matching item in the tree are skipped silently.
        /// </summary>
        private void SetConflictScripts(ExplorerTreeViewModel treeViewModel , ScriptModel[] conflictScripts )
        {
            foreach (ScriptModel item in conflictScripts)
            {
                var scriptItemVM = SearchScriptItemContext(treeViewModel.WorkspaceItems, item);
                if (scriptItemVM != null)
                {
                    scriptItemVM.TextColor = ID_CONFILCTED_SCRIPT_TEXT_COLOR;
                }
            }
        }

        /// <summary>
        /// A depth-first search that checks each item before its children and returns the first
        /// script item whose name matches. If two scripts share a name in different folders, only
        /// the one reached first gets colored. Returns null when nothing matches.
        /// </summary>
        private ScriptItemViewModel SearchScriptItemContext(IEnumerable items , ScriptModel scriptModel)
        {
            foreach (WorkspaceItemViewModel item in items)
            {
                if (item is ScriptItemViewModel)
                {
                    if (((ScriptItemViewModel)item).ScriptModel.Name == scriptModel.Name)
                    {
                        return (ScriptItemViewModel)item;
                    }
                }
                var ret = SearchScriptItemContext(item.Children, scriptModel);
                if (ret != null) return ret;
            }
            return null;
        }
    }
}
