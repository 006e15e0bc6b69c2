/*
 * Presents one variable of a script in the project explorer tree on top of VariableModel. The
 * constructor subscribes to the model's ModifiedChanged event and to four fields looked up by the
 * keys "name", "valueType", "inputParam" and "outputParam". Each handler switches to the main
 * thread before raising the matching property change, and OnDispose removes the same five handlers
 * and disposes the model. A variable can be renamed and reordered only among variables of the same
 * project, and nothing can be dropped onto it.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;

using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ProjectExplorer
{
    public class VariableItemViewModel : WorkspaceItemViewModel
    {
        #region Fields
        private bool isEditing = false;
        #endregion

        #region Constructors

        /// <summary>
        /// The same four string keys are used in OnDispose to detach, so a key change has to be
        /// made in both places.
        /// </summary>
        public VariableItemViewModel(DesignerContext context, VariableModel model, IMenuItemViewModel[] contextMenuItems)
            : base(context, model, contextMenuItems)
        {
            VariableModel.ModifiedChanged += OnModelModifiedChanged;
            VariableModel.Fields["name"].FieldValueChanged += OnNameChanged;
            VariableModel.Fields["valueType"].FieldValueChanged += OnValueTypeChanged;
            VariableModel.Fields["inputParam"].FieldValueChanged += OnInputParamChanged;
            VariableModel.Fields["outputParam"].FieldValueChanged += OnOutputParamChanged;
        }

        public override void OnDispose()
        {
            VariableModel.ModifiedChanged -= OnModelModifiedChanged;
            VariableModel.Fields["name"].FieldValueChanged -= OnNameChanged;
            VariableModel.Fields["valueType"].FieldValueChanged -= OnValueTypeChanged;
            VariableModel.Fields["inputParam"].FieldValueChanged -= OnInputParamChanged;
            VariableModel.Fields["outputParam"].FieldValueChanged -= OnOutputParamChanged;
            VariableModel.Dispose();
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Properties

        public VariableModel VariableModel
        {
            get { return (VariableModel)Model; }
        }

        /// <summary>
        /// Unlike a script's name, a variable's name carries no folder path, so it is shown and
        /// edited as is.
        /// </summary>
        public override string DisplayName
        {
            get { return VariableModel.Name; }
            set { VariableModel.Name = value; }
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
              NotifyPropertyChanged("DisplayName");
              NotifyPropertyChanged("IsEditing");
            }
        }
        public override string ImageUri
        {
          // The icon is picked from the value type by IoTypeHelper, which is why a valueType
          // change raises ImageUri.
          get { return IoTypeHelper.ToImageUri(VariableModel.ValueType); }
        }

        public override bool IsModified
        {
            // Changes are hidden while the owning script is still loading.
            get { return VariableModel.IsModified && !VariableModel.Script.IsLoading; }
        }

        public override bool InputParam
        {
            get { return VariableModel.InputParam; }
        }

        public override bool OutputParam
        {
            get { return VariableModel.OutputParam; }
        }

        public override bool SupportsPropertyEdit
        {
            get { return true; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only a changed name is checked: a backslash is rejected, then the name must differ from
        /// every variable of the same script, so renaming "count" to "total" fails if "total"
        /// exists; this variable matches only its old name, which is already excluded.
        /// </summary>
        public override ValidationResult NameValidation(string name)
        {
            var oldName = Model.Name;
            if (name != oldName)
            {
                if (name.Contains("\\"))
                {
                    return new ValidationResult(Resources.Designer.ProjectExplorer.ProjectExplorerStrings.VariableNameInvalidErrorMessage);
                }
                foreach (var otherVariable in VariableModel.Script.Variables)
                {
                    var otherName = otherVariable.Name;
                    if (otherName == name)
                    {
                        return new ValidationResult(Resources.Designer.ProjectExplorer.ProjectExplorerStrings.NameDuplicateErrorMessage);
                    }
                }
            }
            return ValidationResult.Success;
        }

        /// <summary>
        /// Only other variables from the same project may be placed before this one, and every
        /// other item type is refused; with the script item refusing variables as neighbours,
        /// variables keep an ordering of their own.
        /// </summary>
        public override bool CanMoveBefore(WorkspaceItemViewModel source)
        {
            if (this == source)
            {
                return false;
            }
            if (source is VariableItemViewModel)
            {
                var m = (VariableItemViewModel)source;
                if (m.VariableModel.Script.ScriptModel.Project != VariableModel.Script.ScriptModel.Project)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Nothing can be copied into a variable, and CanMoveInto likewise refuses every source.
        /// </summary>
        public override bool CanCopyInto(WorkspaceItemViewModel source)
        {
            return false;
        }

        public override bool CanMoveInto(WorkspaceItemViewModel source)
        {
            return false;
        }

        /// <summary>
        /// Mirrors CanMoveBefore for placement after this item.
        /// </summary>
        public override bool CanMoveAfter(WorkspaceItemViewModel source)
        {
            if (this == source)
            {
                return false;
            }
            if (source is VariableItemViewModel)
            {
                var m = (VariableItemViewModel)source;
                if (m.VariableModel.Script.ScriptModel.Project != VariableModel.Script.ScriptModel.Project)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        void OnOutputParamChanged(IField s, FieldValueChangedEventArgs e)
        {
            ThreadUtil.InvokeInMainThread(() => NotifyPropertyChanged("OutputParam"));
        }

        void OnInputParamChanged(IField s, FieldValueChangedEventArgs e)
        {
            ThreadUtil.InvokeInMainThread(() => NotifyPropertyChanged("InputParam"));
        }

        void OnValueTypeChanged(IField s, FieldValueChangedEventArgs e)
        {
            ThreadUtil.InvokeInMainThread(() => NotifyPropertyChanged("ImageUri"));
        }

        void OnNameChanged(IField s, FieldValueChangedEventArgs e)
        {
            ThreadUtil.InvokeInMainThread(
                () =>
                    {
                        NotifyPropertyChanged("Name");
                        NotifyPropertyChanged("DisplayName");
                    });
        }

        /// <summary>
        /// Re-reads IsModified, which also depends on the owning script's loading state.
        /// </summary>
        void OnModelModifiedChanged(object s, ModifiedChangedEventArgs e)
        {
            ThreadUtil.InvokeInMainThread(() => NotifyPropertyChanged("IsModified"));
        }

        #endregion
    }
}
