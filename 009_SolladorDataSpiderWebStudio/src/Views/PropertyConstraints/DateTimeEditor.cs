/*
 * Edits a date-and-time property through a DateTimeField control whose DataContext is a
 * DateTimeFieldViewModel. SetConstraint passes the constraint's date format pattern and its error
 * state to that view model.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class DateTimeEditor : FieldConstraintEditor
    {
        public DateTimeEditor(Property property, EditorContext context) : base(property, context)
        {
        }

        protected override Control CreateControl()
        {
            // SetConstraint relies on the ViewModel stored here, so it has to run after
            // CreateControl.
            ViewModel = new DateTimeFieldViewModel(SimpleProperty);
            return new DateTimeField { DataContext = ViewModel };
        }

        private SimpleProperty SimpleProperty
        {
            get { return (SimpleProperty)Property; }
        }

        private DateTimeField DateTimeField
        {
            get { return (DateTimeField)Control; }
        }

        private DateTimeFieldViewModel ViewModel { get; set; }

        public override void SetConstraint(Models.PropertyConstraints.FieldConstraint constraint)
        {
            base.SetConstraint(constraint);
            // The constraint must have a "dateFormatPattern" entry holding a string or null. The
            // view model keeps only the first non-null pattern it receives.
            ViewModel.DateFormatPattern = (string)constraint["dateFormatPattern"];
            // Clears the error when the constraint has none, so a stale message does not stay
            // visible.
            ViewModel.ErrorMessage = constraint.HasError ? constraint.ErrorMessage : null;
        }
    }
}
