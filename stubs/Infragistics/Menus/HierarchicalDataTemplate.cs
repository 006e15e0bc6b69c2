// Stands in for Infragistics' HierarchicalDataTemplate: the look of a XamTree item (Template) and of
// its child items (ItemTemplate).
using System.Windows;

namespace Infragistics.Controls
{
    public class HierarchicalDataTemplate
    {
        public DataTemplate Template { get; set; }

        public DataTemplate ItemTemplate { get; set; }
    }
}
