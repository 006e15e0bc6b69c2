/*
 * Tests the undo history and modified flags of data models. A DataModelContext built on a root
 * container records field changes of the models under it, and Undo and Redo replay those changes.
 * This covers models added before or after the context exists, and models nested in sub-containers
 * until the container is removed. Further tests cover UndoManager's return values and redo
 * discard, the index a forward move reports, how the modified flag spreads and is copied, and how
 * a boolean field parses its expression.
 */
using Sollador.DataSpider.Framework.DataObjects;
using Xunit;

namespace WebStudio.Tests.Framework
{
    public class DataModelHistoryTests
    {
        /// <summary>
        /// Builds a model with one string field "name" starting at "a". The field is handed out so
        /// tests can set and read it without looking it up.
        /// </summary>
        private static DataModel NewItem(string id, out StringField name)
        {
            var item = new DataModel(id);
            name = new StringField("name", "a");
            item.AddField(name);
            return item;
        }

        [Fact]
        public void UndoAndRedoReplayFieldChangesOfModelsUnderTheRoot()
        {
            var root = new ContainerModel("root");
            var context = new DataModelContext(root);
            var item = NewItem("item", out var name);
            root.Add(item);

            // Two changes make two history entries. The first Undo goes back to "b", the second to
            // "a", and Redo reapplies only the step from "a" to "b".
            name.TypedValue = "b";
            name.TypedValue = "c";

            context.Undo();
            Assert.Equal("b", name.TypedValue);
            context.Undo();
            Assert.Equal("a", name.TypedValue);
            context.Redo();
            Assert.Equal("b", name.TypedValue);
            // Resolve finds a model tracked by the context by its id and gives null for an id
            // nothing under the root carries.
            Assert.Same(item, context.Resolve("item"));
            Assert.Null(context.Resolve("nothing"));
        }

        [Fact]
        public void ChildrenAlreadyUnderTheRootAreTrackedToo()
        {
            var root = new ContainerModel("root");
            var item = NewItem("item", out var name);
            root.Add(item);
            // The context is made after the item was added, so this shows that existing children
            // are picked up when the context is built, not only ones added later.
            var context = new DataModelContext(root);

            name.TypedValue = "b";
            context.Undo();
            Assert.Equal("a", name.TypedValue);
            Assert.Same(item, context.Resolve("item"));
        }

        [Fact]
        public void NestedChildrenAreTrackedUntilTheirContainerIsRemoved()
        {
            var root = new ContainerModel("root");
            var context = new DataModelContext(root);
            var folder = new ContainerModel("folder");
            var before = NewItem("before", out var beforeName);
            folder.Add(before);
            // "before" is inside the folder before the folder joins the root, and "after" joins
            // the folder once it is already under the root. Both must resolve, so tracking reaches
            // nested models either way.
            root.Add(folder);
            var after = NewItem("after", out var afterName);
            folder.Add(after);

            Assert.Same(before, context.Resolve("before"));
            Assert.Same(after, context.Resolve("after"));

            afterName.TypedValue = "b";
            // Removing the folder stops tracking its children: "after" no longer resolves and the
            // change to "c" is not recorded. The single Undo therefore undoes the "a" to "b" entry
            // and leaves "a".
            root.Remove(folder);
            afterName.TypedValue = "c";

            Assert.Null(context.Resolve("after"));
            context.Undo();
            Assert.Equal("a", afterName.TypedValue);
        }

        [Fact]
        public void ANewChangeDiscardsRedoAndEmptyStacksReportFalse()
        {
            var manager = new UndoManager(new ContainerModel());
            var field = new IntField("n", 0);
            // A bare UndoManager records nothing by itself; this handler puts each field change
            // into it, as the context does for tracked models.
            field.FieldValueChanged += (f, a) => manager.Put(new FieldValueChangedHistory(f, a));

            Assert.False(manager.Undo());
            field.TypedValue = 1;
            // Setting the value it already holds adds no second entry, since one Undo already
            // empties the stack.
            field.TypedValue = 1;
            Assert.True(manager.Undo());
            Assert.False(manager.Undo());
            // After an Undo the value is 0 and a redo entry exists. The new change to 2 discards
            // it, so Redo reports false and Undo returns straight to 0.
            field.TypedValue = 2;

            Assert.False(manager.Redo());
            Assert.True(manager.Undo());
            Assert.Equal(0, field.TypedValue);
        }

        [Fact]
        public void FieldChangesMarkTheModelAndItsContainerModified()
        {
            var root = new ContainerModel("root");
            var item = NewItem("item", out var name);
            root.Add(item);
            // Clearing the root's flag also clears the child's, so a following change starts from
            // an unmodified tree.
            root.IsModified = false;
            Assert.False(item.IsModified);

            var raised = 0;
            root.ModifiedChanged += (s, e) => raised++;
            name.TypedValue = "b";

            Assert.True(item.IsModified);
            Assert.True(root.IsModified);
            // Both the item and the root become modified, yet the root raises ModifiedChanged
            // exactly once.
            Assert.Equal(1, raised);

            root.IsModified = false;
            Assert.False(item.IsModified);

            // A copy gets a new ID and starts unmodified, but keeps the field values, here "b".
            var copy = (ContainerModel)root.Copy();
            Assert.NotEqual(root.ID, copy.ID);
            Assert.False(copy.IsModified);
            Assert.Equal("b", copy[0].Fields["name"].Value);
        }

        [Fact]
        public void MovingForwardLandsAtTheAdjustedIndex()
        {
            var root = new ContainerModel("root");
            var models = new DataModel[4];
            for (int i = 0; i < models.Length; i++)
                root.Add(models[i] = new DataModel("m" + i));

            int movedTo = -1;
            root.ChildModelMoved += (s, e) => movedTo = e.Index;
            // MoveTo(3, m0) takes m0 out of index 0, so the later items shift down by one and m0
            // lands at index 2, which is also the index the event reports.
            root.MoveTo(3, models[0]);

            Assert.Equal(new[] { models[1], models[2], models[0], models[3] }, root.Children);
            Assert.Equal(2, movedTo);
        }

        [Fact]
        public void BooleanExpressionIgnoresCaseAndRejectsOtherText()
        {
            var field = new BooleanField("b", false);
            // Parsing ignores case and the expression is written back in lowercase. Text other
            // than true or false throws ArgumentException.
            field.Expression = "TRUE";
            Assert.True(field.TypedValue);
            Assert.Equal("true", field.Expression);
            Assert.Throws<System.ArgumentException>(() => field.Expression = "yes");
        }
    }
}
