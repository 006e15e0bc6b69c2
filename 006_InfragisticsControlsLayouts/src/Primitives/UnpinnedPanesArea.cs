/*
 * Builds one UnpinnedPaneHeader for each unpinned ContentPane of the XamDockManager whose Location
 * matches PanesLocation. Each header goes into the template's header panel and gets a proxy in
 * Panes. Pointer movement over the headers and their panes drives three 500 ms DispatcherTimers:
 * one shows a pending flyout, one hides a shown flyout, and one switches from the open flyout to
 * another hovered header. The shared field _openPane names the header whose flyout is shown or
 * about to be shown, and every timer and handler acts on it. A click opens a flyout at once, and
 * so does a context-menu item. Any change to the dock manager's UnpinnedPanes closes the flyout,
 * stops the timers and rebuilds every header.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Specialized; 
using Infragistics.Controls.Menus;
using System.Windows.Threading;

namespace Infragistics.Controls.Layouts.Primitives
{
    /// <summary>
    /// A Control that displays UnpinnedContentPaneHeaders in flyouts. Used by PanesControl to display Unpinned Panes
    /// </summary>
    public class UnpinnedPanesArea : Control
    {
		#region Member Variables 

        /// <summary>
        /// Template part that holds the headers; while it is null, no headers or proxies are built.
        /// </summary>
        private UnpinnedPaneHeaderPanel _panel;
        private DispatcherTimer _openTimer;
        private DispatcherTimer _closeTimer;
        private DispatcherTimer _siblingTimer; 
        /// <summary>
        /// Null when no flyout is shown or pending.
        /// </summary>
        private UnpinnedPaneHeader _openPane;
        /// <summary>
        /// Callers see this collection only through the read-only wrapper, which reflects each
        /// Clear and Add made here.
        /// </summary>
        private ObservableCollection<UnpinnedContentPaneProxy> _panes;
        private ReadOnlyObservableCollection<UnpinnedContentPaneProxy> _readOnlyPanes;
        private XamContextMenu _menu;
        /// <summary>
        /// A header hovered while another flyout is open; it becomes the open pane when
        /// _siblingTimer ticks, unless the pointer leaves a header first.
        /// </summary>
        private UnpinnedPaneHeader _siblingPane; 
        #endregion //Member Variables

		#region Constructor
		/// <summary>
		/// Initializes a new <see cref="UnpinnedPanesArea"/>
		/// </summary>
        public UnpinnedPanesArea()
        {
            this.DefaultStyleKey = typeof(UnpinnedPanesArea);
			
			_openTimer = new DispatcherTimer() 
            { 
                Interval = TimeSpan.FromMilliseconds( 500 ) 
            };

			_openTimer.Tick += new EventHandler(OpenTimer_Tick);

			_closeTimer = new DispatcherTimer() 
            { 
                Interval = TimeSpan.FromMilliseconds( 500 ) 
            };

			_closeTimer.Tick += new EventHandler(CloseTimer_Tick);

			_siblingTimer = new DispatcherTimer() 
            { 
                Interval = TimeSpan.FromMilliseconds( 500 ) 
            };

			_siblingTimer.Tick += new EventHandler(SiblingTimer_Tick);

            _panes = new ObservableCollection<UnpinnedContentPaneProxy>();
            _readOnlyPanes = new ReadOnlyObservableCollection<UnpinnedContentPaneProxy>(_panes);
		}
		#endregion //Constructor	
    
		#region Base class overrides

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call 
        /// <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Handlers are unhooked from headers in the current panel before the template part is
            // replaced.
            this.ResetPaneHeadersPanel();
            
            base.OnApplyTemplate();

            _panel = this.GetTemplateChild( "headersPanel" ) as UnpinnedPaneHeaderPanel;
            // FillPaneHeadersPanel enumerates XamDockManager.UnpinnedPanes, so when a header panel
            // exists the XamDockManager must be set before the template is applied.
            this.FillPaneHeadersPanel();

			// The old menu is unsubscribed so that a reapplied template does not handle clicks
			// twice.
			if (_menu != null)
				_menu.ItemClicked -= new EventHandler<ItemClickedEventArgs>(Menu_ItemClicked);

			_menu = this.GetTemplateChild("Menu") as XamContextMenu;

			if (_menu != null)
				_menu.ItemClicked += new EventHandler<ItemClickedEventArgs>(Menu_ItemClicked);
        }
        #endregion // Base class overrides

		#region Public Properties

        #region PanesLocation

        /// <summary>
        /// Identifies the <see cref="PanesLocation"/> dependency property 
        /// </summary>
        /// <returns>The identifier for the <see cref="PanesLocation"/> dependency property.</returns>
        /// <seealso cref="PanesLocation"/>
        public static readonly DependencyProperty PanesLocationProperty = DependencyProperty.Register("PanesLocation",
            typeof(XamDockLocation), typeof(UnpinnedPanesArea), new PropertyMetadata(new PropertyChangedCallback(OnPanesLocationChanged)));

        /// <summary>
        /// Gets or sets the location that panes in the <see cref="UnpinnedPanesArea"/> should display at.
        /// </summary>
        /// <seealso cref="PanesLocationProperty"/>
        public XamDockLocation PanesLocation
        {
            get
            {
                return (XamDockLocation)this.GetValue(PanesLocationProperty);
            }
            set
            {
                this.SetValue(PanesLocationProperty, value);
            }
        }
        private static void OnPanesLocationChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion //PanesLocation		

        #region XamDockManager

        /// <summary>
        /// Identifies the <see cref="XamDockManager"/> dependency property
        /// </summary>
        /// <returns>The identifier for the <see cref="XamDockManager"/> dependency property.</returns>
        /// <seealso cref="XamDockManager"/>
        public static readonly DependencyProperty XamDockManagerProperty = DependencyProperty.Register("XamDockManager",
            typeof(XamDockManager), typeof(UnpinnedPanesArea), new PropertyMetadata(new PropertyChangedCallback(OnXamDockManagerChanged)));

        /// <summary>
        /// Gets or sets the <see cref="XamDockManager"/> instance that this object belongs to
        /// </summary>
        /// <seealso cref="XamDockManagerProperty"/>
        public XamDockManager XamDockManager
        {
            get
            {
                return (XamDockManager)this.GetValue(XamDockManagerProperty);
            }
            set
            {
                this.SetValue(XamDockManagerProperty, value);
            }
        }
        private static void OnXamDockManagerChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Moves the CollectionChanged subscription from the old manager's UnpinnedPanes to the
            // new one. Headers are not rebuilt here; that waits for the next collection change or
            // template apply.
            UnpinnedPanesArea instance = target as UnpinnedPanesArea;
            XamDockManager old = e.OldValue as XamDockManager;
            
            if ( old != null)
                ((INotifyCollectionChanged)old.UnpinnedPanes).CollectionChanged -= instance.UnpinnedPanesArea_CollectionChanged;

            if (instance.XamDockManager != null)
                ((INotifyCollectionChanged)instance.XamDockManager.UnpinnedPanes).CollectionChanged += instance.UnpinnedPanesArea_CollectionChanged;
        }
        #endregion //XamDockManager

		#region Panes 

        public ReadOnlyObservableCollection<UnpinnedContentPaneProxy> Panes
        {
            get
            {
                return this._readOnlyPanes;
            }
        }
        #endregion //Panes	
    
		#endregion //Public Properties	
   
        #region Private Helpers Methods


        /// <summary>
        /// Undoes every subscription FillPaneHeadersPanel made. The pane events are removed before
        /// header.ContentPane is cleared, because that property is the only route to the pane. The
        /// proxies are cleared even when there is no panel.
        /// </summary>
        private void ResetPaneHeadersPanel()
        {
            if ( _panel != null )
            {
                foreach ( UIElement element in _panel.Children )
                {
                    UnpinnedPaneHeader header = element as UnpinnedPaneHeader;
                    
                    if ( header != null )
                    {
                        if (header.ContentPane != null)
                        {
                            header.ContentPane.MouseEnter -= ContentPane_MouseEnter;
                            header.ContentPane.MouseLeave -= ContentPane_MouseLeave;
                        }

                        header.ContentPane = null;

                        header.MouseEnter -= UnpinnedPane_MouseEnter;
                        header.MouseLeave -= UnpinnedPane_MouseLeave;
                        header.MouseLeftButtonDown -= UnpinnedPane_MouseLeftButtonDown;
                    }
                }

                _panel.Children.Clear();
            }
            _panes.Clear();
        }

        /// <summary>
        /// Example: with PanesLocation Left, only panes whose Location is Left get headers, and the
        /// panel is laid out horizontally. Top, Bottom and any other value give a vertical layout.
        /// </summary>
        private void FillPaneHeadersPanel()
        {
            if ( _panel != null )
            {
                foreach ( ContentPane pane in this.XamDockManager.UnpinnedPanes )
                {
                    if (pane.Location == this.PanesLocation)
                    {
                        UnpinnedPaneHeader header = new UnpinnedPaneHeader()
                        {
                            ContentPane = pane
                        };

                        header.MouseEnter += UnpinnedPane_MouseEnter;
                        header.MouseLeave += UnpinnedPane_MouseLeave;
                        header.MouseLeftButtonDown += UnpinnedPane_MouseLeftButtonDown;

                        _panel.Children.Add(header);

                        // The pane's own pointer events are watched so that moving from a header
                        // into its open flyout keeps the flyout open.
                        pane.MouseEnter += ContentPane_MouseEnter;
                        pane.MouseLeave += ContentPane_MouseLeave; 
                        
                        _panes.Add(new UnpinnedContentPaneProxy()
                        {
                            PaneHeader = header
                        });
                    }
                }

                if ( PanesLocation == XamDockLocation.Left || PanesLocation == XamDockLocation.Right )
                    _panel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                else
                    _panel.Orientation = System.Windows.Controls.Orientation.Vertical;

            }
        }


        private void OpenPane()
        {
            if ( _openPane != null )
                _openPane.ContentPane.FlyoutState = UnpinnedFlyoutState.Shown;
        }


        private void ClosePane()
        {
            if ( _openPane != null )
                _openPane.ContentPane.FlyoutState = UnpinnedFlyoutState.Closed;

            // The open pane is cleared even when it was already closed, so later hovering starts
            // afresh.
            _openPane = null;
        }


        private void StartOpenTimer()
        {
            // Stopping first restarts the interval from this call. The timer runs only while the
            // pending flyout is closed, so hovering an already shown flyout never re-opens it.
            _openTimer.Stop();

            if ( _openPane != null && _openPane.ContentPane.FlyoutState == UnpinnedFlyoutState.Closed)
                _openTimer.Start();
        }


        private void StopOpenTimer()
        {
            _openTimer.Stop();
        }


        private void StartCloseTimer()
        {
            // Restarted on each call, and only while the flyout is shown.
            _closeTimer.Stop();
            
            if (_openPane != null && _openPane.ContentPane.FlyoutState == UnpinnedFlyoutState.Shown)
                _closeTimer.Start();
        }


        private void StopCloseTimer()
        {
            _closeTimer.Stop();
        }
        #endregion //Private Helpers Methods	
    
		#region Event Handlers

        private void UnpinnedPanesArea_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The open flyout is closed before rebuilding, because its header is about to be
            // discarded.
            if ( _openPane != null )
            {
                _openPane.ContentPane.FlyoutState = UnpinnedFlyoutState.Closed;
                _openPane = null;
            }

            StopCloseTimer();
            StopOpenTimer();

            this.ResetPaneHeadersPanel();
            this.FillPaneHeadersPanel();
        }

        private void UnpinnedPane_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            // Pending hover timers are cancelled so that the click decides the result.
            this.StopOpenTimer();
            this.StopCloseTimer();
            
            UnpinnedPaneHeader header = (UnpinnedPaneHeader)sender;

            // If the clicked header is the one already open, its flyout is set Closed here and
            // then Shown again below, and its pane becomes active.
            if ( _openPane != null )
                _openPane.ContentPane.FlyoutState = UnpinnedFlyoutState.Closed;
            
            _openPane = header;

            if ( header.ContentPane.FlyoutState == UnpinnedFlyoutState.Closed )
            {
                header.ContentPane.FlyoutState = UnpinnedFlyoutState.Shown;
                header.ContentPane.IsActivePane = true;
            }
        }

        private void UnpinnedPane_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving any header cancels a pending switch to a sibling.
            if (_siblingPane != null)
            {
                _siblingTimer.Stop();
                _siblingPane = null;
            }

            if (_openPane != null)
            {
                // The pointer left before the open timer fired, so the pending open is cancelled.
                if ( _openPane.ContentPane.FlyoutState == UnpinnedFlyoutState.Closed )
                {
                    this.StopOpenTimer();

                    return;
                }

                // An active pane's flyout stays open; only an inactive one is scheduled to close.
                if ( _openPane.ContentPane.FlyoutState == UnpinnedFlyoutState.Shown && !_openPane.ContentPane.IsActivePane )
                    this.StartCloseTimer();
            }
        }

        /// <summary>
        /// Mirrors UnpinnedPane_MouseLeave for the flyout's pane, without the sibling handling.
        /// </summary>
        private void ContentPane_MouseLeave(object sender, MouseEventArgs e)         
        {
            if (_openPane != null)
            {
                if (_openPane.ContentPane.FlyoutState == UnpinnedFlyoutState.Closed)
                {
                    this.StopOpenTimer();

                    return;
                }

                if (_openPane.ContentPane.FlyoutState == UnpinnedFlyoutState.Shown && !_openPane.ContentPane.IsActivePane)
                    this.StartCloseTimer();
            }
        }


        private void UnpinnedPane_MouseEnter( object sender, MouseEventArgs e )
        {
			// Hovering opens flyouts only in this hover mode; otherwise a click or the menu is
			// needed.
			if (this.XamDockManager.UnpinnedTabHoverAction == UnpinnedTabHoverAction.Flyout)
			{
                UnpinnedPaneHeader header = (UnpinnedPaneHeader)sender;
                
                if ( _openPane != null )
                {
                    // _openPane is left unchanged here, so the open and close timers below still
                    // act on the current pane while the sibling timer runs.
                    if (_openPane != header)
                    {
                        _siblingPane = header;
                        _siblingTimer.Start();
                    }
                }
                else
                    _openPane = header;

                this.StopCloseTimer();
                this.StartOpenTimer();
			}
        }

        private void ContentPane_MouseEnter( object sender, MouseEventArgs e )
        {
            // Entering the flyout cancels a pending close.
            this.StopCloseTimer();
            this.StartOpenTimer();
        }

        private void OpenTimer_Tick( object sender, EventArgs e )
        {
            // Each timer is stopped in its tick, so it acts once per start.
            this.StopOpenTimer();
            this.OpenPane();
        }

        
        private void CloseTimer_Tick( object sender, EventArgs e )
        {
            this.StopCloseTimer();
            this.ClosePane();
        }

        private void SiblingTimer_Tick( object sender, EventArgs e )
        {
            _siblingTimer.Stop();

            if ( _siblingPane != null )
            {
                // The shown flyout is closed before the sibling's flyout is shown, so one flyout
                // is open at a time.
                if ( _openPane != null && _openPane.ContentPane.FlyoutState == UnpinnedFlyoutState.Shown )
                    _openPane.ContentPane.FlyoutState = UnpinnedFlyoutState.Closed;

                _siblingPane.ContentPane.FlyoutState = UnpinnedFlyoutState.Shown;
                _openPane = _siblingPane;
                _siblingPane = null;
            }
        }

        private void Menu_ItemClicked(object sender, ItemClickedEventArgs e)
        {
            // Menu items are expected to carry a proxy from Panes as their DataContext; other
            // items are ignored.
            UnpinnedContentPaneProxy proxy = e.Item.DataContext as UnpinnedContentPaneProxy;

            if (proxy != null && proxy.PaneHeader != null)
            {
                if (_openPane != null && _openPane != proxy.PaneHeader)
                    _openPane.ContentPane.FlyoutState = UnpinnedFlyoutState.Closed;

                _openPane = proxy.PaneHeader;
                _openPane.ContentPane.FlyoutState = UnpinnedFlyoutState.Shown;
                // The flyout is now shown, so this starts the close timer: it closes after 500 ms
                // unless the pointer enters the pane, because ContentPane_MouseEnter stops that
                // timer.
                StartCloseTimer();
            }
        }
        #endregion //Event Handlers

    }

    /// <summary>
    /// Represents an object in UnpinnedPaneArea's Panes collection
    /// </summary>
    public class UnpinnedContentPaneProxy
    {
        /// <summary>
        /// Gets the UnpinnedPaneHeader
        /// </summary>
        public UnpinnedPaneHeader PaneHeader { get; internal set; }
    }
}
