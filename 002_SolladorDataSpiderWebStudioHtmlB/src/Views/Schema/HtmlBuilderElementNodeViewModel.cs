/*
 * Tree node view model for one element of an HTML Builder input schema, holding the code snippet
 * hints the UI can offer for that element. Nodes are created only through the static factory. The
 * factory constructs the node, optionally replaces the insertion index with a sorted one, and
 * attaches the node to its parent. The constructor builds the hints from the schema's XmlInputKey
 * and the element model. The two condition hints share the single variable hint instance.
 */
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Views.CodeSnippets;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using InputSchemaModel = Sollador.DataSpider.WebStudio.HtmlBuilder.Models.InputSchemaModel;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views.Schema
{
    /// <summary>
    /// HTML BuilderのINPUTスキーマの要素のViewModelです。
    /// </summary>
    public class HtmlBuilderElementNodeViewModel : ElementIONodeViewModel, IVariableCodeSnippetHintHolder
    {
        #region Constructor
        /// <summary>
        /// HTML Builder要素ノードViewModelを生成します。
        /// </summary>
        /// <param name="parent">親ノード。</param>
        /// <param name="model">モデル。</param>
        /// <param name="schema">HTML Builderスキーマ。</param>
        /// <param name="index">追加する位置のインデックス番号。</param>
        /// <param name="sort">ソートするかどうか。</param>
        /// <returns>HTML Builder要素ノードViewModel。</returns>
        public static HtmlBuilderElementNodeViewModel CreateHtmlBuilderElementNode(MappingTreeNodeViewModel parent, SchemaElementModel model, InputSchemaModel schema, int index = -1, bool sort = false)
        {
            // The constructor does not attach the node; AddChildNode below does.
            var nodeViewModel = new HtmlBuilderElementNodeViewModel(parent, model, schema);
            if (sort)
            {
                // With sort set, the caller's index only feeds CalcSortedIndex, whose result
                // replaces it.
                index = ElementIONodeViewModel.CalcSortedIndex(index, parent);
            }

            MappingTreeNodeViewModel.AddChildNode(parent, index, nodeViewModel);
            return nodeViewModel;
        }
        #endregion

        #region Constructors
        private HtmlBuilderElementNodeViewModel(MappingTreeNodeViewModel parent, SchemaElementModel model, InputSchemaModel schema)
            : base(parent, model)
        {
            this.schema = schema;

            // The variable hint wraps its own SchemaElementCodeSnippetHint for the element's text.
            // Each loop hint below gets a separate SchemaElementCodeSnippetHint instance.
            variableCodeSnippetHint = new SchemaElementTextCodeSnippetHint(new SchemaElementCodeSnippetHint(schema.XmlInputKey, model));
            // The third entry is null, so consumers of CodeSnippetHints must allow null entries;
            // InsertCodeSnippetCommand.CanExecute returns false for one.
            codeSnippetHints = new ICodeSnippetHint[]
                               {
                                   new LoopCodeSnippetHint(new SchemaElementCodeSnippetHint(schema.XmlInputKey, model)),

                                   new SurroundingLoopCodeSnippetHint(new SchemaElementCodeSnippetHint(schema.XmlInputKey, model)),

                                   null,

                                   new ConditionCodeSnippetHint(variableCodeSnippetHint),

                                   new SurroundingConditionCodeSnippetHint(variableCodeSnippetHint)
                               };
        }

        #endregion

        #region Properties

        /// <summary>
        /// INPUTスキーマのXML入力Keyを取得します。
        /// </summary>
        public string XmlInputKey
        {
            get
            {
                // Read from the schema on every call, whereas the hints received the key's value
                // once, in the constructor.
                return schema.XmlInputKey;
            }
        }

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
        /// <summary>
        /// HTML Builderスキーマを取得します。
        /// </summary>
        public InputSchemaModel InputSchema
        {
            get
            {
                return schema;
            }
        }
        #endregion

        #region Fields
        private readonly InputSchemaModel schema;
        private readonly ICodeSnippetHint[] codeSnippetHints;
        /// <summary>
        /// Assigned only in the constructor.
        /// </summary>
        private VariableCodeSnippetHint variableCodeSnippetHint;
        #endregion
    }
}
