/*
 * Builds a button or link editor for a field, chosen by the constraint's "buttonType"; clicking it
 * opens a modal table browser over the main content panel. The browser's view model receives the
 * constraint's "currentTableName". The dialog is shown only from the completion callback of
 * GetTableNames, so the table list is requested before the window appears. This factory produces
 * no column or cell editors.
 */
using System;

using Infragistics.Controls.Interactions;

using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{

    public class TablePreviewerFactory : FieldConstraintEditorFactory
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
                // The table name is read when the user clicks rather than when the editor is
                // built, so the dialog uses the constraint's value at that moment.
                string currentTableName = (string)field.FieldConstraint["currentTableName"];

                var xamDialogWindow = new TableBrowserWindow();
                var viewModel = new TableBrowserWindowViewModel(Studio.StudioContext, field, PropertyConstraintsStrings.TablePreviewerHeader, currentTableName, false, false);

                xamDialogWindow.DataContext = viewModel;

                viewModel.GetTableNames(currentTableName, () =>
                {
                    Views.Controls.DialogUtil.ShowModalDialog(Studio.MainContentPanel, xamDialogWindow);
                });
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
