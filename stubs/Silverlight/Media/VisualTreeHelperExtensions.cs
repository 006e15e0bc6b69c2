// Stands in for the Silverlight runtime: VisualTreeHelper.FindElementsInHostCoordinates, which WPF lacks.
using System.Collections.Generic;

namespace System.Windows.Media
{
    public static class VisualTreeHelperExtensions
    {
        extension(VisualTreeHelper)
        {
            /// <summary>
            /// Every UIElement of subtree under the point (given in the coordinates of the window that
            /// hosts subtree), topmost first, each hit followed by its ancestors up to subtree.
            /// </summary>
            public static IEnumerable<UIElement> FindElementsInHostCoordinates(Point intersectingPoint, UIElement subtree)
            {
                var found = new List<UIElement>();
                if (subtree == null)
                    return found;

                Point point = intersectingPoint;
                PresentationSource source = PresentationSource.FromVisual(subtree);
                if (source != null && source.RootVisual is UIElement root && root != subtree)
                    point = root.TranslatePoint(intersectingPoint, subtree);

                var seen = new HashSet<UIElement>();
                VisualTreeHelper.HitTest(subtree, null, result =>
                {
                    for (DependencyObject node = result.VisualHit; node != null; node = VisualTreeHelper.GetParent(node))
                    {
                        if (node is UIElement element && seen.Add(element))
                            found.Add(element);
                        if (node == subtree)
                            break;
                    }
                    return HitTestResultBehavior.Continue;
                }, new PointHitTestParameters(point));
                return found;
            }
        }
    }
}
