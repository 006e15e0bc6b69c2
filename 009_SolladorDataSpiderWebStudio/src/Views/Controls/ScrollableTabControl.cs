using System.Windows.Controls;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
    /// <summary>
    /// The tab control of the studio's content area and of the global resource tabs, whose tab
    /// headers can be scrolled to.
    /// </summary>
    public class ScrollableTabControl : TabControl
    {
        /// <summary>Scrolls the header of the given tab into view.</summary>
        public void ScrollTo(TabItem item)
        {
            item.BringIntoView();
        }
    }
}
