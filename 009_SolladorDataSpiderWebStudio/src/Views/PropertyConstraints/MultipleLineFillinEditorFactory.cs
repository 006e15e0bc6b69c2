/*
 * Creates multi-line text editors for form fields and for table cells, adjusting the new editor's
 * control right after building it.
 */
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using System.Windows.Controls;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class MultipleLineFillinEditorFactory : FillinEditorFactory
    {
        public MultipleLineFillinEditorFactory()
        {
        }

        /// <summary>
        /// Form editors can be resized and take their row count from the constraint, while the text
        /// box is held to one line's height and centred vertically.
        /// </summary>
        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            MultipleLineFillinEditor editor = new MultipleLineFillinEditor(field.Property, context);
            MultipleLineFillin control = (MultipleLineFillin)editor.Control;
            control.IsResizable = true;
            control.Rows = (int)field.FieldConstraint["rows"];
            control.TextBox.VerticalAlignment = VerticalAlignment.Center;
            control.TextBox.Height = control.LineHeight;
            return editor;
        }

        /// <summary>
        /// Cell editors cannot be resized and are given no row count or height here.
        /// </summary>
        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            MultipleLineFillinEditor editor = new MultipleLineFillinEditor(field.Property, context);
            MultipleLineFillin control = (MultipleLineFillin)editor.Control;
            control.IsResizable = false;
            return editor;
        }

    }
}
