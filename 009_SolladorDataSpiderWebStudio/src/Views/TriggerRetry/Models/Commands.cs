/*
 * Defines the menu commands of the trigger retry pane. Each concrete command sets its label from
 * the string resources. When its ExecuteInvoked event fires, it calls one method on the pane
 * passed to its constructor. Apart from that pane reference, the commands keep no state, so every
 * action's behavior lives in the pane.
 */
namespace Sollador.DataSpider.WebStudio.Views.TriggerRetry.Models {
    using Sollador.DataSpider.WebStudio.Resources.TriggerRetry;
    using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

    public class Commands {

        /// <summary>
        /// Shared base that stores the pane. The subclasses' lambdas capture the constructor
        /// parameter rather than this field, but both refer to the same pane object.
        /// </summary>
        public abstract class BaseCommand : MenuCommand {
            protected readonly ITriggerRetryPane model;
            public BaseCommand(ITriggerRetryPane model) {
                this.model = model;
            }
        }

        public class ExecuteCommand : BaseCommand {
            public ExecuteCommand(ITriggerRetryPane model)
                : base(model) {
                this.Label = TriggerRetryStrings.CommandRun;
                // The handler is attached once, in the constructor. The sender and event arguments
                // are ignored, so firing the event twice runs Execute twice.
                this.ExecuteInvoked += (o, e) => model.Execute();
            }
        }

        public class DeleteCommand : BaseCommand {
            public DeleteCommand(ITriggerRetryPane model)
                : base(model) {
                this.Label = TriggerRetryStrings.CommandDelete;
                this.ExecuteInvoked += (o, e) => model.Delete();
            }
        }

        public class CloseCommand : BaseCommand {
            public CloseCommand(ITriggerRetryPane model)
                : base(model) {
                this.Label = TriggerRetryStrings.CommandClose;
                this.ExecuteInvoked += (o, e) => model.Close();
            }
        }

        public class SelectAllCommand : BaseCommand {
            public SelectAllCommand(ITriggerRetryPane model)
                : base(model) {
                this.Label = TriggerRetryStrings.CommandSelectAll;
                this.ExecuteInvoked += (o, e) => model.SelectAll();
            }
        }

        public class RefreshCommand : BaseCommand {
            public RefreshCommand(ITriggerRetryPane model)
                : base(model) {
                this.Label = TriggerRetryStrings.CommandRefresh;
                this.ExecuteInvoked += (o, e) => model.Refresh();
            }
        }

        public class FilterReadOnlyCommand : BaseCommand
        {
            public FilterReadOnlyCommand(ITriggerRetryPane model)
                : base(model) {
                this.Label = TriggerRetryStrings.CommandFilterReadOnly;
                // The two filter commands call separate pane methods with no argument; the pane
                // decides what each filter shows.
                this.ExecuteInvoked += (o, e) => model.FilterReadOnly();
            }
        }
        
        public class FilterUnreadOnlyCommand : BaseCommand {
            public FilterUnreadOnlyCommand(ITriggerRetryPane model)
                : base(model) {
                this.Label = TriggerRetryStrings.CommandFilterUnreadOnly;
                this.ExecuteInvoked += (o, e) => model.FilterUnreadOnly();
            }
        }

        public class ReadCommand : BaseCommand {
            public ReadCommand(ITriggerRetryPane model)
                : base(model) {
                this.Label = TriggerRetryStrings.CommandMarkAsRead;
                // ReadCommand and UnreadCommand both call SetUnread and differ only in the record
                // constant they pass: READ here, UNREAD in UnreadCommand.
                this.ExecuteInvoked += (o, e) => model.SetUnread(Sollador.DataSpider.WebStudio.Models.TriggerRetry.TriggerRetryRecord.READ);
            }
        }

        public class UnreadCommand : BaseCommand {
            public UnreadCommand(ITriggerRetryPane model)
                : base(model) {
                this.Label = TriggerRetryStrings.CommandMarkAsUnread;
                this.ExecuteInvoked += (o, e) => model.SetUnread(Sollador.DataSpider.WebStudio.Models.TriggerRetry.TriggerRetryRecord.UNREAD);
            }
        }

        public class UnreadAllCommand : BaseCommand {
            public UnreadAllCommand(ITriggerRetryPane model)
                : base(model) {
                this.Label = TriggerRetryStrings.CommandMarkAllAsUnread;
                // The "All" variants use SetUnreadAll with the same two constants. This keeps the
                // selected-record path and the all-records path as separate pane methods.
                this.ExecuteInvoked += (o, e) => model.SetUnreadAll(Sollador.DataSpider.WebStudio.Models.TriggerRetry.TriggerRetryRecord.UNREAD);
            }
        }
        
        public class ReadAllCommand : BaseCommand {
            public ReadAllCommand(ITriggerRetryPane model)
                : base(model) {
                this.Label = TriggerRetryStrings.CommandMarkAllAsRead;
                this.ExecuteInvoked += (o, e) => model.SetUnreadAll(Sollador.DataSpider.WebStudio.Models.TriggerRetry.TriggerRetryRecord.READ);
            }
        }

        public class CopyExecIdCommand : BaseCommand {
            public CopyExecIdCommand(ITriggerRetryPane model)
                : base(model) {
                this.Label = TriggerRetryStrings.CommandCopyExecId;
                // Copying the execution id is left entirely to the pane; this command only
                // forwards the click.
                this.ExecuteInvoked += (o, e) => model.CopyExecId();
            }
        }

        public class ShowInputDataCommand : BaseCommand {
            public ShowInputDataCommand (ITriggerRetryPane model)
                : base(model) {
                    this.Label = TriggerRetryStrings.CommandViewInputData;
                    // Opening the input data view is left to the pane, which decides which
                    // record's data is shown.
                    this.ExecuteInvoked += (o, e) => model.ShowInputData ();
            }
        }
    }
}
