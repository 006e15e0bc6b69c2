using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
    /// <summary>
    /// コンポーネント上に定義された変数コードスニペット モデルを初期化する
    /// ことが可能なコードスニペットです。
    /// </summary>
    internal class ComponentVariableCodeSnippetHint : VariableCodeSnippetHint
    {
        private readonly string componentName;
        private readonly string key;
        
        /// <summary>
        /// <see cref="ComponentVariableCodeSnippetHint"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="componentName">コンポーネント名。</param>
        /// <param name="key">プロパティ名。</param>
        public ComponentVariableCodeSnippetHint(
            string componentName = "", string key = "")
        {
            // Both default to empty strings, so a hint built without arguments creates snippets
            // that still require settings.
            this.componentName = componentName;
            this.key = key;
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
            // The target text is ignored; the snippet is built only from the stored name and key.
            return new ComponentVariableCodeSnippet(componentName, key);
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
