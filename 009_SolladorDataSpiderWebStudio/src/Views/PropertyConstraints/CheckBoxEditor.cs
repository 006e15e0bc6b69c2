/*
 * Edits a boolean simple property through a check box, storing the value as the string "true" or
 * "false". The check and uncheck handlers write to the property only when the stored value
 * differs. They also set a flag, so the next SetConstraint call that carries an error shows an
 * error dialog once and then clears the flag. Because the label position defaults to None, the
 * constraint's "label" is shown as the check box content.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class CheckBoxEditor : FieldConstraintEditor
    {
        private bool isPropertyValueChanged;

        public CheckBoxEditor(Property property, EditorContext context)
            : base(property, context)
        {
        }

        public bool IsPropertyValueChanged
        {
            get { return isPropertyValueChanged; }
            set { isPropertyValueChanged = value; }
        }

        public SimpleProperty SimpleProperty
        {
            get { return (SimpleProperty)Property; }
        }

        protected override Control CreateControl()
        {
            // bool.Parse throws unless the stored value is "true" or "false", compared
            // case-insensitively.
            var checkBox = new CheckBox { IsChecked = bool.Parse(SimpleProperty.Value) };
            checkBox.Checked += (sender, args) =>
            {
                if (!bool.Parse(SimpleProperty.Value))
                {
                    SimpleProperty.Value = "true";
                    // Marks a user edit, so a constraint error arriving afterwards is shown in a
                    // dialog.
                    IsPropertyValueChanged = true;
                }
            };
            checkBox.Unchecked += (sender, args) =>
            {
                if (bool.Parse(SimpleProperty.Value))
                {
                    SimpleProperty.Value = "false";
                    IsPropertyValueChanged = true;
                }
            };
            return checkBox;
        }

        public CheckBox CheckBox
        {
            get { return Control as CheckBox; }
        }

        protected override LabelPosition DefaultLabelPosition
        {
            get { return LabelPosition.None; }
        }

        public override void SetConstraint(FieldConstraint constraint)
        {
            base.SetConstraint(constraint);

            // Errors that arrive without a preceding check-box edit update the base editor only,
            // and no dialog is shown.
            if (IsPropertyValueChanged && constraint.HasError)
            {
                var errorDialog = new ErrorDialog(PropertyConstraintsStrings.PropertyErrorDialogTitle, constraint.ErrorMessage);
                errorDialog.ShowError();
                // Cleared so the same error is not shown again on later constraint updates until
                // the user changes the value again.
                IsPropertyValueChanged = false;
            }
            if (LabelPosition == LabelPosition.None)
            {
                CheckBox.Content = constraint["label"];
            }
        }
    }
}
