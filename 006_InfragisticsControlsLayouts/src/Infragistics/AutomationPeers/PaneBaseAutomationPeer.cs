/*
 * Describes a dock pane to UI Automation as a Pane control and serves the Dock pattern from the
 * peer itself. DockPosition and SetDockPosition translate between the pane's Location and
 * DockPosition in both directions. The pane's Name is used only when the base name lookup gives
 * nothing.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using Infragistics.Controls.Layouts;

namespace Infragistics.AutomationPeers
{
    public class PaneBaseAutomationPeer : FrameworkElementAutomationPeer, IDockProvider
    {
        public PaneBaseAutomationPeer( Infragistics.Controls.Layouts.PaneBase owner )
            : base(owner)
        {
            
            if (null == owner)
                throw new ArgumentNullException("owner");

            this.Owner = owner;
        }
        #region Protected Methods

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Pane;
        }

        protected override string GetClassNameCore()
        {
            // Reports the runtime type's name, so a subclass of the pane shows its own class name
            // rather than the base name.
            return this.Owner.GetType().Name;
        }

        protected override string GetNameCore()
        {
            string baseName = base.GetNameCore();
            // A null or empty name from the base falls back to the pane's Name property. For
            // example, a pane named "Left1" with no other automation name reports "Left1".
            if (string.IsNullOrEmpty(baseName))
            {
                return this.Owner.Name;
            }
            return baseName;
        }



        public override object GetPattern(PatternInterface patternInterface)
        {
            // Dock requests return this peer, which implements IDockProvider; every other pattern
            // is deferred to the base peer.
            if (patternInterface == PatternInterface.Dock)
            {
                return this;
            }
            return base.GetPattern(patternInterface);
        }

        #endregion Protected Methods

        #region Properties

        /// <summary>
        /// Typed as PaneBase so the dock members can read and write Location without casting.
        /// </summary>
        private Infragistics.Controls.Layouts.PaneBase Owner { get; set; }


       #endregion Properties
        #region IDockProvider Members
        public DockPosition DockPosition
        {
            get
            {
                switch (this.Owner.Location)
                {
                    case XamDockLocation.Top:
                        return DockPosition.Top;
                    case XamDockLocation.Left:
                        return DockPosition.Left;
                    case XamDockLocation.Right:
                        return DockPosition.Right;
                    case XamDockLocation.Bottom:
                        return DockPosition.Bottom;
                    // Any location other than the four edges reports None.
                    default:
                        return DockPosition.None;
                }
            }
        }

        public void SetDockPosition(DockPosition dockPosition)
        {
            switch (dockPosition)
            {
                case DockPosition.Top:
                    this.Owner.Location = XamDockLocation.Top;
                    break;
                case DockPosition.Left:
                    this.Owner.Location = XamDockLocation.Left;
                    break;
                case DockPosition.Right:
                     this.Owner.Location = XamDockLocation.Right;
                    break;
                case DockPosition.Bottom:
                     this.Owner.Location = XamDockLocation.Bottom;   
                    break;
                // Fill, None and any other position leave Location unchanged, so the pane is not
                // moved for them.
                default:
                    break;
            }
        }
        #endregion
    }
}
