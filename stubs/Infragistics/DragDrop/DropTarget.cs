// Stands in for Infragistics' DropTarget: set on an element with DragDropManager.DropTarget, it marks
// the element as a place where drags may be dropped.
using System.Windows;

namespace Infragistics.DragDrop
{
    public class DropTarget : Freezable
    {
        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.Register(
            "IsDropTarget", typeof(bool), typeof(DropTarget), new PropertyMetadata(true));

        public bool IsDropTarget
        {
            get { return (bool)GetValue(IsDropTargetProperty); }
            set { SetValue(IsDropTargetProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new DropTarget();
        }
    }
}
