using System;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    /// <summary>
    /// XML モデルの要素の値を置換する Velocity コードを生成するコード スニペットです。
    /// </summary>
    /// <remarks>
    /// <see cref="SchemaElementCodeSnippet"/> を適用した後、 .getText() を末尾に追加します。
    /// 
    /// 生成される文字列の概形は
    /// A.$component.&lt;注入 XML 変数名&gt;.&lt;要素名&gt;.getText() となります。
    /// 
    /// A.$component.&lt;注入 XML 変数名&gt;は要素の配置場所までルートから辿る文字列です。
    /// .getText()まで記述して本コード スニペットとなります。
    /// A に対して $start.&lt;注入 XML 変数名&gt;を適用してもよく、注入方式に依存することに留意してください。
    /// </remarks>
    internal class SchemaElementTextCodeSnippet : ICodeSnippet
    {
        private readonly SchemaElementCodeSnippet elementCodeSnippet;

        /// <summary>
        /// <see cref="SchemaElementTextCodeSnippet"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public SchemaElementTextCodeSnippet(
            SchemaElementCodeSnippet elementCodeSnippet)
        {
            this.elementCodeSnippet = elementCodeSnippet;
        }

        /// <summary>
        /// 生成待ちの値があるかどうかを示す値を取得します。
        /// </summary>
        public bool RequireSetting
        {
            // Readiness is delegated entirely to the wrapped element snippet.
            get { return elementCodeSnippet.RequireSetting; }
        }

        /// <summary>
        /// Velocity 置換文字列を生成します。
        /// </summary>
        /// <returns>Velocity 置換文字列。</returns>
        public string GenerateCode()
        {
            if( RequireSetting ) {
                throw new InvalidOperationException("code snippet requires settings.");
            }
            // For example, "$component.in1.getChild("order")" becomes
            // "$component.in1.getChild("order").getText()".
            return elementCodeSnippet.GenerateCode() + ".getText()";
        }
    }
}
