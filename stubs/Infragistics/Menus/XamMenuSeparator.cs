// Stands in for Infragistics' XamMenuSeparator: a line between menu items.
using System.Windows.Controls;

namespace Infragistics.Controls.Menus
{
    public class XamMenuSeparator : Separator
    {
    }
}
