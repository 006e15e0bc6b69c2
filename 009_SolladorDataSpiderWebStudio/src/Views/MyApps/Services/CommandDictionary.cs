/*
 * Builds the menu commands for the services view and looks them up by key. The constructor creates
 * one command per key. Each is a nested BaseCommand subclass that sets its label and, when
 * executed, forwards to a single method on the shared IMyServices instance. The indexer throws a
 * KeyNotFoundException naming the key for any key that was not registered. Commands returns a
 * fresh array of all commands.
 */
using Sollador.DataSpider.WebStudio.Resources.MyApps.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Services
{
    public class CommandDictionary : Explorer.ICommandDictionary
    {
        private readonly Dictionary<CommandKey, MenuCommand> commands = new Dictionary<CommandKey, MenuCommand>();

        public CommandDictionary(IMyServices myServices)
        {
            InitCommands(myServices);
        }

        /// <summary>
        /// The key is checked first so the exception message includes it. An unregistered key k
        /// yields the message "key=k".
        /// </summary>
        public MenuCommand this[CommandKey key]
        {
            get
            {
                if (!commands.ContainsKey(key)) {
                    throw new KeyNotFoundException(string.Format("key={0}", key));
                }
                return commands[key];
            }
            // This adds rather than overwrites, so assigning a key twice through this setter
            // throws an ArgumentException.
            private set { commands.Add(key, value); }
        }

        public MenuCommand[] Commands
        {
            get
            {
                // A new array is built on each call, so callers can change it without touching the
                // dictionary. Its order is whatever the dictionary enumerates.
                var array = new MenuCommand[commands.Count];
                commands.Values.CopyTo(array, 0);
                return array;
            }
        }

        private void InitCommands(IMyServices myServices)
        {
            // These use the dictionary's own indexer, not the private setter, so a repeated key
            // would replace the earlier command instead of throwing.
            commands[CommandKey.Delete] = new DeleteCommand(myServices);
            commands[CommandKey.Rename] = new RenameCommand(myServices);
            commands[CommandKey.ShowProperty] = new ShowPropertyCommand(myServices);
            commands[CommandKey.Close] = new CloseCommand(myServices);
            commands[CommandKey.Clone] = new CloneCommand(myServices);
            commands[CommandKey.SelectAll] = new SelectAllCommand(myServices);
            commands[CommandKey.Refresh] = new RefreshCommand(myServices);
        }

        /// <summary>
        /// Keeps the services reference for subclasses. Each subclass attaches its action to
        /// ExecuteInvoked in its own constructor.
        /// </summary>
        abstract class BaseCommand : MenuCommand
        {
            protected readonly IMyServices myServices;

            public BaseCommand(IMyServices myServices)
            {
                this.myServices = myServices;
            }
        }

        class DeleteCommand : BaseCommand
        {
            public DeleteCommand(IMyServices myServices)
                : base(myServices)
            {
                Label = MyServicesStrings.MenuDeleteLabel;
                ExecuteInvoked += delegate { myServices.Delete(); };
            }
        }

        class RenameCommand : BaseCommand
        {
            public RenameCommand(IMyServices myServices)
                : base(myServices)
            {
                Label = MyServicesStrings.MenuRenameLabel;
                // Rename calls EnterEditMode rather than a method that renames directly.
                ExecuteInvoked += delegate { myServices.EnterEditMode(); };
            }
        }

        class ShowPropertyCommand : BaseCommand
        {
            public ShowPropertyCommand(IMyServices myServices)
                : base(myServices)
            {
                Label = MyServicesStrings.MenuShowPropertyLabel;
                ExecuteInvoked += delegate { myServices.ShowProperty(); };
            }
        }

        class CloseCommand : BaseCommand
        {
            public CloseCommand(IMyServices myServices)
                : base(myServices)
            {
                Label = MyServicesStrings.MenuCloseLabel;
                ExecuteInvoked += delegate { myServices.Close(); };
            }
        }

        class CloneCommand : BaseCommand
        {
            public CloneCommand(IMyServices myServices)
                : base(myServices)
            {
                Label = MyServicesStrings.MenuCloneLabel;
                ExecuteInvoked += delegate { myServices.Clone(); };
            }
        }

        class SelectAllCommand : BaseCommand
        {
            public SelectAllCommand(IMyServices myServices)
                : base(myServices)
            {
                // Select all and refresh take their labels from the shared menu strings rather
                // than the services strings.
                Label = Resources.Controls.MenuStrings.SelectAll;
                ExecuteInvoked += delegate { myServices.SelectAll(); };
            }
        }

        class RefreshCommand : BaseCommand
        {
            public RefreshCommand(IMyServices myServices)
                : base(myServices)
            {
                Label = Resources.Controls.MenuStrings.Refresh;
                ExecuteInvoked += delegate { myServices.Refresh(); };
            }
        }
    }
}
