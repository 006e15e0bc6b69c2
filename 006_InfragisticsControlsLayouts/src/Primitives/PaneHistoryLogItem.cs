/*
 * Records where a pane was: its last container, its docked index, whether it was pinned and which
 * panes shared the container. The container and child panes are held only through weak references,
 * so a history entry never keeps a pane alive.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Infragistics.Controls.Layouts.Primitives
{
	public class PaneHistoryLogItem
	{
		private WeakReference _lastContainer;
        private List<WeakReferencePane> _children;
        private ReadOnlyCollection<WeakReferencePane> _readOnlyChildren;

        internal PaneHistoryLogItem() 
        {
            _children = new List<WeakReferencePane>();
        }

        public int DockedIndex { get; set; }

        public bool IsPinned { get; set; }

		public ContainerPane OwnerPane
		{
			get
			{
				// Returns null if no container was ever set or the container has since been
				// collected; setting null likewise reads back as null.
				if (_lastContainer != null && _lastContainer.IsAlive)
				{
					return (ContainerPane)_lastContainer.Target;
				}
				return null;
			}
			set
			{
				_lastContainer = new WeakReference(value);
			}
		}

        public ReadOnlyCollection<WeakReferencePane> ChildPanes
        {
            get
            {
                if (_readOnlyChildren == null)
                {
                    // A read-only view created once over the live list, so later additions show
                    // through it.
                    _readOnlyChildren = new ReadOnlyCollection<WeakReferencePane>(_children);
                }
                return _readOnlyChildren;
            }
        }

        /// <summary>
        /// Replaces the recorded children rather than appending. _children is always set by the
        /// constructor, so the null check never skips the Clear.
        /// </summary>
        public void AddChildPanes(IList<PaneBase> panes)
        {
            if (_children != null)
            {
                _children.Clear();
            }

            foreach (PaneBase pane in panes)
            {
                _children.Add(new WeakReferencePane(pane));
            }
        }

        public void AddChildPane(PaneBase pane)
        {
            if (_children != null)
            {
                _children.Add(new WeakReferencePane(pane));
            }
        }
	}
}
