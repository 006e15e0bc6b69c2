// Stands in for Infragistics' XamMenuItem: a menu entry that raises Click, may be checked, and opens
// its own items as a submenu.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Infragistics.Controls.Menus.Primitives;

namespace Infragistics.Controls.Menus
{
    public class XamMenuItem : XamHeaderedItemsControl
    {
        public static readonly DependencyProperty IsSubmenuOpenProperty = DependencyProperty.Register(
            "IsSubmenuOpen", typeof(bool), typeof(XamMenuItem),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsSubmenuOpenChanged));

        public static readonly DependencyProperty IsCheckableProperty = DependencyProperty.Register(
            "IsCheckable", typeof(bool), typeof(XamMenuItem), new PropertyMetadata(false));

        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            "IsChecked", typeof(bool), typeof(XamMenuItem), new PropertyMetadata(false));

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            "Icon", typeof(object), typeof(XamMenuItem), new PropertyMetadata(null));

        static XamMenuItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamMenuItem), new FrameworkPropertyMetadata(typeof(XamMenuItem)));
            // Menus leave the keyboard focus where it is, so commands act on the focused element.
            FocusableProperty.OverrideMetadata(typeof(XamMenuItem), new FrameworkPropertyMetadata(false));
        }

        public event EventHandler Click;

        public bool IsSubmenuOpen
        {
            get { return (bool)GetValue(IsSubmenuOpenProperty); }
            set { SetValue(IsSubmenuOpenProperty, value); }
        }

        public bool IsCheckable
        {
            get { return (bool)GetValue(IsCheckableProperty); }
            set { SetValue(IsCheckableProperty, value); }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public object Icon
        {
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        private bool IsTopLevel
        {
            get { return this.ParentItemsControl is XamMenu; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.ApplyRole();
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            this.ApplyRole();
        }

        /// <summary>A bar item opens its submenu below itself and shows no icon or arrow column.</summary>
        private void ApplyRole()
        {
            Popup popup = this.GetTemplateChild("PART_Popup") as Popup;
            if (popup != null)
                popup.Placement = this.IsTopLevel ? System.Windows.Controls.Primitives.PlacementMode.Bottom : System.Windows.Controls.Primitives.PlacementMode.Right;
            ColumnDefinition icon = this.GetTemplateChild("IconColumn") as ColumnDefinition;
            if (icon != null)
                icon.Width = this.IsTopLevel ? new GridLength(0) : new GridLength(22);
            ColumnDefinition arrow = this.GetTemplateChild("ArrowColumn") as ColumnDefinition;
            if (arrow != null)
                arrow.Width = this.IsTopLevel ? new GridLength(0) : new GridLength(14);
        }

        private static void OnIsSubmenuOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamMenuItem item = (XamMenuItem)d;
            if ((bool)e.NewValue)
            {
                XamHeaderedItemsControl parent = item.ParentItemsControl;
                if (parent != null)
                    parent.CloseSubmenus(item);
            }
            else
            {
                item.CloseSubmenus(null);
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            XamHeaderedItemsControl parent = this.ParentItemsControl;
            if (parent == null)
                return;
            if (this.IsTopLevel)
            {
                // On the bar, moving to another item follows an open menu.
                bool anyOpen = false;
                foreach (object o in parent.Items)
                {
                    XamMenuItem sibling = parent.ItemContainerGenerator.ContainerFromItem(o) as XamMenuItem;
                    if (sibling != null && sibling != this && sibling.IsSubmenuOpen)
                        anyOpen = true;
                }
                if (anyOpen)
                {
                    parent.CloseSubmenus(this);
                    if (this.HasItems)
                        this.IsSubmenuOpen = true;
                }
            }
            else
            {
                parent.CloseSubmenus(this);
                if (this.HasItems && this.IsEnabled)
                    this.IsSubmenuOpen = true;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (e.Handled || !this.IsEnabled)
                return;
            e.Handled = true;
            if (this.HasItems)
            {
                this.IsSubmenuOpen = !this.IsSubmenuOpen;
                return;
            }
            if (this.IsCheckable)
                this.IsChecked = !this.IsChecked;
            EventHandler handler = this.Click;
            if (handler != null)
                handler(this, EventArgs.Empty);
            this.OnItemClicked(this);
        }
    }
}
