/*
 * Supplies an editor whose control is an empty ContentControl with no label, so the field takes a
 * place in the form without showing any input. The factory builds this editor only for fields; it
 * offers no column editor and no cell editor.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
	public class ValidateConstraint : FieldConstraintEditor
	{
		public ValidateConstraint(Property property, EditorContext context)
			: base(property, context)
		{

		}

		protected override Control CreateControl()
		{
			return new ContentControl();
		}

		protected override LabelPosition DefaultLabelPosition
		{
			get { return LabelPosition.None; }
		}
	}

	public class ValidateEditorFactory : FieldConstraintEditorFactory
	{
		public override FieldConstraintEditor CreateEditor( ConfigElementField field, EditorContext context )
		{
			return new ValidateConstraint(field.Property, context);
		}

		public override TColumn CreateColumn<TColumn>( FieldConstraint column, EditorContext context )
		{
			return default( TColumn );
		}

		public override FieldConstraintEditor CreateCellEditor( ConfigElementField field, EditorContext context )
		{
			return null;
		}
	}
}
