/*
 * Turns one regex match of a $component reference in an HTML template into a row of the
 * used-data-component table: the captured component name and a compiled name numbered by row.
 */
using System.Text.RegularExpressions;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    /// <summary>
    /// HTML テンプレートの使用データ コンポーネントを表現する
    /// <see cref="IUsedDataItem"/> です。
    /// </summary>
    /// <remarks>
    /// HTML テンプレートのデータ挿入部 $component.&lt;コンポーネント名&gt; から
    /// Regex マッチ情報を元にコンポーネント名を抽出します。
    /// </remarks>
    internal class UsedDataComponent : IUsedDataItem
    {
        private readonly string key;
        private const string CompiledNamePrefix = "compiled_compName";

        internal UsedDataComponent(Match match)
        {
            // Group 1 is the name captured after $component., for example orders from
            // $component.orders.rows.
            key = match.Groups[1].Value;
        }

        public string[] CreateColumnValues(int rowIndex)
        {
            // A rowIndex of 2 gives the row orders, compiled_compName2.
            return new string[]{
                key,
                CompiledNamePrefix + rowIndex
            };
        }

        public UsedDataItemDefinition Template
        {
            get { return UsedDataItemDefinition.UsedDataComponentDefinition; }
        }
    }
}
