/*
 * Animates an element's layout rectangle from one Rect to another. A Storyboard runs a point
 * animation and two double animations against this object's own Position, Width and Height
 * dependency properties. Each property callback copies the new value into a cached rectangle and,
 * when the step is large enough, re-arranges the target element through the owning panel. When the
 * storyboard finishes, or CompleteAnimation forces the end, the element is measured and arranged
 * at its final rectangle. The panel raises its completed event once no animations remain active.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace Infragistics.Controls.Lists.Primitives
{
    public class RectangleAnimation : ContentElement
    {
        private PointAnimation _positionAnimation;
        private DoubleAnimation _widthAnimation;
        private DoubleAnimation _heightAnimation;
        /// <summary>
        /// Supplies duration, easing and the static arrange helper. Only the parameterless
        /// constructor leaves it null, and then no Storyboard or child animations are ever created.
        /// </summary>
        private readonly AnimatedPanel _animatedPanel;
        /// <summary>
        /// Cached rectangle kept in step with Position, Width and Height by their change callbacks,
        /// so CurrentRect can return it without calling GetValue.
        /// </summary>
        private Rect _rect = new Rect(0, 0, 0, 0);
        /// <summary>
        /// Set when a run completes so that writing CurrentRect afterwards does not re-arrange the
        /// element through the callbacks; cleared when a new run begins.
        /// </summary>
        private bool _ignoreChanges;
        private Rect _initialRect;
        private Rect _to;
        /// <summary>
        /// Counts every animated property change, including ones too small to act on; its parity
        /// limits tile pane invalidation to every other change.
        /// </summary>
        private int _animatedPropertyChangedCount;

        public RectangleAnimation()  { }

        public RectangleAnimation(AnimatedPanel animatedPanel)
        {
            _animatedPanel = animatedPanel;
            if (animatedPanel != null)
            {
                // Reset needs the Storyboard to exist, because it creates the three child
                // animations that Animate configures.
                Storyboard = new Storyboard();
                Reset();
            }
        }

        public UIElement TargetElement { get; private set; }

        public bool IsAnimating { get; private set; }

        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(Point), typeof(RectangleAnimation), new PropertyMetadata(new Point(0.0, 0.0), OnPositionChanged));

        private static void OnPositionChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var rectAnim = target as RectangleAnimation;
            if (rectAnim == null) { return; }
            rectAnim._rect.X = ((Point)e.NewValue).X;
            rectAnim._rect.Y = ((Point)e.NewValue).Y;
            rectAnim.OnAnimatedPropertyChanged(e);
        }

        public Point Position
        {
            get { return (Point)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(RectangleAnimation), new PropertyMetadata(0.0, OnWidthChanged));

        private static void OnWidthChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var rectAnim = target as RectangleAnimation;
            if (rectAnim == null) { return; }
            // Negative widths are clamped to zero in the cached rectangle only; the dependency
            // property keeps the raw value.
            rectAnim._rect.Width = Math.Max((double)e.NewValue, 0);
            rectAnim.OnAnimatedPropertyChanged(e);
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(RectangleAnimation), new PropertyMetadata(0.0, OnHeightChanged));

        private static void OnHeightChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var rectAnim = target as RectangleAnimation;
            if (rectAnim == null) { return; }
            rectAnim._rect.Height = Math.Max((double)e.NewValue, 0);
            rectAnim.OnAnimatedPropertyChanged(e);
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set
            {
                SetValue(HeightProperty, value);
            }
        }

        public Rect CurrentRect
        {
            get { return _rect; }
            // Each property set below fires its callback, which updates _rect again and may
            // arrange the element unless changes are being ignored.
            private set
            {
                _rect = value;
                Position = new Point(value.X, value.Y);
                Width = value.Width;
                Height = value.Height;
            }
        }

        public Rect FinalRect
        {
            get { return _to; }
            private set
            {
                _to = value;
            }
        }

        public Rect InitialRect
        {
            get { return _initialRect; }
            set
            {
                _initialRect = value;
            }
        }

        private Storyboard Storyboard { get; set; }

        /// <summary>
        /// Returns false without starting if a run is in progress, or if from equals to. In the
        /// second case the animations are configured but never begun, so IsAnimating stays false.
        /// </summary>
        public bool Animate(UIElement element, Rect from, Rect to)
        {
            if (IsAnimating) { return false; }
            TargetElement = element;
            _initialRect = from;
            FinalRect = to;
            _positionAnimation.From = new Point(from.X, from.Y);
            _positionAnimation.To = new Point(to.X, to.Y);
            _positionAnimation.Duration = Storyboard.Duration;
            _widthAnimation.From = from.Width;
            _widthAnimation.To = to.Width;
            _widthAnimation.Duration = Storyboard.Duration;
            _heightAnimation.From = from.Height;
            _heightAnimation.To = to.Height;
            _heightAnimation.Duration = Storyboard.Duration;
            // Seeds the cached rectangle with the start value, so a property callback that sets
            // only one field still sees the other fields of the start rectangle.
            _rect = from;
            // Clearing first keeps repeated calls from adding the same three animations more than
            // once.
            Storyboard.Children.Clear();
            Storyboard.Duration = _animatedPanel.AnimationDuration;
            Storyboard.Children.Add(_positionAnimation);
            Storyboard.Children.Add(_widthAnimation);
            Storyboard.Children.Add(_heightAnimation);
            _positionAnimation.SpeedRatio = 1.0;
            _widthAnimation.SpeedRatio = 1.0;
            _heightAnimation.SpeedRatio = 1.0;
            if (from.Equals(to)) { return false; }
            // The handler is attached for each run. Storyboard_Completed detaches it when a
            // storyboard raises it, and CompleteAnimation detaches it before calling it directly.
            Storyboard.Completed += Storyboard_Completed;
            _ignoreChanges = false;
            // Read before this animation is marked running and begun, so the started event is
            // raised only when no animations were active beforehand.
            bool raiseSBStarted = !_animatedPanel.HasActiveAnimations();
            IsAnimating = true;
            Storyboard.Begin();
            if (raiseSBStarted)
                _animatedPanel.RaiseAnimationStarted(EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Stops a running storyboard, takes the panel's current duration and easing, and builds
        /// new child animations. A change to the panel's easing reaches this object only through
        /// this method.
        /// </summary>
        public void Reset()
        {
            if ((IsAnimating || Storyboard.GetCurrentState() != ClockState.Stopped)) { Storyboard.Stop(); }
            Storyboard.Duration = _animatedPanel.AnimationDuration;
            _positionAnimation = new PointAnimation
            {
                EasingFunction = _animatedPanel.EasingFunction
            };
            Storyboard.SetTarget(_positionAnimation, this);
            // The path strings must match the names registered for the dependency properties, or
            // the storyboard cannot resolve its targets.
            Storyboard.SetTargetProperty(_positionAnimation, new PropertyPath("Position"));
            _heightAnimation = new DoubleAnimation
            {
                EasingFunction = _animatedPanel.EasingFunction
            };
            Storyboard.SetTarget(_heightAnimation, this);
            Storyboard.SetTargetProperty(_heightAnimation, new PropertyPath("Height"));
            _widthAnimation = new DoubleAnimation
            {
                EasingFunction = _animatedPanel.EasingFunction
            };
            Storyboard.SetTarget(_widthAnimation, this);
            Storyboard.SetTargetProperty(_widthAnimation, new PropertyPath("Width"));
        }

        protected virtual void OnAnimatedPropertyChanged(DependencyPropertyChangedEventArgs eventArgs)
        {
            _animatedPropertyChangedCount++;
            var max = MaxChange(eventArgs);
            // Ignores steps whose largest change is under 0.05. For example, X moving from 10.00
            // to 10.03 with Y unchanged gives 0.03 and is skipped.
            if (max < 0.05) { return; }
            if (_ignoreChanges == false && TargetElement != null)
            {
                // Arranging is skipped while the panel has no positive desired size in both
                // dimensions.
                if (_animatedPanel.DesiredSize.Width > 0 &&
                    _animatedPanel.DesiredSize.Height > 0)
                {
                    var ttp = TargetElement as TilePane;
                    if (ttp != null)
                    {
                        // Empty tiles are never invalidated here; other tile panes are invalidated
                        // on odd-numbered changes (first, third, and so on).
                        if ((!ttp.IsEmptyTile) && _animatedPropertyChangedCount % 2 == 1)
                            ttp.InvalidateArrange();
                    }
                    AnimatedPanel.ElementArrange(TargetElement, CurrentRect);
                }
            }
        }

        internal void CompleteAnimation()
        {
            // Does nothing when no element was ever animated; otherwise stops any running
            // animation and finishes the layout of the element.
            if (TargetElement == null) { return; }
            // A direct call passes a null sender, so Storyboard_Completed will not detach the
            // handler itself.
            if (IsAnimating) { Storyboard.Completed -= Storyboard_Completed; }
            Storyboard_Completed(null, null);
        }

        internal void RestartAnimation(Rect finalRect)
        {
        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            // This flag must be set before CurrentRect is assigned below. Otherwise the property
            // callbacks would arrange the element at each intermediate value.
            _ignoreChanges = true;
            IsAnimating = false;
            if (sender != null) { Storyboard.Completed -= Storyboard_Completed; }
            Storyboard.Stop();
            // The final rectangle becomes the starting point recorded for the next run.
            _initialRect = _to;
            TargetElement.InvalidateMeasure();
            // Measuring at the final size before arranging gives the element a desired size
            // matching the rectangle it is placed in.
            TargetElement.Measure(new Size(FinalRect.Width, FinalRect.Height));
            AnimatedPanel.ElementArrange(TargetElement, FinalRect);
            CurrentRect = _to;
            Canvas.SetZIndex(TargetElement, 0);

            // Only the last animation in the panel to finish refreshes the panel's layout and
            // raises its completed event.
            if (_animatedPanel.HasActiveAnimations() == false)
            {
                _animatedPanel.InvalidateArrange(false);
                _animatedPanel.UpdateLayout();
                _animatedPanel.RaiseAnimationCompleted(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the absolute change for Width or Height and the larger axis change for Position.
        /// Any other property returns 0, so its change is always skipped.
        /// </summary>
        private static double MaxChange(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == HeightProperty || e.Property == WidthProperty)
                return MaxDelta((double)e.NewValue, (double)e.OldValue);
            if (e.Property == PositionProperty)
                return MaxDelta((Point)e.NewValue, (Point)e.OldValue);
            return 0;
        }

        private static double MaxDelta(double d1, double d2)
        {
            var diff = d1 - d2;
            return (Math.Abs(diff));
        }

        private static double MaxDelta(Point p1, Point p2)
        {
            var diffX = p1.X - p2.X;
            var diffY = p1.Y - p2.Y;
            // For example, a move from (3, 4) to (5, 1) gives max(2, 3) = 3.
            return (Math.Max(Math.Abs(diffX), Math.Abs(diffY)));
        }
    }
}
