/*
 * Draws a flow connection on the designer canvas as a Link plus two short Line segments that form
 * an arrowhead near the target end. Three dependency properties control display. IsVisible shows
 * or collapses the whole link. IsArrowLineVisible toggles only the arrowhead, which appears only
 * while the link is also visible. IsExecuted swaps the stroke to red and back. When either
 * endpoint moves, the base class moves the line and DrawArrow recomputes the arrowhead toward a
 * point offset from the target. The arrow lines are separate canvas children, so AddToCanvas and
 * RemoveFromCanvas handle them alongside the base visuals.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using System.Windows.Media.Animation;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
    public class FlowLink : Link
    {
        /// <summary>
        /// The two barbs of the arrowhead; they start collapsed and follow the line's stroke and
        /// thickness.
        /// </summary>
        private Line arrow1, arrow2;
        /// <summary>
        /// The stroke saved just before switching to ExecutingStroke. It stays null until the first
        /// execution, and while it is null there is nothing to restore.
        /// </summary>
        private Brush normalStroke;
        private readonly Storyboard pspBlockAnimation;

        public bool IsArrowLineVisible
        {
            get { return (bool)GetValue(IsArrowLineVisibleProperty); }
            set { SetValue(IsArrowLineVisibleProperty, value); }
        }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public bool IsExecuted
        {
            get { return (bool)GetValue(IsExecutedProperty); }
            set { SetValue(IsExecutedProperty, value); }
        }

        public static readonly DependencyProperty IsArrowLineVisibleProperty =
            DependencyProperty.Register("IsArrowLineVisible", typeof(bool), typeof(FlowLink),
                                        new PropertyMetadata(
                                            (d, e) => ((FlowLink)d).OnIsArrowLineVisibleChanged((bool)e.NewValue)));

        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register("IsVisible", typeof(bool), typeof(FlowLink),
                                        new PropertyMetadata((d, e) => ((FlowLink)d).OnIsVisibleChanged((bool)e.NewValue)));

        public static readonly DependencyProperty IsExecutedProperty =
                   DependencyProperty.Register("IsExecuted", typeof(bool), typeof(FlowLink),
                                               new PropertyMetadata((d, e) => ((FlowLink)d).OnIsExecutedChanged((bool)e.NewValue)));

        /// <summary>
        /// angle is a fraction of pi. Each barb is rotated pi*(1-0.1) and pi*(1+0.1) from the line
        /// direction, 18 degrees either side of pointing back. length is the barb length in canvas
        /// units.
        /// </summary>
        private double angle = 0.1;
        private double length = 10;

        public FlowLink()
        {
            this.arrow1 = new Line { Stroke = NormalStroke, StrokeThickness = 1 };
            this.arrow1.Visibility = Visibility.Collapsed;
            this.arrow2 = new Line { Stroke = NormalStroke, StrokeThickness = 1 };
            this.arrow2.Visibility = Visibility.Collapsed;
            this.pspBlockAnimation = PspBlockUtil.CreatePspBlockAnimation(this);

            // IsVisible defaults to false, so setting it to false would fire no change callback;
            // this call collapses everything explicitly until IsVisible becomes true.
            this.RefreshVisibility(false);
        }
        public bool IsPspDataFlowVisible
        {
            // Both accessors cast DataContext, so they throw unless it is a FlowLinkViewModel.
            get { return ((FlowLinkViewModel)DataContext).IsPspDataFlowVisible; }
            set { ((FlowLinkViewModel)DataContext).IsPspDataFlowVisible = value; }
        }

        public void BeginPspBlockAnimation()
        {
            if (!this.IsPspDataFlowVisible)
            {
                return;
            }
            // Stopping first makes Begin restart the storyboard from its start rather than
            // continue a running one.
            this.pspBlockAnimation.Stop();
            this.pspBlockAnimation.Begin();
        }

        public void StopPspBlockAnimation()
        {
            if (!this.IsPspDataFlowVisible)
            {
                return;
            }
            this.pspBlockAnimation.Stop();
        }

        private void OnIsArrowLineVisibleChanged(bool visible)
        {
            if (visible)
            {
                // The arrowhead appears only if the link itself is visible.
                this.arrow1.Visibility = this.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                this.arrow2.Visibility = this.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                this.arrow1.Visibility = Visibility.Collapsed;
                this.arrow2.Visibility = Visibility.Collapsed;
            }
        }

        private void OnIsVisibleChanged(bool visible)
        {
            this.RefreshVisibility(visible);
        }

        /// <summary>
        /// One shared brush instance, so the reference comparison in OnIsExecutedChanged can detect
        /// that the red stroke is already applied.
        /// </summary>
        public static readonly Brush ExecutingStroke = new SolidColorBrush(Colors.Red);

        private void OnIsExecutedChanged(bool executed)
        {
            if (executed)
            {
                // Without this guard, a second true would save the red brush as normalStroke and
                // lose the original colour.
                if (this.Line.Stroke != ExecutingStroke)
                {
                    this.normalStroke = this.Line.Stroke;
                    this.Line.Stroke = ExecutingStroke;
                    this.arrow1.Stroke = ExecutingStroke;
                    this.arrow2.Stroke = ExecutingStroke;
                }
            }
            else if (this.normalStroke != null)
            {
                this.Line.Stroke = this.normalStroke;
                this.arrow1.Stroke = this.normalStroke;
                this.arrow2.Stroke = this.normalStroke;
            }
        }

        protected override void OnSelectedChanged(bool selected)
        {
            base.OnSelectedChanged(selected);
            // The base class changes the line stroke on selection; the barbs copy it to stay
            // matched.
            this.arrow1.Stroke = this.Line.Stroke;
            this.arrow2.Stroke = this.Line.Stroke;
        }

        protected override void OnNormalStrokeChanged(Brush stroke)
        {
            base.OnNormalStrokeChanged(stroke);
            this.arrow1.Stroke = stroke;
            this.arrow2.Stroke = stroke;
        }

        protected override void OnStrokeThicknessChanged(double strokeThickness)
        {
            base.OnStrokeThicknessChanged(strokeThickness);
            this.arrow1.StrokeThickness = strokeThickness;
            this.arrow2.StrokeThickness = strokeThickness;
        }

        protected override void OnStrokeDashArrayChanged(DoubleCollection array)
        {
            base.OnStrokeDashArrayChanged(array);
        }

        public override void SetHilight(bool hilight)
        {
            base.SetHilight(hilight);
            this.arrow1.Stroke = this.Line.Stroke;
            this.arrow2.Stroke = this.Line.Stroke;
        }

        public override void AddToCanvas(Canvas canvas)
        {
            base.AddToCanvas(canvas);
            canvas.Children.Add(this.arrow1);
            canvas.Children.Add(this.arrow2);
        }

        public override void RemoveFromCanvas(Canvas canvas)
        {
            base.RemoveFromCanvas(canvas);
            canvas.Children.Remove(this.arrow1);
            canvas.Children.Remove(this.arrow2);
        }

        protected override void MoveFromPoint(Point point)
        {
            // Nothing is drawn until both endpoints are attached, and NaN positions from unplaced
            // elements are ignored.
            if (this.FromEndPoint == null || this.ToEndPoint == null)
            {
                return;
            }
            if (Double.IsNaN(point.X) || Double.IsNaN(point.Y))
            {
                return;
            }
            base.MoveFromPoint(point);
            // The arrow points from the source at a connection point offset from the target's
            // centre, not at the target point itself.
            var conn = GetConnectionPoint(this.FromEndPoint.Point, this.ToEndPoint.Point);
            this.DrawArrow(this.FromEndPoint.Point, conn);
        }

        protected override void MoveToPoint(Point point)
        {
            if (this.FromEndPoint == null || this.ToEndPoint == null)
            {
                return;
            }
            if (Double.IsNaN(point.X) || Double.IsNaN(point.Y))
            {
                return;
            }
            base.MoveToPoint(point);
            var conn = GetConnectionPoint(this.FromEndPoint.Point, this.ToEndPoint.Point);
            this.DrawArrow(this.FromEndPoint.Point, conn);
        }

        private void DrawArrow(Point from, Point to)
        {
            if (Double.IsNaN(from.X) || Double.IsNaN(from.Y) || Double.IsNaN(to.X) || Double.IsNaN(to.Y))
            {
                return;
            }
            var angle1 = 1 - this.angle;
            var angle2 = 1 + this.angle;

            double sndX = 0;
            double sndY = 0;
            var pi = 3.14159265359;

            // len scales the direction vector to the barb length. For from (0,0) and to (100,0),
            // len is 0.1. If the points coincide, len is infinite, the products become NaN, and
            // the checks below return early.
            var len = this.length / Math.Sqrt(Math.Pow((to.X - from.X), 2) + Math.Pow((from.Y - to.Y), 2));

            //１つ目の矢印
            sndX = to.X + (Math.Cos(pi * angle1) * (to.X - from.X) - Math.Sin(pi * angle1) * (from.Y - to.Y)) * len;
            // Y is negated so the rotation works with y pointing up, and it is negated back when
            // assigned. Tracing (0,0) to (100,0): arrow1 ends at (90.49, -3.09) and arrow2 at
            // (90.49, 3.09).
            sndY = (-to.Y) + (Math.Sin(pi * angle1) * (to.X - from.X) + Math.Cos(pi * angle1) * (from.Y - to.Y)) * len;

            if (Double.IsNaN(sndX) || Double.IsNaN(sndY))
            {
                return;
            }
            this.arrow1.X1 = to.X;
            this.arrow1.Y1 = to.Y;
            this.arrow1.X2 = sndX;
            this.arrow1.Y2 = -sndY;

            //２つ目の矢印
            sndX = to.X + (Math.Cos(pi * angle2) * (to.X - from.X) - Math.Sin(pi * angle2) * (from.Y - to.Y)) * len;
            sndY = (-to.Y) + (Math.Sin(pi * angle2) * (to.X - from.X) + Math.Cos(pi * angle2) * (from.Y - to.Y)) * len;

            if (Double.IsNaN(sndX) || Double.IsNaN(sndY))
            {
                return;
            }
            this.arrow2.X1 = to.X;
            this.arrow2.Y1 = to.Y;
            this.arrow2.X2 = sndX;
            this.arrow2.Y2 = -sndY;
        }

        private Point GetConnectionPoint(Point from, Point to)
        {
            // Takes the unit vector from the target toward the source and scales it so its larger
            // component is 17. This puts the point on a 34 by 34 square around the target. For
            // from (0,0) and to (100,50): nx=-0.894 and ny=-0.447, so the offset is (-17, -8.5)
            // and the point is (83, 41.5). Coincident points give NaN, which DrawArrow skips.
            var d = Math.Sqrt(Math.Pow(from.X - to.X, 2) + Math.Pow(from.Y - to.Y, 2));
            var nx = (from.X - to.X) / d;
            var ny = (from.Y - to.Y) / d;
            var cx = Math.Abs(nx) >= Math.Abs(ny)
                        ? Math.Sign(nx) * 17
                        : nx / Math.Abs(ny) * 17;
            var cy = Math.Abs(nx) <= Math.Abs(ny)
                        ? Math.Sign(ny) * 17
                        : ny / Math.Abs(nx) * 17;

            return new Point(to.X + cx, to.Y + cy);
        }

        private void Refresh()
        {
        }

        /// <summary>
        /// The sensor line is toggled with the visible line. The barbs also depend on
        /// IsArrowLineVisible when showing, but always collapse when hiding.
        /// </summary>
        private void RefreshVisibility(bool visible)
        {
            if (visible)
            {
                this.Visibility = Visibility.Visible;
                this.Line.Visibility = Visibility.Visible;
                this.SensorLine.Visibility = Visibility.Visible;
                this.arrow1.Visibility = this.IsArrowLineVisible ? Visibility.Visible : Visibility.Collapsed;
                this.arrow2.Visibility = this.IsArrowLineVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                this.Visibility = Visibility.Collapsed;
                this.Line.Visibility = Visibility.Collapsed;
                this.SensorLine.Visibility = Visibility.Collapsed;
                this.arrow1.Visibility = Visibility.Collapsed;
                this.arrow2.Visibility = Visibility.Collapsed;
            }
        }
    }
}
