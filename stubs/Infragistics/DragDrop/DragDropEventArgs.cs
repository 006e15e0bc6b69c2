// Stands in for Infragistics' drag-and-drop event data: DragDropEventArgs and the start, cancellable,
// move and drop forms that DragSource raises.
using System;
using System.Windows;
using System.Windows.Input;

namespace Infragistics.DragDrop
{
    public class DragDropEventArgs : EventArgs
    {
        internal DragDropEventArgs(DragDropManager.Session session, UIElement dropTarget)
        {
            this.Session = session;
            this.DropTarget = dropTarget;
        }

        internal DragDropManager.Session Session { get; private set; }

        /// <summary>The element that carries the DragSource.</summary>
        public UIElement DragSource
        {
            get { return this.Session.Element; }
        }

        /// <summary>The element under the pointer within the drag source when the drag began.</summary>
        public UIElement OriginalDragSource
        {
            get { return this.Session.OriginalElement; }
        }

        /// <summary>The drop target concerned, or null.</summary>
        public UIElement DropTarget { get; private set; }

        /// <summary>The data that travels with the drag: the source's DataObject, or what DragStart handlers set.</summary>
        public object Data
        {
            get { return this.Session.Data; }
            set { this.Session.Data = value; }
        }
    }

    public class DragDropCancelEventArgs : DragDropEventArgs
    {
        internal DragDropCancelEventArgs(DragDropManager.Session session, UIElement dropTarget)
            : base(session, dropTarget)
        {
        }

        public bool Cancel { get; set; }
    }

    public class DragDropStartEventArgs : DragDropCancelEventArgs
    {
        internal DragDropStartEventArgs(DragDropManager.Session session)
            : base(session, null)
        {
        }
    }

    public class DragDropMoveEventArgs : DragDropEventArgs
    {
        private readonly MouseEventArgs _mouse;

        internal DragDropMoveEventArgs(DragDropManager.Session session, UIElement dropTarget, MouseEventArgs mouse)
            : base(session, dropTarget)
        {
            this._mouse = mouse;
        }

        /// <summary>The pointer's position relative to the element.</summary>
        public Point GetPosition(UIElement relativeTo)
        {
            return this._mouse != null ? this._mouse.GetPosition(relativeTo) : Mouse.GetPosition(relativeTo);
        }
    }

    public class DropEventArgs : DragDropMoveEventArgs
    {
        internal DropEventArgs(DragDropManager.Session session, UIElement dropTarget, MouseEventArgs mouse)
            : base(session, dropTarget, mouse)
        {
        }
    }
}
