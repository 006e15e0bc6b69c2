/*
 * A XAML user control that turns two bound collections, icon view models and LinkItem objects,
 * into ImageIcon and Link elements on layered canvases. It keeps a dictionary from each model to
 * its element. Mouse input on the layout root drives rubber-band selection. Pressing and dropping
 * an icon either moves the selected icons on the grid or asks for a link to the icon it was
 * dropped on. Keyboard shortcuts and icon buttons are passed to bindable ICommand properties
 * instead of editing the model here. As icons are added, moved or removed, the canvas minimum size
 * and the scroll position follow them, and subclasses extend behaviour through virtual hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Memo;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Infragistics.DragDrop;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Editor
{
	public partial class EditorCanvas : UserControl, IDisposable, IToolPaletteItemDropTarget
	{
		/// <summary>
		/// Maps each model object (the icon's DataContext) to its generated ImageIcon. Keys are the
		/// same objects as the items of IconItemsSource, which lets a collection Remove find its
		/// element; Dictionary.Add throws for a model that is already present.
		/// </summary>
		private readonly Dictionary<object, ImageIcon> icons = new Dictionary<object, ImageIcon>();
		/// <summary>
		/// Maps each LinkItem to its Link element. RemoveLink looks elements up here, so an item
		/// must be the same key that AddLink stored.
		/// </summary>
		private readonly Dictionary<LinkItem, Link> links = new Dictionary<LinkItem, Link>();

		/// <summary>
		/// Routes press and release events from every icon and link into separate Click and
		/// DoubleClick events; it is constructed with this canvas and the value 500.
		/// </summary>
		private readonly MouseClickManager mouseClickManager;

		/// <summary>
		/// Holds the canvas for the scroll-offset notifications; its Dispose clears that reference.
		/// </summary>
		private ScrollChangedEventHandlerProxy scrollChangedEventHandlerProxy;
		/// <summary>
		/// Rubber-band anchor in OverlapLayer coordinates, recorded when a press lands on empty
		/// canvas.
		/// </summary>
		private Point dragStartPoint;
		private bool isMouseDragging;
		/// <summary>
		/// True only between a press on empty canvas and the next release; mouse moves draw the
		/// selection rectangle only while it is set.
		/// </summary>
		private bool isMouseDown;
		/// <summary>
		/// Set by an icon's own press handler so the layout-root press handler that runs for the
		/// same click skips the rubber band once and clears the flag.
		/// </summary>
		private bool isIconMouseDown;
		/// <summary>
		/// Pointer position inside the icon image at press time; subtracted on drop so the icon
		/// keeps the point where it was grabbed.
		/// </summary>
		private Point offsetPosition;

		/// <summary>
		/// Floor for the layout root size used by InitCanvas before it grows to fit the items.
		/// </summary>
		private static readonly double DefaultMinWidth = 100;
		private static readonly double DefaultMinHeight = 100;
		/// <summary>
		/// Extra space kept beyond the furthest item when the canvas grows, and the distance from a
		/// visible edge at which auto-scrolling starts.
		/// </summary>
		private static readonly double ResizeMargin = 75;
		/// <summary>
		/// Step added to or removed from a scroll offset on each call to CalcCanvasSizeAndScroll,
		/// so continued dragging scrolls gradually.
		/// </summary>
		private static readonly double ScrollOffset = 2;

		/// <summary>
		/// Number of link canvases that exist, counted from LinkLayer itself; 1 means only
		/// LinkLayer, and ExpandLinkLayer raises it.
		/// </summary>
		private int maxLinkLayerDepth = 1;

		private bool disposed;

		/// <summary>
		/// Icon collection currently subscribed to, kept so the handler can be detached when
		/// IconItemsSource is replaced.
		/// </summary>
		private INotifyCollectionChanged iconItemsSourceObservable;

		/// <summary>
		/// Link collection currently subscribed to, kept so the handler can be detached when
		/// LinkItemsSource is replaced.
		/// </summary>
		private INotifyCollectionChanged linkItemsSourceObservable;

		public EditorCanvas()
		{
			this.InitializeComponent();

			// A zero-sized DraggingRect is invisible; mouse up resets it to this state.
			this.DraggingRect.Width = 0;
			this.DraggingRect.Height = 0;

			// Scroll notifications go to the proxy rather than directly to this control.
			this.scrollChangedEventHandlerProxy = new ScrollChangedEventHandlerProxy(this);
			RegisterForScrollChangedNotification(this.ScrollViewer, this.scrollChangedEventHandlerProxy.OnScrollViewerScrollChanged);

			this.GotFocus += this.OnGotFocus;
			this.LostFocus += this.OnLostFocus;
			this.MouseLeftButtonDown += this.OnMouseLeftButtonDown;

			this.KeyDown += this.OnKeyDown;

			// Opens the property view for the double-clicked icon; the command is posted with
			// BeginInvoke so it runs after the current input event has been handled, and only when
			// CanExecute accepts the arguments.
			this.IconDoubleClick += (s, e) =>
			{
				var icon = (ImageIcon)s;
				OpenIconPropertyArgs args = new OpenIconPropertyArgs(icon.ViewModel, true);
				if (this.OpenIconPropertyCommand != null && this.OpenIconPropertyCommand.CanExecute(args))
					this.Dispatcher.BeginInvoke(() => this.OpenIconPropertyCommand.Execute(args));
			};

			// Ends any drag still in progress when the control leaves the tree.
			this.Unloaded += (s, e) => DragDropManager.EndDrag(true);

			this.LayoutRoot.MouseLeftButtonDown += this.OnLayoutRootMouseLeftButtonDown;
			this.LayoutRoot.MouseLeftButtonUp += this.OnLayoutRootMouseLeftButtonUp;
			this.LayoutRoot.MouseMove += this.OnLayoutRootMouseMove;

			this.mouseClickManager = new MouseClickManager(this, 500);
			this.mouseClickManager.Click += this.OnMouseClickManagerClick;
			// Only double-clicks on icons are forwarded; a double-click on a link is ignored here.
			this.mouseClickManager.DoubleClick += (s, e) => 
			{
				if (!(s is ImageIcon))
					return;
				this.IconDoubleClick(s, e);
			};
		}

		/// <summary>
		/// DataContextのゲッター
		/// </summary>
		private EditorCanvasViewModel ViewModel
		{
			// Returns the DataContext as EditorCanvasViewModel; click selection and the paste
			// check in AddIcon rely on it.
			get
			{
				return this.CastDataContext<EditorCanvasViewModel>();
			}
		}

		/// <summary>
		/// Attached int read from each Link to choose its link canvas; the default 0 is LinkLayer
		/// itself. The change callback is empty, so a link stays on the canvas chosen when it was
		/// added, and RemoveLink reads the value again to find that canvas.
		/// </summary>
		public static readonly DependencyProperty LayerDepthProperty =
			DependencyProperty.RegisterAttached("LayerDepth", typeof(int), typeof(EditorCanvas), new PropertyMetadata(
				(d, e) =>
				{
				}));

		/// <summary>
		/// Denotes the value of the <see cref="IconItemsSource"/> property.
		/// </summary>
		public static readonly DependencyProperty IconItemsSourceProperty = DependencyProperty.Register(
			"IconItemsSource", typeof(IEnumerable), typeof(EditorCanvas), new PropertyMetadata((d, e) => ((EditorCanvas)d).OnIconItemsSourcePropertyChanged((IEnumerable)e.NewValue)));

		/// <summary>
		/// Denotes the value of the <see cref="LinkItemsSource"/> property.
		/// </summary>
		public static readonly DependencyProperty LinkItemsSourceProperty = DependencyProperty.Register(
			"LinkItemsSource", typeof(IEnumerable), typeof(EditorCanvas), new PropertyMetadata((d, e) => ((EditorCanvas)d).OnLinkItemsSourcePropertyChanged((IEnumerable)e.NewValue)));

		/// <summary>
		/// Denotes the value of the <see cref="IconTemplate"/> property.
		/// </summary>
		public static readonly DependencyProperty IconTemplateProperty = DependencyProperty.Register(
			"IconTemplate", typeof(DataTemplate), typeof(EditorCanvas), null);

		/// <summary>
		/// Denotes the value of the <see cref="LinkTemplate"/> property.
		/// </summary>
		public static readonly DependencyProperty LinkTemplateProperty = DependencyProperty.Register(
			"LinkTemplate", typeof(DataTemplate), typeof(EditorCanvas), null);

		/// <summary>
		/// Denotes the value of the <see cref="CreateNewIconCommand"/> property.
		/// </summary>
		public static readonly DependencyProperty CreateNewIconCommandProperty = DependencyProperty.Register(
			"CreateNewIconCommand", typeof(ICommand), typeof(EditorCanvas), new PropertyMetadata((d, e) =>
				{
				}));

		/// <summary>
		/// Denotes the value of the <see cref="AddLinkCommand"/> property.
		/// </summary>
		public static readonly DependencyProperty AddLinkCommandProperty = DependencyProperty.Register(
			"AddLinkCommand", typeof(ICommand), typeof(EditorCanvas), new PropertyMetadata((d, e) =>
				{
				}));

		/// <summary>
		/// Denotes the value of the <see cref="OpenIconPropertyCommand"/> property.
		/// </summary>
		public static readonly DependencyProperty OpenIconPropertyCommandProperty = DependencyProperty.Register(
			"OpenIconPropertyCommand", typeof(ICommand), typeof(EditorCanvas), new PropertyMetadata((d, e) =>
				{
				}));

		/// <summary>
		/// Denotes the value of the <see cref="DeleteCommand"/> property.
		/// </summary>
		public static readonly DependencyProperty DeleteCommandProperty = DependencyProperty.Register(
			"DeleteCommand", typeof(ICommand), typeof(EditorCanvas), new PropertyMetadata((d, e) =>
				{
				}));

		/// <summary>
		/// Denotes the value of the <see cref="CopyCommand"/> property.
		/// </summary>
		public static readonly DependencyProperty CopyCommandProperty = DependencyProperty.Register(
			"CopyCommand", typeof(ICommand), typeof(EditorCanvas), new PropertyMetadata((d, e) =>
				{
				}));

		/// <summary>
		/// Denotes the value of the <see cref="CutCommand"/> property.
		/// </summary>
		public static readonly DependencyProperty CutCommandProperty = DependencyProperty.Register(
			"CutCommand", typeof(ICommand), typeof(EditorCanvas), new PropertyMetadata((d, e) =>
				{
				}));

		/// <summary>
		/// Denotes the value of the <see cref="PasteCommand"/> property.
		/// </summary>
		public static readonly DependencyProperty PasteCommandProperty = DependencyProperty.Register(
			"PasteCommand", typeof(ICommand), typeof(EditorCanvas), new PropertyMetadata((d, e) =>
				{
				}));

		/// <summary>
		/// Denotes the value of the <see cref="SelectAllCommand"/> property.
		/// </summary>
		public static readonly DependencyProperty SelectAllCommandProperty = DependencyProperty.Register(
			"SelectAllCommand", typeof(ICommand), typeof(EditorCanvas), new PropertyMetadata((d, e) =>
				{
				}));

		/// <summary>
		/// Denotes the value of the <see cref="ExpandCommand"/> property.
		/// </summary>
		public static readonly DependencyProperty ExpandCommandProperty = DependencyProperty.Register(
			"ExpandCommand", typeof(ICommand), typeof(EditorCanvas), new PropertyMetadata((d, e) =>
				{
				}));

		/// <summary>
		/// Denotes the value of the <see cref="FoldCommand"/> property.
		/// </summary>
		public static readonly DependencyProperty FoldCommandProperty = DependencyProperty.Register(
			"FoldCommand", typeof(ICommand), typeof(EditorCanvas), new PropertyMetadata((d, e) =>
				{
				}));

		/// <summary>
		/// Denotes the value of the <see cref="UndoCommand"/> property.
		/// </summary>
		public static readonly DependencyProperty UndoCommandProperty = DependencyProperty.Register(
			"UndoCommand", typeof(ICommand), typeof(EditorCanvas), new PropertyMetadata((d, e) =>
				{
				}));

		/// <summary>
		/// Denotes the value of the <see cref="RedoCommand"/> property.
		/// </summary>
		public static readonly DependencyProperty RedoCommandProperty = DependencyProperty.Register(
			"RedoCommand", typeof(ICommand), typeof(EditorCanvas), new PropertyMetadata((d, e) =>
				{
				}));

		/// <summary>
		/// IconItemsSource property.
		/// </summary>
		public IEnumerable IconItemsSource
		{
			get
			{
				return (IEnumerable)this.GetValue(IconItemsSourceProperty);
			}
			set
			{
				this.SetValue(IconItemsSourceProperty, value);
			}
		}

		/// <summary>
		/// LinkItemsSource property.
		/// </summary>
		public IEnumerable LinkItemsSource
		{
			get
			{
				return (IEnumerable)this.GetValue(LinkItemsSourceProperty);
			}
			set
			{
				this.SetValue(LinkItemsSourceProperty, value);
			}
		}

		/// <summary>
		/// アイコンのデータテンプレート。
		/// </summary>
		public DataTemplate IconTemplate
		{
			get
			{
				return (DataTemplate)this.GetValue(IconTemplateProperty);
			}
			set
			{
				this.SetValue(IconTemplateProperty, value);
			}
		}

		/// <summary>
		/// リンクのデータテンプレート。
		/// </summary>
		public DataTemplate LinkTemplate
		{
			get
			{
				return (DataTemplate)this.GetValue(LinkTemplateProperty);
			}
			set
			{
				this.SetValue(LinkTemplateProperty, value);
			}
		}
		/// <summary>
		/// 新規アイコン作成コマンド。
		/// </summary>
		public ICommand CreateNewIconCommand
		{
			get
			{
				return (ICommand)this.GetValue(CreateNewIconCommandProperty);
			}
			set
			{
				this.SetValue(CreateNewIconCommandProperty, value);
			}
		}
		/// <summary>
		/// 新規リンク追加コマンド。
		/// </summary>
		public ICommand AddLinkCommand
		{
			get
			{
				return (ICommand)this.GetValue(AddLinkCommandProperty);
			}
			set
			{
				this.SetValue(AddLinkCommandProperty, value);
			}
		}
		/// <summary>
		/// プロパティ表示コマンド。
		/// </summary>
		public ICommand OpenIconPropertyCommand
		{
			get
			{
				return (ICommand)this.GetValue(OpenIconPropertyCommandProperty);
			}
			set
			{
				this.SetValue(OpenIconPropertyCommandProperty, value);
			}
		}
		/// <summary>
		/// Delete処理実行コマンド。
		/// </summary>
		public ICommand DeleteCommand
		{
			get
			{
				return (ICommand)this.GetValue(DeleteCommandProperty);
			}
			set
			{
				this.SetValue(DeleteCommandProperty, value);
			}
		}
		/// <summary>
		/// Copy処理実行コマンド。
		/// </summary>
		public ICommand CopyCommand
		{
			get
			{
				return (ICommand)this.GetValue(CopyCommandProperty);
			}
			set
			{
				this.SetValue(CopyCommandProperty, value);
			}
		}
		/// <summary>
		/// Cut処理実行コマンド。
		/// </summary>
		public ICommand CutCommand
		{
			get
			{
				return (ICommand)this.GetValue(CutCommandProperty);
			}
			set
			{
				this.SetValue(CutCommandProperty, value);
			}
		}
		/// <summary>
		/// Paste処理実行コマンド。
		/// </summary>
		public ICommand PasteCommand
		{
			get
			{
				return (ICommand)this.GetValue(PasteCommandProperty);
			}
			set
			{
				this.SetValue(PasteCommandProperty, value);
			}
		}
		/// <summary>
		/// Select All処理実行コマンド。
		/// </summary>
		public ICommand SelectAllCommand
		{
			get
			{
				return (ICommand)this.GetValue(SelectAllCommandProperty);
			}
			set
			{
				this.SetValue(SelectAllCommandProperty, value);
			}
		}
		/// <summary>
		/// Expand処理実行コマンド。
		/// </summary>
		public ICommand ExpandCommand
		{
			get
			{
				return (ICommand)this.GetValue(ExpandCommandProperty);
			}
			set
			{
				this.SetValue(ExpandCommandProperty, value);
			}
		}
		/// <summary>
		/// Collapse処理実行コマンド。
		/// </summary>
		public ICommand FoldCommand
		{
			get
			{
				return (ICommand)this.GetValue(FoldCommandProperty);
			}
			set
			{
				this.SetValue(FoldCommandProperty, value);
			}
		}
		/// <summary>
		/// Undo処理実行コマンド。
		/// </summary>
		public ICommand UndoCommand
		{
			get
			{
				return (ICommand)this.GetValue(UndoCommandProperty);
			}
			set
			{
				this.SetValue(UndoCommandProperty, value);
			}
		}
		/// <summary>
		/// Redo処理実行コマンド。
		/// </summary>
		public ICommand RedoCommand
		{
			get
			{
				return (ICommand)this.GetValue(RedoCommandProperty);
			}
			set
			{
				this.SetValue(RedoCommandProperty, value);
			}
		}

		/// <summary>
		/// Clicked Icon
		/// </summary>
		public ImageIcon ClickedIcon { get; set; }

		/// <summary>
		/// Iconのディクショナリ。
		/// </summary>
		protected Dictionary<object, ImageIcon> Icons { get { return this.icons; } }
		/// <summary>
		/// Linkのディクショナリ。
		/// </summary>
		protected Dictionary<LinkItem, Link> Links { get { return this.links; } }

		/// <summary>
		/// 選択中のIconのリスト
		/// </summary>
		public IEnumerable<ImageIcon> SelectedIcons
		{
			get
			{
				// Evaluated anew on each enumeration and ordered by the icon's Index, not by
				// position or selection order.
				return Icons.Values.Where(icon => icon.IsSelected).OrderBy(icon => icon.Index);
			}
		}

		/// <summary>
		/// Events start with an empty handler so they can be raised without a null check; Dispose
		/// resets them the same way to drop outside subscribers.
		/// </summary>
		public event MouseButtonEventHandler IconDoubleClick = (s, e) => { };

		public event EventHandler<DropEventArgs> IconDropped = (s, e) => { };

		public event EventHandler<IconRemoveEventArgs> IconRemoved = (s, e) => { };

		/// <summary>
		/// Stands between the scroll-offset registration and the canvas; after Dispose the canvas
		/// is no longer referenced from here.
		/// </summary>
		private class ScrollChangedEventHandlerProxy : IDisposable
		{
			private EditorCanvas editorCanvas;
			public ScrollChangedEventHandlerProxy(EditorCanvas editorCanvas)
			{
				this.editorCanvas = editorCanvas;
			}
			public void OnScrollViewerScrollChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
			{
				this.editorCanvas.OnScrollViewerScrollChanged(d, e);
			}
			public void Dispose()
			{
				this.editorCanvas = null;
			}
		}
		/// <summary>
		/// Runs once; later calls return at once because of the disposed flag.
		/// </summary>
		public void Dispose()
		{
			if (disposed)
			{
				return;
			}
			// The subclass hook runs first, while icons, links and subscriptions are still in
			// place.
			this.OnDispose();
			this.IconDoubleClick = (s, e) => { };
			this.IconDropped = (s, e) => { };
			this.IconRemoved = (s, e) => { };

			this.GridLayer.Dispose();
			// Each icon and link element is disposed, but the dictionaries and layer children are
			// left as they are.
			foreach (var icon in this.Icons.Keys)
			{
				this.Icons[icon].Dispose();
			}
			foreach (var link in this.Links.Keys)
			{
				this.Links[link].Dispose();
			}
			// The collection handlers are detached only when the sources are ObservableCollection
			// of IconViewModel and LinkViewModel respectively.
			var iconItemSource = this.IconItemsSource as ObservableCollection<IconViewModel>;
			if (iconItemSource != null)
			{
				iconItemSource.CollectionChanged -= this.OnIconsChanged;
			}
			var linkItemSource = this.LinkItemsSource as ObservableCollection<LinkViewModel>;
			if (linkItemSource != null)
			{
				linkItemSource.CollectionChanged -= this.OnLinksChanged;
			}
			this.scrollChangedEventHandlerProxy.Dispose();
			GC.SuppressFinalize(this);
			disposed = true;
		}

		protected virtual void OnDispose()
		{
		}

		/// <summary>
		/// Lets a subclass refuse growing and scrolling for a given point; the base allows every
		/// point.
		/// </summary>
		protected virtual bool CanResizeAndScroll(Point point)
		{
			return true;
		}

		/// <summary>
		/// Called after the icon is in IconLayer and the dictionary and after grid snapping, but
		/// before the canvas is resized for it.
		/// </summary>
		protected virtual void AddIconHook(object model, ImageIcon icon)
		{

		}

		/// <summary>
		/// Called after the icon has been detached, removed and reported through IconRemoved, and
		/// before the canvas shrinks.
		/// </summary>
		protected virtual void RemoveIconHook(object model, ImageIcon icon)
		{

		}

		/// <summary>
		/// Receives memo-to-non-memo drops in place of AddLinkCommand; the base does nothing.
		/// </summary>
		protected virtual void DrawMemoLink(ImageIcon sourceIcon, ImageIcon targetIcon)
		{
			
		}

		/// <summary>
		/// Puts each end of the link at the image center of the icon for item.From or item.To and
		/// keeps it there by updating on that icon's PositionMoved and SizeChanged. An end whose
		/// icon is not yet in Icons is left unset and is not wired later, so icons have to be added
		/// before the links that point at them.
		/// </summary>
		protected virtual void SetupLinkEndPoint(Link link, LinkItem item)
		{
			if (item.From != null && this.Icons.ContainsKey(item.From))
			{
				var fromIcon = this.Icons[item.From];
				link.FromEndPoint.Point = new Point(fromIcon.ImageCenterPoint.X, fromIcon.ImageCenterPoint.Y);
				fromIcon.PositionMoved += (s, e) => link.FromEndPoint.Point = new Point(fromIcon.ImageCenterPoint.X, fromIcon.ImageCenterPoint.Y);
				fromIcon.SizeChanged += (s, e) => link.FromEndPoint.Point = new Point(fromIcon.ImageCenterPoint.X, fromIcon.ImageCenterPoint.Y);
			}
			if (item.To != null && this.Icons.ContainsKey(item.To))
			{
				var toIcon = this.Icons[item.To];
				link.ToEndPoint.Point = new Point(toIcon.ImageCenterPoint.X, toIcon.ImageCenterPoint.Y);
				toIcon.PositionMoved += (s, e) => link.ToEndPoint.Point = new Point(toIcon.ImageCenterPoint.X, toIcon.ImageCenterPoint.Y);
				toIcon.SizeChanged += (s, e) => link.ToEndPoint.Point = new Point(toIcon.ImageCenterPoint.X, toIcon.ImageCenterPoint.Y);
			}
		}

		private void OnIconItemsSourcePropertyChanged(IEnumerable items)
		{
			// A null value throws here. Items already added from an earlier source are
			// removed, and the earlier collection is unsubscribed.
			if (this.iconItemsSourceObservable != null)
			{
				this.iconItemsSourceObservable.CollectionChanged -= this.OnIconsChanged;
				this.iconItemsSourceObservable = null;
			}
			// A snapshot is taken because RemoveIcon changes the dictionary being enumerated.
			foreach (var model in this.icons.Keys.ToList())
			{
				this.RemoveIcon(model);
			}
			// Every item gets a fresh ImageIcon, even if it was shown under the earlier source.
			foreach (var item in items)
			{
				this.AddIcon(item);
			}
			// Only a collection with change notification is followed; a plain enumerable is shown
			// as it was at this moment.
			var observable = items as INotifyCollectionChanged;
			if (observable != null)
			{
				observable.CollectionChanged += this.OnIconsChanged;
				this.iconItemsSourceObservable = observable;
			}
		}

		private void OnLinkItemsSourcePropertyChanged(IEnumerable items)
		{
			// The property is only set again when it does not already hold the value, so a
			// binding on it stays in place.
			if (!object.ReferenceEquals(LinkItemsSource, items))
				LinkItemsSource = items;
			if (this.linkItemsSourceObservable != null)
			{
				this.linkItemsSourceObservable.CollectionChanged -= this.OnLinksChanged;
				this.linkItemsSourceObservable = null;
			}
			// A snapshot is taken because RemoveLink changes the dictionary being enumerated.
			foreach (var item in this.links.Keys.ToList())
			{
				this.RemoveLink(item);
			}
			foreach (var item in items)
			{
				// Every item must be a LinkItem; any other type throws an InvalidCastException.
				this.AddLink((LinkItem)item);
			}
			// Only a collection with change notification is followed afterwards.
			var observable = items as INotifyCollectionChanged;
			if (observable != null)
			{
				observable.CollectionChanged += this.OnLinksChanged;
				this.linkItemsSourceObservable = observable;
			}
		}

		private void OnGotFocus(object sender, RoutedEventArgs e)
		{
			// Shows the focus frame with a 1-pixel border; losing focus sets it back to 0.
			this.FocusBorder.BorderThickness = new Thickness(1);
		}

		private void OnLostFocus(object sender, RoutedEventArgs e)
		{
			this.FocusBorder.BorderThickness = new Thickness(0);
		}


		private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Focus is posted so it is taken after the current mouse handling finishes.
			Dispatcher.BeginInvoke(() =>
			{
				Focus();
			});
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// Requires Control alone; with Control+Shift, for example, the test fails and the key
			// goes to the second switch.
			if (Keyboard.Modifiers == ModifierKeys.Control)
			{
				switch (e.Key)
				{
					case Key.C:
						this.Copy();
						break;
					case Key.V:
						this.Paste();
						break;
					case Key.X:
						this.Cut();
						break;
					case Key.A:
						this.SelectAll();
						break;
					case Key.Z:
						this.Undo();
						break;
					case Key.Y:
						this.Redo();
						break;
				}
			}
			else
			{
				// Runs for any modifier state other than Control alone, so Shift+Delete also runs
				// Delete.
				switch (e.Key)
				{
					case Key.Delete:
						this.Delete();
						break;
					case Key.Left:
					case Key.Up:
					case Key.Right:
					case Key.Down:
						this.OnArrowKeyDown(e.Key);
						break;
					// Shift and Insert are matched explicitly and do nothing.
					case Key.LeftShift: case Key.RightShift:
					case Key.Insert:
						break;
				}
			}
		}


		/// <summary>
		/// Only Left has a case. The selected icons are sorted top row first, then leftmost, and
		/// the search starts from the first of them; with no selection nothing happens.
		/// </summary>
		private void OnArrowKeyDown(Key key)
		{
			switch (key)
			{
				case Key.Left:
					ImageIcon[] horizontalIcons = Icons.Values.Where(icon => icon.IsSelected).ToArray();
					if (horizontalIcons.Length == 0)
					{
						break;
					}
					Array.Sort(horizontalIcons, this.CompareIconHorizontal);
					SearchHorizontalNextIcon(horizontalIcons[0]);
					break;
			}
		}


		/// <summary>
		/// Ignores a press that an icon handler has already taken. It also ignores a press whose
		/// hit test over IconLayer finds an icon or an expanded memo. Any other press starts the
		/// rubber band: it records the anchor, clears the selection and takes focus.
		/// </summary>
		private void OnLayoutRootMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (this.isIconMouseDown)
			{
				this.isIconMouseDown = false;
				return;
			}
			// GetPosition(null) gives the point relative to the root, which is what the hit test
			// is given here.
			UIElement[] hitTestElements =
				ControlUtil.HitTest(e.GetPosition(null), this.IconLayer).ToArray();
			foreach (UIElement ui in hitTestElements)
			{
				foreach (var icon in Icons.Values)
				{
					if (ui == icon)
					{
						return;
					}
				}
				if (ui is ExpandedMemo)
				{
					return;
				}
			}
			this.isMouseDown = true;
			dragStartPoint = e.GetPosition(this.OverlapLayer);
			this.ClearSelection();
			this.Focus();
		}

		/// <summary>
		/// Ends every mouse mode and hides the rectangle; whatever the drag selected stays
		/// selected.
		/// </summary>
		private void OnLayoutRootMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			this.isMouseDown = false;
			this.isMouseDragging = false;
			this.isIconMouseDown = false;
			this.DraggingRect.Width = 0;
			this.DraggingRect.Height = 0;
		}

		/// <summary>
		/// Normalises the rectangle so it works in any drag direction: start (100,80) and pointer
		/// (40,120) give left 40, top 80, width 60, height 40. Every move re-evaluates all icons
		/// and links, so items that leave the rectangle are deselected again.
		/// </summary>
		private void OnLayoutRootMouseMove(object sender, MouseEventArgs e)
		{
			if (!this.isMouseDown)
			{
				return;
			}
			Point mouseLocation = e.GetPosition(this.OverlapLayer);
			var left = Math.Min(mouseLocation.X, dragStartPoint.X);
			var top = Math.Min(mouseLocation.Y, dragStartPoint.Y);
			Canvas.SetLeft(this.DraggingRect, left);
			Canvas.SetTop(this.DraggingRect, top);
			this.DraggingRect.Width = Math.Abs(mouseLocation.X - dragStartPoint.X);
			this.DraggingRect.Height = Math.Abs(mouseLocation.Y - dragStartPoint.Y);
			if (!this.isMouseDragging)
			{
				this.isMouseDragging = true;
			}
			this.SelectIconRect(left, top, this.DraggingRect.Width, this.DraggingRect.Height);
			this.SelectLinkRect(left, top, this.DraggingRect.Width, this.DraggingRect.Height);
		}

		/// <summary>
		/// Only Add and Remove actions change the canvas; for any other action the elements stay as
		/// they are.
		/// </summary>
		private void OnIconsChanged(object s, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (var item in e.NewItems)
					{
						this.AddIcon(item);
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					foreach (var item in e.OldItems)
					{
						this.RemoveIcon(item);
					}
					break;
			}
		}

		/// <summary>
		/// Same rule as for icons: only Add and Remove are handled, and every item must be a
		/// LinkItem.
		/// </summary>
		private void OnLinksChanged(object s, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (LinkItem item in e.NewItems)
					{
						this.AddLink(item);
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					foreach (LinkItem item in e.OldItems)
					{
						this.RemoveLink(item);
					}
					break;
			}
		}

		private void OnMouseClickManagerClick(object sender, MouseButtonEventArgs e)
		{
			// The sender is an icon or a link; its DataContext, an icon model or a LinkItem, is
			// what the view model selects.
			ViewModel.Select(((FrameworkElement)sender).DataContext);
		}

		/// <summary>
		/// Sets the flag that makes the layout-root handler skip this click and records the grab
		/// offset relative to the image. It selects this icon alone only if it was not selected
		/// already. Pressing a member of a multi-selection keeps the group, so the whole group
		/// moves on drop.
		/// </summary>
		private void OnIconMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.isIconMouseDown = true;
			var icon = (ImageIcon)sender;
			Point point = e.GetPosition(icon.Image);
			this.offsetPosition = new Point(point.X, point.Y);
			if (!icon.IsSelected)
			{
				this.Select(icon);
			}
		}

		private void OnIconDragStarted(object sender, DragDropStartEventArgs e)
		{
		}

		/// <summary>
		/// Raises IconDropped for every drop first. A drop on this LayoutRoot or on the dragged
		/// icon itself moves the selection; a drop on another ImageIcon asks for a link from the
		/// dragged icon to that one.
		/// </summary>
		private void OnIconDropped(object sender, DropEventArgs e)
		{
			this.IconDropped(sender, e);
			var icon = e.DragSource as ImageIcon;
			// 自分のアイコンを移動した。自分か、自分のLayoutRootでドロップ。
			if (e.DropTarget == this.LayoutRoot || e.DropTarget == icon)
			{
				Point newRawPosition = e.GetPosition(this.LayoutRoot);
				// Displacement of the dragged icon: image at (200,100), grabbed at (10,5) inside
				// it, pointer released at (260,145) gives an offset of (50,40).
				double offsetX = newRawPosition.X - icon.ImagePosition.X - offsetPosition.X;
				double offsetY = newRawPosition.Y - icon.ImagePosition.Y - offsetPosition.Y;
				// Every selected, visible icon is moved by the grid distance GridLayer computes
				// from its own position and the raw offset, so the group moves together and stays
				// on the grid.
				foreach (var dic in this.icons.Values)
				{
					if (!dic.IsSelected)
					{
						continue;
					}
					if (dic.Visibility != Visibility.Visible)
					{
						continue;
					}

					double gridOffsetX = GridLayer.CalcGridDistance(dic.ImagePosition.X, offsetX);
					double gridOffsetY = GridLayer.CalcGridDistance(dic.ImagePosition.Y, offsetY);

					dic.ImagePosition = new Point(dic.ImagePosition.X + gridOffsetX, dic.ImagePosition.Y + gridOffsetY);
				}
				// Recomputed from all items so the canvas can also shrink after the move.
				this.AdjustCanvasSize();
				return;
			}
			// 他のアイコンにドロップ
			{
				var target = e.DropTarget as ImageIcon;
				if (target != null)
				{
					this.AddLink(icon, target);
				}
			}
		}

		/// <summary>
		/// The icon's DataContext is both the CanExecute and the Execute argument; Fold below
		/// follows the same pattern.
		/// </summary>
		private void OnIconExpandButtonClicked(object sender, MouseButtonEventArgs e)
		{
			var icon = (ImageIcon)sender;
			var command = icon.DataContext;
			if (this.ExpandCommand != null && this.ExpandCommand.CanExecute(command))
				this.ExpandCommand.Execute(command);
		}

		private void OnIconFoldButtonClicked(object sender, MouseButtonEventArgs e)
		{
			var icon = (ImageIcon)sender;
			var command = icon.DataContext;
			if (this.FoldCommand != null && this.FoldCommand.CanExecute(command))
				this.FoldCommand.Execute(command);
		}

		/// <summary>
		/// Converts the drag point from root-visual coordinates into LayoutRoot coordinates, so
		/// dragging near an edge grows or scrolls the canvas while the drag continues.
		/// </summary>
		private void OnIconPositionMoving(object sender, PointMoveEventArgs e)
		{
			GeneralTransform gf = ApplicationContext.Application.RootVisual.TransformToVisual(this.LayoutRoot);
			Point transformPoint = gf.Transform(e.Point);
			this.CalcCanvasSizeAndScroll(transformPoint);
		}

		/// <summary>
		/// After a move, the icon's own X and Y, or the memo box for an expanded memo, decide the
		/// size and scroll.
		/// </summary>
		private void OnIconPositionMoved(object sender, PointMoveEventArgs e)
		{
			var icon = (ImageIcon)sender;
			this.CalcCanvasSizeAndScroll(icon);
		}

		private void OnScrollViewerScrollChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Keeps the grid drawing aligned with the current scroll offsets.
			this.GridLayer.SetScrollOffset(this.ScrollViewer.HorizontalOffset, this.ScrollViewer.VerticalOffset);
		}
		#region パブリックメソッド
		/// <summary>
		/// キャンバスを初期化する。
		/// </summary>
		public void InitCanvas()
		{
			this.LayoutRoot.MinWidth = DefaultMinWidth;
			this.LayoutRoot.MinHeight = DefaultMinHeight;

			foreach(object key in this.Icons.Keys)
			{
				if(MemoUtil.IsMemoViewModel(key) && !MemoUtil.GetMemoModel(key).IsMinimized)
				{
					MemoModel memomodel = MemoUtil.GetMemoModel(key);
					if (memomodel.X + memomodel.Width / 2 + EditorCanvas.ResizeMargin > this.LayoutRoot.MinWidth)
					{
						this.LayoutRoot.MinWidth = memomodel.X + memomodel.Width / 2 + EditorCanvas.ResizeMargin;
					}
					if(memomodel.Y + memomodel.Height + EditorCanvas.ResizeMargin > this.LayoutRoot.MinHeight)
					{
						this.LayoutRoot.MinHeight = memomodel.Y + memomodel.Height + EditorCanvas.ResizeMargin;
					}
				}
				else
				{
					ImageIcon icon = this.Icons[key];
					if (icon.X + ResizeMargin > this.LayoutRoot.MinWidth)
					{
						this.LayoutRoot.MinWidth = icon.X + ResizeMargin;
					}
					if(icon.Y + ResizeMargin > this.LayoutRoot.MinHeight)
					{
						this.LayoutRoot.MinHeight = icon.Y + ResizeMargin;
					}
				}
			}

			this.IconLayer.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Makes the target the only selected element.
		/// </summary>
		public void Select(FrameworkElement target)
		{
			this.ClearSelection();
			this.SetSelected(target, true);
		}

		public bool IsSelected(object target)
		{
			if (target is ImageIcon)
			{
				return ((ImageIcon)target).IsSelected;
			}
			if (target is Link)
			{
				return ((Link)target).IsSelected;
			}
			return false;
		}

		/// <summary>
		/// Deselects every icon and every link.
		/// </summary>
		public void ClearSelection()
		{
			foreach (var icon in Icons.Values)
			{
				this.SetSelected(icon, false);
			}
			foreach (var link in Links.Values)
			{
				this.SetSelected(link, false);
			}
		}

		/// <summary>
		/// Itemがドロップされた時の処理。
		/// </summary>
		/// <param name="args"></param>
		public void OnToolPaletteItemDropped(PalletItemDropEventArgs args)
		{
			Point pos = args.GetPosition(args.DropTarget);
			var parameter = new
			{
				PaletteItem = args.PaletteItem,
				Point = pos
			};
			if (this.CreateNewIconCommand != null &&
				this.CreateNewIconCommand.CanExecute(parameter))
			{
				this.CreateNewIconCommand.Execute(parameter);
			}
		}
		#endregion

		/// <summary>
		/// Hook for drag feedback; the base does nothing.
		/// </summary>
		public virtual void OnToolPaletteItemDragOver(PalletItemDragEventArgs e)
		{
		}

		#region 編集系コマンド
		/// <summary>
		/// Each edit command here is run with a null parameter and only when it is bound and
		/// CanExecute returns true.
		/// </summary>
		public void Copy()
		{
			if (CopyCommand != null && CopyCommand.CanExecute(null))
				CopyCommand.Execute(null);
		}

		public void Cut()
		{
			if (CutCommand != null && CutCommand.CanExecute(null))
				CutCommand.Execute(null);
		}

		public void Paste()
		{
			if (PasteCommand != null && PasteCommand.CanExecute(null))
				PasteCommand.Execute(null);
		}

		public void Delete()
		{
			if (DeleteCommand != null && DeleteCommand.CanExecute(null))
				DeleteCommand.Execute(null);
		}

		public void SelectAll()
		{
			if (SelectAllCommand != null && SelectAllCommand.CanExecute(null))
				SelectAllCommand.Execute(null);
		}

		public void Undo()
		{
			if (UndoCommand != null && UndoCommand.CanExecute(null))
				UndoCommand.Execute(null);
		}

		public void Redo()
		{
			if (RedoCommand != null && RedoCommand.CanExecute(null))
				RedoCommand.Execute(null);
		}
		#endregion

		#region IconとLinkの操作
		/// <summary>
		/// Builds the element for a model from IconTemplate, or a plain ImageIcon when no template
		/// is set or it yields null. A template whose root is not an ImageIcon throws on the cast.
		/// The element is wired, added, snapped to the grid unless the view model is pasting, and
		/// then the canvas is sized and scrolled for it.
		/// </summary>
		public ImageIcon AddIcon(object model)
		{
			ImageIcon icon = null;

			if (this.IconTemplate != null)
			{
				icon = (ImageIcon)this.IconTemplate.LoadContent();
			}
			if (icon == null)
			{
				icon = new ImageIcon();
			}

			icon.DataContext = model;
			// Every handler attached here is detached in RemoveIcon; the two lists have to be kept
			// in step.
			icon.MouseLeftButtonDown += this.OnIconMouseLeftButtonDown;
			icon.MouseLeftButtonDown += this.mouseClickManager.HandleMouseLeftButtonDown;
			icon.MouseLeftButtonUp += this.mouseClickManager.HandleMouseLeftButtonUp;
			icon.IconDragStarted += this.OnIconDragStarted;
			icon.IconDropped += this.OnIconDropped;
			icon.ExpandButtonClicked += this.OnIconExpandButtonClicked;
			icon.FoldButtonClicked += this.OnIconFoldButtonClicked;
			icon.PositionMoving += this.OnIconPositionMoving;
			icon.PositionMoved += this.OnIconPositionMoved;
			icon.IsInPspBlockChanged += this.OnIconIsInPspBlockChanged;
			icon.IsPspDataFlowVisibleChanged += this.OnIconIsPspDataFlowVisibleChanged;
			this.IconLayer.Children.Add(icon);
			this.icons.Add(model, icon);
			if (!ViewModel.IsIconPasting)
			{
				double gridX = GridLayer.CalcGridValue(icon.ImagePosition.X);
				double gridY = GridLayer.CalcGridValue(icon.ImagePosition.Y); 
					

				// The position is written back only when snapping actually changes it, which
				// avoids a needless position update.
				if(Math.Abs(gridX - icon.ImagePosition.X) > double.Epsilon || Math.Abs(gridY - icon.ImagePosition.Y) > double.Epsilon)
				{
					icon.ImagePosition = new Point(gridX, gridY);

				}
			}
			this.AddIconHook(model, icon);
			this.CalcCanvasSizeAndScroll(icon);
			return icon;
		}

		/// <summary>
		/// Returns false for a model with no element. Otherwise it mirrors AddIcon in reverse and
		/// then shrinks the canvas to the remaining items.
		/// </summary>
		public bool RemoveIcon(object model)
		{
			if (!this.icons.ContainsKey(model))
			{
				return false;
			}
			var icon = this.icons[model];
			icon.MouseLeftButtonDown -= this.OnIconMouseLeftButtonDown;
			icon.MouseLeftButtonDown -= this.mouseClickManager.HandleMouseLeftButtonDown;
			icon.MouseLeftButtonUp -= this.mouseClickManager.HandleMouseLeftButtonUp;
			icon.IconDragStarted -= this.OnIconDragStarted;
			icon.IconDropped -= this.OnIconDropped;
			icon.ExpandButtonClicked -= this.OnIconExpandButtonClicked;
			icon.FoldButtonClicked -= this.OnIconFoldButtonClicked;
			icon.PositionMoving -= this.OnIconPositionMoving;
			icon.PositionMoved -= this.OnIconPositionMoved;
			icon.IsInPspBlockChanged -= this.OnIconIsInPspBlockChanged;
			icon.IsPspDataFlowVisibleChanged -= this.OnIconIsPspDataFlowVisibleChanged;
			this.icons.Remove(model);
			this.IconLayer.Children.Remove(icon);
			// The element's DataContext must be an IconViewModel; its RelatedModel is what
			// subscribers receive.
			this.IconRemoved(this, new IconRemoveEventArgs(((IconViewModel)icon.DataContext).RelatedModel));
			this.RemoveIconHook(model, icon);
			this.AdjustCanvasSize();
			return true;
		}

		/// <summary>
		/// アイコンの座標より、キャンバスのサイズとスクロールを算出します。
		/// </summary>
		/// <param name="icon"></param>
		public void CalcCanvasSizeAndScroll(ImageIcon icon)
		{
			// An expanded memo is measured at the middle of its bottom edge (X + Width/2, Y +
			// Height); every other icon uses its X and Y.
			if (MemoUtil.IsMemoViewModel(icon.DataContext) && !MemoUtil.GetMemoModel(icon.DataContext).IsMinimized)
			{
				MemoModel memomodel = MemoUtil.GetMemoModel(icon.DataContext);
				this.CalcCanvasSizeAndScroll(new Point(memomodel.X + memomodel.Width / 2, memomodel.Y + memomodel.Height));
			}
			else
			{
				this.CalcCanvasSizeAndScroll(new Point(icon.X, icon.Y));
			}
		}
		#endregion

		#region Linkについて

		public static int GetLayerDepth(FrameworkElement source)
		{
			return (int)source.GetValue(LayerDepthProperty);
		}

		public static void SetLayerDepth(FrameworkElement source, int value)
		{
			source.SetValue(LayerDepthProperty, value);
		}

		/// <summary>
		/// A memo dropped on a non-memo icon goes to DrawMemoLink. Every other pair, including memo
		/// to memo and non-memo to memo, goes to AddLinkCommand as an anonymous object with Source
		/// and Target set to the two DataContexts.
		/// </summary>
		protected virtual void AddLink(ImageIcon sourceIcon, ImageIcon targetIcon)
		{
			if (MemoUtil.IsMemoViewModel(sourceIcon.DataContext) && !MemoUtil.IsMemoViewModel(targetIcon.DataContext))
				this.DrawMemoLink(sourceIcon, targetIcon);
			else
			{
				var parameter = new
				{
					Source = sourceIcon.DataContext,
					Target = targetIcon.DataContext,
				};
				if (this.AddLinkCommand != null && this.AddLinkCommand.CanExecute(parameter))
					this.AddLinkCommand.Execute(parameter);
			}
		}

		protected virtual void OnIconIsInPspBlockChanged(object sender, System.EventArgs e) { }
		protected virtual void OnIconIsPspDataFlowVisibleChanged(object sender, System.EventArgs e) { }
		// 座標で比較します。x=0;y=0から右下に向かう傾斜が負、左下に向かう傾斜が正。
		private int CompareIconHorizontal(ImageIcon icon1, ImageIcon icon2)
		{
			// Differences are truncated to int, so icons less than one unit apart in Y count as
			// the same row: Y 10.4 against 10.0 gives 0, and X then decides.
			int comp = (int)(icon1.Y - icon2.Y);
			if (comp == 0)
			{
				comp = (int)(icon1.X - icon2.X);
			}
			return comp;
		}

		// 次の1個を返す。
		private ImageIcon SearchHorizontalNextIcon( ImageIcon current )
		{
			// Returns current unchanged when no other icon meets any of the conditions.
			ImageIcon retIcon = current;

			foreach(var icon in Icons.Values)
			{
				if(current == icon) continue;
				if(current.X < icon.X && icon.X < retIcon.X ||
					current.X == icon.X && icon.X < retIcon.X && current.Y < icon.Y ||
					current.X < icon.X && retIcon.X == icon.X && icon.X < retIcon.X)
				{
					retIcon = icon;
				}
			}
			return retIcon;
		}

		/// <summary>
		/// 選択状態を更新する。
		/// </summary>
		/// <param name="target">対象となるコントロール</param>
		/// <param name="selected">選択状態</param>
		private void SetSelected(FrameworkElement target, bool selected)
		{
			// Icons are recognised by an IconViewModel DataContext and links by their element
			// type; any other element is left unchanged.
			var model = target.DataContext;
			if (model is IconViewModel)
			{
				var icon = (ImageIcon)target;
				icon.IsSelected = selected;
			}
			else if (target is Link)
			{
				var link = (Link)target;
				link.IsSelected = selected;
			}
		}

		/// <summary>
		/// 座標が canvas領域内にあるかチェックし、範囲の拡大・スクロールを行います
		/// </summary>
		/// <param name="point"></param>
		private void CalcCanvasSizeAndScroll(Point point)
		{
			if (!this.CanResizeAndScroll(point))
			{
				return;
			}

			bool isScroll = false;

			if (point.X + EditorCanvas.ResizeMargin > this.LayoutRoot.ActualWidth)
			{
				this.LayoutRoot.MinWidth = point.X + EditorCanvas.ResizeMargin;
				this.ScrollViewer.ScrollToHorizontalOffset(
					this.ScrollViewer.HorizontalOffset + EditorCanvas.ScrollOffset);
				isScroll = true;

			}

			if (point.Y + EditorCanvas.ResizeMargin > this.LayoutRoot.ActualHeight)
			{
				this.LayoutRoot.MinHeight = point.Y + EditorCanvas.ResizeMargin;
				this.ScrollViewer.ScrollToVerticalOffset(
					this.ScrollViewer.VerticalOffset + EditorCanvas.ScrollOffset);
				isScroll = true;
			}

			// After growing, the edge-scroll checks are skipped for this call.
			if (isScroll)
			{
				return;
			}

			if (point.X - EditorCanvas.ResizeMargin < this.ScrollViewer.HorizontalOffset)
			{
				this.ScrollViewer.ScrollToHorizontalOffset(
					this.ScrollViewer.HorizontalOffset - EditorCanvas.ScrollOffset);
			}
			if (point.Y - EditorCanvas.ResizeMargin < this.ScrollViewer.VerticalOffset)
			{
				this.ScrollViewer.ScrollToVerticalOffset(
					this.ScrollViewer.VerticalOffset - EditorCanvas.ScrollOffset);
			}
			if (point.X + ImageIcon.IconWidth + EditorCanvas.ResizeMargin > this.ScrollViewer.HorizontalOffset + this.ScrollViewer.ViewportWidth)
			{
				this.ScrollViewer.ScrollToHorizontalOffset(
					this.ScrollViewer.HorizontalOffset + EditorCanvas.ScrollOffset);
			}
			if (point.Y + ImageIcon.IconHeight + ImageIcon.TextHeight + EditorCanvas.ResizeMargin > this.ScrollViewer.VerticalOffset + this.ScrollViewer.ViewportHeight)
			{
				this.ScrollViewer.ScrollToVerticalOffset(
					this.ScrollViewer.VerticalOffset + EditorCanvas.ScrollOffset);
			}
		}

		/// <summary>
		/// Canvasのサイズを、Iconに合わせて調整する
		/// オミット対応
		/// </summary>
		private void AdjustCanvasSize()
		{
			double width = 0;
			double height = 0;
			foreach(object key in this.Icons.Keys)
			{
				if(MemoUtil.IsMemoViewModel(key) && !MemoUtil.GetMemoModel(key).IsMinimized)
				{
					MemoModel memomodel = MemoUtil.GetMemoModel(key);
					width = Math.Max(width, memomodel.X + memomodel.Width / 2);
					height = Math.Max(height, memomodel.Y + memomodel.Height);
				}
				else
				{
					ImageIcon icon = this.Icons[key];
					width = Math.Max(width, icon.X);
					height = Math.Max(height, icon.Y);
				}
			}
			this.LayoutRoot.MinWidth = width + ResizeMargin;
			this.LayoutRoot.MinHeight = height + ResizeMargin;
		}

		/// <summary>
		/// リンクを追加します。
		/// </summary>
		/// <param name="item">リンク</param>
		private Link AddLink(LinkItem item)
		{
			Link link = null;
			if (this.LinkTemplate != null)
			{
				link = this.LinkTemplate.LoadContent() as Link;
			}
			if (link == null)
			{
				link = new Link();
			}
			link.DataContext = item;
			link.MouseLeftButtonDown += this.mouseClickManager.HandleMouseLeftButtonDown;
			link.MouseLeftButtonUp += this.mouseClickManager.HandleMouseLeftButtonUp;
			this.SetupLinkEndPoint(link, item);
			int layerDepth = EditorCanvas.GetLayerDepth(link);
			link.AddToCanvas(this.GetLinkCanvas(layerDepth));
			Links.Add(item, link);
			return link;
		}

		/// <summary>
		/// リンクを削除します。
		/// </summary>
		/// <param name="item">リンク</param>
		/// <returns>
		/// 削除が成功したか
		/// </returns>
		private bool RemoveLink(LinkItem item)
		{
			// Returns false for an unknown item. The link is removed from the canvas found through
			// its current LayerDepth value.
			if (!this.Links.ContainsKey(item))
			{
				return false;
			}
			var link = Links[item];
			Links.Remove(item);
			int layerDepth = GetLayerDepth(link);
			link.RemoveFromCanvas(this.GetLinkCanvas(layerDepth));
			return true;
		}

		/// <summary>
		/// リンクを置きたいレイヤを返します。
		/// </summary>
		private Canvas GetLinkCanvas(int layerDepth)
		{
			if (layerDepth >= maxLinkLayerDepth)
			{
				ExpandLinkLayer(layerDepth);
			}
			int index = this.LayoutRoot.Children.IndexOf(this.LinkLayer);
			return (Canvas)this.LayoutRoot.Children[index + layerDepth];
		}

		/// <summary>
		/// リンク用のレイヤをdepth+1個になるまで拡張します。
		/// </summary>
		/// <param name="depth"></param>
		private void ExpandLinkLayer(int depth)
		{
			int index = this.LayoutRoot.Children.IndexOf(this.LinkLayer);
			while (depth >= maxLinkLayerDepth)
			{
				this.LayoutRoot.Children.Insert(index + maxLinkLayerDepth, new Canvas());
				maxLinkLayerDepth++;
			}
		}

		/// <summary>
		/// 指定した範囲内にあるiconを選択状態にします。
		/// </summary>
		/// <param name="left">左端x座標</param>
		/// <param name="top">上端y座標</param>
		/// <param name="width">幅</param>
		/// <param name="height">高さ</param>
		private void SelectIconRect(
				double left, double top, double width, double height)
		{
			foreach (ImageIcon icon in this.Icons.Values)
			{
				if (IsIconContainsRect(icon, left, top, width, height)
						&& icon.Visibility == Visibility.Visible)
				{
					icon.IsSelected = true;
				}
				else
				{
					icon.IsSelected = false;
				}
			}
		}

		/// <summary>
		/// 指定した範囲内にあるlinkを選択状態にします。
		/// </summary>
		/// <param name="left">左端x座標</param>
		/// <param name="top">上端y座標</param>
		/// <param name="width">幅</param>
		/// <param name="height">高さ</param>
		private void SelectLinkRect(
				double left, double top, double width, double height)
		{
			// Sets the state of every link; a collapsed or zero-length link is always deselected.
			foreach (var link in this.Links.Values)
			{
				if (IsLinkVisible(link)
						&& IsLinkIntersectRect(link, left, top, width, height))
				{
					link.IsSelected = true;
				}
				else
				{
					link.IsSelected = false;
				}
			}
		}

		/// <summary>
		/// Registers the callback for both offset properties by name, so scrolling in either
		/// direction updates the grid.
		/// </summary>
		private static void RegisterForScrollChangedNotification(
				ScrollViewer scrollViewer,
				PropertyChangedCallback onScrollViewerScrollChanged)
		{
			ControlUtil.RegisterForNotification(
					scrollViewer, "VerticalOffset", onScrollViewerScrollChanged);
			ControlUtil.RegisterForNotification(
					scrollViewer, "HorizontalOffset", onScrollViewerScrollChanged);
		}

		/// <summary>
		/// Matches when a vertical edge of the image lies strictly inside the rectangle's X span
		/// and a horizontal edge lies strictly inside its Y span. The image is centered under a
		/// wider text block: Canvas left 100, text 80 wide and image 32 wide give an image left of
		/// 124. Because of the strict tests, an edge exactly on the rectangle border does not
		/// count, and neither does an image that fully encloses the rectangle.
		/// </summary>
		private static bool IsIconContainsRect(ImageIcon icon, double left, double top, double width, double height)
		{
			double iconLeft =
				Canvas.GetLeft(icon) +
				(icon.TextBlock.ActualWidth > icon.Image.Width ?
						(icon.TextBlock.ActualWidth - icon.Image.Width) / 2 : 0);
			double iconTop = Canvas.GetTop(icon);
			double iconRight = iconLeft + icon.Image.Width;
			double iconBottom = iconTop + icon.Image.Height;
			return ((left < iconLeft && iconLeft < left + width) ||
					(left < iconRight && iconRight < left + width)) &&
					((top < iconTop && iconTop < top + height) ||
					(top < iconBottom && iconBottom < top + height));
		}

		/// <summary>
		/// A collapsed link, or one whose two ends are at the same point, counts as hidden for
		/// rubber-band selection.
		/// </summary>
		private static bool IsLinkVisible(Link link)
		{
			if (link.Visibility == Visibility.Collapsed)
			{
				return false;
			}
			if (link.FromX == link.ToX && link.FromY == link.ToY)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// True when both ends lie strictly inside the rectangle, or when the segment crosses any
		/// of its four sides.
		/// </summary>
		private static bool IsLinkIntersectRect(
				Link link, double left, double top, double width, double height)
		{
			double right = left + width;
			double bottom = top + height;
			// 線が矩形に完全に含まれる
			if (Between(top, link.FromY, bottom) &&
					Between(top, link.ToY, bottom) &&
					Between(left, link.FromX, right) &&
					Between(left, link.ToX, right))
			{
				return true;
			}
			// 線が矩形を横切る
			return IsLinkIntersectVirticalLine(link, left, top, bottom) ||
					IsLinkIntersectVirticalLine(link, right, top, bottom) ||
					IsLinkIntersectHorizontalLine(link, top, left, right) ||
					IsLinkIntersectHorizontalLine(link, bottom, left, right);
		}

		/// <summary>
		/// Needs x strictly between the two end X values, then interpolates the segment's y at x
		/// and tests it against the side. From (0,0) to (10,20) at x = 5 gives ((0-5)*20 -
		/// (10-5)*0)/(0-10) = 10.
		/// </summary>
		private static bool IsLinkIntersectVirticalLine(
				Link link, double x, double top, double bottom)
		{
			if (!Between(link.FromX, x, link.ToX))
			{
				return false;
			}
			if (link.FromX == link.ToX)
			{
				return x == link.FromX;
			}
			double y = ((link.FromX - x) * link.ToY - (link.ToX - x) * link.FromY) / (link.FromX - link.ToX);
			if (!Between(top, y, bottom))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same interpolation with the axes swapped: from (0,0) to (20,10) at y = 5 gives ((0-5)*20
		/// - (10-5)*0)/(0-10) = 10 for x.
		/// </summary>
		private static bool IsLinkIntersectHorizontalLine(
				Link link, double y, double left, double right)
		{
			if (!Between(link.FromY, y, link.ToY))
			{
				return false;
			}
			if (link.FromY == link.ToY)
			{
				return y == link.FromY;
			}
			double x = ((link.FromY - y) * link.ToX - (link.ToY - y) * link.FromX) / (link.FromY - link.ToY);
			if (!Between(left, x, right))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// True when b lies strictly between a and c in either order; Between(5,3,1) is true, and
		/// any equal pair such as Between(1,1,5) is false.
		/// </summary>
		private static bool Between(double a, double b, double c)
		{
			return (a > b && b > c) || (a < b && b < c);
		}
		#endregion
	}
}
