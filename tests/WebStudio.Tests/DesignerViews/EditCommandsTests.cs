/*
 * Runs the cut, copy, paste and delete commands against a string list container that stands in for
 * an editor. Two command sets share one clipboard, so a cut in one container can be pasted into
 * the other, and the tests follow what the clipboard holds after each step. A second test checks
 * that disabling the command set disables its commands.
 */
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.WebStudio.Designer.Views;
using Xunit;

namespace WebStudio.Tests.DesignerViews
{
    /// <summary>
    /// The edit commands that the designer's Cut, Copy, Paste and Delete menus run on the active
    /// editor. The editors' own containers hold WPF-positioned icons, so a list of names stands in
    /// for one here.
    /// </summary>
    public class EditCommandsTests
    {
        /// <summary>
        /// Items is the container's content and Selected its selection; copy, cut and delete depend
        /// only on there being a selection, and paste accepts any non-empty list whether it came
        /// from a cut or a copy.
        /// </summary>
        private sealed class Names : ICopyableItemContainer<string>
        {
            public readonly List<string> Items = new List<string>();
            public readonly List<string> Selected = new List<string>();
            public bool CanCopy() { return Selected.Count > 0; }
            public bool CanCut() { return Selected.Count > 0; }
            public bool CanDelete() { return Selected.Count > 0; }
            public bool CanPaste(string[] nodes, bool fromCut) { return nodes.Length > 0; }
            public string[] GetCopyableItems() { return Selected.ToArray(); }
            public void Paste(string[] nodes) { Items.AddRange(nodes); }
            /// <summary>
            /// RemoveAll drops every matching entry, so deleting "read" removes both copies pasted
            /// later.
            /// </summary>
            public void Delete(string[] nodes) { Items.RemoveAll(nodes.Contains); }
            public void DeleteSelectedItems() { Delete(Selected.ToArray()); Selected.Clear(); }
            public string[] GetSelectedItems() { return Selected.ToArray(); }
        }

        [Fact]
        public void CutItemsMoveOnPasteAndDeletingWhatIsOnTheClipboardEmptiesIt()
        {
            // Both command sets share this clipboard, which is how a cut in one container reaches
            // the other.
            var clipboard = new Clipboard<ICopyableItemContainer<string>, string>();
            var from = new Names();
            var to = new Names();
            from.Items.AddRange(new[] { "read", "write" });
            from.Selected.Add("read");
            var fromCommands = new EditCommands<string>(from, clipboard);
            var toCommands = new EditCommands<string>(to, clipboard);

            // A cut only fills the clipboard; the item leaves its source when it is pasted.
            fromCommands.CutCommand.Execute(null);
            Assert.Equal(new[] { "read", "write" }, from.Items);
            // Pasting a cut removes the item from its source and empties the clipboard, which
            // leaves paste disabled.
            toCommands.PasteCommand.Execute(null);
            Assert.Equal(new[] { "write" }, from.Items);
            Assert.Equal(new[] { "read" }, to.Items);
            Assert.Empty(clipboard.Items);
            Assert.False(toCommands.PasteCommand.IsEnabled);

            // A copy stays on the clipboard after a paste, until what it holds is deleted.
            to.Selected.Add("read");
            toCommands.CopyCommand.Execute(null);
            toCommands.PasteCommand.Execute(null);
            Assert.Equal(new[] { "read", "read" }, to.Items);
            Assert.Equal(new[] { "read" }, clipboard.Items);
            // The selection still holds "read", which is also on the clipboard, so deleting it
            // clears the clipboard.
            toCommands.DeleteCommand.Execute(null);
            Assert.Empty(clipboard.Items);
        }

        [Fact]
        public void ALockedEditorOffersNoEditCommands()
        {
            var names = new Names();
            names.Selected.Add("read");
            // Disabling the command set turns off its commands even though an item is selected.
            var commands = new EditCommands<string>(names, new Clipboard<ICopyableItemContainer<string>, string>()) { IsEnabled = false };

            Assert.False(commands.CutCommand.IsEnabled);
            Assert.False(commands.DeleteCommand.IsEnabled);
        }
    }
}
