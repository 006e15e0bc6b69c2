/*
 * Checks that the aggregate, join and sort converters resolve their saved string settings against
 * a fixed set of input columns and write them back unchanged. Each test builds settings through a
 * static Create function from a string list, inspects the resolved column, function and display
 * name, then compares GetStringValue with the input. Further tests cover a setting whose column
 * index is out of range, which aggregate functions each column type offers, and how the setting
 * collection moves and removes selected rows. The columns are shared read-only by all tests.
 */
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter;
using Sollador.DataSpider.WebStudio.Resources.Designer.Converter;
using Xunit;
using Column = Sollador.DataSpider.WebStudio.Designer.Views.Script.Converter.ConverterConfigViewModel.ColumnInfo;

namespace WebStudio.Tests.DesignerScript
{
    /// <summary>
    /// The converter dialogs keep their key and output settings as string lists on the step and
    /// resolve them against the input columns: what they read back must be what they write. Their
    /// view models need a designer (not on Linux: its clipboards load WPF types), so their settings
    /// are driven here through the static restore functions and the setting rows they make.
    /// </summary>
    public class ConverterSettingsTests
    {
        /// <summary>
        /// Index is zero-based while display names show it plus one, so "name" at index 1 appears
        /// as "name[2]".
        /// </summary>
        private static readonly Column[] Columns =
        {
            new Column { Name = "id", Index = 0, Type = "int" },
            new Column { Name = "name", Index = 1, Type = "String" },
            new Column { Name = "price", Index = 2, Type = "double" },
        };

        /// <summary>
        /// Wraps the values the way the step keeps a setting, as a string list field.
        /// </summary>
        private static StringListField List(params string[] values)
        {
            return new StringListField("list") { TypedValue = values.ToList() };
        }

        [Fact]
        public void AggregateKeysTargetsAndOutputsResolveTheirColumnsAndAreSavedBackAsRead()
        {
            var keys = AggregateConverterConfigViewModel.CreateKeySettings(List("1"), Columns).ToArray();
            // A target is "column/function": "2/SUM" sums price, and "0/" names id with no
            // function, so its Function is null.
            var targets = AggregateConverterConfigViewModel.CreateTargetSettings(List("2/SUM", "0/"), Columns).ToArray();
            // An output is "key.function": "1." points at the key on column 1, "2.SUM" at the sum
            // target, ".COUNT" at a row count with no column, and "" at nothing, so its
            // SettingSource is null.
            var outputs = AggregateConverterConfigViewModel.CreateOutputSettings(List("1.", "2.SUM", ".COUNT", ""), Columns).ToArray();

            Assert.Same(Columns[1], keys[0].Source);
            Assert.Equal("name[2] (String)", keys[0].DisplayName);
            Assert.Equal("SUM", targets[0].Function.Name);
            Assert.Null(targets[1].Function);
            Assert.IsType<AggregateConverterConfigViewModel.KeySetting>(outputs[0].SettingSource);
            // a sum is a BigDecimal whatever it adds up; the row count is an int
            Assert.EndsWith("(BigDecimal)", outputs[1].DisplayName);
            Assert.Equal(AggregateConverterUtil.GetFunction("COUNT").Message + " (int)", outputs[2].DisplayName);
            Assert.Null(outputs[3].SettingSource);

            // The round trip must match exactly, including empty parts such as "0/" and "".
            Assert.Equal(new[] { "1" }, keys.Select(k => k.GetStringValue()));
            Assert.Equal(new[] { "2/SUM", "0/" }, targets.Select(t => t.GetStringValue()));
            Assert.Equal(new[] { "1.", "2.SUM", ".COUNT", "" }, outputs.Select(o => o.GetStringValue()));
        }

        [Fact]
        public void JoinKeysAndOutputsResolveOnTheirOwnSideAndAreSavedBackAsRead()
        {
            var right = new[] { new Column { Name = "code", Index = 0, Type = "long" }, new Column { Name = "label", Index = 1, Type = "String" } };

            // A join key is "left/right", here column 0 on each side: id on the left and code on
            // the right.
            var keys = JoinConverterConfigViewModel.CreateKeySettings(List("0/0"), Columns, right).ToArray();
            // Outputs carry a side prefix: JOIN_KEY with a key pair, LEFT or RIGHT with a column
            // on that side, and ":" with neither, which resolves to no source.
            var outputs = JoinConverterConfigViewModel.CreateOutputSettings(List("JOIN_KEY:0/0", "LEFT:1", "RIGHT:1", ":"), Columns, right).ToArray();

            Assert.Same(Columns[0], keys[0].LeftSetting.Source);
            Assert.Same(right[0], keys[0].RightSetting.Source);
            // the key's type is the wider of its two columns
            Assert.Equal("id[1]/code[1] (long)", keys[0].DisplayName);
            Assert.Equal("name[2] (String)", outputs[1].DisplayName);
            Assert.Equal("label[2] (String)", outputs[2].DisplayName);
            Assert.Null(outputs[3].SettingSource);

            Assert.Equal(new[] { "0/0" }, keys.Select(k => k.GetStringValue()));
            Assert.Equal(new[] { "JOIN_KEY:0/0", "LEFT:1", "RIGHT:1", ":" }, outputs.Select(o => o.GetStringValue()));
        }

        [Fact]
        public void SortKeysAreSavedBackAsReadAndOnlyTextColumnsCarryAComparisonType()
        {
            // A sort key is "column/type/order"; "0//ASCENDING" has an empty type, and the round
            // trip keeps it empty.
            var keys = SortConverterConfigViewModel.CreateKeySettings(List("1/NUMBER/DESCENDING", "0//ASCENDING"), Columns).ToArray();
            var outputs = SortConverterConfigViewModel.CreateOutputSettings(List("2", "0"), Columns).ToArray();

            Assert.Equal(new[] { "1/NUMBER/DESCENDING", "0//ASCENDING" }, keys.Select(k => k.GetStringValue()));
            Assert.Equal(new[] { "2", "0" }, outputs.Select(o => o.SourceIndex));
            Assert.Equal(ConverterStrings.SortInOrderDescending, keys[0].OrderDisplayName);

            // a text column keeps the type it was given, and gets STRING when it has none
            keys[0].UpdateDataType();
            Assert.Equal("NUMBER", keys[0].DataType);
            keys[0].DataType = null;
            keys[0].UpdateDataType();
            Assert.Equal(SortConverterUtil.ValueSortAsTypeString, keys[0].DataType);
            // any other column compares by its own type
            keys[1].DataType = "NUMBER";
            keys[1].UpdateDataType();
            Assert.Null(keys[1].DataType);
        }

        [Fact]
        public void ASettingWhoseColumnIsGoneKeepsItsIndexShowsItMissingAndRebindsByPosition()
        {
            // Index 5 lies past the three columns, so the key has no source; the message shows
            // "6", the one-based position, while the saved value stays "5".
            var key = AggregateConverterConfigViewModel.CreateKeySettings(List("5"), Columns).Single();

            Assert.Null(key.Source);
            Assert.Equal(string.Format(ConverterConfigStrings.InputNoColumn, "6"), key.DisplayName);
            Assert.Equal("5", key.GetStringValue());

            // Adds c3, c4 and c5 at indexes 3 to 5; SetSource rebinds by index, so 5 finds c5, and
            // going back to the three columns drops it again.
            var wider = Columns.Concat(Enumerable.Range(3, 3).Select(i => new Column { Name = "c" + i, Index = i, Type = "int" })).ToList();
            key.SetSource(wider);
            Assert.Equal("c5", key.Source.Name);
            key.SetSource(Columns);
            Assert.Null(key.Source);
        }

        [Fact]
        public void EachAggregateFunctionIsOfferedOnlyForTheColumnTypesItTakes()
        {
            // For a Date column the list is exact, in this order, with no numeric functions.
            Assert.Equal(new[] { "UNIQ", "FIRST", "LAST", "FIRST_NONNULL", "LAST_NONNULL", "MIN_TEMPORAL", "MAX_TEMPORAL" },
                         AggregateConverterUtil.CreateFunctions("Date").Select(f => f.Name));
            var forInts = AggregateConverterUtil.CreateFunctions("int").Select(f => f.Name).ToArray();
            Assert.Contains("SUM", forInts);
            Assert.DoesNotContain("MIN_TEMPORAL", forInts);
            Assert.DoesNotContain("UNIQ", AggregateConverterUtil.CreateFunctions("byte[]").Select(f => f.Name));
            // MAX_NUMERICAL keeps its input type as its output type.
            Assert.Equal("long", AggregateConverterUtil.GetFunction("MAX_NUMERICAL").GetOutputType("long"));
        }

        [Fact]
        public void SelectedRowsMoveTogetherAndStopAtTheEnds()
        {
            var rows = new ObservableSettingCollection<string> { "a", "b", "c", "d", "e" };

            // "a" is already at the top and stays; "c" moves above "b", then "d" above "b", giving
            // a, c, d, b, e.
            rows.MoveUp(new[] { "a", "c", "d" });
            Assert.Equal(new[] { "a", "c", "d", "b", "e" }, rows);
            // "e" is already at the bottom and stays; "d" moves below "b", giving a, c, b, d, e.
            rows.MoveDown(new[] { "d", "e" });
            Assert.Equal(new[] { "a", "c", "b", "d", "e" }, rows);
            rows.Remove(new[] { "a", "e" });
            Assert.Equal(new[] { "c", "b", "d" }, rows);
        }
    }
}
