using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Windows;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Infragistics.Controls.Menus;
using Infragistics.Controls.Layouts.Primitives;

namespace Infragistics.Controls.Layouts
{
    /// <summary>
    /// A container pane implementation which can display multiple panes.
    /// Only one pane can be displayed at a time and a tabbed header area 
    /// provides the user facility to select which pane is visible.
    /// </summary>
    [ContentProperty("Panes")]
    public class TabGroupPane : ContainerPane<ContentPane>
    {
        /// <summary>
        /// Identifies the <see cref="TabHeaderIconVisibility"/> dependency property
        /// </summary>
        public static readonly DependencyProperty TabHeaderIconVisibilityProperty = DependencyProperty.Register("TabHeaderIconVisibility", typeof(Visibility), typeof(TabGroupPane), new PropertyMetadata(new PropertyChangedCallback(TabHeaderIconVisibilityChanged)));
        /// <summary>
        /// Identifies the <see cref="IsSelected"/> dependency property
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.RegisterAttached("IsSelected", typeof(bool), typeof(TabGroupPane), new PropertyMetadata(false, new PropertyChangedCallback(OnIsSelectedChanged)));
        internal static readonly DependencyProperty TabPaneHeaderProperty = DependencyProperty.RegisterAttached("TabPaneHeader", typeof(TabPaneHeader), typeof(TabGroupPane), null);
        private Infragistics.Controls.Layouts.Primitives.TabPaneHeaderPanel _panel;
        private ContentPane _selectedPane;
        private ContentControl _contentArea;
        private Infragistics.Controls.Layouts.Primitives.TabPaneHeaderPanel _dchPanel;
        private ContentControl _dchContentArea;
        private ObservableCollection<Infragistics.Controls.Layouts.Primitives.PaneProxy> _proxyPanes;
        private ReadOnlyObservableCollection<Infragistics.Controls.Layouts.Primitives.PaneProxy> _readOnlyProxyPanes;
        private XamContextMenu _dchDropDownMenu;
        private bool _overflowNedded = false;

        /// <summary>
        /// Instantiates a new <see cref="TabGroupPane"/>
        /// </summary>
        public TabGroupPane()
            : base()
        {
            this.DefaultStyleKey = typeof(TabGroupPane);
            _proxyPanes = new ObservableCollection<PaneProxy>();
            this.Loaded += new RoutedEventHandler(TabGroupPane_Loaded);
        }

        #region Properties

        #region Public

        #region SelectedPane

        /// <summary>
        /// Gets/Sets the pane that is currently visible within this <see cref="TabGroupPane"/>.
        /// </summary>
        [Browsable(false)]
        public ContentPane SelectedPane
        {
            get
            {
                return _selectedPane;
            }
            set
            {
                if (value != _selectedPane)
                {
                    // A null selection falls back to the first pane, so SelectedPane is null only
                    // when Panes is empty.
                    if (value == null && this.Panes.Count > 0)
                        value = this.Panes[0];

                    // Inside a document content host the selected pane is shown in the Dch content
                    // area, otherwise in the regular one.
                    ContentControl area = _contentArea;
                    if (this.DocumentContentHost != null)
                        area = _dchContentArea;

                    // The old pane is taken out of the area before the new one goes in, so an
                    // element is never placed while it is still the content of the area.
                    if (area != null)
                        area.Content = null;

                    _selectedPane = value;

                    if (value != null && area != null)
                    {
                        area.Content = _selectedPane;
                    }

                    this.OnPropertyChanged("SelectedPane");

                    if (this.DocumentContentHost != null)
                    {
                        if (_dchPanel != null)
                        {
                            _dchPanel.InvalidateMeasure();
                        }
                    }
                }

                // Visual states are refreshed even when the value did not change.
                EnsureVisualStates(true);
            }
        }

        #endregion

        #region TabHeaderIconVisibility

        private static void TabHeaderIconVisibilityChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var tabGroupPane = target as TabGroupPane;
            if (tabGroupPane != null)
            {
                tabGroupPane.OnPropertyChanged("TabHeaderIconVisibility");
                // Headers read the resolved icon visibility, so each existing header is notified
                // in addition to the group.
                tabGroupPane.InvalidatePanes();

                foreach (var pane in tabGroupPane.Panes)
                {
                    var tabPaneHeader = TabGroupPane.GetTabPaneHeader(pane);
                    if (tabPaneHeader != null)
                    {
                        tabPaneHeader.OnPropertyChanged("IconVisibilityResolved");
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets whether tabbed headers displayed within panes which are resident
        /// within this <see cref="TabGroupPane"/> include icon headers. 
        /// </summary>
        public Visibility TabHeaderIconVisibility
        {
            get { return (Visibility)this.GetValue(TabHeaderIconVisibilityProperty); }
            set { this.SetValue(TabHeaderIconVisibilityProperty, value); }
        }

        #endregion

        #region ProxyPanes

        /// <summary>
        /// Gets a collection of panes ordered by their headers which enables a tab header
        /// selector to be configured.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public ReadOnlyObservableCollection<PaneProxy> ProxyPanes
        {
            get 
            {
                // The read-only wrapper is created once and shares the live proxy list, so it
                // reflects later rebuilds.
                if (_readOnlyProxyPanes == null)
                    _readOnlyProxyPanes = new ReadOnlyObservableCollection<PaneProxy>(_proxyPanes);
                return _readOnlyProxyPanes;
            }
        }

        #endregion

        #region IsSelected

        /// <summary>
        /// Gets the value of the IsSelected property for the specified pane.
        /// </summary>
        /// <param name="pane">The pane</param>
        /// <returns>Whether the pane is currently selected.</returns>
        public static bool GetIsSelected(ContentPane pane)
        {
            return (bool)pane.GetValue(IsSelectedProperty);
        }
        /// <summary>
        /// Sets the IsSelected property for the specified pane.
        /// </summary>
        /// <param name="pane">The pane</param>
        /// <param name="isSelected">The new value of the property</param>
        public static void SetIsSelected(ContentPane pane, bool isSelected)
        {
            pane.SetValue(IsSelectedProperty, isSelected);
        }

        private static void OnIsSelectedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ContentPane pane = (ContentPane)obj;
            // The flag only takes effect for panes already owned by a TabGroupPane; otherwise the
            // value is just stored. TabGroupPane_Loaded picks it up later.
            TabGroupPane paren = pane.OwnerPane as TabGroupPane;
            if (paren != null)
            {
                bool newSelected = (bool)e.NewValue;
                // Clearing the flag on a pane clears the selection, which the setter turns into
                // the first pane whenever any panes remain.
                if (newSelected)
                    paren.SelectedPane = pane;
                else
                    paren.SelectedPane = null;
            }
        }

        #endregion

        #region TabPaneHeader

        internal static TabPaneHeader GetTabPaneHeader(ContentPane element)
        {
            return (TabPaneHeader)element.GetValue(TabPaneHeaderProperty);
        }

        internal static void SetTabPaneHeader(ContentPane element, TabPaneHeader header)
        {
            element.SetValue(TabPaneHeaderProperty, header);
        }

        #endregion

        #endregion

        #region Private

        internal bool OverflowNeeded
        {
            get
            {
                return _overflowNedded;
            }
            set
            {
                // Visual states are refreshed only when the value actually changes.
                if (_overflowNedded != value)
                {
                    _overflowNedded = value;
                    this.EnsureVisualStates(false);
                }
            }
        }

        #region SuppressTabHeaderPaneModification

        //specific flag for when we manually interject into the internal panes collection to orchestrate
        //and animation without wanting to generate a new dragged pane state for it. Since we are also resetting
        //the panes in the BackupPane state for xaml only mode, we need to let it know when it is ok to resolve those.
        internal bool SuppressTabHeaderPaneModification { get; set; }

        #endregion

        #endregion

        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Invoked when the visual tree is composed.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Headers are cleared from the previous template's panel so a header is never a child
            // of two panels when the template is reapplied.
            if (_panel != null)
            {
                _panel.Children.Clear();
            }

            _panel = this.GetTemplateChild("Panel") as TabPaneHeaderPanel;

            if (_panel != null)
            {
                _panel.TabbedPane = this;

                if (this.DocumentContentHost == null)
                {
                    List<ContentPane> panesToRemove = new List<ContentPane>();

                    foreach (var pane in this.Panes)
                    {
                        if (!this.IsFloatingResovled)
                        {
                            // Each pane records its current state before being hosted, docked or
                            // floating depending on how this group is resolved.
                            pane.BackupPane(PaneState.Dock);
                        }
                        else
                        {
                            pane.BackupPane(PaneState.Float);
                        }
                        if (pane.CanPaneBeAddedToContainer)
                        {
                            TabPaneHeader header = new TabPaneHeader() { ContentPane = pane, TabbedGroupPane = this };
                            TabGroupPane.SetTabPaneHeader(pane, header);
                            _panel.Children.Add(header);
                        }
                        else
                        {
                            panesToRemove.Add(pane);
                        }
                        
                    }

                    // Removal happens after the loop because removing from Panes while enumerating
                    // it would invalidate the enumerator.
                    foreach (ContentPane pane in panesToRemove)
                    {
                        this.RemovePane(pane);
                    }

                    // The empty check is deferred to the dispatcher so it runs after the template
                    // pass and the removals above are done. A group left with no panes then
                    // removes itself from its container.
                    base.Dispatcher.BeginInvoke(() =>
                        {
                            if (this.Panes.Count == 0)
                            {
                                this.RemoveFromContainer();
                            }
                        });
                }

            }

            if (_dchPanel != null)
            {
                _dchPanel.Children.Clear();
            }

            _dchPanel = this.GetTemplateChild("DchHeaderPanel") as TabPaneHeaderPanel;

            if (_dchPanel != null)
            {
                _dchPanel.TabbedPane = this;

                if (this.DocumentContentHost != null)
                {
                    List<ContentPane> panesToRemove = new List<ContentPane>();

                    foreach (var pane in this.Panes)
                    {
                        pane.BackupPane(PaneState.DockAsTabbedDocument);

                        if (pane.CanPaneBeAddedToContainer)
                        {
                            TabPaneHeader header = new TabPaneHeader() { ContentPane = pane, TabbedGroupPane = this };
                            TabGroupPane.SetTabPaneHeader(pane, header);
                            _dchPanel.Children.Add(header);
                        }
                        else
                        {
                            panesToRemove.Add(pane);
                        }
                        
                    }

                    foreach (ContentPane pane in panesToRemove)
                    {
                        this.RemovePane(pane);
                    }
                }
            }

            // A selection no longer present in Panes, for example after panes were removed above,
            // is reset. The setter then falls back to the first pane.
            if (this.SelectedPane != null)
            {
                if (!this.Panes.Contains(this.SelectedPane))
                    this.SelectedPane = null;
            }

            if (_contentArea != null)
            {
                _contentArea.Content = null;
                _contentArea = null;
            }

            _contentArea = this.GetTemplateChild("ContentArea") as ContentControl;
            if (_contentArea != null)
            {
                // With no selection the first pane is chosen, and the setter places it in the
                // content area. Otherwise the existing selection is placed directly, but only in
                // the area matching whether a document content host is present.
                if (this.SelectedPane == null && this.Panes.Count > 0)
                {
                    this.SelectedPane = this.Panes[0];
                }
                else if (this.SelectedPane != null && this.DocumentContentHost == null)
                {
                    _contentArea.Content = this.SelectedPane;
                }
            }

            if (_dchContentArea != null)
            {
                _dchContentArea.Content = null;
                _dchContentArea = null;
            }

            _dchContentArea = this.GetTemplateChild("DchContentArea") as ContentControl;
            if (_dchContentArea != null)
            {
                if (this.SelectedPane == null && this.Panes.Count > 0)
                {
                    this.SelectedPane = this.Panes[0];
                }
                else if (this.SelectedPane != null && this.DocumentContentHost != null)
                {
                    _dchContentArea.Content = this.SelectedPane;
                }
            }

            // The handler is detached from the previous menu so a reapplied template does not
            // leave it subscribed twice.
            if (_dchDropDownMenu != null)
                _dchDropDownMenu.ItemClicked -= new EventHandler<ItemClickedEventArgs>(DchDropDownMenu_ItemClicked);

            _dchDropDownMenu = this.GetTemplateChild("DchDropDownMenu") as XamContextMenu;

            if (_dchDropDownMenu != null)
                _dchDropDownMenu.ItemClicked += new EventHandler<ItemClickedEventArgs>(DchDropDownMenu_ItemClicked);
        }

        #endregion

        #region Internal

        #endregion

        #region Protected

        /// <summary>
        /// Invoked when the collection of this <see cref="TabGroupPane"/>'s children
        /// is modified.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPanesCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Headers go to the Dch header panel when this group is inside a document content
            // host, and to the regular panel otherwise.
            Panel panel = _panel;
            if (this.DocumentContentHost != null)
                panel = _dchPanel;


            if (e.NewItems != null)
            {
                ContentPane activeItem = null;

                foreach (ContentPane newItem in e.NewItems)
                {
                    newItem.DockedResizeIndicatorLocation = null;

                    if (panel != null)
                    {
                        // An existing header is reused when a pane comes back with one still
                        // attached, such as when SuppressTabHeaderPaneModification kept it during
                        // a move.
                        var header = TabGroupPane.GetTabPaneHeader(newItem);

                        if (header == null)
                        {
                            header = new TabPaneHeader() { ContentPane = newItem, TabbedGroupPane = this };
                            TabGroupPane.SetTabPaneHeader(newItem, header);
                        }

                        panel.Children.Add(header);
                    }

                    // An added pane that is active, or is the dock manager's active pane, becomes
                    // selected. If several added panes qualify, the last one wins.
                    if (newItem.IsActivePane || 
                        (this.XamDockManager != null && this.XamDockManager.ActivePane == newItem))
                    {
                        activeItem = newItem;
                    }
                }

                if (activeItem == null)
                {
                    // With no active pane among the added ones, the first added pane is selected,
                    // unless the dock manager's active pane is already in this group; then the
                    // selection is left alone.
                    if (this.XamDockManager == null ||
                        this.XamDockManager.ActivePane == null ||
                        !this.Panes.Contains(this.XamDockManager.ActivePane))
                    {
                        this.SelectedPane = (ContentPane)e.NewItems[0];
                    }
                }
                else
                {
                    this.SelectedPane = activeItem;
                }
            }

            if (e.OldItems != null)
            {
                foreach (ContentPane oldItem in e.OldItems)
                {

                    if (panel != null)
                    {
                        TabPaneHeader header = TabGroupPane.GetTabPaneHeader(oldItem);

                        panel.Children.Remove(header);

                        // While the flag is set, the header stays attached to the removed pane so
                        // it can be reinserted without building a new header.
                        if (this.SuppressTabHeaderPaneModification == false)
                        {
                            TabGroupPane.SetTabPaneHeader(oldItem, null);
                        }
                    }

                    // The selection is cleared, and so falls back to the first remaining pane,
                    // only when the regular content area exists.
                    if (this.SelectedPane == oldItem &&
                        _contentArea != null)
                    {
                        this.SelectedPane = null;
                    }
                }
            }

            // On Reset no OldItems are supplied, so every header is detached from its pane and the
            // panel is emptied here instead.
            if (panel != null &&
                e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                foreach (TabPaneHeader header in panel.Children)
                {
                    TabGroupPane.SetTabPaneHeader(header.ContentPane, null);
                    header.ContentPane = null;
                    header.TabbedGroupPane = null;
                }

                panel.Children.Clear();
            }

            // The proxy list is rebuilt from scratch on every change and sorted by Header, so its
            // order is independent of tab order.
            _proxyPanes.Clear();

            var sortedPanes = this.Panes.OrderBy(cp => cp.Header);

            foreach (var pane in sortedPanes)
            {
                _proxyPanes.Add(new PaneProxy(pane));
            }

            // Size limits and visual states are recomputed after every collection change.
            this.InvalidateMinMax();

            this.EnsureVisualStates(true);
        }

        /// <summary>
        /// Invoked when this element is being unloaded and all resources should
        /// be discarded.
        /// </summary>
        protected internal override void ClearPanes()
        {
            // The field is cleared directly, bypassing the setter, so no fallback selection or
            // change notification happens while panes are cleared.
            _selectedPane = null;
            if (_contentArea != null)
                _contentArea.Content = null;
            base.ClearPanes();
        }

        /// <summary>
        /// Removes a pane from this <see cref="TabGroupPane"/>
        /// </summary>
        /// <param name="pane">The pane to remove</param>
        protected internal override void RemovePane(PaneBase pane)
        {

            // The selection is moved before base.RemovePane runs so the replacement index can
            // still be found from the removed pane's position.
            if (pane == _selectedPane)
            {
                if (_contentArea != null)
                    _contentArea.Content = null;

                _selectedPane = null;

                if(_dchContentArea != null)
                    _dchContentArea.Content = null;

                if (this.Panes.Count > 1)
                {
                    int currentIndex = this.Panes.IndexOf(pane as ContentPane);

                    // The pane being removed is still in Panes here, so indexes count it. The next
                    // pane is picked, and the last tab falls back to its left neighbour. With 4
                    // panes, removing index 1 gives 2, the pane after it; removing index 3 gives
                    // 2, the pane before it.
                    int newIndex = Math.Max(0, currentIndex < this.Panes.Count - 1 ? currentIndex + 1 : currentIndex - 1);

                    this.SelectedPane = this.Panes[newIndex];
                }
            }

            base.RemovePane(pane);
        }

        /// <summary>
        /// Passes new size info to parent containers
        /// </summary>
        /// <param name="newSize"></param>
        /// <param name="invertedSize"></param>
        /// <param name="newPoint"></param>
        /// <param name="type"></param>
        protected override void ApplyNewSizeDocked(Size newSize, Size invertedSize, Point newPoint, ResizeType type)
        {
            SplitPane ownerPane = null;

            if (ownerPane != null)
            {
                switch (type)
                {
                    case ResizeType.Left:
                        ownerPane.ResizePane(this, type, newSize.Width - this.ActualWidth);
                        break;
                    case ResizeType.Top:
                        ownerPane.ResizePane(this, type, newSize.Height - this.ActualHeight);
                        break;
                    case ResizeType.Right:
                        ownerPane.ResizePane(this, type, invertedSize.Width - this.ActualWidth);
                        break;
                    case ResizeType.Bottom:
                        ownerPane.ResizePane(this, type, invertedSize.Height - this.ActualHeight);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                base.ApplyNewSizeDocked(newSize, invertedSize, newPoint, type);
            }
        }

        /// <summary>
        /// unpins either the selected pane or all tabbed panes based on the PinBehavior of the DockManager
        /// </summary>
        protected internal override void UnpinPane()
        {
            if (this.XamDockManager.PinBehavior == PaneActionBehavior.AllPanes)
            {
                // A copy is enumerated because unpinning moves panes out of this group and changes
                // Panes.
                List<ContentPane> panes = new List<ContentPane>(this.Panes);

                foreach (ContentPane pane in panes)
                {
                    // Each pane takes this group's current size and records a docked state before
                    // its pinned state changes.
                    pane.Height = this.ActualHeight;
                    pane.Width = this.ActualWidth;
                    pane.PreviousContainerPane = null;
                    pane.BackupPane(PaneState.Dock);
                }

                // All panes are prepared in the first loop before any is unpinned, so each backup
                // sees the group still intact.
                foreach (ContentPane pane in panes)
                {
                    //this will allow the pane within the tabbed group to pass the delta to its owner
                    pane.SetIsPinnedSilently(false);
                }
            }
            else
            {
                this.SelectedPane.Height = this.ActualHeight;
                this.SelectedPane.Width = this.ActualWidth;
                //this will add the pane "outside" of the split pane its currently in
                this.SelectedPane.IsPinned = false;
            }

        }

        /// <summary>
        /// Returns whether this pane allows panes to be docked within.
        /// </summary>
        protected internal override bool AllowDockingWithin
        {
            get
            {
                //a tabgroup cannot contain other panes within
                return false;
            }
        }

        /// <summary>
        /// Tabs the specified pane within this <see cref="TabGroupPane"/>.
        /// </summary>
        /// <param name="draggedPane">The pane to tab within this <see cref="TabGroupPane"/>. 
        ///     The pane may be either a <see cref="SplitPane"/> or a <see cref="ContentPane"/>.</param>
        /// <param name="index">The index at which to tab the specified pane.</param>
        protected override void TabPane(PaneBase draggedPane, int index)
        {
            // All content panes inside the dragged pane are flattened into one list, so a dragged
            // SplitPane contributes every leaf pane.
            List<ContentPane> contentpanes = this.GetAllContentPanes(draggedPane, true);

            draggedPane.SetIsFloatingSilently(false);

            ContentPane activeItem = null;

            foreach (ContentPane cp in contentpanes)
            {
                // Each pane is inserted at the same index, pushing earlier ones right, so the
                // inserted panes end up in reverse order. For A, B inserted at 2, the result is B
                // at 2 and A at 3.
                this.Panes.Insert(index, cp);

                if (cp.IsActivePane)
                    activeItem = cp;
            }

            // An active pane among the inserted ones wins; otherwise the first pane in the list,
            // which ends up last of the inserted run, is selected.
            if (activeItem != null)
                this.SelectedPane = activeItem;
            else if (contentpanes.Count > 0)
                this.SelectedPane = contentpanes[0];
        }

        /// <summary>
        /// Invoked by a child pane within this <see cref="TabGroupPane"/> to ensure
        /// that the child has the correct visual state.
        /// </summary>
        /// <param name="refreshCommands"></param>
        protected internal override void EnsureVisualStates(bool refreshCommands)
        {
            base.EnsureVisualStates(refreshCommands);

            // Outside a document host the Active/Inactive and pin-button states follow the
            // selected pane; with no selection they are left as they were. Inside a host only the
            // overflow state is tracked.
            if (this.DocumentContentHost == null)
            {
                if (this.SelectedPane != null)
                {
                    if (this.SelectedPane.IsActivePane)
                    {
                        VisualStateManager.GoToState(this, "Active", false);
                    }
                    else
                        VisualStateManager.GoToState(this, "Inactive", false);

                    if (this.SelectedPane.PinButtonVisibility == Visibility.Visible)
                        VisualStateManager.GoToState(this, "PinButtonVisible", false);
                    else
                        VisualStateManager.GoToState(this, "PinButtonCollapsed", false);
                }

                VisualStateManager.GoToState(this, "NotInDocumentContentHost", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "InDocumentContentHost", false);

                if (this.OverflowNeeded)
                {
                    VisualStateManager.GoToState(this, "Overflow", false);
                }
                else
                {
                    VisualStateManager.GoToState(this, "NoOverflow", false);
                }
            }
        }

        /// <summary>
        /// Invoked when the mouse button is depressed within this pane
        /// </summary>
        protected override void PaneMouseButtonDown()
        {
            if (this.SelectedPane != null)
                this.SelectedPane.IsActivePane = true;
        }

        /// <summary>
        /// Activates this pane.
        /// </summary>
        protected internal override void Activate()
        {
            if (this.SelectedPane != null)
                this.SelectedPane.IsActivePane = true;
        }

        /// <summary>
        /// Returns which dock targets are supported when the specified pane is dragged
        /// within this pane.
        /// </summary>
        /// <param name="pane">The dragged pane</param>
        /// <returns>The supported types of dock targets.</returns>
        protected override SupportedDockTypes ResolveSupportedDockType(PaneBase pane)
        {
            if (this.DocumentContentHost == null)
            {
                // Outside a document host, document panes cannot be docked here at all.
                ContentPane cp = pane as ContentPane;
                if (cp != null && cp.IsDocumentPane)
                    return SupportedDockTypes.None;

                // A floating group allows tabs and local splits; a docked one allows global splits
                // unless its owner forbids docking within.
                if (this.IsFloatingResovled)
                    return SupportedDockTypes.TabsSplitLocal;

                if (this.OwnerPane != null &&
                    this.OwnerPane.AllowDockingWithin == false)
                {
                    return SupportedDockTypes.None;
                }

                return SupportedDockTypes.TabsSplitGlobal;
            }

            ContentPane draggedPane = pane as ContentPane;

            // Inside a document host, document panes may only tab, or split along the host's
            // orientation once the host holds more than one group.
            if (draggedPane != null && draggedPane.IsDocumentPane)
            {
                if (this.DocumentContentHost.Panes.Count <= 1)
                    return SupportedDockTypes.TabsOnly;

                if (this.DocumentContentHost.Orientation == Orientation.Horizontal)
                    return SupportedDockTypes.TabsHorizontalOnly;

                return SupportedDockTypes.TabsVerticalOnly;
            }

            // A lone group in the host accepts every dock type. Otherwise the allowed split side
            // depends on whether this group is first, last or in between along the host's
            // orientation.
            if (this.DocumentContentHost.Panes.Count <= 1)
                return SupportedDockTypes.All;

            int index = this.DocumentContentHost.Panes.IndexOf(this);

            if (this.DocumentContentHost.Orientation == Orientation.Horizontal)
            {
                if (index == 0)
                    return SupportedDockTypes.HorizontalSplitLeft;

                if (index == this.DocumentContentHost.Panes.Count - 1)
                    return SupportedDockTypes.HorizontalSplitRight;

                return SupportedDockTypes.HorizontalSplitCenter;
            }

            if (index == 0)
                return SupportedDockTypes.VerticalSplitTop;

            if (index == this.DocumentContentHost.Panes.Count - 1)
                return SupportedDockTypes.VerticalSplitBottom;

            return SupportedDockTypes.VerticalSplitCenter;
        }

        #region CommandMethods

        /// <summary>
        /// Method invoked by command from a <see cref="XamDockPaneCommand"/>
        /// which corresponds to the PaneCommand.DockPane command.
        /// 
        /// Docks all panes within this <see cref="TabGroupPane"/>.
        /// </summary>
        public override void DockPane()
        {
            List<ContentPane> panes = new List<ContentPane>(this.Panes);

            foreach (var pane in panes)
            {
                pane.DockPane();
            }
        }

        /// <summary>
        /// Docks the selected pane
        /// </summary>
        internal override void DockPaneInternal()
        {
            if (this.SelectedPane != null)
                this.SelectedPane.DockPane();
        }

        /// <summary>
        /// Method invoked by command from a <see cref="XamDockPaneCommand"/>
        /// which corresponds to the PaneCommand.FloatPane command.
        /// 
        /// Floats the selected pane.
        /// </summary>
        protected internal override void FloatPane()
        {
            if (this.SelectedPane != null)
                this.SelectedPane.FloatPane();
        }

        /// <summary>
        /// Inserts the pane within a new tabbed toc group and places it
        /// in the desired orientation relative to this.
        /// </summary>
        /// <param name="draggedPane"></param>
        /// <param name="orientation"></param>
        /// <param name="before"></param>
        protected override void InsertAsNewTabbedGroup(PaneBase draggedPane, Orientation orientation, bool before)
        {
            if (this.DocumentContentHost != null)
            {
                // Splitting inside a document host changes the orientation of the whole host to
                // the requested one.
                this.DocumentContentHost.Orientation = orientation;

                List<ContentPane> contentPanes = draggedPane.GetAllContentPanes(draggedPane, true);

                TabGroupPane tabbedGroup = new TabGroupPane();

                int index = this.DocumentContentHost.Panes.IndexOf(this);

                // before places the new group at this group's index, otherwise just after it. For
                // this at index 2, that is 2 or 3.
                index = before ? index : index + 1;

                // The new group is added to the host before panes are added, so each pane is added
                // to a group that already belongs to the host.
                this.DocumentContentHost.Panes.Insert(index, tabbedGroup);

                ContentPane activePane = null;

                foreach (ContentPane pane in contentPanes)
                {
                    if (this.XamDockManager.ActivePane == pane)
                    {
                        activePane = pane;
                    }

                    pane.SetIsFloatingSilently(false);
                    tabbedGroup.Panes.Add(pane);
                }

                // Without the dock manager's active pane among them, the new group keeps whatever
                // selection adding the panes produced.
                if (activePane != null)
                {
                    tabbedGroup.SelectedPane = activePane;
                }
            }

        }

        /// <summary>
        /// Returns the preview of where a pane would be created if it were to
        /// dock-as-new-tab at the location of this <see cref="TabGroupPane"/>.
        /// </summary>
        /// <param name="draggedPane">The pane being dragged</param>
        /// <param name="orientation">Visual orientation of split</param>
        /// <param name="before">Whether to split before.</param>
        /// <returns></returns>
        protected override Rect InsertAsNewTabbedGroupPreview(PaneBase draggedPane, Orientation orientation, bool before)
        {
            // Inside a document host, a new tabbed group is previewed as a split.
            if (this.DocumentContentHost != null)
            {
                return base.SplitPanePreview(draggedPane, orientation, before);
            }

            return base.InsertAsNewTabbedGroupPreview(draggedPane, orientation, before);
        }

        /// <summary>
        /// Returns a reference to the pane about which the specified command was
        /// generated.
        /// </summary>
        /// <param name="source">The command source from the command invocation</param>
        /// <returns>A reference to the pane about which the specified command was
        /// generated.</returns>
        protected override object GetParameter(CommandSource source)
        {
            //ignoring a possible default parameter of this type since 
            //we know we need to place this specific type if the command source
            //is dockpane command.
            if (source.Command is XamDockPaneCommandBase)
            {
                // Any dock pane command acts on this group itself, whatever parameter the source
                // carries.
                return this;
            }

            return base.GetParameter(source);
        }

        /// <summary>
        /// Returns whether this pane supports the specified command.
        /// This is used to indicate whether a command should be added
        /// to the system-provided context menu.
        /// </summary>
        /// <param name="command">The command</param>
        /// <returns>True if the command should be applied to this pane; otherwise
        /// returns false.</returns>
        protected override bool SupportsCommand(ICommand command)
        {
            return command is XamDockPaneCommandBase || base.SupportsCommand(command);
        }

        /// <summary>
        /// Method invoked by command from a <see cref="XamDockPaneCommand"/>
        /// which corresponds to the PaneCommand.DockAsTabbedDocument command.
        /// 
        /// Docks the selected pane within a tabbed document within the content
        /// host.
        /// </summary>
        public override void DockAsTabbedDocument()
        {
            if (this.SelectedPane != null)
                this.SelectedPane.DockAsTabbedDocument();
        }

        /// <summary>
        /// Returns a new <see cref="TabGroupPanePersistenceInfo"/> to be engaged
        /// in serializing this pane.
        /// </summary>
        /// <returns></returns>
        protected internal override PanePersistenceInfo CreateStorage()
        {
            return new TabGroupPanePersistenceInfo();
        }

        /// <summary>
        /// Populates the specified object with information about this pane to be
        /// used in serialization.
        /// </summary>
        protected internal override void SavePane(PanePersistenceInfo info)
        {
            base.SavePane(info);
            TabGroupPanePersistenceInfo tgInfo = (TabGroupPanePersistenceInfo)info;

            if (this.SelectedPane != null)
            {
                // The selection is saved by serialization id; with no selection a null key is
                // written.
                tgInfo.SelectedPaneKey = this.SelectedPane.SerializationIdResolved;
            }
            else
            {
                tgInfo.SelectedPaneKey = null;
            }
        }

        /// <summary>
        /// Called when all of the children panes have been created via loading
        /// from a stream or by being manually created within the constructor of
        /// the parent pane.
        /// </summary>
        /// <param name="info">Information about children panes to be used to
        /// populate them.</param>
        protected internal override void ChildrenPanesLoaded(ContainerPanePersistenceInfo info)
        {
            base.ChildrenPanesLoaded(info);

            TabGroupPanePersistenceInfo tgInfo = (TabGroupPanePersistenceInfo)info;

            // The first pane whose id matches is selected. When none match, the selection from
            // loading the children stays.
            if (tgInfo.SelectedPaneKey != null)
            {
                //find the pane that matches the key
                foreach (ContentPane pane in this.Panes)
                {
                    if (pane.SerializationIdResolved == tgInfo.SelectedPaneKey)
                    {
                        this.SelectedPane = pane;
                        break;
                    }
                }
            }

        }
        #endregion

        #region SplitPane

        /// <summary>
        /// Inserts the specified pane in splits it off in the desired orientation 
        /// relative to how this <see cref="TabGroupPane"/> is currently placed.
        /// </summary>
        /// <param name="draggedPane">The pane to split off. 
        ///     The pane may be either a <see cref="SplitPane"/> or a <see cref="ContentPane"/>.</param>
        /// <param name="orientation">The orientation which determines whether the pane
        /// should be split off to the ledt/right or top/bottom</param>
        /// <param name="before">Whether to place the pane before/above based on the orientation
        /// or before/below both of which map to the top/left and bottom/right of the split pane.</param>
        protected override void SplitPane(PaneBase draggedPane, Orientation orientation, bool before)
        {
            // Inside a document host, the split goes through the dock manager at the edge matching
            // orientation and before: Horizontal gives Left or Right, Vertical gives Top or
            // Bottom.
            if (this.DocumentContentHost == null)
            {
                base.SplitPane(draggedPane, orientation, before);
                return;
            }

            XamDockLocation location;

            if (orientation == Orientation.Horizontal)
            {
                location = before ? XamDockLocation.Left : XamDockLocation.Right;
            }
            else
            {
                location = before ? XamDockLocation.Top : XamDockLocation.Bottom;
            }

            this.XamDockManager.InsertPane(draggedPane, location, false);
        }

        /// <summary>
        /// Returns a location of the preview of splitting in the specified
        /// pane at the current location of this <see cref="TabGroupPane"/>.
        /// </summary>
        /// <param name="draggedPane">The pane to split off. 
        ///     The pane may be either a <see cref="SplitPane"/> or a <see cref="ContentPane"/>.</param>
        /// <param name="orientation">The orientation which determines whether the pane
        /// should be split off to the ledt/right or top/bottom</param>
        /// <param name="before">Whether to place the pane before/above based on the orientation
        /// or before/below both of which map to the top/left and bottom/right of the split pane.</param>
        /// <returns></returns>
        protected override Rect SplitPanePreview(PaneBase draggedPane, Orientation orientation, bool before)
        {
            if (this.DocumentContentHost == null)
            {
                return base.SplitPanePreview(draggedPane, orientation, before);
            }

            XamDockLocation location;

            if (orientation == Orientation.Horizontal)
            {
                location = before ? XamDockLocation.Left : XamDockLocation.Right;
            }
            else
            {
                location = before ? XamDockLocation.Top : XamDockLocation.Bottom;
            }

            return this.XamDockManager.InsertPanePreview(draggedPane, location, false);
        }

        /// <summary>
        /// Returns a new instance of this <see cref="TabGroupPane"/>
        /// </summary>
        /// <returns>A new instance of a <see cref="TabGroupPane"/>.</returns>
        protected override ContainerPane CreateInstanceOfPane()
        {

            return new TabGroupPane();
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Returns whether this pane is capable of supplying dock type info to its ancestors
        /// </summary>
        protected internal override bool SuppliesDockTypeInfo
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns whether this pane can have it's pinned state toggled.
        /// </summary>
        protected internal override bool SupportsUnpinning
        {
            get
            {
                // Groups inside a document host can never be unpinned.
                return this.DocumentContentHost == null && base.SupportsUnpinning;
            }
        }

        /// <summary>
        /// called after a content host has been assigned
        /// </summary>
        protected override void OnDocumentContentHostAssigned()
        {
            // A group given a document content host is forced out of the floating state.
            if (this.DocumentContentHost != null && this.IsFloating)
            {
                this.IsFloating = false;
            }
        }
        #endregion

        /// <summary>
        /// Method invoked by command form a <see cref="XamDockPaneCommand"/>
        /// which corresponds to the PaneCommand.ClosePane command.
        /// 
        /// Closes the Selected pane.
        /// </summary>
        public override void ClosePane()
        {

            // A docked group closes only its selected pane; a floating group closes as a whole.
            if (!this.IsFloating)
            {
                if (this.SelectedPane != null)
                {
                    this.SelectedPane.ClosePane();
                }
            }
            else
            {
                base.ClosePane();
            }
        }

        /// <summary>
        /// Invokes when something has caused the minimum and maximum size
        /// properties to need to be recalculated.
        /// </summary>
        protected internal override void InvalidateMinMax()
        {
            // The group's limits are the tightest across its panes: largest minimum and smallest
            // maximum. Panes of MinWidth 100 and 150 with MaxWidth 400 and 300 give 150 to 300.
            // With no panes the limits are 0 and double.MaxValue.
            double minHeight = 0;
            double minWidth = 0;
            double maxHeight = double.MaxValue;
            double maxWidth = double.MaxValue;

            foreach (ContentPane pane in this.Panes)
            {
                minHeight = Math.Max(minHeight, pane.MinHeight);
                minWidth = Math.Max(minWidth, pane.MinWidth);
                maxHeight = Math.Min(pane.MaxHeight, maxHeight);
                maxWidth = Math.Min(pane.MaxWidth, maxWidth);
            }
            
            this.MinWidth = minWidth;
            this.MinHeight = minHeight;
            this.MaxHeight = maxHeight;
            this.MaxWidth = maxWidth;

            // DockSize is clamped down to the new maximums, but never raised to the minimums.
            if (this.DockSize.Width > this.MaxWidth)
                this.DockSize = new Size(this.MaxWidth, this.DockSize.Height);

            if (this.DockSize.Height > this.MaxHeight)
                this.DockSize = new Size(this.DockSize.Width, this.MaxHeight);

            // The change is pushed to the owner, since its limits depend on this group's.
            if (this.OwnerPane != null)
                this.OwnerPane.InvalidateMinMax();
        }
        #endregion
        #endregion

        #region Event Handlers

        private void DchDropDownMenu_ItemClicked(object sender, ItemClickedEventArgs e)
        {
            PaneProxy proxy = ((FrameworkElement)e.Item).DataContext as PaneProxy;

            if (proxy != null && proxy.Pane != null)
            {
                // Selecting from the overflow menu also activates the pane and re-measures the
                // headers so the chosen tab is laid out again.
                this.SelectedPane = (ContentPane)proxy.Pane;
                this.SelectedPane.IsActivePane = true;

                if (_dchPanel != null)
                {
                    _dchPanel.InvalidateMeasure();
                }
            }
        }

        private void TabGroupPane_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (var cp in this.Panes)
            {
                if (TabGroupPane.GetIsSelected(cp))
                {
                    // The attached flag is cleared before the selection is assigned. Clearing it
                    // raises OnIsSelectedChanged, which sets SelectedPane to null. That falls back
                    // to the first pane, so doing it afterwards would overwrite the choice.
                    TabGroupPane.SetIsSelected(cp, false);
                    this.SelectedPane = cp;
                    // Only the first pane flagged IsSelected is used; any later flags stay set.
                    break;
                }
            }
        }
        #endregion

    }
}
