using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
    /// <summary>
    /// スクリプト上に定義された変数コードスニペット モデルを初期化する
    /// ことが可能なコードスニペットです。
    /// </summary>
    internal class ScriptVariableCodeSnippetHint : VariableCodeSnippetHint
    {
        /// <summary>
        /// May be null, in which case the snippet it creates reports RequireSetting until a
        /// variable is assigned.
        /// </summary>
        private readonly VariableModel variableModel;

        /// <summary>
        /// <see cref="ScriptVariableCodeSnippetHint"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="variableModel">スクリプト変数へのモデル。</param>
        public ScriptVariableCodeSnippetHint(VariableModel variableModel = null)
        {
            this.variableModel = variableModel;
        }

        /// <summary>
        /// 指定された対象テキストに基づいてコードスニペットを作成します。
        /// </summary>
        /// <param name="targetText">対象テキスト。
        /// 指定された文字列は、作成されるコードスニペットに含まれます。
        /// </param>
        /// <returns>作成されたコードスニペット。</returns>
        public override ICodeSnippet CreateCodeSnippet(string targetText)
        {
            // The target text is ignored; every call returns a new snippet bound to the same
            // model.
            return new ScriptVariableCodeSnippet(variableModel);
        }

        /// <summary>
        /// 指定された対象テキストに対して本メソッドによるコードスニペット作成が可能かどうかを判断します。
        /// </summary>
        /// <param name="targetText">対象テキスト。本ヒントでは無関係。</param>
        /// <returns>常に true。</returns>
        public override bool CanExecute(string targetText)
        {
            return true;
        }
    }
}
