/*
 * Tests list fields: each entry change raises Added, Removed or Updated with its index and values.
 * A list change recorded through the model context is undone and redone as a whole, and the
 * expression form quotes each entry and separates entries with commas.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.DataObjects;
using Xunit;

namespace WebStudio.Tests.Framework
{
    public class ListFieldTests
    {
        [Fact]
        public void EntryChangesRaiseTheirEventTypeWithIndexAndValues()
        {
            var field = new StringListField("list");
            var seen = new List<string>();
            EventHandler<ListFieldValueChangedEventArgs> record =
                (s, e) => seen.Add(e.Type + " " + e.Index + " " + e.OldValue + ">" + e.NewValue);
            field.Added += record;
            field.Removed += record;
            field.Updated += record;
            var changes = 0;
            field.FieldValueChanged += (f, a) => changes++;

            field.AddEntry("x");
            field.AddEntryExpression("y");
            field[1] = "z";
            // Assigning the value already at index 1 raises nothing, and removing an absent entry
            // raises nothing either. So only four entry events and four FieldValueChanged calls
            // occur.
            field[1] = "z";
            field.RemoveEntry("x");
            field.RemoveEntry("missing");

            // A removal reports the removed value in NewValue with an empty OldValue, as "Removed
            // 0 >x" shows, while an update carries both values.
            Assert.Equal(new[] { "Added 0 >x", "Added 1 >y", "Updated 1 y>z", "Removed 0 >x" }, seen);
            Assert.Equal(4, changes);
            Assert.Equal(new[] { "z" }, field.GetEntryExpressions());
        }

        [Fact]
        public void AListChangeIsUndoneFromItsSnapshot()
        {
            var root = new ContainerModel("root");
            var context = new DataModelContext(root);
            var item = new DataModel("item");
            var field = new StringListField("list");
            item.AddField(field);
            root.Add(item);

            field.AddEntry("x");
            // One AddEntry makes one history entry, so a single Undo empties the list and Redo
            // restores "x".
            context.Undo();
            Assert.Equal(0, field.Count);
            context.Redo();
            Assert.Equal(new[] { "x" }, field.GetEntryExpressions());
        }

        [Fact]
        public void ExpressionQuotesEntriesAndParsesDoubledQuotes()
        {
            var field = new StringListField("list");
            // Each entry stands in double quotes, a doubled quote inside stands for one quote, and
            // a comma inside quotes belongs to the entry. Reading the expression back re-quotes
            // the entries the same way.
            field.Expression = "\"a\"\"b\",\"c,d\"";

            Assert.Equal(new[] { "a\"b", "c,d" }, field.GetEntryExpressions());
            Assert.Equal("\"a\"\"b\",\"c,d\"", field.Expression);
            // An unclosed quote and an unquoted entry both throw ArgumentException.
            Assert.Throws<ArgumentException>(() => field.Expression = "\"open");
            Assert.Throws<ArgumentException>(() => field.Expression = "bare");
        }
    }
}
