using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
    /// <summary>
    /// 変数コードスニペット モデルのための基底クラスです。
    /// </summary>
    public abstract class VariableCodeSnippetHint : ICodeSnippetHint
    {
        /// <summary>
        /// 指定された対象テキストに基づいてコードスニペットを作成します。
        /// </summary>
        /// <param name="targetText">対象テキスト。
        /// 指定された文字列は、作成されるコードスニペットに含まれます。
        /// </param>
        /// <returns>作成されたコードスニペット。</returns>
        public abstract ICodeSnippet CreateCodeSnippet(string targetText);

        /// <summary>
        /// 指定された対象テキストに対して本メソッドによるコードスニペット作成が可能かどうかを判断します。
        /// </summary>
        /// <param name="targetText">対象テキスト。</param>
        /// <returns>コードスニペットを作成できる場合は true。それ以外の場合は false。</returns>
        public abstract bool CanExecute(string targetText);

        /// <summary>
        /// 変数挿入を表す列挙型を取得します。
        /// </summary>
        public CodeSnippetType Type { get { return CodeSnippetType.Variable; } }

        /// <summary>
        /// 対話型ウィザード ページのタイトルを取得します。
        /// </summary>
        /// <remarks>UI 向けのプロパティです。</remarks>
        public virtual string Title { get { return "変数の挿入"; } }

        /// <summary>
        /// 対話型ウィザード ページのイメージ URI を取得します。
        /// </summary>
        /// <remarks>UI 向けのプロパティです。</remarks>
        public string ImageUri { get { return ""; } }
    }
}
