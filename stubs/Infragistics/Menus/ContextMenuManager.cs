// Stands in for Infragistics' ContextMenuManager and the ContextMenuService calls that attach it: an
// element with a manager opens the manager's XamContextMenu when it is right-clicked.
// ContextMenuService.GetManager/SetManager are extension members on WPF's ContextMenuService, whose
// name the callers' files also import.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Infragistics.Controls.Menus
{
    public class ContextMenuManager : DependencyObject
    {
        internal static readonly DependencyProperty ManagerProperty = DependencyProperty.RegisterAttached(
            "Manager", typeof(ContextMenuManager), typeof(ContextMenuManager), new PropertyMetadata(null, OnManagerChanged));

        public XamContextMenu ContextMenu { get; set; }

        private static void OnManagerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            if (element == null)
                return;
            element.MouseRightButtonUp -= OnElementMouseRightButtonUp;
            if (e.NewValue != null)
                element.MouseRightButtonUp += OnElementMouseRightButtonUp;
        }

        private static void OnElementMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
                return;
            UIElement element = (UIElement)sender;
            ContextMenuManager manager = (ContextMenuManager)element.GetValue(ManagerProperty);
            if (manager == null || manager.ContextMenu == null)
                return;
            // The innermost element with a manager opens its menu; the outer ones see it handled.
            e.Handled = true;
            manager.ContextMenu.OpenFor(element, e.GetPosition(element));
        }
    }

    public static class ContextMenuServiceExtensions
    {
        extension(ContextMenuService)
        {
            public static ContextMenuManager GetManager(DependencyObject element)
            {
                return (ContextMenuManager)element.GetValue(ContextMenuManager.ManagerProperty);
            }

            public static void SetManager(DependencyObject element, ContextMenuManager manager)
            {
                if (manager == null)
                    element.ClearValue(ContextMenuManager.ManagerProperty);
                else
                    element.SetValue(ContextMenuManager.ManagerProperty, manager);
            }
        }
    }
}
