using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace Infragistics.Controls.Layouts.Primitives
{
    /// <summary>
    /// Header strip of a pane. It acts as a tab drop target during dragging and synthesizes
    /// DoubleClick from two left-button presses close in time.
    /// </summary>
    public class DockPaneHeader : Grid, IProvideDockType
    {
        #region Constructors

        public DockPaneHeader()
        {
            // DoubleClick is raised only from this handler; no other input produces it.
            MouseLeftButtonDown += DockPaneHeader_MouseLeftButtonDown;
        }

        #endregion //Constructors
        
        #region OwnerPane
        /// <summary>
        /// Identifies the <see cref="OwnerPane"/> dependency property
        /// </summary>
        public static readonly DependencyProperty OwnerPaneProperty =
            DependencyProperty.Register("OwnerPane", typeof(PaneBase), typeof(DockPaneHeader), new PropertyMetadata(OwnerPaneChanged));

        /// <summary>
        /// Gets or sets the <see cref="PaneBase"/> to which this header is associated.
        /// </summary>
        public PaneBase OwnerPane
        {
            get
            {
                return (PaneBase)this.GetValue(DockPaneHeader.OwnerPaneProperty);
            }
            set
            {
                this.SetValue(DockPaneHeader.OwnerPaneProperty, value);
            }
        }

        private static void OwnerPaneChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion //OwnerPane

        #region SupportsDocking

        /// <summary>
        /// Identifies the <see cref="SupportsDocking"/> dependency property
        /// </summary>
        public static readonly DependencyProperty SupportsDockingProperty =
            DependencyProperty.Register("SupportsDocking", typeof(bool), typeof(DockPaneHeader), new PropertyMetadata(true, new PropertyChangedCallback(SupportsDockingChanged)));

        /// <summary>
        /// Gets or sets whether this DockPaneHeader supports docking operations if it is part of a ContentPane.
        /// </summary>
        public bool SupportsDocking
        {
            get
            {
                return (bool)this.GetValue(SupportsDockingProperty);
            }
            set
            {
                this.SetValue(SupportsDockingProperty, value);
            }
        }

        private static void SupportsDockingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        { }
        #endregion //SupportsDocking

        #region IProvideDockType implementation

        DockType? IProvideDockType.DockType
        {
            get
            {
                // Only a header with an OwnerPane and SupportsDocking true is a drop target, and
                // then always as a tab. Null means it accepts no dock.
                if (this.SupportsDocking && null != this.OwnerPane)
                    return DockType.Tab;

                return null;
            }
        }

        void IProvideDockType.OnMouseEnterDockType() { }

        void IProvideDockType.OnMouseLeaveDockType() { }

        /// <summary>
        /// A drop onto a header always inserts at index 0.
        /// </summary>
        int IProvideDockType.InsertIndex { get { return 0; } }

        #endregion IProvideDockType implementation

        #region DoubleClick event
        // drop downs appear on either a single click or double click so we need to add a
        // double event which will fire when we double click
        private long _doubleClickTimeStamp;
        private void DockPaneHeader_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            DateTime now = DateTime.Now;

            // When on a Mac you can't reset the double click timestamp after a fired event because then you will not be able to
            // get a double click event at all. If you stub a double click timestamp to a replicate the timeout needed on PC, it
            // will break updated the edit rows on using a double click.  It will require two double click to do so.
            if ( now.Ticks - this._doubleClickTimeStamp <= 40000000 / 10)
            {
                this.OnDoubleClick(e);
                // Only a press that completes a double click is marked handled; single presses
                // keep routing.
                e.Handled = true;
            }
            else
            {
                this._doubleClickTimeStamp = DateTime.Now.Ticks;
            }
        }

        /// <summary>
        /// Event raised when the mouse is double clicked on this header.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> DoubleClick;

        /// <summary>
        /// Raises the DoubleClick event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void OnDoubleClick( MouseButtonEventArgs e )
        {
            if (null != this.DoubleClick)
                this.DoubleClick(this, e);
        }
        #endregion //DoubleClick event
    }
}
