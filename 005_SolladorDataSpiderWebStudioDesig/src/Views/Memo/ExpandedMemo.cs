/*
 * Shows one memo as a floating, editable dialog bound to an ExpandedMemoViewModel, which copies
 * every position, size, text and color edit back into the memo model. A double click or hiding the
 * window ends the session: hiding marks the model minimized and raises Closed. Dragging the dialog
 * over a canvas ImageIcon highlights it when it does not belong to a memo, and dropping on such an
 * icon raises Linked; dropping anywhere else recentres the dialog on the drop point. Its context
 * menu offers Delete and color settings, and owners listen through five events that Dispose resets
 * to empty handlers.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views.Memo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Sollador.DataSpider.Framework.DataObjects;
    using Sollador.DataSpider.Framework.Util;
    using Sollador.DataSpider.WebStudio.Designer.Models.Script;
    using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
    using Sollador.DataSpider.WebStudio.Resources.Designer.Memo;
    using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
    using Infragistics.Controls.Interactions;
    using Infragistics.Controls.Menus;
    using Infragistics.DragDrop;

    /// <summary>
    /// ExpandedMemo Dialog
    /// </summary>
    public partial class ExpandedMemo : XamDialogWindow, IDisposable
    {
        /// <summary>
        /// Serves as the DataContext, so every edit made through the bound view, and the position
        /// set by OnDrop, reaches the memo model through this object's setters.
        /// </summary>
        private readonly ExpandedMemoViewModel viewModel;
        /// <summary>
        /// Turns the separate left button down and up events into clicks; its DoubleClick event
        /// closes the dialog.
        /// </summary>
        private readonly MouseClickManager mouseClickManager;

        /// <summary>
        /// Filled by CreateCommands and read by SetContextMenu through the indexer, so
        /// CreateCommands must run first or the lookup of Delete or ColorConfig throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<CommandKey, MenuCommand> commands = 
            new Dictionary<CommandKey, MenuCommand>();

        /// <summary>
        /// True from a SizeChanged until the dispatcher runs the queued reset, so OnDragStart can
        /// cancel any drag that begins while a resize is still being handled.
        /// </summary>
        private bool resizing;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="memoModel">Memo model for display</param>
        /// <param name="iconWidth">Origin memo icon width</param>
        public ExpandedMemo(MemoModel memoModel, double iconWidth)
        {
            // The XAML is loaded before the DataContext is set, so the bindings resolve against
            // the view model as soon as it is assigned.
            this.InitializeComponent();
            this.viewModel = new ExpandedMemoViewModel(memoModel, iconWidth);

            this.DataContext = this.viewModel;
            this.mouseClickManager = new MouseClickManager(this, 500);

            // Both button events are forwarded so the manager sees the full press and release
            // sequence it needs to detect a double click.
            this.MouseLeftButtonDown += (s, e) => this.mouseClickManager.HandleMouseLeftButtonDown(s, e);
            this.MouseLeftButtonUp += (s, e) => this.mouseClickManager.HandleMouseLeftButtonUp(s, e);
            this.mouseClickManager.DoubleClick += (s, e) => this.Close();

            this.WindowStateChanged += this.OnExpandedMemoWindowStateChanged;
            this.SizeChanged += this.OnExpandedMemoSizeChanged;
            // Only the Visibility property is passed on, as VisibilityChanged; the manager does
            // not act on any other property notification.
            this.viewModel.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == "Visibility")
                    {
                        this.VisibilityChanged(this, EventArgs.Empty);
                    }
                };

            // The context menu is built from the commands dictionary, so it must be set up after
            // CreateCommands has filled that dictionary.
            this.CreateCommands();
            this.SetContextMenu();
        }

        /// <summary>
        /// Closed Event
        /// </summary>
        public event EventHandler Closed = (sender, args) =>
            {
            };

        /// <summary>
        /// Deleted Event
        /// </summary>
        public event EventHandler Deleted = (sender, args) =>
        {
        };

        /// <summary>
        /// Resized Event
        /// </summary>
        public event EventHandler Resized = (sender, args) =>
        {
        };

        /// <summary>
        /// Linked Event
        /// </summary>
        public event EventHandler<LinkedEventArgs> Linked = (sender, args) =>
        {
        };

        /// <summary>
        /// Visibility Changed Event
        /// </summary>
        public event EventHandler VisibilityChanged = (sender, args) =>
        {
        };

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Replacing each event with an empty lambda drops every subscriber while keeping the
            // delegates non-null, so a later raise such as Closed from a hidden window does not
            // throw.
            this.Closed = (sender, args) =>
            {
            };

            this.Deleted = (sender, args) =>
            {
            };

            this.Resized = (sender, args) =>
            {
            };

            this.Linked = (sender, args) =>
            {
            };

            this.VisibilityChanged = (sender, args) =>
            {
            };
        }

        private void Delete()
        {
            // Subscribers receive Deleted while the dialog is still open, and only then does Close
            // run.
            this.Deleted(this, EventArgs.Empty);
            this.Close();
        }

        private void ShowColorConfig()
        {
            // The dialog opens with the memo's current colors and is shown over the studio's main
            // content panel; nothing changes until it closes.
            var colorConfigDialog = new ColorConfigDialog(this.viewModel.Foreground, this.viewModel.Background);
            colorConfigDialog.Closed += this.OnColorConfigDialogClosed;
            colorConfigDialog.Show(Sollador.DataSpider.WebStudio.Views.Studio.MainContentPanel);
        }

        private void OnColorConfigDialogClosed(object sender, ColorConfigEventArgs e)
        {
            // Any result other than OK leaves both colors as they were.
            if (e.Result == ColorConfigDialogResult.OK)
            {
                // Each setter also writes the A, R, G and B bytes into the memo model, so the new
                // colors are stored as well as displayed.
                this.viewModel.Foreground = e.Foreground;
                this.viewModel.Background = e.Background;
            }
        }

        private void OnExpandedMemoWindowStateChanged(object sender, WindowStateChangedEventArgs e)
        {
            // Only the Hidden state counts as closing: the model is flagged minimized and owners
            // get Closed. Other window states are ignored.
            if (e.NewWindowState == Infragistics.Controls.Interactions.WindowState.Hidden)
            {
                this.viewModel.Minimize();
                this.Closed(this, EventArgs.Empty);
            }
        }

        private void OnExpandedMemoSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.resizing = true;
            this.Resized(this, EventArgs.Empty);
            // The reset is queued rather than run at once, so the flag stays true for the rest of
            // the current dispatcher work, which covers a drag start triggered by the same
            // gesture.
            this.Dispatcher.BeginInvoke(() => this.resizing = false);
        }

        private void OnDragStart(object sender, DragDropStartEventArgs e)
        {
            if (this.resizing)
            {
                e.Cancel = true;
            }
        }
        
        private void OnDragEnter(object sender, DragDropCancelEventArgs e)
        {
            // Icons whose DataContext belongs to a memo are never highlighted, so one memo cannot
            // be offered as a link target for another.
            if (e.DropTarget is ImageIcon)
            {
                var dropTarget = (ImageIcon)e.DropTarget;
                if (!MemoUtil.IsMemoViewModel(dropTarget.DataContext))
                {
                    dropTarget.ShowHighlight();
                }
            }
        }

        private void OnDragLeave(object sender, DragDropEventArgs e)
        {
            if (e.DropTarget is ImageIcon)
            {
                var dropTarget = (ImageIcon)e.DropTarget;
                // The highlight is hidden for every ImageIcon, memo or not; hiding one that was
                // never shown has no visible effect.
                dropTarget.HideHighlight();
            }
        }

        private void OnDrop(object sender, DropEventArgs e)
        {
            if (e.DropTarget is ImageIcon)
            {
                var dropTarget = (ImageIcon)e.DropTarget;
                if (!MemoUtil.IsMemoViewModel(dropTarget.DataContext))
                {
                    // The LinkedEventArgs carries the target icon so the owner can decide what the
                    // link connects to.
                    this.Linked(this, new LinkedEventArgs(dropTarget));
                }
            }
            else
            {
                // A drop that is not on an icon recentres the dialog on the drop point. For
                // example, a drop at (300, 200) with an actual size of 240 × 160 gives Left 180
                // and Top 120, and both values are written through to the model.
                var position = e.GetPosition(e.DropTarget);
                this.viewModel.Left = position.X - (this.ActualWidth / 2);
                this.viewModel.Top = position.Y - (this.ActualHeight / 2);
            }
        }

        private void OnDragEnd(object sender, DragDropEventArgs e)
        {
            // The highlight is cleared again when the drag ends, which covers drags that finish
            // over an icon without a drop.
            if (e.DropTarget is ImageIcon)
            {
                var dropTarget = (ImageIcon)e.DropTarget;
                dropTarget.HideHighlight();
            }
        }

        private void CreateCommands()
        {
            // Each command's ExecuteInvoked handler calls back into this dialog, so the commands
            // stay tied to this instance.
            var deleteCommand = new MenuCommand
            {
                Label = MemoStrings.ExpandedMemoDeleteMenuLabel
            };
            deleteCommand.ExecuteInvoked += (s, e) => this.Delete();
            this.commands[CommandKey.Delete] = deleteCommand;

            var colorConfigCommand = new MenuCommand
            {
                Label = MemoStrings.ExpandedMemoSetColorMenuLabel
            };
            colorConfigCommand.ExecuteInvoked += (s, e) => this.ShowColorConfig();
            this.commands[CommandKey.ColorConfig] = colorConfigCommand;

            var helpCommand = new MenuCommand
            {
                Label = MemoStrings.ExpandedMemoHelpMenuLabel
            };
            helpCommand.ExecuteInvoked += (s, e) => MessageBox.Show("Not implemented yet...");
            this.commands[CommandKey.Help] = helpCommand;
        }

        private void SetContextMenu()
        {
            // The menu contains Delete, then a separator, then the color command.
            var contextMenu = new XamContextMenu();
            contextMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Delete]));
            contextMenu.Items.Add(new XamMenuSeparator());
            contextMenu.Items.Add(new CommandMenuItem(this.commands[CommandKey.ColorConfig]));
            
            var manager = new ContextMenuManager
                {
                    ContextMenu = contextMenu
                };

            // The manager is attached to the dialog itself, so the menu opens on a right click
            // anywhere inside it.
            ContextMenuService.SetManager(this, manager);
        }
    }
}
