using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Lists.Primitives
{
    /// <summary>
    /// The bar a <see cref="TilePane"/> shows at the edge where a dragged tile would be dropped;
    /// its Vertical and Horizontal visual states give its direction.
    /// </summary>
    [TemplateVisualState(GroupName = "OrientationStates", Name = "Vertical")]
    [TemplateVisualState(GroupName = "OrientationStates", Name = "Horizontal")]
    public class DropIndicator : Control
    {
        public DropIndicator()
        {
            this.DefaultStyleKey = typeof(DropIndicator);
        }
    }
}
