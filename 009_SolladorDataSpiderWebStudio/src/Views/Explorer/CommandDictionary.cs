/*
 * Builds the explorer's fixed set of menu commands, keyed by CommandKey, and ties each one to the
 * single IExplorer passed to the constructor. The constructor fills the dictionary once through
 * InitCommands, and no shown code adds entries after that; callers read commands through the
 * Commands array or the key indexer. Each command is a private nested class derived from
 * BaseCommand. Its constructor sets a localized Label and attaches an ExecuteInvoked handler that
 * forwards to exactly one explorer method, so choosing a menu item runs that method on the
 * captured explorer.
 */
using System;
using System.Windows.Automation.Peers;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Views.Explorer
{
    using System.Collections.Generic;
    using WebStudio.Resources.Explorer;

    public class CommandDictionary : ICommandDictionary
    {
        /// <summary>
        /// One entry per CommandKey, all written by InitCommands. Lookups depend on every key a
        /// caller uses being registered there.
        /// </summary>
        private readonly Dictionary<CommandKey, MenuCommand> commands = new Dictionary<CommandKey, MenuCommand>();

        public CommandDictionary(IExplorer explorer)
        {
            // Commands exist as soon as construction ends. Any key that InitCommands does not
            // register makes the indexer throw rather than return null.
            this.InitCommands(explorer);
        }

        /// <summary>
        /// Gets an array of the Commands.
        /// </summary>
        public MenuCommand[] Commands
        {
            get
            {
                // Sizing the array from Count makes CopyTo fill it exactly. Each call returns a
                // new array, so a caller can reorder or clear it without touching the dictionary.
                // The elements are still the same command objects. Their order follows Dictionary
                // enumeration, which the Dictionary class does not promise matches insertion
                // order.
                var res = new MenuCommand[this.commands.Count];
                this.commands.Values.CopyTo(res, 0);
                return res;
            }
        }

        /// <summary>
        /// 指定の<see cref="CommandKey"/>に対応するコマンドを取得する。
        /// </summary>
        public MenuCommand this[CommandKey key]
        {
            get
            {
                // The explicit check lets the exception message name the missing key, for example
                // "key=Mount".
                if (!this.commands.ContainsKey(key))
                    throw new System.Collections.Generic.KeyNotFoundException(string.Format("key={0}", key));
                return this.commands[key];
            }
            // Add throws ArgumentException on a duplicate key. InitCommands writes through the
            // dictionary's own indexer instead, which replaces an existing entry without error.
            private set { this.commands.Add(key, value); }
        }

        /// <summary>
        /// Registers 19 commands, one per key from Open through Help. Every command receives the
        /// same explorer instance.
        /// </summary>
        private void InitCommands(IExplorer explorer)
        {
            this.commands[CommandKey.Open] = new OpenCommand(explorer);
            this.commands[CommandKey.CreateDirectory] = new CreateDirectoryCommand(explorer);
            this.commands[CommandKey.CreateTextFile] = new CreateTextFileCommand(explorer);
            this.commands[CommandKey.CreateXmlFile] = new CreateXamlFileCommand(explorer);
            this.commands[CommandKey.Delete] = new DeleteCommand(explorer);
            this.commands[CommandKey.Rename] = new RenameCommand(explorer);
            this.commands[CommandKey.Lock] = new LockCommand(explorer);
            this.commands[CommandKey.Unlock] = new UnlockCommand(explorer);
            this.commands[CommandKey.Download] = new DownloadCommand(explorer);
            this.commands[CommandKey.Upload] = new UploadCommand(explorer);
            this.commands[CommandKey.ShowProperty] = new ShowPropertyCommand(explorer);
            this.commands[CommandKey.Close] = new CloseCommand(explorer);
            this.commands[CommandKey.Cut] = new CutCommand(explorer);
            this.commands[CommandKey.Copy] = new CopyCommand(explorer);
            this.commands[CommandKey.Paste] = new PasteCommand(explorer);
            this.commands[CommandKey.SelectAll] = new SelectAllCommand(explorer);
            this.commands[CommandKey.Refresh] = new RefreshCommand(explorer);
            this.commands[CommandKey.Mount] = new MountCommand(explorer);
            this.commands[CommandKey.Help] = new HelpCommand(explorer);
        }

        /// <summary>
        /// Keeps the explorer in a protected field for subclasses. The shown handlers capture the
        /// constructor parameter rather than this field, but both refer to the same object.
        /// </summary>
        private abstract class BaseCommand : MenuCommand
        {
            protected readonly IExplorer explorer;

            public BaseCommand(IExplorer explorer)
            {
                this.explorer = explorer;
            }
        }

        /// <summary>
        /// 開くコマンド
        /// </summary>
        private class OpenCommand : BaseCommand
        {
            public OpenCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = ExplorerStrings.MenuOpenLabel;
                // The handler ignores its sender and event arguments. Each invocation simply calls
                // Open on the explorer.
                this.ExecuteInvoked += (o, e) => explorer.Open();
            }
        }

        /// <summary>
        /// 作成-ディレクトリコマンド
        /// </summary>
        private class CreateDirectoryCommand : BaseCommand
        {
            public CreateDirectoryCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = ExplorerStrings.MenuDirectoryLabel;
                // Like the other create commands, this only forwards to the explorer. Where the
                // new item is created is decided by the explorer, not here.
                this.ExecuteInvoked += (o, e) => explorer.CreateDirectory();
            }
        }

        /// <summary>
        /// 作成-テキストファイルコマンド
        /// </summary>
        private class CreateTextFileCommand : BaseCommand
        {
            public CreateTextFileCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = ExplorerStrings.MenuTextFileLabel;
                this.ExecuteInvoked += (o, e) => explorer.CreateTextFile();
            }
        }

        /// <summary>
        /// 作成-Xmlファイルコマンド
        /// </summary>
        private class CreateXamlFileCommand : BaseCommand
        {
            public CreateXamlFileCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = ExplorerStrings.MenuXmlFileLabel;
                // Bound to the CreateXmlFile key in InitCommands, and it calls the explorer's
                // CreateXmlFile.
                this.ExecuteInvoked += (o, e) => explorer.CreateXmlFile();
            }
        }

        /// <summary>
        /// 削除コマンド
        /// </summary>
        private class DeleteCommand : BaseCommand
        {
            public DeleteCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = ExplorerStrings.MenuDeleteLabel;
                this.ExecuteInvoked += (o, e) => explorer.Delete();
            }
        }

        /// <summary>
        /// 名前の変更コマンド
        /// </summary>
        private class RenameCommand : BaseCommand
        {
            public RenameCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = ExplorerStrings.MenuRenameLabel;
                // Rename does not change the name itself. It switches the explorer into edit mode,
                // where the new name is entered.
                this.ExecuteInvoked += (o, e) => explorer.EnterEditMode();
            }
        }

        /// <summary>
        /// ロックコマンド
        /// </summary>
        private class LockCommand : BaseCommand
        {
            public LockCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = ExplorerStrings.MenuLockLabel;
                // Lock and Unlock are separate commands with separate handlers. Nothing in this
                // class enables or disables one based on the other's state.
                this.ExecuteInvoked += (o, e) => explorer.Lock();
            }
        }

        /// <summary>
        /// ロック解除コマンド
        /// </summary>
        private class UnlockCommand : BaseCommand
        {
            public UnlockCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = ExplorerStrings.MenuUnlockLabel;
                this.ExecuteInvoked += (o, e) => explorer.Unlock();
            }
        }

        /// <summary>
        /// ダウンロードコマンド
        /// </summary>
        private class DownloadCommand : BaseCommand
        {
            public DownloadCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = ExplorerStrings.MenuDownloadLabel;
                // Download and Upload pass no arguments. Any choice of files or target is left to
                // the explorer's own methods.
                this.ExecuteInvoked += (o, e) => explorer.Download();
            }
        }

        /// <summary>
        /// アップロードコマンド
        /// </summary>
        private class UploadCommand : BaseCommand
        {
            public UploadCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = ExplorerStrings.MenuUploadLabel;
                this.ExecuteInvoked += (o, e) => explorer.Upload();
            }
        }

        /// <summary>
        /// プロパティ表示コマンド
        /// </summary>
        private class ShowPropertyCommand : BaseCommand
        {
            public ShowPropertyCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = ExplorerStrings.MenuPropertiesLabel;
                this.ExecuteInvoked += (o, e) => explorer.ShowProperty();
            }
        }

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        private class CloseCommand : BaseCommand
        {
            public CloseCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = ExplorerStrings.MenuCloseLabel;
                // Close forwards to the explorer like the other commands; this class does no
                // cleanup of its own.
                this.ExecuteInvoked += (o, e) => explorer.Close();
            }
        }

        /// <summary>
        /// 切り取りコマンド
        /// </summary>
        private class CutCommand : BaseCommand
        {
            public CutCommand(IExplorer explorer)
                : base(explorer)
            {
                // Cut, Copy, Paste, SelectAll, Refresh and Help take their labels from the shared
                // MenuStrings resources. The other commands use the explorer-specific
                // ExplorerStrings.
                this.Label = MenuStrings.Cut;
                this.ExecuteInvoked += (o, e) => explorer.Cut();
            }
        }

        /// <summary>
        /// コピーコマンド
        /// </summary>
        private class CopyCommand : BaseCommand
        {
            public CopyCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = MenuStrings.Copy;
                this.ExecuteInvoked += (o, e) => explorer.Copy();
            }
        }

        /// <summary>
        /// 貼り付けコマンド
        /// </summary>
        private class PasteCommand : BaseCommand
        {
            public PasteCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = MenuStrings.Paste;
                // Paste starts disabled, and nothing in this file sets IsEnabled back to true.
                // Until other code enables it, the menu shows it greyed out.
                this.IsEnabled = false;
                this.ExecuteInvoked += (o, e) => explorer.Paste();
            }
        }

        /// <summary>
        /// すべて選択コマンド
        /// </summary>
        private class SelectAllCommand : BaseCommand
        {
            public SelectAllCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = MenuStrings.SelectAll;
                this.ExecuteInvoked += (o, e) => explorer.SelectAll();
            }
        }

        /// <summary>
        /// 更新コマンド
        /// </summary>
        private class RefreshCommand : BaseCommand
        {
            public RefreshCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = MenuStrings.Refresh;
                // Refresh asks the explorer to reload its view. The command keeps no cached state
                // that would also need clearing.
                this.ExecuteInvoked += (o, e) => explorer.Refresh();
            }
        }

        /// <summary>
        /// マウントコマンド
        /// </summary>
        private class MountCommand : BaseCommand
        {
            public MountCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = ExplorerStrings.MenuMountLabel;
                // Mount has its own ExplorerStrings label and forwards straight to the explorer's
                // Mount method.
                this.ExecuteInvoked += (o, e) => explorer.Mount();
            }
        }
        
        
        /// <summary>
        /// ヘルプコマンド
        /// </summary>
        private class HelpCommand : BaseCommand
        {
            public HelpCommand(IExplorer explorer)
                : base(explorer)
            {
                this.Label = MenuStrings.Help;
                // The Help key is served by the explorer's ShowHelp method.
                this.ExecuteInvoked += (o, e) => explorer.ShowHelp();
            }
        }
    }
}
