/*
 * Exposes a container pane's child panes to UI Automation. The owner is stored once in the
 * constructor. On each request for children, its panes are copied into a list and each is mapped
 * to its existing automation peer, or to a newly created one if it has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Infragistics.Controls.Layouts;
using System.Windows;

namespace Infragistics.AutomationPeers
{
	public class ContainerPaneAutomationPeer : PaneBaseAutomationPeer
	{
		public ContainerPaneAutomationPeer( ContainerPane owner )
			: base(owner)
		{
            if (null == owner)
                throw new ArgumentNullException("owner");

            this.Owner = owner;
		}

		private Infragistics.Controls.Layouts.ContainerPane Owner { get; set; }


        protected override List<AutomationPeer> GetChildrenCore()
        {
            List<PaneBase> panes = new List<PaneBase>(this.Owner.GetPanes());

            // An empty pane list returns null rather than an empty list, so the peer reports no
            // children.
            if (panes.Count <= 0)
                return null;

            List<AutomationPeer> peers = new List<AutomationPeer>();

            AutomationPeer peer;

            foreach (PaneBase pane in panes)
            {
                // Either return the peer for an existing element, or otherwise create one
                peer = FrameworkElementAutomationPeer.FromElement(pane) ?? FrameworkElementAutomationPeer.CreatePeerForElement(pane);

                if (null != peer)
                {
                    peers.Add(peer);
                }
            }

            return peers;
        }


	}
}
