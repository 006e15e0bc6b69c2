/*
 * Builds the settings dialog for a condition component, with a condition panel on the first tab
 * and a comment view model on the last. The dialog is returned right away, and the rest of the
 * setup runs in the callback passed to the panel's Init. That callback loads any existing
 * condition into the panel's view model. Only after loading does it put the panel into the form.
 * It also subscribes to Finished, so that when the dialog finishes, the panel's Finish writes the
 * built condition and the comment back to the model.
 */
using System;

using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.Conditional;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptComponent
{
    public class ConditionConfigDialogFactory : ICustomConfigDialogFactory
    {
        public CustomConfigDialog CreateDialog( DesignerContext context, ScriptContent script, ComponentModel model, bool newItem )
        {
            var conditionModel = ( ConditionModel )model;

            var dialog = new CustomConfigDialog( model, newItem ? ScriptStrings.ConditionHeaderNew : ScriptStrings.ConditionHeader, ScriptStrings.ConditionTitle, ScriptStrings.ConditionDescription )
            {
                Height = 525
            };
            // This relies on the dialog's tab layout: the first tab hosts the condition form.
            var conditionalTabItem = ( TabItem )dialog.Panel.GroupsTab.Items[ 0 ];
            var conditionalPanel = new ConditionalConfigPanel( model.Script, false );

            // commentタブDataContext
            var commentTabItem = ( TabItem )dialog.Panel.GroupsTab.Items[ dialog.Panel.GroupsTab.Items.Count - 1 ];
            var commentForm = ( PropertyConfigForm )( (ContentControl)commentTabItem ).Content;
            var commentViewModel = new CommentConfigViewModel( model );
            commentForm.DataContext = commentViewModel;

            // The view model is read from the panel's DataContext inside this callback, so it is
            // only available once Init has called back.
            conditionalPanel.Init( () =>
            {
                var conditionalViewModel = ( ConditionalConfigViewModel )conditionalPanel.DataContext;
                ConfigureViewModel( conditionModel, conditionalViewModel, () =>
                {
                    var conditionalForm = ( PropertyConfigForm )conditionalTabItem.Content;
                    conditionalForm.Content = conditionalPanel;
                } );
                // The handler is attached only when Init's callback runs. If Finished is raised
                // before that, nothing is written back to the model.
                dialog.Finished += ( s, a ) => conditionalPanel.Finish( () => ConfigureModel( conditionModel, conditionalViewModel, commentViewModel ) );
            } );
            return dialog;
        }

        private void ConfigureViewModel( ConditionModel model, ConditionalConfigViewModel conditionConfigModel, Action callback )
        {
            // An empty or null key marks a condition that has not been saved yet, so there is
            // nothing to load. A Value that is not a string makes this cast throw.
            var key = ( string )model.Fields[ ConditionModel.KeyModel ].Value;
            if ( !string.IsNullOrEmpty( key ) )
            {
                // The callback waits for UpdateViewModel to finish, so the panel is shown only
                // after the existing condition has been loaded into it.
                conditionConfigModel.UpdateViewModel( key, () =>
                {
                    if ( callback != null )
                    {
                        callback();
                    }
                } );
                return;
            }

            // 新規はここでフォーム変更
            if ( callback != null )
            {
                callback();
            }
        }

        /// <summary>
        /// Runs inside the panel's Finish. It replaces the model's condition with one built from
        /// the panel and copies the edited comment back.
        /// </summary>
        private void ConfigureModel( ConditionModel model, ConditionalConfigViewModel conditionConfigModel, CommentConfigViewModel commentViewModel )
        {
            // 実行条件
            model.ApplyCondition( conditionConfigModel.CreateCondition(), null );

            // コメント
            model.Comment = commentViewModel.Comment;
        }
    }
}
