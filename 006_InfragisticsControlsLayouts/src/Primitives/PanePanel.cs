using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;

namespace Infragistics.Controls.Layouts.Primitives
{
	/// <summary>
	/// Lays out docked panes in collection order around one non-pane child that fills the remaining
	/// center; each pane claims a strip of whatever is left, so earlier panes sit further out.
	/// </summary>
	public class PanePanel : Panel, ISupportDockIndicators
	{
		#region Private Members

		#region _contentElement

		/// <summary>
		/// The first child that is not a PaneBase, found again on every measure pass; null when
		/// every child is a pane.
		/// </summary>
		private UIElement _contentElement;

		#endregion//_contentElement	
    
		#endregion //Private Members

		#region Public Properties

		/// <summary>
		/// Returns a reference to the <see cref="XamDockManager"/> that the <see cref="PanePanel"/> is associated with.
		/// </summary>
		public XamDockManager XamDockManager
		{
			get;
			internal set;
		}

		#region ElementToCenterIndicatorTo

		/// <summary>
		/// Gets the element to which the dock indicators are to be centered to.
		/// </summary>
		protected FrameworkElement ElementToCenterIndicatorTo { get { return this._contentElement as FrameworkElement; } }

		#endregion //ElementToCenterIndicatorTo

		#endregion //Public Properties

		
		#region Methods

		#region Protected
		
		#region ResolveSupportedDockType

		/// <summary>
		/// Provides the counterpart to the legacy property KeepInBounds of the SplitPane as well as the new property DockType.
		/// This method returns type of docking allowed by SplitPane.
		/// </summary>
		/// <param name="pane">Pane being docked</param>
		protected virtual SupportedDockTypes ResolveSupportedDockType(PaneBase pane)
		{
			// Since the concept of a document host in XamDockManager is still valid, we need to honor it. Therefore, no
			// docking in the panepanel should be allowed if a document pane is being dragged
			// or if a document host already exists.
			ContentPane contentPane = pane as ContentPane;
			// A dragged document pane, or an existing document host, turns off docking into this
			// panel entirely.
			if ((contentPane != null && contentPane.IsDocumentPane) || 
				(this.XamDockManager != null && this.XamDockManager.DocumentContentHost != null))
				return SupportedDockTypes.None;
			else
				return SupportedDockTypes.SplitGlobal; // we are hardly ever restricted to the manager
		}

		#endregion // ResolveSupportedDockType

		#region RestrictToManager

		/// <summary>
		/// For the DockManager, all docking must live in the global area, so this should be false.
		/// </summary>
		protected virtual bool RestrictToManager
		{
			// Always false here, so docking targets the global area rather than being confined to
			// the manager.
			get { return false; }
		}

		#endregion // RestrictToManager

		#region PerformDockOperation
		/// <summary>
		/// Does nothing when no manager is attached.
		/// </summary>
		protected void PerformDockOperation(IProvideDockType ipdt, PaneBase draggedPane)
		{
            if (this.XamDockManager != null)
			{
				this.XamDockManager.PerformDockOperation(ipdt, draggedPane);
			}
		}
		#endregion // PerformDockOperation 

		#region DisplayPreview
		/// <summary>
		/// Returns Rect.Empty when no manager is attached.
		/// </summary>
		protected Rect DisplayPreview(IProvideDockType ipdt, PaneBase draggedPane)
		{
			Rect rect = Rect.Empty;

			if (this.XamDockManager != null)
			{
				rect = this.XamDockManager.DisplayPreview(ipdt, draggedPane);
			}

			return rect;
		}
		#endregion // DisplayPreview 
    
		#region CalculateMeasureSize

		/// <summary>
		/// Function which will calculate the measure size of the <see cref="PanePanel"/>.
		/// </summary>
		/// <param name="panes">Collection of <see cref="PaneBase"/> instances</param>
		/// <param name="availableSize">Amount of size available to measure in</param>
		/// <param name="isPreview">Indicates whether the calculating of positions is by preview or by actual</param>
		/// <returns></returns>
		protected internal Size CalculateMeasureSize(ObservableCollection<PaneBase> panes, Size availableSize, bool isPreview)
		{
			double topHeight = 0;
			double leftWidth = 0;
			double availableHeight = availableSize.Height;
			double availableWidth = availableSize.Width;
			// Infinity is folded to zero so that an unbounded axis takes the early exit below
			// rather than splitting infinite space.
			if (double.IsPositiveInfinity(availableHeight))
				availableHeight = 0;
			
			if (double.IsPositiveInfinity(availableWidth))
				availableWidth = 0;

			// If we have an infinite size then there's no need to continue.
			if (availableHeight == 0 || availableWidth == 0)
			{
				// The base panel's measure result is returned as is; the pane loops never run for
				// this pass.
				return base.MeasureOverride(availableSize);
			}

			List<ElementScalingHelper> verticalElements = new List<ElementScalingHelper>();
			List<ElementScalingHelper> horizontalElements = new List<ElementScalingHelper>();

			// Reset first, so removing the content child leaves nothing behind for arrange to
			// place.
			this._contentElement = null;
			foreach (UIElement ele in this.Children)
				if (!(ele is PaneBase))
				{
					// Only the first non-pane child counts; every exit from this block breaks the
					// loop.
					this._contentElement = ele;

					// We need to provide the manager to the DocumentContentHost.
					ContentControl cc = this._contentElement as ContentControl;

					if (cc == null)
						break;

					DocumentContentHost dch = cc.Content as DocumentContentHost;

					if (dch == null)
						break;

					dch.XamDockManager = this.XamDockManager;
					// Assumes a manager is attached, since only MeasureOverride calls this and
					// only with a manager.
					this.XamDockManager.DocumentContentHost = dch;
					break;
				}

			foreach (PaneBase sp in panes)
			{
				// The space left after the top panes, floored at zero; topHeight stays 0 in this
				// loop, so this is the full height.
				double calculatedTopHeight = topHeight < availableHeight ? (availableHeight - topHeight) : 0;
				double calculatedLeftWidth = leftWidth < availableWidth ? (availableWidth - leftWidth) : 0;
				Size dockSize = sp.DockSize;
				if (isPreview)
				{
					// Preview writes only the preview fields, which keeps the committed DockSize
					// and DockSizeScaled untouched while dragging.
					sp.PreviewDockSize = dockSize;
					sp.DockSizeScaledPreview = 0;
				}
				else
                {
                    sp.DockSizeScaled = 0;
				}

				switch (sp.Location)
				{
					case XamDockLocation.Left:
					case XamDockLocation.Right:
						double prevWidth = sp.PrevWidth;
						// A change to the explicit Width since the last pass discards the stored
						// dock width so it is worked out again.
						if (!prevWidth.Equals(sp.Width))
						{
							dockSize.Width = 0;
							sp.PrevWidth = sp.Width;
						}

						sp.Height = double.NaN;
						
						// Zero or NaN means no width is known yet: take FloatWidth when set,
						// otherwise the pane's own desired width.
						if (dockSize.Width == 0.0d || double.IsNaN(dockSize.Width))
						{
							// SplitPanes are measured individually and calculated so that
							// the available width is not exceeded. We ask for a max measure height but
							// we do not know the amount which will be taken up by SplitPanes. We can only
							// ask for the max because there is no data to scale on.
							double paneDesiredWidth = 0;
							if (sp.FloatWidth != 0 && !double.IsNaN(sp.FloatWidth))
							{
								paneDesiredWidth = sp.FloatWidth;
							}
							else
							{
								sp.Measure(new Size(availableSize.Width, calculatedTopHeight));
								Size spDesiredSize = sp.DesiredSize;
								paneDesiredWidth = spDesiredSize.Width;
							}

							sp.Width = double.NaN;
							sp.PrevWidth = sp.Width;
							double halfWidth = availableWidth / 2;
							// Capped at half the available width, which shrinks as earlier side
							// panes take theirs: with 800 wide, the first pane gets at most 400,
							// and after a 300 pane the next gets at most 250.
							if (paneDesiredWidth >= halfWidth)
							{
								paneDesiredWidth = halfWidth;
							}

							if (paneDesiredWidth < 0)
							{
								paneDesiredWidth = sp.MinWidth;
							}

							dockSize = new Size(paneDesiredWidth, 0);

							if (isPreview)
							{
								sp.PreviewDockSize = dockSize;
							}
							else
							{
								sp.DockSize = dockSize;
							}
						}

                        // Runs in the total; it may go negative here, and the scaling step below
                        // deals with that.
                        availableWidth -= dockSize.Width;

						horizontalElements.Add(new ElementScalingHelper { Element = sp, Size = dockSize.Width });
						if (isPreview)
						{
							sp.DockSizeScaledPreview = dockSize.Width;
						}
						else
						{
							sp.DockSizeScaled = dockSize.Width;
						}
						break;
					case XamDockLocation.Top:
					case XamDockLocation.Bottom:
						// A change to the explicit Height since the last pass discards the stored
						// dock height so it is worked out again.
						if (!sp.PrevHeight.Equals(sp.Height))
						{
							dockSize.Height = 0;
							sp.PrevHeight = sp.Height;
						}

						sp.Width = double.NaN;
						
						if (dockSize.Height == 0.0d || double.IsNaN(dockSize.Height))
						{
							// SplitPanes are measured individually and calculated so that
							// the available height is not exceeded. We ask for a max measure width but
							// we do not know the amount which will be taken up by SplitPanes. We can only
							// ask for the max because there is no data to scale on.
							double paneDesiredHeight = 0;
							if (sp.FloatHeight != 0 && !double.IsNaN(sp.FloatHeight))
							{
								paneDesiredHeight = sp.FloatHeight;
							}
							else
							{
								sp.Measure(new Size(calculatedLeftWidth, availableSize.Height));
								paneDesiredHeight = sp.DesiredSize.Height;
							}

							sp.Height = double.NaN;
							sp.PrevHeight = sp.Height;
							// Same half cap as for widths: with 600 high, the first top or bottom
							// pane gets at most 300.
							double halfHeight = availableHeight / 2;
							if (paneDesiredHeight >= halfHeight)
							{
								paneDesiredHeight = halfHeight;
							}

							if (paneDesiredHeight < 0)
							{
								paneDesiredHeight = sp.MinHeight;
							}

							dockSize = new Size(0, paneDesiredHeight);

							if (isPreview)
							{
								sp.PreviewDockSize = dockSize;
							}
							else
							{
								sp.DockSize = dockSize;
							}
						}

                        availableHeight -= dockSize.Height;

						verticalElements.Add(new ElementScalingHelper { Element = sp, Size = dockSize.Height });
						if (isPreview)
						{
							sp.DockSizeScaledPreview = dockSize.Height;
						}
						else
						{
							sp.DockSizeScaled = dockSize.Height;
						}
						break;
				}

			}

			// Reserve the manager's minimum content area; any shortfall is taken back from the
			// panes by scaling.
			availableHeight -= (this.XamDockManager.ContentAreaMinHeight);
			availableWidth -= (this.XamDockManager.ContentAreaMinWidth);
			if (availableHeight < 0)
			{
				// A deficit of, for example, 50 gets passed as a positive 50 to shrink the
				// vertical panes; the scaled sizes are then written back to each pane.
				ElementScalingHelper.ScaleElements(verticalElements, Math.Abs(availableHeight), 
					System.Windows.Controls.Orientation.Vertical);
				foreach (ElementScalingHelper esh in verticalElements)
				{
					if (isPreview)
						((PaneBase)esh.Element).DockSizeScaledPreview = esh.Size;
					else
						((PaneBase)esh.Element).DockSizeScaled = esh.Size;
				}
			}

			if (availableWidth < 0)
			{
				ElementScalingHelper.ScaleElements(horizontalElements, Math.Abs(availableWidth), 
					System.Windows.Controls.Orientation.Horizontal);
				foreach (ElementScalingHelper esh in horizontalElements)
				{
					if (isPreview)
						((PaneBase)esh.Element).DockSizeScaledPreview = esh.Size;
					else
						((PaneBase)esh.Element).DockSizeScaled = esh.Size;
				}
			}

			// Start over from the full size, since the first loop used up the available values.
			availableWidth = availableSize.Width;
			availableHeight = availableSize.Height;
			if (double.IsPositiveInfinity(availableHeight))
				availableHeight = 0;

			if (double.IsPositiveInfinity(availableWidth))
				availableWidth = 0;

			foreach (PaneBase sp in panes)
			{
				// The space taken away from the top and left is recalculated here based on the
				// scaled sizes so that it reflects the available space.
				double calculatedTopHeight = topHeight < availableHeight ? (availableHeight - topHeight) : 0;
				double calculatedLeftWidth = leftWidth < availableWidth ? (availableWidth - leftWidth) : 0;

				// The scaled size is used for both axes; only the one that matches the pane's side
				// is applied.
				double size = isPreview ? sp.DockSizeScaledPreview : sp.DockSizeScaled;
				double dockWidth = size;
				double dockHeight = size;

				switch (sp.Location)
				{
					case XamDockLocation.Left:
						if (!isPreview)
						{
							// The resize grip goes on the edge facing the center, so a left pane
							// grips on its right.
							sp.DockedResizeIndicatorLocation = XamDockLocation.Right;
						}

						sp.Measure(new Size(dockWidth,
							calculatedTopHeight));

						// Increment leftWidth so the following panes are measured with
						// the width that is left.
						leftWidth += dockWidth;
						break;
					case XamDockLocation.Right:
						if (!isPreview)
						{
							sp.DockedResizeIndicatorLocation = XamDockLocation.Left;
						}

						// Scaling "protects" against the total width being exceeded so we know that this much space exists
						sp.Measure(new Size(dockWidth,
							calculatedTopHeight));

						availableWidth -= dockWidth;
						break;
					case XamDockLocation.Top:
						if (!isPreview)
						{
							sp.DockedResizeIndicatorLocation = XamDockLocation.Bottom;
						}

						// Scaling "protects" against the total width being exceeded so we know that this much space exists
						sp.Measure(new Size(calculatedLeftWidth, dockHeight));

						// Track how much height is used up
						topHeight += dockHeight;
						break;
					case XamDockLocation.Bottom:
						if (!isPreview)
						{
							sp.DockedResizeIndicatorLocation = XamDockLocation.Top;
						}

						// Scaling "protects" against the total width being exceeded so we know that this much space exists
						sp.Measure(new Size(calculatedLeftWidth, dockHeight));

						availableHeight -= dockHeight;
						break;
				}
			}

			if (this._contentElement != null)
			{
				availableWidth = leftWidth < availableWidth ? (availableWidth - leftWidth) : 0;
				availableHeight = topHeight < availableHeight ? (availableHeight - topHeight) : 0;
				
				// The content is measured in whatever remains after all panes, floored at zero on
				// each axis.
				this._contentElement.Measure(new Size(availableWidth, availableHeight));
			}

			// Always reports the full available size, whatever the children asked for.
			return availableSize;
		}

		#endregion//CalculateMeasureSize

		#region CalculateArrangeSize

		/// <summary>
		/// Function which will calculate the arrange size of the <see cref="PanePanel"/>.
		/// </summary>
		/// <param name="finalSize">Final size for arranging the <see cref="PanePanel"/></param>
		/// <param name="panes">Collection of panes in the panel.</param>
		/// <param name="isPreview">Indicates whether the calculating the size is for preview or actual</param>
		/// <returns>Dictionary containing the rect dimensions for arranging.</returns>
		protected internal Dictionary<UIElement, Rect> CalculateArrangeSize(Size finalSize, ObservableCollection<PaneBase> panes, bool isPreview)
		{
			Dictionary<UIElement, Rect> rects = new Dictionary<UIElement, Rect>();
			double topY = 0;
			double leftX = 0;
			double availableHeight = finalSize.Height;
			double availableWidth = finalSize.Width;
			Rect arrangementBounds = new Rect(new Point(), finalSize);
			// this is the area off to the lower right of the visible area to 
			// which children are arranged when their visibility is not visible
			Rect obscuredRect = new Rect(availableWidth + 1, availableHeight + 1, 0, 0);

			foreach (PaneBase pane in panes)
			{
				double paneDockSize = isPreview ? pane.DockSizeScaledPreview : pane.DockSizeScaled;
				// The scaled size is limited by MaxHeight and MaxWidth; only the one that matches
				// the pane's side is used.
				double height = Math.Min(paneDockSize, pane.MaxHeight);
				double width = Math.Min(paneDockSize, pane.MaxWidth);

				Rect rect = new Rect();
				switch (pane.Location)
				{
					case XamDockLocation.Left:
						double calculatedHeight = availableHeight - topY;
						calculatedHeight = calculatedHeight < 0 ? 0 : calculatedHeight;
						rect = new Rect(leftX,
											topY,
											width,
											calculatedHeight);
						leftX += width;
						break;

					case XamDockLocation.Right:
						double actualCalculatedHeight = availableHeight - topY;
						actualCalculatedHeight = actualCalculatedHeight < 0 ? 0 : actualCalculatedHeight;
						rect = new Rect(availableWidth - width,
											topY,
											width,
											actualCalculatedHeight);
						availableWidth -= width;
						break;

					case XamDockLocation.Top:
						double calculatedWidth = availableWidth - leftX;
						calculatedWidth = calculatedWidth < 0 ? 0 : calculatedWidth;
						rect = new Rect(leftX,
											topY,
											calculatedWidth,
											height);
						topY += height;
						break;

					case XamDockLocation.Bottom:
						double actualCalculatedWidth = availableWidth - leftX;
						actualCalculatedWidth = actualCalculatedWidth < 0 ? 0 : actualCalculatedWidth;
						rect = new Rect(leftX,
											availableHeight - height,
											actualCalculatedWidth,
											height);
						availableHeight -= height;
						break;
				}

				// Clipping to the panel bounds may empty the rect, and then the pane is parked
				// off-screen.
				rect.Intersect(arrangementBounds);

				if (rect.IsEmpty == false && pane.Visibility == Visibility.Visible)
				{
					rects.Add(pane, rect);
				}
				else
				{
					// Every pane gets an entry, so ArrangeOverride can index the dictionary for
					// each pane without a lookup failure.
					rects.Add(pane, obscuredRect);
				}
			}

			if (this._contentElement != null)
			{
				availableWidth = leftX < availableWidth ? (availableWidth - leftX) : 0;
				availableHeight = topY < availableHeight ? (availableHeight - topY) : 0;
				rects.Add(this._contentElement, new Rect(leftX,
					topY,
					availableWidth,
					availableHeight));
			}
		
			return rects;
		}

		#endregion//CalculateArrangeSize

		#endregion // Protected

		#region Internal

		internal void SetNewDockSize(PaneBase pane, Size newDockSize, bool applyWidth, bool applyHeight)
		{
			if (this.XamDockManager != null)
			{
				Size newSize = new Size(0, 0);

				// Limits use the current rendered size, not a measure constraint.
				Size paneSize = new Size(ActualWidth, ActualHeight);
				double contentAreaMinWidth;
				double contentAreaMinHeight;
				if (this._contentElement != null)
				{
					contentAreaMinWidth = this.XamDockManager.ContentAreaMinWidth;
					contentAreaMinHeight = this.XamDockManager.ContentAreaMinHeight;
				}
				else
				{
					// With no content child, no space is reserved for a center area.
					contentAreaMinWidth = contentAreaMinHeight = 0;
				}

				double upperLimit = 0;
				double leftLimit = 0;
				double topLimit = paneSize.Height;
				double rightLimit = paneSize.Width;
				double newWidth = 0;
				double newHeight = 0;
				
				// Loop through all dock children and calculate upper and left limit to
				// determine maximum dock frame size that can be allocated to the
				// resized docked element.
				foreach (PaneBase dockedElement in this.XamDockManager.Panes)
				{
					double width = dockedElement.DockSize.Width;
					double height = dockedElement.DockSize.Height;
					// Only the pane being resized uses the requested size; every other pane keeps
					// its current scaled size.
					if (dockedElement == pane)
					{
						// For size of panels in conatiner that are not being resized, use current
						// size.  For element being resized use requested size
						width = newDockSize.Width;
						height = newDockSize.Height;
					}

					switch (dockedElement.Location)
					{
						case XamDockLocation.Left:
							if (dockedElement != pane)
							{
								// If the pane is not being resized, use its scaled size
								width = dockedElement.DockSizeScaled;
							}

							leftLimit += width;
							if (dockedElement == pane)
								newWidth = width;
							else if (width < dockedElement.MinWidth)
								applyWidth = false;

							break;
						case XamDockLocation.Right:
							if (dockedElement != pane)
							{
								// If the pane is not being resized, use its scaled size
								width = dockedElement.DockSizeScaled;
							}

							rightLimit -= width;

							if (dockedElement == pane)
								newWidth = width;
							else if (width < dockedElement.MinWidth)
								applyWidth = false;
							break;
						case XamDockLocation.Top:
							if (dockedElement != pane)
							{
								// If the pane is not being resized, use its scaled size
								height = dockedElement.DockSizeScaled;
							}

							upperLimit += height;

							if (dockedElement == pane)
								newHeight = height;
							else if (height < dockedElement.MinHeight)
								applyHeight = false;

							break;
						case XamDockLocation.Bottom:
							if (dockedElement != pane)
							{
								// If the pane is not being resized, use its scaled size
								height = dockedElement.DockSizeScaled;
							}

							topLimit -= height;

							if (dockedElement == pane)
								newHeight = height;
							else if (height < dockedElement.MinHeight)
								applyHeight = false;

							break;
					}
				}

				// What is left for the content once every pane is counted.
				rightLimit -= leftLimit;
				topLimit -= upperLimit;
				if (contentAreaMinWidth > rightLimit)
				{
					// Shrinks the request so the content keeps its minimum: room 700, this pane
					// 300, min content 500 gives 700 - 500 - 300 + 200 = 200; zero or less drops
					// the width change.
					double calcNewWidth = rightLimit + newWidth - contentAreaMinWidth;
					if (calcNewWidth > 0)
					{
						newDockSize.Width = calcNewWidth;
					}
					else
					{
						applyWidth = false;
					}
				}

				if (contentAreaMinHeight > topLimit)
				{
					double calcNewHeight = topLimit + newHeight - contentAreaMinHeight;
					if (calcNewHeight > 0)
					{
						newDockSize.Height = calcNewHeight;
					}
					else
					{
						applyHeight = false;
					}
				}


				if (applyWidth)
				{
					if (newDockSize.Width < pane.MinWidth)
						newDockSize.Width = pane.MinWidth;

					newSize.Width = newDockSize.Width;
				}

				if (applyHeight)
				{
					if (newDockSize.Height < pane.MinHeight)
						newDockSize.Height = pane.MinHeight;

					newSize.Height = newDockSize.Height;
				}

				// An axis that is not applied is stored as 0, which the measure pass reads as
				// unknown and computes again.
				pane.DockSize = newSize;

				// Force the panes to be measured again so the shared edge is resized.
				this.XamDockManager.InvalidatePanes();
			}
		}

		#endregion //Internal	
    
		#endregion //Methods	
    
		#region Panel Overrides

		#region MeasureOverride

		/// <summary>
		/// Returns the desired size of the <see cref="PanePanel"/> control. 
		/// </summary>
		/// <param name="availableSize">The size available for measuring</param>
		/// <returns>Size the <see cref="PanePanel"/> has measured</returns>
		protected override Size MeasureOverride(Size availableSize)
		{
			if (this.XamDockManager != null)
			{
				// empty containers should go away
				List<PaneBase> containersToRemove = new List<PaneBase>();

				// Collected first and removed afterwards, since RemoveFromContainer may change the
				// Panes collection during the loop.
				foreach (PaneBase pane in this.XamDockManager.Panes)
				{
					ContainerPane container = pane as ContainerPane;

					if (container != null && container.GetPanes().Count == 0)
						containersToRemove.Add(pane);
				}

				foreach (PaneBase pane in containersToRemove)
				{
					pane.BackupPane(PaneState.Dock);
					pane.RemoveFromContainer();
				}
			}

			if (this.XamDockManager != null)
				return this.CalculateMeasureSize(this.XamDockManager.Panes, availableSize, false);
			else
				return base.MeasureOverride(availableSize);
		}

		#endregion//MeasureOverride

		#region ArrangeOverride

		/// <summary>
		/// Returns the size the <see cref="PanePanel"/> has after being arranged.
		/// </summary>
		/// <param name="finalSize">The final size to use for arranging the children in</param>
		/// <returns>Size the <see cref="PanePanel"/> has arranged to</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			if (this.XamDockManager != null)
			{
				int count = this.XamDockManager.Panes.Count;
				Dictionary<UIElement, Rect> rects = this.CalculateArrangeSize(finalSize, this.XamDockManager.Panes, false);

				foreach (PaneBase pane in this.XamDockManager.Panes)
				{
					pane.Arrange(rects[pane]);

					// Ensure the z-ordering stays the same as the pane order changes.
					Canvas.SetZIndex(pane, count);

					--count;
				}

				if (this._contentElement != null)
				{
					this._contentElement.Arrange(rects[this._contentElement]);
				}
			}

			return finalSize;
		}

		#endregion//ArrangeOverride

		#endregion // Panel Overrides
		
		#region ISupportDockIndicators

		void ISupportDockIndicators.PerformDockOperation(IProvideDockType ipdt, PaneBase draggedPane)
		{
			this.PerformDockOperation(ipdt, draggedPane);
		}

		Rect ISupportDockIndicators.DisplayPreview(IProvideDockType ipdt, PaneBase draggedPane)
		{
			return this.DisplayPreview(ipdt, draggedPane);
		}

		FrameworkElement ISupportDockIndicators.ElementToCenterIndicatorTo
		{
			get { return this.ElementToCenterIndicatorTo; }
		}

		SupportedDockTypes ISupportDockIndicators.ResolveSupportedDockType(PaneBase pane)
		{
			return this.ResolveSupportedDockType(pane);
		}

		XamDockManager ISupportDockIndicators.Manager
		{
			get { return this.XamDockManager; }
		}

		bool ISupportDockIndicators.RestrictToManager
		{
			get { return this.RestrictToManager; }
		}

		#endregion //ISupportDockIndicators
	}
}
