/*
 * Bridges the script converter designer to schema types in another assembly, which are resolved by
 * full name once and reached through dynamic calls. Schema text is parsed into a node model and
 * read back as parallel lists of column names and types. The reverse path builds a table, row and
 * column element tree and serializes it to schema text. Attribute lists are compared position by
 * position, and a converter component's configuration is applied by setting its properties,
 * building constraints asynchronously, and then applying the config and invoking an optional
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.WebStudio.Designer.Services;
using System.Windows;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using System.Linq.Expressions;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script.Converter
{
    /// <summary>スキーマを操作する処理をまとめた<see langword="static"/> クラスです。</summary>
    public static class ConverterUtil
    {
        /// <summary>
        /// Static initializers run in textual order, so these type fields must stay above the
        /// wrapper fields that are built from them.
        /// </summary>
        private static readonly Type SchemaParserType =
            CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Models.Schema.SchemaParser");
        private static readonly Type SchemaUtilType =
            CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Models.Schema.SchemaUtil");
        private static readonly Type SchemaNodeModelFactoryType =
            CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Models.Schema.SchemaNodeModelFactory");
        private static readonly Type InputOutputType =
            CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Models.MappingIOModel+InputOutput");
        private static readonly Type SchemaBuilderType =
            CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Models.Schema.SchemaBuilder");
        private static readonly Type SchemaElementModelType =
            CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Models.Schema.SchemaElementModel");
        /// <summary>
        /// Calls such as SchemaParser.Parse below are bound at runtime onto the static members of
        /// the resolved types.
        /// </summary>
        private static readonly dynamic SchemaParser = new StaticMembersDynamicWrapper(SchemaParserType);
        private static readonly dynamic SchemaUtil = new StaticMembersDynamicWrapper(SchemaUtilType);
        private static readonly dynamic SchemaBuilder = new StaticMembersDynamicWrapper(SchemaBuilderType);

        /// <summary>スクリプト用のスキーマからカラム名とカラム列挙型の<see cref="System.String"/>のリストを構築します。</summary>
        /// <param name="schema">スキーマを構成している<see cref="System.String"/>の値。</param>
        /// <param name="names">カラムの名前のリスト。</param>
        /// <param name="types">カラムの型のリスト。</param>
        public static void SetupColumnNamesAndColumnTypesBySchema(
            string schema, ref List<string> names, ref List<string> types)
        {
            // Results are appended to the caller's lists, which must exist; any entries already in
            // them are kept.
            Assert.NotNull(names, "names");
            Assert.NotNull(types, "types");

            // A null or empty schema leaves both lists unchanged.
            if (string.IsNullOrEmpty(schema))
            {
                return;
            }

            // The enum type is only known at runtime, so its value is parsed by name, ignoring
            // case because of the third argument.
            object inputOutput =
                Enum.Parse(
                    InputOutputType,
                    "Input",
                    true);

            object schemaNodeModelFactory = Activator.CreateInstance(SchemaNodeModelFactoryType, inputOutput);

            dynamic schemaNodeModel = SchemaParser.Parse(schema, schemaNodeModelFactory);
            // A schema that is not a table model adds nothing to either list.
            if (!SchemaUtil.IsTableModelSchema(schemaNodeModel))
            {
                return;
            }

            // The table is the root's first element, and each of its direct children is one
            // column.
            dynamic table = schemaNodeModel.Elements[0];
            int ii = 0;
            int cc = table.Elements.ChildCount;
            for (; ii < cc; ii++)
            {
                dynamic column = table.Elements[ii];
                // The column name is read from Comment, so the i-th entries of names and types
                // describe the same column; a schema with three columns adds three entries to each
                // list.
                names.Add(column.Comment);
                types.Add(column.Type);
            }
        }

        /// <summary>カラムの名前と型ををもとにしたスキーマ文字列を作成します。</summary>
        /// <param name="columnNames">スキーマの基になるカラムの名前。</param>
        /// <param name="columnTypes">スキーマで使う各カラムの型。</param>
        /// <returns>作成したスキーマ文字列を返します。</returns>
        public static string CreateOutputSchema(IList<string> columnNames, IList<string> columnTypes)
        {
            object inputOutput =
                Enum.Parse(
                    InputOutputType,
                    "Output",
                    true);

            // Builds a single table holding a single row, and every column is added to that row,
            // giving a table, row, column nesting.
            dynamic tableSchemaNodeModel = Activator.CreateInstance(
                SchemaElementModelType, new[] { "table", inputOutput });
            dynamic rowSchemaNodeModel = Activator.CreateInstance(
                SchemaElementModelType, new[] { "row", inputOutput });
            tableSchemaNodeModel.Elements.Add(rowSchemaNodeModel);

            // columnTypes is read at the same index as columnNames, so it needs at least as many
            // entries; any extra types are ignored.
            for (int ii = 0; ii < columnNames.Count; ii++)
            {
                dynamic column = Activator.CreateInstance(SchemaElementModelType, new[] { "column", inputOutput });
                column.Type = columnTypes[ii];
                // The name goes into Comment, which is where
                // SetupColumnNamesAndColumnTypesBySchema reads it back from.
                column.Comment = columnNames[ii];
                rowSchemaNodeModel.Elements.Add(column);
            }

            return SchemaBuilder.Build(tableSchemaNodeModel);
        }

        /// <summary>
        /// 2 つの属性データが異なる属性データかどうかを判定します。
        /// 属性の数が異なる場合や、同じ位置を比べた時に片方の要素がない場合、もしくは
        ///  値が異なる場合は異なる属性とみなします。
        /// </summary>
        /// <param name="baseAttributes">比較する属性データ。</param>
        /// <param name="targetAttributes">比較するもう片方の属性データ。</param>
        /// <returns>異なる属性データの場合は<see langword="true"/> を返します。</returns>
        public static bool IsDifferentAttributes(this IList<string> baseAttributes, IList<string> targetAttributes)
        {
            // Two null lists count as the same, while a single null list counts as different.
            if (baseAttributes == null && targetAttributes == null)
            {
                return false;
            }

            if (baseAttributes == null)
            {
                return true;
            }

            if (targetAttributes == null)
            {
                return true;
            }

            if (baseAttributes.Count != targetAttributes.Count)
            {
                return true;
            }

            for (int ii = 0; ii < baseAttributes.Count; ii++)
            {
                // Compares ordinally and is case-sensitive, so ["a","b"] against ["a","B"] returns
                // true at index 1.
                if (baseAttributes[ii] != targetAttributes[ii])
                {
                    return true;
                }
            }

            // The lengths match and every position holds an equal string.
            return false;
        }

        /// <summary>OperationModel及びConstraintsを更新する非同期処理を行ないます。</summary>
        /// <param name="component">更新するモデルを保持するModel。</param>
        /// <param name="callback">更新完了後に実行する処理。</param>
        public static void ApplyConfigAsync(ConverterComponentModel component, Action<Exception> callback = null)
        {
            DesignerContext context = component.DesignerContext;

            var componentConfiguratorService = context.GetService<IComponentConfiguratorService>();
            ComponentConfigurator configurator = componentConfiguratorService.GetComponentConfig(component.ComponentName);
            OperationPropertyConfigurator propertyConfigurator = configurator.CreatePropertyConfigurator(component, false);
            // The properties must be set before constraints are created, because the constraint
            // step runs on this configurator.
            propertyConfigurator.SetProperties(component.Properties);

            // In the completion handler the config is applied whatever the constraint step
            // reported, and that step's exception is then passed on to the callback.
            propertyConfigurator.CreateConstraintsAsync(
                exception =>
                    {
                        propertyConfigurator.ApplyConfigAsync(component, false);
                        if (callback != null)
                        {
                            callback(exception);
                        }
                    });
        }
    }
}
