/*
 * Builds the editor's menu commands and stores each one by CommandKey for lookup through the
 * indexer; each is a MenuCommand whose ExecuteInvoked handler calls one ITextEditor method. Seven
 * fixed commands are registered once in the constructor. One extra command per name in
 * editor.CharsetNames is kept in a separate list, so the editor's charset names must already be
 * available when this is constructed.
 */
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.WebStudio.Resources.Explorer.Editor;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Views.Explorer.Editor
{
    public class Commands
    {
        /// <summary>
        /// Filled only by the private indexer setter during construction, and nothing removes
        /// entries, so a key that resolves once always resolves.
        /// </summary>
        private readonly Dictionary<CommandKey, MenuCommand> commandDictionary = new Dictionary<CommandKey, MenuCommand>();
        private readonly List<MenuCommand> charsetChangeCommands = new List<MenuCommand>();

        public Commands(ITextEditor editor)
        {
            InitCommands(editor);
        }

        public MenuCommand this[CommandKey key]
        {
            get
            {
                // An unregistered key fails with a message naming the key, not with the bare
                // dictionary exception.
                if (!commandDictionary.ContainsKey(key))
                {
                    throw new KeyNotFoundException(string.Format("key={0}", key));
                }
                return commandDictionary[key];
            }
            // Uses Add, so registering the same key twice throws instead of replacing the first
            // command.
            private set { commandDictionary.Add(key, value); }
        }

        public MenuCommand[] CharsetChangeCommands
        {
            // Returns a new array on each call, so callers cannot add to or reorder the internal
            // list.
            get { return charsetChangeCommands.ToArray(); }
        }

        private void InitCommands(ITextEditor editor)
        {
            var menuNew = new MenuCommand()
            {
                Label = TextEditorStrings.MenuNewLabel
            };
            menuNew.ExecuteInvoked += (o, e) => editor.OpenNew();
            this[CommandKey.New] = menuNew;

            var menuOpen = new MenuCommand()
            {
                Label = TextEditorStrings.MenuOpenLabel
            };
            menuOpen.ExecuteInvoked += (o, e) => editor.Open();
            this[CommandKey.Open] = menuOpen;

            var menuSave = new MenuCommand()
            {
                Label = TextEditorStrings.MenuSaveLabel
            };
            menuSave.ExecuteInvoked += (o, e) => editor.Save();
            this[CommandKey.Save] = menuSave;

            var menuSaveAs = new MenuCommand()
            {
                Label = TextEditorStrings.MenuSaveAsLabel
            };
            menuSaveAs.ExecuteInvoked += (o, e) => editor.SaveAs();
            this[CommandKey.SaveAs] = menuSaveAs;

            var menuReload = new MenuCommand()
            {
                Label = TextEditorStrings.MenuReloadLabel
            };
            menuReload.ExecuteInvoked += (o, e) => editor.Reload();
            this[CommandKey.Reload] = menuReload;

            var menuClose = new MenuCommand()
            {
                Label = TextEditorStrings.MenuCloseLabel
            };
            menuClose.ExecuteInvoked += (o, e) => { editor.CloseEditor(); };
            this[CommandKey.Close] = menuClose;

            var menuSelectAll = new MenuCommand()
            {
                Label = MenuStrings.SelectAll
            };
            menuSelectAll.ExecuteInvoked += (o, e) => editor.SelectAll();
            this[CommandKey.SelectAll] = menuSelectAll;

            foreach (var charsetName in editor.CharsetNames)
            {
                var command = new MenuCommand()
                {
                    Label = charsetName
                };
                // The handler reads command.Label when the item is executed, so the charset passed
                // is whatever label the command has at that moment; each iteration's lambda
                // captures its own command.
                command.ExecuteInvoked += (o, e) => editor.ChangeCharset(command.Label);
                charsetChangeCommands.Add(command);
            }
        }
    }
}
