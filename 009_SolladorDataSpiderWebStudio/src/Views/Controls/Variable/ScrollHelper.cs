/*
 * Moves focus to an enclosing dialog window or property-inspector expander whenever the view
 * holding a control scrolls vertically. AddHandler attaches a ScrollHandler to the nearest
 * ancestor ScrollViewer's VerticalOffset. For a DataGrid it also attaches one to the grid's
 * internal vertical scroll bar Value. Each handler remembers the last offset, reacts only to a
 * real change, and queues the focus move on the control's dispatcher. In the table assistant,
 * taking focus off the cell editor lets its LostFocus handler commit the edit, which closes the
 * popup placed at fixed coordinates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Assertion;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Infragistics.Controls.Interactions;
using Infragistics.Controls.Interactions.Primitives;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Variable {
    /// <summary>
    /// 监控ScrollViewer的滚动事件，当发生滚动时，重设parent control的焦点。
    /// </summary>
    public static class ScrollHelper {

        /// <summary>
        /// 为control增加滚动事件监视。
        /// </summary>
        /// <param name="control"></param>
        public static void AddHandler(Control control) {
            Assert.NotNull(control, "Control");

            // The two registrations are independent: a control with no ScrollViewer ancestor can
            // still be watched through a DataGrid scroll bar, and a control with neither gets no
            // handler.
            ScrollViewer scrollViewer = ControlUtil.FindParent<ScrollViewer>(control);
            if (scrollViewer != null) {
                // 增加对垂直滚动条变化事件的监控
                ScrollHandler verticalScrollHandler = new ScrollHandler(control, scrollViewer.VerticalOffset);
                ControlUtil.RegisterForNotification(scrollViewer, "VerticalOffset", verticalScrollHandler.OnPropertyChanged);
            }

            // 特殊处理DataGrid, 需要监控其虚拟滚动条
            if (control is DataGrid) {
                // The grid's scroll bar is found by its element name "VerticalScrollbar"; if none
                // matches, only the ScrollViewer watch applies, if there is one.
                ScrollBar verticalScrollBar = (ScrollBar)ControlUtil.FindChild(control, d => d is ScrollBar && d.GetValue(FrameworkElement.NameProperty).Equals("VerticalScrollbar"));
                if (verticalScrollBar != null) {
                    ScrollHandler verticalScrollHandler = new ScrollHandler(control, verticalScrollBar.Value);
                    ControlUtil.RegisterForNotification(verticalScrollBar, "Value", verticalScrollHandler.OnPropertyChanged);
                }
            }

        }

        private class ScrollHandler {

            private readonly Control control;

            /// <summary>
            /// Last seen offset, seeded with the value at registration, so a notification carrying
            /// that same value is ignored.
            /// </summary>
            private double offset;

            public ScrollHandler(Control control, double offset) {
                this.control = control;
                this.offset = offset;
            }

            public void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
                double newOffset = (double)e.NewValue;
                // Uses exact comparison: a move from 0 to 24 triggers one focus change, and a
                // repeated 24 does nothing.
                if (this.offset != newOffset) {
                    this.offset = newOffset;
                    // BeginInvoke runs the focus move later on the UI thread, after the
                    // property-change notification has returned.
                    control.Dispatcher.BeginInvoke(
                        () => {
                            Control parentControl = GetParentControl(control);
                            if (parentControl != null) {
                                parentControl.Focus();
                            }
                        }
                    );
                }
            }

            /// <summary>
            /// A dialog window takes precedence over an inspector expander; if neither encloses the
            /// control, focus is left alone.
            /// </summary>
            private static Control GetParentControl(DependencyObject obj) {
                // 如果是在Dialog Window中的Control
                XamDialogWindow dialogWindow = GetXamDialogWindow(obj);
                if (dialogWindow != null) {
                    return dialogWindow;
                }

                // 如果是在属性编辑界面中的Control
                Expander propertyInspectorExpander = GetPropertyInspectorExpander(obj);
                if (propertyInspectorExpander != null) {
                    return propertyInspectorExpander;
                }

                return null;
            }

            /// <summary>
            /// 向上寻找Dialog Window并得到其实例。
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            private static XamDialogWindow GetXamDialogWindow(DependencyObject obj) {
                DialogRootPanel panel = ControlUtil.FindParent<DialogRootPanel>(obj);
                if (panel == null) {
                    return null;
                }
                return panel.DialogWindow;
            }

            /// <summary>
            /// 向上寻找属性编辑界面所在的Expander。
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            private static Expander GetPropertyInspectorExpander(DependencyObject obj) {
                // Matches the nearest Expander ancestor whose Name begins with
                // "PropertyInspectorExpander_".
                return (Expander)ControlUtil.FindParent(obj,
                    d => d is Expander && d.GetValue(FrameworkElement.NameProperty).ToString().StartsWith("PropertyInspectorExpander_"));
            }
        }
    }
}
