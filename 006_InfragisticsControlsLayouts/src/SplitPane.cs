using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using Infragistics.Controls.Layouts.Primitives;
using System.Collections.Specialized;
namespace Infragistics.Controls.Layouts
{
	using Infragistics.Controls.Layouts;
    /// <summary>
    /// A <see cref="SplitPane"/> contains a collection of panes and automatically lays them out linearly according to either <see cref="SplitPane.Orientation"/>.
    /// </summary>
    /// <example>
    /// The following examples shows a <see cref="SplitPane"/> that is oriented vertically with both of its children being <see cref="ContentPane"/>.
    /// <code>
    /// <ig:SplitPane Orientation="Vertical">
    ///		<ig:ContentPane Header="Pane 1"/>
    ///		<ig:ContentPane Header="Pane 2"/>
    /// </ig:SplitPane>
    /// </code>
    /// Second example shows a <see cref="SplitPane"/> that is oriented horizontally with both of its children are both oriented vertically and contain multiple <see cref="ContentPane"/>.
    /// <code>
    /// <ig:SplitPane Orientation="Horizontal">
    ///		<ig:SplitPane Orientation="Vertical">
    ///			<ig:ContentPane Header="Pane 1"/>
    ///			<ig:ContentPane Header="Pane 2"/>
    ///		</ig:SplitPane>
    ///		<ig:SplitPane Orientation="Vertical">
    ///			<ig:ContentPane Header="Pane 3"/>
    ///			<ig:ContentPane Header="Pane 4"/>				
    /// 	</ig:SplitPane>
    /// </ig:SplitPane>
    /// </code>
    /// Third example shows how to create <see cref="TabGroupPane"/> inside a <see cref="SplitPane"/>.
    /// <code>
    /// <ig:SplitPane>
    ///		<ig:ContentPane Header="Pane 1"/>
    ///		<ig:TabGroupPane>
    ///			<ig:ContentPane Header="Pane 3"/>
    ///			<ig:ContentPane Header="Pane 4"/>				
    /// 	</ig:TabGroupPane>
    /// </ig:SplitPane>
    /// </code>
    /// </example>
	[ContentProperty("Panes")]
	public class SplitPane : ContainerPane<PaneBase>
	{
        #region Constructors
		/// <summary>
        /// Constructor
        /// </summary>
        public SplitPane()
            : base()
        {
            this.DefaultStyleKey = typeof(SplitPane);
        }
        #endregion // Constructors
        
        #region Properties

        #region Public Properties

        #region Orientation

        /// <summary>
        /// Identifies the <see cref="Orientation"/> dependency property.
        /// </summary>
        /// <value>The identifier for the <see cref="Orientation"/> dependency property.</value>
        /// <seealso cref="Orientation"/>
		public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation",
			typeof(Orientation),
            typeof(SplitPane),
			new PropertyMetadata(Orientation.Vertical, OrientationChanged));

        /// <summary>
        /// Gets or sets the orientation of this <see cref="SplitPane"/>.
        /// </summary>
        /// <value>How the <see cref="SplitPane"/> must be oriented.</value>
        /// <remarks>
        /// <para class="body">
        /// This is a dependency property.
        /// </para>
        /// </remarks>
        /// <seealso cref="OrientationProperty"/>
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

		private static void OrientationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            SplitPane pane = (SplitPane)obj;
            // Changing the orientation makes the panel measure and arrange its panes again.
            pane.InvalidatePanes();
        }

        #endregion // Orientation

        #endregion // Public Properties

        #region Protected Properties
        #region Panel
        Primitives.SplitPanePanel _panel;
		/// <summary>
        /// Internal panel that is used to layout out the panes.
        /// </summary>
        /// <value>The internal panel used to layout the panes.</value>
        protected internal Primitives.SplitPanePanel Panel
        {
            get
            {
                return this._panel;
            }
        }
        #endregion //Panel

        #endregion //Protected Properties
        #endregion // Properties

        #region Methods

        #region Public Methods

        /// <summary>
        /// Forces the panes to be recalculated for this <see cref="SplitPane"/>.
        /// </summary>
        /// <remarks>
        /// Call this method if you have modified the <see cref="ContainerPane{T}.Panes"/> collection
        /// on this instance of <see cref="SplitPane"/>.
        /// </remarks>
        public override void InvalidatePanes()
        {
            base.InvalidatePanes();

            if (this._panel != null)
            {
                this._panel.InvalidateMeasure();
                this._panel.InvalidateArrange();
            }
        }
        #endregion // Public Methods

        #region Protected Methods
        /// <summary>
		/// OnApplyTemplate.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The old template panel is detached and emptied before the new one is taken. A pane
            // can only have one visual parent, so it cannot be added to the new panel while the
            // old panel still holds it.
            if (this._panel != null)
            {
                this._panel.SplitPane = null;
                this._panel.Children.Clear();
            }

            this._panel = this.GetTemplateChild("Panel") as Primitives.SplitPanePanel;

            if (this._panel != null)
            {
                this._panel.SplitPane = this;

                List<PaneBase> remove = new List<PaneBase>();

                foreach (PaneBase item in this.Panes)
                {
                    // Each child's state is backed up under the mode this container is in at the
                    // moment, so it can be restored later.
                    if (!this.IsFloatingResovled)
                    {
                        item.BackupPane(PaneState.Dock);
                    }
                    else
                    {
                        item.BackupPane(PaneState.Float);
                    }

                    if (item.CanPaneBeAddedToContainer)
                    {
                        this._panel.Children.Add(item);
                    }
                    else
                    {
                        remove.Add(item);
                    }
                }

                // Panes that cannot be added are removed only after the loop, so that the Panes
                // collection is not changed while it is being enumerated.
                foreach (PaneBase item in remove)
                {
                    this.RemovePane(item);
                }
            }
        }

        /// <summary>
        /// OnPanesCollectionChanged
        /// </summary>
        /// <param name="e">The collection change arguments.</param>
        protected override void OnPanesCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // Every new item is inserted at the same starting index. For example, with a
                // starting index of 2, items A and B are inserted so that B ends up ahead of A.
                int index = e.NewStartingIndex;

                foreach (PaneBase item in e.NewItems)
                {
                    if (this._panel != null)
                    {
                        this._panel.Children.Insert(index, item);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (PaneBase item in e.OldItems)
                {
                    if (this._panel != null)
                    {
                        this._panel.Children.Remove(item);
                    }
                    // A pane that leaves this container is reset to the default weight of 1, so it
                    // does not bring its old share into the next container.
                    item.SplitWeight = 1d;
                }
            }

            // A Reset carries no item lists, so the panel is rebuilt from the whole Panes
            // collection.
            if (this._panel != null && e.Action == NotifyCollectionChangedAction.Reset)
            {
                this._panel.Children.Clear();

                foreach (PaneBase item in this.Panes)
                {
                    if (this._panel != null)
                    {
                        this._panel.Children.Add(item);
                    }
                }
            }

            // The limits are recalculated after every change to the collection, including removals
            // and resets.
            this.InvalidateMinMax();
        }

		/// <summary>
		/// Activates the first content pane of a floating pane when none of its content panes is active.
		/// </summary>
        protected override void PaneMouseButtonDown()
        {
			if (this.XamDockManager != null && this.IsFloating)
			{
				// Clicking a floating group does nothing if any of its content panes is already
				// active. Otherwise the first content pane becomes active; if there are no content
				// panes, nothing is activated.
				List<ContentPane> panes = this.GetAllContentPanes(this, false);

				foreach (ContentPane item in panes)
				{
					if (item.IsActivePane)
					{
						return;
					}
				}

				if ( panes.Count > 0 )
					panes[0].IsActivePane = true;
			}
        }

		#region CreateStorage

		/// <summary>
        /// CreateStorage
		/// </summary>
		/// <returns>A new persistence info for this pane.</returns>
        protected internal override PanePersistenceInfo CreateStorage()
        {
            return new SplitPanePersistenceInfo();
        }

		#endregion //CreateStorage

		#region SavePane

		/// <summary>
		/// Called to save the <see cref="SplitPane"/> and its children.
        /// </summary>
		/// <param name="info">Storage info to populate.</param>
        protected internal override void SavePane(PanePersistenceInfo info)
        {
            base.SavePane(info);

            // The info passed in must be a SplitPanePersistenceInfo, as created by CreateStorage;
            // any other type makes this cast throw.
            SplitPanePersistenceInfo splitInfo = (SplitPanePersistenceInfo)info;
            splitInfo.Orientation = this.Orientation;
        }

		#endregion //SavePane

		#region LoadPane

		/// <summary>
		/// Called to load the properties of the <see cref="SplitPane"/> and its children.
        /// </summary>
        /// <param name="info">Storage info to load.</param>
        protected internal override void LoadPane(PanePersistenceInfo info)
        {
            base.LoadPane(info);

            SplitPanePersistenceInfo splitInfo = (SplitPanePersistenceInfo)info;

            // Setting the orientation here triggers OrientationChanged, which invalidates the
            // panes.
            this.Orientation = splitInfo.Orientation;
        }

		#endregion //LoadPane

		#region VerifySameContainer

		/// <summary>
        /// Called to see if the <see cref="SplitPane"/> is the same type of pane.
		/// </summary>
		/// <param name="pane">Pane that will be verified as the same type of pane.</param>
		/// <returns><b>true</b> if the pane is the same like this instance.</returns>
        protected internal override bool VerifySameContainer(ContainerPane pane)
        {
            // Two split panes count as the same container only if they also have the same
            // orientation.
            return base.VerifySameContainer(pane) && ((SplitPane)pane).Orientation == this.Orientation;
        }

		#endregion //VerifySameContainer

		#region ClonePane

		/// <summary>
        /// Creates a duplicate instance of this <see cref="SplitPane"/>.
        /// </summary>
		/// <returns>The cloned instance of <see cref="SplitPane"/>.</returns>
        protected internal override ContainerPane ClonePane()
        {
            SplitPane newPane = (SplitPane)base.ClonePane();
            // The orientation is set on the copy because the base clone does not carry it over.
            newPane.Orientation = this.Orientation;
            return newPane;
        }
        #endregion //ClonePane

		#region CreateInstanceOfPane

		/// <summary>
        /// Creates a new instance of the <see cref="SplitPane"/>.
		/// </summary>
		/// <returns>The new instance of the pane.</returns>
        protected override ContainerPane CreateInstanceOfPane()
        {
            return new SplitPane();
        }

		#endregion //CreateInstanceOfPane
        
        #region DockPane
        /// <summary>
        /// Docks this pane.
        /// </summary>
        /// <remarks>This does nothing if pane is already dock.</remarks>
        public override void DockPane()
        {
            if (this.IsFloatingResovled)
            {
                if (this.IsMaximized)
                {
                    this.IsMaximized = false;
                }

                // The floating state is backed up before the docked state is restored, so that
                // floating the pane again can return it to where it was.
                this.BackupPane(PaneState.Float);
            }

            // When the pane is not floating, explicit sizes are cleared so the docked layout
            // decides its size.
            if (!IsFloating)
            {
                Width = Height = Double.NaN;
            }

            this.RestorePaneFromBackup(PaneState.Dock);

            if (this.IsFloatingResovled)
            {
                // The children are copied to a list first, because docking a child may change the
                // Panes collection during the loop.
                List<PaneBase> panes = new List<PaneBase>(this.Panes);

                foreach (var pane in panes)
                {
                    pane.DockPane();
                }
            }
        }
		#endregion //DockPane

		#region ResolveSupportedDockType

		/// <summary>
		/// Returns the dock types supported for the specified pane.
		/// </summary>
		/// <param name="pane">The pane to resolve the dock types for.</param>
		/// <returns>Always <see cref="SupportedDockTypes.Ignore"/>.</returns>
        protected override SupportedDockTypes ResolveSupportedDockType(PaneBase pane)
        {
            // A split pane never offers dock targets of its own for the panes it contains.
            return SupportedDockTypes.Ignore;
        }

        #endregion //ResolveSupportedDockType

        #region InvalidateMinMax

        /// <summary>
        /// Invalidates the min and max sizes for this pane and propagates to parent panes.
        /// </summary>
        protected internal override void InvalidateMinMax()
        {
            double totalHeight = 0;
            double totalWidth = 0;

            double maxHeight = 0;
            double maxWidth = 0;
            // These start at Double.MaxValue so the first pane's maximum sets the value. With no
            // panes, the maximums stay at Double.MaxValue and the minimums stay at 0.
            double minHeight = Double.MaxValue;
            double minWidth = Double.MaxValue;

            foreach (PaneBase pane in this.Panes)
            {
                totalHeight += pane.MinHeight;
                totalWidth += pane.MinWidth;

                maxHeight = Math.Max(maxHeight, pane.MinHeight);
                maxWidth = Math.Max(maxWidth, pane.MinWidth);

                minHeight = Math.Min(pane.MaxHeight, minHeight);
                minWidth = Math.Min(pane.MaxWidth, minWidth);
            }

            // In Vertical orientation the minimum widths are summed and the largest minimum height
            // is used. In Horizontal orientation it is the other way round.
            if (this.Orientation == Orientation.Vertical)
            {
                this.MinHeight = maxHeight;
                this.MinWidth = totalWidth;
            }
            else
            {
                this.MinHeight = totalHeight;
                this.MinWidth = maxWidth;
            }

            // On both axes the container's maximum is the smallest maximum among its children.
            this.MaxHeight = minHeight;
            this.MaxWidth = minWidth;


            // DockSize is clamped to the new maximums, one axis at a time.
            if (this.DockSize.Width > this.MaxWidth)
            {
                this.DockSize = new Size(this.MaxWidth, this.DockSize.Height);
            }
            if (this.DockSize.Height > this.MaxHeight)
            {
                this.DockSize = new Size(this.DockSize.Width, this.MaxHeight);
            }

            // tell parent panes to also re-apply min max
            if (this.OwnerPane != null)
            {
                // The parent is updated after this pane's own limits are set, because the parent
                // reads them. This carries the change up to the root.
                this.OwnerPane.InvalidateMinMax();
            }
        }

        #endregion // InvalidateMinMax

        #region ResizePane

        /// <summary>
        /// Resize a pane.
        /// </summary>
        /// <param name="pane">The pane being resized.</param>
        /// <param name="type">The edge being dragged.</param>
        /// <param name="delta">The amount of the resize.</param>
        internal void ResizePane(PaneBase pane, ResizeType type, double delta)
        {
            List<PaneBase> list = new List<PaneBase>();
            double totalSplitWeight = 0.0d;
            foreach (var item in this.Panes)
            {
                if (item.Visibility != Visibility.Collapsed)
                {
                    ContainerPane p = item as ContainerPane;
                    // Containers with no child panes are left out of both the list and the weight
                    // total, so they take no part in the trade.
                    if (p == null || p.GetPanes().Count > 0)
                    {
                        list.Add(item);
                        totalSplitWeight += item.SplitWeight;
                    }
                }
            }

            // Only a pane with a following sibling in the filtered list can be resized, because
            // the change is traded with that sibling. A pane that is not in the list, the last
            // pane, or a zero delta changes nothing.
            int index = list.IndexOf(pane);
            int count = list.Count;
            if (index < 0 || index + 1 >= count || delta == 0.0d)
                return;
            // Dragging a pane's bottom or right edge always trades size with the pane that comes
            // directly after it.
            PaneBase nextItem = list[index + 1];

            switch (type)
            {
                case ResizeType.Bottom:
                    double heightDelta;
                    // The delta is capped so the next pane keeps at least its MinHeight. For
                    // example, a next pane 80 high with MinHeight 50 and a requested delta of 40
                    // gives a delta of 30.
                    if (nextItem.ActualHeight - delta < nextItem.MinHeight)
                        heightDelta = nextItem.ActualHeight - nextItem.MinHeight;
                    else
                        heightDelta = delta;

                    double heightActual = this.Panel.ActualHeight;
                    // The new weight is the pane's share of the total weight in proportion to its
                    // new height over the panel height. For example, with a total weight of 2, a
                    // pane 100 high, a delta of 20 and a panel 200 high, the factor is 2 * 120 /
                    // 200 = 1.2.
                    double heightFactor = totalSplitWeight * (pane.ActualHeight + heightDelta) / heightActual;

                    // The next pane gives up exactly what this pane gains, so the sum of the
                    // weights stays the same. With the numbers above and a starting weight of 1,
                    // the next pane drops from 1 to 0.8. This must run before the pane's own
                    // weight is overwritten, because it reads the old value.
                    nextItem.SplitWeight -= heightFactor - pane.SplitWeight;
                    pane.SplitWeight = heightFactor;

                    this.Panel.InvalidateMeasure();

                    break;

                case ResizeType.Right:
                    double widthDelta;
                    // The delta is capped so the next pane keeps at least its MinWidth. The cap
                    // only covers the next pane; the resized pane's own limits are not checked
                    // here.
                    if (nextItem.ActualWidth - delta < nextItem.MinWidth)
                        widthDelta = nextItem.ActualWidth - nextItem.MinWidth;
                    else
                        widthDelta = delta;

                    double widthActual = this.Panel.ActualWidth;
                    // This uses the same proportional formula as the Bottom case, applied to
                    // widths and the panel width.
                    double widthFactor = totalSplitWeight * (pane.ActualWidth + widthDelta) / widthActual;

                    nextItem.SplitWeight -= widthFactor - pane.SplitWeight;
                    pane.SplitWeight = widthFactor;

                    this.Panel.InvalidateMeasure();
                    this.Panel.InvalidateArrange();

                    break;
                // Edge types other than Bottom and Right are ignored.
                default:
                    return;
            }
        }

        #endregion //ResizePane

        #endregion // Protected Methods

        #endregion // Methods
    }
}
