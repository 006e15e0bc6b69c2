/*
 * Supplies a FillinEditor for a field in both form and table-cell use, and a plain text column
 * when the field appears as a table column built from its constraint.
 */
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using System.Windows.Controls;


namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class FillinEditorFactory : FieldConstraintEditorFactory
    {
        public FillinEditorFactory()
        {
        }

        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            return new FillinEditor(field.Property, context);
        }

        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            // The column is built from the constraint alone; the editor context is not passed on.
            return TableColumnProviderFactory.CreateTextColumn<TColumn>(column);
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return new FillinEditor(field.Property, context);
        }
    }
}
