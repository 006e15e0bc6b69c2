// Stands in for Infragistics' DragSource: set on an element with DragDropManager.DragSource, it lets
// the element be dragged with the mouse and raises the drag's events.
using System;
using System.Windows;

namespace Infragistics.DragDrop
{
    /// <summary>
    /// Holds only IsDraggable and DataObject, unlike the real DragSource, which also carries drag
    /// channels and cursor templates; here the events fire only when something calls the internal
    /// Raise methods.
    /// </summary>
    public class DragSource : Freezable
    {
        public static readonly DependencyProperty IsDraggableProperty = DependencyProperty.Register(
            "IsDraggable", typeof(bool), typeof(DragSource), new PropertyMetadata(true));

        public bool IsDraggable
        {
            get { return (bool)GetValue(IsDraggableProperty); }
            set { SetValue(IsDraggableProperty, value); }
        }

        public static readonly DependencyProperty DataObjectProperty = DependencyProperty.Register(
            "DataObject", typeof(object), typeof(DragSource), new PropertyMetadata(null));

        /// <summary>The data that a drag from this source starts with (DragDropEventArgs.Data).</summary>
        public object DataObject
        {
            get { return GetValue(DataObjectProperty); }
            set { SetValue(DataObjectProperty, value); }
        }

        public event EventHandler<DragDropStartEventArgs> DragStart;

        public event EventHandler<DragDropCancelEventArgs> DragEnter;

        public event EventHandler<DragDropMoveEventArgs> DragOver;

        public event EventHandler<DragDropEventArgs> DragLeave;

        public event EventHandler<DropEventArgs> Drop;

        public event EventHandler<DragDropEventArgs> DragCancel;

        public event EventHandler<DragDropEventArgs> DragEnd;

        internal void RaiseDragStart(DragDropStartEventArgs e) { Raise(this.DragStart, e); }

        internal void RaiseDragEnter(DragDropCancelEventArgs e) { Raise(this.DragEnter, e); }

        internal void RaiseDragOver(DragDropMoveEventArgs e) { Raise(this.DragOver, e); }

        internal void RaiseDragLeave(DragDropEventArgs e) { Raise(this.DragLeave, e); }

        internal void RaiseDrop(DropEventArgs e) { Raise(this.Drop, e); }

        internal void RaiseDragCancel(DragDropEventArgs e) { Raise(this.DragCancel, e); }

        internal void RaiseDragEnd(DragDropEventArgs e) { Raise(this.DragEnd, e); }

        private void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
                handler(this, e);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new DragSource();
        }
    }
}
