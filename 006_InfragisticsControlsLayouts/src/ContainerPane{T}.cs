using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Automation.Peers;
using System.Collections.Specialized;
using System.Collections.Generic;
using Infragistics.Controls.Layouts.Primitives;

namespace Infragistics.Controls.Layouts
{
    /// <summary>
    /// Defines a strongly typed <see cref="ContainerPane"/> that holds other panes.
    /// </summary>
    /// <typeparam name="T">Any class that implements <see cref="PaneBase"/></typeparam>
    public abstract class ContainerPane<T> : ContainerPane
        where T : PaneBase
    {
        private ReadOnlyCollection<PaneBase> _readOnlyPanes;
        private List<PaneBase> _backupPanes;
        private bool _handleRemoveNormally;        
        private ObservableCollection<T> _panes;

        /// <summary>
        /// Creates a new <see cref="ContainerPane&lt;T&gt;"/> instance.
        /// </summary>
        protected ContainerPane()
        {
            
        }

        /// <summary>
        /// Gets the collection of <typeparamref name="T"/> that make up the pane.
        /// </summary>
        public ObservableCollection<T> Panes
        {
            get
            {
                if (_panes == null)
                {
                    _panes = new ObservableCollection<T>();
                    _backupPanes = new List<PaneBase>();
                    _panes.CollectionChanged += new NotifyCollectionChangedEventHandler(Panes_CollectionChanged);
                }

                return _panes;
            }
        }

        /// <summary>
        /// Called when <see cref="Panes"/> collection has changed.
        /// </summary>
        /// <param name="e">A <see cref="NotifyCollectionChangedEventArgs"/> containing data about the change in the <see cref="Panes"/> collection.</param>
        protected virtual void OnPanesCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (T pane in e.NewItems)
                {
                    pane.XamDockManager = XamDockManager;
                    pane.OwnerPane = this;
                }
            }

            if (e.OldItems != null)
            {
                foreach (T pane in e.OldItems)
                {
                    pane.OwnerPane = null;
                }
            }
        }

        /// <summary>
        /// Activates the container and the first <see cref="ContentPane"/> that it contains
        /// </summary>
        protected internal override void Activate()
        {
            // Only the first content pane found becomes active. If there are none, nothing
            // happens.
            List<ContentPane> panes = GetAllContentPanes(this, false);
            if (panes.Count > 0)
                panes[0].IsActivePane = true;
        }

        /// <summary>
        /// Gets a ReadOnlyCollection of the panes.
        /// </summary>
        public override ReadOnlyCollection<PaneBase> GetPanes()
        {
            if (_readOnlyPanes == null)
            {
                if (_backupPanes == null)
                {
                    // Reading Panes creates _backupPanes, so the read-only wrapper always has a
                    // list to wrap. Because the wrapper is a live view, later changes show up in
                    // it.
                    ObservableCollection<T> panes = this.Panes;
                }

                _readOnlyPanes = new ReadOnlyCollection<PaneBase>(_backupPanes);
            }

            return _readOnlyPanes;
        }

        /// <summary>
        /// Adds the specified pane to the current collection.
        /// </summary>
        protected internal override void AddPane(PaneBase pane)
        {
            // A pane that is not a T is ignored silently, with no exception.
            T typed = pane as T;

            if (typed != null)
            {
                Panes.Add(typed);
            }
        }

        /// <summary>
        /// Inserts the specified pane at the specified index in the collection.
        /// </summary>
        protected internal override void InsertPane(int index, PaneBase pane)
        {
            T typed = pane as T;

            if (typed != null)
            {
                // Only called when a dock manager is set. It runs before the insert, so the pane
                // is not still in the visual tree somewhere else when it is added here.
                if (XamDockManager != null)
                    XamDockManager.EnsurePaneIsNotInVisualTree(pane);

                // An index beyond the end is clamped so the insert becomes an append instead of
                // throwing. A negative index is not checked here.
                if (index > Panes.Count)
                {
                    index = Panes.Count;
                }

                // A pane that is already in the collection is not inserted a second time, but the
                // visual tree check above has still been run for it.
                if (!Panes.Contains(typed))
                {
                    Panes.Insert(index, typed);
                }
            }
        }

        /// <summary>
        /// Removes the specified pane from the collection.
        /// </summary>
        protected internal override void RemovePane(PaneBase pane)
        {
            T typed = pane as T;

            if (typed != null)
            {
                // Marks this removal as one the container started, so the collection handler
                // detaches the pane straight away and does not defer it.
                _handleRemoveNormally = true;
                Panes.Remove(typed);
                _handleRemoveNormally = false;
            }
        }

        /// <summary>
        /// Clears all the panes from the current collection.
        /// </summary>
        protected internal override void ClearPanes()
        {
            Panes.Clear();
        }

        /// <summary>
		/// Called just after the <see cref="PaneBase.XamDockManager"/> has been assigned.
		/// </summary>
		/// <param name="previous">The previous instance if any.</param>
		protected override void OnXamDockManagerAssigned(XamDockManager previous)
		{
			base.OnXamDockManagerAssigned(previous);

		    foreach (T pane in Panes)
		    {
		        pane.XamDockManager = XamDockManager;
		    }
		}

		protected override void OnLocationChanged()
		{
			foreach (T pane in Panes)
			{
			    PaneBase pb = pane;
			    // Children always take the container's location, so the whole group stays in one
			    // docking location.
			    pb.Location = this.Location;
			}
		}

		protected override void FloatHeightChanged()
		{
			base.FloatHeightChanged();

			// The float size is passed to children only while the container is actually floating.
			// The same applies in FloatWidthChanged.
			if (this.IsFloatingResovled)
			{
				foreach (T pane in Panes)
				{
					pane.FloatHeight = FloatHeight;
				}
			}
		}
        
		protected override void FloatWidthChanged()
		{
			base.FloatWidthChanged();

			if (this.IsFloatingResovled)
			{
				foreach (T pane in Panes)
				{
					pane.FloatWidth = FloatWidth;
				}
			}
		}

        /// <summary>
        /// Used to share internal visual state verification routines among shared base classes.
        /// </summary>
        protected internal override void EnsureVisualStates(bool refreshCommands)
        {
            base.EnsureVisualStates(refreshCommands);
            // Zero or one child uses the "OneOrLess" state, and two or more use "TwoOrMore".
            if (Panes.Count <= 1)
                VisualStateManager.GoToState(this, "OneOrLess", false);
            else
                VisualStateManager.GoToState(this, "TwoOrMore", false);
            if (Panes.Count > 0)
            {
                foreach (T pane in Panes)
                {
                    pane.EnsureVisualStates(false);
                }
            }
        }

		
		/// <summary>
        /// Closes the pane.
		/// </summary>
		public override void ClosePane()
		{
			foreach (T pane in new List<T>(this.Panes))
			{
				pane.ClosePane();
			}
		}

		/// <summary>
        /// Invalidates this pane and its child panes.
		/// </summary>
		public override void InvalidatePanes()
		{
			base.InvalidatePanes();
			foreach (T pane in this.Panes)
			{
				pane.InvalidatePanes();
			}
		}

		/// <summary>
		/// Verifies if the pane can be docked.
		/// </summary>
		/// <param name="isdi">The supporting pane.</param>
		/// <returns>True if the pane can be docked in the container.</returns>
        protected internal override bool EnsureDockingAllowed(ISupportDockIndicators isdi)
		{
            List<ContentPane> panes = GetAllContentPanes(this, false);

            // Docking is allowed only if every nested content pane allows it. An empty container
            // allows it.
            foreach (ContentPane contentPane in panes)
			{
                if (!contentPane.EnsureDockingAllowed(isdi))
				{
					return false;
				}
			}

			return true;
		}

        /// <summary>
        /// Verifies if the pane can be docked.
        /// </summary>
        /// <param name="isdi">The supporting pane.</param>
        /// <param name="ipdt">The provider of the dock type.</param>
        /// <returns>True if the pane can be docked in the container.</returns>
        protected internal override bool EnsureDockingAllowed(ISupportDockIndicators isdi, IProvideDockType ipdt)
        {
            List<ContentPane> panes = GetAllContentPanes(this, false);

            foreach (ContentPane contentPane in panes)
            {
                if (!contentPane.EnsureDockingAllowed(isdi, ipdt))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Saves the pane's information to the specified <see cref="PanePersistenceInfo"/>.
        /// </summary>
        protected internal override void SavePane(PanePersistenceInfo info)
        {
            base.SavePane(info);

            // The cast requires the caller to pass a ContainerPanePersistenceInfo; any other type
            // throws InvalidCastException.
            var cpInfo = (ContainerPanePersistenceInfo)info;

            // Replaces any saved child list, so the saved children follow the current order of
            // Panes.
            cpInfo.Panes = new System.Collections.Generic.List<PanePersistenceInfo>();

            foreach (T pane in Panes)
            {
                var paneBase = (PaneBase)pane;
                cpInfo.Panes.Add(paneBase.SavePane());
            }
        }

        /// <summary>
        /// Called when IsFloating changes
        /// </summary>
        protected override void OnIsFloatingChanged()
        {
            base.OnIsFloatingChanged();

            // A container shown in a document host cannot float, so the flag is reset and the
            // child updates are skipped.
            if (DocumentContentHost != null)
            {
                IsFloating = false;
                return;
            }

            foreach (T pane in Panes)
            {
                pane.EnsureVisualStates(true);
            }

            // An empty container that is attached to a dock manager does not stay floating, unless
            // the change is being made silently.
            if (this.Panes.Count == 0 && this.IsSilent == false && XamDockManager != null)
            {
                this.IsFloating = false;
            }
        }        

        private void Panes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The virtual hook runs before the backup list is updated, so overrides still see the
            // earlier contents through GetPanes.
            OnPanesCollectionChanged(e);

            // On Reset, OldItems is null, so the detach loop runs over the backup list, which
            // still holds the panes that were removed.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (PaneBase pane in _backupPanes)
                {
                    pane.OwnerPane = null;
                    pane.XamDockManager = null;
                }
                _backupPanes.Clear();
            }
            else if (e.Action == NotifyCollectionChangedAction.Move)
            {
                // A moved pane stays in this container, so only its place in the backup list
                // changes.
                _backupPanes.RemoveAt(e.OldStartingIndex);
                _backupPanes.Insert(e.NewStartingIndex, (PaneBase)e.NewItems[0]);
            }
            else
            {
                if (e.NewItems != null)
                {
                    int index = e.NewStartingIndex;
                    foreach (T pane in e.NewItems)
                    {
                        pane.OwnerPane = this;
                        pane.XamDockManager = XamDockManager;

                        // Keeps _backupPanes in the same order as Panes. For example, two items
                        // added at NewStartingIndex 3 go into slots 3 and 4.
                        _backupPanes.Insert(index, pane);

                        if (IsFloatingResovled)
                        {
                            pane.FloatWidth = FloatWidth;
                            pane.FloatHeight = FloatHeight;
                        }
                        else if (DocumentContentHost == null)
                        {
                            pane.Location = Location;
                        }

                        index++;
                    }
                }

                if (e.OldItems != null)
                {                    
                    foreach (T pane in e.OldItems)
                    {
                        _backupPanes.Remove(pane);

                        if (!_handleRemoveNormally)
                        {
                            // The owner is captured now so the deferred callback can tell whether
                            // the pane has been moved in the meantime.
                            ContainerPane owner = pane.OwnerPane;
                            // The removal was not started by RemovePane, so the pane is detached
                            // later through the dispatcher. If the pane has been given a new owner
                            // by then, it is left alone so the new placement is not undone.
                            Dispatcher.BeginInvoke(delegate
                                {
                                    if (pane.OwnerPane == owner)
                                    {
                                        pane.RemoveFromContainer();
                                        if (pane.CanPaneBeAddedToContainer)
                                        {
                                            pane.XamDockManager = null;
                                        }
                                        pane.OwnerPane = null;                                        
                                    }
                                });
                        }
                        else
                        {
                            if (pane.CanPaneBeAddedToContainer)
                            {
                                pane.XamDockManager = null;
                            }
                            
                            pane.OwnerPane = null;
                        }

                    }
                }
            }

            // A floating container with no children is unfloated silently, so the
            // OnIsFloatingChanged handling does not run again from inside this handler.
            if (this.Panes.Count == 0 && this.IsFloating)
            {
                this.SetIsFloatingSilently(false);
            }

            this.EnsureVisualStates(true);
		}
    }
}
