/*
 * Builds the configuration dialog for a simple loop component and writes the edited values back to
 * the model when the dialog finishes. CreateDialog binds a loop-count form on the first tab,
 * inserts a log-settings tab at index 1 and binds the last tab to a comment view model. The
 * Finished handler captures the three view models and passes them to ConfigureModel.
 * DefaultConfigViewModel wraps the loop count in a fillin constraint, which is checked as a
 * natural number once at construction and again on every change.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptComponent
{
    public class SimpleLoopConfigDialogFactory : ICustomConfigDialogFactory
    {
        public CustomConfigDialog CreateDialog(DesignerContext context, ScriptContent script, ComponentModel model, bool newItem)
        {
            // The cast throws for any model that is not a SimpleLoopComponentModel.
            var loopModel = (SimpleLoopComponentModel)model;
            var dialog = new CustomConfigDialog(model, 
                                                newItem ? ScriptStrings.SimpleLoopHeaderNew : ScriptStrings.SimpleLoopHeader,
                                                ScriptStrings.SimpleLoopTitle,
                                                ScriptStrings.SimpleLoopDescription);

            // The first tab is expected to hold a PropertyConfigForm; both casts throw otherwise.
            var tab = (TabItem)dialog.Panel.GroupsTab.Items[0];
            var form = (PropertyConfigForm)tab.Content;
            var viewModel = new DefaultConfigViewModel(loopModel);
            form.DataContext = viewModel;

            // ログ制御
            var logTab = LoopLogConfigUtil.CreateLogConfigTabItem(loopModel);
            // The log tab's form already carries its LoopLogConfigViewModel as DataContext, and it
            // is kept here so the Finished handler can read it.
            var logConfigViewModel = (LoopLogConfigViewModel)((PropertyConfigForm)logTab.Content).DataContext;
            // Inserting at 1 places the log tab right after the main tab, so the tab that was last
            // stays last.
            dialog.Panel.GroupsTab.Items.Insert(1, logTab);

            // コメント
            var commentTab = (TabItem)dialog.Panel.GroupsTab.Items[dialog.Panel.GroupsTab.Items.Count - 1];
            // The comment tab is taken from the last index after the insert, so adding the log tab
            // does not change which tab is found.
            var commentForm = (PropertyConfigForm)commentTab.Content;
            var commentViewModel = new CommentConfigViewModel(loopModel);
            commentForm.DataContext = commentViewModel;

            // Values reach the model only when Finished is raised; until then edits stay in the
            // view models.
            dialog.Finished += (sender, e) => ConfigureModel(loopModel, viewModel, logConfigViewModel, commentViewModel);

            return dialog;
        }

        private void ConfigureModel(SimpleLoopComponentModel loopModel, DefaultConfigViewModel viewModel, LoopLogConfigViewModel logConfigViewModel, CommentConfigViewModel commentModel)
        {
            // The loop count is copied as raw text even when its constraint reports an error; the
            // error state is recorded separately below.
            loopModel.Fields[SimpleLoopComponentModel.KeyLoopCount].Value = viewModel.LoopCount;
            ((SimpleProperty)loopModel.GetProperty(LoopComponentModel.KeyChangeLogConfig)).Value = logConfigViewModel.ChangeLogConfigProperty.Value;
            ((SimpleProperty)loopModel.GetProperty(LoopComponentModel.KeyOutputLog)).Value = logConfigViewModel.OutputLogProperty.Value;
            ((SimpleProperty)loopModel.GetProperty(LoopComponentModel.KeyLogLevel)).Value = logConfigViewModel.LogLevelProperty.Value;
            loopModel.Comment = commentModel.Comment;

            // Only the first field with an error is reported, so ErrorMessages holds one message
            // at most. With no error the flag is cleared and the messages are set to null.
            var errorField = viewModel.Fields.FirstOrDefault(field => field.FieldConstraint.HasError);
            if (errorField != null)
            {
                loopModel.HasError = true;
                loopModel.ErrorMessages = new[] { errorField.FieldConstraint.ErrorMessage };
            }
            else
            {
                loopModel.HasError = false;
                loopModel.ErrorMessages = null;
            }
        }

        public class DefaultConfigViewModel : INotifyPropertyChanged
        {
            public DefaultConfigViewModel(SimpleLoopComponentModel model)
            {
                this.model = model;

                // Validation writes its errors into this constraint object, which the field
                // created below shares.
                var loopCount = FieldConstraintUtil.CreateFillin("loopCount", "default", SimpleLoopComponentModel.LabelLoopCount);

                // The initial text comes from the Expression of the model's loop-count field.
                var loopCountProperty = new SimpleProperty("loopCount", model.Fields[SimpleLoopComponentModel.KeyLoopCount].Expression);
                loopCountProperty.PropertyValueChanged += (s, a) =>
                {
                    // Each change revalidates the new text, and NotifyConstraintChanged lets the
                    // form show or clear the error.
                    var value = ((SimpleProperty)a.NewValue).Value;
                    PropertyConfigUtil.ValidateNaturalNumberFillinValue(loopCount, value, SimpleLoopComponentModel.LabelLoopCount);
                    // The lambda reads loopCountField when it runs, and the field is assigned just
                    // below. A change raised before that assignment would therefore find it null.
                    loopCountField.NotifyConstraintChanged();
                };
                loopCountField = new ConfigElementField(loopCount, loopCountProperty);

                // Validating once here makes a stored invalid count show as an error as soon as
                // the dialog opens, without waiting for an edit.
                PropertyConfigUtil.ValidateNaturalNumberFillinValue(loopCount, loopCountProperty.Value, SimpleLoopComponentModel.LabelLoopCount);
                loopCountField.NotifyConstraintChanged();
            }

            private readonly SimpleLoopComponentModel model;

            private readonly ConfigElementField loopCountField;

            public ConfigElementField[] Fields
            {
                get
                {
                    // A new one-element array is built on each read; ConfigureModel scans it for
                    // errors.
                    return new[]
                           {
                               loopCountField
                           };
                }
            }

            public string LoopCount
            {
                // This is the bound property's current text, which ConfigureModel copies into the
                // model.
                get { return ((SimpleProperty)loopCountField.Property).Value; }
            }

            public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };
        }
    }
}
