/*
 * Draws one icon on a Canvas: an image with a text label, status overlay images, an index pane,
 * expand and fold buttons, and a border driven by the two Psp flags. Each dependency property
 * passes its new value to a private handler that updates a named element from the XAML. Position
 * is the control's top-left and ImagePosition is the image's top-left, and they differ by
 * LeftOffsetOfImage and TopOffsetOfImage; changing one recomputes the other, and a label resize
 * recomputes Position from ImagePosition. Drag-drop and click events are turned into the control's
 * own events, and Dispose detaches handlers and resets those events.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Util;
using Infragistics.DragDrop;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Editor
{
    public partial class ImageIcon : IDisposable
    {
        #region Dependency properties

        /// <summary>
        /// The new source is copied straight to the Image element's Source, with no coercion or
        /// default handling.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof (ImageSource), typeof (ImageIcon), new PropertyMetadata(
                ((d, e) =>
                {
                    var imageIcon = ((ImageIcon)d);
                    imageIcon.OnImageSourcePropertyChanged((ImageSource)e.NewValue);
                })));

        public ImageSource ImageSource
        {
            get { return (ImageSource) GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }


        /// <summary>
        /// Each change writes Canvas.Left and Canvas.Top, recomputes ImagePosition from the current
        /// offsets and raises PositionMoved.
        /// </summary>
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof (Point), typeof (ImageIcon), new PropertyMetadata(
                ((d, e) =>
                {
                    var imageIcon = ((ImageIcon)d);
                    imageIcon.OnPositionPropertyChanged((Point)e.NewValue);
                })));

        public Point Position
        {
            get { return (Point)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }


        /// <summary>
        /// A change moves the whole control so that the image lands on the given point, then writes
        /// the value back to its binding source.
        /// </summary>
        public static readonly DependencyProperty ImagePositionProperty =
            DependencyProperty.Register("ImagePosition", typeof (Point), typeof (ImageIcon), new PropertyMetadata(
                ((d, e) =>
                {
                    var imageIcon = ((ImageIcon)d);
                    imageIcon.OnImagePositionPropertyChanged((Point)e.NewValue);
                })));

        public Point ImagePosition
        {
            get { return (Point)GetValue(ImagePositionProperty); }
            set { SetValue(ImagePositionProperty, value); }
        }


        /// <summary>
        /// The label is copied as given into TextBlock; because its width feeds LeftOffsetOfImage,
        /// a text change can also trigger OnTextBlockSizeChanged.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof (string), typeof (ImageIcon), new PropertyMetadata(
                ((d, e) =>
                {
                    var imageIcon = ((ImageIcon)d);
                    imageIcon.OnTextPropertyChanged((string)e.NewValue);
                })));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }


        /// <summary>
        /// True applies the "SelectedColor" fill and "SelectedBorder" stroke to ImageBorder; false
        /// clears both and removes the border thickness.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof (bool), typeof (ImageIcon), new PropertyMetadata(
                ((d, e) =>
                {
                    var imageIcon = ((ImageIcon)d);
                    imageIcon.OnIsSelectedPropertyChanged((bool)e.NewValue);
                })));
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }


        /// <summary>
        /// Breakpoint, IsExecuting, IsModified and HasError each show or collapse one overlay
        /// image; false collapses it, so it takes no layout space.
        /// </summary>
        public static readonly DependencyProperty BreakpointProperty =
            DependencyProperty.Register("Breakpoint", typeof (bool), typeof (ImageIcon), new PropertyMetadata(
                ((d, e) =>
                {
                    var imageIcon = ((ImageIcon)d);
                    imageIcon.OnBreakpointPropertyChanged((bool)e.NewValue);
                })));
        public bool Breakpoint
        {
            get { return (bool)GetValue(BreakpointProperty); }
            set { SetValue(BreakpointProperty, value); }
        }


        public static readonly DependencyProperty IsExecutingProperty =
            DependencyProperty.Register("IsExecuting", typeof (bool), typeof (ImageIcon), new PropertyMetadata(
                ((d, e) =>
                {
                    var imageIcon = ((ImageIcon)d);
                    imageIcon.OnIsExecutingPropertyChanged((bool)e.NewValue);
                })));
        public bool IsExecuting
        {
            get { return (bool)GetValue(IsExecutingProperty); }
            set { SetValue(IsExecutingProperty, value); }
        }


        /// <summary>
        /// This property has an empty callback and is read only in
        /// OnSupportsExpansionPropertyChanged, so setting it alone does not swap the expand and
        /// fold buttons.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof (bool), typeof (ImageIcon), new PropertyMetadata(
                ((d, e) => { })));

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }


        public static readonly DependencyProperty IsModifiedProperty =
            DependencyProperty.Register("IsModified", typeof (bool), typeof (ImageIcon), new PropertyMetadata(
                ((d, e) =>
                {
                    var imageIcon = ((ImageIcon)d);
                    imageIcon.OnIsModifiedPropertyChanged((bool)e.NewValue);
                })));

        public bool IsModified
        {
            get { return (bool)GetValue(IsModifiedProperty); }
            set { SetValue(IsModifiedProperty, value); }
        }


        public static readonly DependencyProperty HasErrorProperty =

            DependencyProperty.Register("HasError", typeof (bool), typeof (ImageIcon), new PropertyMetadata(
                ((d, e) =>
                {
                    var imageIcon = ((ImageIcon)d);
                    imageIcon.OnHasErrorPropertyChanged((bool)e.NewValue);
                })));

        public bool HasError
        {
            get { return (bool)GetValue(HasErrorProperty); }
            set { SetValue(HasErrorProperty, value); }
        }
        

        /// <summary>
        /// A change picks which of the two buttons is shown from the current IsExpanded; false
        /// hides both.
        /// </summary>
        public static readonly DependencyProperty SupportsExpansionProperty =
            DependencyProperty.Register("SupportsExpansion", typeof (bool), typeof (ImageIcon), new PropertyMetadata(
                ((d, e) =>
                {
                    var imageIcon = ((ImageIcon)d);
                    imageIcon.OnSupportsExpansionPropertyChanged((bool)e.NewValue);
                })));

        public bool SupportsExpansion
        {
            get { return (bool)GetValue(SupportsExpansionProperty); }
            set { SetValue(SupportsExpansionProperty, value); }
        }


        /// <summary>
        /// The number is written as text to IndexText; whether the pane shows is set separately
        /// through IndexVisibility.
        /// </summary>
        public static readonly DependencyProperty IndexProperty =
            DependencyProperty.Register("Index", typeof (int), typeof (ImageIcon), new PropertyMetadata(
                ((d, e) =>
                {
                    var imageIcon = ((ImageIcon)d);
                    imageIcon.OnIndexPropertyChanged((int)e.NewValue);
                })));

        public int Index
        {
            get { return (int)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }


        public static readonly DependencyProperty IndexVisibilityProperty =
            DependencyProperty.Register("IndexVisibility", typeof (Visibility), typeof (ImageIcon),
                                        new PropertyMetadata(((d, e) =>
                                        {
                                            var imageIcon = ((ImageIcon)d);
                                            imageIcon.OnIndexVisibilityPropertyChanged((Visibility)e.NewValue);
                                        })));

        public Visibility IndexVisibility
        {
            get { return (Visibility)GetValue(IndexVisibilityProperty); }
            set { SetValue(IndexVisibilityProperty, value); }
        }

        /// <summary>
        /// IsInPspBlock and IsPspDataFlowVisible both go through TogglePspBlockBorder, so the
        /// border colour depends on the pair and not on either flag alone.
        /// </summary>
        public static readonly DependencyProperty IsInPspBlockProperty =
            DependencyProperty.Register("IsInPspBlock", typeof(bool),
                                        typeof(ImageIcon), new PropertyMetadata(((d, e) =>
                                        {
                                            var imageIcon = ((ImageIcon)d);
                                            imageIcon.OnIsInPspBlockPropertyChanged((bool)e.NewValue);
                                        })));

        public bool IsInPspBlock
        {
            get { return (bool)GetValue(IsInPspBlockProperty); }
            set { SetValue(IsInPspBlockProperty, value); }
        }


        public static readonly DependencyProperty IsPspDataFlowVisibleProperty =
            DependencyProperty.Register("IsPspDataFlowVisible", typeof (bool),
                                        typeof (ImageIcon), new PropertyMetadata(((d, e) =>
                                        {
                                            var imageIcon = ((ImageIcon)d);
                                            imageIcon.OnIsPspDataFlowVisiblePropertyChanged((bool)e.NewValue);
                                        })));

        public bool IsPspDataFlowVisible
        {
            get { return (bool)GetValue(IsPspDataFlowVisibleProperty); }
            set { SetValue(IsPspDataFlowVisibleProperty, value); }
        }

        #endregion Dependency properties


        #region Events

        /// <summary>
        /// Every event starts with an empty delegate, so it can be raised without a null check;
        /// Dispose restores the same empty delegates.
        /// </summary>
        public event EventHandler<DropEventArgs> IconDropped = delegate { };
        public event EventHandler<DragDropStartEventArgs> IconDragStarted = delegate { };
        public event EventHandler<PointMoveEventArgs> PositionMoving = delegate { };
        public event EventHandler<PointMoveEventArgs> PositionMoved = delegate { };
        public event EventHandler IsInPspBlockChanged = delegate {};
        public event EventHandler IsPspDataFlowVisibleChanged = delegate {};
        public event EventHandler<MouseButtonEventArgs> FoldButtonClicked = delegate { };
        public event EventHandler<MouseButtonEventArgs> ExpandButtonClicked = delegate { };

        #endregion Events

        #region Fields

        /// <summary>
        /// This manager delivers the clicks handled in OnMouseClickManagerClick; the control is
        /// both its owner and its single registered control.
        /// </summary>
        private readonly MouseClickManager mouseClickManager;
        private readonly Storyboard pspBlockAnimation;
        /// <summary>
        /// The other icon currently highlighted as a drop target while this one is dragged, or null
        /// when none is.
        /// </summary>
        private ImageIcon dragOverIcon;
        /// <summary>
        /// A shared instance created once per type. It is used only to read the XAML-declared Width
        /// and Height of its Image and TextBlock for the static size properties.
        /// </summary>
        private static readonly ImageIcon imageIcon = new ImageIcon();

        /// <summary>
        /// One shared transparent brush, used whenever the Psp block border must be invisible.
        /// </summary>
        private static readonly Brush TransparentBrush = new SolidColorBrush(Colors.Transparent);

        #endregion Fields


        public ImageIcon()
        {
            // This must run first: DragSource, TextBlock, Image and the other named elements used
            // below only exist after the XAML is loaded.
            InitializeComponent();

            DragSource.Drop += OnDragSourceDrop;
            DragSource.DragStart += OnDragSourceDragStart;
            DragSource.DragEnd += OnDragSourceDragEnd;
            DragSource.DragEnter += OnDragSourceDragEnter;
            DragSource.DragOver += OnDragSourceDragOver;
            DragSource.DragLeave += OnDragSourceDragLeave;

            // Clicks come from MouseClickManager rather than direct mouse handlers; its Click
            // handler does the hit test on the expand and fold buttons.
            mouseClickManager = new MouseClickManager(this, 500);
            mouseClickManager.AddControl(this);
            mouseClickManager.Click += OnMouseClickManagerClick;

            // The storyboard is built once for this control and exposed to subclasses through
            // PspBlockAnimation.
            pspBlockAnimation = PspBlockUtil.CreatePspBlockAnimation(this);

            // The label width feeds LeftOffsetOfImage, so any resize of the text re-anchors the
            // control around the image.
            TextBlock.SizeChanged += OnTextBlockSizeChanged;
        }

        /// <summary>
        /// Reverses the constructor's subscriptions and replaces every event list with an empty
        /// delegate, so this control no longer refers to former subscribers.
        /// </summary>
        public void Dispose()
        {
            DragSource.Drop -= OnDragSourceDrop;
            DragSource.DragStart -= OnDragSourceDragStart;
            DragSource.DragEnd -= OnDragSourceDragEnd;
            DragSource.DragEnter -= OnDragSourceDragEnter;
            DragSource.DragOver -= OnDragSourceDragOver;
            DragSource.DragLeave -= OnDragSourceDragLeave;

            mouseClickManager.Click -= OnMouseClickManagerClick;

            TextBlock.SizeChanged -= OnTextBlockSizeChanged;

            IconDropped = delegate { };
            IconDragStarted = delegate { };
            PositionMoving = delegate { };
            PositionMoved = delegate { };
            FoldButtonClicked = delegate { };
            ExpandButtonClicked = delegate { };
            IsInPspBlockChanged = delegate { };
            IsPspDataFlowVisibleChanged = delegate { };

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// IconWidth, IconHeight and TextHeight read declared sizes from the shared static
        /// instance, not the ActualWidth or ActualHeight of any shown icon.
        /// </summary>
        public static double IconWidth
        {
            get { return imageIcon.Image.Width; }
        }

        public static double IconHeight
        {
            get { return imageIcon.Image.Height; }
        }

        public static double TextHeight
        {
            get { return imageIcon.TextBlock.Height; }
        }

        /// <summary>
        /// The DataContext viewed as an IconViewModel through ControlUtil.
        /// </summary>
        public IconViewModel ViewModel
        {
            get { return ControlUtil.CastDataContext<IconViewModel>(this); }
        }

        /// <summary>
        /// The horizontal centre uses half of the wider of the label and the Psp border. Example:
        /// X=100, text 80 wide, border 48 wide gives 140; Y=50 with border height 48 gives 74.
        /// </summary>
        public virtual Point ImageCenterPoint
        {
            get
            {
                return new Point(X + (TextBlock.ActualWidth > PspBlockBorder.Width
                                          ? TextBlock.ActualWidth/2
                                          : PspBlockBorder.Width/2),
                                 Y + PspBlockBorder.Height/2);
            }
        }

        /// <summary>
        /// The image is centred across the wider of label and border. Example: text 80 and image 32
        /// give (80-32)/2=24; text 20, border 48 and image 32 fall to the border branch, giving
        /// (48-32)/2=8.
        /// </summary>
        public virtual double LeftOffsetOfImage
        {
            get
            {
                return (TextBlock.ActualWidth - Image.ActualWidth > 0
                            ? TextBlock.ActualWidth - Image.ActualWidth
                            : PspBlockBorder.ActualWidth - Image.ActualWidth)/2;
            }
        }

        public virtual double TopOffsetOfImage
        {
            // The image is centred vertically in the border. Example: border 48 and image 32 give
            // 8.
            get { return (PspBlockBorder.ActualHeight - Image.ActualHeight)/2; }
        }


        /// <summary>
        /// X and Y read the Canvas attached properties set in OnPositionPropertyChanged.
        /// </summary>
        public double X
        {
            get { return Canvas.GetLeft(this); }
        }

        public double Y
        {
            get { return Canvas.GetTop(this); }
        }

        /// <summary>
        /// Gives subclasses the storyboard built in the constructor.
        /// </summary>
        protected Storyboard PspBlockAnimation
        {
            get { return pspBlockAnimation; }
        }

        private void OnImageSourcePropertyChanged(ImageSource imageSource)
        {
            Image.Source = imageSource;
        }

        /// <summary>
        /// ImagePosition is derived after the canvas coordinates are written, so the offsets apply
        /// to the new location.
        /// </summary>
        private void OnPositionPropertyChanged(Point point)
        {
            Canvas.SetLeft(this, point.X);
            Canvas.SetTop(this, point.Y);

            RecalculateImagePosition();
            PositionMoved(this, new PointMoveEventArgs(point));
        }

        /// <summary>
        /// Finds the top-left that puts the image at the point and assigns Position only if it
        /// differs from the canvas coordinates. That stops the cycle: Position then recomputes
        /// ImagePosition to the same value, which raises no second change. Example: point (124,58)
        /// with offsets 24 and 8 gives Position (100,50).
        /// </summary>
        private void OnImagePositionPropertyChanged(Point point)
        {
            bool p = false;

            double x = point.X - LeftOffsetOfImage;
            if (X != x)
            {
                p = true;
            }
            double y = point.Y - TopOffsetOfImage;
            if (Y != y)
            {
                p = true;
            }
            if (p)
            {
                Position = new Point(x, y);
                PositionMoved(this, new PointMoveEventArgs(Position));
            }

            // The binding source receives the current ImagePosition on every change, whether or
            // not Position moved.
            BindingExpression bindingExpression = GetBindingExpression(ImagePositionProperty);
            bindingExpression.UpdateSource();
        }

        /// <summary>
        /// The inverse of RecalculatePosition: image point = control top-left plus offsets.
        /// </summary>
        protected void RecalculateImagePosition()
        {
            ImagePosition = new Point(Position.X + LeftOffsetOfImage, Position.Y + TopOffsetOfImage);
        }

        /// <summary>
        /// Keeps the image fixed while the offsets change. Example: the label grows from 80 to 120
        /// with a 32-wide image, so the offset goes from 24 to 44; with ImagePosition.X at 124,
        /// Position.X moves from 100 to 80.
        /// </summary>
        protected void RecalculatePosition()
        {
            Position = new Point(ImagePosition.X - LeftOffsetOfImage, ImagePosition.Y - TopOffsetOfImage);
        }

        private void OnTextPropertyChanged(string text)
        {
            TextBlock.Text = text;
        }

        private void OnIsSelectedPropertyChanged(bool newValue)
        {
            if (newValue)
            {
                ImageBorder.Background = (Brush)Resources["SelectedColor"];
                ImageBorder.BorderBrush = (Brush)Resources["SelectedBorder"];
                ImageBorder.BorderThickness = new Thickness(1);
            }
            else
            {
                ImageBorder.Background = null;
                ImageBorder.BorderBrush = null;
                ImageBorder.BorderThickness = new Thickness();
            }
        }

        private void OnBreakpointPropertyChanged(bool visible)
        {
            BreakpointImage.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnIsExecutingPropertyChanged(bool executing)
        {
            ExecutingImage.Visibility = executing ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnIsModifiedPropertyChanged(bool modified)
        {
            ModifiedImage.Visibility = modified ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnHasErrorPropertyChanged(bool hasError)
        {
            ErrorImage.Visibility = hasError ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// At most one of the two buttons is visible: fold when expanded, expand when not.
        /// </summary>
        private void OnSupportsExpansionPropertyChanged(bool supportsExpansion)
        {
            if (supportsExpansion)
            {
                if (IsExpanded)
                {
                    ExpandButtonImage.Visibility = Visibility.Collapsed;
                    FoldButtonImage.Visibility = Visibility.Visible;
                }
                else
                {
                    ExpandButtonImage.Visibility = Visibility.Visible;
                    FoldButtonImage.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                ExpandButtonImage.Visibility = Visibility.Collapsed;
                FoldButtonImage.Visibility = Visibility.Collapsed;
            }
        }

        private void OnIndexPropertyChanged(int index)
        {
            // Shown with the current culture's integer formatting.
            IndexText.Text = index.ToString();
        }

        private void OnIndexVisibilityPropertyChanged(Visibility visibility)
        {
            IndexPane.Visibility = visibility;
        }

        /// <summary>
        /// The border is updated before IsInPspBlockChanged is raised, so handlers see the new
        /// border state.
        /// </summary>
        private void OnIsInPspBlockPropertyChanged(bool inPspBlock)
        {
            TogglePspBlockBorder();
            IsInPspBlockChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Virtual so subclasses can change the reaction; this version updates the border first and
        /// then raises IsPspDataFlowVisibleChanged.
        /// </summary>
        protected virtual void OnIsPspDataFlowVisiblePropertyChanged(bool visible)
        {
            TogglePspBlockBorder();
            IsPspDataFlowVisibleChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// An exception from any IconDropped subscriber is caught here and shown in an ErrorDialog
        /// on the main content panel instead of reaching the drag-drop framework.
        /// </summary>
        private void OnDragSourceDrop(object sender, DropEventArgs e)
        {
            try
            {
                IconDropped(this, e);
            }
            catch (Exception ex)
            {
                new WebStudio.Views.Controls.ErrorDialog(ex) {Height = 300}.ShowError(WebStudio.Views.Studio.MainContentPanel);
            }
        }

        /// <summary>
        /// Opacity drops to 0.2, and the restore to 1 is queued on the dispatcher, so it runs only
        /// after this handler and IconDragStarted have finished.
        /// </summary>
        private void OnDragSourceDragStart(object sender, DragDropStartEventArgs e)
        {
            e.DragSource.Opacity = 0.2;
            Dispatcher.BeginInvoke(() => e.DragSource.Opacity = 1D);

            IconDragStarted(this, e);
        }

        /// <summary>
        /// Clears any highlight left on another icon when the drag ends, dropped or not.
        /// </summary>
        private void OnDragSourceDragEnd(object sender, DragDropEventArgs e)
        {
            if (dragOverIcon != null)
            {
                HideHighlight(dragOverIcon);
                dragOverIcon = null;
            }
        }

        /// <summary>
        /// The pointer position is taken relative to the root (null), not to this control, and is
        /// forwarded as PositionMoving.
        /// </summary>
        private void OnDragSourceDragOver(object sender, DragDropMoveEventArgs e)
        {
            PositionMoving(this, new PointMoveEventArgs(e.GetPosition(null)));
        }

        private void OnDragSourceDragEnter(object sender, DragDropCancelEventArgs e)
        {
            // Only another ImageIcon is highlighted; entering this control or any other target
            // leaves dragOverIcon unchanged.
            if (e.DropTarget is ImageIcon && e.DropTarget != this)
            {
                dragOverIcon = (ImageIcon)e.DropTarget;
                ShowHighlight(dragOverIcon);
            }
        }

        private void OnDragSourceDragLeave(object sender, DragDropEventArgs e)
        {
            // Leaving a target clears the highlight only if it is the icon now highlighted;
            // leaving anything else does nothing.
            if (e.DropTarget == dragOverIcon)
            {
                HideHighlight(dragOverIcon);
                dragOverIcon = null;
            }
        }

        private void OnMouseClickManagerClick(object sender, MouseButtonEventArgs e)
        {
            // The point is relative to Image, because IsIncluded compares it with the button
            // margins. The buttons are swapped here before the event is raised, and the sender
            // passed on is the click manager, not this control.
            var p = e.GetPosition(Image);
            if (ExpandButtonImage.Visibility == Visibility.Visible && IsIncluded(ExpandButtonImage, p))
            {
                ExpandButtonImage.Visibility = Visibility.Collapsed;
                FoldButtonImage.Visibility = Visibility.Visible;
                ExpandButtonClicked(sender, e);
            }
            else if (FoldButtonImage.Visibility == Visibility.Visible && IsIncluded(FoldButtonImage, p))
            {
                FoldButtonImage.Visibility = Visibility.Collapsed;
                ExpandButtonImage.Visibility = Visibility.Visible;
                FoldButtonClicked(sender, e);
            }
        }

        private void OnTextBlockSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The label resize changed the offsets, so Position is recomputed from the unchanged
            // ImagePosition.
            RecalculatePosition();
        }

        /// <summary>
        /// The public ShowHighlight and HideHighlight apply the drop-target highlight to this icon
        /// itself.
        /// </summary>
        public void ShowHighlight()
        {
            ShowHighlight(this);
        }

        public void HideHighlight()
        {
            HideHighlight(this);
        }

        /// <summary>
        /// Shrinks the Psp border to the image's declared size and removes its stroke, thickness
        /// and corner radius; only subclasses can call it.
        /// </summary>
        protected void HidePspBlockBorder()
        {
            PspBlockBorder.Width = Image.Width;
            PspBlockBorder.Height = Image.Height;
            PspBlockBorder.BorderBrush = TransparentBrush;
            PspBlockBorder.BorderThickness = new Thickness();
            PspBlockBorder.CornerRadius = new CornerRadius();
        }

        /// <summary>
        /// The brush comes from this control's Resources even when the target is another icon, so
        /// both icons use this icon's "DragOverHilight".
        /// </summary>
        private void ShowHighlight(ImageIcon imageIcon)
        {
            imageIcon.ImageBorder.BorderBrush = (Brush)Resources["DragOverHilight"];
            imageIcon.ImageBorder.BorderThickness = new Thickness(1);
        }

        /// <summary>
        /// Clears only the stroke and thickness, so a selection fill set by
        /// OnIsSelectedPropertyChanged stays; the selection border is removed as well.
        /// </summary>
        private void HideHighlight(ImageIcon imageIcon)
        {
            imageIcon.ImageBorder.BorderBrush = null;
            imageIcon.ImageBorder.BorderThickness = new Thickness();
        }

        private void TogglePspBlockBorder()
        {
            // The default Psp brush is used only when both flags are true; any other combination
            // gives a transparent border.
            if (IsPspDataFlowVisible)
            {
                PspBlockBorder.BorderBrush = IsInPspBlock ? PspBlockUtil.DefaultPspBlockBrush : TransparentBrush;
            }
            else
            {
                PspBlockBorder.BorderBrush = TransparentBrush;
            }
        }

        /// <summary>
        /// A hit test from the image's Margin and declared Width and Height, with edges inclusive.
        /// Example: margin left 20, top 0, size 12 by 12: point (26,5) is inside and (33,5) is
        /// outside.
        /// </summary>
        private static bool IsIncluded(Image image, Point p)
        {
            var margin = image.Margin;
            return (margin.Left <= p.X && p.X <= margin.Left + image.Width && margin.Top <= p.Y &&
                    p.Y <= margin.Top + image.Height);
        }
    }
}
