using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Infragistics.Controls.Layouts.Primitives;

namespace Infragistics.Controls.Layouts
{
    /// <summary>
    /// A pane that shows one piece of content with a header. It is the leaf of the dock layout:
    /// it sits in a <see cref="SplitPane"/>, a <see cref="TabGroupPane"/>, the root of the
    /// <see cref="XamDockManager"/>, floats on its own, or is unpinned to an edge of the manager.
    /// </summary>
    [ContentProperty("Content")]
    public class ContentPane : PaneBase
    {
        #region Members

        private bool _isActivePane;
        private bool _wasDocumentPane;
        private bool _pinSilently;
        private bool _ignorePinnedChange;

        #endregion //Members

        #region Constructor

        /// <summary>
        /// Creates a new <see cref="ContentPane"/>.
        /// </summary>
        public ContentPane()
        {
            this.DefaultStyleKey = typeof(ContentPane);
        }

        #endregion //Constructor

        #region Properties

        #region Content

        /// <summary>
        /// Identifies the <see cref="Content"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(ContentPane), null);

        /// <summary>
        /// Gets or sets the content shown in the pane.
        /// </summary>
        public object Content
        {
            get { return this.GetValue(ContentProperty); }
            set { this.SetValue(ContentProperty, value); }
        }

        #endregion //Content

        #region Header

        /// <summary>
        /// Identifies the <see cref="Header"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(ContentPane), new PropertyMetadata(HeaderChanged));

        /// <summary>
        /// Gets or sets the header shown in the pane's caption and in its tab.
        /// </summary>
        public object Header
        {
            get { return this.GetValue(HeaderProperty); }
            set { this.SetValue(HeaderProperty, value); }
        }

        private static void HeaderChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ContentPane pane = (ContentPane)obj;
            pane.OnPropertyChanged("Header");
            // Tabs outside a document host bind to the resolved header.
            pane.OnPropertyChanged("TabHeaderResolved");
        }

        #endregion //Header

        #region HeaderTemplate

        /// <summary>
        /// Identifies the <see cref="HeaderTemplate"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderTemplateProperty =
            DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(ContentPane), new PropertyMetadata(HeaderTemplateChanged));

        /// <summary>
        /// Gets or sets the template used to show the <see cref="Header"/>.
        /// </summary>
        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)this.GetValue(HeaderTemplateProperty); }
            set { this.SetValue(HeaderTemplateProperty, value); }
        }

        private static void HeaderTemplateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ContentPane pane = (ContentPane)obj;
            pane.OnPropertyChanged("HeaderTemplate");
            pane.OnPropertyChanged("TabHeaderTemplateResolved");
        }

        #endregion //HeaderTemplate

        #region TabHeaderResolved

        /// <summary>
        /// Gets the header shown in the pane's tab when it is in a <see cref="TabGroupPane"/>
        /// outside the document host.
        /// </summary>
        public object TabHeaderResolved
        {
            get { return this.Header; }
        }

        /// <summary>
        /// Gets the template for <see cref="TabHeaderResolved"/>.
        /// </summary>
        public DataTemplate TabHeaderTemplateResolved
        {
            get { return this.HeaderTemplate; }
        }

        #endregion //TabHeaderResolved

        #region Image

        /// <summary>
        /// Identifies the <see cref="Image"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(ImageSource), typeof(ContentPane), new PropertyMetadata(ImageChanged));

        /// <summary>
        /// Gets or sets the icon shown beside the header.
        /// </summary>
        public ImageSource Image
        {
            get { return (ImageSource)this.GetValue(ImageProperty); }
            set { this.SetValue(ImageProperty, value); }
        }

        private static void ImageChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ContentPane pane = (ContentPane)obj;
            pane.OnPropertyChanged("Image");
            // The headers compute the icon's visibility from the image.
            if (pane.TabPaneHeader != null)
                pane.TabPaneHeader.OnPropertyChanged("IconVisibilityResolved");
        }

        #endregion //Image

        #region NavigatorDescription

        /// <summary>
        /// Identifies the <see cref="NavigatorDescription"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty NavigatorDescriptionProperty =
            DependencyProperty.Register("NavigatorDescription", typeof(object), typeof(ContentPane), null);

        /// <summary>
        /// Gets or sets the description shown for the pane in the tab tooltip and the pane
        /// navigator, in place of the <see cref="Header"/>.
        /// </summary>
        public object NavigatorDescription
        {
            get { return this.GetValue(NavigatorDescriptionProperty); }
            set { this.SetValue(NavigatorDescriptionProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="NavigatorDescriptionTemplate"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty NavigatorDescriptionTemplateProperty =
            DependencyProperty.Register("NavigatorDescriptionTemplate", typeof(DataTemplate), typeof(ContentPane), null);

        /// <summary>
        /// Gets or sets the template for <see cref="NavigatorDescription"/>.
        /// </summary>
        public DataTemplate NavigatorDescriptionTemplate
        {
            get { return (DataTemplate)this.GetValue(NavigatorDescriptionTemplateProperty); }
            set { this.SetValue(NavigatorDescriptionTemplateProperty, value); }
        }

        #endregion //NavigatorDescription

        #region AllowClose

        /// <summary>
        /// Identifies the <see cref="AllowClose"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AllowCloseProperty =
            DependencyProperty.Register("AllowClose", typeof(bool), typeof(ContentPane), new PropertyMetadata(true, AllowChanged));

        /// <summary>
        /// Gets or sets whether the user may close the pane.
        /// </summary>
        public bool AllowClose
        {
            get { return (bool)this.GetValue(AllowCloseProperty); }
            set { this.SetValue(AllowCloseProperty, value); }
        }

        private static void AllowChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((ContentPane)obj).OnPropertyChanged(e.Property.Name);
            PaneBase.RefreshCommands();
        }

        #endregion //AllowClose

        #region AllowInDocumentHost

        /// <summary>
        /// Identifies the <see cref="AllowInDocumentHost"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AllowInDocumentHostProperty =
            DependencyProperty.Register("AllowInDocumentHost", typeof(bool), typeof(ContentPane), new PropertyMetadata(true, AllowChanged));

        /// <summary>
        /// Gets or sets whether the pane may be docked as a tabbed document in the
        /// <see cref="DocumentContentHost"/>.
        /// </summary>
        public bool AllowInDocumentHost
        {
            get { return (bool)this.GetValue(AllowInDocumentHostProperty); }
            set { this.SetValue(AllowInDocumentHostProperty, value); }
        }

        #endregion //AllowInDocumentHost

        #region AllowPinning

        /// <summary>
        /// Identifies the <see cref="AllowPinning"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AllowPinningProperty =
            DependencyProperty.Register("AllowPinning", typeof(bool), typeof(ContentPane), new PropertyMetadata(true, AllowChanged));

        /// <summary>
        /// Gets or sets whether the user may unpin the pane.
        /// </summary>
        public bool AllowPinning
        {
            get { return (bool)this.GetValue(AllowPinningProperty); }
            set { this.SetValue(AllowPinningProperty, value); }
        }

        #endregion //AllowPinning

        #region PinButtonVisibility

        /// <summary>
        /// Identifies the <see cref="PinButtonVisibility"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PinButtonVisibilityProperty =
            DependencyProperty.Register("PinButtonVisibility", typeof(Visibility), typeof(ContentPane), new PropertyMetadata(Visibility.Visible, PinButtonVisibilityChanged));

        /// <summary>
        /// Gets or sets the visibility of the pin button in the pane's header.
        /// </summary>
        public Visibility PinButtonVisibility
        {
            get { return (Visibility)this.GetValue(PinButtonVisibilityProperty); }
            set { this.SetValue(PinButtonVisibilityProperty, value); }
        }

        private static void PinButtonVisibilityChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ContentPane pane = (ContentPane)obj;
            pane.EnsureVisualStates(false);
            // A tab group shows the pin button of its selected pane.
            if (pane.OwnerPane != null)
                pane.OwnerPane.EnsureVisualStates(false);
        }

        #endregion //PinButtonVisibility

        #region IsPinned

        /// <summary>
        /// Identifies the <see cref="IsPinned"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsPinnedProperty =
            DependencyProperty.Register("IsPinned", typeof(bool), typeof(ContentPane), new PropertyMetadata(true, IsPinnedChanged));

        /// <summary>
        /// Gets or sets whether the pane is pinned in the layout. An unpinned pane leaves the
        /// layout, shows as a tab at the edge of its <see cref="PaneBase.Location"/> and slides out
        /// as a flyout.
        /// </summary>
        public bool IsPinned
        {
            get { return (bool)this.GetValue(IsPinnedProperty); }
            set { this.SetValue(IsPinnedProperty, value); }
        }

        private static void IsPinnedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((ContentPane)obj).OnIsPinnedChanged();
        }

        #endregion //IsPinned

        #region FlyoutState

        /// <summary>
        /// Identifies the <see cref="FlyoutState"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FlyoutStateProperty =
            DependencyProperty.Register("FlyoutState", typeof(UnpinnedFlyoutState), typeof(ContentPane), new PropertyMetadata(UnpinnedFlyoutState.Closed, FlyoutStateChanged));

        /// <summary>
        /// Gets or sets whether an unpinned pane is slid out.
        /// </summary>
        public UnpinnedFlyoutState FlyoutState
        {
            get { return (UnpinnedFlyoutState)this.GetValue(FlyoutStateProperty); }
            set { this.SetValue(FlyoutStateProperty, value); }
        }

        private static void FlyoutStateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((ContentPane)obj).OnFlyoutStateChanged();
        }

        #endregion //FlyoutState

        #region IsActivePane

        /// <summary>
        /// Gets or sets whether this is the active pane of its <see cref="XamDockManager"/>.
        /// Without a manager the value is kept and applied when the pane joins one.
        /// </summary>
        public bool IsActivePane
        {
            get
            {
                if (this.XamDockManager != null)
                    return this.XamDockManager.ActivePane == this;

                return _isActivePane;
            }
            set
            {
                _isActivePane = value;

                if (this.XamDockManager != null)
                {
                    if (value)
                        this.XamDockManager.ActivePane = this;
                    else if (this.XamDockManager.ActivePane == this)
                        this.XamDockManager.ActivePane = null;
                }
            }
        }

        #endregion //IsActivePane

        #region IsDocumentPane

        /// <summary>
        /// Gets whether the pane is a document: it is in a group of the
        /// <see cref="DocumentContentHost"/>, or it was last placed there and has been floated or
        /// closed since.
        /// </summary>
        public bool IsDocumentPane
        {
            get
            {
                if (this.OwnerPane != null)
                    return this.OwnerPane.DocumentContentHost != null;

                return _wasDocumentPane;
            }
        }

        #endregion //IsDocumentPane

        #region PaneLocation

        /// <summary>
        /// Returns the pane's location, which is Unpinned or Document where that applies.
        /// </summary>
        public override PaneLocation PaneLocation
        {
            get
            {
                if (!this.IsPinned)
                    return PaneLocation.Unpinned;

                if (!this.IsFloating && this.OwnerPane != null && this.OwnerPane.DocumentContentHost != null)
                    return PaneLocation.Document;

                return base.PaneLocation;
            }
        }

        #endregion //PaneLocation

        #region SerializationIdResolved

        /// <summary>
        /// Gets the key under which the pane's layout is saved and found again on loading: the
        /// pane's Name.
        /// </summary>
        public string SerializationIdResolved
        {
            get { return this.Name; }
        }

        #endregion //SerializationIdResolved

        #region TabPaneHeader

        /// <summary>
        /// Gets or sets the tab that shows this pane in a <see cref="TabGroupPane"/>.
        /// </summary>
        internal TabPaneHeader TabPaneHeader { get; set; }

        #endregion //TabPaneHeader

        #region UnpinnedSize

        /// <summary>
        /// Gets or sets the size of the flyout of the unpinned pane.
        /// </summary>
        internal Size UnpinnedSize { get; set; }

        #endregion //UnpinnedSize

        #region Overrides

        /// <summary>
        /// An unpinned pane cannot be unpinned again, and panes that disallow pinning never can.
        /// </summary>
        protected internal override bool SupportsUnpinning
        {
            get { return this.AllowPinning && this.IsPinned && base.SupportsUnpinning; }
        }

        /// <summary>
        /// An unpinned pane lives at the edge of the manager, never in a container.
        /// </summary>
        protected internal override bool CanPaneBeAddedToContainer
        {
            get { return this.IsPinned && base.CanPaneBeAddedToContainer; }
        }

        #endregion //Overrides

        #endregion //Properties

        #region Methods

        #region Public

        /// <summary>
        /// Docks the pane: a floating pane goes back to the place it had before it was floated,
        /// an unpinned pane is pinned again.
        /// </summary>
        public override void DockPane()
        {
            if (!this.IsPinned)
            {
                this.IsPinned = true;
                return;
            }

            if (!this.IsFloatingResovled)
                return;

            // A pane inside a floating group docks with its group.
            if (!this.IsFloating)
            {
                PaneBase root = this.OwnerPane;
                while (root.OwnerPane != null)
                    root = root.OwnerPane;

                root.DockPane();
                return;
            }

            if (this.IsMaximized)
                this.IsMaximized = false;

            this.BackupPane(PaneState.Float);

            if (this.IsDocumentPane)
            {
                this.DockAsTabbedDocument();
                return;
            }

            // Unfloating restores the docked history; without one the pane docks at the edge of
            // its location.
            this.IsFloating = false;
            if (this.OwnerPane == null && this.XamDockManager != null && !this.XamDockManager.Panes.Contains(this))
                this.XamDockManager.InsertPane(this, this.Location, false);
        }

        /// <summary>
        /// Moves the pane into the <see cref="DocumentContentHost"/> of its manager, back into the
        /// group it had there when it has one, and activates it.
        /// </summary>
        public override void DockAsTabbedDocument()
        {
            XamDockManager manager = this.XamDockManager;
            if (manager == null || manager.DocumentContentHost == null || !this.AllowInDocumentHost)
                return;

            if (this.OwnerPane != null && this.OwnerPane.DocumentContentHost != null)
            {
                this.IsActivePane = true;
                return;
            }

            if (!this.IsPinned)
                this.SetIsPinnedSilently(true);

            if (this.IsMaximized)
                this.IsMaximized = false;

            this.RestorePaneFromBackup(PaneState.DockAsTabbedDocument);

            if (this.OwnerPane == null || this.OwnerPane.DocumentContentHost == null)
            {
                DocumentContentHost host = manager.DocumentContentHost;
                TabGroupPane group;
                if (host.Panes.Count > 0)
                {
                    group = host.Panes[0];
                }
                else
                {
                    group = new TabGroupPane();
                    host.Panes.Add(group);
                }

                this.RemoveFromContainer();
                this.SetIsFloatingSilently(false);
                this.Width = this.Height = double.NaN;
                group.Panes.Add(this);
            }

            // The manager is assigned again in case removing the pane detached it.
            this.XamDockManager = manager;
            this.IsActivePane = true;
        }

        /// <summary>
        /// Closes the pane; an unpinned pane slides back first, since a closed pane is kept in
        /// the manager's closed panes area.
        /// </summary>
        public override void ClosePane()
        {
            this.CloseUnpinned();
            base.ClosePane();
        }

        #endregion //Public

        #region Internal

        /// <summary>
        /// Called by the <see cref="XamDockManager"/> when the pane became or stopped being its
        /// active pane.
        /// </summary>
        internal void OnIsActiveChanged()
        {
            bool active = this.XamDockManager != null && this.XamDockManager.ActivePane == this;
            _isActivePane = active;

            this.OnPropertyChanged("IsActivePane");
            this.EnsureVisualStates(true);

            if (active)
            {
                if (!this.IsKeyboardFocusWithin)
                    this.Focus();
            }
            else if (!this.IsPinned && this.FlyoutState == UnpinnedFlyoutState.Shown)
            {
                // A flyout slides back once another pane is activated.
                this.FlyoutState = UnpinnedFlyoutState.Closed;
            }
        }

        /// <summary>
        /// Changes <see cref="IsPinned"/> without raising the unpinning events and without taking
        /// a backup of the docked place; the caller has taken it.
        /// </summary>
        internal void SetIsPinnedSilently(bool value)
        {
            _pinSilently = true;
            try
            {
                this.IsPinned = value;
            }
            finally
            {
                _pinSilently = false;
            }
        }

        /// <summary>
        /// Slides an unpinned pane back.
        /// </summary>
        internal void CloseUnpinned()
        {
            if (!this.IsPinned)
                this.FlyoutState = UnpinnedFlyoutState.Closed;
        }

        #endregion //Internal

        #region Protected

        /// <summary>
        /// Pins or unpins the pane. Unpinning can be cancelled by the manager's PaneUnpinning
        /// event.
        /// </summary>
        protected virtual void OnIsPinnedChanged()
        {
            if (_ignorePinnedChange)
                return;

            XamDockManager manager = this.XamDockManager;
            if (!this.IsPinned)
            {
                if (!_pinSilently && manager != null && manager.OnPaneUnpinning(this))
                {
                    _ignorePinnedChange = true;
                    this.IsPinned = true;
                    _ignorePinnedChange = false;
                    return;
                }

                this.Unpin(manager);

                if (!_pinSilently && manager != null)
                    manager.OnPaneUnpinned(this);
            }
            else
            {
                this.Pin(manager);
            }

            this.OnPropertyChanged("IsPinned");
            this.EnsureVisualStates(true);
        }

        /// <summary>
        /// Slides an unpinned pane out over the edge of the manager, or back.
        /// </summary>
        protected virtual void OnFlyoutStateChanged()
        {
            XamDockManager manager = this.XamDockManager;
            if (!this.IsPinned && manager != null)
            {
                if (this.FlyoutState == UnpinnedFlyoutState.Shown)
                {
                    this.PlaceFlyout(manager);
                    manager.OpenUnpinnedPane(this);
                }
                else
                {
                    manager.CloseUnpinnedPane(this);
                }
            }

            this.OnPropertyChanged("FlyoutState");
            PaneBase.RefreshCommands();
        }

        /// <summary>
        /// Keeps the pane's document state when it leaves its group.
        /// </summary>
        protected override void OnOwnerPaneAssigned(ContainerPane previous)
        {
            if (this.OwnerPane == null && previous != null)
                _wasDocumentPane = previous.DocumentContentHost != null;

            base.OnOwnerPaneAssigned(previous);
        }

        /// <summary>
        /// A pane that was made active, or unpinned, before it had a manager takes that state
        /// in the new one.
        /// </summary>
        protected override void OnXamDockManagerAssigned(XamDockManager previous)
        {
            base.OnXamDockManagerAssigned(previous);

            if (previous != null && !this.IsPinned)
            {
                previous.CloseUnpinnedPane(this);
                previous.UnregisterUnpinnedPane(this);
            }

            XamDockManager manager = this.XamDockManager;
            if (manager != null)
            {
                if (!this.IsPinned)
                {
                    if (!manager.UnpinnedPanes.Contains(this))
                        manager.OnPaneIsPinnedChanged(this);
                    manager.EnsurePaneIsNotInVisualTree(this);
                    manager.RegisterUnpinnedPane(this);
                }

                if (_isActivePane && manager.ActivePane != this)
                    manager.ActivePane = this;
            }
        }

        /// <summary>
        /// Sets the Active or Inactive state, and whether the pane is shown as a tab of the
        /// document host (which shows no pane header), besides the base states.
        /// </summary>
        protected internal override void EnsureVisualStates(bool refreshCommands)
        {
            base.EnsureVisualStates(refreshCommands);

            VisualStateManager.GoToState(this, this.IsActivePane ? "Active" : "Inactive", false);
            bool inHost = this.OwnerPane != null && this.OwnerPane.DocumentContentHost != null;
            VisualStateManager.GoToState(this, inHost ? "InDocumentContentHost" : "NotInDocumentContentHost", false);
        }

        /// <summary>
        /// Clicking the pane activates it.
        /// </summary>
        protected override void PaneMouseButtonDown()
        {
            this.IsActivePane = true;
        }

        /// <summary>
        /// Activates the pane.
        /// </summary>
        protected internal override void Activate()
        {
            this.IsActivePane = true;
        }

        /// <summary>
        /// Unpins the pane; a pane in a tab group leaves it to the group, which follows the
        /// manager's PinBehavior.
        /// </summary>
        protected internal override void UnpinPane()
        {
            TabGroupPane group = this.OwnerPane as TabGroupPane;
            if (group != null && group.SelectedPane == this)
            {
                group.UnpinPane();
                return;
            }

            this.IsPinned = false;
        }

        /// <summary>
        /// The dock targets this pane offers to a dragged pane: none for documents, tabs and local
        /// splits inside a floating window, tabs and splits elsewhere.
        /// </summary>
        protected override SupportedDockTypes ResolveSupportedDockType(PaneBase pane)
        {
            ContentPane cp = pane as ContentPane;
            // Inside a tab group the group is the target, so the pane passes the drop on to it.
            if ((cp != null && cp.IsDocumentPane) || this.IsDocumentPane || !this.IsPinned || this.OwnerPane is TabGroupPane)
                return SupportedDockTypes.None;

            if (this.IsFloatingResovled)
                return SupportedDockTypes.TabsSplitLocal;

            if (this.OwnerPane != null && this.OwnerPane.AllowDockingWithin == false)
                return SupportedDockTypes.None;

            return SupportedDockTypes.TabsSplitGlobal;
        }

        /// <summary>
        /// Tabs the content panes of the dragged pane with this pane: a new
        /// <see cref="TabGroupPane"/> takes this pane's place and holds them all.
        /// </summary>
        protected override void TabPane(PaneBase draggedPane, int index)
        {
            XamDockManager manager = this.XamDockManager;
            List<ContentPane> panes = this.GetAllContentPanes(draggedPane, true);
            draggedPane.SetIsFloatingSilently(false);

            TabGroupPane group = new TabGroupPane();
            group.DockSize = this.DockSize;
            group.SplitWeight = this.SplitWeight;
            group.Location = this.Location;

            ContainerPane owner = this.OwnerPane;
            if (owner != null)
            {
                owner.InsertPane(owner.GetPanes().IndexOf(this), group);
                owner.RemovePane(this);
            }
            else if (this.IsFloating)
            {
                group.XamDockManager = manager;
                group.FloatLeft = this.FloatLeft;
                group.FloatTop = this.FloatTop;
                group.FloatWidth = double.IsNaN(this.FloatWidth) ? this.ActualWidth : this.FloatWidth;
                group.FloatHeight = double.IsNaN(this.FloatHeight) ? this.ActualHeight : this.FloatHeight;
                this.SetIsFloatingSilently(false);
                group.SetIsFloatingSilently(true);
                group.BringToFront();
            }
            else if (manager != null)
            {
                manager.Panes.Insert(Math.Max(0, manager.Panes.IndexOf(this)), group);
                manager.Panes.Remove(this);
            }

            group.Panes.Add(this);
            foreach (ContentPane cp in panes)
            {
                cp.SetIsFloatingSilently(false);
                group.Panes.Add(cp);
            }

            if (panes.Count > 0)
                group.SelectedPane = panes[0];
        }

        /// <summary>
        /// Returns a new <see cref="ContentPanePersistenceInfo"/> to save this pane into.
        /// </summary>
        protected internal override PanePersistenceInfo CreateStorage()
        {
            return new ContentPanePersistenceInfo();
        }

        /// <summary>
        /// Saves the pane's key, pinned state, flyout size and activation besides the base values.
        /// </summary>
        protected internal override void SavePane(PanePersistenceInfo info)
        {
            base.SavePane(info);

            ContentPanePersistenceInfo cpInfo = (ContentPanePersistenceInfo)info;
            cpInfo.Key = this.SerializationIdResolved;
            cpInfo.IsPinned = this.IsPinned;
            cpInfo.UnpinnedSize = this.UnpinnedSize;
            cpInfo.IsActive = this.IsActivePane;
        }

        /// <summary>
        /// Loads the values written by <see cref="SavePane(PanePersistenceInfo)"/>; an unpinned
        /// pane goes back to the edge of its location.
        /// </summary>
        protected internal override void LoadPane(PanePersistenceInfo info)
        {
            base.LoadPane(info);

            ContentPanePersistenceInfo cpInfo = (ContentPanePersistenceInfo)info;
            this.UnpinnedSize = cpInfo.UnpinnedSize;
            if (this.IsPinned != cpInfo.IsPinned)
                this.SetIsPinnedSilently(cpInfo.IsPinned);
            if (cpInfo.IsActive)
                this.IsActivePane = true;
        }

        #endregion //Protected

        #region Private

        /// <summary>
        /// Takes the pane out of the layout and registers it with the manager as unpinned.
        /// </summary>
        private void Unpin(XamDockManager manager)
        {
            if (!_pinSilently)
            {
                this.PreviousContainerPane = null;
                this.BackupPane(PaneState.Dock);
            }

            // The flyout keeps the size the pane had in the layout.
            double width = double.IsNaN(this.Width) ? this.ActualWidth : this.Width;
            double height = double.IsNaN(this.Height) ? this.ActualHeight : this.Height;
            if (width > 0 || height > 0)
                this.UnpinnedSize = new Size(width, height);

            if (this.IsMaximized)
                this.IsMaximized = false;
            if (this.IsFloating)
                this.SetIsFloatingSilently(false);

            this.RemoveFromContainer();

            if (manager != null)
            {
                this.XamDockManager = manager;
                if (!manager.UnpinnedPanes.Contains(this))
                    manager.OnPaneIsPinnedChanged(this);
                manager.EnsurePaneIsNotInVisualTree(this);
                manager.RegisterUnpinnedPane(this);
            }

            this.FlyoutState = UnpinnedFlyoutState.Closed;
        }

        /// <summary>
        /// Brings an unpinned pane back to the docked place it had before it was unpinned.
        /// </summary>
        private void Pin(XamDockManager manager)
        {
            if (manager != null)
            {
                manager.CloseUnpinnedPane(this);
                manager.UnregisterUnpinnedPane(this);
                if (manager.UnpinnedPanes.Contains(this))
                    manager.OnPaneIsPinnedChanged(this);
            }

            this.FlyoutState = UnpinnedFlyoutState.Closed;
            this.Width = this.Height = double.NaN;

            this.RestorePaneFromBackup(PaneState.Dock);

            // Without a docked history the pane docks at the edge of its location.
            if (manager != null && this.OwnerPane == null && !manager.Panes.Contains(this))
                manager.InsertPane(this, this.Location, false);
        }

        /// <summary>
        /// Sizes and places the flyout along the edge of the manager that the pane's location
        /// names.
        /// </summary>
        private void PlaceFlyout(XamDockManager manager)
        {
            const double defaultSize = 200;
            double width = this.UnpinnedSize.Width > 0 ? this.UnpinnedSize.Width : defaultSize;
            double height = this.UnpinnedSize.Height > 0 ? this.UnpinnedSize.Height : defaultSize;
            double left = 0;
            double top = 0;

            switch (this.Location)
            {
                case XamDockLocation.Right:
                    left = Math.Max(0, manager.ActualWidth - width);
                    height = manager.ActualHeight;
                    break;
                case XamDockLocation.Top:
                    width = manager.ActualWidth;
                    break;
                case XamDockLocation.Bottom:
                    top = Math.Max(0, manager.ActualHeight - height);
                    width = manager.ActualWidth;
                    break;
                default:
                    height = manager.ActualHeight;
                    break;
            }

            this.Width = width;
            this.Height = height;
            manager.PaneContainer.SetPaneXPos(this, left);
            manager.PaneContainer.SetPaneYPos(this, top);
        }

        #endregion //Private

        #endregion //Methods
    }
}
