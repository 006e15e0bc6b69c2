/*
 * Hosts floating panes inside one root Popup whose child is a Grid, with each registered pane
 * getting its own Popup in that Grid, tracked in a dictionary keyed by pane. The pane methods act
 * only on registered panes: they read or set that popup's offsets, attach the pane as its child on
 * open and detach it on close. RegisterPane must therefore come before positioning or opening, or
 * those calls do nothing. Opening and closing of popups is deferred through the dispatcher, and
 * UpdateRootPopup can move the whole Grid into a different root popup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Infragistics.Controls.Layouts
{
	public class FloatingPaneContainer
	{
		/// <summary>
		/// Root popup that carries the Grid of pane popups; UpdateRootPopup can replace it.
		/// </summary>
		private Popup _popup;
		private Grid _popupPanel;
        /// <summary>
        /// Weak reference to the popup last raised, so remembering it never keeps a removed popup
        /// alive.
        /// </summary>
        private WeakReference _currentFrontPopup;

		/// <summary>
		/// One popup per pane; each popup here is also a child of _popupPanel.
		/// </summary>
		private Dictionary<PaneBase, Popup> _panePopups = new Dictionary<PaneBase, Popup>();

		public FloatingPaneContainer()
		{
			_popup = new Popup();
			_popupPanel = new Grid();
			_popup.Child = _popupPanel;
		}

		public UIElement RootElement { get { return _popupPanel; } }

		public void RegisterPane(PaneBase pane)
		{
			// Registering the same pane twice is ignored, so a pane never gets a second popup.
			if (_panePopups.ContainsKey(pane) == false)
			{
				Popup popup = new Popup();
				_panePopups.Add(pane, popup);
				_popupPanel.Children.Add(popup);
			}
		}

		public void UnregisterPane(PaneBase pane)
		{
			if (_panePopups.ContainsKey(pane))
			{
				Popup popup = _panePopups[pane];
				if (popup.Child != null)
				{
					popup.Child = null;
				}

				_panePopups.Remove(pane);
				_popupPanel.Children.Remove(popup);
			}
		}

		public double GetPaneXPos(PaneBase pane)
		{
			if (_panePopups.ContainsKey(pane))
			{
				Popup popup = _panePopups[pane];
				return popup.HorizontalOffset;
			}
			// An unregistered pane reads as position 0; the setters below ignore it silently.
			return 0.0;
		}

		public double GetPaneYPos(PaneBase pane)
		{
			if (_panePopups.ContainsKey(pane))
			{
				Popup popup = _panePopups[pane];
				return popup.VerticalOffset;
			}
			return 0.0;
		}

		public void SetPaneXPos(PaneBase pane, double x)
		{
			if (_panePopups.ContainsKey(pane))
			{
				Popup popup = _panePopups[pane];
				popup.HorizontalOffset = x;
			}
		}

		public void SetPaneYPos(PaneBase pane, double y)
		{
			if (_panePopups.ContainsKey(pane))
			{
				Popup popup = _panePopups[pane];
				popup.VerticalOffset = y;
			}
		}

		public void OpenPane(PaneBase pane)
		{
			if (_panePopups.ContainsKey(pane))
			{
				Popup popup = _panePopups[pane];
				// The pane becomes the popup's child at once, but the popup is opened only on a
				// later dispatcher pass.
				popup.Child = pane;
				popup.Dispatcher.BeginInvoke(delegate
				{
					double height = pane.Height;
					double width = pane.Width;
					popup.IsOpen = true;
				});
			}
		}

		public void ClosePane(PaneBase pane)
		{
			if (_panePopups.ContainsKey(pane))
			{
				Popup popup = _panePopups[pane];

				// The pane is detached immediately, so it can be reparented before the deferred
				// close runs.
				popup.Child = null;

				popup.Dispatcher.BeginInvoke(delegate
				{
					popup.IsOpen = false;
				});
			}
		}

        public void BringToFront(PaneBase pane)
        {
            // Unlike the other pane methods, there is no registration check: an unregistered pane
            // makes the dictionary lookup throw KeyNotFoundException.
            Popup popup = _panePopups[pane];
            BringToFront(popup);
        }

        public void BringToFront(Popup popup)
        {
            // Runs only when the popup differs from the one last raised or that one has been
            // collected, so repeated calls for the same popup skip the close/reopen step.
            if (_currentFrontPopup == null ||
                _currentFrontPopup.IsAlive == false ||
                _currentFrontPopup.Target != popup)
            {
                _currentFrontPopup = new WeakReference(popup);
                popup.IsOpen = false;
                popup.IsOpen = true;
            }
        }

		public void UpdateRootPopup(Popup newRootPopup)
		{
			if (newRootPopup != null)
			{
				if (_popup != null)
				{
					// The Grid is taken off the old root first, since an element can have only one
					// parent.
					_popup.Child = null;
					_popup.IsOpen = false;
				}

				_popup = newRootPopup;
				_popup.Child = _popupPanel;

                _popup.Dispatcher.BeginInvoke(delegate
				{
					_popup.IsOpen = true;
				});
			}
		}

		/// <summary>
		/// Popups added this way share the Grid but are not in _panePopups, so the pane methods
		/// never find them.
		/// </summary>
		public void RegisterPopup(Popup popup)
		{
			_popupPanel.Children.Add(popup);
		}

		public void UnregisterPopup(Popup popup)
		{
			_popupPanel.Children.Remove(popup);
		}

		public void EnsureRootPopupIsOpen()
		{
			if ( _popup != null )
				_popup.IsOpen = true;
		}
	}
}
