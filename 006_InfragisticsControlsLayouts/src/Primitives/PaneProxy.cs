using System.Windows;

namespace Infragistics.Controls.Layouts.Primitives
{
    /// <summary>
    /// The object used to support the <see cref="PaneNavigator"/> control.
    /// </summary>
    public class PaneProxy
    {
        /// <summary>
        /// Unlike ActiveContentPaneProxy, this wraps any PaneBase and can be constructed outside
        /// the assembly.
        /// </summary>
        public PaneProxy(PaneBase pane)
        {
            this.Pane = pane;
        }

        /// <summary>
        /// Gets the <see cref="PaneBase"/> associated with this <see cref="PaneProxy"/>.
        /// </summary>
        public PaneBase Pane { get; private set; }
    }
}
