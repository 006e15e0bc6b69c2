using System.Linq;
using System.Text.RegularExpressions;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    /// <summary>
    /// HTML テンプレートの使用スクリプト変数、使用コンポーネント プロパティを表現する
    /// <see cref="IUsedDataItem"/> です。
    /// </summary>
    /// <remarks>
    /// $script.&lt;変数名&gt; は変数名を、$property.&lt;コンポーネント名&gt;.&lt;プロパティ名&gt; は
    /// コンポーネント名とプロパティ名を Regex マッチ情報から抽出します。
    /// </remarks>
    internal class UsedDataVariable : IUsedDataItem
    {
        private readonly UsedDataItemDefinition template;
        private readonly string[] names;
        private readonly string compiledNamePrefix;

        internal UsedDataVariable(UsedDataItemDefinition template, Match match, string compiledNamePrefix)
        {
            this.template = template;
            // Every capture group is kept: "$property.comp1.timeout" gives "comp1" and "timeout".
            names = match.Groups.Cast<Group>().Skip(1).Select(group => group.Value).ToArray();
            this.compiledNamePrefix = compiledNamePrefix;
        }

        /// <summary>
        /// The values follow the order of ColumnKeys: the name as the template writes it
        /// ("count", "comp1.timeout"), the compiled name, then the variable expression that gives
        /// the value ("${count}", "${comp1:timeout}").
        /// </summary>
        public string[] CreateColumnValues(int rowIndex)
        {
            return new string[]{
                string.Join(".", names),
                compiledNamePrefix + rowIndex,
                "${" + string.Join(":", names) + "}"
            };
        }

        public UsedDataItemDefinition Template
        {
            get { return template; }
        }
    }
}
