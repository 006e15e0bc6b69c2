using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Infragistics.Controls.Lists.Primitives
{
    /// <summary>
    /// A panel that moves its children to their new places with a <see cref="RectangleAnimation"/>
    /// each, when an arrange pass is asked for with animation. A derived panel says where each
    /// child goes.
    /// </summary>
    public abstract class AnimatedPanel : Panel
    {
        #region Members

        private readonly Dictionary<UIElement, RectangleAnimation> _animations = new Dictionary<UIElement, RectangleAnimation>();
        private readonly Dictionary<UIElement, Rect> _arranged = new Dictionary<UIElement, Rect>();
        private bool _animate;

        #endregion //Members

        #region Properties

        /// <summary>
        /// Identifies the <see cref="AnimationDuration"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationProperty = DependencyProperty.Register("AnimationDuration",
            typeof(Duration), typeof(AnimatedPanel), new PropertyMetadata(new Duration(TimeSpan.FromMilliseconds(300))));

        /// <summary>
        /// Gets or sets how long a child takes to move to its new place.
        /// </summary>
        public Duration AnimationDuration
        {
            get { return (Duration)this.GetValue(AnimationDurationProperty); }
            set { this.SetValue(AnimationDurationProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="EasingFunction"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EasingFunctionProperty = DependencyProperty.Register("EasingFunction",
            typeof(IEasingFunction), typeof(AnimatedPanel), null);

        /// <summary>
        /// Gets or sets the easing of the moves.
        /// </summary>
        public IEasingFunction EasingFunction
        {
            get { return (IEasingFunction)this.GetValue(EasingFunctionProperty); }
            set { this.SetValue(EasingFunctionProperty, value); }
        }

        /// <summary>
        /// Gets the place each child was last given.
        /// </summary>
        protected IDictionary<UIElement, Rect> ArrangedRects
        {
            get { return _arranged; }
        }

        #endregion //Properties

        #region Events

        /// <summary>
        /// Raised when the children start moving.
        /// </summary>
        public event EventHandler AnimationStarted;

        /// <summary>
        /// Raised when the last moving child has reached its place.
        /// </summary>
        public event EventHandler AnimationCompleted;

        #endregion //Events

        #region Methods

        /// <summary>
        /// Returns the place of each child for the given size.
        /// </summary>
        protected abstract Dictionary<UIElement, Rect> CalculateRects(Size size);

        /// <summary>
        /// Invalidates the arrangement; with animate, the children move to their new places
        /// animated, otherwise they are put there at once.
        /// </summary>
        public void InvalidateArrange(bool animate)
        {
            _animate = animate;
            this.InvalidateMeasure();
            this.InvalidateArrange();
        }

        /// <summary>
        /// Returns whether a child is moving.
        /// </summary>
        public bool HasActiveAnimations()
        {
            foreach (RectangleAnimation animation in _animations.Values)
            {
                if (animation.IsAnimating)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Arranges the element in the rectangle, which may lie outside a layout pass.
        /// </summary>
        public static void ElementArrange(UIElement element, Rect rect)
        {
            if (element == null || rect.IsEmpty)
                return;

            element.Arrange(new Rect(rect.X, rect.Y, Math.Max(0, rect.Width), Math.Max(0, rect.Height)));
        }

        internal void RaiseAnimationStarted(EventArgs e)
        {
            EventHandler handler = this.AnimationStarted;
            if (handler != null)
                handler(this, e);
        }

        internal void RaiseAnimationCompleted(EventArgs e)
        {
            EventHandler handler = this.AnimationCompleted;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Measures each child at the size of its place.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Dictionary<UIElement, Rect> rects = this.CalculateRects(availableSize);
            Size desired = new Size();
            foreach (UIElement child in this.Children)
            {
                Rect rect;
                if (rects.TryGetValue(child, out rect) && !rect.IsEmpty)
                {
                    child.Measure(rect.Size);
                    desired.Width = Math.Max(desired.Width, rect.Right);
                    desired.Height = Math.Max(desired.Height, rect.Bottom);
                }
                else
                {
                    child.Measure(new Size(0, 0));
                }
            }

            return new Size(
                double.IsInfinity(availableSize.Width) ? desired.Width : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? desired.Height : availableSize.Height);
        }

        /// <summary>
        /// Puts each child at its place, animated when the arrangement was invalidated with
        /// animation. A moving child stays where its animation has taken it.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            bool animate = _animate;
            _animate = false;

            Dictionary<UIElement, Rect> rects = this.CalculateRects(finalSize);
            foreach (UIElement child in this.Children)
            {
                Rect to;
                if (!rects.TryGetValue(child, out to) || to.IsEmpty)
                    to = new Rect(0, 0, 0, 0);

                RectangleAnimation animation;
                if (!_animations.TryGetValue(child, out animation))
                {
                    animation = new RectangleAnimation(this);
                    _animations.Add(child, animation);
                }

                Rect from;
                if (animation.IsAnimating)
                {
                    ElementArrange(child, animation.CurrentRect);
                }
                else if (animate && _arranged.TryGetValue(child, out from) && animation.Animate(child, from, to))
                {
                    // Moving children are drawn above the others until they arrive.
                    Canvas.SetZIndex(child, 1);
                    ElementArrange(child, from);
                }
                else
                {
                    ElementArrange(child, to);
                }

                _arranged[child] = to;
            }

            // A change asked to be animated that moved nothing still reports its end.
            if (animate && !this.HasActiveAnimations())
            {
                this.RaiseAnimationStarted(EventArgs.Empty);
                this.RaiseAnimationCompleted(EventArgs.Empty);
            }

            return finalSize;
        }

        /// <summary>
        /// Forgets the places of removed children.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            UIElement removed = visualRemoved as UIElement;
            if (removed != null)
            {
                _animations.Remove(removed);
                _arranged.Remove(removed);
            }
        }

        #endregion //Methods
    }
}
