/*
 * Builds the set of menu commands for the My Projects view and hands them out by key. The
 * constructor fills a private dictionary that maps CommandKey to MenuCommand. Each nested command
 * keeps the IMyProjects it was given, sets its label, and forwards ExecuteInvoked to one
 * IMyProjects method. Callers fetch a single command through the indexer or all of them through
 * Commands. Which commands exist is fixed at construction, so whether the share command is present
 * depends on AllowShareProject at that moment.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.Util;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.Explorer;
using Sollador.DataSpider.WebStudio.Views.Util;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects
{
    public class CommandDictionary : ICommandDictionary
    {
        /// <summary>
        /// Filled only while the constructor runs. A key that is absent here, such as ShareProject
        /// when sharing was not allowed, makes the indexer throw.
        /// </summary>
        private readonly Dictionary<CommandKey, MenuCommand> commands = new Dictionary<CommandKey, MenuCommand>();

        public CommandDictionary(IMyProjects myProjects)
        {
            InitCommands(myProjects);
        }

        public MenuCommand this[CommandKey key]
        {
            get
            {
                // A missing key throws KeyNotFoundException with the key in its message instead of
                // returning null, so asking for a command that was never registered fails at once.
                if (!commands.ContainsKey(key))
                {
                    throw new KeyNotFoundException(string.Format("key={0}", key));
                }
                return commands[key];
            }
            // The private setter uses Add, so it would throw ArgumentException for a key that is
            // already present. InitCommands writes to the dictionary directly and does not go
            // through this setter.
            private set { commands.Add(key, value); }
        }

        /// <summary>
        /// Each call returns a new array of the registered commands, so a caller that overwrites
        /// entries in it leaves the dictionary unchanged.
        /// </summary>
        public MenuCommand[] Commands
        {
            get
            {
                var clone = new MenuCommand[commands.Count];
                commands.Values.CopyTo(clone, 0);
                return clone;
            }
        }

        /// <summary>
        /// 명령어를 초기화합니다.
        /// </summary>
        private void InitCommands(IMyProjects myProjects)
        {
            // Every command receives the same IMyProjects instance and calls back into it when
            // executed.
            commands[CommandKey.Open] = new OpenCommand(myProjects);

            commands[CommandKey.CreateProject] = new CreateProjectCommand(myProjects);
            commands[CommandKey.Delete] = new DeleteCommand(myProjects);
            commands[CommandKey.Rename] = new RenameCommand(myProjects);
            // Share is registered only if the view allows sharing when this runs. A later change
            // to AllowShareProject neither adds nor removes it, and otherwise looking up
            // ShareProject throws.
            if (myProjects.AllowShareProject)
            {
                commands[CommandKey.ShareProject] = new ShareProjectCommand(myProjects);
            }

            commands[CommandKey.ConfigTag] = new ConfigTagCommand(myProjects);
            commands[CommandKey.Download] = new DownloadCommand(myProjects);
            commands[CommandKey.Upload] = new UploadCommand(myProjects);
            commands[CommandKey.ShowProperty] = new ShowPropertyCommand(myProjects);
            commands[CommandKey.Close] = new CloseCommand(myProjects);
            commands[CommandKey.Copy] = new CopyCommand(myProjects);
            commands[CommandKey.Paste] = new PasteCommand(myProjects);
            commands[CommandKey.SelectAll] = new SelectAllCommand(myProjects);
            commands[CommandKey.Refresh] = new RefreshCommand(myProjects);

            // One class serves both entries. The flag chooses the label and is captured by the
            // handler, so EnablePspDataFlow calls UpdatePspDataFlow(true) and DisablePspDataFlow
            // calls it with false.
            commands[CommandKey.EnablePspDataFlow] = new UpdatePspDataFlowCommand(myProjects, true);
            commands[CommandKey.DisablePspDataFlow] = new UpdatePspDataFlowCommand(myProjects, false);
        }

        #region Command

        /// <summary>
        /// Common base that stores the IMyProjects passed in. Subclasses set Label and subscribe to
        /// ExecuteInvoked in their own constructors.
        /// </summary>
        public abstract class BaseCommand : MenuCommand
        {
            protected readonly IMyProjects myProjects;

            public BaseCommand(IMyProjects myProjects)
            {
                this.myProjects = myProjects;
            }
        }

        public class OpenCommand : BaseCommand
        {
            public OpenCommand(IMyProjects myProjects) : base(myProjects)
            {
                Label = MyProjectsStrings.MenuOpenLabel;
                ExecuteInvoked += (o, e) => myProjects.Open();
            }
        }

        /// <summary>
        /// Besides its label, it exposes a Description through IGeneralTask.
        /// </summary>
        public class CreateProjectCommand : BaseCommand, IGeneralTask
        {
            public CreateProjectCommand(IMyProjects myProjects) : base(myProjects)
            {
                Label = MyProjectsStrings.MenuCreateProjectLabel;
                ExecuteInvoked += (o, e) => myProjects.CreateProject();
            }

            public string Description
            {
                get { return MyProjectsStrings.MenuCreateProjectDescription; }
            }
        }

        public class DeleteCommand : BaseCommand
        {
            public DeleteCommand(IMyProjects myProjects) : base(myProjects)
            {
                Label = MyProjectsStrings.MenuDeleteLabel;
                ExecuteInvoked += (o, e) => myProjects.Delete();
            }
        }

        public class RenameCommand : BaseCommand
        {
            public RenameCommand(IMyProjects myProjects) : base(myProjects)
            {
                Label = MyProjectsStrings.MenuRenameLabel;
                // Rename calls EnterEditMode on the view rather than a rename method of its own.
                ExecuteInvoked += (o, e) => myProjects.EnterEditMode();
            }
        }

        /// <summary>
        /// Implements ISelectionTask and adds a Description alongside its label.
        /// </summary>
        public class ShareProjectCommand : BaseCommand, ISelectionTask
        {
            public ShareProjectCommand(IMyProjects myProjects) : base(myProjects)
            {
                Label = MyProjectsStrings.MenuShareLabel;
                ExecuteInvoked += (o, e) => myProjects.ShareProject();
            }

            public string Description
            {
                get { return MyProjectsStrings.MenuShareDescription; }
            }
        }

        public class ConfigTagCommand : BaseCommand
        {
            public ConfigTagCommand(IMyProjects myProjects)
                : base(myProjects)
            {
                Label = MyProjectsStrings.MenuConfigTagLabel;
                ExecuteInvoked += (o, e) => myProjects.ConfigTag();
            }
        }

        public class DownloadCommand : BaseCommand
        {
            public DownloadCommand(IMyProjects myProjects) : base(myProjects)
            {
                Label = MyProjectsStrings.MenuDownloadLabel;
                ExecuteInvoked += (o, e) => myProjects.Download();
            }
        }

        public class UploadCommand : BaseCommand
        {
            public UploadCommand(IMyProjects myProjects) : base(myProjects)
            {
                Label = MyProjectsStrings.MenuUploadLabel;
                ExecuteInvoked += (o, e) => myProjects.Upload();
            }
        }

        public class ShowPropertyCommand : BaseCommand
        {
            public ShowPropertyCommand(IMyProjects myProjects) : base(myProjects)
            {
                Label = MyProjectsStrings.MenuShowPropertyLabel;
                ExecuteInvoked += (o, e) => myProjects.ShowProperty();
            }
        }

        public class CloseCommand : BaseCommand
        {
            public CloseCommand(IMyProjects myProjects) : base(myProjects)
            {
                Label = MyProjectsStrings.MenuCloseLabel;
                ExecuteInvoked += (o, e) => myProjects.Close();
            }
        }

        public class CopyCommand : BaseCommand
        {
            public CopyCommand(IMyProjects myProjects) : base(myProjects)
            {
                // Copy, Paste, SelectAll and Refresh take their labels from the shared MenuStrings
                // rather than MyProjectsStrings.
                Label = MenuStrings.Copy;
                ExecuteInvoked += (o, e) => myProjects.Copy();
            }
        }

        public class PasteCommand : BaseCommand
        {
            public PasteCommand(IMyProjects myProjects) : base(myProjects)
            {
                Label = MenuStrings.Paste;
                // Starts disabled, so Paste cannot run until other code sets IsEnabled to true.
                IsEnabled = false;
                ExecuteInvoked += (o, e) => myProjects.Paste();
            }
        }

        public class SelectAllCommand : BaseCommand
        {
            public SelectAllCommand(IMyProjects myProjects) : base(myProjects)
            {
                Label = MenuStrings.SelectAll;
                ExecuteInvoked += (o, e) => myProjects.SelectAll();
            }
        }

        public class RefreshCommand : BaseCommand
        {
            public RefreshCommand(IMyProjects myProjects) : base(myProjects)
            {
                Label = MenuStrings.Refresh;
                ExecuteInvoked += (o, e) => myProjects.Refresh();
            }
        }

        public class GenerateDocumentCommand : BaseCommand, ISelectionTask
        {
            public GenerateDocumentCommand(IMyProjects myProjects) : base(myProjects)
            {
                Label = MyProjectsStrings.MenuGenerateDocumentLabel;
                ExecuteInvoked += (o, e) => myProjects.GenerateDocument();
            }

            public string Description
            {
                get { return MyProjectsStrings.MenuGenerateDocumentDescription; }
            }
        }

        public class UpdatePspDataFlowCommand : BaseCommand
        {
            public UpdatePspDataFlowCommand(IMyProjects myProjects, bool enablePspDataFlow)
                : base(myProjects)
            {
                // The same flag selects the enable or disable label, so the two registered
                // instances show different text.
                Label = enablePspDataFlow ? MyProjectsStrings.MenuEnablePspDataFlow : MyProjectsStrings.MenuDisablePspDataFlow;
                ExecuteInvoked += (o, e) => myProjects.UpdatePspDataFlow(enablePspDataFlow);
            }
        }

        #endregion
    }
}
