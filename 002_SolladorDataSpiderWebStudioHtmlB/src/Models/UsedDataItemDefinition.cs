/*
 * Defines three kinds of data reference to look for in an HTML template: $component, $script and
 * $property. Each definition pairs the regex that finds the reference with the key of the table
 * property it fills, that table's column keys and a factory that turns a match into an
 * IUsedDataItem. UsedDataPropertyBinding uses one definition at a time to rebuild a table from the
 * template text.
 */
using System.Text.RegularExpressions;

namespace Sollador.DataSpider.WebStudio.HtmlBuilder.Models
{
    /// <summary>
    /// HTML テンプレートで使用しているデータ挿入部の表現や、
    /// その解析に使用する設定を提供します。
    /// </summary>
    internal class UsedDataItemDefinition
    {
        #region パフォーマンスに配慮したつもり
        /// <summary>
        /// Body of a regex character class for the characters that end a name: whitespace and the
        /// listed symbols. The doubled backslashes become single regex escapes.
        /// </summary>
        private static readonly string EscapedForbidden =          // 以下の記号を使用できません。
            "\\s!#\\$%&'\\(\\)\\*\\+,\\./:;\\<=\\>\\?@\\[\\]\\^`\\{\\|\\}\\u007e" // !#$%&'()*+,./:;<=>?@[]^`{|}~
            + "「」・\"\\\\\\uff70"; // ,「」・",\,ー
        /// <summary>
        /// Captures one or more characters outside that set as group 1, so in
        /// $component.orders.rows the capture stops at the dot and yields orders.
        /// </summary>
        private static readonly string NotForbiddenPattern = "([^" + EscapedForbidden + "]+)";
        #endregion

        internal string Key { get; private set; }

        internal Regex Regex { get; private set; }

        internal string[] ColumnKeys { get; private set; }

        /// <summary>
        /// Makes the used data item of one match, whose values fill one row of the table.
        /// </summary>
        internal System.Func<Match, IUsedDataItem> CreateItem { get; private set; }

        private static readonly string PrefixScriptVariable = "script";
        private static readonly string PrefixDataComponent = "component";
        private static readonly string PrefixStartComponent = "start";
        private static readonly string PrefixComponentProperty = "property";

        /// <summary>
        /// Each pattern is an escaped dollar sign, the prefix and a literal dot, followed by the
        /// name capture.
        /// </summary>
        private static readonly Regex ScriptVariableRegex =
                new Regex("\\$" + PrefixScriptVariable + "\\." + NotForbiddenPattern);
        private static readonly Regex DataVariableRegex =
                new Regex("\\$" + PrefixDataComponent + "\\." + NotForbiddenPattern);
        private static readonly Regex StartVariableRegex =
                new Regex("\\$" + PrefixStartComponent + "\\." + NotForbiddenPattern);
        /// <summary>
        /// Property references need two captures, the component and then the property, so
        /// $property.calc.rate gives the groups calc and rate.
        /// </summary>
        private static readonly Regex PropertyVariableRegex =
                new Regex("\\$" + PrefixComponentProperty + "\\." + NotForbiddenPattern + "\\." + NotForbiddenPattern);

        /// <summary>
        /// Table of used components with two columns: the captured name and its compiled name.
        /// </summary>
        public static UsedDataItemDefinition UsedDataComponentDefinition = new UsedDataItemDefinition()
        {
            Key = "KEY_USED_DATA_COMPONENT",
            Regex = DataVariableRegex,
            ColumnKeys = new string[] { "KEY_USED_DATA_COMPONENT_NAME", "KEY_USED_DATA_COMPONENT_NAME_COMPILED" },
            CreateItem = match => new UsedDataComponent(match)
        };

        public static UsedDataItemDefinition UsedScriptVariableDefinition = new UsedDataItemDefinition()
        {
            Key = "USED_SCRIPT_VARIABLE",
            Regex = ScriptVariableRegex,
            ColumnKeys = new string[]{
                "KEY_USED_SCRIPT_VARIABLE_NAME",
                "KEY_USED_SCRIPT_VARIABLE_NAME_COMPILED",
                "KEY_USED_SCRIPT_VARIABLE_VALUE"
            },
            CreateItem = match => new UsedDataVariable(UsedScriptVariableDefinition, match, "compiled_scriptName")
        };

        public static UsedDataItemDefinition UsedPropertyVariableDefinition = new UsedDataItemDefinition()
        {
            Key = "USED_COMPONENT_PROPERTY",
            Regex = PropertyVariableRegex,
            ColumnKeys = new string[]{
                "KEY_USED_COMPONENT_PROPERTY_NAME",
                "KEY_USED_COMPONENT_PROPERTY_NAME_COMPILED",
                "KEY_USED_COMPONENT_PROPERTY_VALUE"
            },
            CreateItem = match => new UsedDataVariable(UsedPropertyVariableDefinition, match, "compiled_propertyName")
        };

        /// <summary>
        /// Static fields initialize in textual order, and the definitions above come first, so the
        /// array holds the three instances rather than nulls.
        /// </summary>
        public static UsedDataItemDefinition[] Definitions = new UsedDataItemDefinition[]
        {
            UsedDataComponentDefinition,
            UsedScriptVariableDefinition,
            UsedPropertyVariableDefinition
        };
    }
}
