/*
 * Edits a date-valued simple property through a DateField whose view model decides which input to
 * show. When the constraint enables the year, a date picker is shown. Otherwise an up-down control
 * is shown, using the month-and-day format when "monthEnabled" is set and the day-only format when
 * it is not. The picker's SelectedDateChanged handler pushes the binding to its source at once, so
 * the property updates on each selection.
 */
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using System.Windows.Browser;
using System.Windows.Controls.Primitives;
using Sollador.DataSpider.WebStudio.Resources;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class DateEditor : FieldConstraintEditor
    {
        public DateEditor(Property property, EditorContext context) : base(property, context)
        {
        }

        protected override Control CreateControl()
        {
            // ViewModel is assigned here, and SetConstraint uses it, so the control must be
            // created before any constraint is applied.
            ViewModel = new DateFieldViewModel(SimpleProperty);
            var field = new DateField { DataContext = ViewModel };
            field.DatePicker.SelectedDateChanged += OnSelectedDateChanged;
            return field;
        }

        public override void SetConstraint(FieldConstraint constraint)
        {
            base.SetConstraint(constraint);

            // The casts assume that "yearEnabled" and "monthEnabled" hold booleans; "monthEnabled"
            // is read only when the year is disabled.
            if ((bool)constraint["yearEnabled"])
            {
                ViewModel.IsPickerVisible = true;
                ViewModel.IsUpDownVisible = false;
            }
            else
            {
                ViewModel.IsPickerVisible = false;
                ViewModel.IsUpDownVisible = true;
                ViewModel.UpDownFormat = (bool)constraint["monthEnabled"]
                    ? DateUpDownFormat.MonthAndDay : DateUpDownFormat.DayOnly;
            }
            ViewModel.ErrorMessage = constraint.HasError ? constraint.ErrorMessage : null;
        }

        private void OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Explicitly updates the SelectedDate binding's source, so the picked date reaches the
            // view model as soon as the selection changes.
            DateField.DatePicker.GetBindingExpression(DatePicker.SelectedDateProperty).UpdateSource();
        }

        #region === 속성 ===

        private SimpleProperty SimpleProperty
        {
            get { return (SimpleProperty)Property; }
        }

        private DateField DateField
        {
            get { return (DateField)Control; }
        }

        private DateFieldViewModel ViewModel { get; set; }

        #endregion
    }
}
