/*
 * Draws a one-pixel horizontal leader from the right side of a row's item panel in a
 * MappingTreePanel to the right edge of that panel's LineLayer. The element renders nothing
 * itself; it owns a Line shape, exposed through the Line property, whose visibility follows this
 * element's and whose dash pattern follows StrokeDashArray. Changing RowIndex calls Refresh, which
 * measures after a short timer delay and then writes the line's endpoints. MappingTreePanel must
 * be assigned before that tick fires for the line to be placed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Sollador.DataSpider.Framework.Util;
using Infragistics.Controls.Menus;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
    public class LeaderLine : FrameworkElement
    {
        /// <summary>
        /// Any change of RowIndex reschedules placement through Refresh; setting it to the default
        /// 0 first raises no change.
        /// </summary>
        public static readonly DependencyProperty RowIndexProperty =
            DependencyProperty.Register("RowIndex", typeof(int), typeof(LeaderLine),
            new PropertyMetadata((d, e) =>
            {
                var line = (LeaderLine)d;
                line.Refresh();
            }));
        public static readonly DependencyProperty IsLoopLinkProperty =
            DependencyProperty.Register("IsLoopLink", typeof(bool), typeof(LeaderLine),
            new PropertyMetadata((d, e) =>
            {
            }));
        
 
        public static readonly DependencyProperty StrokeDashArrayProperty =
            DependencyProperty.Register("StrokeDashArray", typeof(DoubleCollection), typeof(LeaderLine),
            new PropertyMetadata((d, e) =>
            {
                var line = (LeaderLine)d;
                line.line.StrokeDashArray = (DoubleCollection)e.NewValue;
            }));

        private readonly Line line = new Line();
        private MappingTreePanel mappingTreePanel;

        public LeaderLine()
        {
            line.Stroke = new SolidColorBrush(Colors.Black);
            line.StrokeThickness = 1;
            // Hiding this element also hides the inner Line, wherever that shape is placed.
            line.SetBinding(VisibilityProperty, new Binding("Visibility") { Source = this });
        }

        public MappingTreePanel MappingTreePanel
        {
            get { return mappingTreePanel; }
            set { mappingTreePanel = value; }
        }

        public int RowIndex
        {
            get { return (int)GetValue(RowIndexProperty); }
            set { SetValue(RowIndexProperty, value); }
        }

        public bool IsLoopLink
        {
            get { return (bool)GetValue(IsLoopLinkProperty); }
            set { SetValue(IsLoopLinkProperty, value); }
        }

        public DoubleCollection StrokeDashArray
        {
            get { return (DoubleCollection)GetValue(StrokeDashArrayProperty); }
            set { SetValue(StrokeDashArrayProperty, value); }
        }

        public Line Line
        {
            get { return line; }
        }

        public void Refresh()
        {
            // Each call makes its own one-shot timer: 2,000,000 ticks of 100 ns is 200 ms, and the
            // finally block stops the timer after its first tick whether placement succeeds,
            // returns early or throws.
            var timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = new System.TimeSpan(2000000L);
            timer.Tick += (s, e) =>
                          {
                              // Any exception, such as MappingTreePanel still being null, is
                              // caught and ignored, so the line keeps its previous endpoints.
                              try
                              {
                                  var item = mappingTreePanel.FindVisibleTreeItem(RowIndex);
                                  if (item == null)
                                  {
                                      return;
                                  }
                                  // The row's item must contain a descendant named TreeItemPanel;
                                  // without it the line is left as it was.
                                  var panel = item.FindChild((d) => d.GetValue(NameProperty).Equals("TreeItemPanel")) as FrameworkElement;
                                  if (panel == null)
                                  {
                                      return;
                                  }
                                  var gt = panel.TransformToVisual(mappingTreePanel.LineLayer);
                                  // Takes the point 8 px down at the panel's right edge, in
                                  // LineLayer coordinates. A point of (120, 30) in a 400 px wide
                                  // layer gives a line from (124, 30) to (400, 30); a point at or
                                  // past the layer's width leaves the line unchanged.
                                  var point = gt.Transform(panel.TransformedPoint(new Point(panel.ActualWidth, 8)));
                                  if (point.X < mappingTreePanel.LineLayer.ActualWidth)
                                  {
                                      line.X1 = point.X + 4;
                                      line.Y1 = point.Y;
                                      line.X2 = mappingTreePanel.LineLayer.ActualWidth;
                                      line.Y2 = point.Y;
                                  }
                              }
                              catch { }
                              finally
                              {
                                  timer.Stop();
                              }
                          };
            timer.Start();
        }

    }
}
