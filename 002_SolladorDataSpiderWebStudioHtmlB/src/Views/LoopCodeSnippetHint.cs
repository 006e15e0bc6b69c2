using Sollador.DataSpider.WebStudio.HtmlBuilder.Models;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Views
{
    /// <summary>
    /// 繰り返し制御を挿入するコード スニペットのヒント オブジェクトです。
    /// </summary>
    internal class LoopCodeSnippetHint : ICodeSnippetHint
    {
        private readonly SchemaElementCodeSnippetHint nestedSchemaElementCodeSnippetHint;

        /// <summary>
        /// <see cref="LoopCodeSnippetHint"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        internal LoopCodeSnippetHint(
            SchemaElementCodeSnippetHint nestedSchemaElementCodeSnippetHint = null)
        {
            this.nestedSchemaElementCodeSnippetHint = nestedSchemaElementCodeSnippetHint;
        }

        /// <summary>
        /// 繰り返し制御によるコード スニペットを表す列挙型を取得します。
        /// </summary>
        public CodeSnippetType Type { get { return CodeSnippetType.Loop; } }

        /// <summary>
        /// 対話型ウィザード ページのタイトルを取得します。
        /// </summary>
        /// <remarks>UI 向けのプロパティです。</remarks>
        public virtual string Title { get { return "繰り返し処理の挿入"; } }

        /// <summary>
        /// 対話型ウィザード ページのイメージ URI を取得します。
        /// </summary>
        /// <remarks>UI 向けのプロパティです。</remarks>
        public string ImageUri { get { return "/WebStudio.HtmlBuilder;component/Images/ForeachLoopModel.png"; } }

        /// <summary>
        /// 指定された対象テキストに基づいてコードスニペットを作成します。
        /// </summary>
        /// <param name="targetText">対象テキスト。
        /// 指定された文字列は、作成されるコードスニペットに含まれます。
        /// </param>
        /// <returns>作成されたコードスニペット。</returns>
        public virtual ICodeSnippet CreateCodeSnippet(string targetText)
        {
            // Without a nested hint, the loop wraps an empty element snippet that must be filled
            // in before it can generate code.
            if(nestedSchemaElementCodeSnippetHint == null)
            {
                return new LoopCodeSnippet(new SchemaElementCodeSnippet());
            }
            // The cast requires the nested hint to produce a SchemaElementCodeSnippet; any other
            // type throws InvalidCastException.
            return new LoopCodeSnippet((SchemaElementCodeSnippet)nestedSchemaElementCodeSnippetHint.CreateCodeSnippet());
        }

        /// <summary>
        /// 指定された対象テキストに対して本メソッドによるコードスニペット作成が可能かどうかを判断します。
        /// </summary>
        /// <param name="targetText">対象テキスト。本ヒントでは無関係。</param>
        /// <returns>常に true。</returns>
        public virtual bool CanExecute(string targetText)
        {
            return true;
        }
    }
}
