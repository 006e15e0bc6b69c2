/*
 * Holds a pane through a WeakReference so the holder does not keep it alive; Pane returns null
 * once the pane is collected.
 */
using System;

namespace Infragistics.Controls.Layouts.Primitives
{
	public class WeakReferencePane
    {
        private WeakReference _ref;

        internal WeakReferencePane(PaneBase pane)
        {
            _ref = new WeakReference(pane);
        }

        public PaneBase Pane
        {
            get
            {
                if (_ref.IsAlive)
                {
                    return (PaneBase)_ref.Target;
                }
                return null;
            }
        }
    }
}
