// Stands in for Infragistics' OpeningEventArgs: a context menu is about to open; the handler may
// cancel it and ask which elements lie under the pointer.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Infragistics.Controls.Menus
{
    public class OpeningEventArgs : CancellableEventArgs
    {
        private readonly UIElement _target;
        private readonly Point _point;

        internal OpeningEventArgs(UIElement target, Point point)
        {
            this._target = target;
            this._point = point;
        }

        /// <summary>The elements of type T under the pointer within the target, the innermost first.</summary>
        public List<T> GetClickedElements<T>() where T : class
        {
            List<T> result = new List<T>();
            if (this._target == null)
                return result;
            VisualTreeHelper.HitTest(this._target, null, hit =>
            {
                DependencyObject current = hit.VisualHit;
                while (current != null)
                {
                    T match = current as T;
                    if (match != null && !result.Contains(match))
                        result.Add(match);
                    if (current == this._target)
                        break;
                    current = VisualTreeHelper.GetParent(current);
                }
                return HitTestResultBehavior.Continue;
            }, new PointHitTestParameters(this._point));
            return result;
        }
    }
}
