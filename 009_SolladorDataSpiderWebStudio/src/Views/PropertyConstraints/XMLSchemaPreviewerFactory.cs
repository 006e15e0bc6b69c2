/*
 * Shows a button or a link that opens the constraint's schema text in a modal text editor of the
 * XML schema previewer type. The constraint's buttonType chooses which control is used. The schema
 * text is read at click time, so the dialog shows whatever data the constraint holds at that
 * moment. No column or cell editor is offered.
 */
using System;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Explorer.Editor;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools;
using Sollador.DataSpider.WebStudio.Models;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
	public class XMLSchemaPreviewerFactory : FieldConstraintEditorFactory
	{
		public override FieldConstraintEditor CreateEditor( ConfigElementField field, EditorContext context)
		{
			ActionButton editor = null;

			switch ((string)field.FieldConstraint["buttonType"])
			{
				case "button":
					editor = new ActionButton(field.Property, context);
					break;
				case "link":
					editor = new LinkActionButton(field.Property, context);
					break;
				default:
					// Any buttonType other than "button" or "link", including a missing one,
					// throws here.
					throw new InvalidOperationException();
			}

			editor.ActionPerformed += (s, e) =>
			{
				string schemaText = (string)field.FieldConstraint["data"];

				TextEditor textEditor = new TextEditor( (TextEditorManager)null, schemaText );
				textEditor.Type = TextEditorType.XmlSchemaPreviewer;
				DialogUtil.ShowModalDialog(Studio.MainContentPanel, textEditor);
			};

			return editor;
		}

		public override TColumn CreateColumn<TColumn>( FieldConstraint column, EditorContext context)
		{
			return default( TColumn );
		}

		public override FieldConstraintEditor CreateCellEditor( ConfigElementField field, EditorContext context)
		{
			return null;
		}
	}
}
