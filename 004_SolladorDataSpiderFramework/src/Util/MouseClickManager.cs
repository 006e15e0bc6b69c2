/*
 * Turns raw left-button events on registered elements into Click and DoubleClick events. A press
 * followed by a release at exactly the same position relative to Control raises Click and opens a
 * window of Timeout milliseconds. During that window a second still press-and-release raises
 * DoubleClick instead. A System.Threading.Timer closes the window, and any mouse move cancels a
 * pending press and the double-click window. All registered elements share one set of state
 * fields.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sollador.DataSpider.Framework.Util
{
    public class MouseClickManager
    {
        /// <summary>
        /// Milliseconds.
        /// </summary>
        public const int DefaultTimeout = 500;

        private readonly Control control;
        private readonly int timeout;
        private Timer timer;
        private bool clicked;
        private bool mouseDown;

        public event MouseButtonEventHandler Click;
        public event MouseButtonEventHandler DoubleClick;

        public Control Control
        {
            get { return control; }
        }

        public int Timeout
        {
            get { return timeout; }
        }

        /// <summary>
        /// AddControl reads this flag, so it must be set before elements are added to take effect.
        /// </summary>
        public bool ButtonDownOnly { get; set; }

        public MouseClickManager(Control control, int timeout = DefaultTimeout)
        {
            clicked = false;
            this.control = control;
            this.timeout = timeout;
            ButtonDownOnly = false;
        }

        /// <summary>
        /// The element may differ from Control; all positions are still measured relative to
        /// Control.
        /// </summary>
        public void AddControl(UIElement control)
        {
            control.MouseLeftButtonDown += HandleMouseLeftButtonDown;
            control.MouseMove += HandleMouseMove;
            if (!ButtonDownOnly)
            {
                control.MouseLeftButtonUp += HandleMouseLeftButtonUp;
                control.MouseLeave += HandleMouseLeave;
                control.MouseEnter += HandleMouseEnter;
            }
        }

        private Point mouseDownPoint;

        public void HandleMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mouseDown = true;
            // This position is compared with the release position in HandleMouseLeftButtonUp.
            mouseDownPoint = e.GetPosition(control);
            if(ButtonDownOnly)
                HandleMouseLeftButtonUp(sender, e);
        }

        public void HandleMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Any difference in position, even one pixel, cancels the press.
            if (!mouseDownPoint.Equals(e.GetPosition(control)))
            {
                mouseDown = false;
                return;
            }
            if (mouseDown)
            {
                // clicked is true only after a first click whose window is still open with no move
                // since, so this press completes a double-click.
                if (clicked)
                {
                    clicked = false;
                    OnDoubleClick(sender, e);
                    mouseDown = false;
                }
                else
                {
                    // While a timer is alive no new single click starts. After a double-click
                    // within the window, clicked is false but the timer still exists, so a third
                    // press raises nothing until the timer fires.
                    if (timer == null)
                    {
                        clicked = true; 
                        timer = new Timer(OnTimer);
                        // The timer repeats every Timeout ms, but OnTimer disposes it on its first
                        // firing, so it acts as a one-shot.
                        timer.Change(Timeout, Timeout);
                        OnClick(sender, e);
                    }
                }
            }
        }

        private class EventState
        {
            private readonly object sender;
            private readonly MouseButtonEventArgs args;

            public object Sender
            {
                get { return sender; }
            }

            public MouseButtonEventArgs Args
            {
                get { return args; }
            }

            public EventState(object sender, MouseButtonEventArgs args)
            {
                this.sender = sender;
                this.args = args;
            }
        }

        /// <summary>
        /// System.Threading.Timer runs this on a thread-pool thread, not the UI thread. It closes
        /// the double-click window and clears the timer so the next press can start a new one.
        /// </summary>
        private void OnTimer(object obj)
        {
            clicked = false;
            mouseDown = false;
            // Change(-1, 0) stops further callbacks before disposing.
            timer.Change(-1, 0);
            timer.Dispose();
            timer = null;
        }

        private void HandleMouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void HandleMouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            // A move cancels the pending press and the double-click window but leaves any running
            // timer alone, so a new single click still waits for it.
            mouseDown = false;
            clicked = false;
        }

        private void OnClick(object sender, MouseButtonEventArgs e)
        {
            MouseButtonEventHandler handler = Click;
            if (handler != null)
                Control.Dispatcher.BeginInvoke(handler, sender, e);
        }

        private void OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (DoubleClick != null)
                DoubleClick(sender, e);
        }
    }
}
