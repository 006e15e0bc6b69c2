/*
 * Supplies check box editors for both standalone fields and table cells, and builds table columns
 * for a constraint through TableColumnProviderFactory.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class CheckBoxEditorFactory : FieldConstraintEditorFactory
    {
        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            return new CheckBoxEditor(field.Property, context);
        }

        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            // Building the column needs only the constraint; the context argument is not used.
            return TableColumnProviderFactory.CreateCheckBoxColumn<TColumn>(column);
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return new CheckBoxEditor(field.Property, context);
        }
    }
}
