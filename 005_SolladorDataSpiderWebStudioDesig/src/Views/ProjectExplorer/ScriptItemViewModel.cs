/*
 * Presents one script in the project explorer tree on top of ScriptModel. The constructor
 * subscribes to the script's field changes and status events and to its project's status. Each
 * handler moves onto the main thread with ThreadUtil.InvokeInMainThread before raising a property
 * change, so bindings update on that thread. The properties derive display name, icon and modified
 * state from the model. NameValidation checks a rename against sibling names in the parent folder,
 * and the CanMove/CanCopy methods decide which dragged items may be dropped before, after or into
 * this node.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;

using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ProjectExplorer
{
    public class ScriptItemViewModel : WorkspaceItemViewModel
    {
        #region Fields
        /// <summary>
        /// Tracks the tree's inline edit mode; while it is true, DisplayName leaves out the
        /// uncommitted marker.
        /// </summary>
        private bool isEditing = false;
        #endregion

        #region Constructors

        public ScriptItemViewModel(DesignerContext context, ScriptModel model, IMenuItemViewModel[] contextMenuItems)
            : base(context, model, contextMenuItems)
        {
            // Name, conflict and uncommitted-state changes arrive through per-field events looked
            // up by the model's key constants.
            ScriptModel.Fields[ScriptModel.KeyName].FieldValueChanged += OnNameChanged;
            ScriptModel.ModifiedChanged += (s, e) => ThreadUtil.InvokeInMainThread(() => NotifyPropertyChanged("IsModified"));
            ScriptModel.Fields[ScriptModel.KeyIsConflicting].FieldValueChanged += OnIsConflictingChanged;
            ScriptModel.Fields[ScriptModel.KeyIsNotCommitted].FieldValueChanged += OnIsNotCommittedChanged;
            ScriptModel.HasErrorChanged += (s, e) => ThreadUtil.InvokeInMainThread(() => NotifyPropertyChanged("HasError"));
            ScriptModel.LoadingStatusChanged += (s, e) => ThreadUtil.InvokeInMainThread(
                () =>
                    {
                        NotifyPropertyChanged("IsLoading");
                        NotifyPropertyChanged("IsModified");

                        // Parallel Streaming Process 인지 아닌지를 계산해야 아이콘이 바뀐다.
                        NotifyPropertyChanged("ImageUri");
                    });
            ScriptModel.EditingStatusChanged += (s, e) => ThreadUtil.InvokeInMainThread(() => NotifyPropertyChanged("ImageUri"));
            ScriptModel.LockStatusChanged += (s, e) => ThreadUtil.InvokeInMainThread(() => NotifyPropertyChanged("IsLocked"));
            // The project's status feeds IsModified, which stays false unless the project is
            // Loaded.
            ScriptModel.Project.StatusChanged += OnProjectOnStatusChanged;
        }

        /// <summary>
        /// Detaches the handlers that were registered by method name, including the one on the
        /// project, then disposes the wrapped model.
        /// </summary>
        public override void OnDispose()
        {
            ScriptModel.Fields[ScriptModel.KeyName].FieldValueChanged -= OnNameChanged;
            ScriptModel.Fields[ScriptModel.KeyIsConflicting].FieldValueChanged -= OnIsConflictingChanged;
            ScriptModel.Fields[ScriptModel.KeyIsNotCommitted].FieldValueChanged -= OnIsNotCommittedChanged;
            ScriptModel.Project.StatusChanged -= OnProjectOnStatusChanged;
            ScriptModel.Dispose();
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Properties

        public ScriptModel ScriptModel
        {
            // Cast of the base Model; the constructor hands a ScriptModel to the base.
            get { return (ScriptModel)Model; }
        }

        public override string DisplayName
        {
            get
            {
                // The model name is a '/'-separated path; the shown text comes from its segments
                // via ArrayUtil.LastOf.
                string displayName = ArrayUtil.LastOf(Model.Name.Split('/'));
                // The '> ' prefix marks an uncommitted script only when team development is
                // enabled and the item is not being edited, so the edit box never receives the
                // marker; an uncommitted "Load" shows as "> Load".
                if (!isEditing && DesignerContext.StudioContext.IsTeamDevelopmentEnabled && ScriptModel.IsNotCommitted)
                {
                    displayName = "> " + displayName;
                }
                return displayName;
            }
            set
            {
                // The edited text is a bare name, so the parent path is kept: with Name
                // "dir/sub/Load" and value "Save" the model name becomes "dir/sub/Save"; a name
                // without '/' is replaced outright.
                if (Model.Name.Contains("/"))
                {
                    var parentFolder = Name.Substring(0, Name.LastIndexOf("/"));
                    ScriptModel.Name = parentFolder + "/" + value;
                }
                else
                {
                    ScriptModel.Name = value;
                }
            }
        }

        public override bool IsEditing
        {
            get
            {
                return isEditing;
            }
          set
          {
              isEditing = value;
              // DisplayName is raised too because its getter depends on isEditing.
              NotifyPropertyChanged("DisplayName");
              NotifyPropertyChanged("IsEditing");
            }
        }

        public override string ImageUri
        {
            get
            {
                // Parallel streaming is tested first, so such a script in edit mode gets its own
                // edit icon rather than the plain edit icon; a null ScriptContent falls through to
                // the ordinary icons.
                if (ScriptModel != null
                    && ScriptModel.ScriptContent != null
                    && ScriptModel.ScriptContent.IsParallelStreaming)
                {
                    if (!ScriptModel.IsEditing)
                    {
                        return "/WebStudio.Designer;component/Images/Script_psp_small.png";
                    }
                    return "/WebStudio.Designer;component/Images/Script_psp_edit_small.png";
                }

                if (ScriptModel != null && ScriptModel.IsEditing)
                {
                    return "/WebStudio.Designer;component/Images/Script_edit_small.png";
                }
                return "/WebStudio.Designer;component/Images/Script_small.png";
            }
        }

        public override bool IsModified
        {
            // Reports a change only once the project is Loaded and the script has finished
            // loading, which is why project status and loading events also raise IsModified.
            get { return ScriptModel.IsModified && ScriptModel.Project.Status == ProjectStatus.Loaded && !ScriptModel.IsLoading; }
        }

        public override bool IsConflicting
        {
            get { return ScriptModel.IsConflicting; }
        }

        public override bool IsLocked
        {
            get { return ScriptModel.IsLocked; }
        }

        public override bool IsLoading
        {
            get { return ScriptModel.IsLoading; }
        }

        public override bool HasError
        {
            get { return ScriptModel.HasError; }
        }

        public override bool SupportsPropertyEdit
        {
            get { return true; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Compares the proposed leaf name with the current leaf; an unchanged name passes with no
        /// checks, which also keeps the item from clashing with its own entry among its siblings.
        /// </summary>
        public override ValidationResult NameValidation(string name)
        {
            var oldName = ArrayUtil.LastOf(Model.Name.Split('/'));
            var oldPath = Model.Name;
            if (name != oldName)
            {
                // A '/' would change the path depth once the setter joins it to the parent folder,
                // and '$' is refused as well, matching the folder page's rules.
                if (name.Contains("/") || name.Contains("$"))
                {
                    return new ValidationResult(Resources.Designer.ProjectExplorer.ProjectExplorerStrings.ScriptNameInvalidErrorMessage);
                }
                var project = ScriptModel.Project;
                // Siblings are the names listed under the script's parent folder, and a rename
                // fails on an exact match with any of them.
                var parentFolder = ProjectModelUtil.GetParentFolder(project, oldPath);
                var siblingNames = ProjectModelUtil.GetChildNames(project, parentFolder);
                if (siblingNames.Any(otherName => otherName == name))
                {
                    return new ValidationResult(Resources.Designer.ProjectExplorer.ProjectExplorerStrings.NameDuplicateErrorMessage);
                }
            }
            return ValidationResult.Success;
        }

        /// <summary>
        /// An item cannot go before itself, project and variable items are refused, and scripts or
        /// folders are accepted only from the same project; any other item type is accepted.
        /// </summary>
        public override bool CanMoveBefore(WorkspaceItemViewModel source)
        {
            if (this == source)
            {
                return false;
            }
            if (source is ProjectItemViewModel)
            {
                return false;
            }
            if (source is VariableItemViewModel)
            {
                return false;
            }
            if (source is ScriptItemViewModel)
            {
                var m = (ScriptItemViewModel)source;
                if (m.ScriptModel.Project != ScriptModel.Project)
                {
                    return false;
                }
            }
            if (source is FolderItemViewModel)
            {
                var m = (FolderItemViewModel)source;
                if (m.FolderModel.Project != ScriptModel.Project)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only variables can be copied onto a script, and only when the dragged item has a model;
        /// unlike CanMoveInto, the variable may belong to another project.
        /// </summary>
        public override bool CanCopyInto(WorkspaceItemViewModel source)
        {
            if (!(source is VariableItemViewModel))
            {
                return false;
            }
            if ((null == source.Model))
            {
                return false;
            }
            return true;
        }

        public override bool CanMoveInto(WorkspaceItemViewModel source)
        {
            if (!(source is VariableItemViewModel))
            {
                return false;
            }
            if ((null == source.Model))
            {
                return false;
            }
            // A move also requires the variable's owning script to be in this script's project.
            var m = (VariableItemViewModel)source;
            if (m.VariableModel.Script.ScriptModel.Project != ScriptModel.Project)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same rules as CanMoveBefore, checked in the same order.
        /// </summary>
        public override bool CanMoveAfter(WorkspaceItemViewModel source)
        {
            if (this == source)
            {
                return false;
            }
            if (source is ProjectItemViewModel)
            {
                return false;
            }
            if (source is VariableItemViewModel)
            {
                return false;
            }
            if (source is ScriptItemViewModel)
            {
                var m = (ScriptItemViewModel)source;
                if (m.ScriptModel.Project != ScriptModel.Project)
                {
                    return false;
                }
            }
            if (source is FolderItemViewModel)
            {
                var m = (FolderItemViewModel)source;
                if (m.FolderModel.Project != ScriptModel.Project)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// IsModified depends on the project's status, so it is re-read here.
        /// </summary>
        private void OnProjectOnStatusChanged(object s, ProjectStatusChangeEventArgs e)
        {
            ThreadUtil.InvokeInMainThread(() => NotifyPropertyChanged("IsModified"));
        }

        /// <summary>
        /// The uncommitted flag drives the '&gt; ' prefix, so DisplayName is re-read.
        /// </summary>
        private void OnIsNotCommittedChanged(IField s, FieldValueChangedEventArgs e)
        {
            ThreadUtil.InvokeInMainThread(() => NotifyPropertyChanged("DisplayName"));
        }

        private void OnIsConflictingChanged(IField s, FieldValueChangedEventArgs e)
        {
            ThreadUtil.InvokeInMainThread(() => NotifyPropertyChanged("IsConflicting"));
        }

        /// <summary>
        /// Name and DisplayName both derive from the model's name field.
        /// </summary>
        private void OnNameChanged(IField s, FieldValueChangedEventArgs e)
        {
            ThreadUtil.InvokeInMainThread(
                () =>
                    {
                        NotifyPropertyChanged("Name");
                        NotifyPropertyChanged("DisplayName");
                    });
        }

        #endregion
    }
}
