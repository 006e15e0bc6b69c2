/*
 * Plugs FileInputFillinEditor into the constraint editor framework; standalone fields and table
 * cells get the same editor, while table columns render as plain text columns.
 */
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints {
	public class FileInputFillinEditorFactory : FieldConstraintEditorFactory {

		public override FieldConstraintEditor CreateEditor( ConfigElementField field, EditorContext context ) {
			return new FileInputFillinEditor( field.Property, context );
		}

		public override TColumn CreateColumn<TColumn>( FieldConstraint column, EditorContext context ) {
			return TableColumnProviderFactory.CreateTextColumn<TColumn>( column );
		}

		public override FieldConstraintEditor CreateCellEditor( ConfigElementField field, EditorContext context ) {
			return new FileInputFillinEditor( field.Property, context );
		}

		public FileInputFillinEditorFactory() {
		}
	}
}
