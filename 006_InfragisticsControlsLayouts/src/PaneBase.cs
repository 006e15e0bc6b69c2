/*
 * Implements the behavior of panes hosted by a XamDockManager: dragging by the header, resizing
 * through template border parts, switching between docked and floating, maximizing, closing and
 * reopening, and saving layout. A header press captures the mouse. The first move turns the pane
 * floating, and later moves update FloatLeft and FloatTop and call OnDragging, which hit-tests for
 * a drop target and positions the dock indicator and preview popups. EndDrag then asks the target
 * to PerformDockOperation. Before a pane leaves a place, BackupPane stores a history item per
 * PaneState, and RestorePaneFromBackup uses it to put the pane back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Infragistics;
using Infragistics.AutomationPeers;
using Infragistics.Controls.Layouts.Primitives;

namespace Infragistics.Controls.Layouts
{
    /// <summary>
    /// Abstract base for every pane kind. Derived types supply CreateStorage and fill in hooks such
    /// as DockPane, TabPane and InsertAsNewTabbedGroup, which are empty here. Through
    /// ISupportDockIndicators a pane can also be the drop target for another pane being dragged.
    /// Through ICommandTarget it accepts only commands derived from XamDockPaneCommandBase and
    /// passes itself as their parameter.
    /// </summary>
    public abstract class PaneBase : Control, INotifyPropertyChanged, ICommandTarget, ISupportDockIndicators, IProvidePropertyPersistenceSettings
    {
        /// <summary>
        /// Raised by OnPropertyChanged from the dependency-property callbacks and from the
        /// XamDockManager and OwnerPane setters, so bindings also see changes to those plain CLR
        /// properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private const int VisibleRestrictionLimit = 10;
        private XamDockManager _dock;
        /// <summary>
        /// Backs OwnerPane: the container that currently holds this pane. It is null when the pane
        /// sits directly in the manager's Panes or floats on its own.
        /// </summary>
        private ContainerPane _owner;
        private ContainerPane _previousOwner;
        /// <summary>
        /// Dock indicator popup created once per pane and reused for every drag. OnDragging opens
        /// and positions it over the current target, and its XamDock is kept in step with the
        /// manager on assignment, load and unload.
        /// </summary>
        private DockIndicator _indicator;
        /// <summary>
        /// Resize handles found in the template by SetupResizeElement. Each one is tagged with the
        /// ResizeType attached value, so the shared mouse handlers know which edge or corner it
        /// moves.
        /// </summary>
        private UIElement _resizableBorderLeft;
        private UIElement _resizableBorderTop;
        private UIElement _resizableBorderBottom;
        private UIElement _resizableBorderRight;
        private UIElement _resizeableBorderTopLeft;
        private UIElement _resizeableBorderTopRight;
        private UIElement _resizeableBorderBottomLeft;
        private UIElement _resizeableBorderBottomRight;
        /// <summary>
        /// Template part named HeaderElem; pressing and moving on it drags the pane.
        /// </summary>
        private FrameworkElement _header;
        /// <summary>
        /// _isMouseDown is true while a header or border holds mouse capture after a press.
        /// _isDragging becomes true on the first header move that actually changes position, and
        /// _isResizing on the first border move.
        /// </summary>
        private bool _isMouseDown;
        private bool _isDragging;
        private bool _isResizing;
        /// <summary>
        /// Holds the press position. For a header drag it is relative to the pane, so moves keep
        /// the cursor at the same spot in the pane. For a border resize it is relative to the
        /// XamDockManager and is the origin of the size delta.
        /// </summary>
        private Point _offsetPoint;
        /// <summary>
        /// Pane position (read from the pane container) and size, captured on the first resize
        /// move. Every later move computes the new size from these rather than from the current
        /// size, so each move is measured against the start of the resize.
        /// </summary>
        private Point _originalPoint;
        /// <summary>
        /// Popup showing the rectangle the dragged pane would occupy. Its child is
        /// _previewIndicator, which is sized and placed from the Rect returned by DisplayPreview.
        /// </summary>
        private Popup _previewPopup;
        private PreviewIndicator _previewIndicator;
        private Size _originalSize;
        /// <summary>
        /// Drop target found by the latest OnDragging call. EndDrag performs the dock operation on
        /// it, and CheckForDockType accepts only dock types owned by it or by no pane.
        /// </summary>
        private ISupportDockIndicators _indicatorSupporter;
        /// <summary>
        /// Set by the IsFloating change callback. IsFloatingResovled reads it on the root of the
        /// owner chain, so it tells whether the pane's top-level container floats.
        /// </summary>
        private bool _isFloatingInternal;
        /// <summary>
        /// Re-entrancy guard. UpdateFloatTopPosition and UpdateFloatLeftPosition set it while
        /// writing FloatTop or FloatLeft, whose change callbacks would otherwise call them again.
        /// </summary>
        private bool _noUpdate;
        /// <summary>
        /// Read by the IsFloating change callback. With _setFloatingNoRestore the stored history is
        /// not applied; with _setFloatingNoBackup no history is recorded first. Both are set
        /// together only inside SetIsFloatingSilently.
        /// </summary>
        private bool _setFloatingNoRestore;
        private bool _setFloatingNoBackup;
        /// <summary>
        /// Set just before BringToFront in the Loaded handler. The next Loaded event clears it and
        /// only refreshes the indicator's manager, so the floating setup is not run again.
        /// </summary>
        private bool _ignoreLoaded;
        /// <summary>
        /// Last visibility this class acted on. ClosePane and OpenPane update it, and the
        /// LayoutUpdated handler compares it with Visibility to catch values set directly, so
        /// OnVisibilityChanged runs once per change.
        /// </summary>
        private Visibility _currentVisibility;

        /// <summary>
        /// FloatLeft and FloatTop at the start of a drag (taken after the first move) or at a
        /// border press. EndDrag and EndResize put them back when a cancel through Escape asks for
        /// it.
        /// </summary>
        private double _startFloatLeft;

        private double _startFloatTop;

        /// <summary>
        /// ActualWidth and ActualHeight at a border press. A cancelled EndResize restores them into
        /// FloatWidth and FloatHeight.
        /// </summary>
        private double _startWidth;

        private double _startHeight;
        /// <summary>
        /// IsMaximized when the drag started. The drag clears maximization, and a cancelled drag
        /// sets it back.
        /// </summary>
        private bool _wasMaximized;
        /// <summary>
        /// Float position saved when the pane enters the maximized state. A value of -1 in both
        /// marks that nothing is saved, so a repeated maximize does not overwrite the pre-maximize
        /// position.
        /// </summary>
        private double _backupFloatLeft = -1;
        private double _backupFloatTop = -1;
        /// <summary>
        /// Element the maximized pane fills: the manager or the application's root visual. Its
        /// SizeChanged event keeps the pane's size matched while the pane is maximized.
        /// </summary>
        private FrameworkElement _currentMaximizedElement;

        /// <summary>
        /// Last screen point passed to OnDragging. OnKeyUp replays it when Ctrl is released, and
        /// OnKeyDown passes it to EndDrag on Escape.
        /// </summary>
        private Point _currentDraggingPoint;
        /// <summary>
        /// Dock target currently highlighted. OnMouseEnterDockType is called when it is set, and
        /// OnMouseLeaveDockType before it is cleared or replaced, so the two calls stay paired.
        /// </summary>
        private IProvideDockType _currentDockType;
        /// <summary>
        /// Holds at most one history item per PaneState; BackupPane replaces the earlier item for
        /// the same state.
        /// </summary>
        private Dictionary<PaneState, PaneHistoryLogItem> _historyLog;
        /// <summary>
        /// State category chosen by PreparePaneToBeClosed. Reopening restores from the history of
        /// this state.
        /// </summary>
        private PaneState _stateBeforePaneClosed;
        /// <summary>
        /// Mouse arguments of the first drag move. They are kept so OnApplyTemplate can replay a
        /// move after the header is replaced mid-drag; EndDrag clears them.
        /// </summary>
        private MouseEventArgs _draggingMouseEventArgs;
        #region Properties

        /// <summary>
        /// Creates the preview popup and the dock indicator, starts with DockSize zero and
        /// visibility Visible, and wires the load, unload, layout and size handlers. The
        /// left-button handler is added with handledEventsToo set, so a press that a child control
        /// has already handled still closes unpinned panes and calls PaneMouseButtonDown.
        /// </summary>
        protected PaneBase()
        {
            this._previewPopup = new Popup();
            this._previewIndicator = new PreviewIndicator();
            this._previewPopup.Child = this._previewIndicator;
            this._indicator = new DockIndicator();
            PaneBase.RefreshCommands();
            this._currentVisibility = Visibility.Visible;
            this.DockSize = new Size(0, 0);
            this.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.PaneBase_MouseLeftButtonDown), true);
            this.Unloaded += new RoutedEventHandler(this.PaneBase_Unloaded);
            this.Loaded += new RoutedEventHandler(this.PaneBase_Loaded);
            this.LayoutUpdated += new EventHandler(PaneBase_LayoutUpdated);
            this._historyLog = new Dictionary<PaneState, PaneHistoryLogItem>();
            this.SizeChanged += new SizeChangedEventHandler(PaneBase_SizeChanged);
        }

        /// <summary>
        /// Moves event wiring from the old template parts to the new ones while keeping any drag in
        /// progress. It saves the drag flags, press offset and last drag arguments, releases
        /// capture on the old header and wires the new one. It then re-captures with the saved
        /// offset through StartDragFloating and replays the last move, so the pane keeps following
        /// the mouse.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            bool wasDragging = this._isDragging;
            bool wasMouseDown = this._isMouseDown;
            Point offset = this._offsetPoint;
            MouseEventArgs draggingArgs = this._draggingMouseEventArgs;
            if (this._header != null)
            {
                // New delegate instances still remove the earlier handlers, because delegates
                // compare equal when they point to the same method on the same object.
                this._header.RemoveHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.Header_MouseLeftButtonDown));
                this._header.RemoveHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(this.Header_MouseLeftButtonUp));
                this._header.MouseMove -= new MouseEventHandler(this.Header_MouseMove);
                this._header.LostMouseCapture -= new MouseEventHandler(this.Header_LostMouseCapture);
                this._header.MouseRightButtonUp -= new MouseButtonEventHandler(this.Header_MouseRightButtonUp);
                if (wasDragging || wasMouseDown)
                {
                    this._header.ReleaseMouseCapture();
                }
            }
            this._header = this.GetTemplateChild("HeaderElem") as FrameworkElement;
            if (this._header != null)
            {
                // Registered with handledEventsToo, so these handlers see presses and releases
                // that header content has already handled. Header_MouseLeftButtonDown then ignores
                // handled presses itself, while a release ends the drag in every case.
                this._header.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.Header_MouseLeftButtonDown), true);
                this._header.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(this.Header_MouseLeftButtonUp), true);
                this._header.MouseMove += new MouseEventHandler(this.Header_MouseMove);
                this._header.LostMouseCapture += new MouseEventHandler(this.Header_LostMouseCapture);
                this._header.MouseRightButtonUp += new MouseButtonEventHandler(this.Header_MouseRightButtonUp);
            }
            // Each call unhooks the previous element for that edge and hooks the new template
            // part, and returns null when the template has no such part.
            this._resizableBorderTop = this.SetupResizeElement(this._resizableBorderTop, "ResizableBorderTop", ResizeType.Top);
            this._resizableBorderLeft = this.SetupResizeElement(this._resizableBorderLeft, "ResizableBorderLeft", ResizeType.Left);
            this._resizableBorderRight = this.SetupResizeElement(this._resizableBorderRight, "ResizableBorderRight", ResizeType.Right);
            this._resizableBorderBottom = this.SetupResizeElement(this._resizableBorderBottom, "ResizableBorderBottom", ResizeType.Bottom);
            this._resizeableBorderTopLeft = this.SetupResizeElement(this._resizeableBorderTopLeft, "ResizeableBorderTopLeft", ResizeType.TopLeft);
            this._resizeableBorderTopRight = this.SetupResizeElement(this._resizeableBorderTopRight, "ResizeableBorderTopRight", ResizeType.TopRight);
            this._resizeableBorderBottomLeft = this.SetupResizeElement(this._resizeableBorderBottomLeft, "ResizeableBorderBottomLeft", ResizeType.BottomLeft);
            this._resizeableBorderBottomRight = this.SetupResizeElement(this._resizeableBorderBottomRight, "ResizeableBorderBottomRight", ResizeType.BottomRight);
            // Passes true so command states are refreshed along with the visual states of the new
            // template.
            this.EnsureVisualStates(true);
            if (this._header != null)
            {
                // Re-captures the mouse on the new header using the saved press offset.
                // checkToSeeIfFloating is false, so capture is taken whether or not the pane
                // floats.
                if (wasMouseDown)
                {
                    this.StartDragFloating(offset, false);
                }
                // Replays the last move so the pane is positioned and the indicator updated
                // without waiting for the next mouse move.
                if (wasDragging)
                {
                    this.Header_MouseMove(this._header, draggingArgs);
                }
            }
            if (this.OwnerPane != null)
            {
                // After the template change, the owner is told to recompute its minimum and
                // maximum sizes.
                this.OwnerPane.InvalidateMinMax();
            }
        }

        /// <summary>
        /// HasFocus and IsMouseOver only mirror focus and pointer state for derived classes; no
        /// visual state is changed here.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            this.HasFocus = false;
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            this.HasFocus = true;
            base.OnGotFocus(e);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            this.IsMouseOver = true;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.IsMouseOver = false;
        }

        /// <summary>
        /// During a header drag, Ctrl hides the indicator and the preview. OnDragging also skips
        /// the target search while Ctrl is held, so the pane moves freely. Escape cancels the drag.
        /// During a resize of a floating pane, Escape restores the bounds captured at the press.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (this._isDragging)
            {
                if (e.Key == Key.Ctrl)
                {
                    if (this._indicator.IsOpen)
                    {
                        this._indicator.IsOpen = false;
                    }
                    if (this._previewPopup.IsOpen)
                    {
                        this._previewPopup.IsOpen = false;
                    }
                }
                else if (e.Key == Key.Escape)
                {
                    this.EndDrag(this._currentDraggingPoint, true);
                }
            }
            else if (this._isResizing && this.IsFloating && e.Key == Key.Escape)
            {
                // EndResize(true) runs before capture is released. Releasing raises
                // LostMouseCapture, whose handler calls EndResize(false), and by then the start
                // bounds are already back in place and the flags are cleared.
                this.EndResize(true);
                if (this._resizableBorderLeft != null)
                {
                    this._resizableBorderLeft.ReleaseMouseCapture();
                }
                if (this._resizableBorderTop != null)
                {
                    this._resizableBorderTop.ReleaseMouseCapture();
                }
                if (this._resizableBorderRight != null)
                {
                    this._resizableBorderRight.ReleaseMouseCapture();
                }
                if (this._resizableBorderBottom != null)
                {
                    this._resizableBorderBottom.ReleaseMouseCapture();
                }
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Releasing Ctrl re-runs OnDragging at the last point, so the indicator and preview
            // come back without moving the mouse.
            if (this._isDragging && e.Key == Key.Ctrl)
            {
                this.OnDragging(this._currentDraggingPoint);
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new PaneBaseAutomationPeer(this);
        }

        public XamDockManager XamDockManager
        {
            get
            {
                return this._dock;
            }
            protected internal set
            {
                // When a collapsed pane moves between managers, its closed-pane registration moves
                // too. The old manager drops it. The new one receives it after a history entry for
                // the pane's current state category has been stored, so reopening can restore the
                // pane. Afterwards OnXamDockManagerAssigned moves the registrations and
                // maximization is re-applied against the new manager.
                if (this._dock != value)
                {
                    if (this._dock != null && this.Visibility == Visibility.Collapsed)
                    {
                        this._dock.UnregisterClosedPane(this);
                    }
                    var oldValue = this._dock;
                    this._dock = value;
                    if (this._dock != null && this.Visibility == Visibility.Collapsed)
                    {
                        // Same choice as PreparePaneToBeClosed: Float when the top-level container
                        // floats, DockAsTabbedDocument when the owner sits in a document content
                        // host, and Dock otherwise.
                        if (this.IsFloatingResovled)
                        {
                            this.BackupPane(PaneState.Float);
                        }
                        else if (this.OwnerPane != null && this.OwnerPane.DocumentContentHost != null)
                        {
                            this.BackupPane(PaneState.DockAsTabbedDocument);
                        }
                        else
                        {
                            this.BackupPane(PaneState.Dock);
                        }

                        this._dock.RegisterClosedPane(this);
                    }
                    this.OnXamDockManagerAssigned(oldValue);
                    this.OnPropertyChanged("XamDockManager");
                    // Re-applies maximization now that the element to fill can be found. It does
                    // nothing while IsMaximized is false.
                    this.EnsurePaneIsMaximized();
                }
            }
        }

        [Browsable(false)]
        public ContainerPane OwnerPane
        {
            get
            {
                return this._owner;
            }
            protected internal set
            {
                // OnOwnerPaneAssigned runs with the new owner already in place and receives the
                // old one. The base version only refreshes visual states and commands.
                if (this._owner != value)
                {
                    var old = this._owner;
                    this._owner = value;
                    this.OnOwnerPaneAssigned(old);
                    this._previousOwner = old;
                    this.OnPropertyChanged("OwnerPane");
                }
            }
        }

        /// <summary>
        /// Side of the manager the pane docks to. PaneLocation maps it to the public PaneLocation
        /// value, and CreateHistory copies it from the root container.
        /// </summary>
        public static readonly DependencyProperty LocationProperty =
            DependencyProperty.Register("Location", typeof(XamDockLocation), typeof(PaneBase), new PropertyMetadata(PaneBase.LocationChanged));

        public XamDockLocation Location
        {
            get
            {
                return (XamDockLocation)this.GetValue(PaneBase.LocationProperty);
            }
            set
            {
                this.SetValue(PaneBase.LocationProperty, value);
            }
        }

        private static void LocationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PaneBase pane = (PaneBase)obj;
            pane.OnPropertyChanged("Location");
            // Raises PropertyChanged before calling the OnLocationChanged hook, which is empty
            // here.
            pane.OnLocationChanged();
        }

        /// <summary>
        /// Drives the switch between docked and floating; the work happens in IsFloatingChanged.
        /// SetIsFloatingSilently and SetIsFloatingNoRestore change it without one or both of the
        /// history steps.
        /// </summary>
        public static readonly DependencyProperty IsFloatingProperty =
            DependencyProperty.Register("IsFloating", typeof(bool), typeof(PaneBase), new PropertyMetadata(PaneBase.IsFloatingChanged));

        public bool IsFloating
        {
            get
            {
                return (bool)this.GetValue(PaneBase.IsFloatingProperty);
            }
            set
            {
                this.SetValue(PaneBase.IsFloatingProperty, value);
            }
        }

        /// <summary>
        /// Runs on every change of IsFloating outside a design tool. Becoming true moves the pane
        /// out of its container into the manager's floating set. Becoming false keeps the floating
        /// size in FloatWidth and FloatHeight, clears the explicit size and restores the docked
        /// history. PropertyChanged and OnIsFloatingChanged are raised in both directions.
        /// </summary>
        private static void IsFloatingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PaneBase pane = (PaneBase)obj;
            if (DesignerProperties.IsInDesignTool)
                return;
            pane.OnIsFloatingChanging();
            if (pane.IsFloating)
            {
                // An owner with no float size yet gets one from its current size before this pane
                // floats.
                if (pane.OwnerPane != null && double.IsNaN(pane.OwnerPane.FloatHeight) && double.IsNaN(pane.OwnerPane.FloatWidth))
                {
                    pane.OwnerPane.EnsureFloatingSize();
                }
                // Set before the manager check, so IsFloatingResovled reports floating even when
                // the pane has no manager or is collapsed and the rest of the floating work is
                // skipped.
                pane._isFloatingInternal = true;
                // Without a manager, or while the pane is collapsed, only the flag changes.
                // OnXamDockManagerAssigned finishes the floating setup for a visible floating pane
                // that joins a manager later.
                if (pane.XamDockManager != null && pane.Visibility == Visibility.Visible)
                {
                    var dockManager = pane.XamDockManager;
                    // OnPaneFloating returning true cancels the float. The else branch ends any
                    // drag as cancelled and sets IsFloating back to false, which re-enters this
                    // callback through the false branch.
                    if (!dockManager.OnPaneFloating(pane))
                    {
                        if (!pane._setFloatingNoBackup)
                        {
                            #region Backup

                            // Records where the pane came from before it is moved. A pane in a
                            // document host is backed up as a tabbed document. A pane not already
                            // inside a floating container is backed up as docked, together with
                            // every descendant. For that, PreviousContainerPane is set to the
                            // current owner so CreateHistory records that owner, and it is put
                            // back afterwards.
                            if (pane.OwnerPane != null && pane.OwnerPane.DocumentContentHost != null)
                            {
                                pane.BackupPane(PaneState.DockAsTabbedDocument);
                            }
                            else if (pane.OwnerPane == null || !pane.OwnerPane.IsFloatingResovled)
                            {
                                var previousContainerPane = pane.PreviousContainerPane;
                                pane.PreviousContainerPane = pane.OwnerPane;
                                var allPanes = pane.GetAllPanes();
                                foreach (var pa in allPanes)
                                {
                                    pa.BackupPane(PaneState.Dock);
                                }
                                pane.PreviousContainerPane = previousContainerPane;
                            }

                            #endregion
                        }

                        #region Moving and setting properties
                        // The floating size is taken while the pane still has its docked layout.
                        // Then the pane leaves its container, joins FloatingPanesInternal and is
                        // opened by the manager. Only then is the position clamped, which moves
                        // the pane through its pane container.
                        pane.EnsureFloatingSize();
                        pane.RemoveFromContainer();
                        dockManager.FloatingPanesInternal.Add(pane);
                        dockManager.OpenPane(pane);
                        pane.EnsureFloatLeftPositionRestricted();
                        pane.EnsureFloatTopPositionRestricted();
                        pane.DockSize = new Size(0, 0);
                        #endregion

                        // Applies the Float history, if any, so a pane that floated before returns
                        // to its earlier floating group or place. SetIsFloatingSilently and
                        // SetIsFloatingNoRestore skip this step.
                        if (!pane._setFloatingNoRestore)
                        {
                            pane.RestorePaneFromBackup(PaneState.Float);
                        }

                        // Removing before adding keeps a single subscription when the pane floats
                        // again. Host resizes re-clamp the float position.
                        if (Application.Current.Host.Content != null)
                        {
                            Application.Current.Host.Content.Resized -= new EventHandler(pane.Content_Resized);
                            Application.Current.Host.Content.Resized += new EventHandler(pane.Content_Resized);
                        }

                        dockManager.OnPaneFloated(pane);
                    }
                    else
                    {
                        // Ends any drag as cancelled before reverting, so the indicator closes and
                        // the drag's start position is restored.
                        if (pane._isDragging)
                        {
                            pane.EndDrag(new Point(0, 0), true);
                        }
                        pane.IsFloating = false;
                    }
                }
            }
            else
            {
                // Docking keeps the current explicit size in FloatHeight and FloatWidth for the
                // next float. Height and Width are then set to NaN so the docked layout sizes the
                // pane.
                pane._isFloatingInternal = false;
                pane.ClosePopup();
                pane.FloatHeight = pane.Height;
                pane.FloatWidth = pane.Width;
                pane.DockSize = new Size(0, 0);

                pane.Width = double.NaN;
                pane.Height = double.NaN;

                // The pane leaves the manager's floating set before the Dock history re-inserts it
                // into its former container.
                if (pane.XamDockManager != null)
                {
                    pane.XamDockManager.FloatingPanesInternal.Remove(pane);
                }
                if (!pane._setFloatingNoRestore)
                {
                    pane.RestorePaneFromBackup(PaneState.Dock);
                }

                // Only floating panes need host resize notifications, so the subscription ends
                // here.
                if (Application.Current.Host.Content != null)
                {
                    Application.Current.Host.Content.Resized -= new EventHandler(pane.Content_Resized);
                }

            }

            pane.OnPropertyChanged("IsFloating");
            pane.OnIsFloatingChanged();
        }

        /// <summary>
        /// Height the pane uses while floating. NaN means not yet known, and EnsureFloatingSize
        /// then takes the actual size. While the pane floats, a change is pushed straight into
        /// Height, and the SizeChanged handler writes the rendered size back here.
        /// </summary>
        public static readonly DependencyProperty FloatHeightProperty =
            DependencyProperty.Register("FloatHeight", typeof(double), typeof(PaneBase),
            new PropertyMetadata(double.NaN, PaneBase.FloatHeightChanged));

        public double FloatHeight
        {
            get
            {
                return (double)this.GetValue(PaneBase.FloatHeightProperty);
            }
            set
            {
                this.SetValue(PaneBase.FloatHeightProperty, value);
            }
        }

        private static void FloatHeightChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PaneBase pane = (PaneBase)obj;
            pane.OnPropertyChanged("FloatHeight");
            if (pane.IsFloating)
            {
                pane.Height = pane.FloatHeight;
            }
            pane.FloatHeightChanged();
        }

        /// <summary>
        /// Width counterpart of FloatHeight: NaN by default, and while floating it is copied into
        /// Width on every change.
        /// </summary>
        public static readonly DependencyProperty FloatWidthProperty =
            DependencyProperty.Register("FloatWidth", typeof(double), typeof(PaneBase),
            new PropertyMetadata(double.NaN, PaneBase.FloatWidthChanged));

        public double FloatWidth
        {
            get
            {
                return (double)this.GetValue(PaneBase.FloatWidthProperty);
            }
            set
            {
                this.SetValue(PaneBase.FloatWidthProperty, value);
            }
        }

        private static void FloatWidthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PaneBase pane = (PaneBase)obj;
            pane.OnPropertyChanged("FloatWidth");
            if (pane.IsFloating)
            {
                pane.Width = pane.FloatWidth;
            }
            pane.FloatWidthChanged();
        }

        /// <summary>
        /// Float position relative to the pane container. With no default in the metadata it starts
        /// at 0. Each change re-clamps the position to the host through
        /// EnsureFloatTopPositionRestricted, and the clamp writes its result back under the
        /// _noUpdate guard.
        /// </summary>
        public static readonly DependencyProperty FloatTopProperty =
            DependencyProperty.Register("FloatTop", typeof(double), typeof(PaneBase),
            new PropertyMetadata(PaneBase.FloatTopChanged));

        public double FloatTop
        {
            get
            {
                return (double)this.GetValue(PaneBase.FloatTopProperty);
            }
            set
            {
                this.SetValue(PaneBase.FloatTopProperty, value);
            }
        }

        private static void FloatTopChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PaneBase pane = (PaneBase)obj;
            pane.OnPropertyChanged("FloatTop");
            pane.EnsureFloatTopPositionRestricted();
        }

        /// <summary>
        /// Works like FloatTop horizontally. The clamp here uses the whole pane's desired size
        /// rather than the header's.
        /// </summary>
        public static readonly DependencyProperty FloatLeftProperty =
            DependencyProperty.Register("FloatLeft", typeof(double), typeof(PaneBase),
            new PropertyMetadata(PaneBase.FloatLeftChanged));

        public double FloatLeft
        {
            get
            {
                return (double)this.GetValue(PaneBase.FloatLeftProperty);
            }
            set
            {
                this.SetValue(PaneBase.FloatLeftProperty, value);
            }
        }

        private static void FloatLeftChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PaneBase pane = (PaneBase)obj;
            pane.OnPropertyChanged("FloatLeft");
            pane.EnsureFloatLeftPositionRestricted();
        }


        /// <summary>
        /// Relative share of space among siblings, 1 by default. A change on a docked pane
        /// invalidates its own children if it is a container, and its owner, or the manager when
        /// the pane is at the root.
        /// </summary>
        public static readonly DependencyProperty SplitWeightProperty =
            DependencyProperty.Register("SplitWeight", typeof(double), typeof(PaneBase),
            new PropertyMetadata((double)1, SplitWeightChanged));

        private static void SplitWeightChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var p = target as PaneBase;
            p.OnPropertyChanged("SplitWeight");
            RefreshAll(p);
        }

        public double SplitWeight
        {
            get
            {
                return (double)this.GetValue(PaneBase.SplitWeightProperty);
            }
            set
            {
                this.SetValue(PaneBase.SplitWeightProperty, value);
            }
        }

        /// <summary>
        /// Returns the Pane's location
        /// </summary>
        public virtual PaneLocation PaneLocation
        {
            get
            {
                // A floating pane reports Floating whatever its Location. A docked pane maps the
                // four sides, and any other Location value gives Unknown.
                if (this.IsFloating)
                {
                    return PaneLocation.Floating;
                }
                else
                {
                    if (this.Location == XamDockLocation.Right)
                    {
                        return PaneLocation.DockedRight;
                    }
                    else if (this.Location == XamDockLocation.Top)
                    {
                        return PaneLocation.DockedTop;
                    }
                    else if (this.Location == XamDockLocation.Left)
                    {
                        return PaneLocation.DockedLeft;
                    }
                    else if (this.Location == XamDockLocation.Bottom)
                    {
                        return PaneLocation.DockedBottom;
                    }
                    else
                    {
                        return PaneLocation.Unknown;
                    }
                }
            }
        }

        /// <summary>
        /// Maximizing forces the pane to float and fill the manager or the root visual. Clearing it
        /// restores the saved position and the float size.
        /// </summary>
        public static readonly DependencyProperty IsMaximizedProperty =
            DependencyProperty.Register("IsMaximized", typeof(bool), typeof(PaneBase),
            new PropertyMetadata(IsMaximizedChanged));

        public bool IsMaximized
        {
            get
            {
                return (bool)this.GetValue(PaneBase.IsMaximizedProperty);
            }
            set
            {
                this.SetValue(PaneBase.IsMaximizedProperty, value);
            }
        }

        private static void IsMaximizedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PaneBase pane = (PaneBase)obj;
            if (pane.IsMaximized)
            {
                pane.EnsurePaneIsMaximized();
            }
            else
            {
                pane.EnsurePaneIsNotMaximized();
            }
        }

        /// <summary>
        /// No default is given, so it starts at default(Visibility), which is Visible. A change
        /// switches between CloseButtonVisible and CloseButtonCollapsed without refreshing
        /// commands, then calls the empty OnCloseButtonVisibilityChanged hook.
        /// </summary>
        public static readonly DependencyProperty CloseButtonVisibilityProperty =
            DependencyProperty.Register("CloseButtonVisibility", typeof(Visibility), typeof(PaneBase), new PropertyMetadata(CloseButtonVisibilityChanged));

        public Visibility CloseButtonVisibility
        {
            get
            {
                return (Visibility)this.GetValue(PaneBase.CloseButtonVisibilityProperty);
            }
            set
            {
                this.SetValue(PaneBase.CloseButtonVisibilityProperty, value);
            }
        }

        private static void CloseButtonVisibilityChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PaneBase pane = (PaneBase)obj;
            pane.EnsureVisualStates(false);
            pane.OnCloseButtonVisibilityChanged();
        }

        /// <summary>
        /// Starts Visible. Unlike the close button, a change here also refreshes command states
        /// along with the WindowPositionMenu visual states.
        /// </summary>
        public static readonly DependencyProperty WindowPositionMenuVisibilityProperty =
            DependencyProperty.Register("WindowPositionMenuVisibility", typeof(Visibility), typeof(PaneBase), new PropertyMetadata(Visibility.Visible, WindowPositionMenuVisibilityChanged));

        public Visibility WindowPositionMenuVisibility
        {
            get
            {
                return (Visibility)this.GetValue(PaneBase.WindowPositionMenuVisibilityProperty);
            }
            set
            {
                this.SetValue(PaneBase.WindowPositionMenuVisibilityProperty, value);
            }
        }

        private static void WindowPositionMenuVisibilityChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PaneBase pane = (PaneBase)obj;
            pane.EnsureVisualStates(true);
        }

        public static readonly DependencyProperty ResizeBorderThicknessProperty =
            DependencyProperty.Register("ResizeBorderThickness", typeof(double), typeof(PaneBase), new PropertyMetadata((double)5, PaneBase.ResizeBorderThicknessChanged));

        public double ResizeBorderThickness
        {
            get
            {
                return (double)this.GetValue(PaneBase.ResizeBorderThicknessProperty);
            }
            set
            {
                this.SetValue(PaneBase.ResizeBorderThicknessProperty, value);
            }
        }

        private static void ResizeBorderThicknessChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {

        }


        /// <summary>
        /// Attached value placed on each resize handle by SetupResizeElement.
        /// ResizableBorder_MouseMove reads it from the sender to pick the edge or corner that
        /// ApplyNewSize moves.
        /// </summary>
        protected static readonly DependencyProperty ResizeTypeProperty =
            DependencyProperty.RegisterAttached("ResizeType", typeof(ResizeType), typeof(ContentPane), null);

        protected static ResizeType GetResizeType(UIElement element)
        {
            return (ResizeType)element.GetValue(PaneBase.ResizeTypeProperty);
        }
        protected static void SetResizeType(UIElement element, ResizeType type)
        {
            element.SetValue(PaneBase.ResizeTypeProperty, type);
        }

        /// <summary>
        /// Walks OwnerPane up to the top-level pane and returns that pane's floating flag. Example:
        /// a content pane inside a floating split pane has IsFloating false but reports true here,
        /// because the split pane at the top floats.
        /// </summary>
        protected internal bool IsFloatingResovled
        {
            get
            {
                PaneBase aPane = this;
                while (aPane.OwnerPane != null)
                {
                    aPane = aPane.OwnerPane;
                }
                return aPane._isFloatingInternal;
            }
        }

        /// <summary>
        /// DockSize is reset to zero whenever the pane floats. The restore code copies it and
        /// DockSizeScaled into a rebuilt container.
        /// </summary>
        protected internal Size DockSize { get; set; }
        protected internal Size PreviewDockSize { get; set; }

        protected bool IsMouseOver { get; set; }
        protected bool HasFocus { get; set; }

        /// <summary>
        /// A pane accepts being docked only while it floats itself. Floating and unpinning are
        /// offered only when no ancestor floats. Derived panes may override all three.
        /// </summary>
        protected internal virtual bool SupportsDocking
        {
            get
            {
                return this.IsFloating;
            }
        }

        protected internal virtual bool SupportsFloating
        {
            get
            {
                return !this.IsFloatingResovled;
            }
        }

        protected internal virtual bool SupportsUnpinning
        {
            get
            {
                return !this.IsFloatingResovled;
            }
        }

        protected internal virtual bool CanPaneBeAddedToContainer
        {
            get
            {
                return !this.IsFloating && this.Visibility == Visibility.Visible;
            }
        }

        /// <summary>
        /// The indicator is centered on the pane itself; OnDragging reads this through the
        /// interface.
        /// </summary>
        protected FrameworkElement ElementToCenterIndicatorTo
        {
            get { return this; }
        }

        /// <summary>
        /// Returns None here, and CheckForDockIndicatorSupporter skips targets that return None, so
        /// a base pane is not a drop target until a derived type overrides this. Ignore makes
        /// OnDragging drop a target it has already found.
        /// </summary>
        protected virtual SupportedDockTypes ResolveSupportedDockType(PaneBase pane)
        {
            return SupportedDockTypes.None;
        }

        protected virtual bool IsPinnedResolved
        {
            get { return true; }
        }

        /// <summary>
        /// When this is true for the target, OnDragging clamps the indicator inside the manager's
        /// screen bounds. Panes in a floating top-level container are not clamped.
        /// </summary>
        protected virtual bool RestrictToManager
        {
            get { return !this.IsFloatingResovled; }
        }

        /// <summary>
        /// Nullable side on which a docked resize indicator is shown. Null selects NoResizing, and
        /// each change refreshes the visual states. The registered name matches the CLR property,
        /// not the field.
        /// </summary>
        internal static readonly DependencyProperty DockedResizingTypeProperty =
            DependencyProperty.Register("DockedResizeIndicatorLocation", typeof(XamDockLocation?), typeof(PaneBase), new PropertyMetadata(DockedResizingTypeChanged));

        internal XamDockLocation? DockedResizeIndicatorLocation
        {
            get
            {
                return (XamDockLocation?)this.GetValue(PaneBase.DockedResizingTypeProperty);
            }
            set
            {
                this.SetValue(PaneBase.DockedResizingTypeProperty, value);
            }
        }

        private static void DockedResizingTypeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PaneBase pane = (PaneBase)obj;
            pane.EnsureVisualStates(false);
        }

        internal double DockSizeScaled { get; set; }
        internal double DockSizeScaledPreview { get; set; }

        /// <summary>
        /// True only while SetIsFloatingSilently is running, that is, while both skip flags are
        /// set.
        /// </summary>
        internal bool IsSilent
        {
            get
            {
                return this._setFloatingNoBackup && this._setFloatingNoRestore;
            }
        }

        /// <summary>
        /// Container the pane belonged to before it was taken out. RemoveFromContainer sets it on
        /// the last pane left in a collapsing container. CreateHistory records it instead of the
        /// real owner, and the restore methods compare it to find siblings from the same former
        /// container.
        /// </summary>
        internal ContainerPane PreviousContainerPane { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Only floating panes are raised. The manager's pane container brings the pane to the
        /// front, and the manager's OpenPane is called for it as well.
        /// </summary>
        public void BringToFront()
        {
            if (this.IsFloating && this.XamDockManager != null)
            {
                this.XamDockManager.PaneContainer.BringToFront(this);
                this.XamDockManager.OpenPane(this);
            }
        }

        /// <summary>
        /// Ensures the pane is not floating
        /// </summary>
        public virtual void DockPane()
        {

        }

        public virtual void InvalidatePanes()
        {
            this.InvalidateMeasure();
            this.EnsureVisualStates(false);
        }

        /// <summary>
        /// Ensures the pane is a tab pane
        /// </summary>
        public virtual void DockAsTabbedDocument()
        {

        }

        /// <summary>
        /// Closes the pane
        /// </summary>
        public virtual void ClosePane()
        {
            // Updating _currentVisibility together with Visibility stops the LayoutUpdated handler
            // from reporting the same change a second time.
            if (this.Visibility != Visibility.Collapsed)
            {
                this.Visibility = Visibility.Collapsed;
                this._currentVisibility = Visibility.Collapsed;
                this.OnVisibilityChanged();
            }
        }

        /// <summary>
        /// Ensures the pane's visibility is set to visible.
        /// </summary>
        public virtual void OpenPane()
        {
            this.OpenPane(true);
        }

        /// <summary>
        /// fireVisChanged is false when OnVisibilityChanged reopens a pane whose close the manager
        /// cancelled, so reopening neither restores history nor re-enters the close logic.
        /// </summary>
        protected virtual void OpenPane(bool fireVisChanged)
        {
            if (this.Visibility != Visibility.Visible)
            {
                this.Visibility = Visibility.Visible;
                this._currentVisibility = Visibility.Visible;
                if (fireVisChanged)
                {
                    this.OnVisibilityChanged();
                }
            }
        }

        /// <summary>
        /// Moves the pane's registrations from the previous manager to the new one. A visible
        /// floating pane is added to the floating set and opened. Its detaching, clamping and
        /// sizing are deferred to the dispatcher, which checks IsFloating again when it runs. A
        /// docked pane gives any explicit size to FloatHeight and FloatWidth if those are unset,
        /// then drops the explicit size.
        /// </summary>
        protected virtual void OnXamDockManagerAssigned(XamDockManager previous)
        {
            if (previous != null)
            {
                previous.PaneContainer.UnregisterPane(this);
                if (this.IsFloating)
                {
                    previous.FloatingPanesInternal.Remove(this);
                }
                previous.UnregisterPane(this);
            }
            if (this.XamDockManager != null)
            {
                this.XamDockManager.PaneContainer.RegisterPane(this);
                if (this.IsFloating && this.Visibility == Visibility.Visible)
                {
                    if (!this.XamDockManager.FloatingPanesInternal.Contains(this))
                    {
                        this.XamDockManager.FloatingPanesInternal.Add(this);
                    }
                    this.XamDockManager.OpenPane(this);
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (this.IsFloating)
                        {
                            this.RemoveFromContainer();
                            this.EnsureFloatLeftPositionRestricted();
                            this.EnsureFloatTopPositionRestricted();
                            this.EnsureFloatingSize();
                        }
                    }));
                }
                this.XamDockManager.RegisterPane(this);
                // Example: a pane declared with Height 300 and no FloatHeight gets FloatHeight 300
                // and Height NaN, so it docks at the container's size and later floats at 300. An
                // existing FloatHeight is kept, and only Height is cleared.
                if (!this.IsFloating)
                {
                    if (!double.IsNaN(this.Height))
                    {
                        if (double.IsNaN(this.FloatHeight))
                            this.FloatHeight = this.Height;
                        this.Height = double.NaN;
                    }
                    if (!double.IsNaN(this.Width))
                    {
                        if (double.IsNaN(this.FloatWidth))
                            this.FloatWidth = this.Width;
                        this.Width = double.NaN;
                    }
                }
            }
            this._indicator.XamDock = this.XamDockManager;
        }

        protected virtual void OnOwnerPaneAssigned(ContainerPane previous)
        {
            this.EnsureVisualStates(true);
        }

        protected virtual void OnLocationChanged()
        {
        }

        /// <summary>
        /// Puts the pane in one state of each visual state group: floating or docked (with the
        /// docked resize side), FloatingResolved or not, flow direction, document host, close
        /// button and window-position menu. Floating panes get NoResizing. Flow direction comes
        /// from the manager when there is one, so the panes follow the manager's direction.
        /// refreshCommands also re-queries the command states.
        /// </summary>
        protected internal virtual void EnsureVisualStates(bool refreshCommands)
        {
            if (this.IsFloating)
            {
                VisualStateManager.GoToState(this, "NoResizing", false);
                if (this.IsMaximized)
                {
                    VisualStateManager.GoToState(this, "FloatingMaximized", false);
                }
                else
                {
                    VisualStateManager.GoToState(this, "Floating", false);
                }
            }
            else
            {
                VisualStateManager.GoToState(this, "NotFloating", false);
                var resizeType = this.DockedResizeIndicatorLocation;
                if (resizeType == null)
                {
                    VisualStateManager.GoToState(this, "NoResizing", false);
                }
                else
                {
                    switch (resizeType)
                    {
                        case XamDockLocation.Top:
                            VisualStateManager.GoToState(this, "TopResizing", false);
                            break;
                        case XamDockLocation.Left:
                            VisualStateManager.GoToState(this, "LeftResizing", false);
                            break;
                        case XamDockLocation.Right:
                            VisualStateManager.GoToState(this, "RightResizing", false);
                            break;
                        case XamDockLocation.Bottom:
                            VisualStateManager.GoToState(this, "BottomResizing", false);
                            break;
                    }
                }
            }

            if (this.IsFloatingResovled)
            {
                VisualStateManager.GoToState(this, "FloatingResolved", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "NotFloatingResolved", false);
            }

            FlowDirection dir = (this.XamDockManager != null) ? this.XamDockManager.FlowDirection : this.FlowDirection;
            if (dir == FlowDirection.LeftToRight)
            {
                VisualStateManager.GoToState(this, "LTR", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "RTL", false);
            }

            if (this.XamDockManager != null && this.XamDockManager.DocumentContentHost != null)
            {
                VisualStateManager.GoToState(this, "DocumentContentHostEnabled", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "DocumentContentHostDisabled", false);
            }

            if (this.CloseButtonVisibility == Visibility.Visible)
            {
                VisualStateManager.GoToState(this, "CloseButtonVisible", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "CloseButtonCollapsed", false);
            }

            if (this.WindowPositionMenuVisibility == Visibility.Visible)
            {
                VisualStateManager.GoToState(this, "WindowPositionMenuVisible", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "WindowPositionMenuCollapsed", false);
            }

            if (refreshCommands)
            {
                PaneBase.RefreshCommands();
            }
        }

        /// <summary>
        /// Finishes a header drag. A drop is looked for only while the indicator is open. The dock
        /// type under the point is searched first in the indicator popup, then in the application's
        /// root visual, then in the pane container's root, and a hit makes the current target
        /// perform the dock operation. With no hit and cancel true, a pane that was maximized is
        /// maximized again; otherwise the start position is restored.
        /// </summary>
        protected virtual void EndDrag(Point p, bool cancel)
        {
            this._isMouseDown = false;
            this._isDragging = false;
            // Capture is released here however the drag ends: button up, lost capture, Escape or a
            // refused float.
            this._header.ReleaseMouseCapture();
            _draggingMouseEventArgs = null;

            this._previewPopup.IsOpen = false;
            bool endedDragSuccess = false;
            // Any highlighted dock type is told the mouse has left before the drop is resolved.
            if (_currentDockType != null)
            {
                _currentDockType.OnMouseLeaveDockType();
                _currentDockType = null;
            }
            if (this._indicator.IsOpen)
            {

                IProvideDockType ipdt = null;
                var pointOfElements = new List<UIElement>(VisualTreeHelper.FindElementsInHostCoordinates(p, this._indicator.RootPopupPanel));
                ipdt = this.CheckForDockType(pointOfElements);

                if (ipdt == null || !ipdt.DockType.HasValue)
                {
                    pointOfElements = new List<UIElement>(VisualTreeHelper.FindElementsInHostCoordinates(p, Application.Current.RootVisual));
                    ipdt = this.CheckForDockType(pointOfElements);
                }

                if (ipdt == null || !ipdt.DockType.HasValue)
                {
                    pointOfElements = new List<UIElement>(VisualTreeHelper.FindElementsInHostCoordinates(p, this.XamDockManager.PaneContainer.RootElement));
                    ipdt = this.CheckForDockType(pointOfElements);
                }
                if (ipdt != null)
                {
                    if (ipdt.DockType != null)
                    {
                        this._indicatorSupporter.PerformDockOperation(ipdt, this);
                        endedDragSuccess = true;

                    }
                }

                this._indicator.IsOpen = false;
                if (!endedDragSuccess)
                {
                    if (cancel)
                    {
                        // Maximizing again fills the target element, so the start position is not
                        // applied.
                        if (_wasMaximized)
                        {
                            this.IsMaximized = true;
                            return;
                        }
                        else
                        {
                            this.FloatLeft = _startFloatLeft;
                            this.FloatTop = _startFloatTop;

                        }
                    }
                }
            }

        }

        /// <summary>
        /// Clears the press and resize flags; a cancel restores the bounds captured at the border
        /// press. The size is restored through FloatHeight and FloatWidth, whose callbacks copy
        /// into Height and Width only while the pane floats.
        /// </summary>
        protected virtual void EndResize(bool cancel)
        {
            this._isMouseDown = false;
            this._isResizing = false;
            if (cancel)
            {
                this.FloatLeft = _startFloatLeft;
                this.FloatTop = _startFloatTop;
                this.FloatHeight = _startHeight;
                this.FloatWidth = _startWidth;
            }
        }

        /// <summary>
        /// Called for each header move with a screen point. It looks for a drop target under the
        /// point, opens and positions the dock indicator over it and, for a floating pane,
        /// schedules the preview update on the dispatcher. Holding Ctrl or the Windows key skips
        /// the search and leaves the indicator as OnKeyDown set it, so the pane can be moved
        /// without docking.
        /// </summary>
        protected virtual void OnDragging(Point p)
        {
            if (this.XamDockManager == null)
            {
                return;
            }
            // Tracks whether the highlighted dock type is cleared at the end. It stays false only
            // when the deferred preview update takes over that job.
            bool removeCurrentIPDT = true;
            _currentDraggingPoint = p;
            var noValidTarget = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control || (Keyboard.Modifiers & ModifierKeys.Windows) == ModifierKeys.Windows;
            if (!noValidTarget)
            {
                #region Find _indicatorSupporter
                this._indicatorSupporter = null;
                // If no valid target and no preview, we want to allow the user to move panes arround without the indicators showing up, but still permit docking

                var pointOfElements = new List<UIElement>(VisualTreeHelper.FindElementsInHostCoordinates(p, this.XamDockManager.PaneContainer.RootElement));
                // The search tries the pane container's root first, then the root visual, then the
                // manager itself, and keeps the first element that passes
                // CheckForDockIndicatorSupporter.
                this._indicatorSupporter = this.CheckForDockIndicatorSupporter(pointOfElements);
                if (this._indicatorSupporter == null)
                {
                    pointOfElements = new List<UIElement>(VisualTreeHelper.FindElementsInHostCoordinates(p, Application.Current.RootVisual));
                    this._indicatorSupporter = this.CheckForDockIndicatorSupporter(pointOfElements);
                }
                if (this._indicatorSupporter == null)
                {
                    pointOfElements = new List<UIElement>(VisualTreeHelper.FindElementsInHostCoordinates(p, this.XamDockManager));
                    this._indicatorSupporter = this.CheckForDockIndicatorSupporter(pointOfElements);
                }
                if (this._indicatorSupporter != null)
                {
                    // A target that answers Ignore for this pane is dropped, so the indicator
                    // closes further down.
                    if (this._indicatorSupporter.ResolveSupportedDockType(this) == SupportedDockTypes.Ignore)
                    {
                        this._indicatorSupporter = null;
                    }
                }

                #endregion

                if (this._indicatorSupporter != null && this.EnsureDockingAllowed(this._indicatorSupporter))
                {
                    var transformObject = this._indicatorSupporter.ElementToCenterIndicatorTo;
                    // Both offsets are in screen coordinates. thisOffset is the target's top-left
                    // corner and xdmOffset is the manager's, which is used for clamping.
                    Point thisOffset = transformObject.PointToScreen(new Point(0, 0));
                    Point xdmOffset = this.XamDockManager.PointToScreen(new Point(0, 0));
                    // Sizes are multiplied by the zoom factor to match the screen offsets, and the
                    // final X and Y are divided by it again before being given to the indicator.
                    // Example at zoom 2: an indicator measuring 120 wide counts as 240, and a
                    // computed X of 480 is stored as 240.
                    double zoomFactor = PlatformProxy.GetZoomFactor();
                    if (this._indicator.FlowDirection != this.FlowDirection)
                    {
                        this._indicator.FlowDirection = this.FlowDirection;
                    }
                    this._indicator.SupportedDockTypes = this._indicatorSupporter.ResolveSupportedDockType(this);
                    this._indicator.IsOpen = true;
                    var iDesiredSize = this._indicator.DesiredSize;
                    if (iDesiredSize.Width != 0 || iDesiredSize.Height != 0)
                    {
                        //If the indicator's width or height is 0, then it is still measuring.
                        //Once it is finished measuring, then it will update.
                        //We don't want to open the indicator up before it is ready to update.
                        this._indicator.MainPopup.IsOpen = true;
                        // The manager's indicator style is applied, then the indicator is measured
                        // again with unlimited space so its desired size reflects that style.
                        if (this._indicator.Style != this.XamDockManager.DockIndicatorStyle)
                        {
                            this._indicator.Style = this.XamDockManager.DockIndicatorStyle;
                        }
                        this._indicator.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        iDesiredSize = this._indicator.DesiredSize;
                        iDesiredSize.Height *= zoomFactor;
                        iDesiredSize.Width *= zoomFactor;

                        // Centers the indicator on the target. Example, left to right at zoom 1: a
                        // target at screen (100, 50), 400 by 300, with an indicator of 120 by 120
                        // gives X = 100 + 200 - 60 = 240 and Y = 150 + 50 - 60 = 140.
                        double height = transformObject.ActualHeight * zoomFactor;
                        double width = transformObject.ActualWidth * zoomFactor;
                        double newX = 0;
                        // In right-to-left flow the target's origin is taken as its right edge, so
                        // the half width is subtracted. The manager's offset is moved left by its
                        // width to get its left edge for the clamp.
                        if (this.FlowDirection == FlowDirection.RightToLeft)
                        {
                            xdmOffset.X -= this.XamDockManager.ActualWidth;
                            newX = thisOffset.X - width / 2 - iDesiredSize.Width / 2;
                        }
                        else
                        {
                            newX = thisOffset.X + width / 2 - iDesiredSize.Width / 2;
                        }
                        double newY = height / 2 + thisOffset.Y - iDesiredSize.Height / 2;

                        // Clamping keeps the whole indicator inside the manager's screen
                        // rectangle. Example: with the manager at X 0 and 800 wide and an
                        // indicator 120 wide, X -20 becomes 0 and X 750 becomes 680.
                        if (this._indicatorSupporter.RestrictToManager)
                        {
                            double mHeight = this.XamDockManager.ActualHeight * zoomFactor;
                            double mWidth = this.XamDockManager.ActualWidth * zoomFactor;
                            if (newX < xdmOffset.X)
                            {
                                newX = xdmOffset.X;
                            }
                            else if (newX + iDesiredSize.Width > xdmOffset.X + mWidth)
                            {
                                newX = xdmOffset.X + mWidth - iDesiredSize.Width;
                            }

                            if (newY < xdmOffset.Y)
                            {
                                newY = xdmOffset.Y;
                            }
                            else if (newY + iDesiredSize.Height > xdmOffset.Y + mHeight)
                            {
                                newY = xdmOffset.Y + mHeight - iDesiredSize.Height;
                            }
                        }

                        this._indicator.X = newX / zoomFactor;
                        this._indicator.Y = newY / zoomFactor;
                    }
                    else
                    {
                        // Parked off screen until a later move finds a non-zero desired size.
                        this._indicator.X = -1000;
                        this._indicator.Y = -1000;
                    }
                }
                else
                {
                    _indicator.IsOpen = false;
                }
                // A preview exists only for a floating pane over an open indicator. It is computed
                // later on the dispatcher, so the closure first checks again that the pane still
                // floats, the drag is still running and a target is still set.
                if (this._indicator.IsOpen && this.IsFloating)
                {
                    removeCurrentIPDT = false;
                    Dispatcher.BeginInvoke(new Action(() =>
                    {


                        if (!this.IsFloating || !this._isDragging || this._indicatorSupporter == null)
                        {
                            if (_currentDockType != null)
                            {
                                _currentDockType.OnMouseLeaveDockType();
                                _currentDockType = null;
                            }
                            this._previewPopup.IsOpen = false;
                            return;
                        }
                        // From here the closure is responsible for clearing the highlighted dock
                        // type; it keeps it only when a preview rectangle is shown.
                        removeCurrentIPDT = true;

                        #region Resolve IPDT
                        IProvideDockType ipdt = null;

                        // The dock type under the point is searched in the same order as in
                        // EndDrag: indicator popup, root visual, pane container root.
                        var elementsUnderPoint = new List<UIElement>(VisualTreeHelper.FindElementsInHostCoordinates(p, this._indicator.RootPopupPanel));
                        ipdt = this.CheckForDockType(elementsUnderPoint);

                        if (ipdt == null || !ipdt.DockType.HasValue)
                        {
                            elementsUnderPoint = new List<UIElement>(VisualTreeHelper.FindElementsInHostCoordinates(p, Application.Current.RootVisual));
                            ipdt = this.CheckForDockType(elementsUnderPoint);
                        }

                        if (ipdt == null || !ipdt.DockType.HasValue)
                        {
                            elementsUnderPoint = new List<UIElement>(VisualTreeHelper.FindElementsInHostCoordinates(p, this.XamDockManager.PaneContainer.RootElement));
                            ipdt = this.CheckForDockType(elementsUnderPoint);
                        }

                        #endregion

                        if (ipdt != null)
                        {
                            if (ipdt.DockType != null)
                            {
                                // The target computes the rectangle the pane would take for this
                                // dock type. An empty rectangle means there is no preview for it.
                                var rect = this._indicatorSupporter.DisplayPreview(ipdt, this);
                                if (rect.IsEmpty)
                                {
                                    this._previewPopup.IsOpen = false;
                                }
                                else
                                {
                                    removeCurrentIPDT = false;
                                    // Leaving the old dock type before entering the new one keeps
                                    // the enter and leave calls paired.
                                    if (_currentDockType != null && ipdt != _currentDockType)
                                    {
                                        _currentDockType.OnMouseLeaveDockType();
                                    }
                                    _currentDockType = ipdt;
                                    ipdt.OnMouseEnterDockType();

                                    double zoomFactor = PlatformProxy.GetZoomFactor();
                                    this._previewPopup.IsOpen = true;
                                    if (this._previewPopup.FlowDirection != this.FlowDirection)
                                    {
                                        this._previewPopup.FlowDirection = FlowDirection;
                                    }
                                    if (this._previewIndicator.Style != this.XamDockManager.PreviewIndicatorStyle)
                                    {
                                        this._previewIndicator.Style = this.XamDockManager.PreviewIndicatorStyle;
                                    }
                                    this._previewIndicator.Height = rect.Height;
                                    this._previewIndicator.Width = rect.Width;
                                    // The rectangle's position is divided by the zoom factor for
                                    // the popup offsets, while its width and height are used as
                                    // they are.
                                    this._previewPopup.HorizontalOffset = rect.X / zoomFactor;
                                    this._previewPopup.VerticalOffset = rect.Y / zoomFactor;
                                }
                            }
                            else
                            {
                                this._previewPopup.IsOpen = false;
                            }
                        }
                        else
                        {
                            this._previewPopup.IsOpen = false;
                        }
                        if (removeCurrentIPDT && _currentDockType != null)
                        {
                            _currentDockType.OnMouseLeaveDockType();
                            _currentDockType = null;
                        }
                    }));
                }
                else
                {
                    this._previewPopup.IsOpen = false;
                }
            }
            // This runs as soon as the closure has been scheduled. When a preview was scheduled
            // the flag is false here, and the closure clears the dock type itself.
            if (removeCurrentIPDT && _currentDockType != null)
            {
                _currentDockType.OnMouseLeaveDockType();
                _currentDockType = null;
            }
        }

        protected virtual void FloatHeightChanged()
        {

        }

        protected virtual void FloatWidthChanged()
        {

        }

        /// <summary>
        /// Applies a resize of a floating pane. Left and top edges move the origin and use newSize
        /// and newPoint; right and bottom edges keep the origin and use invertedSize. After each
        /// change the position is clamped to the host, and any distance the clamp moved the pane is
        /// taken off the size, so the opposite edge stays where the user left it. FloatHeight and
        /// FloatWidth are synced to the result at the end.
        /// </summary>
        protected virtual void ApplyNewSizeFloat(Size newSize, Size invertedSize, Point newPoint, ResizeType type)
        {
            var oldLeft = this.FloatLeft;

            var oldTop = this.FloatTop;
            switch (type)
            {
                case ResizeType.Left:
                    if (newSize.Width != this.Width)
                    {
                        this.Width = newSize.Width;
                        // The left edge sets FloatLeft directly, and the FloatLeft callback then
                        // clamps it.
                        if (!double.IsNaN(newPoint.X))
                        {
                            this.FloatLeft = newPoint.X;
                        }
                    }
                    break;
                case ResizeType.Top:
                    if (newSize.Height != this.Height)
                    {
                        this.Height = newSize.Height;
                        // UpdateFloatTopPosition returns the requested top minus the applied top.
                        // Example: a requested top of -25 that ends at 0 gives diff -25, so a
                        // requested height of 400 becomes 375 and the bottom edge stays at 375.
                        if (!double.IsNaN(newPoint.Y))
                        {
                            double diff = this.UpdateFloatTopPosition(newPoint.Y);
                            if (diff != 0)
                            {
                                this.Height = newSize.Height + diff;
                            }
                        }
                    }
                    break;
                case ResizeType.Right:
                    // Growing to the right can push the pane past the host, so the clamp moves it
                    // left and diff is how far it moved. The width is reduced by that amount and
                    // the old left is restored. Example: diff 50 turns a width of 500 into 450 at
                    // the original left.
                    if (invertedSize.Width != this.Width)
                    {
                        this.Width = invertedSize.Width;
                        double diff = this.EnsureFloatLeftPositionRestricted();
                        if (diff != 0)
                        {
                            this.Width = invertedSize.Width - diff;
                            this.FloatLeft = oldLeft;
                        }
                    }
                    break;
                case ResizeType.Bottom:
                    if (invertedSize.Height != this.Height)
                    {
                        this.Height = invertedSize.Height;
                        double diff = this.EnsureFloatTopPositionRestricted();
                        if (diff != 0)
                        {
                            this.Height = invertedSize.Height - diff;
                            this.FloatTop = oldTop;
                        }
                    }
                    break;
                case ResizeType.TopLeft:
                    // Corners combine the edge cases: first the top or bottom part, then the left
                    // or right part, each with its own clamp correction.
                    if (newSize.Height != this.Height)
                    {
                        this.Height = newSize.Height;
                        if (!double.IsNaN(newPoint.Y))
                        {
                            double diff = this.UpdateFloatTopPosition(newPoint.Y);
                            if (diff != 0)
                            {
                                this.Height = newSize.Height + diff;
                            }
                        }
                    }

                    if (newSize.Width != this.Width)
                    {
                        this.Width = newSize.Width;
                        if (!double.IsNaN(newPoint.X))
                        {
                            double diff = this.UpdateFloatLeftPosition(newPoint.X);
                            if (diff != 0)
                            {
                                this.Width = newSize.Width + diff;
                            }
                        }
                    }
                    break;
                case ResizeType.TopRight:
                    if (newSize.Height != this.Height)
                    {
                        this.Height = newSize.Height;
                        if (!double.IsNaN(newPoint.Y))
                        {
                            double diff = this.UpdateFloatTopPosition(newPoint.Y);
                            if (diff != 0)
                            {
                                this.Height = newSize.Height + diff;
                            }
                        }
                    }
                    if (invertedSize.Width != this.Width)
                    {
                        this.Width = invertedSize.Width;
                        double diff = this.EnsureFloatLeftPositionRestricted();
                        if (diff != 0)
                        {
                            this.Width = invertedSize.Width - diff;
                            this.FloatLeft = oldLeft;
                        }
                    }
                    break;
                case ResizeType.BottomLeft:
                    if (invertedSize.Height != this.Height)
                    {
                        this.Height = invertedSize.Height;
                        double diff = this.EnsureFloatTopPositionRestricted();
                        if (diff != 0)
                        {
                            this.Height = invertedSize.Height - diff;
                            this.FloatTop = oldTop;
                        }
                    }
                    if (newSize.Width != this.Width)
                    {
                        this.Width = newSize.Width;
                        if (!double.IsNaN(newPoint.X))
                        {
                            double diff = this.UpdateFloatLeftPosition(newPoint.X);
                            if (diff != 0)
                            {
                                this.Width = newSize.Width + diff;
                            }
                        }
                    }
                    break;
                case ResizeType.BottomRight:
                    if (invertedSize.Height != this.Height)
                    {
                        this.Height = invertedSize.Height;
                        double diff = this.EnsureFloatTopPositionRestricted();
                        if (diff != 0)
                        {
                            this.Height = invertedSize.Height - diff;
                            this.FloatTop = oldTop;
                        }
                    }
                    if (invertedSize.Width != this.Width)
                    {
                        this.Width = invertedSize.Width;
                        double diff = this.EnsureFloatLeftPositionRestricted();
                        if (diff != 0)
                        {
                            this.Width = invertedSize.Width - diff;
                            this.FloatLeft = oldLeft;
                        }
                    }
                    break;
                default:
                    break;

            }
            // Setting these while floating copies the same values back into Height and Width, and
            // keeps the size for the next time the pane floats.
            this.FloatHeight = this.Height;
            this.FloatWidth = this.Width;

        }

        /// <summary>
        /// Applies a resize of a docked pane. Inside a SplitPane the owner receives the change as a
        /// delta from the current actual size. Directly in a PanePanel, the new docked size is set
        /// with flags telling whether width or height changed. Example: an actual width of 200 and
        /// a left-edge request of 240 pass a delta of 40. Corner types set DockSize or the explicit
        /// and float values directly.
        /// </summary>
        protected virtual void ApplyNewSizeDocked(Size newSize, Size invertedSize, Point newPoint, ResizeType type)
        {
            var ownerPane = this.OwnerPane as SplitPane;
            var panel = this.Parent as Primitives.PanePanel;
            switch (type)
            {
                case ResizeType.Left:
                    if (ownerPane != null)
                    {
                        ownerPane.ResizePane(this, type, newSize.Width - this.ActualWidth);
                    }
                    else if (panel != null)
                    {
                        var s = new Size(newSize.Width, this.ActualHeight);
                        panel.SetNewDockSize(this, s, true, false);
                    }
                    break;
                case ResizeType.Top:
                    if (ownerPane != null)
                    {
                        ownerPane.ResizePane(this, type, newSize.Height - this.ActualHeight);
                    }
                    else if (panel != null)
                    {
                        var s = new Size(this.ActualWidth, newSize.Height);
                        panel.SetNewDockSize(this, s, false, true);
                    }
                    break;
                case ResizeType.Right:
                    if (ownerPane != null)
                    {
                        ownerPane.ResizePane(this, type, invertedSize.Width - this.ActualWidth);
                    }
                    else if (panel != null)
                    {
                        var s = new Size(invertedSize.Width, this.ActualHeight);
                        panel.SetNewDockSize(this, s, true, false);
                    }
                    break;
                case ResizeType.Bottom:
                    if (ownerPane != null)
                    {
                        ownerPane.ResizePane(this, type, invertedSize.Height - this.ActualHeight);
                    }
                    else if (panel != null)
                    {
                        var s = new Size(this.ActualWidth, invertedSize.Height);
                        panel.SetNewDockSize(this, s, false, true);
                    }
                    break;
                case ResizeType.TopLeft:
                    this.DockSize = newSize;
                    break;
                case ResizeType.TopRight:
                    this.Height = newSize.Height;
                    if (!double.IsNaN(newPoint.Y))
                    {
                        this.FloatTop = newPoint.Y;
                    }
                    this.Width = invertedSize.Width;
                    break;
                case ResizeType.BottomLeft:
                    this.Height = invertedSize.Height;
                    this.Width = newSize.Width;
                    if (!double.IsNaN(newPoint.X))
                    {
                        this.FloatLeft = newPoint.X;
                    }
                    break;
                case ResizeType.BottomRight:
                    this.Height = invertedSize.Height;
                    this.Width = invertedSize.Width;
                    break;
            }

        }

        protected internal virtual void UnpinPane()
        {

        }

        protected virtual void OnIsFloatingChanging()
        {

        }

        /// <summary>
        /// Inside a floating top-level container the flag is set silently, with no backup or
        /// restore. Otherwise IsFloating is set normally, which backs up the docked place and
        /// applies any floating history.
        /// </summary>
        protected internal virtual void FloatPane()
        {
            if (!this.IsFloatingResovled)
            {
                this.IsFloating = true;
            }
            else
            {
                SetIsFloatingSilently(true);
            }

        }

        protected virtual void ApplyNewSize(Size newSize, Size invertedSize, Point newPoint, ResizeType type)
        {
            if (this.IsFloating)
            {
                this.ApplyNewSizeFloat(newSize, invertedSize, newPoint, type);
            }
            else
            {
                this.ApplyNewSizeDocked(newSize, invertedSize, newPoint, type);
            }

        }

        /// <summary>
        /// Reacts to Visibility changes. Collapsing asks the manager first: a veto reopens the pane
        /// without raising this again. Otherwise the pane's place is backed up, it leaves its
        /// container and it is registered as closed. Becoming visible unregisters the pane and
        /// restores it from the history saved for the state it had when it was closed.
        /// </summary>
        protected virtual void OnVisibilityChanged()
        {
            if (this.XamDockManager != null)
            {
                if (this.Visibility == Visibility.Collapsed)
                {
                    if (!this.XamDockManager.OnPaneClosing(this))
                    {
                        this.PreparePaneToBeClosed();
                        this.XamDockManager.RegisterClosedPane(this);
                        this.XamDockManager.OnPaneClosed(this);
                    }
                    else
                    {
                        this.OpenPane(false);
                    }
                }
                else
                {
                    this.XamDockManager.UnregisterClosedPane(this);
                    this.RestorePaneFromBackup(this._stateBeforePaneClosed);
                }
            }
        }

        void ISupportDockIndicators.PerformDockOperation(IProvideDockType ipdt, PaneBase draggedPane)
        {
            this.PerformDockOperation(ipdt, draggedPane);
        }

        /// <summary>
        /// Runs on the drop target with the dragged pane. When the target is docked, the dragged
        /// pane and all its descendants first record a Float history with PreviousContainerPane
        /// cleared. Each dock type maps to a split beside the target, an insert at a manager edge,
        /// a tab in the target or a new tabbed group. A target inside a floating container records
        /// its own Float history afterwards.
        /// </summary>
        protected void PerformDockOperation(IProvideDockType ipdt, PaneBase draggedPane)
        {
            DockType type = ipdt.DockType.Value;
            if (!this.IsFloatingResovled)
            {
                var panes = draggedPane.GetAllPanes();
                foreach (var p in panes)
                {
                    p.PreviousContainerPane = null;
                    p.BackupPane(PaneState.Float);
                }
            }
            // Example: InsertLeft docks the dragged pane at the manager's left edge whatever this
            // pane's position. TabInsert uses the index the dock type supplies, and Tab inserts at
            // 0.
            switch (type)
            {
                case DockType.SplitTop:
                    this.SplitPane(draggedPane, Orientation.Vertical, true);
                    break;
                case DockType.SplitBottom:
                    this.SplitPane(draggedPane, Orientation.Vertical, false);
                    break;
                case DockType.SplitLeft:
                    this.SplitPane(draggedPane, Orientation.Horizontal, true);
                    break;
                case DockType.SplitRight:
                    this.SplitPane(draggedPane, Orientation.Horizontal, false);
                    break;
                case DockType.InsertTop:
                    this.XamDockManager.InsertPane(draggedPane, XamDockLocation.Top, true);
                    break;
                case DockType.InsertBottom:
                    this.XamDockManager.InsertPane(draggedPane, XamDockLocation.Bottom, true);
                    break;
                case DockType.InsertLeft:
                    this.XamDockManager.InsertPane(draggedPane, XamDockLocation.Left, true);
                    break;
                case DockType.InsertRight:
                    this.XamDockManager.InsertPane(draggedPane, XamDockLocation.Right, true);
                    break;
                case DockType.Tab:
                    this.TabPane(draggedPane, 0);
                    break;
                case DockType.TabInsert:
                    this.TabPane(draggedPane, ipdt.InsertIndex);
                    break;
                case DockType.TabTop:
                    this.InsertAsNewTabbedGroup(draggedPane, Orientation.Vertical, true);
                    break;
                case DockType.TabBottom:
                    this.InsertAsNewTabbedGroup(draggedPane, Orientation.Vertical, false);
                    break;
                case DockType.TabLeft:
                    this.InsertAsNewTabbedGroup(draggedPane, Orientation.Horizontal, true);
                    break;
                case DockType.TabRight:
                    this.InsertAsNewTabbedGroup(draggedPane, Orientation.Horizontal, false);
                    break;
                default:
                    break;
            }
            if (this.IsFloatingResovled)
            {
                this.BackupPane(PaneState.Float);
            }
        }

        /// <summary>
        /// Hooks for tabbed-group docking. The preview returns Rect.Empty here, which keeps the
        /// preview popup closed.
        /// </summary>
        protected virtual void InsertAsNewTabbedGroup(PaneBase draggedPane, Orientation orientation, bool before)
        {

        }

        protected virtual Rect InsertAsNewTabbedGroupPreview(PaneBase draggedPane, Orientation orientation, bool before)
        {
            return Rect.Empty;
        }

        Rect ISupportDockIndicators.DisplayPreview(IProvideDockType ipdt, PaneBase draggedPane)
        {
            return this.DisplayPreview(ipdt, draggedPane);
        }

        FrameworkElement ISupportDockIndicators.ElementToCenterIndicatorTo
        {
            get { return this.ElementToCenterIndicatorTo; }
        }

        SupportedDockTypes ISupportDockIndicators.ResolveSupportedDockType(PaneBase pane)
        {
            return this.ResolveSupportedDockType(pane);
        }

        XamDockManager ISupportDockIndicators.Manager
        {
            get { return this.XamDockManager; }
        }

        /// <summary>
        /// Maps a dock type to the screen rectangle the dragged pane would take, using the same
        /// cases as PerformDockOperation. Tab and TabInsert preview the whole target, and any other
        /// type gives Rect.Empty.
        /// </summary>
        protected Rect DisplayPreview(IProvideDockType ipdt, PaneBase draggedPane)
        {
            DockType type = ipdt.DockType.Value;
            Rect rect = Rect.Empty;
            switch (type)
            {
                case DockType.SplitTop:
                    rect = this.SplitPanePreview(draggedPane, Orientation.Vertical, true);
                    break;
                case DockType.SplitBottom:
                    rect = this.SplitPanePreview(draggedPane, Orientation.Vertical, false);
                    break;
                case DockType.SplitLeft:
                    rect = this.SplitPanePreview(draggedPane, Orientation.Horizontal, true);
                    break;
                case DockType.SplitRight:
                    rect = this.SplitPanePreview(draggedPane, Orientation.Horizontal, false);
                    break;
                case DockType.InsertTop:
                    rect = this.XamDockManager.InsertPanePreview(draggedPane, XamDockLocation.Top, true);
                    break;
                case DockType.InsertBottom:
                    rect = this.XamDockManager.InsertPanePreview(draggedPane, XamDockLocation.Bottom, true);
                    break;
                case DockType.InsertLeft:
                    rect = this.XamDockManager.InsertPanePreview(draggedPane, XamDockLocation.Left, true);
                    break;
                case DockType.InsertRight:
                    rect = this.XamDockManager.InsertPanePreview(draggedPane, XamDockLocation.Right, true);
                    break;
                case DockType.Tab:
                case DockType.TabInsert:
                    rect = new Rect(this.PointToScreen(new Point(0, 0)), new Size(this.ActualWidth, this.ActualHeight));
                    break;
                case DockType.TabTop:
                    rect = this.InsertAsNewTabbedGroupPreview(draggedPane, Orientation.Vertical, true);
                    break;
                case DockType.TabBottom:
                    rect = this.InsertAsNewTabbedGroupPreview(draggedPane, Orientation.Vertical, false);
                    break;
                case DockType.TabLeft:
                    rect = this.InsertAsNewTabbedGroupPreview(draggedPane, Orientation.Horizontal, true);
                    break;
                case DockType.TabRight:
                    rect = this.InsertAsNewTabbedGroupPreview(draggedPane, Orientation.Horizontal, false);
                    break;
                default:
                    break;
            }
            return rect;
        }

        /// <summary>
        /// The static panel helper computes the rectangle; ownerSplitPane is null when the target
        /// is not in a split pane.
        /// </summary>
        protected virtual Rect SplitPanePreview(PaneBase draggedPane, Orientation orientation, bool before)
        {
            var ownerSplitPane = this.OwnerPane as SplitPane;
            return Primitives.SplitPanePanel.SplitPanePreview(ownerSplitPane, this, draggedPane, orientation, before);
        }

        /// <summary>
        /// Docks draggedPane beside this pane. With a SplitPane owner, the dragged pane is inserted
        /// next to this one, or a new split of the other orientation replaces this pane. Otherwise
        /// this pane and the dragged one are wrapped in a split, or a floating dragged split of
        /// matching orientation takes this pane in.
        /// </summary>
        protected virtual void SplitPane(PaneBase draggedPane, Orientation orientation, bool before)
        {
            var splitPane = this.OwnerPane as SplitPane;
            if (splitPane != null)
            {
                #region We are docking relative to another pane within a split pane
                // The dragged pane stops floating silently; its Float history was already written
                // in PerformDockOperation, and its docked place is decided here.
                draggedPane.SetIsFloatingSilently(false);
                int index = splitPane.Panes.IndexOf(this);
                if (splitPane.Orientation == orientation)
                {
                    // Example: with this pane at index 2 and before false, the dragged pane lands
                    // at 3, just after this one.
                    index = (before) ? index : index + 1;
                    var dSplitPane = draggedPane as SplitPane;
                    if (dSplitPane != null && dSplitPane.Orientation == orientation)
                    {
                        #region We remove all the panes from the dragged Pane and add it to our collection
                        // A dragged split of the same orientation is flattened into the owner. Its
                        // panes are copied, it is emptied, and they are inserted back to front at
                        // one index, which keeps their order. Example: A, B, C inserted at index 2
                        // as C, B, A end up as A, B, C.
                        var tempCol = new ObservableCollection<PaneBase>(dSplitPane.Panes);
                        dSplitPane.Panes.Clear();
                        for (int i = tempCol.Count - 1; i >= 0; i--)
                        {
                            splitPane.Panes.Insert(index, tempCol[i]);
                        }
                        #endregion
                    }
                    else
                    {
                        #region We add the dragged Pane to our collection
                        splitPane.Panes.Insert(index, draggedPane);
                        #endregion
                    }

                }
                else
                {
                    // Different orientation: a new split takes this pane's place, size share and
                    // docked size, and holds this pane and the dragged one in the requested order.
                    var newSplit = new SplitPane();
                    newSplit.DockSize = this.DockSize;
                    newSplit.SplitWeight = this.SplitWeight;
                    splitPane.Panes.Insert(index, newSplit);
                    splitPane.RemovePane(this);
                    newSplit.Orientation = orientation;
                    if (before)
                    {
                        newSplit.Panes.Add(draggedPane);
                        newSplit.Panes.Add(this);
                    }
                    else
                    {
                        newSplit.Panes.Add(this);
                        newSplit.Panes.Add(draggedPane);
                    }

                    this.XamDockManager.InvalidatePanes();

                }
                #endregion
            }
            else
            {
                #region We are docking an ungrouped pane
                var dSplitPane = draggedPane as SplitPane;
                // A floating split of matching orientation dropped onto a floating pane takes over
                // this pane's float bounds, using the actual size for unset float values, and this
                // pane joins it. before refers to the dragged pane, so before true adds this pane
                // at the end.
                if (dSplitPane != null && dSplitPane.Orientation == orientation && this.IsFloating)
                {
                    //The last part of the exp above makes sure that we are at root dock test
                    dSplitPane.FloatHeight = double.IsNaN(this.FloatHeight) ? this.ActualHeight : this.FloatHeight;
                    dSplitPane.FloatWidth = double.IsNaN(this.FloatWidth) ? this.ActualWidth : this.FloatWidth;
                    dSplitPane.FloatLeft = this.FloatLeft;
                    dSplitPane.FloatTop = this.FloatTop;
                    this.SetIsFloatingSilently(false);
                    if (before)
                    {
                        dSplitPane.Panes.Add(this);
                    }
                    else
                    {
                        dSplitPane.Panes.Insert(0, this);
                    }
                }
                else
                {
                    //this is the case if we are at the root and the the dragged item is not the right orientation
                    var newSplit = new SplitPane();
                    // Maximization moves from this pane to the new split that will hold it.
                    if (this.IsMaximized)
                    {
                        this.IsMaximized = false;
                        newSplit.IsMaximized = true;
                    }
                    // outerPane is what gets wrapped: this pane, or its owner when it has one (for
                    // example a tab group), together with the owner's position in its own
                    // container. Without an owner the pane sits in the manager's Panes, and its
                    // index there is recorded.
                    PaneBase outerPane = this;
                    bool atRoot = false;
                    int indexAtRoot = -1;
                    ContainerPane ownerRootSpace = null;
                    bool oldOwnerIsDead = false;
                    if (this.OwnerPane != null)
                    {
                        outerPane = this.OwnerPane;
                        if (outerPane.OwnerPane != null)
                        {
                            ownerRootSpace = outerPane.OwnerPane;
                            indexAtRoot = outerPane.OwnerPane.GetPanes().IndexOf(outerPane);
                        }
                    }
                    else
                    {
                        atRoot = !newSplit.IsFloating;
                        if (atRoot)
                        {
                            indexAtRoot = this.XamDockManager.Panes.IndexOf(this);
                        }
                    }

                    // If the wrapped pane's owner is a floating split holding only that pane, the
                    // split is reused instead of the new one, and the dragged pane is only
                    // inserted into it.
                    if (outerPane != null)
                    {
                        var oldSplit = outerPane.OwnerPane as SplitPane;
                        if (oldSplit != null && oldSplit.Panes.Count == 1 && oldSplit.IsFloating)
                        {
                            newSplit = (SplitPane)outerPane.OwnerPane;
                            oldOwnerIsDead = true;
                        }
                    }
                    newSplit.XamDockManager = this.XamDockManager;
                    newSplit.Orientation = orientation;

                    // Decides whether the new split floats: this pane floats, or it sits in a
                    // floating container whose owner floats or which is being reused. The float
                    // position then comes from that owner, and unset float sizes fall back to the
                    // actual size.
                    var floating = this.IsFloating;
                    var oldLeft = this.FloatLeft;
                    var oldTop = this.FloatTop;
                    if (!floating && this.IsFloatingResovled)
                    {
                        if (this.OwnerPane.IsFloating || newSplit.IsFloating)
                        {
                            floating = true;
                            oldLeft = this.OwnerPane.FloatLeft;
                            oldTop = this.OwnerPane.FloatTop;
                        }
                    }
                    if (floating)
                    {
                        newSplit.SetIsFloatingSilently(floating);
                        newSplit.FloatLeft = oldLeft;
                        newSplit.FloatTop = oldTop;
                        newSplit.FloatHeight = double.IsNaN(this.FloatHeight) ? this.ActualHeight : this.FloatHeight;
                        newSplit.FloatWidth = double.IsNaN(this.FloatWidth) ? this.ActualWidth : this.FloatWidth;
                    }
                    else
                    {
                        // Docked: the new split takes this pane's docked size and keeps its own
                        // current Width and Height as previous sizes.
                        newSplit.DockSize = this.DockSize;
                        newSplit.PrevWidth = newSplit.Width;
                        newSplit.PrevHeight = newSplit.Height;
                    }
                    newSplit.Location = this.Location;
                    // Both panes stop floating silently, since only the new split holds the
                    // floating state now.
                    draggedPane.SetIsFloatingSilently(false);
                    outerPane.SetIsFloatingSilently(false);

                    // The new split is placed: raised to the front as a floating pane, inserted at
                    // the recorded manager index, or inserted into the former owner's container
                    // with the outer pane's docked size.
                    if (newSplit.IsFloating)
                    {
                        newSplit.IsFloating = true; // need to make it float...
                        newSplit.BringToFront();
                    }
                    else if (atRoot)
                    {
                        this.XamDockManager.Panes.Insert(indexAtRoot, (PaneBase)newSplit);
                    }
                    else
                    {
                        newSplit.DockSize = outerPane.DockSize;
                        ownerRootSpace.InsertPane(indexAtRoot, (PaneBase)newSplit);
                    }
                    // A new split receives the outer pane, taken out of its old place, and the
                    // dragged pane in the requested order. A reused split only receives the
                    // dragged pane next to the outer pane.
                    if (!oldOwnerIsDead)
                    {
                        outerPane.RemoveFromContainer();
                        if (before)
                        {
                            newSplit.Panes.Add(draggedPane);
                            newSplit.Panes.Add(outerPane);
                        }
                        else
                        {
                            newSplit.Panes.Add(outerPane);
                            newSplit.Panes.Add(draggedPane);
                        }
                    }
                    else
                    {
                        var index = newSplit.Panes.IndexOf(outerPane);
                        if (before)
                        {
                            newSplit.Panes.Insert(index, draggedPane);
                        }
                        else
                        {
                            newSplit.Panes.Insert(index + 1, draggedPane);
                        }
                    }
                }
                #endregion
            }

        }

        protected virtual void TabPane(PaneBase draggedPane, int index)
        {

        }

        /// <summary>
        /// Depth-first collection of the content panes under current, in child order. With clear
        /// set, each container is emptied after its children are collected, so the tree is taken
        /// apart bottom up. Example: split S holding tab group T (C1, C2) and C3 gives C1, C2, C3.
        /// </summary>
        protected internal List<ContentPane> GetAllContentPanes(PaneBase current, bool clear)
        {
            List<ContentPane> toRet = new List<ContentPane>();
            var cPane = current as ContentPane;
            if (cPane != null)
            {
                toRet.Add(cPane);
            }
            else
            {
                var conPane = current as ContainerPane;
                if (conPane != null)
                {
                    ReadOnlyCollection<PaneBase> panes = conPane.GetPanes();
                    foreach (var pane in panes)
                    {
                        toRet.AddRange(this.GetAllContentPanes(pane, clear));
                    }
                    if (clear)
                    {
                        conPane.ClearPanes();
                    }
                }
            }
            return toRet;
        }

        /// <summary>
        /// Pre-order list of this pane and every pane below it; a non-container returns just
        /// itself.
        /// </summary>
        protected internal List<PaneBase> GetAllPanes()
        {
            List<PaneBase> toRet = new List<PaneBase>();
            toRet.Add(this);
            var cont = this as ContainerPane;
            if (cont != null)
            {
                ReadOnlyCollection<PaneBase> panes = cont.GetPanes();
                foreach (var pane in panes)
                {
                    toRet.AddRange(pane.GetAllPanes());
                }
            }
            return toRet;
        }

        /// <summary>
        /// Chooses the state category for a pane about to close, stores its history and removes it
        /// from its container. A floating pane then stops floating silently, so no further history
        /// is written.
        /// </summary>
        protected internal virtual void PreparePaneToBeClosed()
        {
            if (this.IsFloatingResovled)
            {
                this._stateBeforePaneClosed = PaneState.Float;
            }
            else if (this.OwnerPane != null && this.OwnerPane.DocumentContentHost != null)
            {
                this._stateBeforePaneClosed = PaneState.DockAsTabbedDocument;
            }
            else
            {
                this._stateBeforePaneClosed = PaneState.Dock;
            }
            this.BackupPane(this._stateBeforePaneClosed);
            this.RemoveFromContainer();

            if (this.IsFloating)
            {
                this.SetIsFloatingSilently(false);
            }
        }

        protected internal virtual PaneHistoryLogItem BackupPane(PaneState state)
        {
            var hist = this.CreateHistory(state);
            if (this._historyLog.ContainsKey(state))
            {
                this._historyLog[state] = hist;
            }
            else
            {
                this._historyLog.Add(state, hist);
            }
            return hist;
        }

        /// <summary>
        /// Builds a history item from the child panes of a container and from the owner and the
        /// index within it. The owner backs itself up for the same state, so the chain of ancestors
        /// is recorded too. For a docked, non-document state this also copies the root container's
        /// Location onto the pane, so it later docks on the same side.
        /// </summary>
        protected virtual PaneHistoryLogItem CreateHistory(PaneState state)
        {
            var toRet = new PaneHistoryLogItem();
            var cont = this as ContainerPane;
            if (cont != null)
            {
                toRet.AddChildPanes(cont.GetPanes());
            }

            if (cont == null || cont.DocumentContentHost == null)
            {
                if (state != PaneState.DockAsTabbedDocument)
                {
                    if (!this.IsFloatingResovled)
                    {
                        var root = this.GetRootContainer();
                        if (root != null)
                        {
                            this.Location = root.Location;
                        }
                    }
                }
            }

            var owner = this.OwnerPane;
            if (owner == null)
            {
                // A pane with no owner records PreviousContainerPane if it is set. Otherwise, for
                // the Dock state, it records its index among the manager's root panes.
                if (this.PreviousContainerPane != null)
                {
                    toRet.OwnerPane = this.PreviousContainerPane;
                }
                else if (this.XamDockManager != null && state == PaneState.Dock)
                {
                    toRet.DockedIndex = this.XamDockManager.Panes.IndexOf(this);
                }
            }
            else
            {
                toRet.DockedIndex = owner.GetPanes().IndexOf(this);
                owner.BackupPane(state);
                // Outside a document host, PreviousContainerPane replaces the real owner as the
                // recorded owner.
                if (this.PreviousContainerPane != null && owner.DocumentContentHost == null)
                {
                    owner = this.PreviousContainerPane;
                }
                toRet.OwnerPane = owner;
            }

            return toRet;
        }

        protected virtual PaneHistoryLogItem GetHistory(PaneState state)
        {
            PaneHistoryLogItem hist = null;
            if (this._historyLog.ContainsKey(state))
            {
                hist = this._historyLog[state];
            }
            return hist;
        }

        protected internal void RestorePaneFromBackup(PaneState state)
        {
            this.RestorePaneFromBackup(this.GetHistory(state), state);
        }

        /// <summary>
        /// Puts the pane back according to a history item. Dock: into the recorded owner if it is
        /// still docked in a manager, into a rebuilt copy next to a former sibling, or at the
        /// manager root. Float: into a floating group shared with a former sibling, or floating
        /// alone. DockAsTabbedDocument: back into its document tab group. A null history does
        /// nothing.
        /// </summary>
        protected virtual void RestorePaneFromBackup(PaneHistoryLogItem history, PaneState state)
        {
            if (history != null)
            {
                if (state == PaneState.Dock)
                {
                    var owner = history.OwnerPane;
                    if (owner != null)
                    {
                        #region owner != null
                        // The owner is docked. It is used if it is in a manager and has a parent;
                        // otherwise it is treated as removed, and RestoreDeadOwnerPaneFromHistory
                        // searches for another place.
                        if (!owner.IsFloatingResovled)
                        {
                            if (this.OwnerPane != owner)
                            {
                                if (owner.XamDockManager != null && owner.Parent != null)
                                {
                                    this.SetIsFloatingSilently(false);
                                    this.RemoveFromContainer();
                                    owner.InsertPane(history.DockedIndex, this);
                                }
                                else 
                                {
                                    RestoreDeadOwnerPaneFromHistory(owner, state, history);   
                                }
                            }
                        }
                        else if (owner.XamDockManager != null)
                        {
                            // The owner floats and is in a manager, so its docked history is
                            // scanned for a sibling that is docked again. A sibling at the manager
                            // root gets a clone of the owner around it at the same index, with its
                            // size and side, and this pane joins at its recorded index. A sibling
                            // in a container matching the owner takes this pane directly.
                            var ownerHistory = owner.GetHistory(state);
                            if (ownerHistory != null)
                            {
                                bool sorted = false;
                                foreach (var panew in ownerHistory.ChildPanes)
                                {
                                    var pane = panew.Pane;
                                    if (pane != null)
                                    {
                                        if (pane != this)
                                        {
                                            if (!pane.IsFloatingResovled)
                                            {
                                                var paneHistory = pane.GetHistory(PaneState.Dock);
                                                if (paneHistory != null)
                                                {
                                                    if (pane.OwnerPane == null)
                                                    {
                                                        // A sibling that is not among the manager's root
                                                        // Panes is skipped.
                                                        var index = this.XamDockManager.Panes.IndexOf(pane);
                                                        if (index == -1)
                                                        {
                                                            continue;
                                                        }
                                                        var newPane = owner.ClonePane();
                                                        newPane.XamDockManager = this.XamDockManager;
                                                        newPane.SetIsFloatingSilently(false);
                                                        newPane.FloatWidth = pane.FloatWidth;
                                                        newPane.FloatHeight = pane.FloatHeight;
                                                        newPane.Height = pane.Height;
                                                        newPane.Width = pane.Width;
                                                        newPane.DockSize = pane.DockSize;
                                                        newPane.DockSizeScaled = pane.DockSizeScaled;
                                                        newPane.Location = pane.Location;
                                                        this.SetIsFloatingSilently(false);
                                                        this.RemoveFromContainer();
                                                        pane.RemoveFromContainer();
                                                        this.XamDockManager.InsertPane(index, (PaneBase)newPane);
                                                        newPane.AddPane(pane);
                                                        newPane.InsertPane(history.DockedIndex, this);
                                                        sorted = true;
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        if (pane.OwnerPane.VerifySameContainer(owner))
                                                        {
                                                            this.SetIsFloatingSilently(false);
                                                            this.RemoveFromContainer();
                                                            pane.OwnerPane.InsertPane(history.DockedIndex, this);
                                                            sorted = true;
                                                            break;
                                                        }

                                                    }
                                                }


                                            }
                                        }
                                    }
                                }
                                // No sibling was found. The pane docks at the manager root at the
                                // owner's recorded index, on the owner's side, and remembers the
                                // owner as its previous container.
                                if (!sorted)
                                {
                                    this.PreviousContainerPane = owner;
                                    this.Location = owner.Location;
                                    this.SetIsFloatingSilently(false);
                                    this.RemoveFromContainer();
                                    this.XamDockManager.InsertPane(ownerHistory.DockedIndex, this);
                                }
                            }
                        }
                        else
                        {
                            RestoreDeadOwnerPaneFromHistory(owner, state, history);                            
                        }
                        #endregion
                    }
                    else if (this.XamDockManager != null)
                    {
                        // No recorded owner: the pane returns to its recorded index among the
                        // manager's root panes.
                        this.SetIsFloatingSilently(false);
                        this.RemoveFromContainer();
                        this.XamDockManager.InsertPane(history.DockedIndex, this);
                    }
                }
                else if (state == PaneState.Float)
                {
                    // Float: the owner's Float history is scanned for a sibling that still floats
                    // and whose Float history names the same owner, directly or through the
                    // owner's live Original reference. Depending on the case, the owner is
                    // reattached, cloned or reused as the container, and this pane goes in at its
                    // recorded index.
                    var owner = history.OwnerPane;
                    if (owner != null)
                    {
                        var ownerHistory = owner.GetHistory(state);
                        if (ownerHistory != null)
                        {
                            foreach (var panew in ownerHistory.ChildPanes)
                            {
                                var pane = panew.Pane;
                                if (pane != null)
                                {
                                    if (pane != this)
                                    {
                                        if (pane.IsFloatingResovled)
                                        {
                                            var paneHistory = pane.GetHistory(PaneState.Float);
                                            if (paneHistory != null)
                                            {
                                                ContainerPane paneHistoryOwner = null;
                                                if (paneHistory.OwnerPane != null)
                                                {
                                                    if (paneHistory.OwnerPane.Original != null && paneHistory.OwnerPane.Original.IsAlive)
                                                    {
                                                        paneHistoryOwner = paneHistory.OwnerPane.Original.Target as ContainerPane;
                                                    }
                                                }
                                                if (paneHistory.OwnerPane == owner || paneHistoryOwner == owner)
                                                {
                                                    if (owner.XamDockManager == null)
                                                    {

                                                        // The owner has left the manager and the sibling
                                                        // floats alone. The owner comes back floating with
                                                        // the sibling's float bounds and takes both panes.
                                                        if (pane.OwnerPane == null)
                                                        {
                                                            if (pane.IsFloating)
                                                            {
                                                                owner.XamDockManager = this.XamDockManager;
                                                                owner.SetIsFloatingSilently(true);
                                                                owner.FloatHeight = pane.FloatHeight;
                                                                owner.FloatWidth = pane.FloatWidth;
                                                                owner.FloatLeft = pane.FloatLeft;
                                                                owner.FloatTop = pane.FloatTop;
                                                                this.SetIsFloatingSilently(false);
                                                                pane.SetIsFloatingSilently(false);
                                                                owner.AddPane(pane);
                                                                owner.InsertPane(history.DockedIndex, this);
                                                                break;
                                                            }
                                                        }
                                                        else if (pane.OwnerPane.VerifySameContainer(owner))
                                                        {
                                                            this.SetIsFloatingSilently(false);
                                                            pane.OwnerPane.InsertPane(history.DockedIndex, this);
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            // The sibling sits in some other container. The
                                                            // owner is inserted in the sibling's place, and the
                                                            // sibling and this pane move into it.
                                                            var contpane = pane.OwnerPane;
                                                            this.SetIsFloatingSilently(false);
                                                            var index = contpane.GetPanes().IndexOf(pane);
                                                            contpane.InsertPane(index, owner);
                                                            pane.RemoveFromContainer();
                                                            owner.InsertPane(0, pane);
                                                            owner.InsertPane(history.DockedIndex, this);
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The owner is still in a manager but the sibling
                                                        // floats alone. A clone of the owner takes the
                                                        // sibling's float bounds and both panes, then
                                                        // floats.
                                                        if (pane.OwnerPane == null)
                                                        {
                                                            var newSplit = owner.ClonePane();
                                                            newSplit.XamDockManager = this.XamDockManager;
                                                            newSplit.FloatHeight = pane.FloatHeight;
                                                            newSplit.FloatWidth = pane.FloatWidth;
                                                            newSplit.FloatLeft = pane.FloatLeft;
                                                            newSplit.FloatTop = pane.FloatTop;
                                                            pane.SetIsFloatingSilently(false);
                                                            newSplit.AddPane(pane);
                                                            this.SetIsFloatingSilently(false);
                                                            newSplit.InsertPane(history.DockedIndex, this);
                                                            newSplit.SetIsFloatingSilently(true);
                                                            pane.EnsureVisualStates(false);
                                                            break;
                                                        }
                                                        else if (pane.OwnerPane == owner)
                                                        {
                                                            this.SetIsFloatingSilently(false);
                                                            owner.InsertPane(history.DockedIndex, this);
                                                            break;
                                                        }
                                                        else if (pane.OwnerPane.VerifySameContainer(owner))
                                                        {
                                                            this.SetIsFloatingSilently(false);
                                                            pane.OwnerPane.InsertPane(history.DockedIndex, this);
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            // The sibling is in an unrelated container. A clone
                                                            // of the owner replaces the sibling there and takes
                                                            // both panes.
                                                            var newSplitPane = owner.ClonePane();
                                                            var pOwner = pane.OwnerPane;
                                                            this.SetIsFloatingSilently(false);
                                                            var index = pOwner.GetPanes().IndexOf(pane);
                                                            pOwner.InsertPane(index, newSplitPane);
                                                            pane.RemoveFromContainer();
                                                            newSplitPane.InsertPane(0, pane);
                                                            newSplitPane.InsertPane(history.DockedIndex, this);
                                                            pane.EnsureVisualStates(false);
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // When no group was found, the pane floats on its own.
                    if (!this.IsFloatingResovled)
                    {
                        this.SetIsFloatingSilently(true);
                    }
                }
                else if (state == PaneState.DockAsTabbedDocument)
                {
                    // Only a document-host owner other than the current one is restored into. An
                    // owner that has left the manager is first put back into the document host at
                    // its own recorded index.
                    var owner = history.OwnerPane;
                    if (owner != null && owner.DocumentContentHost != null && owner != this.OwnerPane)
                    {
                        if (owner.XamDockManager != null)
                        {
                            this.RemoveFromContainer();
                            this.SetIsFloatingSilently(false);
                            owner.InsertPane(history.DockedIndex, this);
                        }
                        else
                        {
                            var ownerHistory = owner.GetHistory(state);
                            if (ownerHistory != null)
                            {
                                owner.DocumentContentHost.Panes.Insert(ownerHistory.DockedIndex, (TabGroupPane)owner);
                                this.RemoveFromContainer();
                                this.SetIsFloatingSilently(false);
                                owner.InsertPane(history.DockedIndex, this);
                            }
                        }
                    }
                }

                this.EnsureVisualStates(false);
            }

        }

        //Returns true if it docks or becomes orphan (it either docks with something or has no place to dock anymore for this history)
        protected bool RestoreDockingFromOwnerHistory(ContainerPane ownerPane, PaneHistoryLogItem ownerHistory, int dockedIndex)
        {
            // Scans the owner history for a docked sibling outside any document host that came
            // from ownerPane, matched through PreviousContainerPane or the owner's Original
            // reference. A sibling at the manager root on the same side is wrapped in ownerPane at
            // its index. A sibling in a container takes this pane directly or gets ownerPane
            // inserted around it. A sibling from another former container that lists this pane
            // leads to a recursive search there.
            foreach (var panew in ownerHistory.ChildPanes)
            {
                var pane = panew.Pane;
                if (pane != null)
                {
                    if (pane != this && !pane.IsFloatingResovled)
                    {
                        if (pane.OwnerPane == null || pane.OwnerPane.DocumentContentHost == null)
                        {
                            ContainerPane paneHistoryOwner = null;
                            if (ownerPane != null)
                            {
                                if (ownerPane.Original != null && ownerPane.Original.IsAlive)
                                {
                                    paneHistoryOwner = ownerPane.Original.Target as ContainerPane;
                                }
                            }
                            if (pane.PreviousContainerPane == ownerPane || paneHistoryOwner == pane.PreviousContainerPane)
                            {
                                if (pane.OwnerPane == null)
                                {
                                    var contMgr = pane.XamDockManager;
                                    if (contMgr == null)
                                    {
                                        continue;
                                    }
                                    var index = this.XamDockManager.Panes.IndexOf(pane);
                                    // Siblings that are no longer among the manager's root panes,
                                    // or that are docked on another side, are skipped.
                                    if (index == -1 || pane.Location != ownerPane.Location)
                                    {
                                        continue;
                                    }
                                    pane.RemoveFromContainer();
                                    this.XamDockManager.InsertPane(index, ownerPane);
                                    ownerPane.InsertPane(0, pane);
                                    this.SetIsFloatingSilently(false);
                                    this.RemoveFromContainer();
                                    ownerPane.InsertPane(dockedIndex, this);
                                    return true;
                                }
                                else
                                {
                                    var pOwner = pane.OwnerPane;
                                    this.SetIsFloatingSilently(false);
                                    this.RemoveFromContainer();
                                    if (pOwner.VerifySameContainer(ownerPane))
                                    {
                                        pOwner.InsertPane(dockedIndex, this);
                                    }
                                    else
                                    {
                                        var index = pOwner.GetPanes().IndexOf(pane);
                                        pOwner.InsertPane(index, ownerPane);
                                        pane.RemoveFromContainer();
                                        ownerPane.InsertPane(0, pane);
                                        ownerPane.InsertPane(dockedIndex, this);
                                    }
                                    return true;
                                }
                            }
                            else
                            {
                                if (pane.PreviousContainerPane != null)
                                {
                                    var pHistory = pane.PreviousContainerPane.GetHistory(PaneState.Dock);
                                    if (pHistory != null)
                                    {
                                        foreach (var apanew in pHistory.ChildPanes)
                                        {
                                            var apane = apanew.Pane;
                                            if (apane == this)
                                            {
                                                // The recursion uses this owner history's docked
                                                // index as the place for this pane.
                                                return this.RestoreDockingFromOwnerHistory(pane.PreviousContainerPane, pHistory, ownerHistory.DockedIndex);
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds a place when the recorded owner is gone. First the owner's own history is searched
        /// for a sibling. Then the walk goes up through ancestors that also left the manager and
        /// searches each one's history. If none works and the walk stopped at a history, the pane
        /// docks at the manager root at that index, keeps the original owner as
        /// PreviousContainerPane and is added once to the owner's child list.
        /// </summary>
        protected virtual void RestoreDeadOwnerPaneFromHistory(ContainerPane ownerPane, PaneState state, PaneHistoryLogItem history)
        {
            var ownerHistory = ownerPane.GetHistory(state);
            if (ownerHistory != null)
            {
                ContainerPane originalOne = ownerPane;
                bool restoreFromCurrent = this.RestoreDockingFromOwnerHistory(ownerPane, ownerHistory, history.DockedIndex);
                if (!restoreFromCurrent)
                {
                    var index = ownerHistory.DockedIndex;
                    var p = ownerHistory;
                    while (p != null && (p.OwnerPane != null && p.OwnerPane.XamDockManager == null))
                    {
                        ownerPane = p.OwnerPane;
                        p = p.OwnerPane.GetHistory(state);
                        if (p != null)
                        {
                            if (RestoreDockingFromOwnerHistory(ownerPane, p, index))
                            {
                                // Once an ancestor gives a place, this pane is listed in the
                                // owner's history and remembers the recorded owner.
                                ownerHistory.AddChildPane(this);
                                this.PreviousContainerPane = history.OwnerPane;
                                restoreFromCurrent = true;
                                break;
                            }
                            index = p.DockedIndex;
                        }
                    }

                    if (!restoreFromCurrent && p != null)
                    {
                        this.PreviousContainerPane = originalOne;
                        bool addToTheList = true;
                        foreach (var panew in ownerHistory.ChildPanes)
                        {
                            if (panew.Pane == this)
                            {
                                addToTheList = false;
                                break;
                            }
                        }
                        if (addToTheList)
                        {
                            ownerHistory.AddChildPane(this);
                        }
                        this.Location = ownerPane.Location;
                        this.SetIsFloatingSilently(false);
                        this.RemoveFromContainer();
                        this.XamDockManager.InsertPane(p.DockedIndex, this);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the pane out of its owner, or out of the manager's root panes, and tidies what is
        /// left. A container left with one pane is dissolved and the survivor takes its place;
        /// containers left empty are removed up the chain. The manager read at the start is
        /// assigned back at the end, so the pane stays attached to the same manager after leaving
        /// its container.
        /// </summary>
        protected internal virtual void RemoveFromContainer()
        {
            var mgr = this.XamDockManager;
            if (this.OwnerPane != null)
            {
                var owner = this.OwnerPane;
                var panes = owner.GetPanes();
                owner.RemovePane(this);
                owner.EnsureVisualStates(true);
                // With one pane left and no document host, the container is dissolved. The
                // survivor remembers it as its previous container, so later restores can rebuild
                // it.
                if (panes.Count == 1 && owner.DocumentContentHost == null)
                {
                    var paneT = panes[0];
                    //This is for the flowchart to not clear it off
                    paneT.PreviousContainerPane = owner;

                    #region Code to optimize the change
                    // Floating container: the survivor floats at the container's position, both
                    // panes are raised, and the container leaves the manager.
                    if (owner.IsFloating)
                    {
                        paneT.FloatTop = owner.FloatTop;
                        paneT.FloatLeft = owner.FloatLeft;
                        paneT.SetIsFloatingSilently(true);
                        paneT.BringToFront();
                        this.BringToFront();
                        owner.XamDockManager = null; //if we go to float planes. 
                    }
                    else
                    {
                        // Nested container: the survivor takes the container's index in the
                        // grandparent.
                        if (owner.OwnerPane != null)
                        {
                            var pcon = owner.OwnerPane;
                            var index = pcon.GetPanes().IndexOf(owner);
                            pcon.RemovePane(owner);
                            owner.RemovePane(paneT);
                            pcon.InsertPane(index, paneT);
                        }
                        else
                        {
                            // Root container: the survivor takes its docked size and its index
                            // among the manager's root panes, and the manager keeps the removed
                            // container in the visual tree.
                            paneT.DockSize = owner.DockSize;
                            if (mgr != null)
                            {
                                var diffInd = mgr.Panes.IndexOf(owner);
                                mgr.Panes.Remove(owner);
                                owner.RemovePane(paneT);
                                if (diffInd != -1)
                                {
                                    //This Panes Relationship with XamDockManager is for pinning....
                                    mgr.Panes.Insert(diffInd, paneT);
                                }
                                mgr.KeepPaneInVisualTree(owner);
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    //This is for empty containers
                    while (owner != null && panes.Count == 0)
                    {
                        // Empty containers are removed one level at a time, stopping at a split
                        // that belongs to a document host. An emptied tab group in a document host
                        // also leaves the host, and an emptied root container leaves the manager's
                        // Panes but stays in its visual tree.
                        if (owner is SplitPane && owner.DocumentContentHost != null)
                        {
                            break;
                        }
                        ContainerPane losingPane = owner;
                        owner = owner.OwnerPane;
                        if (owner != null)
                        {
                            panes = owner.GetPanes();
                            owner.RemovePane(losingPane);
                            losingPane.SetIsFloatingSilently(false);
                            var tLosingPane = losingPane as TabGroupPane;
                            if (tLosingPane != null && tLosingPane.DocumentContentHost != null)
                            {
                                tLosingPane.DocumentContentHost.Panes.Remove(tLosingPane);
                            }
                        }
                        else if (losingPane.OwnerPane == null && losingPane.XamDockManager != null)
                        {
                            var manager = losingPane.XamDockManager;
                            manager.Panes.Remove(losingPane);
                            manager.KeepPaneInVisualTree(losingPane);
                            losingPane.SetIsFloatingSilently(false);
                        }
                    }
                }

            }
            else
            {
                // A pane with no owner is taken out of the manager's root panes, and the manager
                // lays out again.
                if (mgr != null)
                {
                    mgr.Panes.Remove(this);
                    mgr.InvalidatePanes();
                }

            }
            this.XamDockManager = mgr;

        }

        protected virtual void PaneMouseButtonDown()
        {

        }

        /// <summary>
        /// Makes a maximized pane float and fill either the manager or, with
        /// MaximizeType.RootVisual, the application's root visual. The float position and size are
        /// saved only on the first maximize, when both saved coordinates are -1, so a repeated call
        /// keeps the pre-maximize values. The pane then follows the target's SizeChanged. Without a
        /// manager nothing is sized, but the pane is still set floating.
        /// </summary>
        protected virtual void EnsurePaneIsMaximized()
        {
            if (!DesignerProperties.IsInDesignTool)
            {
                if (this.IsMaximized)
                {
                    this.IsFloating = true;
                    if (this._currentMaximizedElement != null)
                    {
                        // This will only happen if IsMaximized gets set back to true.
                        this._currentMaximizedElement.SizeChanged -= new SizeChangedEventHandler(this.MaximizedElement_SizeChanged);
                    }
                    FrameworkElement maxElement = this.XamDockManager;
                    Point maxPoint = new Point(0, 0);
                    var rootElement = Application.Current.RootVisual as FrameworkElement;
                    if (rootElement != null && this.XamDockManager != null)
                    {
                        if (this.XamDockManager.MaximizeType == MaximizeType.RootVisual)
                        {
                            maxElement = rootElement;
                            // Example: if the manager sits at (50, 80) in the root visual, the
                            // root's origin relative to the manager is (-50, -80), and that
                            // becomes the pane's float position.
                            maxPoint = rootElement.TransformToVisual(this.XamDockManager).Transform(new Point(0, 0));
                        }
                        else
                        {
                            maxPoint = this.XamDockManager.TransformToVisual(this.XamDockManager.PaneContainer.RootElement).Transform(new Point(0, 0));
                        }
                    }

                    this._currentMaximizedElement = maxElement;
                    if (this._currentMaximizedElement != null)
                    {
                        this._currentMaximizedElement.SizeChanged += new SizeChangedEventHandler(MaximizedElement_SizeChanged);
                        if (_backupFloatLeft == -1 && this._backupFloatTop == -1)
                        {
                            this._backupFloatLeft = this.FloatLeft;
                            this._backupFloatTop = this.FloatTop;
                            this.FloatWidth = double.IsNaN(this.Width) ? this.ActualWidth : this.Width;
                            this.FloatHeight = double.IsNaN(this.Height) ? this.ActualHeight : this.Height;
                        }
                        this.FloatLeft = maxPoint.X;
                        this.FloatTop = maxPoint.Y;
                        this.Height = this._currentMaximizedElement.ActualHeight;
                        this.Width = this._currentMaximizedElement.ActualWidth;
                    }
                    this.EnsureVisualStates(true);
                    this.BringToFront();
                }
            }
        }

        /// <summary>
        /// Undoes maximization. It stops tracking the target's size and restores the saved position
        /// and the float size, which SizeChanged leaves alone while maximized. It then marks the
        /// saved position empty again with -1.
        /// </summary>
        protected virtual void EnsurePaneIsNotMaximized()
        {
            if (!this.IsMaximized)
            {
                if (this._currentMaximizedElement != null)
                {
                    this._currentMaximizedElement.SizeChanged -= new SizeChangedEventHandler(MaximizedElement_SizeChanged);
                    this._currentMaximizedElement = null;
                }
                this.FloatTop = this._backupFloatTop;
                this.FloatLeft = this._backupFloatLeft;
                this.Height = this.FloatHeight;
                this.Width = this.FloatWidth;
                this._backupFloatTop = -1;
                this._backupFloatLeft = -1;
                this.EnsureVisualStates(true);
            }
        }

        protected internal virtual void Activate()
        {

        }

        /// <summary>
        /// Virtual points where a derived pane can refuse docking. The first filters targets in
        /// OnDragging, and the second filters dock types in CheckForDockType. Both allow everything
        /// here.
        /// </summary>
        protected internal virtual bool EnsureDockingAllowed(ISupportDockIndicators isdi)
        {
            return true;
        }

        protected internal virtual bool EnsureDockingAllowed(ISupportDockIndicators isdi, IProvideDockType ipdt)
        {
            return true;
        }

        /// <summary>
        /// The derived type supplies the storage object, and the virtual SavePane fills it.
        /// </summary>
        internal PanePersistenceInfo SavePane()
        {
            var save = this.CreateStorage();

            this.SavePane(save);
            return save;
        }

        protected internal abstract PanePersistenceInfo CreateStorage();

        /// <summary>
        /// NaN sizes are stored as they are.
        /// </summary>
        protected internal virtual void SavePane(PanePersistenceInfo info)
        {
            info.Location = this.Location;
            info.IsFloating = this.IsFloating;
            info.DockSize = this.DockSize;
 
            info.FloatingSize = new Size(this.FloatWidth, this.FloatHeight);
            info.FloatPosition = new Point(this.FloatLeft, this.FloatTop);
            info.Size = new Size(this.Width, this.Height);
            info.PreviousSize = new Size(this.PrevWidth, this.PrevHeight);
            info.SplitWeight = this.SplitWeight;
            info.Visible = (this.Visibility == Visibility.Visible);
            info.IsMaximized = this.IsMaximized;
        }

        /// <summary>
        /// Applies saved values in order: Location, floating (set silently, with no history step),
        /// sizes, position, split weight, visibility and maximization. The history and previous
        /// container are cleared afterwards, since they refer to the layout before loading.
        /// </summary>
        protected internal virtual void LoadPane(PanePersistenceInfo info)
        {
            this.Location = info.Location;

            this.SetIsFloatingSilently(info.IsFloating);
            
            this.FloatHeight = info.FloatingSize.Height;
            this.FloatWidth = info.FloatingSize.Width;

            this.DockSize = info.DockSize;

            this.FloatLeft = info.FloatPosition.X;
            this.FloatTop = info.FloatPosition.Y;

            this.Height = info.Size.Height;
            this.Width = info.Size.Width;

            this.PrevWidth = info.PreviousSize.Width;
            this.PrevHeight = info.PreviousSize.Height;

            this.SplitWeight = info.SplitWeight;
            this.Visibility = (info.Visible) ? Visibility.Visible : Visibility.Collapsed;
            this.IsMaximized = info.IsMaximized;

            this._historyLog.Clear();
            this.PreviousContainerPane = null;

            this.EnsureVisualStates(true);
        }

        #endregion

        #region Events Handlers


        protected virtual void OnIsFloatingChanged()
        {
            this.EnsureVisualStates(true);
        }

        protected virtual void OnCloseButtonVisibilityChanged()
        {
        }

        /// <summary>
        /// Pane commands receive this pane as their parameter; other commands get null.
        /// </summary>
        protected virtual object GetParameter(CommandSource source)
        {
            if (source.Command is XamDockPaneCommandBase)
            {
                return this;
            }
            return null;
        }

        protected virtual bool SupportsCommand(ICommand command)
        {
            return (command is XamDockPaneCommandBase);
        }

        bool ICommandTarget.SupportsCommand(ICommand command)
        {
            return this.SupportsCommand(command);
        }

        object ICommandTarget.GetParameter(CommandSource source)
        {
            return this.GetParameter(source);
        }

        #endregion

        #region Private Methods

        internal void StartDragFloating(MouseEventArgs e, bool checkToSeeIfFloating)
        {
            this.StartDragFloating(e.GetPosition(this), checkToSeeIfFloating);
        }

        /// <summary>
        /// Takes mouse capture on the visible header and records the press offset. _isMouseDown is
        /// the capture result, so later moves do nothing when capture fails. With
        /// checkToSeeIfFloating set, a docked pane is ignored.
        /// </summary>
        internal void StartDragFloating(Point mousePos, bool checkToSeeIfFloating)
        {
            if (!checkToSeeIfFloating || this.IsFloating)
            {
                if (this._header.Visibility != Visibility.Collapsed)
                {
                    this._isMouseDown = this._header.CaptureMouse();
                }
                this._offsetPoint = mousePos;
            }
        }

        /// <summary>
        /// Notifies command sources of the five pane command types to re-query CanExecute after a
        /// change that can alter which commands apply.
        /// </summary>
        internal static void RefreshCommands()
        {
            CommandSourceManager.NotifyCanExecuteChanged(typeof(DockCommand));
            CommandSourceManager.NotifyCanExecuteChanged(typeof(FloatCommand));
            CommandSourceManager.NotifyCanExecuteChanged(typeof(UnpinCommand));
            CommandSourceManager.NotifyCanExecuteChanged(typeof(HideCommand));
            CommandSourceManager.NotifyCanExecuteChanged(typeof(DockAsTabbedDocumentCommand));
        }

        /// <summary>
        /// Sets IsFloating with both history steps turned off, then clears the flags. If the value
        /// is unchanged, the callback does not run and only the flags are reset.
        /// </summary>
        internal void SetIsFloatingSilently(bool value)
        {
            this._setFloatingNoRestore = true;
            this._setFloatingNoBackup = true;
            this.IsFloating = value;
            this._setFloatingNoRestore = false;
            this._setFloatingNoBackup = false;
        }

        /// <summary>
        /// Backs up but does not restore. Header_MouseMove uses it when a drag starts, so the pane
        /// stays under the cursor instead of moving to a stored floating place.
        /// </summary>
        internal void SetIsFloatingNoRestore(bool value)
        {
            this._setFloatingNoRestore = true;
            this.IsFloating = value;
            this._setFloatingNoRestore = false;
        }

        internal void ClosePopup()
        {
            if (this.XamDockManager != null)
            {
                this.XamDockManager.PaneContainer.ClosePane(this);
            }
        }

        /// <summary>
        /// Returns the first element, in hit-test order, that supplies a dock type, belongs to no
        /// pane or to the current target, and is allowed by EnsureDockingAllowed. Returns null
        /// otherwise.
        /// </summary>
        internal IProvideDockType CheckForDockType(List<UIElement> elementsAtPoint)
        {
            foreach (var ele in elementsAtPoint)
            {
                var ipdt = ele as IProvideDockType;
                if (ipdt != null)
                {
                    if (ipdt.DockType.HasValue)
                    {
                        if (ipdt.OwnerPane == null || ipdt.OwnerPane == this._indicatorSupporter as PaneBase)
                        {
                            if (this.EnsureDockingAllowed(this._indicatorSupporter, ipdt))
                            {

                                return ipdt;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first hit element that can take this pane: it must accept something other
        /// than None, belong to the same manager, and be neither this pane nor inside it. Lists of
        /// two or fewer elements give null. Example: while split S containing C is dragged, C is
        /// rejected because its owner chain reaches S.
        /// </summary>
        internal ISupportDockIndicators CheckForDockIndicatorSupporter(List<UIElement> elements)
        {
            if (elements.Count > 2)
            {
                foreach (var ele in elements)
                {
                    var isdi = ele as ISupportDockIndicators;
                    if (isdi != null)
                    {
                        var restricted = isdi.ResolveSupportedDockType(this);
                        if (restricted != SupportedDockTypes.None && isdi.Manager == this.XamDockManager)
                        {
                            bool isValidTarget = true;
                            PaneBase rightHandSideOfExclusion = isdi as PaneBase;
                            while (rightHandSideOfExclusion != null)
                            {
                                if (rightHandSideOfExclusion == this)
                                {
                                    isValidTarget = false;
                                    break;
                                }
                                rightHandSideOfExclusion = rightHandSideOfExclusion.OwnerPane;
                            }

                            if (isValidTarget)
                            {
                                return isdi;
                            }
                        }
                    }
                }
            }
            return null;
        }

        #endregion

        #region Pane Resizing/Undocking

        /// <summary>
        /// Sets Visibility without updating _currentVisibility, so the LayoutUpdated handler later
        /// notices the change and runs OnVisibilityChanged.
        /// </summary>
        public virtual void ClosePaneInternal()
        {
            this.Visibility = Visibility.Collapsed;
        }

        internal virtual void DockPaneInternal()
        {
            this.DockPane();
        }

        /// <summary>
        /// Saved and loaded with the pane; SplitPane fills them for a new docked split from its
        /// Width and Height.
        /// </summary>
        internal double PrevWidth { get; set; }
        internal double PrevHeight { get; set; }

        /// <summary>
        /// Unhooks a previous handle, finds the named template part, tags it with its ResizeType
        /// and hooks the shared handlers. handledEventsToo is used so presses handled by the
        /// handle's content still start a resize. Returns null when the part is missing.
        /// </summary>
        private UIElement SetupResizeElement(UIElement element, string name, ResizeType type)
        {
            if (element != null)
            {
                element.RemoveHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(ResizableBorder_MouseLeftButtonDown));
                element.RemoveHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(ResizableBorder_MouseLeftButtonUp));
                element.MouseMove -= new MouseEventHandler(ResizableBorder_MouseMove);
                element.LostMouseCapture -= new MouseEventHandler(ResizableBorder_LostMouseCapture);
            }
            element = this.GetTemplateChild(name) as FrameworkElement;
            if (element != null)
            {
                PaneBase.SetResizeType(element, type);
                element.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(ResizableBorder_MouseLeftButtonDown), true);
                element.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(ResizableBorder_MouseLeftButtonUp), true);
                element.MouseMove += new MouseEventHandler(ResizableBorder_MouseMove);
                element.LostMouseCapture += new MouseEventHandler(ResizableBorder_LostMouseCapture);
            }
            return element;
        }

        /// <summary>
        /// Clamps the current FloatTop and returns how far it moved.
        /// </summary>
        private double EnsureFloatTopPositionRestricted()
        {
            return UpdateFloatTopPosition(FloatTop);
        }

        /// <summary>
        /// Adjusts a requested top so at least 10 units of the header stay inside the host
        /// vertically, stores the result and returns requested minus applied. The header's desired
        /// size at the requested position is mapped into root-visual coordinates. Nothing happens
        /// while guarded, when the pane is not floating or when the host has no height. It returns
        /// 0 without moving when the manager is not loaded or a transform throws.
        /// </summary>
        private double UpdateFloatTopPosition(double value)
        {
            double toRet = 0;
            if (!_noUpdate)
            {
                double scale = PlatformProxy.GetZoomFactor();
                Content content = Application.Current.Host.Content;
                // The host size is divided by the zoom factor so it is compared in the same units
                // as the mapped bounds.
                double hostHeight = (content.ActualHeight) / scale;
                if (IsFloating && hostHeight > 0)
                {
                    double dif = (double)value;

                    this.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    if (this.XamDockManager != null)
                    {
                        if (!this.XamDockManager.IsLoaded)
                        {
                            return 0;
                        }
                        if (double.IsNaN(dif))
                        {
                            dif = 0;
                        }
                        if (this._header != null)
                        {
                            //We construct a simulated bound that we
                            //translate into basically host coordinates
                            //so we can perform a check if we are out of bounds
                            //and bring it back in if we can.
                            Rect r = new Rect(new Point(this.FloatLeft, dif), this._header.DesiredSize);
                            Rect outerBounds;
                            outerBounds = new Rect();
                            GeneralTransform gt;
                            try
                            {
                                gt = this.XamDockManager.PaneContainer.RootElement.TransformToVisual(Application.Current.RootVisual);
                                outerBounds = gt.TransformBounds(r);
                            }
                            catch (Exception)
                            {
                                return 0;
                            }
                            // Bottom overshoot: maxY is how far the header's bottom passes the
                            // host, and minY is the header height less 10. Example: a host of 600
                            // and a 30-tall header ending at 650 give maxY 50 and minY 20, so the
                            // top moves up 30 and 10 units remain visible.
                            double maxY = outerBounds.Bottom - hostHeight;
                            double minY = outerBounds.Height - 10; //so we always have 10 visible
                            if (maxY > minY)
                            {
                                dif -= maxY - minY;
                            }

                            Point thisTransformPoint;
                            try
                            {
                                thisTransformPoint = this._header.TransformToVisual(this).Transform(new Point(0, 0));
                                // For the top check, minY also grows by the header's offset inside
                                // the pane, so the allowance covers the part of the pane above the
                                // header.
                                minY = minY + thisTransformPoint.Y;
                            }
                            catch (Exception)
                            {
                                return 0;
                            }

                            // Top overshoot example, with the header at the pane's top: a top of
                            // -40 is below -20, so the top moves down 20 to -20, leaving 10 units
                            // of the 30-unit header visible.
                            if (outerBounds.Top < -minY)
                            {
                                dif -= minY + outerBounds.Top;
                            }
                        }
                        // The pane container moves the pane first. FloatTop is then written under
                        // the guard, so its callback does not clamp again.
                        this.XamDockManager.PaneContainer.SetPaneYPos(this, dif);
                    }


                    _noUpdate = true;
                    // Requested minus applied: positive when the pane was pushed up, negative when
                    // pushed down.
                    toRet = value - dif;
                    FloatTop = dif;
                    _noUpdate = false;

                }
            }
            return toRet;
        }

        private double EnsureFloatLeftPositionRestricted()
        {
            return UpdateFloatLeftPosition(FloatLeft);
        }

        /// <summary>
        /// Horizontal counterpart of UpdateFloatTopPosition. It uses the whole pane's desired size
        /// rather than the header's, so at least 10 units of the pane stay inside the host. In
        /// right-to-left flow the correction is added instead of subtracted.
        /// </summary>
        private double UpdateFloatLeftPosition(double value)
        {
            double toRet = 0;
            if (!_noUpdate)
            {
                double scale = PlatformProxy.GetZoomFactor();
                Content content = Application.Current.Host.Content;
                double hostWidth = (content.ActualWidth) / scale;
                if (IsFloating && hostWidth > 0)
                {
                    double dif = (double)value;

                    this.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    if (this.XamDockManager != null)
                    {
                        if (!this.XamDockManager.IsLoaded)
                        {
                            return 0;
                        }
                        if (double.IsNaN(dif))
                        {
                            dif = 0;
                        }
                        var r = new Rect(new Point(dif, this.FloatTop), this.DesiredSize);
                        Rect outerBounds;
                        outerBounds = new Rect();
                        GeneralTransform gt;
                        try
                        {
                            gt = this.XamDockManager.PaneContainer.RootElement.TransformToVisual(Application.Current.RootVisual);
                            outerBounds = gt.TransformBounds(r);
                        }
                        catch (Exception)
                        {
                            return 0;
                        }
                        double maxX = outerBounds.Right - hostWidth;
                        double minX = outerBounds.Width - 10;
                        // Example: with a host 800 wide and a pane 300 wide at left 900, the right
                        // edge is 1200, maxX is 400 and minX is 290. The pane moves back 110 to
                        // 790, leaving 10 units visible.
                        if (maxX > minX)
                        {
                            double toSubOrAdd = maxX - minX;
                            if (this.FlowDirection == FlowDirection.RightToLeft)
                            {
                                dif += toSubOrAdd;
                            }
                            else
                            {
                                dif -= toSubOrAdd;
                            }
                        }
                        if (outerBounds.Left < -minX)
                        {
                            double toSubOrAdd = minX + outerBounds.Left;
                            if (this.FlowDirection == FlowDirection.RightToLeft)
                            {
                                dif += toSubOrAdd;
                            }
                            else
                            {
                                dif -= toSubOrAdd;
                            }
                        }
                        this.XamDockManager.PaneContainer.SetPaneXPos(this, dif);
                    }


                    _noUpdate = true;
                    toRet = value - dif;
                    FloatLeft = dif;
                    _noUpdate = false;

                }
            }
            return toRet;
        }

        /// <summary>
        /// When the pane floats and is not maximized, sets Height and Width from the float size.
        /// The layout is updated first so actual sizes are current. A pane inside a floating
        /// top-level container takes that container's actual size; otherwise an unset float size is
        /// filled from a non-zero actual size. Example: FloatWidth NaN with ActualWidth 250 gives
        /// FloatWidth 250 and Width 250, while ActualWidth 0 leaves Width at NaN.
        /// </summary>
        private void EnsureFloatingSize()
        {
            if (IsFloating & !this.IsMaximized)
            {
                var previousHeight = this.FloatHeight;
                var previousWidth = this.FloatWidth;
                // We need to take into account the curent size
                // of any split panes the panes may be in.

                // We have to force a parent update so that the actual
                // size is the most current value...
                this.UpdateLayout();

                PaneBase root = this;
                while (root.OwnerPane != null)
                {
                    root = root.OwnerPane;
                }
                bool setThisHeight = false;
                bool setThisWidth = false;
                if (root != this && root.IsFloating)
                {
                    this.FloatHeight = root.ActualHeight;
                    this.FloatWidth = root.ActualWidth;
                    setThisHeight = setThisWidth = true;
                }
                else
                {
                    // Set the float size to the actual size if only if
                    // the float size is not set and the size is non zero.
                    if ((double.IsNaN(FloatHeight) && this.ActualHeight != 0))
                    {
                        this.FloatHeight = this.ActualHeight;
                        setThisHeight = true;
                    }

                    if ((double.IsNaN(FloatWidth) && this.ActualWidth != 0))
                    {
                        this.FloatWidth = this.ActualWidth;
                        setThisWidth = true;
                    }
                }
                if (!setThisWidth)
                {
                    this.FloatWidth = previousWidth;
                }
                if (!setThisHeight)
                {
                    this.FloatHeight = previousHeight;
                }
                this.Height = this.FloatHeight;
                this.Width = this.FloatWidth;
            }
        }

        private static void RefreshAll(PaneBase pane)
        {
            if (pane != null && !pane.IsFloating)
            {
                var cPane = pane as ContainerPane;
                if (cPane != null)
                {
                    cPane.InvalidatePanes();
                }
                if (pane.OwnerPane != null)
                {
                    pane.OwnerPane.InvalidatePanes();
                }
                else if (pane.XamDockManager != null)
                {
                    pane.XamDockManager.InvalidatePanes();
                }
            }
        }

        /// <summary>
        /// Returns the top-level pane as a container, or null when the top-level pane is not a
        /// container.
        /// </summary>
        private ContainerPane GetRootContainer()
        {
            if (this.OwnerPane == null)
            {
                return this as ContainerPane;
            }
            else
            {
                return this.OwnerPane.GetRootContainer();
            }
        }

        /// <summary>
        /// Handles header moves while the mouse is captured. The first move that differs from the
        /// press point starts the drag: it clears maximization, makes the pane float and raises it.
        /// Every move then sets FloatLeft and FloatTop so the press point stays under the cursor,
        /// and passes the screen point to OnDragging.
        /// </summary>
        private void Header_MouseMove(object sender, MouseEventArgs e)
        {
            if (this._isMouseDown)
            {
                bool isFirstRun = false;
                if (!this._isDragging)
                {
                    this._draggingMouseEventArgs = e;
                    Point pos = e.GetPosition(this);
                    // A move event at the press position does not start a drag, so a click alone
                    // leaves the pane where it is.
                    if (pos == this._offsetPoint)
                    {
                        return;
                    }
                    _wasMaximized = IsMaximized;
                    // If IsMaximized is still true after being set to false, no drag starts.
                    IsMaximized = false;
                    if (IsMaximized)
                    {
                        return;
                    }
                    this._isDragging = true;
                    // A docked pane becomes floating. When its top-level container is docked, the
                    // history is backed up but not applied, so it appears at the cursor. When it
                    // sits in a floating group, the change is silent and detaches it from that
                    // group. A pane that already floats takes its float size.
                    if (!this.IsFloating)
                    {
                        if (!this.IsFloatingResovled)
                        {
                            this.SetIsFloatingNoRestore(true);
                        }
                        else
                        {
                            this.SetIsFloatingSilently(true);
                        }
                    }
                    else
                    {
                        this.EnsureFloatingSize();
                    }
                    // If floating was refused, for example through the manager's OnPaneFloating,
                    // the drag stops.
                    if (!this.IsFloating)
                    {
                        this._isDragging = false;
                        return;
                    }

                    this.BringToFront();
                    isFirstRun = true;
                }

                if (this.XamDockManager != null)
                {
                    Point hostCoords = e.GetPosition(this.XamDockManager.PaneContainer.RootElement);

                    // Example: a press offset of (20, 10) with the cursor at (300, 200) in the
                    // container root gives FloatLeft 280 and FloatTop 190.
                    double newX = hostCoords.X - this._offsetPoint.X;
                    double newY = hostCoords.Y - this._offsetPoint.Y;

                    var r = new Rect(newX, newY, this.FloatWidth, this.FloatHeight);
                    //if we've moved so far away that we are not past the drag offset, we need to adjust the window
                    if (r.X > hostCoords.X || r.X + r.Width < hostCoords.X)
                    {
                        // The pane is shifted so the cursor sits a quarter of the float width from
                        // its left edge. Example: offset 700, cursor 900 and FloatWidth 300 give X
                        // 200, which does not reach 900, so X becomes 825.
                        newX = hostCoords.X - FloatWidth / 4;
                    }

                    FloatLeft = newX;
                    FloatTop = newY;
                    // The start position for a cancelled drag is taken after the first placement
                    // and its clamp, so Escape returns the pane to where it began floating.
                    if (isFirstRun)
                    {
                        _startFloatLeft = this.FloatLeft;
                        _startFloatTop = this.FloatTop;
                    }
                }
                this.OnDragging(this.PointToScreen(e.GetPosition(this)));
            }
        }

        /// <summary>
        /// Losing capture and releasing the button both end the drag without cancelling, so a drop
        /// over the indicator still docks.
        /// </summary>
        private void Header_LostMouseCapture(object sender, MouseEventArgs e)
        {
            this.EndDrag(this.PointToScreen(e.GetPosition(this)), false);
        }

        private void Header_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.EndDrag(this.PointToScreen(e.GetPosition(this)), false);
        }

        /// <summary>
        /// A press already handled by header content does not start a drag. Focus is requested
        /// through the dispatcher, after the press has been processed.
        /// </summary>
        private void Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                this.StartDragFloating(e, false);
                Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Focus();
                    }));
            }
        }

        /// <summary>
        /// A right-button release on the header goes to the same PaneMouseButtonDown hook as a
        /// press on the pane.
        /// </summary>
        private void Header_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.PaneMouseButtonDown();
        }

        /// <summary>
        /// Releasing the button or losing capture ends a resize and keeps the new size.
        /// </summary>
        private void ResizableBorder_LostMouseCapture(object sender, MouseEventArgs e)
        {
            this.EndResize(false);
        }

        private void ResizableBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.EndResize(false);
        }

        /// <summary>
        /// Captures the mouse on the handle. If that succeeds, it records the start bounds for
        /// Escape and requests focus, so key presses reach OnKeyDown.
        /// </summary>
        private void ResizableBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this._isMouseDown = ((UIElement)sender).CaptureMouse();
            if (this._isMouseDown)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Focus();
                    }));
                this._startFloatLeft = this.FloatLeft;
                this._startFloatTop = this.FloatTop;
                this._startWidth = this.ActualWidth;
                this._startHeight = this.ActualHeight;
            }
        }

        /// <summary>
        /// Turns the mouse offset since the first move into candidate sizes and an origin, then
        /// calls ApplyNewSize with the handle's ResizeType. currentSize (start size minus offset)
        /// serves left and top handles, and invertSize (start size plus offset) serves right and
        /// bottom ones. Each is clamped to the min and max width and height.
        /// </summary>
        private void ResizableBorder_MouseMove(object sender, MouseEventArgs e)
        {
            if (this._isMouseDown)
            {
                if (!this._isResizing)
                {
                    // this line fixed a bug that appeared in a group-docked pane
                    var oHeight = this.ActualHeight == 0 ? this.Height : this.ActualHeight;
                    var oWidth = this.ActualWidth == 0 ? this.Width : this.ActualWidth;
                    // No resize starts while the size is unknown: NaN, or zero in both directions.
                    if (double.IsNaN(oWidth) || double.IsNaN(oHeight) || (oWidth == 0 && oHeight == 0))
                    {
                        return;
                    }
                    this._isResizing = true;
                    var left = this.XamDockManager.PaneContainer.GetPaneXPos(this);
                    var top = this.XamDockManager.PaneContainer.GetPaneYPos(this);

                    this._offsetPoint = e.GetPosition(this.XamDockManager);
                    this._originalSize = new Size(oWidth, oHeight);
                    this._originalPoint = new Point(left, top);
                }
                #region Constructing the variables
                Point mp = e.GetPosition(this.XamDockManager);
                // Example: with a start size of 300 by 200 and the mouse moved 50 left and 0 down,
                // currentSize is 350 by 200 and invertSize is 250 by 200.
                Point newPoint = new Point(mp.X - this._offsetPoint.X, mp.Y - this._offsetPoint.Y);
                Size currentSize = new Size();
                currentSize.Width = Math.Max(this._originalSize.Width - newPoint.X, this.MinWidth);
                currentSize.Width = Math.Min(currentSize.Width, this.MaxWidth);

                currentSize.Height = Math.Max(this._originalSize.Height - newPoint.Y, this.MinHeight);
                currentSize.Height = Math.Min(currentSize.Height, this.MaxHeight);

                Size invertSize = new Size();
                invertSize.Width = Math.Max(this._originalSize.Width + newPoint.X, this.MinWidth);
                invertSize.Width = Math.Min(invertSize.Width, this.MaxWidth);

                invertSize.Height = Math.Max(this._originalSize.Height + newPoint.Y, this.MinHeight);
                invertSize.Height = Math.Min(invertSize.Height, this.MaxHeight);

                // newPoint now holds how far the origin moves after clamping. Example: start width
                // 300, MinWidth 100 and the mouse 250 to the right clamp the width to 100, so the
                // origin moves 200 and the right edge stays fixed.
                newPoint = new Point((this._originalSize.Width - currentSize.Width), (this._originalSize.Height - currentSize.Height));

                // Docked panes leave this at (0, 0); ApplyNewSizeDocked uses only sizes for the
                // edges.
                Point adjustedNewPosition = new Point();
                double adjustment;
                if (this.IsFloating)
                {
                    // For a floating pane the origin is the start position plus that shift. At
                    // MinWidth an adjustment is subtracted, which works out to 0 because newPoint
                    // was derived from the clamped width. When the new left lands exactly on 0,
                    // the width is held at the current actual width.
                    if (currentSize.Width != this.MinWidth)
                    {
                        adjustedNewPosition.X = (_originalPoint.X + newPoint.X);
                        if (adjustedNewPosition.X == 0)
                        {
                            currentSize.Width = this.ActualWidth;
                        }
                    }
                    else
                    {
                        adjustment = this.MinWidth - (this._originalSize.Width - newPoint.X);
                        adjustedNewPosition.X = (_originalPoint.X + newPoint.X) - adjustment;
                    }

                    if (currentSize.Height != this.MinHeight)
                    {
                        adjustedNewPosition.Y = (_originalPoint.Y + newPoint.Y);
                        if (adjustedNewPosition.Y == 0)
                        {
                            currentSize.Height = this.ActualHeight;
                        }
                    }
                    else
                    {
                        adjustment = this.MinHeight - (this._originalSize.Height - newPoint.Y);
                        adjustedNewPosition.Y = (_originalPoint.Y + newPoint.Y) - adjustment;
                    }
                }
                #endregion
                var type = PaneBase.GetResizeType((UIElement)sender);
                this.ApplyNewSize(currentSize, invertSize, adjustedNewPosition, type);
            }
        }

        /// <summary>
        /// Runs for handled presses too. A press on a floating pane closes the manager's unpinned
        /// panes, an unhandled press raises and focuses the pane, and the PaneMouseButtonDown hook
        /// runs either way.
        /// </summary>
        private void PaneBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.IsFloating)
            {
                if (this.XamDockManager != null)
                {
                    this.XamDockManager.CloseUnpinnedPanes();
                }
            }
            if (!e.Handled)
            {
                this.BringToFront();
                this.Focus();
            }
            this.PaneMouseButtonDown();
        }

        /// <summary>
        /// Catches Visibility set directly on the pane, for example by ClosePaneInternal, and
        /// routes it once through OnVisibilityChanged.
        /// </summary>
        private void PaneBase_LayoutUpdated(object sender, EventArgs e)
        {
            if (this.Visibility != this._currentVisibility)
            {
                this._currentVisibility = this.Visibility;
                this.OnVisibilityChanged();
            }
        }

        private void MaximizedElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this._currentMaximizedElement != null)
            {
                this.Height = this._currentMaximizedElement.ActualHeight;
                this.Width = this._currentMaximizedElement.ActualWidth;
            }
        }

        /// <summary>
        /// Finishes setup when the pane enters the tree. It re-applies maximization and refocuses
        /// during a drag. A floating pane also subscribes to host resizes, takes its float size,
        /// clamps its position unless maximized, and is raised. Raising sets _ignoreLoaded, so the
        /// next Loaded is treated as coming from that call.
        /// </summary>
        private void PaneBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (_ignoreLoaded)
            {
                _ignoreLoaded = false;
                if (this._indicator != null)
                {
                    this._indicator.XamDock = this.XamDockManager;
                }
                return;
            }
            if (this.IsMaximized)
            {
                this.EnsurePaneIsMaximized();
            }
            if (this._isDragging)
            {
                this.Focus();
            }
            if (this.IsFloating)
            {
                if (Application.Current.Host.Content != null)
                {
                    Application.Current.Host.Content.Resized -= new EventHandler(Content_Resized);
                    Application.Current.Host.Content.Resized += new EventHandler(Content_Resized);
                }
                this.EnsureFloatingSize();
                if (!this.IsMaximized)
                {
                    this.EnsureFloatLeftPositionRestricted();
                    this.EnsureFloatTopPositionRestricted();
                }

                if (this.XamDockManager != null)
                {
                    _ignoreLoaded = true;
                    this.BringToFront();
                }
            }

            if (this._indicator != null)
            {
                this._indicator.XamDock = this.XamDockManager;
            }
        }

        /// <summary>
        /// Drops the handlers on the maximized target and the host. The indicator keeps its manager
        /// while a drag is in progress, so a pane unloaded mid-drag can still show it.
        /// </summary>
        private void PaneBase_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this._currentMaximizedElement != null)
            {
                this._currentMaximizedElement.SizeChanged -= new SizeChangedEventHandler(this.MaximizedElement_SizeChanged);
                this._currentMaximizedElement = null;
            }
            if (Application.Current.Host.Content != null)
            {
                Application.Current.Host.Content.Resized -= new EventHandler(Content_Resized);
            }
            if (this._indicator != null && !this._isDragging)
            {
                this._indicator.XamDock = null;
            }
        }

        /// <summary>
        /// A host resize re-clamps the float position so the pane stays within reach.
        /// </summary>
        private void Content_Resized(object sender, EventArgs e)
        {
            this.EnsureFloatTopPositionRestricted();
            this.EnsureFloatLeftPositionRestricted();
        }

        /// <summary>
        /// Any size change makes the manager lay out again. A floating, non-maximized pane copies
        /// its new size into FloatHeight and FloatWidth, so user resizes are remembered; while
        /// maximized, the pre-maximize float size is kept.
        /// </summary>
        private void PaneBase_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.XamDockManager != null)
            {
                this.XamDockManager.InvalidatePanes();
            }
            if (this.IsFloating && !this.IsMaximized)
            {
                this.FloatHeight = e.NewSize.Height;
                this.FloatWidth = e.NewSize.Width;
            }
        }
        #endregion

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        bool ISupportDockIndicators.RestrictToManager
        {
            get { return this.RestrictToManager; }
        }


        #region IProvidePropertyPersistenceSettings Members

        /// <summary>
        /// Lists created on first use. XamDockManager and OwnerPane are left out of property
        /// persistence, and derived panes can extend either list.
        /// </summary>
        protected virtual List<string> PropertiesToIgnore
        {
            get { return _propertiesThatShouldntBePersisted ?? (_propertiesThatShouldntBePersisted = new List<string>() { "XamDockManager", "OwnerPane" }); }
        }

        protected virtual List<string> PriorityProperties
        {
            get { return _prioirtyProperties ?? (_prioirtyProperties = new List<string>()); }
        }

        List<string> IProvidePropertyPersistenceSettings.PropertiesToIgnore
        {
            get { return this.PropertiesToIgnore; }
        }

        private List<string> _propertiesThatShouldntBePersisted;
        private List<string> _prioirtyProperties;

        List<string> IProvidePropertyPersistenceSettings.PriorityProperties
        {
            get { return this.PriorityProperties; }
        }

        protected virtual void FinishedLoadingPersistence()
        {

        }

        void IProvidePropertyPersistenceSettings.FinishedLoadingPersistence()
        {
            this.FinishedLoadingPersistence();
        }

        #endregion        
    }
}
