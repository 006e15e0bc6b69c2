/*
 * Supplies DateTimeEditor instances for both standalone editing and table-cell editing, creating a
 * new editor bound to field.Property on each call. Table columns are built by
 * TableColumnProviderFactory.CreateTextColumn from the constraint alone, and the EditorContext is
 * not used for them.
 */
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using FieldConstraintEditor = Sollador.DataSpider.WebStudio.Views.PropertyConstraints.FieldConstraintEditor;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class DateTimeEditorFactory : FieldConstraintEditorFactory
    {
        public DateTimeEditorFactory() { }

        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            return new DateTimeEditor(field.Property, context);
        }

        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            return TableColumnProviderFactory.CreateTextColumn<TColumn>(column);
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return new DateTimeEditor(field.Property, context);
        }
    }
}
