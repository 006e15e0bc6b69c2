using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Collections;
using System.Windows.Automation.Peers;
using System.Windows.Interop;
using Infragistics.Controls.Lists.Primitives;
using System.Runtime.CompilerServices;
using Infragistics.AutomationPeers;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using System.Text;
using System.Windows.Media.Animation;
using Infragistics.Controls.Lists;
using System.Collections;

namespace Infragistics.Controls.Lists
{
    /// <summary>
    /// Represents an element in the <see cref="XamTileView"/> control.
    /// </summary>
    [TemplatePart(Name = MAXIMIZED_STATE_BUTTON, Type = typeof(ToggleButton))]
    [TemplatePart(Name = DROP_INDICATOR, Type = typeof(DropIndicator))]
    [TemplateVisualState(GroupName = "TileItemStates", Name = "ItemTile")]
    [TemplateVisualState(GroupName = "TileItemStates", Name = "EmptyTile")]
    [TemplateVisualState(GroupName = "TileStates", Name = "Maximized")]
    [TemplateVisualState(GroupName = "TileStates", Name = "Normal")]
    [TemplateVisualState(GroupName = "TileStates", Name = "Minimized")]
    [TemplateVisualState(GroupName = "TileDragStates", Name = "Dragging")]
    [TemplateVisualState(GroupName = "TileDragStates", Name = "DropTarget")]
    [TemplateVisualState(GroupName = "TileDragStates", Name = "NoDrag")]
    [TemplateVisualState(GroupName = "CommonStates", Name = "Common")]
    [TemplateVisualState(GroupName = "CommonStates", Name = "MouseOver")]
    public class TilePane : ContentControl, ICommandTarget, IKeyedItem, INotifyPropertyChanged
    {
        #region Constants
        private const string MAXIMIZED_STATE_BUTTON = "MaximizedStateToggleButton";
        private const string DROP_INDICATOR = "DropIndicator";
        private const string VERTICAL = "Vertical";
        private const string HORIZONTAL = "Horizontal";
        private const string NORMAL_STATE = "Normal";
        private const string MINIMIZED_STATE = "Minimized";
        private const string MAXIMIZED_STATE = "Maximized";
        private const string DRAGGING_STATE = "Dragging";
        private const string DROP_TARGET_STATE = "DropTarget";
        private const string NORMAL_DRAG_STATE = "NoDrag";
        private const string COMMON_STATE = "Common";
        private const string MOUSE_OVER_STATE = "MouseOver";
        #endregion //Constants

        #region private Data members
        string _key;
        bool _isEmpty;
        object _data;
        TilePanel _parentPanel;
        TilePaneAutomationPeer _tilePaneAutomationPeer;
        int _layoutNotUpdatedCount;
        double _cpWidth;
        double _cpHeight;
        ContentPresenter _contentPresenter;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TilePane"/> class.
        /// </summary>
        public TilePane()
        {
            // Starts at the largest possible index so an untouched tile sorts after every tile
            // given an explicit insertion position.
            this.InitialIndex = int.MaxValue;
            this.DefaultStyleKey = typeof(TilePane);
            // Loaded, LayoutUpdated and Unloaded are subscribed for the life of the control.
            // Unloaded only drops the parent-panel handlers, not these three.
            this.Loaded += new RoutedEventHandler(this.TilePane_Loaded);
            this.LayoutUpdated += new EventHandler(this.TilePane_LayoutUpdated);
            this.Unloaded += new RoutedEventHandler(this.TilePane_Unloaded);
        }
        #endregion

        #region Public properties.
        #region Header

        /// <summary>
        /// Identifies the <see cref="Header"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header",
            typeof(object), typeof(TilePane), null);

        /// <summary>
        /// Gets or sets the header content.
        /// </summary>
        public object Header
        {
            get
            {
                return this.GetValue(HeaderProperty);
            }
            set
            {
                this.SetValue(HeaderProperty, value);
            }
        }

        #endregion //Header

        #region HeaderTemplate

        /// <summary>
        /// Identifies the <see cref="HeaderTemplate"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register("HeaderTemplate",
            typeof(DataTemplate), typeof(TilePane), null);

        /// <summary>
        /// Gets or sets the template applied to the header.
        /// </summary>
        public DataTemplate HeaderTemplate
        {
            get
            {
                return (DataTemplate)this.GetValue(HeaderTemplateProperty);
            }
            set
            {
                this.SetValue(HeaderTemplateProperty, value);
            }
        }

        #endregion //HeaderTemplate

        #region Key

        /// <summary>
        /// Gets or sets the reference name for an element.
        /// </summary>
        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                if (_key != value)
                {
                    _key = value;
                    this.OnPropertyChanged("Key");
                }
            }
        }

        #endregion // Key

        #region TileState

        /// <summary>
        /// Identifies the <see cref="TileState"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TileStateProperty = DependencyProperty.Register("TileState",
            typeof(TileState), typeof(TilePane), new PropertyMetadata(TileState.Normal, new PropertyChangedCallback(OnTileStateChanged)));
        private static void OnTileStateChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            TilePane tilePane = target as TilePane;
            if (tilePane != null)
            {
                // The visual state is updated first, then the value is mirrored into the TilePanel
                // attached property, which the panel, Loaded and the commands read. The two values
                // stay in step only while every change passes through this callback or through
                // TilePanel.SetTileState.
                tilePane.ChangeTileState((TileState)e.NewValue);
                TilePanel.SetTileState(tilePane, (TileState)e.NewValue);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating the state of a tile.
        /// </summary>
        public TileState TileState
        {
            get
            {
                return (TileState)this.GetValue(TileStateProperty);
            }
            set
            {
                this.SetValue(TileStateProperty, value);
            }
        }

        #endregion //TileState

        #region DropIndicatorStyle
        /// <summary>
        /// Identifies the <see cref="DropIndicatorStyle"/> dependency property
        /// </summary>
        public static readonly DependencyProperty DropIndicatorStyleProperty = DependencyProperty.Register("DropIndicatorStyle",
            typeof(Style), typeof(TilePane), null);

        /// <summary>
        /// Gets/sets the style of the drop indicator.
        /// </summary>
        public Style DropIndicatorStyle
        {
            get
            {
                return (Style)this.GetValue(DropIndicatorStyleProperty);
            }
            set
            {
                this.SetValue(DropIndicatorStyleProperty, value);
            }
        }
        #endregion //DropIndicatorStyle

        #region Data

        /// <summary>
        /// Gets or sets the data for this instance.
        /// </summary>
        public object Data
        {
            get
            {
                return this._data;
            }
            internal set
            {
                this._data = value;
                this.OnPropertyChanged("Data");
            }
        }

        #endregion //Data

        #region IsEmptyTile

        /// <summary>
        /// Gets a value indicating whether the tile is an empty tile.
        /// </summary>
        public bool IsEmptyTile
        {
            get
            {
                return this._isEmpty;
            }
            internal set
            {
                if (this._isEmpty != value)
                {
                    this._isEmpty = value;
                    this.OnPropertyChanged("IsEmptyTile");
                }

                // The visual state is reapplied even when the value did not change. If the
                // template is not yet applied, OnApplyTemplate repeats this choice.
                if (_isEmpty)
                {
                    this.GoToState("EmptyTile");
                }
                else
                {
                    this.GoToState("ItemTile");
                }

            }
        }

        #endregion //IsEmptyTile

        #region InitialIndex
        /// <summary>
        /// Gets or sets the index used to insert the TilePane into the bound collection when using a bound collection.
        /// </summary>
        internal int InitialIndex { get; set; }

        #endregion //InitialIndex

        #region Private Dependency Properties

        #region TilePaneVisibility

        internal static readonly DependencyProperty TilePaneVisibilityProperty = DependencyProperty.Register("TilePaneVisibility",
            typeof(Visibility), typeof(TilePane), new PropertyMetadata(OnTilePaneVisibilityChanged));
        private static void OnTilePaneVisibilityChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            TilePane tile = target as TilePane;
            if (tile != null)
                tile.OnPropertyChanged("Visibility");
        }

        internal Visibility TilePaneVisibility
        {
            get
            {
                return (Visibility)this.GetValue(TilePaneVisibilityProperty);
            }
            set
            {
                this.SetValue(TilePaneVisibilityProperty, value);
            }
        }

        #endregion //TilePaneVisibility

        #endregion //Private Dependency Properties

        #endregion //Public properties.

        #region Internal Properties

        #region IsDefaultContainer
        /// <summary>
        /// Gets / Sets the value that specifies whether the TilePane is a default container.
        /// </summary>
        internal bool IsDefaultContainer { get; set; }

        #endregion //IsDefaultContainer

        #endregion //Internal Properties

        #region Methods

        #region Overrides

        #region OnApplyTemplate
        /// <summary>
        /// Builds the visual tree for the <see cref="TilePane"/> when a new template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this._contentPresenter = this.GetTemplateChild("contentContentPresenter") as ContentPresenter;
            if (this._contentPresenter != null)
            {
                // Records the presenter's explicit size from the template, which may be NaN for
                // auto sizing. It is restored after every panel animation, undoing the sizes that
                // ArrangeOverride pins.
                this._cpHeight = this._contentPresenter.Height;
                this._cpWidth = this._contentPresenter.Width;
            }

            if (this._isEmpty)
                this.GoToState("EmptyTile");
            else
                this.GoToState("ItemTile");
        }
        #endregion //OnApplyTemplate

        #region OnCreateAutomationPeer
        /// <summary>
        /// Returns the automation peer for this <see cref="TilePane"/>.
        /// </summary>
        /// <returns>A <see cref="TilePaneAutomationPeer"/> instance.</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // The peer is created once and cached, so DetachAutomationPeerHandlers always reaches
            // the same instance the automation tree holds.
            if (this._tilePaneAutomationPeer == null)
                this._tilePaneAutomationPeer = new TilePaneAutomationPeer(this);

            return this._tilePaneAutomationPeer;
        }
        #endregion //OnCreateAutomationPeer

        #endregion //Overrides

        #region Private Methods

        internal void DetachAutomationPeerHandlers()
        {
            if (this._tilePaneAutomationPeer != null)
                this._tilePaneAutomationPeer.DetachEventHandlers();
        }

        private void ShowDropIndicator()
        {
            DropIndicator dropIndicator = this.GetTemplateChild(DROP_INDICATOR) as DropIndicator;
            if (dropIndicator != null)
            {

                // The parent panel is resolved again here because the tile may have been
                // reparented since the last drag or arrange.
                this.UpdateParentPanel();

                DropIndicatorPosition indicatorPosition = DropIndicatorPosition.None;                
                if (this._parentPanel != null)
                {
                    indicatorPosition = this._parentPanel.GetNextPosition(this);
                    
                }

                dropIndicator.Style = this.DropIndicatorStyle;
                
                // set offset
                double horizontalOffset = 0;
                double verticalOffset = 0;                
                switch (indicatorPosition)
                {
                    case DropIndicatorPosition.None:
                    case DropIndicatorPosition.SwapCenter:
                        // SwapCenter and None hide the indicator.
                        // GoToState only calls this for DropTarget and hides the indicator in
                        // every other case.
                        dropIndicator.Visibility = Visibility.Collapsed;
                        return;

                    case DropIndicatorPosition.SlideLeft:
                        
                        dropIndicator.Visibility = Visibility.Visible;
                        // The indicator is made visible and laid out before its ActualWidth or
                        // ActualHeight is read. While it is collapsed those are 0, and the offset
                        // would not center it.
                        dropIndicator.UpdateLayout();
                        VisualStateManager.GoToState(dropIndicator, VERTICAL, false);

                        // Centers the vertical bar in the left margin gap. For example, with
                        // Margin.Left 4 and an indicator 6 wide, the offset is -4 - 3 = -7.
                        horizontalOffset = -this.Margin.Left - dropIndicator.ActualWidth / 2;
                        break;

                    case DropIndicatorPosition.SlideRight:

                        dropIndicator.Visibility = Visibility.Visible;
                        dropIndicator.UpdateLayout();
                        VisualStateManager.GoToState(dropIndicator, VERTICAL, true);

                        // Centers the bar on the right edge plus margin. For example, with a tile
                        // 100 wide, Margin.Right 4 and an indicator 6 wide, the offset is 100 + 4
                        // - 3 = 101.
                        horizontalOffset = this.ActualWidth + this.Margin.Right - dropIndicator.ActualWidth / 2;
                        break;

                    case DropIndicatorPosition.SlideTop:
                        
                        dropIndicator.Visibility = Visibility.Visible;
                        dropIndicator.UpdateLayout();
                        VisualStateManager.GoToState(dropIndicator, HORIZONTAL, true);

                        verticalOffset = -this.Margin.Top - dropIndicator.ActualHeight / 2;
                        break;

                    case DropIndicatorPosition.SlideBottom:

                        dropIndicator.Visibility = Visibility.Visible;
                        dropIndicator.UpdateLayout();
                        VisualStateManager.GoToState(dropIndicator, HORIZONTAL, true);

                        // The same centering on the bottom edge, using heights: ActualHeight +
                        // Margin.Bottom - half the indicator height.
                        verticalOffset = this.ActualHeight + this.Margin.Bottom - dropIndicator.ActualHeight / 2;
                        break;

                }
                // A new transform is assigned each time, so an offset from a previous position
                // never carries over. One axis is always 0.
                TranslateTransform translation = new TranslateTransform();
                translation.X = horizontalOffset;
                translation.Y = verticalOffset;
                dropIndicator.RenderTransform = translation;
            }
            
        }

        private void HideDropIndicator()
        {
            DropIndicator dropIndicator = this.GetTemplateChild(DROP_INDICATOR) as DropIndicator;
            if (dropIndicator != null)
                dropIndicator.Visibility = Visibility.Collapsed;
        }

        private bool GoToState(string stateName)
        {
            // Every state change passes through here, so the drop indicator is shown only while
            // the tile is in DropTarget. Any other state, including Common or MouseOver, hides it.
            if (stateName == DROP_TARGET_STATE)
            {
                this.ShowDropIndicator();
            }
            else
            {
                this.HideDropIndicator();
            }

            bool returnValue = VisualStateManager.GoToState(this, stateName, true);

            return returnValue;
        }

        internal bool GoToState(TileState tileState)
        {
            string stateName;

            switch (tileState)
            {
                case TileState.Normal:
                    stateName = NORMAL_STATE;
                    break;

                case TileState.Minimized:
                    stateName = MINIMIZED_STATE;
                    break;

                case TileState.Maximized:
                    stateName = MAXIMIZED_STATE;
                    break;


                default:
                    // An unknown TileState returns false without touching the visual state or the
                    // drop indicator.
                    return false;

            }

            return this.GoToState(stateName);
        }

        private void ChangeTileState(TileState tileState)
        {
            this.GoToState(tileState);
        }
        private void TilePane_Loaded(object sender, RoutedEventArgs e)
        {
            // The visual state comes from the TilePanel attached value, not from TileState, so a
            // state set on the panel before load is honored.
            this.GoToState(TilePanel.GetTileState(this));
        }

        private void TilePane_LayoutUpdated(object sender, EventArgs e)
        {
            // Any completed layout pass resets the counter that ArrangeOverride uses to detect
            // arrange passes with no LayoutUpdated between them.
            this._layoutNotUpdatedCount = 0;
        }

        private void ParentPanel_AnimationCompleted(object sender, EventArgs e)
        {
            if (this._contentPresenter != null)
            {
                this._contentPresenter.Width = this._cpWidth;
                this._contentPresenter.Height = this._cpHeight;
            }
        }

        private void UpdateParentPanel()
        {
            TilePanel parent = this.GetParentPanel();
            // Handlers move only when the parent actually changes. This prevents double
            // subscription to TileView and panel events on repeated calls.
            if (this._parentPanel != parent)
            {
                if (this._parentPanel != null)
                {
                    // TileView may be null while the panel is not hosted in a XamTileView. In that
                    // case only AnimationCompleted is tracked, and drag feedback events are never
                    // received.
                    if (this._parentPanel.TileView != null)
                    {
                        this._parentPanel.TileView.TileDrag -= this.ParentPanel_TileDrag;
                        this._parentPanel.TileView.TileDragCompleted -= this.ParentPanel_TileDragCompleted;
                    }
                    this._parentPanel.AnimationCompleted -= ParentPanel_AnimationCompleted;
                }

                this._parentPanel = parent;
                if (this._parentPanel != null)
                {
                    if (this._parentPanel.TileView != null)
                    {
                        this._parentPanel.TileView.TileDrag += this.ParentPanel_TileDrag;
                        this._parentPanel.TileView.TileDragCompleted += this.ParentPanel_TileDragCompleted;
                    }
                    this._parentPanel.AnimationCompleted += ParentPanel_AnimationCompleted;
                }
            }
        }

        private void ParentPanel_TileDragCompleted(object sender, TileDragCompletedEventArgs e)
        {
            // Every tile under the same view receives this event, so each handler resets the
            // states of the event's tiles, not of "this".
            TilePane oldTile = e.TargetElement as TilePane;
            if (oldTile != null)
                oldTile.GoToState(NORMAL_DRAG_STATE);

            TilePane newTile = e.DragElement as TilePane;
            if (newTile != null)
                newTile.GoToState(NORMAL_DRAG_STATE);
        }

        private void ParentPanel_TileDrag(object sender, TileDragEventArgs e)
        {
            TilePane currentTarget = e.TargetElement as TilePane;
            TilePane previousTarget = e.PreviousTarget as TilePane;

            if (previousTarget != null)
            {
                previousTarget.GoToState(NORMAL_DRAG_STATE);
            }

            if (currentTarget != null)
            {
                // An empty tile is never accepted as a drop target, and cancelling here also tells
                // the view to refuse the drop.
                if (currentTarget.IsEmptyTile)
                {
                    e.CancelTarget = true;
                }
                // CancelTarget may also have been set by earlier handlers. In that case the target
                // gets NoDrag instead of DropTarget.
                if (e.CancelTarget == true)
                {
                    currentTarget.GoToState(NORMAL_DRAG_STATE);
                }
                else
                {
                    currentTarget.GoToState(DROP_TARGET_STATE);
                }
            }

            TilePane dragSource = e.DragElement as TilePane;
            if (dragSource != null)
            {
                dragSource.GoToState(DRAGGING_STATE);
            }
        }

        #region GetParentPanel
        private TilePanel GetParentPanel()
        {           
            // A tile may be a logical child of the panel or only a visual child, as when it is
            // generated as an item container, so both parents are tried.
            TilePanel panel = this.Parent as TilePanel;
            if (panel == null)
                panel = VisualTreeHelper.GetParent(this) as TilePanel;
            return panel;
        }
        #endregion

        #region OnMouseEnter
        /// <summary>
        /// Called before the <see cref="UIElement.MouseEnter"/> event occurs.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            this.GoToState(MOUSE_OVER_STATE);

        }
        #endregion

        #region OnMouseLeave
        /// <summary>
        /// Called before the <see cref="UIElement.MouseLeave"/> event occurs.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.GoToState(COMMON_STATE);
            // Both groups are reset on leave. A tile left in DropTarget would otherwise keep its
            // indicator showing.
            this.GoToState(NORMAL_DRAG_STATE);
        }
        #endregion

        #region OnMouseLeftButtonDown
        /// <summary>
        /// Called before the <see cref="UIElement.MouseLeftButtonDown"/> event occurs.
        /// </summary>
        /// <param name="e">Event information about the event.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Dragging starts only from a Normal tile. Maximized and minimized tiles cannot be
            // dragged.
            if (!e.Handled && this.IsEnabled && this.TileState == TileState.Normal)
            {
                //Note: Don't allow drag if clicked on the ContentPresenter.
                if (this._contentPresenter != null)
                {
                    // GetPosition can throw while the presenter is not in the visual tree. In that
                    // case the click is treated as outside it and a drag is attempted.
                    try
                    {
                        Point point = e.GetPosition(this._contentPresenter);
                        // Clicks strictly inside the content area are left to the content, so
                        // controls hosted in the tile still receive them. Only the header or
                        // border starts a drag.
                        if (point.Y < this._contentPresenter.ActualHeight && point.Y > 0 && point.X > 0 && point.X < this._contentPresenter.ActualWidth)
                        {
                            return;
                        }

                    }
                    catch {}
                }

                e.Handled = true;
                // The mouse is captured before the drag starts, so the matching button-up and
                // capture-loss reach this tile even when the pointer leaves it.
                this.CaptureMouse();
                // The flag stays true only if StartDrag throws. In that case the finally block
                // cancels the half-started drag. It is false after a normal start.
                bool success = true;
                try
                {
                    this.StartDrag();
                    success = false;
                }
                finally
                {
                    //Ensure the drag is cleaned up
                    if (success == true)
                        this.StopDrag(true);
                }
            }
        }
        #endregion

        #region StartDrag
        private void StartDrag()
        {
            // Empty tiles are placeholders and never start a drag, though the mouse stays captured
            // until release.
            if (this.IsEmptyTile)
                return;

            this.UpdateParentPanel();

            if (this._parentPanel != null)
            {
                base.Focus();
                // No drag begins without a parent panel, because TilePanel tracks the drag per
                // panel.
                TilePanel.StartDrag(this);
                this.GoToState(DRAGGING_STATE);
            }
        }
        #endregion

        #region StopDrag
        private void StopDrag(bool cancel)
        {
            TilePanel.StopDrag(this, cancel);
            GoToState(NORMAL_DRAG_STATE);
        }
        #endregion

        #region OnMouseLeftButtonUp
        /// <summary>
        /// Called before the <see cref="UIElement.MouseLeftButtonUp"/> event occurs.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            // Always called on button-up, even when no drag started. StopDrag and the state resets
            // must therefore tolerate having no active drag.
            EndDrag(false, e);
            


        }
        #endregion

        #region OnKeyDown
        /// <summary>
        /// Called before the <see cref="UIElement.KeyDown"/> event occurs.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.Key == System.Windows.Input.Key.Escape)
            {
                // Escape cancels an active drag. Capture is still held, so the later button-up or
                // capture loss calls StopDrag again.
                this.StopDrag(true);
            }
        }
        #endregion

        #region OnLostMouseCapture
        /// <summary>
        /// Called before the <see cref="UIElement.LostMouseCapture"/> event occurs.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            // Losing capture cancels the drag, which covers ReleaseMouseCapture in EndDrag. That
            // means EndDrag can run twice for one release.
            this.EndDrag(true, e);
            base.OnLostMouseCapture(e);
        }
        #endregion

        #region ArrangeOverride
        /// <summary>
        /// Positions child elements and determines a size for a System.Windows.FrameworkElement derived class.
        /// </summary>
        /// <param name="finalSize">The final area that should be used to position the child elements.</param>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (this._contentPresenter != null)
            {
                this.UpdateParentPanel();

                if (this._parentPanel != null)
                {
                    int childCount = this._parentPanel.Children.Count;
                    this._layoutNotUpdatedCount++;
                    // The counter counts arrange passes since the last LayoutUpdated. More passes
                    // than the panel's child count suggests layout keeps being invalidated, as
                    // during panel animation.
                    if (this._layoutNotUpdatedCount > childCount)
                    {
                        // When that happens, the presenter's current actual size is pinned so
                        // animating the tile does not re-lay out its content on every step. A size
                        // already set in the template is pinned only after more than childCount²
                        // passes, for example 17 with 4 children. AnimationCompleted restores the
                        // template size.
                        if (double.IsNaN(this._contentPresenter.Width) || double.IsNaN(this._contentPresenter.Height) || this._layoutNotUpdatedCount > childCount * childCount)
                        {
                            this._contentPresenter.Height = this._contentPresenter.ActualHeight;
                            this._contentPresenter.Width = this._contentPresenter.ActualWidth;
                        }
                    }
                }
            }

            return base.ArrangeOverride(finalSize);
        }
        #endregion

        #region EndDrag
        private void EndDrag(bool cancel, MouseEventArgs args)
        {
            StopDrag(cancel);

            GoToState(COMMON_STATE);
            ReleaseMouseCapture();

            // The hit test runs after capture is released, so MouseOver is restored only if the
            // pointer is still over this tile within its panel.
            IEnumerable<UIElement> elementStack = VisualTreeHelper.FindElementsInHostCoordinates(args.GetPosition(null), this.Parent as TilePanel);
            List<UIElement> elements = new List<UIElement>(elementStack);
            if (elements.Contains(this))
            {
                GoToState(MOUSE_OVER_STATE);
            }
        }
        #endregion EndDrag

        #region Private Methods

        #region TilePane_Unloaded
        private void TilePane_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The parent field is cleared, so if the tile is loaded again under the same panel,
            // UpdateParentPanel sees a change and resubscribes.
            if (this._parentPanel != null)
            {
                if (this._parentPanel.TileView != null)
                {
                    this._parentPanel.TileView.TileDrag -= this.ParentPanel_TileDrag;
                    this._parentPanel.TileView.TileDragCompleted -= this.ParentPanel_TileDragCompleted;
                }
                this._parentPanel.AnimationCompleted -= ParentPanel_AnimationCompleted;
                this._parentPanel = null;
            }
        }
        #endregion //TilePane_Unloaded
        #endregion //Private Methods

        

        #endregion //Private Methods
        #endregion Methods

        #region Events

        #region PropertyChanged

        event PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Called when a property on the instance is changed.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add { this._propertyChanged += value; }
            remove { this._propertyChanged -= value; }
        }

        /// <summary>
        /// Invoked when a property value is changed
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler action = this._propertyChanged;
            if (action != null)
                action(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion //PropertyChanged

        #endregion //Events

        #region ICommandTarget Members

        object ICommandTarget.GetParameter(CommandSource source)
        {
            return this.GetParameter(source);
        }

        bool ICommandTarget.SupportsCommand(ICommand command)
        {
            return this.SupportsCommand(command);
        }

        /// <summary>
        /// Retrieves the <see cref="CommandSource.ParameterResolved"/> to be use by the command
        /// </summary>
        /// <param name="source">The command source</param>
        /// <returns>The parameter that will be passed to the command when executed</returns>
        protected virtual object GetParameter(CommandSource source)
        {
            // Only tile commands receive the tile as their parameter. Any other command receives
            // null.
            return source.Command is TilePaneCommandBase ? this : null;
        }

        /// <summary>
        /// Determines whether the command target supports the specified command
        /// </summary>
        /// <param name="command">The command</param>
        /// <returns>True if the command target supports the command</returns>
        protected virtual bool SupportsCommand(ICommand command)
        {
            return command is TilePaneCommandBase;
        }

        #endregion ICommandTarget Members
    }

    /// <summary>
    /// A collection class used to contain <see cref="TilePane"/> instances.
    /// </summary>
    public class TilePaneCollection : KeyedItemsCollection<TilePane>
    {
        #region Memebers

        private readonly XamTileView _tileView;

        /// <summary>
        /// Maps each tile's Data object to its tile for ContainerFromItem. Tiles with null Data are
        /// never entered. When two tiles share the same Data, only the first one added is kept.
        /// </summary>
        private readonly Dictionary<object, TilePane> _objectDataHashtable = new Dictionary<object, TilePane>(17);

        #endregion //Members

        #region Public Properties
        #region CanEdit
        internal bool CanEdit
        {
            get;
            set;
        }
        #endregion
        #endregion // Public Properties

        #region Constructor
        /// <summary>
        /// Initializes a new <see cref="TilePaneCollection"/>
        /// </summary>
        public TilePaneCollection()
        {
            
        }

        internal TilePaneCollection(XamTileView tileView)
        {
            this._tileView = tileView;
        }

        #endregion //Constructor

        #region Method Overrides

        #region InsertItem
        /// <summary>
        /// Ensures that key changes are tracked
        /// </summary>
        /// <param name="index">Index of the inserted item</param>
        /// <param name="item">The item being inserted</param>
        protected override void InsertItem(int index, TilePane item)
        {
            this.CheckIsUsingItemsSource();

            // The key is captured from Data at insertion. A later change to Data does not re-key
            // the dictionary, so lookups use the value present when the tile was added.
            this.AddKey(item);

            item.PropertyChanged += this.Item_PropertyChanged;                        

            base.InsertItem(index, item);
        }
        #endregion

        #region RemoveItem
        /// <summary>
        /// Ensures that key mapping is removed
        /// </summary>
        /// <param name="index">The index of the item being removed</param>
        protected override void RemoveItem(int index)
        {
            this.CheckIsUsingItemsSource();

            // Keys and handlers are cleaned up only for a valid index. An invalid index is passed
            // on to the base class, which rejects it.
            if (index >= 0 && index < this.Items.Count)
            {
                TilePane item = this.Items[index];
                item.PropertyChanged -= this.Item_PropertyChanged;
                item.DetachAutomationPeerHandlers();
                this.RemoveKey(item);
            }

            base.RemoveItem(index);
        }
        #endregion

        #region SetItem
        /// <summary>
        /// Ensures that key changes are tracked
        /// </summary>
        /// <param name="index">Index of the item being set</param>
        /// <param name="item">The new item for the index</param>
        protected override void SetItem(int index, TilePane item)
        {
            // Key bookkeeping happens before the bound-collection check. If that check throws, the
            // dictionary has already been changed, but the list has not.
            if (index >= 0 && index < this.Items.Count)
            {
                TilePane oldItem = this[index];

                oldItem.PropertyChanged -= this.Item_PropertyChanged;

                RemoveKey(oldItem);

                AddKey(item);
            }

            this.CheckIsUsingItemsSource();

            item.PropertyChanged += this.Item_PropertyChanged;

            base.SetItem(index, item);
        }
        #endregion

        #region ClearItems
        /// <summary>
        /// Ensures that key mappings are removed
        /// </summary>
        protected override void ClearItems()
        {
            this.CheckIsUsingItemsSource();

            // Unlike RemoveItem, clearing does not detach the tiles' automation peer handlers.
            foreach (TilePane item in this.Items)
            {
                this.RemoveKey(item);
                item.PropertyChanged -= this.Item_PropertyChanged;
            }

            base.ClearItems();
        }
        #endregion

        #endregion //Method Overrides

        #region Public Methods

        #region ContainsItem
        /// <summary>
        /// Returns whether the specified item fora <see cref="TilePane"/> is in the collection.
        /// </summary>
        /// <param name="item">Item for which container should be checked for.</param>
        /// <returns>True if a <see cref="TilePane"/>  with specified data item is in the collection otherwise false.</returns>
        public bool ContainsItem( object item)
        {
            return item != null && this._objectDataHashtable.ContainsKey(item);
        }
        #endregion

        #region ContainerFromItem
        /// <summary>
        /// Returns the container for a specified data item.
        /// </summary>
        /// <param name="data">The data item for which container needs to be found in the collection.</param>
        /// <returns>Container <see cref="TilePane"/> corresponding to the given item otherwise null.</returns>
        public TilePane ContainerFromItem(object data)
        {
            if (data != null && this.ContainsItem(data))
                return this._objectDataHashtable[data];
            return null;
        }
        #endregion

        #endregion //Public Methods

        #region Private Methods

        private void CheckIsUsingItemsSource()
        {
            // When the view is bound to ItemsSource, outside code may not modify the collection.
            // The view sets CanEdit while it syncs the tiles itself.
            if (this._tileView != null && this._tileView.ItemsSource != null && this.CanEdit == false)
            {
                string message = XamTileView.GetString("LE_CannotModifyBoundGroups");
                throw new InvalidOperationException(message);
            }
        }

        private void AddKey(TilePane item)
        {
            // Duplicate Data is skipped rather than thrown on. The first tile added for a given
            // data object stays its container.
            if (item != null && item.Data != null && !this.ContainsItem(item.Data))
                _objectDataHashtable.Add(item.Data, item);
        }

        private void RemoveKey(TilePane item)
        {
            // Removal is keyed on Data only. If a later tile with the same Data was skipped when
            // added, removing the first tile leaves no entry for that data.
            if (item != null && item.Data != null && this.ContainsItem(item.Data))
                _objectDataHashtable.Remove(item.Data);
        }

        #endregion //Private Methods

        #region Event Handlers

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this._tileView != null)
            {
                this._tileView.OnItemPropertyChanged(sender, e);
            }
        }
                
        #endregion //Event Handlers
    }

    /// <summary>
    /// A <see cref="CommandSource"/> designed to hook up a <see cref="TilePane"/> related <see cref="ICommand"/> 
	/// to a control or button.
    /// </summary>
    public class TilePaneCommandSource : CommandSource
    {
        /// <summary>
        /// Gets or sets the command type associated with this commands.
        /// </summary>
        public TilePaneCommand CommandType
        {
            get;
            set;
        }

		#region ToggleStateModeParameter
		internal TileStateCommandMode ToggleStateModeParameter
		{
			get;
			set;
		}
		#endregion //ToggleStateModeParameter

        #region ResolveCommand
        /// <summary>
        /// Resolves a <see cref="ICommand"/> instance used by the <see cref="CommandSource"/>.
        /// </summary>
        /// <returns>A command</returns>
        protected override ICommand ResolveCommand()
        {
            switch(this.CommandType)
            {
                case TilePaneCommand.Maximize:
                case TilePaneCommand.ToggleTileState:
                    return new MaximizeCommand();

                case TilePaneCommand.Restore:
                    return new RestoreCommand();
            }
            // ToggleTileState resolves to the maximize command, which reads the mode its Parameter
            // set.
            return null;
        }
        #endregion

		#region OnPropertyChanged

		/// <summary>
		/// Called when a property has changed on the instance
		/// </summary>
		/// <param name="name">The name of the property</param>
		protected override void OnPropertyChanged(string name)
		{
			base.OnPropertyChanged(name);
			// A ToggleTileState parameter is parsed case-insensitively as a TileStateCommandMode
			// name. Enum.Parse throws for a text that is not a member name. The parameter is then
			// cleared, so the command receives the tile instead, through GetParameter.
			if (name == "Parameter" && this.Parameter != null && this.CommandType == TilePaneCommand.ToggleTileState)
			{
				this.ToggleStateModeParameter = (TileStateCommandMode)Enum.Parse(typeof(TileStateCommandMode), this.ParameterResolved.ToString(), true);
				this.Parameter = null;
			}
		}
		#endregion //OnPropertyChanged
    }
}
