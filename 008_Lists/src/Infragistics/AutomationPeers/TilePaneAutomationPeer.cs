using System.ComponentModel;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using Infragistics.Controls.Lists;

namespace Infragistics.AutomationPeers
{
    /// <summary>
    /// Exposes a <see cref="TilePane"/> to UI automation as a list item named after its header,
    /// and reports when its state or header changes.
    /// </summary>
    public class TilePaneAutomationPeer : FrameworkElementAutomationPeer
    {
        public TilePaneAutomationPeer(TilePane owner)
            : base(owner)
        {
            owner.PropertyChanged += this.Owner_PropertyChanged;
        }

        private TilePane TilePane
        {
            get { return (TilePane)this.Owner; }
        }

        /// <summary>
        /// Stops listening to the tile.
        /// </summary>
        internal void DetachEventHandlers()
        {
            this.TilePane.PropertyChanged -= this.Owner_PropertyChanged;
        }

        protected override string GetClassNameCore()
        {
            return "TilePane";
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.ListItem;
        }

        protected override string GetNameCore()
        {
            string name = base.GetNameCore();
            if (string.IsNullOrEmpty(name) && this.TilePane.Header != null)
                name = this.TilePane.Header.ToString();
            return name;
        }

        private void Owner_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Data" || e.PropertyName == "Key")
                this.RaisePropertyChangedEvent(AutomationElementIdentifiers.NameProperty, null, this.GetName());
        }
    }
}
