/*
 * Supplies DateEditor instances for both standalone editing and table-cell editing, creating a new
 * editor bound to field.Property on each call, and delegates table column creation to
 * TableColumnProviderFactory.CreateTextColumn.
 */
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using FieldConstraintEditor = Sollador.DataSpider.WebStudio.Views.PropertyConstraints.FieldConstraintEditor;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class DateEditorFactory : FieldConstraintEditorFactory
    {
        public DateEditorFactory() { }

        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            return new DateEditor(field.Property, context);
        }

        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            // EditorContext is not used here; the column is built from the constraint alone.
            return TableColumnProviderFactory.CreateTextColumn<TColumn>(column);
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return new DateEditor(field.Property, context);
        }
    }
}
