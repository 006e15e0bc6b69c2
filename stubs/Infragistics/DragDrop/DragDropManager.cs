// Stands in for Infragistics' DragDropManager: attaches DragSource and DropTarget to elements and runs
// a drag with the mouse: a press and a move past the system drag distance start it (DragStart may
// cancel), the drop target under the pointer gets DragEnter, DragOver and DragLeave, releasing the
// button drops (Drop) or cancels (DragCancel) it, and DragEnd ends every drag. Escape or a lost
// mouse capture cancels.
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Infragistics.DragDrop
{
    public static class DragDropManager
    {
        public static readonly DependencyProperty DragSourceProperty = DependencyProperty.RegisterAttached(
            "DragSource", typeof(DragSource), typeof(DragDropManager), new PropertyMetadata(null, OnDragSourceChanged));

        public static readonly DependencyProperty DropTargetProperty = DependencyProperty.RegisterAttached(
            "DropTarget", typeof(DropTarget), typeof(DragDropManager), new PropertyMetadata(null));

        private static Session _current;
        private static Point _pressPoint;
        private static UIElement _pressElement;
        private static UIElement _pressOriginal;

        public static DragSource GetDragSource(DependencyObject element)
        {
            return (DragSource)element.GetValue(DragSourceProperty);
        }

        public static void SetDragSource(DependencyObject element, DragSource value)
        {
            element.SetValue(DragSourceProperty, value);
        }

        public static DropTarget GetDropTarget(DependencyObject element)
        {
            return (DropTarget)element.GetValue(DropTargetProperty);
        }

        public static void SetDropTarget(DependencyObject element, DropTarget value)
        {
            element.SetValue(DropTargetProperty, value);
        }

        /// <summary>Ends the running drag, if any: cancelled, or dropped on the current target.</summary>
        public static void EndDrag(bool dropCanceled)
        {
            Session session = _current;
            if (session == null)
                return;
            Finish(session, dropCanceled, null);
        }

        /// <summary>What one drag carries from its start to its end.</summary>
        internal sealed class Session
        {
            internal UIElement Element;
            internal UIElement OriginalElement;
            internal DragSource Source;
            internal object Data;
            internal UIElement Target;
            internal UIElement Root;
            internal Popup Ghost;
        }

        private static void OnDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            if (element == null)
                return;
            element.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            element.PreviewMouseMove -= OnPreviewMouseMove;
            element.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
            element.LostMouseCapture -= OnLostMouseCapture;
            element.PreviewKeyDown -= OnPreviewKeyDown;
            if (e.NewValue != null)
            {
                element.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
                element.PreviewMouseMove += OnPreviewMouseMove;
                element.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
                element.LostMouseCapture += OnLostMouseCapture;
                element.PreviewKeyDown += OnPreviewKeyDown;
            }
        }

        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_current != null)
                return;
            // A press in a text box selects its text, one on a thumb (a resize grip) drags the thumb: the real drag source hears only presses that no child handled.
            for (DependencyObject d = e.OriginalSource as Visual; d != null && d != sender; d = VisualTreeHelper.GetParent(d))
                if (d is TextBoxBase || d is Thumb)
                    return;
            _pressElement = (UIElement)sender;
            _pressPoint = e.GetPosition(_pressElement);
            _pressOriginal = e.OriginalSource as UIElement ?? _pressElement;
        }

        private static void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            UIElement element = (UIElement)sender;
            if (_current != null)
            {
                if (_current.Element == element)
                    Move(_current, e);
                return;
            }
            if (_pressElement != element || e.LeftButton != MouseButtonState.Pressed)
                return;
            Vector moved = e.GetPosition(element) - _pressPoint;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;
            UIElement original = _pressOriginal;
            _pressElement = null;
            _pressOriginal = null;
            Start(element, original, e);
        }

        private static void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _pressElement = null;
            _pressOriginal = null;
            Session session = _current;
            if (session == null || session.Element != sender)
                return;
            e.Handled = true;
            Move(session, e);
            Finish(session, session.Target == null, e);
        }

        private static void OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            Session session = _current;
            if (session != null && session.Element == sender && Mouse.Captured != session.Element)
                Finish(session, true, e);
        }

        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            Session session = _current;
            if (session != null && session.Element == sender && e.Key == Key.Escape)
            {
                e.Handled = true;
                Finish(session, true, null);
            }
        }

        private static void Start(UIElement element, UIElement original, MouseEventArgs e)
        {
            DragSource source = GetDragSource(element);
            if (source == null || !source.IsDraggable)
                return;
            Session session = new Session { Element = element, OriginalElement = original, Source = source, Data = source.DataObject };
            DragDropStartEventArgs start = new DragDropStartEventArgs(session);
            source.RaiseDragStart(start);
            if (start.Cancel)
                return;
            PresentationSource presentation = PresentationSource.FromVisual(element);
            session.Root = presentation != null ? presentation.RootVisual as UIElement : null;
            _current = session;
            session.Ghost = CreateGhost(element, session.Root);
            element.CaptureMouse();
            Move(session, e);
        }

        /// <summary>A faint copy of the dragged element that follows the pointer.</summary>
        private static Popup CreateGhost(UIElement element, UIElement root)
        {
            if (root == null || element.RenderSize.Width <= 0 || element.RenderSize.Height <= 0)
                return null;
            Rectangle image = new Rectangle
            {
                Width = element.RenderSize.Width,
                Height = element.RenderSize.Height,
                Fill = new VisualBrush(element),
                Opacity = 0.5,
                IsHitTestVisible = false
            };
            return new Popup
            {
                Child = image,
                AllowsTransparency = true,
                IsHitTestVisible = false,
                Placement = PlacementMode.Relative,
                PlacementTarget = root,
                IsOpen = true
            };
        }

        private static void Move(Session session, MouseEventArgs e)
        {
            UIElement target = FindTarget(session, e);
            if (target != session.Target)
            {
                if (session.Target != null)
                    session.Source.RaiseDragLeave(new DragDropEventArgs(session, session.Target));
                session.Target = null;
                if (target != null)
                {
                    DragDropCancelEventArgs enter = new DragDropCancelEventArgs(session, target);
                    session.Source.RaiseDragEnter(enter);
                    if (!enter.Cancel)
                        session.Target = target;
                }
            }
            if (session.Ghost != null && session.Root != null)
            {
                Point p = e.GetPosition(session.Root);
                session.Ghost.HorizontalOffset = p.X + 8;
                session.Ghost.VerticalOffset = p.Y + 8;
            }
            session.Source.RaiseDragOver(new DragDropMoveEventArgs(session, session.Target, e));
        }

        /// <summary>The innermost element under the pointer that carries an enabled DropTarget.</summary>
        private static UIElement FindTarget(Session session, MouseEventArgs e)
        {
            if (session.Root == null)
                return null;
            UIElement found = null;
            VisualTreeHelper.HitTest(session.Root, null, hit =>
            {
                DependencyObject current = hit.VisualHit;
                while (current != null)
                {
                    DropTarget target = current.GetValue(DropTargetProperty) as DropTarget;
                    if (target != null && target.IsDropTarget && current is UIElement)
                    {
                        found = (UIElement)current;
                        return HitTestResultBehavior.Stop;
                    }
                    current = current is Visual ? VisualTreeHelper.GetParent(current) : null;
                }
                return HitTestResultBehavior.Continue;
            }, new PointHitTestParameters(e.GetPosition(session.Root)));
            return found;
        }

        private static void Finish(Session session, bool canceled, MouseEventArgs e)
        {
            if (_current != session)
                return;
            _current = null;
            if (session.Ghost != null)
                session.Ghost.IsOpen = false;
            if (session.Element.IsMouseCaptured)
                session.Element.ReleaseMouseCapture();
            if (canceled || session.Target == null)
            {
                if (session.Target != null)
                    session.Source.RaiseDragLeave(new DragDropEventArgs(session, session.Target));
                session.Source.RaiseDragCancel(new DragDropEventArgs(session, null));
            }
            else
            {
                session.Source.RaiseDrop(new DropEventArgs(session, session.Target, e));
            }
            session.Source.RaiseDragEnd(new DragDropEventArgs(session, session.Target));
        }
    }
}
