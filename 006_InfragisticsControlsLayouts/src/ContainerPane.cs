using System;
using System.Windows;
using System.Windows.Controls;
using Infragistics.AutomationPeers;
using Infragistics.Controls.Layouts.Primitives;
using System.Windows.Automation.Peers;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Infragistics.Controls.Layouts
{
	/// <summary>
	/// Defines the base class for the panes that hold other panes.
	/// </summary>
	[DesignTimeVisible(false)]
    [TemplatePart(Name = "PART_FloatingGrip", Type = typeof(Control))]
    public abstract class ContainerPane : PaneBase
	{
		// Fields
        private DocumentContentHost _docContentHost;

        /// <summary>
        /// When overridden in a derived class, gets a ReadOnlyCollection of the panes.
        /// </summary>
        public abstract ReadOnlyCollection<PaneBase> GetPanes();

        /// <summary>
        /// When overridden in a derived class, adds the specified pane to the current collection.
        /// </summary>
        protected internal abstract void AddPane(PaneBase pane);

        /// <summary>
        /// When overridden in a derived class, inserts the specified pane at the specified index in the collection.
        /// </summary>
        protected internal abstract void InsertPane(int index, PaneBase pane);

        /// <summary>
        /// When overridden in a derived class, removes the specified pane from the collection.
        /// </summary>
        protected internal abstract void RemovePane(PaneBase pane);

        /// <summary>
        /// When overridden in a derived class, clears all the panes from the current collection.
        /// </summary>
        protected internal abstract void ClearPanes();

		protected ContainerPane()
		{
		}

		/// <summary>
		/// When overridden in a derived class, creates a new automation peer for the current instance.
		/// </summary>
		/// <returns></returns>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			// Creates a new peer on every call; this method keeps no cached instance.
			return new ContainerPaneAutomationPeer(this);
		}

        /// <summary>
        /// Gets/sets the DocumentContentHost in which this pane is displayed.
        /// </summary>
        public DocumentContentHost DocumentContentHost
        {
            get
            {
                return _docContentHost;
            }
            protected internal set
            {
                // The hook runs only when the host actually changes, so assigning the same host
                // twice does not call it again.
                if (_docContentHost != value)
                {
                    _docContentHost = value;
                    OnDocumentContentHostAssigned();
                }
            }
        }

        /// <summary>
        /// When overridden in a derived class, gets whether a docked or floating top level pane can allow panes to be docked within the pane.
        /// </summary>
        protected internal virtual bool AllowDockingWithin
        {
            get
            {
                return true;
            }
        }

        protected internal virtual bool VerifySameContainer(ContainerPane pane)
        {
            // Two container panes count as the same kind only when their runtime types match
            // exactly, so a derived type never matches its base type.
            return pane.GetType() == GetType();
        }

        /// <summary>
        /// Gets/sets the original instance of this ContainerPane.
        /// </summary>
        protected internal WeakReference Original { get; set; }

		/// <summary>
		/// Creates a clone of this pane.
		/// </summary>
		/// <returns></returns>
		protected internal virtual ContainerPane ClonePane()
		{
			// The derived class creates the empty instance; only the size, floating and location
			// settings below are copied, and child panes are not.
			ContainerPane clone = this.CreateInstanceOfPane();

			// Add the properties of the current instance to the clone.
			clone.FloatHeight = this.FloatHeight;
			clone.FloatWidth = this.FloatWidth;
			clone.FloatTop = this.FloatTop;
			clone.FloatLeft = this.FloatLeft;
			clone.Width = this.Width ;
			clone.Height = this.Height;            
			// Uses the silent setter so the clone's floating flag is copied without running the
			// change handling a normal IsFloating assignment would start.
			clone.SetIsFloatingSilently(this.IsFloating);
			clone.DockSize = this.DockSize;
			clone.SplitWeight = this.SplitWeight;            
			clone.Location = this.Location;
            // Held weakly so that the clone does not keep the source pane alive after the source
            // is discarded.
            clone.Original = new WeakReference(this);
			return clone;
		}

        /// <summary>
        /// When overridden in a derived class, gets whether this ContainerPane derived class supplies its own DockTypeInfo.
        /// </summary>
        protected internal virtual bool SuppliesDockTypeInfo
        {
            get
            {
                return false;
            }
        }

		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		/// <returns>Returns the created container pane.</returns>
		protected abstract ContainerPane CreateInstanceOfPane();

        /// <summary>
        /// When overridden in a derived class, called when the <see cref="DocumentContentHost"/> owning this pane is assigned.
        /// </summary>
        protected virtual void OnDocumentContentHostAssigned()
        { }

        /// <summary>
        /// When overridden in a derived class, invalidates the MinWidth and MinHeight values for this ContainerPane.
        /// </summary>
        protected internal virtual void InvalidateMinMax()
        { }

        /// <summary>
        /// When overridden in a derived class, called after all children panes have loaded.
        /// </summary>
        protected internal virtual void ChildrenPanesLoaded(ContainerPanePersistenceInfo info)
        { }
	}
}
