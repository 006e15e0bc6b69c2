/*
 * Supplies a FillinMultiFieldEditor for a field in both form and table-cell use, and builds its
 * table column from the item list the constraint carries.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class FillinMultiEditorFactory : FieldConstraintEditorFactory
    {
        public FillinMultiEditorFactory()
        {
        }

        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            return new FillinMultiFieldEditor(field.Property, context);
        }
        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            // The constraint must hold an Item array, or null, under "items"; any other type makes
            // the cast throw, and the column receives the items as given.
            Item[] items = (Item[])column["items"];
            return TableColumnProviderFactory.CreateFillinMultiColumn<TColumn>(column, items);
        }
        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return new FillinMultiFieldEditor(field.Property, context);
        }
    }
}
