/*
 * Exposes a dock manager to UI Automation as a Custom control. Its children are the manager's
 * docked panes followed by its floating panes, each mapped to its existing peer or to a newly
 * created one. The class name and name come from the manager, and the name falls back to its Name
 * property when the base gives none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Infragistics.Controls.Layouts;

namespace Infragistics.AutomationPeers
{
	public class XamDockManagerAutomationPeer : FrameworkElementAutomationPeer
	{
		public XamDockManagerAutomationPeer( XamDockManager owner )
			: base (owner)
		{
            if (null == owner)
                throw new ArgumentNullException("owner");

            this.Owner = owner;
		}
		#region Protected Methods

        protected override System.Windows.Automation.Peers.AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Custom;
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            // The docked panes are copied first and the floating panes are appended, so children
            // are ordered docked then floating.
            List<PaneBase> panes = new List<PaneBase>(this.Owner.Panes);
            panes.AddRange(this.Owner.FloatingPanes);

            // When both collections are empty, null is returned instead of an empty list.
            if (panes.Count <= 0)
                return null;

            List<AutomationPeer> peers = new List<AutomationPeer>();

            AutomationPeer peer;

            foreach (PaneBase pane in panes)
            {
                // Either return the peer for an existing element, or otherwise create one
                peer = FrameworkElementAutomationPeer.FromElement(pane) ?? FrameworkElementAutomationPeer.CreatePeerForElement(pane);

                // A pane for which no peer can be found or created is left out of the children.
                if (null != peer)
                {
                    peers.Add(peer);
                }
            }

            return peers;
        }

		protected override string GetClassNameCore()
		{
			return this.Owner.GetType().Name;
		}

        protected override string GetNameCore()
        {
            string baseName = base.GetNameCore();
            if (string.IsNullOrEmpty(baseName))
            {
                return this.Owner.Name;
            }
            return baseName;
        }

		public override object GetPattern(System.Windows.Automation.Peers.PatternInterface patternInterface)
		{
            // Adds no patterns of its own, so every request goes to the base peer.
            return base.GetPattern(patternInterface);
		}

		#endregion //Protected Methods	
    
		#region Properties

        private Infragistics.Controls.Layouts.XamDockManager Owner { get; set; }

		#endregion //Properties
    }
}
