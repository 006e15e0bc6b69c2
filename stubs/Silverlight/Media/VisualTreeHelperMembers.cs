// Stands in for the Silverlight runtime: VisualTreeHelper.FindElementsInHostCoordinates, which WPF lacks.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

public static class SilverlightVisualTreeHelperMembers
{
    extension(VisualTreeHelper)
    {
        /// <summary>
        /// Every UIElement of subtree under the point (in host coordinates), topmost first, each hit
        /// followed by its ancestors up to subtree.
        /// </summary>
        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Point intersectingPoint, UIElement subtree)
        {
            var found = new List<UIElement>();
            if (subtree == null)
                return found;

            // Host coordinates are those of the application's root visual, or, for an element shown
            // in another window or popup, those of that window's root.
            Point point = intersectingPoint;
            PresentationSource source = PresentationSource.FromVisual(subtree);
            UIElement host = SilverlightHost.Current.RootVisual;
            if (host == null || source == null || PresentationSource.FromVisual(host) != source)
                host = source != null ? source.RootVisual as UIElement : null;
            if (host != null && host != subtree)
                point = host.TranslatePoint(intersectingPoint, subtree);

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
