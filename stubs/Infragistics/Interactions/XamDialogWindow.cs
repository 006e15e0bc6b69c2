// Stands in for Infragistics' XamDialogWindow: a window drawn inside a container panel. Added to a
// panel it shows itself at its StartupPosition; IsModal lays ModalBackground over the container
// below it; its header moves it (kept inside the container with RestrictInContainer), its corner
// resizes it when IsResizable, and its buttons minimize, maximize and close it. Every WindowState
// change raises WindowStateChanging (cancellable) and WindowStateChanged; Close() goes to Hidden
// and then to Closed.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Infragistics.Controls.Interactions
{
    [TemplatePart(Name = "PART_Header", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_Content", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_Resize", Type = typeof(Thumb))]
    public class XamDialogWindow : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(object), typeof(XamDialogWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty WindowStateProperty = DependencyProperty.Register(
            "WindowState", typeof(WindowState), typeof(XamDialogWindow),
            new PropertyMetadata(WindowState.Normal, OnWindowStateChanged, CoerceWindowState));

        public static readonly DependencyProperty IsModalProperty = DependencyProperty.Register(
            "IsModal", typeof(bool), typeof(XamDialogWindow), new PropertyMetadata(false, (d, e) => ((XamDialogWindow)d).UpdateModalLayer()));

        public static readonly DependencyProperty ModalBackgroundProperty = DependencyProperty.Register(
            "ModalBackground", typeof(Brush), typeof(XamDialogWindow), new PropertyMetadata(Brushes.Gray, (d, e) => ((XamDialogWindow)d).UpdateModalLayer()));

        public static readonly DependencyProperty ModalBackgroundOpacityProperty = DependencyProperty.Register(
            "ModalBackgroundOpacity", typeof(double), typeof(XamDialogWindow), new PropertyMetadata(0.3, (d, e) => ((XamDialogWindow)d).UpdateModalLayer()));

        public static readonly DependencyProperty TopProperty = DependencyProperty.Register(
            "Top", typeof(double), typeof(XamDialogWindow), new PropertyMetadata(0.0, (d, e) => ((XamDialogWindow)d).MoveTo(((XamDialogWindow)d).Margin.Left, (double)e.NewValue)));

        public static readonly DependencyProperty LeftProperty = DependencyProperty.Register(
            "Left", typeof(double), typeof(XamDialogWindow), new PropertyMetadata(0.0, (d, e) => ((XamDialogWindow)d).MoveTo((double)e.NewValue, ((XamDialogWindow)d).Margin.Top)));

        public static readonly DependencyProperty RestrictInContainerProperty = DependencyProperty.Register(
            "RestrictInContainer", typeof(bool), typeof(XamDialogWindow), new PropertyMetadata(false));

        public static readonly DependencyProperty StartupPositionProperty = DependencyProperty.Register(
            "StartupPosition", typeof(StartupPosition), typeof(XamDialogWindow), new PropertyMetadata(StartupPosition.Center));

        public static readonly DependencyProperty IsResizableProperty = DependencyProperty.Register(
            "IsResizable", typeof(bool), typeof(XamDialogWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty MinimizeButtonVisibilityProperty = DependencyProperty.Register(
            "MinimizeButtonVisibility", typeof(Visibility), typeof(XamDialogWindow), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty MaximizeButtonVisibilityProperty = DependencyProperty.Register(
            "MaximizeButtonVisibility", typeof(Visibility), typeof(XamDialogWindow), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty CloseButtonVisibilityProperty = DependencyProperty.Register(
            "CloseButtonVisibility", typeof(Visibility), typeof(XamDialogWindow), new PropertyMetadata(Visibility.Visible));

        private FrameworkElement _header;
        private FrameworkElement _content;
        private Thumb _resize;
        private Rectangle _modalLayer;
        private bool _positioned;
        private bool _moving;
        private Point _moveStart;
        private Thickness _moveStartMargin;
        private Size _normalSize;

        static XamDialogWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamDialogWindow), new FrameworkPropertyMetadata(typeof(XamDialogWindow)));
        }

        public XamDialogWindow()
        {
            this.Loaded += (s, e) => { this.PlaceAtStartup(); this.UpdateModalLayer(); };
            this.Unloaded += (s, e) => this.RemoveModalLayer();
        }

        public event EventHandler<WindowStateChangingEventArgs> WindowStateChanging;

        public event EventHandler<WindowStateChangedEventArgs> WindowStateChanged;

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public WindowState WindowState
        {
            get { return (WindowState)GetValue(WindowStateProperty); }
            set { SetValue(WindowStateProperty, value); }
        }

        public bool IsModal
        {
            get { return (bool)GetValue(IsModalProperty); }
            set { SetValue(IsModalProperty, value); }
        }

        public Brush ModalBackground
        {
            get { return (Brush)GetValue(ModalBackgroundProperty); }
            set { SetValue(ModalBackgroundProperty, value); }
        }

        public double ModalBackgroundOpacity
        {
            get { return (double)GetValue(ModalBackgroundOpacityProperty); }
            set { SetValue(ModalBackgroundOpacityProperty, value); }
        }

        public bool RestrictInContainer
        {
            get { return (bool)GetValue(RestrictInContainerProperty); }
            set { SetValue(RestrictInContainerProperty, value); }
        }

        /// <summary>The window's top edge in its container; set, it is where a Manual window shows.</summary>
        public double Top
        {
            get { return this.OffsetInContainer().Y; }
            set { SetValue(TopProperty, value); this.MoveTo(this.Margin.Left, value); }
        }

        /// <summary>The window's left edge in its container; set, it is where a Manual window shows.</summary>
        public double Left
        {
            get { return this.OffsetInContainer().X; }
            set { SetValue(LeftProperty, value); this.MoveTo(value, this.Margin.Top); }
        }

        private void MoveTo(double left, double top)
        {
            this.Margin = new Thickness(left, top, 0, 0);
        }

        private Point OffsetInContainer()
        {
            UIElement container = this.Parent as UIElement;
            return container != null && this.IsLoaded
                ? this.TranslatePoint(new Point(0, 0), container)
                : new Point(this.Margin.Left, this.Margin.Top);
        }

        public StartupPosition StartupPosition
        {
            get { return (StartupPosition)GetValue(StartupPositionProperty); }
            set { SetValue(StartupPositionProperty, value); }
        }

        public bool IsResizable
        {
            get { return (bool)GetValue(IsResizableProperty); }
            set { SetValue(IsResizableProperty, value); }
        }

        public Visibility MinimizeButtonVisibility
        {
            get { return (Visibility)GetValue(MinimizeButtonVisibilityProperty); }
            set { SetValue(MinimizeButtonVisibilityProperty, value); }
        }

        public Visibility MaximizeButtonVisibility
        {
            get { return (Visibility)GetValue(MaximizeButtonVisibilityProperty); }
            set { SetValue(MaximizeButtonVisibilityProperty, value); }
        }

        public Visibility CloseButtonVisibility
        {
            get { return (Visibility)GetValue(CloseButtonVisibilityProperty); }
            set { SetValue(CloseButtonVisibilityProperty, value); }
        }

        /// <summary>Hides the window and then closes it; a WindowStateChanging handler may stop either step.</summary>
        public void Close()
        {
            this.WindowState = WindowState.Hidden;
            if (this.WindowState == WindowState.Hidden)
                this.WindowState = WindowState.Closed;
        }

        /// <summary>Puts the window above the other children of its panel.</summary>
        public void BringToFront()
        {
            Panel panel = this.Parent as Panel;
            if (panel == null)
                return;
            int top = 0;
            foreach (UIElement child in panel.Children)
                if (child != this && child != this._modalLayer)
                    top = Math.Max(top, Panel.GetZIndex(child));
            if (this._modalLayer != null)
                Panel.SetZIndex(this._modalLayer, top + 1);
            Panel.SetZIndex(this, top + 2);
        }

        public override void OnApplyTemplate()
        {
            if (this._header != null)
            {
                this._header.MouseLeftButtonDown -= this.OnHeaderMouseLeftButtonDown;
                this._header.MouseMove -= this.OnHeaderMouseMove;
                this._header.MouseLeftButtonUp -= this.OnHeaderMouseLeftButtonUp;
                this._header.LostMouseCapture -= this.OnHeaderLostMouseCapture;
            }
            if (this._resize != null)
                this._resize.DragDelta -= this.OnResizeDragDelta;
            base.OnApplyTemplate();
            this._header = this.GetTemplateChild("PART_Header") as FrameworkElement;
            this._content = this.GetTemplateChild("PART_Content") as FrameworkElement;
            this._resize = this.GetTemplateChild("PART_Resize") as Thumb;
            if (this._header != null)
            {
                this._header.MouseLeftButtonDown += this.OnHeaderMouseLeftButtonDown;
                this._header.MouseMove += this.OnHeaderMouseMove;
                this._header.MouseLeftButtonUp += this.OnHeaderMouseLeftButtonUp;
                this._header.LostMouseCapture += this.OnHeaderLostMouseCapture;
            }
            if (this._resize != null)
                this._resize.DragDelta += this.OnResizeDragDelta;
            this.HookButton("PART_Minimize", () => this.WindowState = this.WindowState == WindowState.Minimized ? WindowState.Normal : WindowState.Minimized);
            this.HookButton("PART_Maximize", () => this.WindowState = this.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized);
            this.HookButton("PART_Close", this.Close);
            this.ApplyState(this.WindowState);
        }

        private void HookButton(string name, Action action)
        {
            ButtonBase button = this.GetTemplateChild(name) as ButtonBase;
            if (button != null)
                button.Click += (s, e) => action();
        }

        private static object CoerceWindowState(DependencyObject d, object value)
        {
            XamDialogWindow window = (XamDialogWindow)d;
            WindowState current = window.WindowState;
            WindowState next = (WindowState)value;
            if (current == next)
                return value;
            WindowStateChangingEventArgs args = new WindowStateChangingEventArgs(current, next);
            EventHandler<WindowStateChangingEventArgs> handler = window.WindowStateChanging;
            if (handler != null)
                handler(window, args);
            return args.Cancel ? current : value;
        }

        private static void OnWindowStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamDialogWindow window = (XamDialogWindow)d;
            WindowState previous = (WindowState)e.OldValue;
            WindowState next = (WindowState)e.NewValue;
            window.ApplyState(next, previous);
            EventHandler<WindowStateChangedEventArgs> handler = window.WindowStateChanged;
            if (handler != null)
                handler(window, new WindowStateChangedEventArgs(next));
        }

        /// <summary>Shows the window or not, and its content unless minimized.</summary>
        private void ApplyState(WindowState state)
        {
            bool visible = state != WindowState.Hidden && state != WindowState.Closed;
            this.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            if (this._content != null)
                this._content.Visibility = state == WindowState.Minimized ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>Applies a change of state: a maximized window fills its container, a minimized one shrinks to its header.</summary>
        private void ApplyState(WindowState state, WindowState previous)
        {
            this.ApplyState(state);
            bool wasSized = previous == WindowState.Maximized || previous == WindowState.Minimized;
            bool isSized = state == WindowState.Maximized || state == WindowState.Minimized;
            if (!wasSized && isSized)
                this._normalSize = new Size(this.Width, this.Height);
            if (state == WindowState.Maximized)
            {
                // Fills the container (a Canvas too), keeping a real size for a two-way bound Width and Height.
                FrameworkElement container = this.Parent as FrameworkElement;
                this.Width = container != null ? container.ActualWidth : double.NaN;
                this.Height = container != null ? container.ActualHeight : double.NaN;
                this.Margin = new Thickness(0);
                this.HorizontalAlignment = HorizontalAlignment.Stretch;
                this.VerticalAlignment = VerticalAlignment.Stretch;
            }
            else if (state == WindowState.Minimized)
            {
                // Only the header shows: the window's height less its (now collapsed) content's.
                this.Width = this._normalSize.Width;
                this.Height = this._content != null ? this.ActualHeight - this._content.ActualHeight : double.NaN;
            }
            else if (wasSized)
            {
                this.Width = this._normalSize.Width;
                this.Height = this._normalSize.Height;
                if (previous == WindowState.Maximized)
                {
                    this.HorizontalAlignment = HorizontalAlignment.Center;
                    this.VerticalAlignment = VerticalAlignment.Center;
                }
            }
            this.UpdateModalLayer();
        }

        /// <summary>Centers the window in its container, or puts it at the top left for Manual.</summary>
        private void PlaceAtStartup()
        {
            if (this._positioned)
                return;
            this._positioned = true;
            Grid.SetRowSpan(this, int.MaxValue);
            Grid.SetColumnSpan(this, int.MaxValue);
            if (this.StartupPosition == StartupPosition.Manual)
            {
                this.HorizontalAlignment = HorizontalAlignment.Left;
                this.VerticalAlignment = VerticalAlignment.Top;
            }
            else
            {
                this.HorizontalAlignment = HorizontalAlignment.Center;
                this.VerticalAlignment = VerticalAlignment.Center;
            }
        }

        /// <summary>A modal window that shows lays a rectangle over its panel just below itself.</summary>
        private void UpdateModalLayer()
        {
            Panel panel = this.Parent as Panel;
            bool show = this.IsModal && this.IsLoaded && panel != null
                && this.WindowState != WindowState.Hidden && this.WindowState != WindowState.Closed;
            if (!show)
            {
                this.RemoveModalLayer();
                return;
            }
            if (this._modalLayer == null)
            {
                this._modalLayer = new Rectangle();
                Grid.SetRowSpan(this._modalLayer, int.MaxValue);
                Grid.SetColumnSpan(this._modalLayer, int.MaxValue);
                panel.Children.Insert(panel.Children.IndexOf(this), this._modalLayer);
                Panel.SetZIndex(this._modalLayer, Panel.GetZIndex(this));
            }
            this._modalLayer.Fill = this.ModalBackground;
            this._modalLayer.Opacity = this.ModalBackgroundOpacity;
        }

        private void RemoveModalLayer()
        {
            if (this._modalLayer == null)
                return;
            Panel panel = this._modalLayer.Parent as Panel;
            if (panel != null)
                panel.Children.Remove(this._modalLayer);
            this._modalLayer = null;
        }

        private void OnHeaderMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement container = this.Parent as FrameworkElement;
            if (container == null || this.WindowState == WindowState.Maximized)
                return;
            // From here on the window keeps its place through its margin, which a move sets through Left and Top.
            Point topLeft = this.TranslatePoint(new Point(0, 0), container);
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;
            this.Margin = new Thickness(topLeft.X, topLeft.Y, 0, 0);
            this._moveStart = e.GetPosition(container);
            this._moveStartMargin = this.Margin;
            this._moving = this._header.CaptureMouse();
            this.BringToFront();
        }

        private void OnHeaderMouseMove(object sender, MouseEventArgs e)
        {
            FrameworkElement container = this.Parent as FrameworkElement;
            if (!this._moving || container == null)
                return;
            Vector delta = e.GetPosition(container) - this._moveStart;
            double left = this._moveStartMargin.Left + delta.X;
            double top = this._moveStartMargin.Top + delta.Y;
            if (this.RestrictInContainer)
            {
                left = Math.Max(0, Math.Min(left, container.ActualWidth - this.ActualWidth));
                top = Math.Max(0, Math.Min(top, container.ActualHeight - this.ActualHeight));
            }
            this.Left = left;
            this.Top = top;
        }

        private void OnHeaderMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!this._moving)
                return;
            this._moving = false;
            this._header.ReleaseMouseCapture();
        }

        /// <summary>A move ends when the header loses the mouse, e.g. to a drag that the window starts.</summary>
        private void OnHeaderLostMouseCapture(object sender, MouseEventArgs e)
        {
            this._moving = false;
        }

        private void OnResizeDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (!this.IsResizable || this.WindowState != WindowState.Normal)
                return;
            double width = (double.IsNaN(this.Width) ? this.ActualWidth : this.Width) + e.HorizontalChange;
            double height = (double.IsNaN(this.Height) ? this.ActualHeight : this.Height) + e.VerticalChange;
            this.Width = Math.Max(Math.Max(this.MinWidth, 40), width);
            this.Height = Math.Max(Math.Max(this.MinHeight, 24), height);
        }
    }
}
