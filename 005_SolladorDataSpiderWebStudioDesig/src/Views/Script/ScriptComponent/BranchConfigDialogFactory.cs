/*
 * Builds the creation dialog for a Branch component and, when it finishes, writes the edited
 * condition and comment back to the model. CreateDialog lays out the tabs, then waits for the
 * conditional panel to initialise before filling its view model from the branch's default
 * condition through ConfigureViewModel. Only after that does it hook the dialog's Finished event.
 * On finish, the panel's Finish step runs first, and ConfigureModel then applies the condition and
 * the comment.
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
    /// <summary>
    /// Branch 컴포넌트의 설정 대화창을 만든다
    /// </summary>
    public class BranchConfigDialogFactory : ICustomConfigDialogFactory
    {
        /// <summary>
        /// 대화창을 만든다
        /// </summary>
        /// <param name="context">Designer 컨텍스트</param>
        /// <param name="script">스크립트</param>
        /// <param name="model">컴포넌트 모델</param>
        /// <param name="newItem">새 항목 여부</param>
        /// <returns>대화창</returns>
        public CustomConfigDialog CreateDialog(DesignerContext context, ScriptContent script, ComponentModel model, bool newItem)
        {
            // Only new Branch components are supported: any call with newItem false throws instead
            // of opening a dialog.
            if (newItem == false)
            {
                throw new InvalidOperationException("BranchConfigDialog only supports create operation. Edit operation not supported.");
            }

            // The cast throws InvalidCastException when the model is not a BranchComponentModel.
            BranchComponentModel branchModel = (BranchComponentModel)model;

            CustomConfigDialog dialog = new CustomConfigDialog(
                model, 
                ScriptStrings.BranchHeaderNew, 
                ScriptStrings.BranchTitle, 
                ScriptStrings.BranchDescription) { Height = 525 };
            // The first tab hosts the condition editor and the last tab hosts the comment form;
            // both are found by position in GroupsTab.
            TabItem tabItem = (TabItem)dialog.Panel.GroupsTab.Items[0];
            ConditionalConfigPanel conditionalPanel = new ConditionalConfigPanel(model.Script, false);
            TabItem branchcommentTab = (TabItem)dialog.Panel.GroupsTab.Items[dialog.Panel.GroupsTab.Items.Count - 1];
            PropertyConfigForm comment = (PropertyConfigForm)branchcommentTab.Content;
            CommentConfigViewModel commentViewModel = new CommentConfigViewModel(model);
            comment.DataContext = commentViewModel;
            // The panel's DataContext is read only inside this callback, once Init has finished.
            // The Finished handler is also attached here, so no model update is registered until
            // this callback has run.
            conditionalPanel.Init(() =>
            {
                ConditionalConfigViewModel conditionalViewModel = (ConditionalConfigViewModel)conditionalPanel.DataContext;
                this.ConfigureViewModel(branchModel, conditionalViewModel, () =>
                {
                    // The panel is placed into the first tab only after the view model has been
                    // filled from the existing condition.
                    PropertyConfigForm propertyConfig = (PropertyConfigForm)tabItem.Content;
                    propertyConfig.Content = conditionalPanel;
                });

                dialog.Finished += (s, a) =>
                {
                    // The panel's Finish step completes before ConfigureModel runs, so the
                    // condition is built from the panel's final state.
                    conditionalPanel.Finish(() =>
                    {
                        this.ConfigureModel(script, branchModel, conditionalViewModel, commentViewModel);
                    });
                };
            });

            return dialog;
        }

        /// <summary>
        /// ViewModel에서 뷰에 데이타를 집어넣도록 초기화한다.
        /// </summary>
        /// <param name="model">모델.</param>
        /// <param name="conditionConfigModel">조건 설정 뷰 모델.</param>
        /// <param name="callback">콜백.</param>
        private void ConfigureViewModel(BranchComponentModel model, ConditionalConfigViewModel conditionConfigModel, Action callback)
        {
            // The callback runs on every path (no condition, empty XML, or after UpdateViewModel
            // completes), so the caller's panel placement always happens; a null callback is
            // skipped.
            ConditionModel condition = model.DefaultConditionModel;
            if (condition == null)
            {
                if (callback != null)
                {
                    callback();
                }

                return;
            }

            // The condition is stored as an XML string under KeyModel, and the view model is
            // filled by parsing it.
            string xml = (string)condition.Fields[ConditionModel.KeyModel].Value;
            if (!string.IsNullOrEmpty(xml))
            {
                conditionConfigModel.UpdateViewModel(xml, () =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
            else
            {
                if (callback != null)
                {
                    callback();
                }
            }
        }

        /// <summary>
        /// 모델을 설정한다.
        /// </summary>
        /// <param name="script">스크립트.</param>
        /// <param name="model">모델.</param>
        /// <param name="conditionConfigModel">조건 설정 모델.</param>
        /// <param name="commentViewModel">코멘트 뷰 모델</param>
        private void ConfigureModel(ScriptContent script, BranchComponentModel model, ConditionalConfigViewModel conditionConfigModel, CommentConfigViewModel commentViewModel)
        {
            // When no default condition exists yet, one is created before it is read back on the
            // next line.
            if (model.DefaultConditionModel == null)
            {
                model.CreateCondition(script, null);
            }

            ConditionModel condition = model.DefaultConditionModel;
            // The condition built from the edited view model replaces the rules held by the
            // default condition.
            condition.ApplyCondition(conditionConfigModel.CreateCondition(), null);
            // The comment goes onto the branch component, not onto the condition model.
            model.Comment = commentViewModel.Comment;
        }
    }
}
