/*
 * Supplies the information editor for forms only: CreateEditor wraps the field's property in an
 * InformationConstraintEditor, while CreateColumn returns default(TColumn) and CreateCellEditor
 * returns null, so tables get no column or cell editor for this constraint.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class InformationConstraintEditorFactory : FieldConstraintEditorFactory
    {
        #region FieldConstraintEditorFactory 멤버

        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            return new InformationConstraintEditor(field.Property, context);
        }

        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            // For a reference column type, default(TColumn) is null.
            return default(TColumn);
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return null;
        }

        #endregion
    }
}
