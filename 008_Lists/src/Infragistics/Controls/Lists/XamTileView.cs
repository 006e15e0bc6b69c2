using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Lists.Primitives;

namespace Infragistics.Controls.Lists
{
    /// <summary>
    /// Shows items as tiles in a grid of <see cref="ColumnsInPage"/> columns and
    /// <see cref="RowsInPage"/> rows, filled up with empty tiles. A tile can be maximized or
    /// opened over the main area while the others are minimized beside it, and dragged onto
    /// another tile to change the order.
    /// </summary>
    [TemplatePart(Name = "Panel", Type = typeof(TilePanel))]
    public class XamTileView : Control
    {
        #region Members

        private readonly TilePaneCollection _items;
        private readonly List<TilePane> _emptyTiles = new List<TilePane>();
        private TilePanel _panel;
        private INotifyCollectionChanged _observedSource;

        #endregion //Members

        #region Constructor

        /// <summary>
        /// Creates a new <see cref="XamTileView"/>.
        /// </summary>
        public XamTileView()
        {
            this.DefaultStyleKey = typeof(XamTileView);
            _items = new TilePaneCollection(this);
            _items.CollectionChanged += this.Items_CollectionChanged;
        }

        #endregion //Constructor

        #region Properties

        /// <summary>
        /// Gets the tiles of the view, one per item of <see cref="ItemsSource"/> when it is set.
        /// The empty tiles that fill the page are not among them.
        /// </summary>
        public TilePaneCollection Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Gets the tiles shown by the view.
        /// </summary>
        public ReadOnlyCollection<TilePane> VisibleTiles
        {
            get
            {
                List<TilePane> tiles = new List<TilePane>();
                foreach (TilePane tile in _items)
                {
                    if (tile.Visibility == Visibility.Visible && tile.Parent == _panel && _panel != null)
                        tiles.Add(tile);
                }
                return tiles.AsReadOnly();
            }
        }

        #region ItemsSource

        /// <summary>
        /// Identifies the <see cref="ItemsSource"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
            typeof(IEnumerable), typeof(XamTileView), new PropertyMetadata(OnItemsSourceChanged));

        /// <summary>
        /// Gets or sets the items shown as tiles. While it is set, <see cref="Items"/> is kept by
        /// the view and cannot be changed from outside.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        private static void OnItemsSourceChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            XamTileView view = (XamTileView)target;
            if (view._observedSource != null)
                view._observedSource.CollectionChanged -= view.ItemsSource_CollectionChanged;

            view._observedSource = e.NewValue as INotifyCollectionChanged;
            if (view._observedSource != null)
                view._observedSource.CollectionChanged += view.ItemsSource_CollectionChanged;

            view.GenerateTiles();
        }

        #endregion //ItemsSource

        #region ItemTemplate

        /// <summary>
        /// Identifies the <see cref="ItemTemplate"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate",
            typeof(DataTemplate), typeof(XamTileView), null);

        /// <summary>
        /// Gets or sets the content template of the tiles made for the items.
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)this.GetValue(ItemTemplateProperty); }
            set { this.SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ItemHeaderTemplate"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemHeaderTemplateProperty = DependencyProperty.Register("ItemHeaderTemplate",
            typeof(DataTemplate), typeof(XamTileView), null);

        /// <summary>
        /// Gets or sets the header template of the tiles made for the items.
        /// </summary>
        public DataTemplate ItemHeaderTemplate
        {
            get { return (DataTemplate)this.GetValue(ItemHeaderTemplateProperty); }
            set { this.SetValue(ItemHeaderTemplateProperty, value); }
        }

        #endregion //ItemTemplate

        #region RowsInPage

        /// <summary>
        /// Identifies the <see cref="RowsInPage"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty RowsInPageProperty = DependencyProperty.Register("RowsInPage",
            typeof(int), typeof(XamTileView), new PropertyMetadata(3, OnPageSizeChanged));

        /// <summary>
        /// Gets or sets the number of tile rows of the page.
        /// </summary>
        public int RowsInPage
        {
            get { return (int)this.GetValue(RowsInPageProperty); }
            set { this.SetValue(RowsInPageProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="ColumnsInPage"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ColumnsInPageProperty = DependencyProperty.Register("ColumnsInPage",
            typeof(int), typeof(XamTileView), new PropertyMetadata(3, OnPageSizeChanged));

        /// <summary>
        /// Gets or sets the number of tile columns of the page.
        /// </summary>
        public int ColumnsInPage
        {
            get { return (int)this.GetValue(ColumnsInPageProperty); }
            set { this.SetValue(ColumnsInPageProperty, value); }
        }

        private static void OnPageSizeChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            ((XamTileView)target).EnsureEmptyTiles();
        }

        #endregion //RowsInPage

        #endregion //Properties

        #region Events

        /// <summary>
        /// Raised when the user starts dragging a tile.
        /// </summary>
        public event EventHandler<TileDragStartedEventArgs> TileDragStarted;

        /// <summary>
        /// Raised when a dragged tile comes over another tile.
        /// </summary>
        public event EventHandler<TileDragEventArgs> TileDrag;

        /// <summary>
        /// Raised when a tile drag ends.
        /// </summary>
        public event EventHandler<TileDragCompletedEventArgs> TileDragCompleted;

        /// <summary>
        /// Raised for each tile whose state changes.
        /// </summary>
        public event EventHandler<TileStateChangingEventArgs> TileStateChanging;

        internal void OnTileDragStarted(TileDragStartedEventArgs e)
        {
            if (this.TileDragStarted != null)
                this.TileDragStarted(this, e);
        }

        internal void OnTileDrag(TileDragEventArgs e)
        {
            if (this.TileDrag != null)
                this.TileDrag(this, e);
        }

        internal void OnTileDragCompleted(TileDragCompletedEventArgs e)
        {
            if (this.TileDragCompleted != null)
                this.TileDragCompleted(this, e);
        }

        internal void OnTileStateChanging(TileStateChangingEventArgs e)
        {
            if (this.TileStateChanging != null)
                this.TileStateChanging(this, e);
        }

        #endregion //Events

        #region Methods

        /// <summary>
        /// Puts the tiles into the panel of the new template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (_panel != null)
            {
                _panel.Children.Clear();
                _panel.TileView = null;
            }

            _panel = this.GetTemplateChild("Panel") as TilePanel;
            if (_panel != null)
            {
                _panel.TileView = this;
                foreach (TilePane tile in _items)
                    _panel.Children.Add(tile);
                foreach (TilePane tile in _emptyTiles)
                    _panel.Children.Add(tile);
            }
        }

        /// <summary>
        /// Returns the string resource of the given name.
        /// </summary>
        internal static string GetString(string name)
        {
            return SR.GetString(name);
        }

        /// <summary>
        /// Lays the tiles out again when one of them changed.
        /// </summary>
        internal void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_panel != null)
                _panel.InvalidateArrange(false);
        }

        /// <summary>
        /// Makes one tile per item of <see cref="ItemsSource"/>.
        /// </summary>
        private void GenerateTiles()
        {
            _items.CanEdit = true;
            try
            {
                _items.Clear();
                if (this.ItemsSource != null)
                {
                    foreach (object item in this.ItemsSource)
                    {
                        TilePane tile = new TilePane();
                        tile.Data = item;
                        tile.DataContext = item;
                        tile.Content = item;
                        tile.Header = item;
                        tile.ContentTemplate = this.ItemTemplate;
                        tile.HeaderTemplate = this.ItemHeaderTemplate;
                        _items.Add(tile);
                    }
                }
            }
            finally
            {
                _items.CanEdit = false;
            }
        }

        /// <summary>
        /// Fills the page up with empty tiles, or removes those no longer needed.
        /// </summary>
        private void EnsureEmptyTiles()
        {
            int needed = Math.Max(0, this.RowsInPage * this.ColumnsInPage - _items.Count);
            while (_emptyTiles.Count > needed)
            {
                TilePane tile = _emptyTiles[_emptyTiles.Count - 1];
                _emptyTiles.RemoveAt(_emptyTiles.Count - 1);
                if (_panel != null)
                    _panel.Children.Remove(tile);
            }

            while (_emptyTiles.Count < needed)
            {
                TilePane tile = new TilePane() { DataContext = null, IsTabStop = false };
                tile.IsEmptyTile = true;
                _emptyTiles.Add(tile);
                if (_panel != null)
                    _panel.Children.Add(tile);
            }
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.GenerateTiles();
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_panel != null)
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    List<UIElement> children = new List<UIElement>();
                    foreach (UIElement child in _panel.Children)
                        children.Add(child);
                    foreach (UIElement child in children)
                    {
                        TilePane tile = child as TilePane;
                        if (tile == null || !tile.IsEmptyTile)
                            _panel.Children.Remove(child);
                    }
                }

                if (e.OldItems != null)
                {
                    foreach (TilePane tile in e.OldItems)
                        _panel.Children.Remove(tile);
                }

                if (e.NewItems != null)
                {
                    // Item tiles come before the empty tiles that fill the page.
                    int index = Math.Min(e.NewStartingIndex < 0 ? _items.Count : e.NewStartingIndex, _panel.Children.Count);
                    foreach (TilePane tile in e.NewItems)
                        _panel.Children.Insert(index++, tile);
                }
            }

            this.EnsureEmptyTiles();
        }

        #endregion //Methods
    }
}
