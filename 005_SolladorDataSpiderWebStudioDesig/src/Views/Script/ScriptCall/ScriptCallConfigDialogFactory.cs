/*
 * Builds the script-call configuration dialog. It reuses the base dialog's first tab for the basic
 * panel and inserts an I/O tab at index 1. One ScriptCallConfigViewModel is shared by the dialog
 * and both panels, and the last tab's form gets a comment view model. Finished writes the view
 * model into the component model and copies the comment; PostFinished creates the data flow.
 */
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptCall
{
    public class ScriptCallConfigDialogFactory : ICustomConfigDialogFactory
    {
        #region ICustomConfigDialogFactory Members

        public CustomConfigDialog CreateDialog
            (DesignerContext context, ScriptContent script, ComponentModel model, bool newItem)
        {
            // The cast throws InvalidCastException if the factory is given any other component
            // model.
            ScriptCallComponentModel scriptCallModel = (ScriptCallComponentModel)model;
            // One editor context serves both panels; assigning it to each panel installs that
            // panel's variable assistants.
            var page = new ScriptEditorContext(script, null);
            var dialog = new CustomConfigDialog(model, newItem ? ScriptStrings.ScriptCallHeaderNew : ScriptStrings.ScriptCallHeader,
                ScriptStrings.ScriptCallTitle, ScriptStrings.ScriptCallDescription);

            // The base dialog must already hold at least one tab, and this code replaces the first
            // tab's content.
            var form = (TabItem)dialog.Panel.GroupsTab.Items[0];
            var basicConfigPanel = new ScriptCallBasicConfigPanel();
            basicConfigPanel.EditorContext = page;
            form.Content = basicConfigPanel;

            var newForm = new TabItem() { Header = ScriptStrings.ScriptCallIOGroup };
            var ioConfigPanel = new ScriptCallIoConfigPanel();
            ioConfigPanel.EditorContext = page;
            newForm.Content = ioConfigPanel;
            // Inserting at index 1 keeps the first tab in place and pushes later tabs right, so
            // the comment tab stays last for the lookup below.
            dialog.Panel.GroupsTab.Items.Insert(1, newForm);

            var viewModel = new ScriptCallConfigViewModel(context, scriptCallModel);
            // Only new components get default values; existing ones keep what the view model
            // loaded from the model.
            if (newItem)
            {
                viewModel.SetDefaultValues();
            }
            dialog.DataContext = viewModel;
            basicConfigPanel.DataContext = viewModel;
            ioConfigPanel.DataContext = viewModel;

            var commentConfigForm = (PropertyConfigForm)((TabItem)dialog.Panel.GroupsTab.Items[dialog.Panel.GroupsTab.Items.Count - 1]).Content;
            var commentViewModel = new CommentConfigViewModel(model);
            commentConfigForm.DataContext = commentViewModel;

            // The component model is changed only here, so cancelling the dialog leaves it
            // untouched.
            dialog.Finished += (sender, args) =>
                {
                    viewModel.ConfigureModel();
                    scriptCallModel.Comment = commentViewModel.Comment;
                };
            // Creating the data flow is a separate handler from the model write on Finished.
            dialog.PostFinished += (sender, args) => 
            {
                viewModel.CreateDataFlow();
            };

            return dialog;
        }

        #endregion
    }
}
