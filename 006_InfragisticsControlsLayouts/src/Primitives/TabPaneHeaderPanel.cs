/*
 * Arranges a TabGroupPane's tab headers in a single horizontal row and supplies a converter for
 * tab tooltips. Measure sums each header's unconstrained width. When the row is too wide, headers
 * outside a document host are scaled down to fit. Inside a document host, the selected tab is
 * moved to the front if it would fall past the edge, and arrange parks headers that don't fit
 * off-screen and sets the group's OverflowNeeded flag. The panel is also a dock target: Tab
 * outside a document host, TabInsert inside one, always appending at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Infragistics.Controls.Layouts.Primitives
{
	public class TabPaneHeaderPanel : Panel, IProvideDockType
	{
		#region Properties
		#region TabbedPane
		public TabGroupPane TabbedPane { get; internal set; }
		#endregion //TabbedPane

		#region IProvideDockType.DockType
		public DockType? DockType
		{
			get
			{
				if (this.TabbedPane != null)
				{
					if (null == this.TabbedPane.DocumentContentHost)
						return Infragistics.Controls.Layouts.DockType.Tab;

					return Infragistics.Controls.Layouts.DockType.TabInsert;
				}

				return null;
			}
		}
		#endregion //IProvideDockType.DockType

		#endregion //Properties

		#region Methods
		#region MeasureOverride
		protected override Size MeasureOverride(Size availableSize)
		{
			double width = 0;
			double height = 0;
			if (this.TabbedPane != null)
			{
				double leftTabHeadersWidth = 0;
				TabPaneHeader selectedHeader = null;
				List<ElementScalingHelper> elementsToScale = new List<ElementScalingHelper>();
				// leftTabHeadersWidth ends as the total width of the headers before the selected
				// one. For widths 50, 60, 70 with the third selected, it is 110. With no
				// selection, it equals the full row width.
				foreach (Infragistics.Controls.Layouts.ContentPane pane in this.TabbedPane.Panes)
				{
					TabPaneHeader header = TabGroupPane.GetTabPaneHeader(pane);

					if (this.TabbedPane.SelectedPane == pane)
						selectedHeader = header;

					header.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
					
					width += header.DesiredSize.Width;
					elementsToScale.Add(new ElementScalingHelper() { Element = header, Size = header.DesiredSize.Width });
					height = Math.Max(height, header.DesiredSize.Height);

					if (selectedHeader == null)
						leftTabHeadersWidth = width;

				}

				if (false == Double.IsPositiveInfinity(availableSize.Width) && availableSize.Width < width)
				{
					double reduceBy = width - availableSize.Width;

					if (null == this.TabbedPane.DocumentContentHost)
					{
						// Each header is re-measured at its scaled width and the row height, so
						// arrange can use DesiredSize directly.
						ElementScalingHelper.ScaleElements(elementsToScale, reduceBy, Orientation.Horizontal);

						foreach (ElementScalingHelper helper in elementsToScale)
							helper.Element.Measure(new Size(helper.Size, height));
					}
					else
					{
						// Example: available width 150 and widths 50, 60, 70 with the third
						// selected. Since 110 + 70 > 150, the selected pane moves to index 0, is
						// reselected, and measure reruns. The rerun stops because
						// leftTabHeadersWidth is then 0.
						if (leftTabHeadersWidth != 0 && selectedHeader != null && leftTabHeadersWidth + selectedHeader.DesiredSize.Width > availableSize.Width)
						{
							ContentPane selectedPane = this.TabbedPane.SelectedPane;
							this.TabbedPane.RemovePane(selectedPane);
							this.TabbedPane.Panes.Insert(0, selectedPane);
							this.TabbedPane.SelectedPane = selectedPane;
							return this.MeasureOverride(availableSize);
						}

						// Only the first header is clamped, and only when it alone is wider than
						// the available width.
						if (elementsToScale[0].Size > availableSize.Width) // keep the size small-ish
						{
							elementsToScale[0].Element.Measure(new Size(availableSize.Width, height));
						}
					}

					// When overflowing, the panel reports the available width rather than the
					// summed width.
					width = availableSize.Width;
				}
			}

			return new Size(width, height);
		}
		#endregion //MeasureOverride

		#region ArrangeOverride
		protected override Size ArrangeOverride(Size finalSize)
		{
			double offset = 0;

			if (null == this.TabbedPane.DocumentContentHost)
			{
				foreach (Controls.Layouts.ContentPane pane in this.TabbedPane.Panes)
				{
					TabPaneHeader header = TabGroupPane.GetTabPaneHeader(pane);
					header.Arrange(new Rect(offset, 0, header.DesiredSize.Width, finalSize.Height));
					offset += header.DesiredSize.Width;
				}
			}
			else
			{
				bool overflow = false;
				int iter = 0;

				foreach (Controls.Layouts.ContentPane pane in this.TabbedPane.Panes)
				{
					TabPaneHeader header = TabGroupPane.GetTabPaneHeader(pane);
					double width = header.DesiredSize.Width;
					// The first header is always placed, clipped to the final width. Any later
					// header that would pass the right edge is parked at (-1000, -1000) with zero
					// size. Example: final width 150 and widths 70, 50, 60 place the first two and
					// hide the third.
					if (offset + width > finalSize.Width && iter != 0)
					{
						header.Arrange(new Rect(-1000, -1000, 0, 0));

						overflow = true;
					}
					else
					{
						if (width > finalSize.Width)
							width = finalSize.Width;
						header.Arrange(new Rect(offset, 0, width, finalSize.Height));
					}

					offset += width;
					iter++;
				}

				// Recomputed on every arrange, so the flag clears once all headers fit again.
				this.TabbedPane.OverflowNeeded = overflow;

			}

			return finalSize;
		}
		#endregion //ArrangeOverride
		
		#region IProvideDockType

		#region IProvideDockType.OwnerPane
		PaneBase IProvideDockType.OwnerPane
		{
			get { return this.TabbedPane; }
		} 
		#endregion //IProvideDockType.OwnerPane

		#region IProvideDockType.InsertIndex
		/// <summary>
		/// A drop on the empty strip appends after the last pane.
		/// </summary>
		int IProvideDockType.InsertIndex
		{
			get
			{
				if (this.TabbedPane != null)
					return this.TabbedPane.Panes.Count;

				return 0;
			}
		}
		#endregion //IProvideDockType.InsertIndex

		#region IProvideDockType.OnMouseEnterDockType
		void IProvideDockType.OnMouseEnterDockType()
		{
		} 
		#endregion //IProvideDockType.OnMouseEnterDockType
		
		#region IProvideDockType.OnMouseLeaveDockType
		void IProvideDockType.OnMouseLeaveDockType()
		{
		} 
		#endregion //IProvideDockType.OnMouseLeaveDockType

		#endregion //IProvideDockType
		#endregion //Methods
	}

	#region TabPaneHeaderToolTipConverter
	/// <summary>
	/// A parameter that parses as true (via bool.TryParse) returns a template; otherwise it returns
	/// content. The navigator pair is chosen if either its description or its template is set, so
	/// the selected member can still be null. Values that are not a ContentPane pass through
	/// unchanged, and ConvertBack throws.
	/// </summary>
	public class TabPaneHeaderToolTipConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			ContentPane pane = value as ContentPane;

			bool returnTemplate = false;
			bool.TryParse(parameter as String, out returnTemplate);
			if (pane != null)
			{
				if (pane.NavigatorDescription != null || pane.NavigatorDescriptionTemplate != null)
				{
					if (returnTemplate)
						value = pane.NavigatorDescriptionTemplate;
					else
						value = pane.NavigatorDescription;
					
				}
				else if (returnTemplate)
				{
					value = pane.HeaderTemplate;
				}
				else
				{
					value = pane.Header;
				}
			}

			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	} 
	#endregion // TabPaneHeaderToolTipConverter
}
