/*
 * Lays out the panes of a split in weighted slots: side by side when the orientation is Vertical,
 * stacked when it is Horizontal. MeasureOverride passes the owning SplitPane's panes to
 * CalculateMeasureSize. That method gives each visible pane a share of the split axis and stores
 * it in the pane's DockSize. ArrangeOverride then places the panes in list order using those
 * DockSize values, so measure must run before arrange. SplitPanePreview runs the same sizing in
 * preview mode, which writes only PreviewDockSize, to find the screen rectangle a dragged pane
 * would fill if dropped before or after a target pane.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Layouts.Primitives
{
	/// <summary>
	/// Custom <see cref="Panel"/> used to layout panes in a split.
	/// </summary>
	public class SplitPanePanel : Panel
	{
		/// <summary>
		/// The split pane that this layout is being performed on.
		/// </summary>
		public SplitPane SplitPane { get; internal set; }

        /// <summary>
        /// Works on a copy of the pane list, so owner.Panes is never changed. If owner already
        /// splits in the requested orientation, draggedPane is inserted next to currentPane among
        /// all of owner's panes. Otherwise a new two-pane split in that orientation is modelled in
        /// currentPane's space. The result is the dragged pane's slot, converted to screen
        /// coordinates.
        /// </summary>
        internal static Rect SplitPanePreview(SplitPane owner, PaneBase currentPane, PaneBase draggedPane, Orientation orientation, bool before)
        {
            ObservableCollection<PaneBase> previewPanes = new ObservableCollection<PaneBase>();
            

            SplitPane previewSplit = null;

            FrameworkElement xParent = null;
            FrameworkElement yParent = null;
            Size previewSize;
            int index;
            if (owner != null && owner.Orientation == orientation)
            {
                index = owner.Panes.IndexOf(currentPane);
                foreach (PaneBase pane in owner.Panes)
                {
                    previewPanes.Add(pane);
                }

                // Example: with currentPane at index 2, before true inserts draggedPane at 2 and
                // before false inserts it at 3, directly after currentPane.
                index = before ? index : index + 1;
                previewPanes.Insert(index, draggedPane);

                previewSplit = owner;

                // Panes in a Vertical split share the owner's width, so the preview spans owner's
                // full width and currentPane's height. X is mapped through owner and Y through
                // currentPane.
                if (orientation == Orientation.Vertical)
                {
                    previewSize = new Size(owner.ActualWidth, currentPane.ActualHeight);
                    yParent = currentPane;
                    xParent = owner;
                }
                else
                {
                    previewSize = new Size(currentPane.ActualWidth, owner.ActualHeight);
                    yParent = owner; 
                    xParent = currentPane;
                }
            }
            else
            {
                // This SplitPane only carries the orientation into CalculateMeasureSize. With
                // isPreview true that method reads nothing else from the owner.
                previewSplit = new SplitPane();
                previewSplit.Orientation = orientation;

                if (before)
                {
                    previewPanes.Add(draggedPane);
                    previewPanes.Add(currentPane);
                }
                else
                {
                    previewPanes.Add(currentPane);
                    previewPanes.Add(draggedPane);
                }

                // The new split would replace currentPane, so its size and both screen axes come
                // from currentPane.
                previewSize = new Size(currentPane.ActualWidth, currentPane.ActualHeight);
                yParent = xParent = currentPane;
            }

            // Explicit sizes on both panes are saved and then set to NaN so they can't affect the
            // preview measure. They are restored straight after, because the preview pass also
            // leaves Width and Height at NaN.
            double paneWidth = draggedPane.Width;
            double paneHeight = draggedPane.Height;
            double currentPaneWidth = currentPane.Width;
            double currentPaneHeight = currentPane.Height;

            currentPane.Width = currentPane.Height = draggedPane.Height = draggedPane.Width = double.NaN;
            // The returned size is not used here; only the PreviewDockSize written on each pane is
            // read below.
            CalculateMeasureSize(previewSplit, previewPanes, previewSize, true);
            draggedPane.Width = paneWidth;
            draggedPane.Height = paneHeight;
            currentPane.Width = currentPaneWidth;
            currentPane.Height = currentPaneHeight;


            Rect result = Rect.Empty; 
            // Adds up preview sizes in list order until draggedPane is reached, so the result is
            // its slot. Example: preview widths 200 and 150 with draggedPane second give x 200 and
            // width 150.
            if (orientation == Orientation.Vertical)
            {  
                double x = 0;
                foreach (PaneBase pane in previewPanes)
                {  
                    result = new Rect(x, 0, pane.PreviewDockSize.Width, previewSize.Height);
                    if (pane == draggedPane) break;
                    x += pane.PreviewDockSize.Width;
                }
            }
            else
            {
                double y = 0;
                foreach (PaneBase pane in previewPanes)
                {
                    result = new Rect(0, y, previewSize.Width, pane.PreviewDockSize.Height);
                    if (pane == draggedPane) break;
                    y += pane.PreviewDockSize.Height;
                }
            }

            if (!result.IsEmpty)
            {
                // The location of the preview indicator is taken from the parents on each axis
                // so it doesn't overlap the resize grip.
                Point xPoint = xParent.PointToScreen(new Point(result.X, result.Y));
                // X comes from the parent that spans the split direction and Y from the other, so
                // each axis is mapped to screen coordinates against the element that actually sets
                // that edge.
                Point yPoint = yParent.PointToScreen(new Point(result.X, result.Y));
                result.X = xPoint.X;
                result.Y = yPoint.Y;
            }
            return result;
        }

		/// <summary>
		/// Collects the visible panes, skipping containers with no panes, and sums their
		/// SplitWeight. It returns Size.Empty when no panes remain or the total weight is not
		/// positive. Each pane gets its weight's share of the split axis, raised to its minimum
		/// size. The cross axis takes the largest size needed. With isPreview false it also sets
		/// resize indicators, writes DockSize, measures the children and may fill the owner's
		/// DockSize; with isPreview true it writes only PreviewDockSize.
		/// </summary>
		internal static Size CalculateMeasureSize(SplitPane ownerPane, ObservableCollection<PaneBase> panes, Size availableSize, bool isPreview)
		{
			double availableWidth = 0;
			double availableHeight = 0;

			int childrenCount = panes.Count;

            // The last visible pane gets no resize indicator, since no pane follows it to resize
            // against.
            PaneBase lastVisiblePane = null;
            double totalWeight = 0;

            List<PaneBase> visiblePanes = new List<PaneBase>();
            for (int i = 0; i < childrenCount; i++)
            { 
                PaneBase currentPane = panes[i];
                if (currentPane.Visibility == Visibility.Visible)
                {
                    ContainerPane contentPane = currentPane as ContainerPane;
                    if (contentPane != null && contentPane.GetPanes().Count == 0)
                    {
                        continue;
                    }
                    visiblePanes.Add(currentPane);
                    lastVisiblePane = currentPane;
                    // Example: weights 1, 1 and 2 give a total of 4, so 800 pixels split into 200,
                    // 200 and 400.
                    totalWeight += currentPane.SplitWeight;
                }
            }

            childrenCount = visiblePanes.Count;

            if (childrenCount == 0 || totalWeight <= 0)
            {
                return Size.Empty;
            }

			if (ownerPane.Orientation == Orientation.Vertical)
			{
				double remainingWidth = availableSize.Width;

				// Since floating and split panes are sharing the same fields, there may be incorrect values used 
				// to size split panes when dropped into split panes.
				// We need to re-calculate these values from their contained panes. For example, if a floating pane was 
				// dropped into a vertical split, we should calculate the height of that vertical split before calculating 
				// the width of the panes inside that split.
				if (!isPreview && ownerPane.DocumentContentHost == null &&
                    ownerPane.DockSize.Width == 0 &&
                    ownerPane.DockSize.Height == 0 && double.IsNaN(ownerPane.Width))
				{
				    // An owner with no DockSize and no explicit Width sizes to its content: the
				    // split width becomes the sum of the children's desired widths. Example:
				    // children wanting 120 and 180 give 300, which is then shared by weight.
				    remainingWidth = 0;

				    foreach (PaneBase childPane in visiblePanes)
				    {
				        childPane.Measure(new Size(availableSize.Width, availableSize.Height));
				        remainingWidth += childPane.DesiredSize.Width;
				    }
				}

				for (int i = 0; i < childrenCount; i++)
				{
					PaneBase child = visiblePanes[i];

                    if (!isPreview)
                    {
                        if (child != lastVisiblePane)
                        {
                            child.DockedResizeIndicatorLocation = XamDockLocation.Right;
                        }
                        else
                        {
                            child.DockedResizeIndicatorLocation = null;
                        }
                    }

					if (child.Visibility == Visibility.Visible)
					{
						double width = 0;

						// Under an unbounded width there is nothing to share, so each pane uses
						// its FloatWidth. When FloatWidth is 0 or NaN, the pane's own desired
						// width is used instead.
						if (double.IsPositiveInfinity(remainingWidth))
						{
							// Initially measure current child pane to get size...
							width = child.FloatWidth;
							if (width == 0 || double.IsNaN(width))
							{
								child.Measure(new Size(double.PositiveInfinity, availableSize.Height));
								width = child.DesiredSize.Width;
							}
						}
						else
						{
							width = remainingWidth * child.SplitWeight / totalWeight;
						}

						// MinWidth overrides the weighted share, so the summed widths can exceed
						// the available width. Example: a share of 50 with MinWidth 80 becomes 80.
						width = Math.Max(child.MinWidth, width);
						child.Width = double.NaN;
						if (!isPreview)
						{
							// ArrangeOverride reads DockSize.Width to place this pane, so it must
							// hold the final width.
							child.DockSize = new Size(width, 0);
                            child.Measure(new Size(width, availableSize.Height));
						}
						else
						{
							child.PreviewDockSize = new Size(width, 0);
						}

						child.Height = double.NaN;

						if (!isPreview)
						{
							// While the owner has no docked height, the cross size is the tallest
							// child's desired or floating height. Otherwise it is the owner's
							// stored height, or DockSizeScaled when the owner is a top-level pane
							// of the XamDockManager with a positive scaled size.
							if (double.IsNaN(ownerPane.DockSize.Height) || ownerPane.DockSize.Height == 0)
							{
								// Take the floating height of the child pane into account when sizing the owning split pane.
								double floatingHeight = child.FloatHeight;
								if (double.IsNaN(floatingHeight))
									floatingHeight = 0.0;

							    availableHeight = Math.Max(Math.Max(child.DesiredSize.Height, floatingHeight), availableHeight);
							}
							else
							{
    							if (ownerPane.XamDockManager != null &&
                                    ownerPane.OwnerPane == null &&
                                    ownerPane.XamDockManager.Panes.Contains(ownerPane) && 
                                    ownerPane.DockSizeScaled > 0)
    								availableHeight = Math.Max(availableHeight, ownerPane.DockSizeScaled);
								else
									availableHeight = Math.Max(availableHeight, ownerPane.DockSize.Height);

							}
						}

						availableWidth += width;
					}
				}

				if (!isPreview)
				{
					// The first measured height is kept as the owner's DockSize height, so later
					// passes take the stored-height branch. The returned height is then capped at
					// a finite available height.
					if (double.IsNaN(ownerPane.DockSize.Height) || ownerPane.DockSize.Height == 0)
					{
						ownerPane.DockSize = new Size(ownerPane.DockSize.Width, availableHeight);
					}
					if (!double.IsPositiveInfinity(availableSize.Height))
                        availableHeight = Math.Min(availableSize.Height, availableHeight);
				}
				else
				{
					// In preview the cross size is just the size of the preview area.
					availableHeight = availableSize.Height;
				}
			}
			else
			{
				// Mirrors the Vertical branch with the axes swapped: heights are shared by weight,
				// resize indicators go at the Bottom, and widths are taken as the largest needed.
				double remainingHeight = availableSize.Height;
				if (!isPreview && ownerPane.DocumentContentHost == null &&
                    ownerPane.DockSize.Width == 0 &&
                    ownerPane.DockSize.Height == 0 && double.IsNaN(ownerPane.Height))
				{
				    remainingHeight = 0;
				    foreach (PaneBase childPane in visiblePanes)
				    {
				        childPane.Measure(new Size(availableSize.Width, availableSize.Height));
				        remainingHeight += childPane.DesiredSize.Height;
				    }
				}

				for (int i = 0; i < childrenCount; i++)
				{
					PaneBase child = visiblePanes[i];

                    if (!isPreview)
                    {
                        if (child != lastVisiblePane)
                        {
                            child.DockedResizeIndicatorLocation = XamDockLocation.Bottom;
                        }
                        else
                        {
                            child.DockedResizeIndicatorLocation = null;
                        }
                    }


					if (child.Visibility == Visibility.Visible)
					{
						double height = 0;
						if (double.IsPositiveInfinity(remainingHeight))
						{
							// Initially measure current child pane to get size...
							height = child.FloatHeight;
							if (height == 0 || double.IsNaN(height))
							{
								// remainingHeight is positive infinity on this branch, so the
								// child is measured without limit on both axes.
								child.Measure(new Size(remainingHeight, double.PositiveInfinity));
								height = child.DesiredSize.Height;
							}
						}
						else
						{
							height = remainingHeight * child.SplitWeight / totalWeight;
						}

						height = Math.Max(child.MinHeight, height);
						child.Height = double.NaN;
						if (!isPreview)
						{
							child.DockSize = new Size(0, height);
                            child.Measure(new Size(availableSize.Width, height));
						}
						else
						{
							child.PreviewDockSize = new Size(0, height);
						}
						child.Width = double.NaN;

						if (!isPreview)
						{
							if (double.IsNaN(ownerPane.DockSize.Width) || ownerPane.DockSize.Width == 0)
							{
								// Take the floating width of the child pane into account when sizing the owning split pane.
								double floatingWidth = child.FloatWidth;
								if (double.IsNaN(floatingWidth))
									floatingWidth = 0.0;

								availableWidth = Math.Max(Math.Max(child.DesiredSize.Width, floatingWidth), availableWidth);
							}
							else
							{
    							if (ownerPane.XamDockManager != null &&
                                    ownerPane.OwnerPane == null &&
                                    ownerPane.XamDockManager.Panes.Contains(ownerPane) && 
                                    ownerPane.DockSizeScaled > 0)
    								availableWidth = Math.Max(availableWidth, ownerPane.DockSizeScaled);
								else
									availableWidth = Math.Max(availableWidth, ownerPane.DockSize.Width);

							}
						}

						availableHeight += height;
					}
				}

				if (!isPreview)
				{
					// Same as the Vertical branch: the first measured width is stored on the
					// owner, and the result is capped at a finite available width.
					if (double.IsNaN(ownerPane.DockSize.Width) || ownerPane.DockSize.Width == 0)
					{
						ownerPane.DockSize = new Size(availableWidth, ownerPane.DockSize.Height);
					}
					if (!double.IsPositiveInfinity(availableSize.Width))
                        availableWidth = Math.Min(availableSize.Width, availableWidth);
				}
				else
				{
					availableWidth = availableSize.Width;
				}

			}

            // Along the split axis this is the sum of the pane sizes after minimums; across it is
            // the cross size worked out above.
            return new Size(availableWidth, availableHeight);
        }

		#region Panel Members
        /// <summary>
        /// Measures the child panes.
        /// </summary>
        /// <param name="availableSize"></param>
        /// <returns></returns>
		protected override Size MeasureOverride(Size availableSize)
		{
		    // Without a SplitPane the panel falls back to the base measure.
		    if (this.SplitPane != null)
		    {
                return CalculateMeasureSize(this.SplitPane, this.SplitPane.Panes, availableSize, false);
		    }

		    return base.MeasureOverride(availableSize);
		}

        /// <summary>
        /// Arranges the child panes.
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			// Places panes one after another, each given its DockSize along the split axis and the
			// whole of finalSize across it.
			if (this.SplitPane != null)
			{
				// Hidden panes and empty containers are arranged into this zero-size rectangle
				// outside the visible area, and the offset does not advance for them. Example:
				// widths 200, hidden and 150 give slots at x 0 and 200.
				Rect emptyRect = new Rect(-1000, -1000, 0, 0);
				Rect orientedRect;
				double offset;

				if (this.SplitPane.Orientation == Orientation.Vertical)
				{
					offset = 0;
					foreach (PaneBase child in this.SplitPane.Panes)
					{
						double width = child.DockSize.Width;
						orientedRect = new Rect(offset, 0, width, finalSize.Height);

						if (!orientedRect.IsEmpty && child.Visibility == Visibility.Visible && !IsEmptyContainer(child))
						{
							child.Arrange(orientedRect);
							offset += width;
						}
						else
						{
							child.Arrange(emptyRect);
						}
					}
				}
				else
				{
					offset = 0;
					foreach (PaneBase child in this.SplitPane.Panes)
					{
						double height = child.DockSize.Height;
						orientedRect = new Rect(0, offset, finalSize.Width, height);

						if (!orientedRect.IsEmpty && child.Visibility == Visibility.Visible && !IsEmptyContainer(child))
						{
							child.Arrange(orientedRect);
							offset = offset + height;
						}
						else
						{
							child.Arrange(emptyRect);
						}
					}
				}
			}

			return finalSize;
		}
		#endregion

		/// <summary>
		/// True only for a ContainerPane whose GetPanes list is empty, the same test
		/// CalculateMeasureSize uses to skip panes. Other pane types are never treated as empty.
		/// </summary>
		private static bool IsEmptyContainer(PaneBase pane)
		{
			ContainerPane container = pane as ContainerPane;
			return container != null && container.GetPanes().Count == 0;
		}
    }
}
