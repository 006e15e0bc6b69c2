/*
 * Builds the editor for a file-selection field: a button or link that opens a file chooser and
 * passes the chosen path back to the field as an action. The button type is fixed when the editor
 * is created. The base directory, extensions and filter description are read from the field's
 * constraint on every click. When the dialog closes with OK, the path is wrapped in a StringParam
 * and given to field.OnActionPerformed; any other result does nothing. The factory offers no table
 * column and no cell editor for this kind of field.
 */
using System;
using System.Windows.Controls;

using Sollador.DataSpider.Framework;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls.FileChooser;


namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints {
    public class FileSelectionFactory : FieldConstraintEditorFactory {

        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context) {
            ActionButton ab = null;
            
            // buttonType picks the control, and any other value, including null, throws
            // InvalidOperationException, so the constraint must carry "button" or "link".
            switch ((string)field.FieldConstraint["buttonType"]) {
                case "button" :
                    ab = new ActionButton(field.Property, context);
                    break;
                case "link" :
                    ab = new LinkActionButton(field.Property, context);
                    break;
                default:
                    throw new InvalidOperationException();
            }

            ab.ActionPerformed += delegate(object s, EventArgs e) {
                string basedir = (string)field.FieldConstraint["baseDir"];
                string[] extensions = (string[])field.FieldConstraint["extensions"];
                string description = (string)field.FieldConstraint["description"];


                // An absolute baseDir is replaced by the parent path that FilePath reports for it,
                // while a relative one goes to the dialog unchanged.
                string path = FilePath.IsAbsolute(basedir) ? new FilePath(basedir).ParentAbsolutePath : basedir;

                FileChooserDialog fcd = new FileChooserDialog(path);
                fcd.AddFilter(new FileFilter(extensions, description));

                fcd.Closed += new EventHandler<FileChooserDialogClosedEventArgs>(
                            delegate(object sender, FileChooserDialogClosedEventArgs args) {

                                if (args.Result == FileChooserDialogResult.OK) {
                                    StringParam param = new StringParam(args.Path);

                                    // The response callback is empty, so whatever the field
                                    // answers to this action is ignored here.
                                    field.OnActionPerformed(param,
                                            delegate(ActionResponse response) {
                                            });
                                }
                            });

                fcd.ShowOpenDialog();            
            };

            return ab;
        }

        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context) {
            return default(TColumn);
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field,
                EditorContext context) {

            return null;
        }
    }
}
