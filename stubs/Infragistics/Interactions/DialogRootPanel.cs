// Stands in for Infragistics' DialogRootPanel: the root of a XamDialogWindow's look, which knows its
// dialog window.
using System.Windows.Controls;

namespace Infragistics.Controls.Interactions.Primitives
{
    public class DialogRootPanel : Grid
    {
        public XamDialogWindow DialogWindow
        {
            get { return this.TemplatedParent as XamDialogWindow; }
        }
    }
}
