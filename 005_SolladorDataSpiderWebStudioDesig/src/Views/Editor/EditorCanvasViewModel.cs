/*
 * Holds the icons and links drawn on a designer canvas and the commands that act on them:
 * clipboard editing, selection, alignment, grid interval, help and property opening. Derived
 * classes supply the model-specific parts (creating icons and links, pasting, confirmed deletion,
 * help lookup, property opening), and this class calls them from its commands. AddIcon and AddLink
 * attach context menus and selection listeners that keep the edit commands' enabled state current.
 * RemoveIcon and RemoveLink tear down models and view models in a set order and call overridable
 * hooks before and after. The context service's lock state switches the edit commands on and off
 * until Dispose unsubscribes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Config;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using Sollador.DataSpider.WebStudio.Resources.Designer;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.Explorer;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Editor
{
    /// <summary>
    /// Base canvas view model that is also the clipboard container for its icons, so cut, copy,
    /// paste and delete run through the ICopyableItemContainer members below.
    /// </summary>
    public abstract class EditorCanvasViewModel : DesignerBaseViewModel, ICopyableItemContainer<IconViewModel>, IDisposable
    {
        /// <summary>
        /// Canvas icons in insertion order; selection, alignment and copy queries all read from
        /// here.
        /// </summary>
        private readonly ObservableCollection<IconViewModel> icons = new ObservableCollection<IconViewModel>();
        /// <summary>
        /// Canvas links; RemoveIcon also removes every link whose LinkFrom or LinkTo is the removed
        /// icon.
        /// </summary>
        private readonly ObservableCollection<LinkViewModel> links = new ObservableCollection<LinkViewModel>();
        /// <summary>
        /// Context menu entries for the empty canvas (paste, select all, help), filled by the
        /// constructor and emptied by Dispose.
        /// </summary>
        private readonly ObservableCollection<IMenuItemViewModel> commandItems = new ObservableCollection<IMenuItemViewModel>();

        /// <summary>
        /// Owns the cut, copy, paste and delete commands and the clipboard; this instance is passed
        /// in as their item container.
        /// </summary>
        private readonly EditCommands<IconViewModel> editCommands;
        private readonly SimpleCommand openIconPropertyCommand;
        private readonly SimpleCommand selectAllCommand;
        private readonly SimpleCommand helpCommand;
        private readonly SimpleCommand showPspDataFlowCommand;
        private readonly SimpleCommand hideGridCommand;
        private readonly SimpleCommand show32x32GridCommand;
        private readonly SimpleCommand show16x16GridCommand;
        private readonly SimpleCommand show8x8GridCommand;
        private readonly SimpleCommand alignLeftCommand;
        private readonly SimpleCommand alignRightCommand;
        private readonly SimpleCommand alignTopCommand;
        private readonly SimpleCommand alignBottomCommand;
        private readonly SimpleCommand adjustHorizontalCommand;
        private readonly SimpleCommand adjustVerticalCommand;

        private readonly IEditorViewModel designerItemViewModel;
        private readonly IContextService contextService;

        private DataModel relatedModel;
        private bool disposed = false;
        /// <summary>
        /// Starts from the saved designer config when the instance is built; later changes come
        /// only through IsPspDataFlowVisible.
        /// </summary>
        private bool pspDataFlowVisible = DesignerConfigManager.Instance.ConfigModel.IsPspDataFlowVisible;

        public EditorCanvasViewModel(DesignerContext designerContext, IEditorViewModel designerItemViewModel, DataModel relatedModel,
                                        IClipboard<ICopyableItemContainer<IconViewModel>, IconViewModel> clipboard)
            : base(designerContext)
        {
            // Only the clipboard is checked; the designer item view model and related model are
            // stored without a check.
            Assert.NotNull(clipboard, "Clipboard");

            this.designerItemViewModel = designerItemViewModel;
            this.relatedModel = relatedModel;

            this.contextService = designerContext.GetService<IContextService>();
            // Lock changes enable or disable the edit commands; Dispose removes this handler
            // again.
            this.contextService.LockStateChanged += OnLockStateChanged;

            this.GridCanvasViewModel = new GridCanvasViewModel();

            // Create commands
            this.editCommands = new EditCommands<IconViewModel>(this, clipboard);

            // Opens properties either for the icon named in an OpenIconPropertyArgs parameter or,
            // for any other parameter, for the first selected icon; it does nothing when neither
            // yields an icon.
            this.openIconPropertyCommand = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    IconViewModel icon;
                    var doubleClicked = false;

                    var openIconPropertyArgs = param as OpenIconPropertyArgs;

                    if (openIconPropertyArgs != null)
                    {
                        icon = openIconPropertyArgs.Icon;
                        doubleClicked = openIconPropertyArgs.IsDoubleClicked;
                    }
                    else
                    {
                        // Without explicit args the call counts as not double-clicked.
                        icon = this.GetSelectedIcon();
                    }

                    if (icon != null)
                        this.OpenIconProperty(icon, doubleClicked);
                },
                IsEnabled = true
            };

            // Select all marks every icon; links are left as they are.
            this.selectAllCommand = new SimpleCommand { ExecuteAction = param => this.SelectAll() };

            this.helpCommand = new SimpleCommand
            {
                ExecuteAction = param =>
                {
                    // Null when nothing is selected; GetHelpPath receives it as is.
                    var icon = this.GetSelectedIcon();
                    this.ShowHelp(icon);
                }
            };

            // Saves an inverted copy of the stored flag rather than changing IsPspDataFlowVisible
            // here.
            this.showPspDataFlowCommand = new SimpleCommand { ExecuteAction = param => this.SaveDesignerConfig() };

            // The grid commands only raise GridCommandExecuted with a value: 0 for the hide
            // command, and 32, 16 or 8 for the others. The listeners decide what the value does.
            this.hideGridCommand = new SimpleCommand { ExecuteAction = param => this.NotifyGridCommandExecuted(0) };
            this.show32x32GridCommand = new SimpleCommand { ExecuteAction = param => this.NotifyGridCommandExecuted(32) };
            this.show16x16GridCommand = new SimpleCommand { ExecuteAction = param => this.NotifyGridCommandExecuted(16) };
            this.show8x8GridCommand = new SimpleCommand { ExecuteAction = param => this.NotifyGridCommandExecuted(8) };

            this.alignLeftCommand = new SimpleCommand { ExecuteAction = param => this.AlignLeft() };
            this.alignRightCommand = new SimpleCommand { ExecuteAction = param => this.AlignRight() };
            this.alignTopCommand = new SimpleCommand { ExecuteAction = param => this.AlignTop() };
            this.alignBottomCommand = new SimpleCommand { ExecuteAction = param => this.AlignBottom() };
            this.adjustHorizontalCommand = new SimpleCommand { ExecuteAction = param => this.AdjustHorizontal() };
            this.adjustVerticalCommand = new SimpleCommand { ExecuteAction = param => this.AdjustVertical() };

            // Menu order is paste, separator, select all, separator, help.
            this.CommandItems.Add(new CommandMenuItemViewModel(MenuStrings.Paste, this.editCommands.PasteCommand));
            this.CommandItems.Add(new MenuSeparatorViewModel());
            this.CommandItems.Add(new CommandMenuItemViewModel(MenuStrings.SelectAll, this.selectAllCommand));
            this.CommandItems.Add(new MenuSeparatorViewModel());
            this.CommandItems.Add(new CommandMenuItemViewModel(MenuStrings.Help, this.helpCommand));

            // Runs last, so derived overrides see the commands, menu and grid view model already
            // built.
            this.Initialize();
        }

        /// <summary>
        /// Starts as an empty delegate, so raising it needs no null check.
        /// </summary>
        public event EventHandler<EventArgs<int>> GridCommandExecuted = (sender, e) => { };

        /// <summary>
        ///     Performs additional initialization. Derived class can override this method to add addtional
        ///     initalization codes. Since this method inherits already initialized parameters, the derived
        ///     class can skip initialization jobs of the base class.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        #region IDisposable Members

        /// <summary>
        /// Repeat calls return at once. The flag is set only after every step, so an exception
        /// partway leaves it false and a later call runs all steps again.
        /// </summary>
        public void Dispose()
        {
            if (this.disposed)
                return;

            // The derived hook runs first, while icons, links and the lock subscription are still
            // in place.
            this.OnDispose();

            this.contextService.LockStateChanged -= OnLockStateChanged;

            this.CommandItems.Clear();

            // Icons and links are disposed but stay in their collections.
            foreach (var icon in this.icons)
                icon.Dispose();

            foreach (var link in this.links)
                link.Dispose();

            GC.SuppressFinalize(this);
            this.disposed = true;
        }

        protected virtual void OnDispose()
        {
        }

        #endregion

        #region Properties

        public IEditorViewModel DesignerItemViewModel
        {
            get { return this.designerItemViewModel; }
        }

        public DataModel RelatedModel
        {
            get { return this.relatedModel; }
        }

        public ObservableCollection<IconViewModel> Icons
        {
            get { return this.icons; }
        }

        public ObservableCollection<LinkViewModel> Links
        {
            get { return this.links; }
        }

        public ObservableCollection<IMenuItemViewModel> CommandItems
        {
            get { return this.commandItems; }
        }

        public IClipboard<ICopyableItemContainer<IconViewModel>, IconViewModel> Clipboard
        {
            get { return this.editCommands.Clipboard; }
            // Replacing the clipboard here changes the one the edit commands use.
            set { this.editCommands.Clipboard = value; }
        }

        public GridCanvasViewModel GridCanvasViewModel { get; protected set; }

        public bool IsIconPasting { get; protected set; }

        /// <summary>
        /// The setter stores the value and raises IsPspDataFlowVisibleChanged even when the value
        /// is unchanged.
        /// </summary>
        public bool IsPspDataFlowVisible
        {
            get
            {
                return this.pspDataFlowVisible;
            }
            set
            {
                this.pspDataFlowVisible = value;

                if (this.IsPspDataFlowVisibleChanged != null)
                    this.IsPspDataFlowVisibleChanged(this, EventArgs.Empty);
            }
        }

        #region Commands

        public SimpleCommand OpenIconPropertyCommand
        {
            get { return this.openIconPropertyCommand; }
        }

        public SimpleCommand SelectAllCommand
        {
            get { return this.selectAllCommand; }
        }

        public SimpleCommand HelpCommand
        {
            get { return this.helpCommand; }
        }

        public SimpleCommand DeleteCommand
        {
            get { return this.editCommands.DeleteCommand; }
        }

        public SimpleCommand ShowPspDataFlowCommand
        {
            get { return this.showPspDataFlowCommand; }
        }

        public SimpleCommand HideGridCommand
        {
            get { return this.hideGridCommand; }
        }

        public SimpleCommand Show32x32GridCommand
        {
            get { return this.show32x32GridCommand; }
        }
		
        public SimpleCommand Show16x16GridCommand
        {
            get { return this.show16x16GridCommand; }
        }

        public SimpleCommand Show8x8GridCommand
        {
            get { return this.show8x8GridCommand; }
        }

        public SimpleCommand AlignLeftCommand
        {
            get { return this.alignLeftCommand; }
        }

        public SimpleCommand AlignRightCommand
        {
            get { return this.alignRightCommand; }
        }

        public SimpleCommand AlignTopCommand
        {
            get { return this.alignTopCommand; }
        }

        public SimpleCommand AlignBottomCommand
        {
            get { return this.alignBottomCommand; }
        }

        public SimpleCommand AdjustHorizontalCommand
        {
            get { return this.adjustHorizontalCommand; }
        }

        public SimpleCommand AdjustVerticalCommand
        {
            get { return this.adjustVerticalCommand; }
        }

        /// <summary>
        /// No breakpoint command by default; derived canvases may return one.
        /// </summary>
        public virtual SimpleCommand ToggleBreakpointCommand
        {
            get { return null; }
        }

        public virtual SimpleCommand DeleteAllBreakpointsCommand
        {
            get { return null; }
        }

        #endregion

        public event EventHandler IsPspDataFlowVisibleChanged = (sender, e) => { };
        #endregion

        #region PublicMethods

        public System.Windows.Input.ICommand CreateNewIconCommand
        {
            get
            {
                // Each read of the property builds a new command. The parameter is read
                // dynamically and must expose PaletteItem and Point, as EditorCanvas sends it.
                return new SimpleCommand()
                {
                    ExecuteAction = param => CreateNewIcon(((dynamic) param).PaletteItem, ((dynamic) param).Point)
                };
            }
        }

        public System.Windows.Input.ICommand AddLinkCommand
        {
            get
            {
                // The parameter must expose Source and Target, as EditorCanvas sends it. A missing
                // member fails only when the command runs.
                return new SimpleCommand()
                {
                    ExecuteAction = param => CreateLink(((dynamic) param).Source, ((dynamic) param).Target)
                };
            }
        }

        public IEditCommands EditCommands
        {
            get { return this.editCommands; }
        }

        /// <summary>
        /// True when at least one icon is both selected and IsCopyale; links are not counted.
        /// </summary>
        public bool CanCopy()
        {
            foreach (var icon in Icons)
            {
                if (icon.IsSelected && icon.IsCopyale)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Cut needs a selected icon that is IsCopyale and IsRemovable.
        /// </summary>
        public bool CanCut()
        {
            foreach (var icon in Icons)
            {
                if (icon.IsSelected && icon.IsCopyale && icon.IsRemovable)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike copy and cut, deletion also counts selected removable links; the first match ends
        /// the scan.
        /// </summary>
        public bool CanDelete()
        {
            foreach (var icon in Icons)
            {
                if (icon.IsSelected && icon.IsRemovable)
                    return true;
            }

            foreach (var link in Links)
            {
                if (link.IsSelected && link.IsRemovable)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The base rule only needs a non-empty array, and fromCut is not used here; derived
        /// classes can add stricter checks.
        /// </summary>
        public virtual bool CanPaste(IconViewModel[] icons, bool fromCut)
        {
            return icons != null && icons.Length > 0;
        }

        /// <summary>
        /// Returns the icons in collection order; it holds the same test as CanCopy.
        /// </summary>
        public IconViewModel[] GetCopyableItems()
        {
            return Icons.Where(icon => icon.IsCopyale && icon.IsSelected).ToArray();
        }

        public IconViewModel[] GetSelectedItems()
        {
            return Icons.Where(icon => icon.IsSelected).ToArray();
        }

        /// <summary>
        /// After pasting, the selection becomes exactly the pasted icons: existing icons are
        /// deselected first, then each returned icon is selected.
        /// </summary>
        void ICopyableItemContainer<IconViewModel>.Paste(IconViewModel[] icons)
        {
            var pastedIcons = this.PasteItems(icons);

            this.ClearSelection();

            foreach (var icon in pastedIcons)
                icon.IsSelected = true;
        }

        void ICopyableItemContainer<IconViewModel>.Delete(IconViewModel[] icons)
        {
            // Icons that are not removable are skipped silently. Each one that remains goes
            // through RemoveIcon, which also removes its links.
            var removableIcons = icons.Where(icon => icon.IsRemovable).ToArray();

            foreach (var icon in removableIcons)
                this.RemoveIcon(icon);
        }

        void ICopyableItemContainer<IconViewModel>.DeleteSelectedItems()
        {
            // Deletion runs only when CanDelete finds a removable selected icon or link. Any
            // confirmation is left to the derived ConfirmAndDelete.
            if (CanDelete())
                this.ConfirmAndDeleteSelectedItems();
        }

        #endregion

        #region Command Executors

        private void NotifyGridCommandExecuted(int gridInterval)
        {
            // Every current subscriber receives the interval value, for example 16 from
            // Show16x16GridCommand.
            this.GridCommandExecuted(this, new EventArgs<int>(gridInterval));
        }

        public void ClearGridCommandExecutedEventHandlers()
        {
            // Replaces the delegate with a fresh empty one, which drops all current subscribers at
            // once.
            this.GridCommandExecuted = (sender, e) => { };
        }

        private void AlignLeft()
        {
            // Fewer than one selected icon means nothing to do, and the check also keeps Min from
            // running on an empty array.
            var icons = this.GetSelectedIcons();

            if (icons.Length < 1)
                return;

            // Every selected icon takes the smallest X, so icons at X 30, 10 and 50 all end at 10
            // while keeping their Y.
            var minValue = icons.Min(icon => icon.ImagePosition.X);

            foreach (var icon in icons)
            {
                icon.ImagePosition = new System.Windows.Point(minValue, icon.ImagePosition.Y);
            }
        }

        private void AlignRight()
        {
            var icons = this.GetSelectedIcons();

            if (icons.Length < 1)
                return;

            // Moves every icon to the largest X; this is the X of ImagePosition, not the icon's
            // right edge.
            var maxValue = icons.Max(icon => icon.ImagePosition.X);

            foreach (var icon in icons)
            {
                icon.ImagePosition = new System.Windows.Point(maxValue, icon.ImagePosition.Y);
            }
        }

        private void AlignTop()
        {
            var icons = this.GetSelectedIcons();

            if (icons.Length < 1)
                return;

            // Vertical form of AlignLeft: the smallest Y wins and each X is kept.
            var minValue = icons.Min(icon => icon.ImagePosition.Y);

            foreach (var icon in icons)
            {
                icon.ImagePosition = new System.Windows.Point(icon.ImagePosition.X, minValue);
            }
        }

        private void AlignBottom()
        {
            var icons = this.GetSelectedIcons();

            if (icons.Length < 1)
                return;

            // Every icon takes the largest Y of the selection.
            var maxValue = icons.Max(icon => icon.ImagePosition.Y);

            foreach (var icon in icons)
            {
                icon.ImagePosition = new System.Windows.Point(icon.ImagePosition.X, maxValue);
            }
        }

        private void AdjustHorizontal()
        {
            var icons = this.GetSelectedIcons();

            // Needs three or more icons; with two there is no icon between the ends to move.
            if (icons.Length < 3)
                return;

            // Sorts the array by X so the first and last entries are the ends of the selection.
            Array.Sort(icons, (icon1, icon2) => icon1.ImagePosition.X.CompareTo(icon2.ImagePosition.X));

            var startX = icons[0].ImagePosition.X;
            var lastX = icons.Last().ImagePosition.X;
            var width = lastX - startX;

            // Spreads the X values evenly: for 10, 40 and 100 the width is 90 and the step is 90 /
            // 2 = 45, so the middle icon moves to 55.
            var xInterval = width / (icons.Length - 1);

            // The loop leaves out index 0 and the last index, so both end icons stay where they
            // are.
            for (int i = 1, count = icons.Length - 1; i < count; i++)
            {
                icons[i].ImagePosition = new System.Windows.Point(startX + (xInterval * i),
                                                                  icons[i].ImagePosition.Y);
            }
        }

        private void AdjustVertical()
        {
            var icons = this.GetSelectedIcons();

            if (icons.Length < 3)
                return;

            // Same method as AdjustHorizontal, but on Y: icons are sorted by Y and the inner ones
            // get evenly spaced Y values.
            Array.Sort(icons, (icon1, icon2) => icon1.ImagePosition.Y.CompareTo(icon2.ImagePosition.Y));

            var startY = icons[0].ImagePosition.Y;
            var lastY = icons.Last().ImagePosition.Y;
            var height = lastY - startY;

            // Y values 0, 20, 30 and 90 give a step of 90 / 3 = 30, so the inner icons move to 30
            // and 60.
            var yInterval = height / (icons.Length - 1);

            for (int i = 1, count = icons.Length - 1; i < count; i++)
            {
                icons[i].ImagePosition = new System.Windows.Point(icons[i].ImagePosition.X,
                                                                  startY + (yInterval * i));
            }
        }

        #endregion

        #region CommonCommandExecutors

        public IconViewModel[] PasteItems(IconViewModel[] icons)
        {
            // IsIconPasting is true only while DoPasteItems runs. The finally block clears it even
            // if the paste throws.
            this.IsIconPasting = true;

            try
            {
                return this.DoPasteItems(icons);
            }
            finally
            {
                this.IsIconPasting = false;
            }
        }

        protected abstract IconViewModel[] DoPasteItems(IconViewModel[] icons);

        /// <summary>
        /// Virtual because the align, adjust, help and property commands all go through it, so an
        /// override changes which icons they act on.
        /// </summary>
        protected virtual IconViewModel[] GetSelectedIcons()
        {
            return this.Icons.Where(icon => icon.IsSelected).ToArray();
        }

        protected IconViewModel GetSelectedIcon()
        {
            // First selected icon in collection order, or null if none is selected.
            return this.GetSelectedIcons().FirstOrDefault();
        }

        #endregion

        #region CanvasCommandExecutors

        /// <summary>
        /// Builds the icon's context menu, in order: cut, copy, delete, an Align submenu, global
        /// schema items, property and help. It then adds the icon to the canvas. Calling it twice
        /// for one icon adds a second set of menu items and a second listener.
        /// </summary>
        public void AddIcon(IconViewModel icon)
        {
            icon.CommandItems.Add(new CommandMenuItemViewModel(MenuStrings.Cut, this.editCommands.CutCommand));
            icon.CommandItems.Add(new CommandMenuItemViewModel(MenuStrings.Copy, this.editCommands.CopyCommand));
            icon.CommandItems.Add(new MenuSeparatorViewModel());
            icon.CommandItems.Add(new CommandMenuItemViewModel(MenuStrings.Delete, this.editCommands.DeleteCommand));

            icon.CommandItems.Add(new MenuSeparatorViewModel());

            var alignIcon =
                new MenuItemContainerViewModel(DesignerStrings.Align);

            alignIcon.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.AlignLeft, this.AlignLeftCommand));
            alignIcon.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.AlignRight, this.AlignRightCommand));
            alignIcon.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.AlignTop, this.AlignTopCommand));
            alignIcon.AddSubMenuItem(new CommandMenuItemViewModel(DesignerStrings.AlignBottom, this.AlignBottomCommand));

            alignIcon.AddSubMenuItem(new MenuSeparatorViewModel());

            alignIcon.AddSubMenuItem(
                new CommandMenuItemViewModel(DesignerStrings.AdjustHorizontal, this.AdjustHorizontalCommand));
            alignIcon.AddSubMenuItem(
                new CommandMenuItemViewModel(DesignerStrings.AdjustVertical, this.AdjustVerticalCommand));

            icon.CommandItems.Add(alignIcon);

            icon.CommandItems.Add(new MenuSeparatorViewModel());

            icon.AddGlobalSchemaMenuItems();

            // The property item carries its own icon as the argument, so it opens that icon even
            // if others are selected.
            icon.CommandItems.Add(new CommandMenuItemViewModel(MenuStrings.Property, this.OpenIconPropertyCommand,
                                          new OpenIconPropertyArgs(icon, false)));

            icon.CommandItems.Add(new MenuSeparatorViewModel());

            icon.CommandItems.Add(new CommandMenuItemViewModel(MenuStrings.Help, this.HelpCommand));

            // A selection change refreshes the edit commands' enabled state and reports the icon's
            // model to the derived class.
            icon.PropertyChanged += (s, a) =>
            {
                if (a.PropertyName == "IsSelected")
                {
                    this.editCommands.Refresh();
                    OnIconSelectionChanged(this, new SelectionChangeEventArgs(new DataModel[] { icon.RelatedModel }));
                }
            };

            this.icons.Add(icon);
        }

        protected virtual void OnIconSelectionChanged(object obj, SelectionChangeEventArgs selectionChangeEventArgs)
        {
        }

        /// <summary>
        /// Order matters. The model is taken first for RemoveIconModel, the links at either end are
        /// removed next, then the icon leaves the collection, and the model and icon are disposed
        /// last.
        /// </summary>
        public void RemoveIcon(IconViewModel icon)
        {
            try
            {
                var model = icon.RelatedModel;

                RemoveIconModel(model);

                var relatedLinks = this.links.Where(link => link.LinkFrom == icon || link.LinkTo == icon).ToArray();

                foreach (var link in relatedLinks)
                    this.RemoveLink(link);

                this.icons.Remove(icon);

                model.Dispose();
                icon.Dispose();
            }
            finally
            {
                // Runs even when an earlier step throws, so the derived class sees every removal
                // attempt.
                AfterRemoveIcon(icon);
            }
        }

        protected virtual void RemoveIconModel(DataModel model)
        {
        }

        protected virtual void AfterRemoveIcon(IconViewModel icon)
        {
        }

        public void AddLink(LinkViewModel link)
        {
            // Only removable links get a delete menu entry.
            if (link.IsRemovable)
                link.CommandItems.Add(new CommandMenuItemViewModel(MenuStrings.Delete, this.editCommands.DeleteCommand));

            // Link selection refreshes the edit commands too, but no selection hook is called for
            // links.
            link.PropertyChanged += (s, a) =>
            {
                if (a.PropertyName == "IsSelected")
                    this.editCommands.Refresh();
            };

            this.links.Add(link);
        }

        /// <summary>
        /// Same order as RemoveIcon: model hook, removal from the collection, disposal, then
        /// AfterRemoveLink from the finally block.
        /// </summary>
        public void RemoveLink(LinkViewModel link)
        {
            try
            {
                var model = link.RelatedModel;

                RemoveLinkModel(model);

                this.links.Remove(link);

                model.Dispose();
                link.Dispose();
            }
            finally
            {
                AfterRemoveLink(link);
            }
        }

        protected virtual void RemoveLinkModel(DataModel model)
        {
        }

        protected virtual void AfterRemoveLink(LinkViewModel link)
        {
        }

        public abstract void OpenIconProperty(IconViewModel icon, bool doubleClicked);

        #endregion

        #region InheritedMethods

        /// <summary>
        /// Empties both collections one item at a time, swaps in the new model and runs Initialize
        /// again. Items are only taken out here; neither they nor their models are disposed, unlike
        /// in RemoveIcon.
        /// </summary>
        public virtual void Refresh(DataModel relatedModel)
        {
            while (this.icons.Count > 0)
                this.icons.RemoveAt(0);

            while (this.links.Count > 0)
                this.links.RemoveAt(0);

            this.relatedModel = relatedModel;
            this.Initialize();
        }

        /// <summary>
        /// Marks an icon or link as selected and passes its model to the selection service. For any
        /// other object nothing is marked and the model stays null.
        /// </summary>
        public void Select(object dataContext)
        {
            DataModel model = null;

            if (dataContext is IconViewModel)
            {
                var icon = (IconViewModel)dataContext;
                icon.IsSelected = true;
                model = icon.RelatedModel;
            }
            else if (dataContext is LinkViewModel)
            {
                var link = (LinkViewModel)dataContext;
                link.IsSelected = true;
                model = link.RelatedModel;
            }

            var selectionService = this.DesignerContext.GetService<ISelectionService>();
            selectionService.Select(model);
        }

        public abstract void CreateNewIcon(PaletteItemViewModel paletteItem, System.Windows.Point position);

        public abstract void CreateLink(IconViewModel from, IconViewModel to);

        #endregion

        /// <summary>
        /// Kept as a private step between DeleteSelectedItems and the abstract ConfirmAndDelete.
        /// </summary>
        private void ConfirmAndDeleteSelectedItems()
        {
            this.ConfirmAndDelete();
        }

        protected abstract void ConfirmAndDelete();

        /// <summary>
        /// Turns selection off icon by icon; each change fires the icon's listener, which refreshes
        /// the edit commands.
        /// </summary>
        private void ClearSelection()
        {
            foreach (var icon in this.icons.Where(icon => icon.IsSelected))
                icon.IsSelected = false;
        }

        /// <summary>
        /// Only unselected icons are changed, so icons that are already selected fire no extra
        /// change.
        /// </summary>
        private void SelectAll()
        {
            foreach (var icon in this.icons.Where(icon => !icon.IsSelected))
                icon.IsSelected = true;
        }

        protected abstract void GetHelpPath(IconViewModel context, Action<string> callback);

        /// <summary>
        /// The derived class hands the path to the callback, and a null or empty path falls back to
        /// the general designer help.
        /// </summary>
        private void ShowHelp(IconViewModel context)
        {
            GetHelpPath(context,
                helpPath =>
                {
                    if (string.IsNullOrEmpty(helpPath))
                        helpPath = HelpUtil.DesignerPath;

                    HelpUtil.ShowHelp(helpPath);
                });
        }

        /// <summary>
        /// Builds a fresh config copied from the stored one with IsPspDataFlowVisible inverted,
        /// then saves it for the logged-in user. The save response is ignored.
        /// </summary>
        private void SaveDesignerConfig()
        {
            var saveConfigModel = new DesignerConfigModel();
            var restoreConfigModel = DesignerConfigManager.Instance.ConfigModel;

            saveConfigModel.CopyFrom(restoreConfigModel);
            saveConfigModel.IsPspDataFlowVisible = !restoreConfigModel.IsPspDataFlowVisible;

            DesignerConfigManager.Instance.Save(StudioContext.LoginUser.Name, saveConfigModel, resopnse => { });
        }

        /// <summary>
        /// A new value of true (locked) disables the edit commands, and false enables them again.
        /// </summary>
        private void OnLockStateChanged(object sender, ValueChangedEventArgs<bool> args)
        {
            this.EditCommands.IsEnabled = !args.NewValue;
        }
    }
}
