/*
 * Supplies a TimeEditor for standalone fields and for table cells, and a plain text column when a
 * time field appears in a table.
 */
using System.Windows.Controls;

using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
	public class TimeEditorFactory : FieldConstraintEditorFactory
	{
		public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
		{
            return new TimeEditor(field.Property, context);
		}

		public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
		{
			// The column shows the time as text; the cell's editor is the TimeEditor returned by
			// CreateCellEditor.
			return TableColumnProviderFactory.CreateTextColumn<TColumn>(column);
		}

		public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
		{
            return new TimeEditor(field.Property, context);
		}
	}
}
