/*
 * Lays out unpinned pane headers in a single row or a single column. In horizontal mode, children
 * are measured without limits and placed side by side at their desired widths. In vertical mode,
 * each child is rotated 90 degrees, so its desired width becomes its length down the column.
 * Arrange gives out space in child order, so later headers are clipped to whatever length remains.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Controls.Layouts.Primitives
{
    /// <summary>
    /// Internal panel for the UnpinnedPaneHeaders.
    /// </summary>
    public class UnpinnedPaneHeaderPanel : Panel
    {
        #region Properties

        #region Public

        /// <summary>
        /// Dependency property for the <see cref="Orientation"/> of the panel.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(UnpinnedPaneHeaderPanel), new PropertyMetadata(new PropertyChangedCallback(OrientationChanged)));

        /// <summary>
        /// Gets/Sets the <see cref="Orientation"/> of the panel.
        /// </summary>
        public Orientation Orientation
        {
            get
            {
                return (Orientation)this.GetValue(OrientationProperty);
            }
            set
            {
                this.SetValue(OrientationProperty, value);
            }
        }

        /// <summary>
        /// The callback is empty, so a change of Orientation runs no code of its own.
        /// </summary>
        private static void OrientationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {

        }
        #endregion Public
        #endregion Properties

        #region Methods
        #region Protected Methods

        /// <summary>
        /// Sizes the UnpinnedPaneHeaderPanel
        /// </summary>
        /// <param name="availableSize"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            double width = availableSize.Width;
            double height = availableSize.Height;

            // An infinite offer becomes zero so that, in horizontal mode, desiredHeight starts
            // from nothing and follows the tallest child.
            if (double.IsPositiveInfinity(width))
            {
                width = 0.0d;
            }

            if (double.IsPositiveInfinity(height))
            {
                height = 0.0d;
            }

            double desiredWidth = 0.0;
            double desiredHeight = 0.0;

            // If it's horizontal, we just add the sizes together.
            if (this.Orientation == Orientation.Horizontal)
            {
                desiredHeight = height;

                foreach (UIElement element in this.Children)
                {
                    // Clears any rotation left over from an earlier vertical layout.
                    element.RenderTransform = null;
                    element.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

                    desiredHeight = Math.Max(element.DesiredSize.Height, desiredHeight);
                    desiredWidth += element.DesiredSize.Width;
                }
            }
            else
            {
                foreach (UIElement element in this.Children)
                {
                    // The render transform does not change DesiredSize, so the header's measured
                    // width is read as its height in the column, and its measured height as the
                    // column width.
                    element.RenderTransform = new RotateTransform() { Angle = 90 };
                    element.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

                    // Example: headers of 80x20 and 60x20 give a column 20 wide and 140 high.
                    desiredWidth = Math.Max(element.DesiredSize.Height, desiredWidth);
                    desiredHeight += element.DesiredSize.Width;
                }
            }


            // A finite offer replaces the computed size, so the panel claims all the space it is
            // given and reports its content size only along an infinite axis.
            if (!double.IsPositiveInfinity(availableSize.Height))
            {
                desiredHeight = height;
            }

            if (!double.IsPositiveInfinity(availableSize.Width))
            {
                desiredWidth = width;
            }


            return new Size(desiredWidth, desiredHeight);
        }

        /// <summary>
        /// Arranges the UnpinnedPaneHeaderPanel
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (this.Orientation == System.Windows.Controls.Orientation.Horizontal)
            {
                double left = 0;
                double availableWidth = finalSize.Width;

                foreach (UIElement element in this.Children)
                {
                    Size desiredSize = element.DesiredSize;
                    double width = desiredSize.Width;

                    // Each child is clamped to the width left over. Example: a final width of 100
                    // with headers 60 and 70 wide gives them widths of 60 and 40.
                    if (width > availableWidth)
                    {
                        width = availableWidth;
                    }

                    element.Arrange(new Rect(left, 0, width, finalSize.Height));

                    left += width;
                    availableWidth -= width;
                }


            }
            else
            {
                double top = 0;
                // A 90 degree turn about the child's top-left corner sends its height leftward, so
                // a child arranged at the right edge covers x from 0 to finalSize.Width.
                double left = finalSize.Width;
                double availableHeight = finalSize.Height;

                foreach (UIElement element in this.Children)
                {
                    double height = element.DesiredSize.Width;

                    if (height > availableHeight)
                    {
                        height = availableHeight;
                    }

                    // The rectangle's width is the length that the rotation turns into height, and
                    // its height is the column thickness.
                    element.Arrange(new Rect(left, top, height, finalSize.Width));

                    // As in horizontal mode, later headers shrink to the height that remains, down
                    // to zero.
                    top += height;
                    availableHeight -= height;
                }
            }

            return finalSize;
        }
        #endregion Protected Methods
        #endregion Methods

    }
}
