/*
 * Tree node view model for a component property in the HTML Builder mapping tree, holding the code
 * snippet hints offered for it. One variable hint built from the component and property names is
 * listed directly and also wrapped by a condition hint and a surrounding-condition hint. Unlike
 * element nodes, there are no loop hints and no null entry. Nodes are created through the static
 * factory, which constructs the node and attaches it at the given index.
 */
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views.Schema
{
    /// <summary>
    /// コンポーネントのプロパティの ViewModel クラスです。
    /// </summary>
    public class HtmlBuilderPropertyNodeViewModel : MappingPropertyNodeViewModel, IVariableCodeSnippetHintHolder
    {
        #region Constructor
        /// <summary>
        /// HTML Builder プロパティノード ViewModel を生成します。
        /// </summary>
        /// <param name="parent">親ノード。</param>
        /// <param name="model">マッピング プロパティ モデル。</param>
        /// <param name="index">追加する位置のインデックス番号。</param>
        /// <returns>HTML Builder プロパティノード ViewModel。</returns>
        public static HtmlBuilderPropertyNodeViewModel CreateHtmlBuilderPropertyNode(MappingTreeNodeViewModel parent, MappingPropertyModel model, int index = -1)
        {
            // No sorting here: the caller's index is passed to AddChildNode unchanged.
            var nodeViewModel = new HtmlBuilderPropertyNodeViewModel(parent, model);
            MappingTreeNodeViewModel.AddChildNode(parent, index, nodeViewModel);
            return nodeViewModel;
        }
        #endregion
        
        #region Constructors
        private HtmlBuilderPropertyNodeViewModel(MappingTreeNodeViewModel parent, MappingPropertyModel model)
            : base(parent, model)
        {
            // This single instance is both the first array entry and the hint wrapped by both
            // condition hints.
            variableCodeSnippetHint = new ComponentVariableCodeSnippetHint(model.ComponentName, model.PropertyName);
            codeSnippetHints = new ICodeSnippetHint[]
                               {
                                   variableCodeSnippetHint, 
                                   new ConditionCodeSnippetHint(variableCodeSnippetHint),
                                   new SurroundingConditionCodeSnippetHint(variableCodeSnippetHint)
                               };
        }
        #endregion

        #region Properties
        /// <summary>
        /// コードスニペット作成ヒント情報の配列を取得します。
        /// </summary>
        public ICodeSnippetHint[] CodeSnippetHints
        {
            get
            {
                // Returns the internal array itself, not a copy.
                return codeSnippetHints;
            }
        }

        /// <summary>
        /// 変数コードスニペット作成ヒント情報を取得します。
        /// </summary>
        public VariableCodeSnippetHint VariableCodeSnippetHint
        {
            get
            {
                return variableCodeSnippetHint;
            }
        }
        #endregion

        #region Fields
        private readonly ICodeSnippetHint[] codeSnippetHints;
        /// <summary>
        /// Assigned only in the constructor.
        /// </summary>
        private VariableCodeSnippetHint variableCodeSnippetHint;
        #endregion
    }
}
