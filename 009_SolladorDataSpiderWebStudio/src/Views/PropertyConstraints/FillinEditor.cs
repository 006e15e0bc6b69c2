/*
 * Edits a single-line text property. CreateControl builds a Fillin view bound to a FillinViewModel
 * over the property. SetConstraint later pushes the constraint's error message and editable flag
 * into that view model and view. When the editor context offers a variable input assistant, it is
 * attached to the text box for every property except one named "name".
 */
using System;
using System.Windows.Controls;

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.FileChooser;
using Sollador.DataSpider.WebStudio.Views.Controls.Variable;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Infragistics.Controls.Editors;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints {
    public class FillinEditor : FieldConstraintEditor {

        public FillinEditor(Property property, EditorContext context)
            : base(property, context) {
        }

        public SimpleProperty SimpleProperty {
            get { return (SimpleProperty)Property; }
        }

        protected FillinViewModel ViewModel {
            get;
            set;
        }

        protected override Control CreateControl() {
            // ViewModel.
            this.ViewModel = new FillinViewModel(SimpleProperty);

            // View
            Fillin fillin = new Fillin() {
                DataContext = this.ViewModel
            };


            fillin.TextBox.TextChanged += TextBoxInputHelper.NewHandler();

            // Properties named "name" never get the assistant; for all others, selected variables
            // are inserted through VariableInputAssistantUtil.TextBoxHandler.
            if (this.EditorContext.HasVariableInputAssistant() && this.Property.Name != "name") {
                this.variableInputAssistant = this.EditorContext.CreateVariableInputAssistant();
                this.variableInputAssistant.VariableSelected += new EventHandler<VariableSelectedEventArgs>(VariableInputAssistantUtil.TextBoxHandler);
                this.variableInputAssistant.AttachTo(fillin.TextBox);
            }

            // This block repeats the one above and only runs if no assistant was created there.
            if (this.variableInputAssistant == null && this.EditorContext.HasVariableInputAssistant() && this.Property.Name != "name") {
                this.variableInputAssistant = this.EditorContext.CreateVariableInputAssistant();
                this.variableInputAssistant.VariableSelected += new EventHandler<VariableSelectedEventArgs>(VariableInputAssistantUtil.TextBoxHandler);
                this.variableInputAssistant.AttachTo(fillin.TextBox);
            }
            return fillin;
        }


        /// <summary>
        /// The constraint must carry a boolean "editable" entry, because it is unboxed to bool
        /// without a check.
        /// </summary>
        public override void SetConstraint(FieldConstraint constraint) {
            base.SetConstraint(constraint);

            // ViewModel is assigned only in CreateControl, so this relies on the control having
            // been created first; a null ErrorMessage clears the error the view shows.
            if (constraint.HasError) {
                this.ViewModel.ErrorMessage = constraint.ErrorMessage;
            } else {
                this.ViewModel.ErrorMessage = null;
            }

            // Allows input or not
            SetEditable((bool)constraint["editable"]);
        }

        /// <summary>
        /// This is virtual so a subclass can change how read-only is applied; when Control is not a
        /// Fillin, the call has no effect.
        /// </summary>
        protected virtual void SetEditable(bool editable) {
            Fillin fillin = Control as Fillin;

            if (fillin != null) {
                fillin.TextBox.IsReadOnly = !editable;
            }
        }

        /// <summary>
        /// This is set only in CreateControl, and it stays null when the context has no assistant
        /// or the property is named "name".
        /// </summary>
        private IVariableInputAssistant variableInputAssistant;
    }

}
