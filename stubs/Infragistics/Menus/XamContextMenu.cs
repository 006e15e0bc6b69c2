// Stands in for Infragistics' XamContextMenu: a menu shown in a popup, at the pointer or at given
// offsets from its placement target; raises Opening and ItemClicked.
using System;
using System.Windows;
using Infragistics.Controls.Menus.Primitives;
using Popup = System.Windows.Controls.Primitives.Popup;

namespace Infragistics.Controls.Menus
{
    public class XamContextMenu : XamHeaderedItemsControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen", typeof(bool), typeof(XamContextMenu), new PropertyMetadata(false, OnIsOpenChanged));

        private readonly Popup _popup;

        static XamContextMenu()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamContextMenu), new FrameworkPropertyMetadata(typeof(XamContextMenu)));
            // Menus leave the keyboard focus where it is, so commands act on the focused element.
            FocusableProperty.OverrideMetadata(typeof(XamContextMenu), new FrameworkPropertyMetadata(false));
        }

        public XamContextMenu()
        {
            this._popup = new Popup { StaysOpen = false, AllowsTransparency = true };
            this._popup.Closed += (s, e) => this.IsOpen = false;
        }

        public event EventHandler<OpeningEventArgs> Opening;

        public event EventHandler<ItemClickedEventArgs> ItemClicked;

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public PlacementMode Placement { get; set; }

        public double HorizontalOffset { get; set; }

        public double VerticalOffset { get; set; }

        public UIElement PlacementTarget { get; set; }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamContextMenu menu = (XamContextMenu)d;
            if ((bool)e.NewValue)
            {
                if (menu._popup.Child == null && menu.Parent == null)
                    menu._popup.Child = menu;
                menu._popup.PlacementTarget = menu.PlacementTarget;
                menu._popup.Placement = menu.Placement == PlacementMode.AbsolutePoint
                    ? System.Windows.Controls.Primitives.PlacementMode.Relative
                    : System.Windows.Controls.Primitives.PlacementMode.MousePoint;
                menu._popup.HorizontalOffset = menu.HorizontalOffset;
                menu._popup.VerticalOffset = menu.VerticalOffset;
                menu._popup.IsOpen = true;
            }
            else
            {
                menu.CloseSubmenus(null);
                menu._popup.IsOpen = false;
            }
        }

        /// <summary>Opens the menu for a click at the point within the target, unless Opening cancels it.</summary>
        internal void OpenFor(UIElement target, Point point)
        {
            OpeningEventArgs args = new OpeningEventArgs(target, point);
            EventHandler<OpeningEventArgs> handler = this.Opening;
            if (handler != null)
                handler(this, args);
            if (args.Cancel)
                return;
            this.PlacementTarget = target;
            this.IsOpen = true;
        }

        internal override void OnItemClicked(XamMenuItem item)
        {
            this.IsOpen = false;
            EventHandler<ItemClickedEventArgs> handler = this.ItemClicked;
            if (handler != null)
                handler(this, new ItemClickedEventArgs(item));
        }
    }
}
