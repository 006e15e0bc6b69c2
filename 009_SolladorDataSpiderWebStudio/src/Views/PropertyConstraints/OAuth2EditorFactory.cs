/*
 * Builds the editor for an OAuth2 field constraint as a link-style button. A click either opens a
 * modal AuthzCodeEditor dialog or hands the action to the field itself. The constraint's
 * showResultDialog flag chooses the callback passed along: either an empty one, or one that shows
 * a message or error dialog on Studio.MainContentPanel from the returned DialogResponse. Columns
 * and cell editors are not offered: CreateColumn returns the type's default and CreateCellEditor
 * returns null.
 */
using System;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.OAuth2;
using Infragistics.Controls.Interactions;
using Infragistics.Controls.Menus;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
	public class OAuth2EditorFactory : FieldConstraintEditorFactory
	{
        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            var control = new LinkActionButton(field.Property, context);
            control.ActionPerformed += delegate
            {
                // Both constraint values are read on every click rather than when the editor is
                // built. The unboxing casts throw if an entry is null or of another type.
                var showResult = (bool)field.FieldConstraint["showResultDialog"];

                var callback = CreateCallback(showResult);

                var relayAction = (int)field.FieldConstraint["relayAction"];
                // Only relayAction 1 opens the dialog, whose view model receives the field, the
                // editor and the callback. Any other value goes through field.OnActionPerformed
                // with the same callback.
                switch (relayAction)
                {
                    case 1: // Authz code
                        var editor = new AuthzCodeEditor();
                        var viewModel = new AuthzCodeEditorViewModel(field, editor, callback);
                        editor.DataContext = viewModel;
                        DialogUtil.ShowModalDialog(Studio.MainContentPanel, editor);
                        break;
                    default:
                        field.OnActionPerformed(callback);
                        break;
                }
            };
            return control;
        }


		public override TColumn CreateColumn<TColumn>(WebStudio.Models.PropertyConstraints.FieldConstraint column, EditorContext context)
		{
			return default(TColumn);
		}

	    public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
	    {
	        return null;
	    }

	    private static Action<ActionResponse> CreateCallback(bool showResult)
	    {
            if (showResult == false)
            {
                return delegate
                    {
                        // Do nothing
                    };
            }

	        // Responses that are not a DialogResponse are ignored, and so are dialog types other
	        // than OK and Error.
	        return delegate(ActionResponse response)
	        {
	            var dialogResponse = response as DialogResponse;
                if (dialogResponse != null)
                {
                    switch (dialogResponse.Type)
                    {
                        case DialogResponse.DialogType.OK:
                            var dialog = new MessageDialog(dialogResponse.Title, dialogResponse.Message);
                            dialog.Show(Studio.MainContentPanel);
                            break;
                        case DialogResponse.DialogType.Error:
                            var t = dialogResponse.Throwable;
                            // An Error response without a Throwable still shows the error dialog,
                            // with an empty stack trace.
                            var stackTrace = (t == null) ? "" : dialogResponse.Throwable.StackTrace;
                            var errorDialog = new ErrorDialog(ErrorDialog.DefaultTitle, dialogResponse.Message, stackTrace);
                            errorDialog.ShowError(Studio.MainContentPanel);
                            break;
                    }
                }
	        };
	    }
	}

}
