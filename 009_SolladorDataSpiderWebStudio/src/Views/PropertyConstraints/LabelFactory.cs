/*
 * Pairs the Label editor with form fields only: CreateEditor wraps the field's property in a
 * Label, while CreateColumn returns default(TColumn) and CreateCellEditor returns null, leaving
 * tables without a column or cell editor for it.
 */
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class LabelFactory : FieldConstraintEditorFactory
    {
        #region FieldConstraintEditorFactory 멤버

        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            return new Label(field.Property, context);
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
