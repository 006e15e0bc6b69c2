/*
 * Builds a button or link editor for a field; clicking it opens a modal text editor in previewer
 * mode over the main content panel. The file path and character set come from the field's
 * constraint and are read at click time. This factory produces no column or cell editors.
 */
using System;

using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Explorer.Editor;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{

    public class TextPreviewerFactory : FieldConstraintEditorFactory
    {
        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            ActionButton button = null;

            // Only "button" and "link" are accepted; any other value throws
            // InvalidOperationException before a click handler is attached.
            switch ((string)field.FieldConstraint["buttonType"])
            {
                case "button":
                    button = new ActionButton(field.Property, context);
                    break;

                case "link":
                    button = new LinkActionButton(field.Property, context);
                    break;

                default:
                    throw new InvalidOperationException();
            }

            button.ActionPerformed += (s, e) =>
            {
                string filePath = (string)field.FieldConstraint["filePath"];
                string currentCharset = (string)field.FieldConstraint["currentCharset"];

                // Type is set in the object initializer, so the editor is already in previewer
                // mode when it is shown.
                var editor = new TextEditor(null, filePath, currentCharset) { Type = TextEditorType.TextPreviewer };

                DialogUtil.ShowModalDialog(Studio.MainContentPanel, editor);
            };

            return button;
        }

        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            return default(TColumn);
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return null;
        }
	}
}
