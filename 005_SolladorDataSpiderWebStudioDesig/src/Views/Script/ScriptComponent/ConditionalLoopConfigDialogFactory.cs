/*
 * Builds the settings dialog for a conditional loop. It has three kinds of tab: a condition panel
 * on the first tab, a log-settings tab inserted second, and a comment tab last. The dialog is
 * returned at once, and the remaining setup runs in the callback given to the panel's Init. That
 * callback first loads the model's existing condition into the panel's view model when a key is
 * present. Only then does it place the panel in the form and subscribe to Finished. On finish, the
 * panel's Finish writes the condition, the three log settings and the comment back to the loop
 * model.
 */
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.Conditional;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using System;

using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptComponent
{
    public class ConditionalLoopConfigDialogFactory : ICustomConfigDialogFactory
    {
        public CustomConfigDialog CreateDialog( DesignerContext context, ScriptContent script, ComponentModel model, bool newItem )
        {
            var loopModel = ( ConditionalLoopComponentModel )model;

            var dialog = new CustomConfigDialog( model, newItem ? ScriptStrings.ConditionalLoopHeaderNew : ScriptStrings.ConditionalLoopHeader, ScriptStrings.ConditionalLoopTitle, ScriptStrings.ConditionalLoopDescription )
            {
                Height = 525
            };
            var conditionalTabItem = ( TabItem )dialog.Panel.GroupsTab.Items[ 0 ];
            // Unlike the plain condition dialog, this panel is created with true.
            var conditionalPanel = new ConditionalConfigPanel( model.Script, true );

            var logTabItem = LoopLogConfigUtil.CreateLogConfigTabItem( loopModel );
            var loopLogConfigView = ( PropertyConfigForm )( (ContentControl)logTabItem ).Content;
            // The log view model is taken from the DataContext that CreateLogConfigTabItem set on
            // the form, and its values are read back when the dialog finishes.
            var logViewModel = ( LoopLogConfigViewModel )loopLogConfigView.DataContext;

            // ログ出力タブをデフォルトタブの後ろに挿入
            dialog.Panel.GroupsTab.Items.Insert( 1, logTabItem );

            // commentタブDataContext
            var commentTabItem = ( TabItem )dialog.Panel.GroupsTab.Items[ dialog.Panel.GroupsTab.Items.Count - 1 ];
            // The tab is inserted at index 1, so the last item is still the comment tab when it is
            // read after the insertion.
            var commentForm = ( PropertyConfigForm )( (ContentControl)commentTabItem ).Content;
            var commentViewModel = new CommentConfigViewModel( model );
            commentForm.DataContext = commentViewModel;

            conditionalPanel.Init( () =>
            {
                var conditionalViewModel = ( ConditionalConfigViewModel )conditionalPanel.DataContext;
                ConfigureViewModel( loopModel, conditionalViewModel, () =>
                {
                    var conditionalForm = ( PropertyConfigForm )conditionalTabItem.Content;
                    conditionalForm.Content = conditionalPanel;
                } );
                // Subscribing inside Init's callback means a finish raised before Init completes
                // writes nothing back.
                dialog.Finished += ( s, a ) => conditionalPanel.Finish( () => ConfigureModel( loopModel, conditionalViewModel, logViewModel, commentViewModel ) );
            } );
            return dialog;
        }

        private void ConfigureViewModel( ConditionalLoopComponentModel model, ConditionalConfigViewModel conditionConfigModel, Action callback )
        {
            // The key is read through ConditionModel.KeyModel on the loop model. An empty or null
            // key means there is no saved condition to load.
            var key = ( string )model.Fields[ ConditionModel.KeyModel ].Value;
            if ( !string.IsNullOrEmpty( key ) )
            {
                // The form receives the panel only after UpdateViewModel calls back, so the
                // existing condition is already loaded when the panel appears.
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
                // A new loop has no condition to load, so the panel is placed in the form at once.
                callback();
            }
        }

        /// <summary>
        /// Copies everything back in order: the condition built from the panel; then the
        /// ChangeLogConfig, OutputLog and LogLevel values from the log tab into the model's
        /// SimpleProperty entries; then the comment. Each property cast throws if the model returns
        /// a property of another type.
        /// </summary>
        private void ConfigureModel( ConditionalLoopComponentModel model, ConditionalConfigViewModel conditionConfigModel, LoopLogConfigViewModel logConfigViewModel, CommentConfigViewModel commentViewModel )
        {
            // 実行条件をKeyも含め格納
            model.ApplyCondition( conditionConfigModel.CreateCondition(), null );

            // コンポーネント属性
            ( (SimpleProperty)model.GetProperty( LoopComponentModel.KeyChangeLogConfig ) ).Value = logConfigViewModel.ChangeLogConfigProperty.Value;
            ( (SimpleProperty)model.GetProperty( LoopComponentModel.KeyOutputLog ) ).Value = logConfigViewModel.OutputLogProperty.Value;
            ( (SimpleProperty)model.GetProperty( LoopComponentModel.KeyLogLevel ) ).Value = logConfigViewModel.LogLevelProperty.Value;

            // コメント
            model.Comment = commentViewModel.Comment;
        }
    }
}
