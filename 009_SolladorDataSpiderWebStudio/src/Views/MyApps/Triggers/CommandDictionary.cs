/*
 * Builds a fixed table of menu commands for a trigger list and hands them out either by key or as
 * filtered arrays. The constructor fills the table, and each command forwards its execution to the
 * IMyTriggers instance passed in, so all entries act on the same target. Create-trigger entries
 * carry a module name. The two array properties drop any create-trigger entry whose module the
 * trigger service reports as unlicensed, while other command types always pass. The nested classes
 * differ only in label, starting state and which IMyTriggers method their handler calls.
 */
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Triggers;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.Explorer;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Triggers
{
    public class CommandDictionary : ICommandDictionary
    {
        /// <summary>
        /// One command per CommandKey, filled by InitCommands during construction.
        /// </summary>
        private readonly Dictionary<CommandKey, MenuCommand> commands = new Dictionary<CommandKey, MenuCommand>();


        public CommandDictionary(IMyTriggers myTriggers)
        {
            // Commands are created up front here, so every later lookup is a plain dictionary
            // read, and a key not registered in InitCommands has no entry.
            InitCommands(myTriggers);
        }


        public MenuCommand this[CommandKey key]
        {
            get
            {
                // The explicit check replaces the dictionary's own exception so that the message
                // names the missing key. For example, it would read "key=Open" if Open had not
                // been registered.
                if (!commands.ContainsKey(key))
                {
                    throw new KeyNotFoundException(string.Format("key={0}", key));
                }
                return commands[key];
            }
            // Uses Add, so assigning a key that already exists throws ArgumentException instead of
            // replacing the earlier command.
            private set { commands.Add(key, value); }
        }

        public MenuCommand[] CreateTriggerCommands
        {
            get
            {
                // Recomputed on every read: the values are copied into a new array and filtered by
                // the predicate, which keeps a command only if it is a CreateTriggerCommand whose
                // module is licensed at that moment, so a licence change shows up on the next
                // access.
                return ArrayUtil.Filter(commands.Values
                    .ToArray(),
                    command => command is CreateTriggerCommand && IsLicensed(command));
            }
        }

        public MenuCommand[] Commands
        {
            get
            {
                // Same as CreateTriggerCommands but without the type test, so non-create commands
                // are always included and only unlicensed create-trigger commands are left out.
                return ArrayUtil.Filter(commands.Values
                    .ToArray(),
                    command => IsLicensed(command));
            }
        }

        /// <summary>
        /// Only create-trigger commands are subject to licensing. The decision is handed to
        /// ITriggerService using the module name, e.g. "ftp_trigger", and the service is fetched
        /// from the studio context on each call rather than cached.
        /// </summary>
        private bool IsLicensed(MenuCommand menuCommand)
        {
            if (menuCommand is CreateTriggerCommand)
            {
                var command = (CreateTriggerCommand)menuCommand;
                var triggerService = Studio.StudioContext.GetService<ITriggerService>();
                return triggerService.IsLicensed(command.ModuleName);
            }
            else
            {
                return true;
            }
        }

        private void InitCommands(IMyTriggers myTriggers)
        {
            // Assigns through the dictionary's own indexer, so a key listed twice would keep only
            // its last command instead of throwing as Add would.
            commands[CommandKey.Open] = new OpenCommand(myTriggers);
            // Each module name string is what IsLicensed passes to the trigger service and what
            // CreateTrigger receives. The label is what the menu shows and what the Description
            // text is built from.
            commands[CommandKey.CreateScheduleTrigger] = new CreateTriggerCommand(myTriggers, "schedule_trigger", MyTriggersStrings.ScheruleTriggerLabel);
            commands[CommandKey.CreateFileTrigger] = new CreateTriggerCommand(myTriggers, "file_trigger", MyTriggersStrings.FileTriggerLabel);
            commands[CommandKey.CreateHttpTrigger] = new CreateTriggerCommand(myTriggers, "http_trigger", MyTriggersStrings.HttpTriggerLabel);
            commands[CommandKey.CreateWebServicesTrigger] = new CreateTriggerCommand(myTriggers, "webservices_trigger", MyTriggersStrings.WebServicesTriggerLabel);
            commands[CommandKey.CreateDatabaseTrigger] = new CreateTriggerCommand(myTriggers, "database_trigger", MyTriggersStrings.DBTriggerLabel);
            commands[CommandKey.CreateFtpTrigger] = new CreateTriggerCommand(myTriggers, "ftp_trigger", MyTriggersStrings.FTPTriggerLabel);
            commands[CommandKey.CreateHulftTrigger] = new CreateTriggerCommand(myTriggers, "hulft_trigger", MyTriggersStrings.HulftTriggerLabel);
            commands[CommandKey.CreateHulftScriptTrigger] = new CreateTriggerCommand(myTriggers, "hulftscript_trigger", MyTriggersStrings.HulftScriptTriggerLabel);
            commands[CommandKey.CreateSapTrigger] = new CreateTriggerCommand(myTriggers, "sap_trigger", MyTriggersStrings.SapTriggerLabel);
            commands[CommandKey.CreateSapBcTrigger] = new CreateTriggerCommand(myTriggers, "sapbc_trigger", MyTriggersStrings.SapBcTriggerLabel);
            commands[CommandKey.CreateAmazonKinesisTrigger] = new CreateTriggerCommand(myTriggers, "amazon_kinesis_trigger", MyTriggersStrings.AmazonKinesisTriggerLabel);
            commands[CommandKey.CreateAppFabricTrigger] = new CreateTriggerCommand(myTriggers, "appfabric_trigger", MyTriggersStrings.AppFabricTriggerLabel);
            commands[CommandKey.EnterEditMode] = new ChangeNameCommand(myTriggers);
            commands[CommandKey.Delete] = new DeleteCommand(myTriggers);
            commands[CommandKey.Close] = new CloseCommand(myTriggers);
            commands[CommandKey.Copy] = new CopyCommand(myTriggers);
            commands[CommandKey.Paste] = new PasteCommand(myTriggers);
            commands[CommandKey.SelectAll] = new SelectAllCommand(myTriggers);
            commands[CommandKey.Refresh] = new RefreshCommand(myTriggers);
            commands[CommandKey.Enable] = new EnableCommand(myTriggers);
            commands[CommandKey.Disable] = new DisableCommand(myTriggers);
            commands[CommandKey.Suspend] = new SuspendCommand(myTriggers);
            commands[CommandKey.XmlLogNotice] = new XmlLogLevelCommand(myTriggers, "NOTICE", MyTriggersStrings.NoticeLabel);
            commands[CommandKey.XmlLogInfo] = new XmlLogLevelCommand(myTriggers, "INFO", MyTriggersStrings.InfoLabel);
            commands[CommandKey.XmlLogFinfo] = new XmlLogLevelCommand(myTriggers, "FINFO", MyTriggersStrings.FinfoLabel);
            commands[CommandKey.XmlLogFinest] = new XmlLogLevelCommand(myTriggers, "FINEST", MyTriggersStrings.FinestLabel);
            commands[CommandKey.XmlLogDebug] = new XmlLogLevelCommand(myTriggers, "DEBUG", MyTriggersStrings.DebugLabel);
            // Null is passed as the level for the disabled entry, so SetLogLevel receives null
            // when this command runs.
            commands[CommandKey.XmlLogDisabled] = new XmlLogLevelCommand(myTriggers, null, MyTriggersStrings.DisabledLabel);
        }


        /// <summary>
        /// Gives each command the IMyTriggers target it acts on. Subclasses set Label and subscribe
        /// to ExecuteInvoked in their constructors.
        /// </summary>
        public abstract class BaseCommand : MenuCommand
        {
            protected readonly IMyTriggers myTriggers;


            public BaseCommand(IMyTriggers myTriggers)
            {
                this.myTriggers = myTriggers;
            }
        }

        /// <summary>
        /// Public so that callers can test for this type and read ModuleName and Description. The
        /// licence filtering in this class keys on this exact type.
        /// </summary>
        public class CreateTriggerCommand : BaseCommand, IGeneralTask
        {
            private readonly string moduleName;
            private readonly string moduleLabel;


            public CreateTriggerCommand(IMyTriggers myTriggers, string moduleName, string moduleLabel)
                : base(myTriggers)
            {
                this.moduleName = moduleName;
                this.moduleLabel = moduleLabel;

                Label = moduleLabel;
                // The handler captures the constructor arguments, so executing always creates a
                // trigger for this module with this label.
                ExecuteInvoked += (o, e) => myTriggers.CreateTrigger(moduleName, moduleLabel);
            }


            /// <summary>
            /// Built on each read by inserting the module label into the resource format string.
            /// </summary>
            public string Description { get { return string.Format(MyTriggersStrings.MenuCreateTriggerDescription, moduleLabel); } }

            public string ModuleName { get { return moduleName; } }
        }

        private class OpenCommand : BaseCommand
        {
            public OpenCommand(IMyTriggers myTriggers)
                : base(myTriggers)
            {
                Label = MyTriggersStrings.MenuOpenLabel;
                ExecuteInvoked += (o, e) => myTriggers.Open();
            }
        }

        private class DeleteCommand : BaseCommand
        {
            public DeleteCommand(IMyTriggers myTriggers)
                : base(myTriggers)
            {
                Label = MyTriggersStrings.MenuDeleteLabel;
                ExecuteInvoked += (o, e) => myTriggers.Delete();
            }
        }

        private class ChangeNameCommand : BaseCommand
        {
            public ChangeNameCommand(IMyTriggers myTriggers)
                : base(myTriggers)
            {
                Label = MyTriggersStrings.MenuRenameLabel;
                ExecuteInvoked += (o, e) => myTriggers.EnterEditMode();
            }
        }

        private class CloseCommand : BaseCommand
        {
            public CloseCommand(IMyTriggers myTriggers)
                : base(myTriggers)
            {
                Label = MyTriggersStrings.MenuCloseLabel;
                ExecuteInvoked += (o, e) => myTriggers.Close();
            }
        }

        private class SelectAllCommand : BaseCommand
        {
            public SelectAllCommand(IMyTriggers myTriggers)
                : base(myTriggers)
            {
                Label = MenuStrings.SelectAll;
                ExecuteInvoked += (o, e) => myTriggers.SelectAll();
            }
        }

        private class CopyCommand : BaseCommand
        {
            public CopyCommand(IMyTriggers myTrigger)
                : base(myTrigger)
            {
                Label = MenuStrings.Copy;
                ExecuteInvoked += (o, e) => myTrigger.Copy();
            }
        }

        private class PasteCommand : BaseCommand
        {
            public PasteCommand(IMyTriggers myTrigger)
                : base(myTrigger)
            {
                Label = MenuStrings.Paste;
                // Starts disabled, unlike the other commands here, which keep whatever MenuCommand
                // sets by default.
                IsEnabled = false;
                ExecuteInvoked += (o, e) => myTrigger.Paste();
            }
        }

        private class RefreshCommand : BaseCommand
        {
            public RefreshCommand(IMyTriggers myTrigger)
                : base(myTrigger)
            {
                Label = MenuStrings.Refresh;
                ExecuteInvoked += (o, e) => myTrigger.Refresh();
            }
        }

        /// <summary>
        /// Enable and Disable both call SetEnabled and differ only in the flag they pass.
        /// </summary>
        private class EnableCommand : BaseCommand
        {
            public EnableCommand(IMyTriggers myTrigger)
                : base(myTrigger)
            {
                Label = MyTriggersStrings.MenuEnableLabel;
                ExecuteInvoked += (o, e) => myTrigger.SetEnabled(true);
            }
        }

        private class DisableCommand : BaseCommand
        {
            public DisableCommand(IMyTriggers myTrigger)
                : base(myTrigger)
            {
                Label = MyTriggersStrings.MenuDisableLabel;
                ExecuteInvoked += (o, e) => myTrigger.SetEnabled(false);
            }
        }

        private class XmlLogLevelCommand : BaseCommand
        {
            public XmlLogLevelCommand(IMyTriggers myTrigger, string level, string label)
                : base(myTrigger)
            {
                Label = label;
                // The level string, e.g. "DEBUG", is captured per instance, so all six log-level
                // entries share this one class.
                ExecuteInvoked += (o, e) => myTrigger.SetLogLevel(level);
            }
        }

        private class SuspendCommand : BaseCommand
        {
            public SuspendCommand(IMyTriggers myTrigger)
                : base(myTrigger)
            {
                Label = MyTriggersStrings.MenuSuspendLabel;
                ExecuteInvoked += (o, e) => myTrigger.Suspend();
            }
        }
    }
}
