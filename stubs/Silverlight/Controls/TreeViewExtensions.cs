// Stands in for the Silverlight toolkit: TreeViewExtensions.GetScrollHost, as the parts call it.
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public static class TreeViewExtensions
    {
        /// <summary>The ScrollViewer of the tree's template (the nearest one in its visual tree), or null.</summary>
        public static ScrollViewer GetScrollHost(this TreeView view)
        {
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(view);
            while (queue.Count > 0)
            {
                DependencyObject node = queue.Dequeue();
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(node); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(node, i);
                    if (child is ScrollViewer)
                        return (ScrollViewer)child;
                    queue.Enqueue(child);
                }
            }
            return null;
        }
    }
}
