/*
 * Edits a text property in a multi-line text box whose row count comes from the constraint's
 * "rows" entry, with the label placed above the box. CreateControl binds the box to a
 * FillinViewModel and attaches variable input help unless the property is named "comment";
 * SetConstraint then applies the row count.
 */
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Variable;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class MultipleLineFillinEditor : FillinEditor
    {
        private IVariableInputAssistant variableInputAssistant;

        public MultipleLineFillinEditor(Property property, EditorContext context)
            : base(property, context)
        {
        }

        protected override Control CreateControl()
        {
            this.ViewModel = new FillinViewModel(SimpleProperty);
            MultipleLineFillin multipleLineFillin = new MultipleLineFillin()
            {
                DataContext = this.ViewModel
            };
            multipleLineFillin.TextBox.TextChanged += TextBoxInputHelper.NewHandler();

            // Comment fields get no variable insertion help, even when the context offers it.
            if (this.EditorContext.HasVariableInputAssistant()
                && this.Property.Name != "comment")
            {
                variableInputAssistant = this.EditorContext.CreateVariableInputAssistant();
                variableInputAssistant.VariableSelected += VariableInputAssistantUtil.TextBoxHandler;
                variableInputAssistant.AttachTo(multipleLineFillin.TextBox);
            }

            return multipleLineFillin;
        }

        protected override LabelPosition DefaultLabelPosition
        {
            get { return LabelPosition.Top; }
        }

        public override void SetConstraint(FieldConstraint constraint)
        {
            base.SetConstraint(constraint);
            MultipleLineFillin control = (MultipleLineFillin)this.Control;
            // The "rows" entry must hold a boxed int; any other type makes this cast throw.
            control.Rows = (int)constraint["rows"];
        }

        /// <summary>
        /// Makes the box read-only rather than disabling it, so its text can still be selected;
        /// nothing happens when Control is not a MultipleLineFillin.
        /// </summary>
        protected override void SetEditable(bool editable)
        {
            MultipleLineFillin control = this.Control as MultipleLineFillin;
            if (control != null)
            {
                control.TextBox.IsReadOnly = !editable;
            }
        }
    }
}
