/*
 * Edits a text property that can be typed freely or picked from a list of items, shown in a
 * FillinMulti with an editable combo box. CreateControl creates the view and its
 * FillinMultiViewModel. SetConstraint then feeds them the error message, the item list, the
 * filtering mode for the constraint's style and the item that matches the current value. When the
 * context provides a variable input assistant, it is attached to the combo box. The chosen
 * expression is inserted into a text box found inside the control the event reports.
 */
using System;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls.Variable;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class FillinMultiFieldEditor : FieldConstraintEditor
    {

        public FillinMultiFieldEditor(Property property, EditorContext context)
            : base(property, context)
        {
        }

        public SimpleProperty SimpleProperty
        {
            get { return (SimpleProperty)Property; }
        }

        public FillinMultiViewModel ViewModel
        {
            get;
            set;
        }

        protected override Control CreateControl()
        {
            this.ViewModel = new FillinMultiViewModel(SimpleProperty);

            var control = new FillinMulti()
            {
                DataContext = this.ViewModel
            };

            if (this.EditorContext.HasVariableInputAssistant())
            {
                this.variableInputAssistant = this.EditorContext.CreateVariableInputAssistant();
                this.variableInputAssistant.VariableSelected += (s, e) =>
                {
                    // VariableInputAssistantUtil.Insert works on a TextBox, so the TextBox found
                    // under e.Control receives the expression.
                    var textBox = ControlUtil.FindChild<TextBox>(e.Control);
                    VariableInputAssistantUtil.Insert(textBox, e.Expression);
                };
                this.variableInputAssistant.AttachTo(control.EditableComboBox);
            }
            return control;
        }

        public override void SetConstraint(FieldConstraint constraint)
        {
            base.SetConstraint(constraint);

            // This relies on CreateControl having set ViewModel and Control before the first
            // constraint arrives.
            this.ViewModel.ErrorMessage = constraint.HasError ? constraint.ErrorMessage : null;

            Item[] items = (Item[])constraint["items"];
            this.ViewModel.Items = items;

            var control = (FillinMulti)this.Control;

            string style = (string)constraint["style"];
            // Every style except COMBOBOX_AUTOCOMP keeps all items visible whatever is typed.
            // COMBOBOX_AUTOCOMP narrows the list by prefix. An unknown or null style throws
            // NotSupportedException.
            switch (style)
            {
                case "COMBOBOX":
                case "RADIOBUTTON":
                case "VIRTICAL_RADIOBUTTON":
                case "LIST":
                    control.EditableComboBox.ItemFilter = (search, item) => true;
                    break;
                case "COMBOBOX_AUTOCOMP":
                    control.EditableComboBox.ItemFilter = Filter;
                    break;
                default:
                    throw new NotSupportedException(string.Format("Unsupported style: [{0}]", style));
            }

            // Selects the first item whose value equals the property value; with no match the
            // selection is left as it was.
            foreach (Item item in items)
            {
                if (object.Equals(this.SimpleProperty.Value, item.Value))
                {
                    control.EditableComboBox.SelectedItem = item;
                    break;
                }
            }
        }

        /// <summary>
        /// Keeps every item when nothing is typed. Otherwise it keeps items whose DisplayString
        /// starts with the search text, compared case-sensitively under the current culture, so
        /// "ab" keeps "abc" but not "Abc".
        /// </summary>
        private static bool Filter(string searchString, object itemObj)
        {
            if (string.IsNullOrEmpty(searchString))
            {
                return true;
            }

            var item = (Item)itemObj;
            return item.DisplayString.StartsWith(searchString);
        }

        private IVariableInputAssistant variableInputAssistant;
    }

}
