/*
 * Builds the fixed set of menu commands for the logs view, each bound to one action of the IMyLogs
 * passed to the constructor. The constructor fills the dictionary once through the private indexer
 * setter; callers then look commands up by CommandKey or take them all as an array to build menus.
 * Each command class sets its label and, when executed, forwards to the matching IMyLogs method;
 * those that also implement IGeneralTask or ISelectionTask expose a description text.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Logs;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.Explorer;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Logs
{
	public class CommandDictionary : ICommandDictionary
	{
		private readonly Dictionary<CommandKey, MenuCommand> commands = new Dictionary<CommandKey, MenuCommand>();

		public MenuCommand this[CommandKey key]
		{
			get
			{
				if (!commands.ContainsKey(key)) {
					// The message names the missing key, for example "key=Close" if Close had not
					// been registered.
					throw new KeyNotFoundException(string.Format("key={0}", key));
				}
				return commands[key];
			}
			// Dictionary.Add throws ArgumentException on a repeated key, so each CommandKey can be
			// assigned only once.
			private set { commands.Add(key, value); }
		}

		public MenuCommand[] Commands
		{
			get
			{
				// Returns a new array, so callers changing it do not alter the dictionary; the
				// order follows the dictionary's enumeration of its values.
				var result = new MenuCommand[commands.Count];
				commands.Values.CopyTo(result, 0);
				return result;
			}
		}

		public CommandDictionary(IMyLogs mylogs)
		{
			InitCommands(mylogs);
		}

		private void InitCommands(IMyLogs myLogs)
		{
			// Six commands are registered here; looking up any other key throws
			// KeyNotFoundException.
			this[CommandKey.CreateCondition] = new CreateConditionCommand(myLogs);
			this[CommandKey.EditCondition] = new EditConditionCommand(myLogs);
			this[CommandKey.DeleteCondition] = new DeleteConditionCommand(myLogs);
			this[CommandKey.DownloadTextLog] = new DownloadTextLogCommand(myLogs);
			this[CommandKey.Close] = new CloseCommand(myLogs);
			this[CommandKey.Refresh] = new RefreshCommand(myLogs);
		}

		public abstract class BaseCommand : MenuCommand
		{
			/// <summary>
			/// Holds the logs view that the command acts on.
			/// </summary>
			protected readonly IMyLogs myLogs;

			public BaseCommand(IMyLogs myLogs)
			{
				this.myLogs = myLogs;
			}
		}

		public class CreateConditionCommand : BaseCommand, IGeneralTask
		{
			public CreateConditionCommand(IMyLogs myLogs) : base(myLogs)
			{
				Label = MyLogsStrings.MenuCreateConditionLabel;
				// The handler calls CreateCondition each time the command's ExecuteInvoked event
				// fires.
				ExecuteInvoked += (o, e) => { myLogs.CreateCondition(); };
			}

			public string Description
			{
				get { return MyLogsStrings.MenuCreateConditionDescription; }
			}
		}

		public class EditConditionCommand : BaseCommand
		{
			public EditConditionCommand(IMyLogs myLogs) : base(myLogs)
			{
				Label = MyLogsStrings.MenuEditConditionLabel;
				ExecuteInvoked += (o, e) => { myLogs.EditCondition(); };
			}
		}

		public class DeleteConditionCommand : BaseCommand
		{
			public DeleteConditionCommand(IMyLogs myLogs) : base(myLogs)
			{
				Label = MyLogsStrings.MenuDeleteLabel;
				ExecuteInvoked += (o, e) => { myLogs.DeleteCondition(); };
			}
		}

		public class ShowExecutionTraceCommand : BaseCommand, ISelectionTask
		{
			public ShowExecutionTraceCommand(IMyLogs myLogs) : base(myLogs)
			{
				Label = MyLogsStrings.MenuShowExecutionTraceLabel;
				ExecuteInvoked += (o, e) => { myLogs.ShowExecutionTrace(); };
			}

			public string Description
			{
				get { return MyLogsStrings.MenuShowExecutionTraceDescription; }
			}
		}

		public class DownloadTextLogCommand : BaseCommand, ISelectionTask
		{
			public DownloadTextLogCommand(IMyLogs myLogs) : base(myLogs)
			{
				Label = MyLogsStrings.MenuDownloadTextLogLabel;
				ExecuteInvoked += (o, e) => { myLogs.DownloadTextLog(); };
			}

			public string Description
			{
				get { return MyLogsStrings.MenuDownloadTextLogDescription; }
			}
		}

		public class CloseCommand : BaseCommand
		{
			public CloseCommand(IMyLogs myLogs) : base(myLogs)
			{
				Label = MyLogsStrings.MenuCloseLabel;
				ExecuteInvoked += (o, e) => { myLogs.Close(); };
			}
		}
		
		public class RefreshCommand : BaseCommand
		{
			public RefreshCommand(IMyLogs myLogs) : base(myLogs)
			{
				Label = Sollador.DataSpider.WebStudio.Resources.Controls.MenuStrings.Refresh;
				ExecuteInvoked += (o, e) => { myLogs.Refresh(); };
			}
		}
	}
}
