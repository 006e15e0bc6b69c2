/*
 * A panel that places its owner's content area at the left edge and the overflow area directly to
 * its right. When the content is wider than the available width, the content is squeezed to make
 * room for the overflow area. When the content fits, the overflow area is measured only to learn
 * its width and is then measured against a zero size. All sizing goes through Owner, so the panel
 * does nothing special until an OverflowContentControl has set itself as Owner.
 */
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Layouts.Primitives
{
    public class OverflowContentPanel : Panel
    {
        /// <summary>
        /// Set by OverflowContentControl.OnApplyTemplate and cleared when that control's template
        /// is replaced.
        /// </summary>
        public OverflowContentControl Owner { get; internal set; }

        protected override Size MeasureOverride( Size availableSize )
        {
            if ( Owner != null )
            {
                // With unbounded width nothing can overflow, so the overflow area is measured
                // against a zero size and the content gets unlimited room.
                if ( double.IsPositiveInfinity( availableSize.Width ) )
                {
                    if ( Owner.OverflowArea != null )
                    {
                        Owner.OverflowArea.Measure( new Size( 0, 0 ) );
                    }

                    if ( Owner.ContentArea != null )
                    {
                        Owner.ContentArea.Measure( availableSize );
                    }
                    return Owner.ContentArea.DesiredSize;
                }

                double width = availableSize.Width;
                if ( Owner.ContentArea != null )
                {
                    // An unconstrained measure gives the content's natural width, which decides
                    // whether it overflows.
                    Owner.ContentArea.Measure( new Size( double.PositiveInfinity, double.PositiveInfinity ) );
                    if ( Owner.OverflowArea != null )
                    {
                        if ( Owner.ContentArea.DesiredSize.Width > availableSize.Width )
                        {
                            Owner.OverflowArea.Measure( new Size( double.PositiveInfinity, double.PositiveInfinity ) );
                            double ow = Owner.OverflowArea.DesiredSize.Width;
                            // The overflow area alone is wider than the space, so it receives the
                            // full width and the content receives none.
                            if ( ow > availableSize.Width )
                            {
                                Owner.OverflowArea.Measure( new Size( availableSize.Width, double.PositiveInfinity ) );
                                Owner.ContentArea.Measure( new Size( 0, double.PositiveInfinity ) );
                            }
                            else
                            {
                                // Example: available 200, content wants 250, overflow wants 40, so
                                // the content is measured at 160.
                                double cw = availableSize.Width - ow;
                                if ( cw < 0 )
                                {
                                    cw = 0;
                                }

                                Owner.ContentArea.Measure( new Size( cw, double.PositiveInfinity ) );
                            }
                        }
                        else
                        {
                            // The content fits, so the overflow area's natural width is read and
                            // it is then measured against a zero size. Example: available 200,
                            // content 150, overflow 40 gives a reported width of 190. With
                            // overflow 60 instead, the reported width is 150.
                            Owner.OverflowArea.Measure( new Size( double.PositiveInfinity, double.PositiveInfinity ) );
                            double ow = Owner.OverflowArea.DesiredSize.Width;
                            Owner.OverflowArea.Measure( new Size( 0, 0 ) );
                            if ( Owner.ContentArea.DesiredSize.Width + ow <= availableSize.Width )
                            {
                                width = Owner.ContentArea.DesiredSize.Width + ow;
                            }
                            else
                            {
                                width = Owner.ContentArea.DesiredSize.Width;
                            }
                        }
                    }

                    // The height always follows the content area; the overflow area's height is
                    // not considered.
                    return new Size( width, Owner.ContentArea.DesiredSize.Height );
                }
            }

            // Without an owner or a content area, the panel falls back to Panel's own measuring.
            return base.MeasureOverride( availableSize );
        }

        protected override Size ArrangeOverride( Size finalSize )
        {
            if ( Owner != null && Owner.ContentArea != null )
            {
                // Arrange uses the DesiredSize values left by the last measure, so each area
                // receives the width it was last measured to.
                Owner.ContentArea.Arrange( new Rect( 0, 0, Owner.ContentArea.DesiredSize.Width, finalSize.Height ) );

                if ( Owner.OverflowArea != null )
                {
                    Owner.OverflowArea.Arrange( new Rect( Owner.ContentArea.DesiredSize.Width, 0, Owner.OverflowArea.DesiredSize.Width, finalSize.Height ) );
                }
            }

            return finalSize;
        }
    }
}
