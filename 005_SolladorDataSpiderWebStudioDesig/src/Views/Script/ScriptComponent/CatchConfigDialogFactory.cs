/*
 * Builds the Catch component's settings dialog. The comment is kept on the catch flow relation
 * rather than on the component, so CreateDialog copies it onto the component for editing. When the
 * dialog finishes, ConfigureModel moves it back to the relation.
 */
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptComponent
{
    /// <summary>
    /// Catch 컴포넌트의 설정 대화창을 만든다
    /// </summary>
    public class CatchConfigDialogFactory : ICustomConfigDialogFactory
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
            // The cast throws when the model is not a CatchModel. ToString also throws if the
            // relation's comment field value is null.
            CatchModel catchModel = (CatchModel)model;
            RelationModel rm = catchModel.CatchFlow;
            // CommentConfigViewModel reads from the model, so the relation's comment is copied
            // onto model.Comment first so the form shows it.
            model.Comment = rm.Fields[CatchModel.KeyComment].Value.ToString();

            // The header text depends on whether the component is being created or edited.
            CustomConfigDialog dialog = new CustomConfigDialog(model, 
                newItem ? ScriptStrings.CatchHeaderNew : ScriptStrings.CatchHeader, 
                ScriptStrings.CatchTitle, 
                ScriptStrings.CatchDescription);
            TabItem tabItem = (TabItem)dialog.Panel.GroupsTab.Items[0];
            PropertyConfigForm form = (PropertyConfigForm)tabItem.Content;

            DefaultConfigViewModel viewModel = new DefaultConfigViewModel(catchModel);
            form.DataContext = viewModel;

            TabItem commentTab = (TabItem)dialog.Panel.GroupsTab.Items[dialog.Panel.GroupsTab.Items.Count - 1];
            PropertyConfigForm comment = (PropertyConfigForm)commentTab.Content;
            CommentConfigViewModel commentViewModel = new CommentConfigViewModel(model);
            comment.DataContext = commentViewModel;
            // Writing back happens only when the dialog raises Finished.
            dialog.Finished += (s, a) => { this.ConfigureModel(catchModel, viewModel, commentViewModel); };

            return dialog;
        }
        
        /// <summary>
        /// Catch 모델을 설정한다.
        /// </summary>
        /// <param name="catchModel">모델.</param>
        /// <param name="viewModel">뷰 모델.</param>
        /// <param name="commentViewModel">코멘트 뷰 모델</param>
        private void ConfigureModel(CatchModel catchModel, DefaultConfigViewModel viewModel, CommentConfigViewModel commentViewModel)
        {
            catchModel.Target = viewModel.CatchTarget;
            // The comment goes back onto the relation's field, and the component's own comment is
            // emptied, so the text is stored only on the relation.
            catchModel.CatchFlow.Fields[CatchModel.KeyComment].Value = commentViewModel.Comment;
            catchModel.Comment = string.Empty;
        }
    }
}
