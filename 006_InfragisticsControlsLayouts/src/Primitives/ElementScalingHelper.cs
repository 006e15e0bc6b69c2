using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Infragistics.Controls.Layouts.Primitives
{
    /// <summary>
    /// Pairs a resizable element with a working size. ScaleElements shrinks these sizes in place,
    /// and the caller applies them.
    /// </summary>
    internal class ElementScalingHelper : IComparable<ElementScalingHelper>
    {
        /// <summary>
        /// Gets or sets the pane which can have its size changed.
        /// </summary>
        public FrameworkElement Element { get; set; }
        /// <summary>
        /// Gets or sets the current size of the pane associate with the <see cref="Element"/>
        /// </summary>
        public double Size { get; set; }

        public int CompareTo( ElementScalingHelper other )
        {
            // The comparison is reversed, so Sort orders the largest Size first.
            return other.Size.CompareTo( this.Size );
        }

        /// <summary>
        /// Scales a set of elements that have resized causing an <paramref name="overflow"/>.
        /// </summary>
        /// <param name="elements">Set of resizable elements.</param>
        /// <param name="overflow">Amount of space to fill.</param>
        /// <param name="orientation">The orientation in which the objects will be resized.</param>
        public static void ScaleElements( List<ElementScalingHelper> elements, double overflow, Orientation orientation )
        {
            //needs to be sorted so that the scale goes larger to smaller
            elements.Sort();

            // Sort reorders the caller's list. The largest elements shrink first toward the next
            // smaller size. Example: sizes 300, 200, 100 with overflow 150. First 300 drops to
            // 200, leaving overflow 50. Then both 200s lose 25 each, giving 175, 175, 100.
            for ( int i = 0; i < elements.Count; i++ )
            {
                ElementScalingHelper h1 = elements[ i ];
                List<ElementScalingHelper> equalHelpers = new List<ElementScalingHelper>();
                for ( int j = i + 1; j < elements.Count; j++ )
                {
                    ElementScalingHelper h2 = elements[ j ];
                    //since we are sorted from largest to smallest going down the list, if the next item
                    //is smaller, can resize every thing else to its size until done with the items
                    //or we run out of overflow space or the sizes of the next sized element
                    //will be equal to the sizes of our preceding elements.
                    if ( h2.Size < h1.Size )
                    {
                        double dif = ( h1.Size - h2.Size );

                        double perc = 0;

                        // gather all items equal to helper1 and bumps them all down
                        int count = i + 1;
                        // After sorting, elements 0..i are all at least as large as h1. Each is
                        // cut by the gap to h2, or by an even share of overflow when the full gap
                        // does not fit.
                        if ( count > 1 )
                        {
                            // this is to make sure it doesn't clip over the other items.
                            // gets the centering to be a little off but will always make sure
                            // too many pixels don't get removed
                            if ( dif * count <= overflow )
                            {
                                perc = dif;
                            }
                            else
                            {
                                perc = overflow / count;
                            }

                            for ( int k = count - 1; k >= 0; k-- )
                            {
                                ElementScalingHelper helpHelper = elements[ k ];

                                helpHelper.Size -= perc;
                                overflow -= perc;
                            }
                        }

                        if ( overflow <= 0 )
                            break;

                        double dif2 = h1.Size - h2.Size;
                        double ratio = 0;
                        if ( dif2 < overflow )
                        {
                            ratio = dif2;
                            overflow -= dif2;
                        }
                        else if ( dif2 >= overflow )
                        {
                            ratio = overflow;
                            overflow = 0;
                        }

                        if ( equalHelpers.Count > 0 )
                        {
                            equalHelpers.Add( h1 );
                            ratio = ratio / equalHelpers.Count;
                            foreach ( ElementScalingHelper helpHelper in equalHelpers )
                            {
                                helpHelper.Size -= ratio;
                            }
                            break;
                        }
                        else
                        {
                            h1.Size -= ratio;
                            break;
                        }
                    }
                    else if ( h2.Size == h1.Size )
                    {
                        // Equal neighbours also advance the outer index, so the run is treated as
                        // one block once a smaller element is found.
                        equalHelpers.Add( h1 );
                        h1 = h2;
                        i++;
                    }
                    else
                    {
                        equalHelpers.Clear();
                    }
                }

                if ( overflow <= 0 )
                    break;
            }

            {
                #region Overflow Fix
                // Overflow left after levelling, for example when all sizes are equal, is spread
                // over every element. Only this phase checks MinWidth or MinHeight, so Element
                // must be set.
                if ( overflow > 0 )
                {
                    // how many pixels each needs to be reduced
                    double ratio2 = overflow / elements.Count;

                    // account for fractional pixels
                    double fractionPixel = ratio2 - (int)ratio2;
                    // Each element loses whole pixels, and the first (largest) absorbs the summed
                    // fractions. Example: overflow 10 over 3 elements gives cuts of 4, 3, 3.
                    ratio2 -= fractionPixel;

                    fractionPixel *= elements.Count;

                    for ( int i = 0; i < elements.Count; i++ )
                    {
                        ElementScalingHelper helper = elements[ i ];
                        double newFractionPixel = ratio2;

                        if ( i == 0 )
                            newFractionPixel += fractionPixel;

                        helper.Size -= newFractionPixel;
                        overflow -= newFractionPixel;

                        double minHeight = orientation == Orientation.Vertical ? helper.Element.MinHeight : helper.Element.MinWidth;

                        if ( helper.Size < minHeight )
                        {
                            // Size is raised back to its minimum, and the amount not removed is
                            // added back to overflow.
                            overflow += minHeight - helper.Size;
                            helper.Size = minHeight;
                        }
                    }
                }
                #endregion //Overflow Fix


            }
        }
    }
}
