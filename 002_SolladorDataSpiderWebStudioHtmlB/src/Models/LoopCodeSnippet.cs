/*
 * Wraps a schema element reference in a Velocity #foreach over $item and renders the loop body in
 * the form chosen by ExpansionFormatType: bare, around text the user surrounded, as one table with
 * a header row and one data row per item, or as one two-column table per item. The nested
 * SchemaElementCodeSnippet supplies the collection expression, and for the table forms it also
 * supplies the child elements. Each child's Comment becomes a label and its Name is read with
 * getChild. HtmlVersion picks between the plain and the thead/tbody variants of the table
 * templates.
 */
using System;
using System.Text;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    /// <summary>
    /// 繰り返し制御を記述する Velocity 文字列を生成する HTML 装飾コード スニペットです。
    /// </summary>
    /// <remarks>
    /// 条件文を挿入するコード スニペットとは異なり、装飾コード スニペットとして
    /// 挿入された HTML 要素を適当な表形式に装飾する #foreach 文を生成します。
    /// </remarks>
    public class LoopCodeSnippet : ICodeSnippet
    {
        /// <summary>
        /// Placeholders: {0} is the collection expression and {1} is the loop body; the None form
        /// passes an empty body.
        /// </summary>
        private static readonly string NoneExpansionTemplate =
@"#foreach( $item in {0} )
{1}
#end
";
        /// <summary>
        /// Placeholders: {0} is the input variable name shown in the start and end marker comments,
        /// {1} the collection expression, {2} the header row and {3} the data row repeated per
        /// item.
        /// </summary>
        private static readonly string TableTemplate =
@"<table>
{2}
<!-- {0} による繰り返し処理 ： 開始 -->
#foreach( $item in {1} )
{3}
#end
<!-- {0} による繰り返し処理 ： 終了 -->
</table>
";
        /// <summary>
        /// Same placeholders as TableTemplate, with the header inside thead and the loop inside
        /// tbody; used for Html5 and XHtml.
        /// </summary>
        private static readonly string Html5TableTemplate =
@"<table>
<thead>
{2}
</thead>
<!-- {0} による繰り返し処理 ： 開始 -->
<tbody>
#foreach( $item in {1} )
{3}
#end
<!-- {0} による繰り返し処理 ： 終了 -->
</tbody>
</table>
";
        /// <summary>
        /// Placeholders: {0} is the input variable name, {1} the collection expression and {2} the
        /// label and value rows; each item gets its own table.
        /// </summary>
        private static readonly string SingleSheetTemplate =
@"<!-- {0} による繰り返し処理 ： 開始 -->
#foreach( $item in {1} )
<table>
{2}</table>
#end
<!-- {0} による繰り返し処理 ： 終了 -->
";
        private static readonly string Html5SingleSheetTemplate =
@"<!-- {0} による繰り返し処理 ： 開始 -->
#foreach( $item in {1} )
<table>
<tbody>
{2}</tbody>
</table>
#end
<!-- {0} による繰り返し処理 ： 終了 -->
";
        /// <summary>
        /// One row per child element: {0} is its Comment as the label and {1} its Name as the child
        /// read from $item.
        /// </summary>
        private static readonly string SingleSheetRowTemplate =
@"<tr>
  <th>{0}</th>
  <td>$item.getChild(""{1}"").getText()</td>
</tr>";
        private readonly SchemaElementCodeSnippet nestedElementCodeSnippet;

        /// <summary>
        /// <see cref="LoopCodeSnippet"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="nestedElementCodeSnippet">繰り返し対象要素へのコード スニペット モデル。</param>
        public LoopCodeSnippet(SchemaElementCodeSnippet nestedElementCodeSnippet)
        {
            this.nestedElementCodeSnippet = nestedElementCodeSnippet;
            // Starts in the None form, so the snippet produces a bare loop until the format is
            // changed.
            this.ExpansionFormatType = HtmlBuilder.Models.ExpansionFormatType.None;
        }

        /// <summary>
        /// HTML 要素の囲み方の種類を取得または設定します。
        /// </summary>
        public ExpansionFormatType ExpansionFormatType { get; set; }

        /// <summary>
        /// サラウンドされたテキストを取得または設定します。
        /// </summary>
        /// <remarks>
        /// このクラスは以下のような装飾コードを生成するコードスニペットを提供します。
        /// 状態は 方法：繰り返し（なし）です。
        /// #foreach ( $item in $component.registerInput.rows )
        /// [自動展開された HTML 要素]
        /// #end
        /// </remarks>
        public string SurroundedText { get; set; }

        /// <summary>
        /// この繰り返し処理を生成する HTML のバージョンを取得または設定します。
        /// </summary>
        public HtmlVersion HtmlVersion { get; set; }

        /// <summary>
        /// 繰り返し対象へのコードスニペット モデルを取得します。
        /// </summary>
        public SchemaElementCodeSnippet NestedElementCodeSnippet
        {
            get { return nestedElementCodeSnippet; }
        }

        /// <summary>
        /// 生成待ちの値があるかどうかを示す値を取得します。
        /// </summary>
        public bool RequireSetting
        {
            get
            {
                // True while the nested element still lacks its key or element, and also for every
                // format other than Surrounding.
                return NestedElementCodeSnippet.RequireSetting
                    || ExpansionFormatType != HtmlBuilder.Models.ExpansionFormatType.Surrounding;
            }
        }

        /// <summary>
        /// Velocity 置換文字列を生成します。
        /// </summary>
        /// <returns>Velocity 置換文字列。</returns>
        public string GenerateCode()
        {
            // Each form calls the nested element's GenerateCode, which throws
            // InvalidOperationException when that element is not set up.
            switch (ExpansionFormatType)
            {
                case ExpansionFormatType.None:
                    return string.Format(NoneExpansionTemplate,
                        nestedElementCodeSnippet.GenerateCode(), "");
                case ExpansionFormatType.Table:
                    return GenerateTable();
                case ExpansionFormatType.SingleSheet:
                    return GenerateSingleSheet();
                // Uses the same template as None, but the user's surrounded text becomes the loop
                // body; a null SurroundedText formats as empty.
                case ExpansionFormatType.Surrounding:
                    return string.Format(NoneExpansionTemplate,
                        nestedElementCodeSnippet.GenerateCode(), SurroundedText);
                default:
                    throw new InvalidOperationException(
                        "ExpansionFormatType: " + ExpansionFormatType);
            }

        }

        /// <summary>
        /// Builds both rows in one pass over the element's children: header cells from each Comment
        /// and data cells that read each Name from $item. For children a and b, the data row is
        /// &lt;tr&gt;, a cell reading "a", a cell reading "b", then &lt;/tr&gt;. With no children,
        /// both rows are just &lt;tr&gt; and &lt;/tr&gt;.
        /// </summary>
        private string GenerateTable()
        {
            var tableHeader = new StringBuilder();
            var fieldTemplate = new StringBuilder();
            tableHeader.AppendLine("<tr>");
            fieldTemplate.AppendLine("<tr>");
            foreach (var modelld in nestedElementCodeSnippet.Element.Elements.Children)
            {
                tableHeader.AppendFormat("  <th>{0}</th>", modelld.Comment).AppendLine();
                fieldTemplate.AppendFormat(@"  <td>$item.getChild(""{0}"").getText()</td>", modelld.Name).AppendLine();
            }
            tableHeader.Append("</tr>");
            fieldTemplate.Append("</tr>");
            // Html5 and XHtml share the thead/tbody layout; any other version throws.
            switch (HtmlVersion)
            {
                case HtmlVersion.Html4:
                    return string.Format(TableTemplate,
                        nestedElementCodeSnippet.InputVariableName,
                        nestedElementCodeSnippet.GenerateCode(),
                        tableHeader.ToString(),
                        fieldTemplate.ToString());
                case HtmlVersion.Html5:
                case HtmlVersion.XHtml:
                    return string.Format(Html5TableTemplate,
                        nestedElementCodeSnippet.InputVariableName,
                        nestedElementCodeSnippet.GenerateCode(),
                        tableHeader.ToString(),
                        fieldTemplate.ToString());
                default:
                    throw new InvalidOperationException(
                        "HtmlVersion: " + HtmlVersion);
            }
        }

        /// <summary>
        /// Each child yields one label and value row followed by a line break; all rows go inside
        /// the table that is repeated per item.
        /// </summary>
        private string GenerateSingleSheet()
        {
            var singleSheet = new StringBuilder();
            foreach (var modelld in nestedElementCodeSnippet.Element.Elements.Children)
            {
                singleSheet.AppendFormat(SingleSheetRowTemplate,
                    modelld.Comment, modelld.Name).AppendLine();
            }
            switch (HtmlVersion)
            {
                case HtmlVersion.Html4:
                    return string.Format(SingleSheetTemplate,
                        nestedElementCodeSnippet.InputVariableName,
                        nestedElementCodeSnippet.GenerateCode(),
                        singleSheet.ToString());
                case HtmlVersion.Html5:
                case HtmlVersion.XHtml:
                    return string.Format(Html5SingleSheetTemplate,
                        nestedElementCodeSnippet.InputVariableName,
                        nestedElementCodeSnippet.GenerateCode(),
                        singleSheet.ToString());
                default:
                    throw new InvalidOperationException(
                        "HtmlVersion: " + HtmlVersion);
            }
        }
    }
}
