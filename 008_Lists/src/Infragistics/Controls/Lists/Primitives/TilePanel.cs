using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Infragistics.Controls.Lists.Primitives
{
    /// <summary>
    /// The panel of a <see cref="XamTileView"/>. Normal tiles share a grid of
    /// <see cref="XamTileView.ColumnsInPage"/> columns; while a tile is Maximized or Overlay the
    /// maximized tiles share the main area and the others are minimized in a strip on the left.
    /// Tiles move to their new places animated, and can be dragged onto each other to change
    /// their order.
    /// </summary>
    public class TilePanel : AnimatedPanel
    {
        #region Members

        private const double MinimizedStripWidth = 200;
        private const double MinimizedTileHeight = 60;

        private readonly List<UIElement> _order = new List<UIElement>();
        private bool _updatingStates;
        private UIElement _dragElement;
        private UIElement _dragTarget;
        private Point _dragStart;

        #endregion //Members

        #region Properties

        /// <summary>
        /// Gets the <see cref="XamTileView"/> whose tiles this panel shows.
        /// </summary>
        public XamTileView TileView { get; internal set; }

        #region TileState

        /// <summary>
        /// Identifies the TileState attached property: the state of a tile as the panel lays it
        /// out. It is kept equal to <see cref="TilePane.TileState"/>.
        /// </summary>
        public static readonly DependencyProperty TileStateProperty = DependencyProperty.RegisterAttached("TileState",
            typeof(TileState), typeof(TilePanel), new PropertyMetadata(TileState.Normal, OnTileStateChanged));

        /// <summary>
        /// Returns the state of the tile.
        /// </summary>
        public static TileState GetTileState(DependencyObject element)
        {
            return (TileState)element.GetValue(TileStateProperty);
        }

        /// <summary>
        /// Sets the state of the tile.
        /// </summary>
        public static void SetTileState(DependencyObject element, TileState state)
        {
            element.SetValue(TileStateProperty, state);
        }

        private static void OnTileStateChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            TilePane tile = target as TilePane;
            TileState newState = (TileState)e.NewValue;
            if (tile != null && tile.TileState != newState)
                tile.TileState = newState;

            UIElement element = target as UIElement;
            TilePanel panel = element != null ? GetPanel(element) : null;
            if (panel != null)
                panel.OnTileStateChanged(element, newState);
        }

        #endregion //TileState

        #endregion //Properties

        #region Methods

        #region Drag

        /// <summary>
        /// Starts dragging the tile within its panel. The view's TileDragStarted handlers may stop
        /// the drag at once.
        /// </summary>
        public static void StartDrag(UIElement element)
        {
            TilePanel panel = GetPanel(element);
            if (panel != null)
                panel.BeginDrag(element);
        }

        /// <summary>
        /// Ends the drag of the tile: it moves to the place of the tile it was dropped on unless
        /// cancelled.
        /// </summary>
        public static void StopDrag(UIElement element, bool cancel)
        {
            TilePanel panel = element != null ? GetPanel(element) : null;
            if (panel != null)
                panel.EndDrag(element, cancel);
        }

        /// <summary>
        /// Returns where the dragged tile would land if dropped on the given tile: after it when
        /// it comes from before it, else before it.
        /// </summary>
        public DropIndicatorPosition GetNextPosition(TilePane target)
        {
            if (_dragElement == null || target == null || target == _dragElement)
                return DropIndicatorPosition.None;

            int dragIndex = _order.IndexOf(_dragElement);
            int targetIndex = _order.IndexOf(target);
            if (dragIndex < 0 || targetIndex < 0)
                return DropIndicatorPosition.None;

            return dragIndex < targetIndex ? DropIndicatorPosition.SlideRight : DropIndicatorPosition.SlideLeft;
        }

        private void BeginDrag(UIElement element)
        {
            if (_dragElement != null)
                return;

            _dragElement = element;
            _dragTarget = null;
            _dragStart = Mouse.GetPosition(this);

            if (this.TileView != null)
                this.TileView.OnTileDragStarted(new TileDragStartedEventArgs(element));

            // A handler may have stopped the drag already.
            if (_dragElement != element)
                return;

            Canvas.SetZIndex(element, 1);
            element.MouseMove += this.DragElement_MouseMove;
        }

        private void EndDrag(UIElement element, bool cancel)
        {
            if (_dragElement == null || _dragElement != element)
                return;

            UIElement target = _dragTarget;
            _dragElement = null;
            _dragTarget = null;
            element.MouseMove -= this.DragElement_MouseMove;
            element.RenderTransform = null;
            Canvas.SetZIndex(element, 0);

            if (this.TileView != null)
                this.TileView.OnTileDragCompleted(new TileDragCompletedEventArgs(element, target));

            if (!cancel && target != null)
            {
                int targetIndex = _order.IndexOf(target);
                _order.Remove(element);
                _order.Insert(targetIndex, element);
            }

            this.InvalidateArrange(true);
        }

        private void DragElement_MouseMove(object sender, MouseEventArgs e)
        {
            UIElement element = (UIElement)sender;
            if (element != _dragElement)
                return;

            Point position = e.GetPosition(this);
            element.RenderTransform = new TranslateTransform() { X = position.X - _dragStart.X, Y = position.Y - _dragStart.Y };

            UIElement target = null;
            foreach (KeyValuePair<UIElement, Rect> entry in this.ArrangedRects)
            {
                TilePane tile = entry.Key as TilePane;
                if (entry.Key != element && entry.Value.Contains(position) &&
                    GetTileState(entry.Key) == TileState.Normal && (tile == null || !tile.IsEmptyTile))
                {
                    target = entry.Key;
                    break;
                }
            }

            if (target != _dragTarget)
            {
                TileDragEventArgs args = new TileDragEventArgs(element, target, _dragTarget);
                if (this.TileView != null)
                    this.TileView.OnTileDrag(args);

                _dragTarget = args.CancelTarget ? null : target;
            }
        }

        #endregion //Drag

        #region Tile states

        /// <summary>
        /// Brings the other tiles into line with a tile's new state and moves the tiles to their
        /// new places.
        /// </summary>
        private void OnTileStateChanged(UIElement element, TileState newState)
        {
            if (this.TileView != null)
                this.TileView.OnTileStateChanging(new TileStateChangingEventArgs(element, newState));

            if (!_updatingStates)
            {
                _updatingStates = true;
                try
                {
                    if (newState == TileState.Maximized || newState == TileState.Overlay)
                    {
                        // The other tiles make room: normal tiles are minimized, and an overlay
                        // tile takes the main area alone.
                        foreach (UIElement child in _order.ToArray())
                        {
                            if (child == element)
                                continue;

                            TileState state = GetTileState(child);
                            if (state == TileState.Normal || state == TileState.Overlay ||
                                (newState == TileState.Overlay && state == TileState.Maximized))
                            {
                                SetTileState(child, TileState.Minimized);
                            }
                        }
                    }
                    else if (!this.HasMaximizedTiles())
                    {
                        // Without a maximized tile there is no strip, so every tile is normal.
                        foreach (UIElement child in _order.ToArray())
                        {
                            if (GetTileState(child) != TileState.Normal)
                                SetTileState(child, TileState.Normal);
                        }
                    }
                }
                finally
                {
                    _updatingStates = false;
                }

                this.InvalidateArrange(true);
            }
        }

        private bool HasMaximizedTiles()
        {
            foreach (UIElement child in _order)
            {
                TileState state = GetTileState(child);
                if (state == TileState.Maximized || state == TileState.Overlay)
                    return true;
            }
            return false;
        }

        #endregion //Tile states

        #region Layout

        /// <summary>
        /// Returns the place of each tile: a grid of normal tiles, or the main area and the
        /// strip of minimized tiles.
        /// </summary>
        protected override Dictionary<UIElement, Rect> CalculateRects(Size size)
        {
            Dictionary<UIElement, Rect> rects = new Dictionary<UIElement, Rect>();
            double width = double.IsInfinity(size.Width) ? 0 : size.Width;
            double height = double.IsInfinity(size.Height) ? 0 : size.Height;

            List<UIElement> tiles = new List<UIElement>();
            List<UIElement> maximized = new List<UIElement>();
            List<UIElement> minimized = new List<UIElement>();
            foreach (UIElement child in _order)
            {
                if (child.Visibility == Visibility.Collapsed)
                    continue;

                tiles.Add(child);
                TileState state = GetTileState(child);
                TilePane tile = child as TilePane;
                if (state == TileState.Maximized || state == TileState.Overlay)
                    maximized.Add(child);
                else if (tile == null || !tile.IsEmptyTile)
                    minimized.Add(child);
            }

            if (maximized.Count == 0)
            {
                int columns = this.TileView != null ? Math.Max(1, this.TileView.ColumnsInPage) : 1;
                int rows = Math.Max((tiles.Count + columns - 1) / columns, this.TileView != null ? this.TileView.RowsInPage : 1);
                rows = Math.Max(1, rows);
                double cellWidth = width / columns;
                double cellHeight = height / rows;

                for (int i = 0; i < tiles.Count; i++)
                {
                    rects[tiles[i]] = new Rect((i % columns) * cellWidth, (i / columns) * cellHeight, cellWidth, cellHeight);
                }
            }
            else
            {
                // Empty tiles are not shown while tiles are maximized.
                foreach (UIElement tile in tiles)
                    rects[tile] = new Rect(0, 0, 0, 0);

                double stripWidth = minimized.Count > 0 ? Math.Min(MinimizedStripWidth, width / 3) : 0;
                double tileHeight = minimized.Count > 0 ? Math.Min(MinimizedTileHeight, height / minimized.Count) : 0;
                for (int i = 0; i < minimized.Count; i++)
                {
                    rects[minimized[i]] = new Rect(0, i * tileHeight, stripWidth, tileHeight);
                }

                double mainWidth = (width - stripWidth) / maximized.Count;
                for (int i = 0; i < maximized.Count; i++)
                {
                    rects[maximized[i]] = new Rect(stripWidth + i * mainWidth, 0, mainWidth, height);
                }
            }

            return rects;
        }

        /// <summary>
        /// Keeps the tiles' order as they come and go.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            UIElement removed = visualRemoved as UIElement;
            if (removed != null)
            {
                _order.Remove(removed);
                if (removed == _dragElement)
                    this.EndDrag(removed, true);
            }

            UIElement added = visualAdded as UIElement;
            if (added != null && !_order.Contains(added))
            {
                int index = this.Children.IndexOf(added);
                _order.Insert(Math.Max(0, Math.Min(index, _order.Count)), added);
            }

            this.InvalidateArrange(false);
        }

        #endregion //Layout

        private static TilePanel GetPanel(UIElement element)
        {
            FrameworkElement fe = element as FrameworkElement;
            TilePanel panel = fe != null ? fe.Parent as TilePanel : null;
            if (panel == null)
                panel = VisualTreeHelper.GetParent(element) as TilePanel;
            return panel;
        }

        #endregion //Methods
    }
}
