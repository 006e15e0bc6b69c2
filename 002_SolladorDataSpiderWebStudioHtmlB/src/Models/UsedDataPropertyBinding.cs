/*
 * Keeps one table property of a component in step with the data references found in a Velocity
 * template. UpdateVelocityTemplate scans the template with the definition's regex, turns each
 * match into a row, and replaces the table's values only when the new rows differ from the rows
 * the table already holds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    /// <summary>
    /// 使用データ要求プロパティの<see cref="PropertyConfigurator"/>を取得し、
    /// HTML テンプレートの使用要求ビューモデルを更新します。
    /// </summary>
    internal class UsedDataPropertyBinding
    {
        private readonly UsedDataItemDefinition definition;
        private readonly PropertyConfigurator propertyConfigurator;

        internal UsedDataPropertyBinding(
            UsedDataItemDefinition definition, PropertyConfigurator propertyConfigurator)
        {
            this.definition = definition;
            this.propertyConfigurator = propertyConfigurator;
        }

        /// <summary>
        /// 使用要求を持つコンポーネント名の列を更新します。
        /// </summary>
        internal void UpdateVelocityTemplate(string velocityTemplate)
        {
            var newValues = new List<string[]>();
            IUsedDataItem item;
            foreach (Match mc in definition.Regex.Matches(velocityTemplate))
            {
                item = definition.CreateItem(mc);
                // Rows are numbered by their position among the matches, so a reference repeated
                // in the template produces one row for each occurrence.
                newValues.Add(item.CreateColumnValues(newValues.Count));
            }

            // First throws InvalidOperationException if no property has the definition's key.
            var table = (TableProperty)propertyConfigurator.GetProperties().First(
                prop => prop.Name == definition.Key);

            var isDifferent = false;
            // A different row count is enough to count as a change; otherwise each cell is
            // compared up to the table's column count.
            if (newValues.Count != table.RowCount)
            {
                isDifferent = true;
            }
            else
            {
                string[] rowValue;
                for (var i = 0; i < newValues.Count; i++)
                {
                    rowValue = table.GetRow(i);
                    for (var j = 0; j < table.ColumnCount; j++)
                    {
                        if (newValues[i][j] != rowValue[j])
                        {
                            isDifferent = true;
                            break;
                        }
                    }
                    if (isDifferent) { break; }
                }
            }
            if (isDifferent)
            {
                // Assigning only on change avoids rewriting the property when the template's
                // references are unchanged.
                table.Values = newValues.ToArray();
            }
        }


    }
}
