/*
 * Docking control that keeps panes in several collections. Docked Panes live in a template
 * PanePanel, floating panes open through a FloatingPaneContainer popup, unpinned panes show in
 * edge areas, and closed panes are parked in a "ClosedPanesArea" panel so they stay in the visual
 * tree. Collection-changed handlers set each pane's XamDockManager back-reference, hook key
 * handlers and move panes into or out of the panel, while backup lists let a Reset release panes
 * that the event no longer reports. Drag-and-drop uses DisplayPreview to compute a preview
 * rectangle through a trial measure and arrange, and PerformDockOperation to commit it. Loaded,
 * Unloaded and LayoutUpdated open or close floating panes as the control or its parent becomes
 * visible, and Ctrl-based key handling drives a PaneNavigator. Layouts are saved to and restored
 * from XamDockManagerPersistenceInfo, matching content panes by serialization id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Infragistics.AutomationPeers;
using Infragistics.Controls.Layouts.Primitives;

namespace Infragistics.Controls.Layouts 
{
	/// <summary>
	/// Represents a docking user interface.
	/// </summary>
	[StyleTypedPropertyAttribute( Property = "PreviewIndicatorStyle", StyleTargetType = typeof( Primitives.PreviewIndicator ) )]
	[TemplatePartAttribute( Name = "Panel", Type = typeof( PanePanel ) )]
	[StyleTypedPropertyAttribute( Property = "DockIndicatorStyle", StyleTargetType = typeof( Primitives.DockIndicator ) )]
	[TemplatePartAttribute( Name = "FloatingPanePopup", Type = typeof( Popup ) )]
	
    public class XamDockManager : ContentControl , ICommandTarget, IProvideCustomObjectPersistence
	{
		#region Members

		/// <summary>
		/// Template part "Panel" that hosts the docked panes; it stays null until OnApplyTemplate
		/// finds it, and most code here checks for null before using it.
		/// </summary>
		PanePanel _panel;
		/// <summary>
		/// Docked panes. The Panes getter creates this collection lazily, together with
		/// _backupPanes and the CollectionChanged subscription.
		/// </summary>
		ObservableCollection< PaneBase > _panes;
		/// <summary>
		/// Mirror of _panes kept by Panes_CollectionChanged. A Reset event carries no OldItems, so
		/// on Reset the panes listed here are the ones that lose their XamDockManager reference.
		/// </summary>
		List< PaneBase > _backupPanes;

		/// <summary>
		/// Created lazily by UnpinnedPanesCollection; OnPaneIsPinnedChanged adds content panes to
		/// it or removes them as their IsPinned value changes.
		/// </summary>
		ObservableCollection< ContentPane > _unpinnedPanes;
		/// <summary>
		/// Read-only wrapper exposed as UnpinnedPanes; it is a live view over _unpinnedPanes, so
		/// changes to the inner collection show through it.
		/// </summary>
		ReadOnlyObservableCollection< ContentPane > _unpinnedPanesReadonly;
		/// <summary>
		/// Mirror of _unpinnedPanes that lets a Reset remove the key handlers from panes the event
		/// no longer lists.
		/// </summary>
		List< PaneBase > _backupUnpinnedPanes;

		/// <summary>
		/// Opens and closes floating panes inside the root popup; created once in the constructor
		/// and never replaced.
		/// </summary>
		FloatingPaneContainer _container;

		/// <summary>
		/// Floating panes; FloatingPanesInternal creates this together with its read-only wrapper
		/// and its backup list.
		/// </summary>
		ObservableCollection< PaneBase > _floatingPanes;
		/// <summary>
		/// Null until FloatingPanesInternal has run once; the FloatingPanes getter reads that
		/// property to make sure this wrapper exists.
		/// </summary>
		ReadOnlyCollection<PaneBase> _floatingPanesReadonly;
		List< PaneBase > _backupFloatingPanes;

		/// <summary>
		/// Every pane registered through RegisterPane and not yet unregistered; FindPane and
		/// LoadPanes search this list.
		/// </summary>
		List< PaneBase > _allPanes;
		ReadOnlyCollection<PaneBase> _allPanesReadOnly;

		

		/// <summary>
		/// Template part "ClosedPanesArea" that keeps closed and unpinned panes in the visual tree
		/// while they are not shown anywhere else.
		/// </summary>
		Panel _closedPanesPanel;
		/// <summary>
		/// Closed panes, kept whether or not a template has been applied, so OnApplyTemplate can
		/// place them in a newly found closed-panes panel.
		/// </summary>
		List< PaneBase > _closedPanes;
		ReadOnlyCollection< PaneBase > _closedPanesReadOnly;

		/// <summary>
		/// Ordered list of content panes. The ActivePane setter moves a listed pane to index 0 when
		/// it becomes active and appends an unlisted one; RegisterPane puts an already active pane
		/// at index 0.
		/// </summary>
		ObservableCollection< ContentPane > _toolWindowContentPanes;

		/// <summary>
		/// Backing field of ActivePane; in this class it is written only through that setter.
		/// </summary>
		ContentPane _activePane;

		/// <summary>
		/// Keyboard navigator over the panes; its key events go to the same handlers as this
		/// control's.
		/// </summary>
		PaneNavigator _navigator;

		#endregion //Members

		#region Constructor

		/// <summary>
		/// Creates a new instance of the type Infragistics.Controls.Layouts.XamDockManager.
		/// </summary>
		public XamDockManager()
		{
			// The default style is looked up under this type's own key.
			DefaultStyleKey = typeof( XamDockManager );

			if ( DesignerProperties.GetIsInDesignMode( this ) )
			{
				new Infragistics.Controls.Menus.XamMenuItem();
			}

			// The closed-pane list and its read-only wrapper are created eagerly, unlike the other
			// collections, so ClosedPanes never returns null.
			_closedPanes = new List<PaneBase>();
			_closedPanesReadOnly = new ReadOnlyCollection<PaneBase>( _closedPanes );

			_container = new FloatingPaneContainer();
			// The navigator gets a back-reference to this manager through its XamDockManger
			// property.
			_navigator = new PaneNavigator() { XamDockManger = this };

			// Passing true for handledEventsToo lets this control see key presses that child panes
			// have already marked handled, so the navigator shortcuts work anywhere inside it.
			AddHandler( XamDockManager.KeyDownEvent, new KeyEventHandler( XamDockManager_KeyDown ), true );
			AddHandler( XamDockManager.KeyUpEvent, new KeyEventHandler( XamDockManager_KeyUp ), true );

			// The navigator gets the same two handlers, so keys pressed while it has focus still
			// drive navigation.
			_navigator.AddHandler( PaneNavigator.KeyDownEvent, new KeyEventHandler( XamDockManager_KeyDown ), true );
			_navigator.AddHandler( PaneNavigator.KeyUpEvent, new KeyEventHandler( XamDockManager_KeyUp ), true );

			// Mouse presses are seen even when already handled, so a click anywhere inside the
			// control can hide the navigator.
			AddHandler( XamDockManager.MouseLeftButtonDownEvent, new MouseButtonEventHandler( XamDockManager_MouseLeftButtonDown ), true );

			this.Loaded += new RoutedEventHandler( XamDockManager_Loaded );
			this.Unloaded += new RoutedEventHandler( XamDockManager_Unloaded );

			// Removing before adding leaves exactly one subscription. The Loaded handler uses the
			// same pattern, so a reload never doubles the handler.
			this.LayoutUpdated -= new EventHandler( XamDockManager_LayoutUpdated );
			this.LayoutUpdated += new EventHandler( XamDockManager_LayoutUpdated );
		}

		#endregion //Constructor

		#region Overrides

		/// <summary>
		/// Builds the visual tree for the control when a new template is applied.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Method is as in parent." )]
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Panes in the previous closed-panes panel are detached first because an element can
			// have only one parent and they are about to be added to the new panel.
			if ( _closedPanesPanel != null )
				_closedPanesPanel.Children.Clear();

			_closedPanesPanel = GetTemplateChild( "ClosedPanesArea" ) as Panel;
			if ( _closedPanesPanel != null )
			{
				// PreparePaneToBeClosed runs on each closed pane before it is parked in the new
				// panel.
				foreach ( PaneBase pane in _closedPanes )
				{
					pane.PreparePaneToBeClosed();
					_closedPanesPanel.Children.Add( pane );
				}
			}

			Popup floatingPanePopup = GetTemplateChild( "FloatingPanePopup" ) as Popup;
			if ( floatingPanePopup != null )
			{
				// The template's popup becomes the root popup into which floating panes are
				// opened.
				PaneContainer.UpdateRootPopup( floatingPanePopup );
			}

			// OpenPane does nothing while IsLoaded is false, so if the template is applied before
			// Loaded these calls are skipped and the Loaded handler opens the floating panes
			// instead.
			if ( this.FloatingPanes.Count > 0 )
			{
				foreach ( PaneBase pane in this.FloatingPanes )
				{
					OpenPane( pane );
				}
			}

			// Docked panes are detached from the previous panel for the same single-parent reason
			// as the closed panes above.
			if ( _panel != null )
				_panel.Children.Clear();

            _panel = GetTemplateChild( "Panel" ) as PanePanel;
            if ( _panel != null )
			{
                // The panel gets a back-reference to this manager.
                _panel.XamDockManager = this;

				List<PaneBase> panesNeedAdding = new List<PaneBase>();

                foreach ( PaneBase pane in this.Panes )
                {
                    // Each docked pane records a Dock backup before it is placed.
                    pane.BackupPane( PaneState.Dock );
					// Panes that cannot be placed in the panel are gathered and removed from Panes
					// after the loop, since removing them inside the foreach would change the
					// collection while it is being enumerated.
					if ( !pane.CanPaneBeAddedToContainer )
					{
						panesNeedAdding.Add( pane );
						continue;
					}

                    _panel.Children.Add( pane );
				}

				foreach ( PaneBase pane in panesNeedAdding )
				{
					// Each removal raises Panes_CollectionChanged, which takes the pane out of the
					// panel and out of _backupPanes.
					this.Panes.Remove( pane );
				}
			}

			// The edge areas are brought in line with the unpinned panes present after the new
			// template is applied.
			this.EnsureVisualStates();
		}

		/// <summary>
		/// Indicates when the size of the layout allocated by the parent is 
		/// specified by the user.
		/// </summary>
		protected override Size ArrangeOverride( Size finalSize )
		{
			// Every arrange pass hides an open navigator before layout continues.
			if ( _navigator.IsOpen )
				_navigator.Hide( true );

			return base.ArrangeOverride( finalSize );
		}

		/// <summary>
		/// Called when the Content property changes.
		/// </summary>
		/// <param name="oldContent">The old value of the Content property.</param>
		/// <param name="newContent">The new value of the Content property.</param>
		protected override void OnContentChanged( object oldContent, object newContent )
		{
			base.OnContentChanged( oldContent, newContent );

			//So DockManager can set the focus at the document area
			PaneBase pane = newContent as PaneBase;
			// Only PaneBase content gets the back-reference; content of any other type is left as
			// it is.
			if ( pane != null )
			{
				pane.XamDockManager = this;
			}
		}

		#endregion //Overrides

		#region Overrides of Control

		/// <summary>
		/// Returns class-specific System.Windows.Automation.Peers.AutomationPeer subclass to
		/// associate with the infragistic control.
		/// </summary>
		/// <returns>The object to associate with the control.</returns>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new XamDockManagerAutomationPeer( this );
		}

		#endregion // Overrides of Control

		#region Properties

		#region Public Properties

		#region Panes
		/// <summary>
		/// A collection of panes.
		/// </summary>
		public ObservableCollection<PaneBase> Panes
		{
			get
			{
				// The collection, its backup list and the CollectionChanged subscription are
				// created together, so Panes_CollectionChanged can rely on _backupPanes being
				// non-null.
				if ( _panes == null )
				{
					_panes = new ObservableCollection<PaneBase>();
					_backupPanes = new List<PaneBase>();
					_panes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler( Panes_CollectionChanged );
				}
				return _panes;
			}
		}
		#endregion //Panes

		#region ActivePane
		/// <summary>
		/// The content pane that is currently active.
		/// </summary>
		[BrowsableAttribute( false )]
		public ContentPane ActivePane 
		{
			get
			{
				return _activePane;
			}
			set
			{
				// Assigning the pane that is already active skips the change events entirely; the
				// else branch only calls OnIsActiveChanged on it again.
				if ( _activePane != value )
				{
					// OnActivePaneChanging returns true when a handler cancels, and then nothing
					// changes, not even the navigator.
					if ( !OnActivePaneChanging( _activePane, value ) )
					{
						if ( _navigator.IsOpen )
							_navigator.Hide( true );

						// The previous pane is kept so both panes can refresh their states and
						// both can be passed to ActivePaneChanged.
						ContentPane prevPane = _activePane;
						_activePane = value;

						// The previous pane, its tab header and every container found by walking
						// OwnerPane up to null refresh their visual states.
						if ( prevPane != null )
						{
							if ( prevPane.TabPaneHeader != null )
								prevPane.TabPaneHeader.EnsureVisualStates();
							prevPane.EnsureVisualStates( false );
							ContainerPane parent = prevPane.OwnerPane;
							while ( parent != null )
							{
								parent.EnsureVisualStates( false );
								parent = parent.OwnerPane;
							}

							prevPane.OnIsActiveChanged();
						}

						if ( _activePane != null )
						{
							if ( _activePane.TabPaneHeader != null )
							{
								_activePane.TabPaneHeader.EnsureVisualStates();
							}

							_activePane.EnsureVisualStates( false );

							ContainerPane parent = _activePane.OwnerPane;
							// When the direct owner is a TabGroupPane, the new active pane is also
							// made its group's selected pane.
							TabGroupPane tg = parent as TabGroupPane;
							if ( tg != null )
							{
								tg.SelectedPane = _activePane;
							}

							while ( parent != null )
							{
								parent.EnsureVisualStates( false );
								parent = parent.OwnerPane;
							}

							// A listed pane is removed and reinserted at index 0; a pane not yet
							// in the list is appended at the end.
							if ( this.ToolWindowContentPanes.Contains( _activePane ) )
							{
								this.ToolWindowContentPanes.Remove( _activePane );
								this.ToolWindowContentPanes.Insert( 0, _activePane );
							}
							else
								this.ToolWindowContentPanes.Add( _activePane );

							_activePane.OnIsActiveChanged();
						}
						else
						{
							// With no active pane, focus goes back to the dock manager itself.
							Focus();
						}

						// ActivePaneChanged is raised last, after the visual states, the
						// tool-window order and OnIsActiveChanged have all been updated.
						OnActivePaneChanged( prevPane, value );
					}
				}
				else if ( _activePane != null )
				{
					_activePane.OnIsActiveChanged();
				}
			}
		}
		#endregion //ActivePane

		#region UnpinnedPanes
		/// <summary>
		/// A collection of all the unpinned panes. These panes also are included in the Panes property or in the FloatingPanes collection - depends on the current state.
		/// </summary>
		[BrowsableAttribute( false )]
		public ReadOnlyObservableCollection<ContentPane> UnpinnedPanes
		{
			get
			{
				// The wrapper is built on first read over UnpinnedPanesCollection, which creates
				// the inner collection if it is needed.
				if ( _unpinnedPanesReadonly == null )
				{
					_unpinnedPanesReadonly = new ReadOnlyObservableCollection<ContentPane>( this.UnpinnedPanesCollection );
				}
				return _unpinnedPanesReadonly;
			}
		}
		#endregion //UnpinnedPanes

		#region PreviewIndicatorStyle
		/// <summary>
		/// Gets or sets the style for the preview indicator.
		/// </summary>
		/// <seealso cref="PreviewIndicatorStyleProperty"/>
		public Style PreviewIndicatorStyle
		{
			get
			{
				return ( Style )GetValue( XamDockManager.PreviewIndicatorStyleProperty );
			}
			set
			{
				SetValue( XamDockManager.PreviewIndicatorStyleProperty, value );
			}
		}

		/// <summary>
		/// Identifies the <see cref="PreviewIndicatorStyle"/> dependency property
		/// </summary>
		public static readonly DependencyProperty PreviewIndicatorStyleProperty = DependencyProperty.Register( "PreviewIndicatorStyle", typeof( Style ), typeof( XamDockManager ), new PropertyMetadata( new PropertyChangedCallback( XamDockManager.PreviewIndicatorStyleChanged ) ) );

		private static void PreviewIndicatorStyleChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e )
		{
			// Property change callback
		}
		#endregion //PreviewIndicatorStyle

		#region DockIndicatorStyle
		/// <summary>
		/// Gets or sets the style for the dock indicator.
		/// </summary>
		/// <seealso cref="DockIndicatorStyleProperty"/>
		public Style DockIndicatorStyle
		{
			get
			{
				return ( Style )GetValue( XamDockManager.DockIndicatorStyleProperty );
			}
			set
			{
				SetValue( XamDockManager.DockIndicatorStyleProperty, value );
			}
		}

		/// <summary>
		/// Identifies the <see cref="DockIndicatorStyle"/> dependency property
		/// </summary>
		public static readonly DependencyProperty DockIndicatorStyleProperty = DependencyProperty.Register( "DockIndicatorStyle", typeof( Style ), typeof( XamDockManager ), new PropertyMetadata( new PropertyChangedCallback( XamDockManager.DockIndicatorStyleChanged ) ) );

		private static void DockIndicatorStyleChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e )
		{
			// Property change callback
		}
		#endregion //DockIndicatorStyle

		#region FloatingPanes
		/// <summary>
		/// A collection of all the panes that are in floating state. These panes are not included in the Panes property.
		/// </summary>
		[BrowsableAttribute( false )]
		public ReadOnlyCollection< PaneBase > FloatingPanes
		{
			get
			{
				// Reading FloatingPanesInternal creates the collection and assigns
				// _floatingPanesReadonly as a side effect, so this getter never returns null.
				if ( _floatingPanesReadonly == null )
				{
					ObservableCollection< PaneBase > col = this.FloatingPanesInternal;
				}
				return _floatingPanesReadonly;
			}
		}
		#endregion FloatingPanes

		#region ContentAreaMinWidth
		/// <summary>
		/// Gets or sets the minimum width of the content area. Default is 50.
		/// </summary>
		public double ContentAreaMinWidth
		{
			get
			{
				return ( double )this.GetValue( XamDockManager.ContentAreaMinWidthProperty );
			}
			set
			{
				this.SetValue( XamDockManager.ContentAreaMinWidthProperty, value );
			}
		}

		/// <summary>
		/// Identifies the <see cref="ContentAreaMinWidth"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ContentAreaMinWidthProperty = DependencyProperty.Register( "ContentAreaMinWidth", typeof( double ), typeof( XamDockManager ), new PropertyMetadata( ( double )50, new PropertyChangedCallback( XamDockManager.ContentAreaMinWidthChanged ) ) );

		private static void ContentAreaMinWidthChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e )
		{
			// A new minimum only asks the pane panel to re-measure; if no template panel exists
			// yet, nothing happens.
			XamDockManager manager = ( XamDockManager )obj;
			manager.InvalidatePanes();
		}
		#endregion //ContentAreaMinWidth

		#region ContentAreaMinHeight
		/// <summary>
		/// Gets or sets the minimum height of the content area. Default is 50.
		/// </summary>
		public double ContentAreaMinHeight
		{
			get
			{
				return ( double )this.GetValue( XamDockManager.ContentAreaMinHeightProperty );
			}
			set
			{
				this.SetValue( XamDockManager.ContentAreaMinHeightProperty, value );
			}
		}

		/// <summary>
		/// Identifies the <see cref="ContentAreaMinHeight"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ContentAreaMinHeightProperty = DependencyProperty.Register( "ContentAreaMinHeight", typeof( double ), typeof( XamDockManager ), new PropertyMetadata( ( double )50, new PropertyChangedCallback( XamDockManager.ContentAreaMinHeightChanged ) ) );

		private static void ContentAreaMinHeightChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e )
		{
			// Same as the width callback: the panel is re-measured when it exists.
			XamDockManager manager = ( XamDockManager )obj;
			manager.InvalidatePanes();
		}
		#endregion //ContentAreaMinHeight

		#region ClosedPanes
		/// <summary>
		/// A collection of all the panes that are currently hidden.
		/// </summary>
		[BrowsableAttribute( false )]
		public ReadOnlyCollection< PaneBase > ClosedPanes
		{
			get
			{
				// Live read-only view over _closedPanes, so it reflects later registrations.
				return _closedPanesReadOnly;
			}
		}
		#endregion //ClosedPanes

		#region CurrentFlyoutPane
		/// <summary>
		/// A single shared flyout area instance that is used by the DockManager to flyout unpinned panes.
		/// </summary>
		[BrowsableAttribute( false )]
		public ContentPane CurrentFlyoutPane
		{
			get
			{
				// Returns the first unpinned pane, in UnpinnedPanes order, whose FlyoutState is
				// Shown, or null when none is; it scans the list on every read.
				foreach ( ContentPane pane in this.UnpinnedPanes )
				{
					if ( pane.FlyoutState == UnpinnedFlyoutState.Shown )
						return pane;
				}

				return null;
			}
		}
		#endregion //CurrentFlyoutPane

		#region PinBehavior
		/// <summary>
		/// Gets or sets a value indicating how the dock manager should handle the IsPinned property of content panes after you programmatically change the pane location on runtime.
		/// </summary>
		/// <remarks>
		/// 	<para class="body">
		/// If you move a pinned content pane programmatically in the docking area and you set <b>PinBehavior</b> to AllPanes the moved content pane will become unpinned 
		/// otherwise it will remain pinned if you use DocumentPanesOnly.
		/// </para>
		/// </remarks>
		/// <seealso cref="P:PinBehaviorProperty"/>
		public PaneActionBehavior PinBehavior
		{
			get
			{
				return ( PaneActionBehavior )this.GetValue( XamDockManager.PinBehaviorProperty );
			}
			set
			{
				this.SetValue( XamDockManager.PinBehaviorProperty, value );
			}
		}

		/// <summary>
		/// Identifies the <see cref="PinBehavior"/> dependency property
		/// </summary>
		public static readonly DependencyProperty PinBehaviorProperty = DependencyProperty.Register( "PinBehavior", typeof( PaneActionBehavior ), typeof( XamDockManager ), new PropertyMetadata( PaneActionBehavior.AllPanes, new PropertyChangedCallback( XamDockManager.PinBehaviorChanged ) ) );

		private static void PinBehaviorChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e )
		{
			// Property change callback
		}
		#endregion //PinBehavior

		#region UnpinnedTabHoverAction
		/// <summary>
		/// Gets or sets a value indicating what action to perform when mouse hover unpinned tab items.
		/// </summary>
		/// <seealso cref="P:UnpinnedTabHoverActionProperty"/>
		public UnpinnedTabHoverAction UnpinnedTabHoverAction
		{
			get
			{
				return ( UnpinnedTabHoverAction )this.GetValue( XamDockManager.UnpinnedTabHoverActionProperty );
			}
			set
			{
				this.SetValue( XamDockManager.UnpinnedTabHoverActionProperty, value );
			}
		}

		/// <summary>
		/// Identifies the <see cref="UnpinnedTabHoverAction"/> dependency property
		/// </summary>
		public static readonly DependencyProperty UnpinnedTabHoverActionProperty = DependencyProperty.Register( "UnpinnedTabHoverAction", typeof( UnpinnedTabHoverAction ), typeof( XamDockManager ), new PropertyMetadata( UnpinnedTabHoverAction.Flyout, new PropertyChangedCallback( XamDockManager.UnpinnedTabHoverActionChanged ) ) );

		private static void UnpinnedTabHoverActionChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e )
		{
			// Property change callback
		}
		#endregion //UnpinnedTabHoverAction

		#region MaximizeType
		/// <summary>
		/// Gets or sets a value indicating what the maximize state should affect.
		/// </summary>
		/// <seealso cref="P:MaximizeTypeProperty"/>
		public MaximizeType MaximizeType
		{
			get
			{
				return ( MaximizeType )this.GetValue( XamDockManager.MaximizeTypeProperty );
			}
			set
			{
				this.SetValue( XamDockManager.MaximizeTypeProperty, value );
			}
		}

		/// <summary>
		/// Identifies the <see cref="MaximizeType"/> dependency property
		/// </summary>
		public static readonly DependencyProperty MaximizeTypeProperty = DependencyProperty.Register( "MaximizeType", typeof( MaximizeType ), typeof( XamDockManager ), new PropertyMetadata( MaximizeType.DockManager, new PropertyChangedCallback( XamDockManager.MaximizeTypeChanged ) ) );

		private static void MaximizeTypeChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e )
		{
			// Property change callback
		}
		#endregion //MaximizeType

		#region DocumentContentHost
		/// <summary>
		/// Returns the DocumentContentHost object.
		/// </summary>
		[BrowsableAttribute( false )]
		public DocumentContentHost DocumentContentHost { get; protected internal set; }

		#endregion //DocumentContentHost

		#endregion //Public Properties

		#region Protected/Internal Properties

		#region PaneContainer
		/// <summary>
		/// Returns the container that contains the floating panes.
		/// </summary>
		protected internal FloatingPaneContainer PaneContainer
		{
			get
			{
				// Created in the constructor, so this is never null.
				return _container;
			}
		}
		#endregion //PaneContainer

		#region Panel
		/// <summary>
		/// Template part exposed to panes; null before OnApplyTemplate or when the template has no
		/// PanePanel named "Panel".
		/// </summary>
		protected internal PanePanel Panel
		{
			get
			{
				return _panel;
			}
		}
		#endregion //Panel

		#region UnpinnedPanesCollection
		/// <summary>
		/// Mutable list behind UnpinnedPanes. The getter creates it with its handler and
		/// _backupUnpinnedPanes on first use, so code here reaches it through this property rather
		/// than through the field.
		/// </summary>
		protected ObservableCollection<ContentPane> UnpinnedPanesCollection
		{
			get
			{
				if ( _unpinnedPanes == null )
				{
					_unpinnedPanes = new ObservableCollection<ContentPane>();
					_unpinnedPanes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler( UnpinnedPanes_CollectionChanged );
					_backupUnpinnedPanes = new List<PaneBase>();
				}
				return _unpinnedPanes;
			}
		}
		#endregion //UnpinnedPanesCollection

		#region FloatingPanesInternal
		/// <summary>
		/// Mutable floating collection; FloatingPanes exposes only the read-only view of it.
		/// </summary>
		protected internal ObservableCollection<PaneBase> FloatingPanesInternal
		{
			get
			{
				if ( _floatingPanes == null )
				{
					_floatingPanes = new ObservableCollection<PaneBase>();
					_floatingPanes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler( FloatingPanes_CollectionChanged );
					_floatingPanesReadonly = new ReadOnlyCollection<PaneBase>( _floatingPanes );
					_backupFloatingPanes = new List<PaneBase>();
				}
				return _floatingPanes;
			}
		}
		#endregion FloatingPanesInternal

		#region AllPanesInternal
		/// <summary>
		/// The list and its read-only wrapper are created together on first use.
		/// </summary>
		protected List<PaneBase> AllPanesInternal
		{
			get
			{
				if ( _allPanes == null )
				{
					_allPanes = new List<PaneBase>();
					_allPanesReadOnly = new ReadOnlyCollection<PaneBase>( _allPanes );
				}
				return _allPanes;
			}
		}
		#endregion AllPanesInternal

		#region ToolWindowContentPanes
		/// <summary>
		/// Created empty on first use; RegisterPane, UnregisterPane, the closed-pane methods and
		/// the ActivePane setter keep it up to date.
		/// </summary>
		protected internal ObservableCollection<ContentPane> ToolWindowContentPanes
		{
			get
			{
				if ( _toolWindowContentPanes == null )
				{
					_toolWindowContentPanes = new ObservableCollection<ContentPane>();
				}
				return _toolWindowContentPanes;
			}
		}
		#endregion //ToolWindowContentPanes

		#region PaneNavigator
		protected PaneNavigator PaneNavigator
		{
			get
			{
				return _navigator;
			}
		}
		#endregion //PaneNavigator

		#region AllPanes
		/// <summary>
		/// Returns a read-only collection of panes that are shown by the docking manager (Panes + ClosedPanes + FloatingPanes + UnpinnedPanes).
		/// </summary>
		protected internal ReadOnlyCollection<PaneBase> AllPanes
		{
			// Reading AllPanesInternal creates _allPanesReadOnly as a side effect, so this getter
			// never returns null.
			get
			{
				if ( _allPanesReadOnly == null )
				{
					List<PaneBase> all = AllPanesInternal;
				}
				return _allPanesReadOnly;
			}
		}
		#endregion //AllPanes

		#endregion //Protected/Internal Properties

		#region Private Properties
		/// <summary>
		/// Set to true by Loaded and when the parent becomes visible, and to false by Unloaded and
		/// when the parent collapses; OpenPane and OpenUnpinnedPane do nothing while it is false.
		/// </summary>
		internal bool IsLoaded { get; set; }

		#endregion //Private Properties

		#endregion //Properties

		#region Methods

		#region Public Methods

		#region InvalidatePanes
		/// <summary>
		/// Invalidates the measurement of the panes.
		/// </summary>
        /// <seealso cref="P:Infragistics.Controls.Layouts.XamDockManager.ContentAreaMinWidth"/>
        /// <seealso cref="P:Infragistics.Controls.Layouts.XamDockManager.ContentAreaMinHeight"/>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "False positive." )]
		public void InvalidatePanes()
		{
			// Nothing happens before a template panel exists.
			if ( _panel != null )
				_panel.InvalidateMeasure();
		}
		#endregion //InvalidatePanes

		#region FindPane

		/// <summary>
		/// Finds a particular pane from its name.
		/// </summary>
		/// <seealso cref="P:Infragistics.Controls.Layouts.PaneBase.Name"/>
		public PaneBase FindPane( string name )
		{
			// Linear search in registration order that returns the first registered pane with a
			// matching Name, or null; panes that were never registered are not found.
			foreach ( PaneBase pane in this.AllPanesInternal )
			{
				if ( pane.Name == name )
					return pane;
			}
			return null;
		}

		#endregion //FindPane

		#endregion //Public Methods

		#region Protected Methods

		#region EnsureVisualStates
		protected virtual void EnsureVisualStates()
		{
			// With no unpinned panes, all four edge areas go to their Hidden state.
			if ( this.UnpinnedPanesCollection.Count == 0 )
			{
				VisualStateManager.GoToState( this, "TopHidden", true );
				VisualStateManager.GoToState( this, "BottomHidden", true );
				VisualStateManager.GoToState( this, "LeftHidden", true );
				VisualStateManager.GoToState( this, "RightHidden", true );
			}
			else
			{
				// An edge becomes visible when at least one unpinned pane's Location names it. For
				// example, two panes at Left and one at Bottom give LeftVisible, TopHidden,
				// BottomVisible and RightHidden; a Location that is none of the four edges sets no
				// flag.
				bool top = false;
				bool left = false;
				bool bottom = false;
				bool right = false;

				foreach ( ContentPane pane in this.UnpinnedPanesCollection )
				{
					switch ( pane.Location )
					{
						case XamDockLocation.Top:
							top = true;
							break;

						case XamDockLocation.Left:
							left = true;
							break;

						case XamDockLocation.Bottom:
							bottom = true;
							break;

						case XamDockLocation.Right:
							right = true;
							break;
					}
				}

				if ( left )
				{
					VisualStateManager.GoToState( this, "LeftVisible", true );
				}
				else
				{
					VisualStateManager.GoToState( this, "LeftHidden", true );
				}

				if ( top )
				{
					VisualStateManager.GoToState( this, "TopVisible", true );
				}
				else
				{
					VisualStateManager.GoToState( this, "TopHidden", true );
				}

				if ( bottom )
				{
					VisualStateManager.GoToState( this, "BottomVisible", true );
				}
				else
				{
					VisualStateManager.GoToState( this, "BottomHidden", true );
				}

				if ( right )
				{
					VisualStateManager.GoToState( this, "RightVisible", true );
				}
				else
				{
					VisualStateManager.GoToState( this, "RightHidden", true );
				}
			}
		}
		#endregion //EnsureVisualStates

		#region RegisterPane
		/// <summary>
		/// Registers a pane with the dock manager.
		/// </summary>
		protected internal virtual void RegisterPane( PaneBase pane )
		{
			// Registering the same pane twice still leaves a single entry.
			if ( !AllPanesInternal.Contains( pane ) )
				AllPanesInternal.Add( pane );

			ContentPane cp = pane as ContentPane;
			if ( cp != null && !this.ToolWindowContentPanes.Contains( cp ) )
			{
				// A pane that is already active goes to the front of the tool-window order; any
				// other pane is appended.
				if ( cp.IsActivePane )
					this.ToolWindowContentPanes.Insert( 0, cp );
				else
					this.ToolWindowContentPanes.Add( cp );
			}
		}
		#endregion //RegisterPane

		#region UnregisterPane
		/// <summary>
		/// Unregisters pane from the dock manager.
		/// </summary>
		protected internal virtual void UnregisterPane( PaneBase pane )
		{
			// Removes the pane from both the registry and the tool-window list; a pane missing
			// from either list is skipped.
			if ( AllPanesInternal.Contains( pane ) )
				AllPanesInternal.Remove( pane );

			ContentPane cp = pane as ContentPane;
			if ( cp != null && this.ToolWindowContentPanes.Contains( cp ) )
				this.ToolWindowContentPanes.Remove( cp );
		}
		#endregion //UnregisterPane

		#region InsertPane
		/// <summary>
		/// Inserts pane relative to another pane.
		/// </summary>
		protected internal virtual void InsertPane( PaneBase draggedPane, XamDockLocation location, bool before )
		{
			// Every pane in the dragged tree records a Float backup before it is docked.
			List<PaneBase> allpanes = draggedPane.GetAllPanes();

			foreach ( PaneBase pane in allpanes )
			{
				pane.BackupPane( PaneState.Float );
			}

			if ( this != null && draggedPane != null )
			{
				// The floating flag is cleared with the silent setter, and the location is set
				// before the pane is added to Panes.
				draggedPane.SetIsFloatingSilently( false );
				draggedPane.Location = location;

				// before places the pane at index 0 of Panes; otherwise it is appended. Either
				// insertion raises Panes_CollectionChanged, which puts the pane into the panel.
				if ( before )
				{
					this.Panes.Insert( 0, draggedPane );
				}
				else
				{
					this.Panes.Add( draggedPane );
				}

				draggedPane.InvalidatePanes();
			}
		}
		#endregion //InsertPane

		#region InsertPanePreview
		/// <summary>
		/// Previews the bounding rectangle of the dragged pane if inserted at the specified location.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes", MessageId = "System.Collections.ObjectModel.ObservableCollection`1<Infragistics.Controls.Layouts.PaneBase>", Justification = "The type have to be observable since it is used in a method that validates infragistics rules." )]
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3", Justification = "Parameter is checked." )]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "SR.CreateDockableArea(XamDockManager, XamDockLocation)")]
		protected internal virtual Rect InsertPanePreview( PaneBase draggedPane, XamDockLocation location, bool before )
		{
			//In FrameworkElement.LayoutOverride method the children that will be measured and arranged are the direct child collection of the PanePannel
			//The items of the Panes collection are build from the customers. Since we can have IsPinned false that will require us to move the pane into a silding areas (top, bottom, left right)
			//We need first to remove the pane from the PanePanel, change it location (top, bottom, left, right) and then re-add it to the panel
			ObservableCollection<PaneBase> panes = new ObservableCollection<PaneBase>();
			// The trial layout works on a copy of Panes, so the dragged pane is never added to the
			// real collection or to the panel during a preview.
			foreach ( PaneBase pane in this.Panes )
			{
				panes.Add( pane );
			}

			if ( before )
			{
				panes.Insert( 0, draggedPane );
			}
			else
			{
				panes.Add( draggedPane );
			}

			// The preview is sized against the panel's current actual size, so it needs the
			// template panel to exist.
			Size availableSize = new Size( this.Panel.ActualWidth, this.Panel.ActualHeight );

			// Width, Height, Location and DockSize are saved here so the trial below can change
			// them and then put them back.
			double width = draggedPane.Width;
			double height = draggedPane.Height;

			XamDockLocation dockLocation = draggedPane.Location;
			Size dockSize = draggedPane.DockSize;

			// A NaN size and a zero DockSize let the panel size the dragged pane from the trial
			// location alone.
			draggedPane.Height = draggedPane.Width = Double.NaN;
			draggedPane.Location = location;
			draggedPane.DockSize = new Size( 0, 0 );

			// The measure pass runs on the copied list, which includes the dragged pane.
			this.Panel.CalculateMeasureSize( panes, availableSize, true ); //we can pass this since this method should be called for panes with flexiable size

			// Width and Height are restored after measuring, but Location and DockSize stay at the
			// trial values until the arrange pass has used them.
			draggedPane.Width = width;
			draggedPane.Height = height;

			//arrange
			Dictionary< UIElement, Rect > elementBounds = this.Panel.CalculateArrangeSize( availableSize, panes, true );
			// The dragged pane's own location and dock size are restored once the bounds have been
			// computed.
			draggedPane.Location = dockLocation;
			draggedPane.DockSize = dockSize;


			// The bounds the trial arrange gave the dragged pane, in panel coordinates.
			Rect rect = elementBounds[ draggedPane ];

			if ( !rect.IsEmpty )
			{
				// Only the origin is moved into root coordinates and the size is kept. For
				// example, (10, 0) in a panel whose origin lies at (100, 40) on the root becomes
				// (110, 40).
				Point p = Panel.TransformToVisual( null ).Transform( new Point( rect.X, rect.Y ) );
				rect.X = p.X;
				rect.Y = p.Y;
			}
			return rect;
		}
		#endregion //InsertPanePreview

		#region PerformDockingOperation
		/// <summary>
		/// Performs dock operation.
		/// </summary>
		protected internal void PerformDockOperation( IProvideDockType ipdt, PaneBase draggedPane )
		{
			// The indicator must supply a DockType, because reading Value on an empty nullable
			// throws.
			DockType dockType = ipdt.DockType.Value;

			// Every pane in the dragged tree forgets its previous container and records a Float
			// backup; InsertPane records that backup again for the same panes.
			List<PaneBase> allpanes = draggedPane.GetAllPanes();
			foreach ( PaneBase pane in allpanes )
			{
				pane.PreviousContainerPane = null;
				pane.BackupPane( PaneState.Float );
			}

			XamDockLocation? location = null;
			// Split cases append the pane to Panes and Insert cases put it at index 0, each for
			// its own edge; location is kept so the whole tree can be updated afterwards.
			switch ( dockType )
			{
				case DockType.SplitTop:
					InsertPane( draggedPane, XamDockLocation.Top, false );
					location = XamDockLocation.Top;
					break;

				case DockType.SplitBottom:
					InsertPane( draggedPane, XamDockLocation.Bottom, false );
					location = XamDockLocation.Bottom;
					break;

				case DockType.SplitLeft:
					InsertPane( draggedPane, XamDockLocation.Left, false );
					location = XamDockLocation.Left;
					break;

				case DockType.SplitRight:
					InsertPane( draggedPane, XamDockLocation.Right, false );
					location = XamDockLocation.Right;
					break;

				case DockType.InsertTop:
					InsertPane( draggedPane, XamDockLocation.Top, true );
					location = XamDockLocation.Top;
					break;

				case DockType.InsertBottom:
					InsertPane( draggedPane, XamDockLocation.Bottom, true );
					location = XamDockLocation.Bottom;
					break;

				case DockType.InsertLeft:
					InsertPane( draggedPane, XamDockLocation.Left, true );
					location = XamDockLocation.Left;
					break;

				case DockType.InsertRight:
					InsertPane( draggedPane, XamDockLocation.Right, true );
					location = XamDockLocation.Right;
					break;

				// A tab drop makes a new TabGroupPane in the document host and moves every content
				// pane of the dragged tree into it. Without a DocumentContentHost the drop does
				// nothing, and location stays null.
				case DockType.Tab:

					if ( this.DocumentContentHost != null )
					{
						TabGroupPane tg = new TabGroupPane();
						this.DocumentContentHost.Panes.Add( tg );

						List<ContentPane> cpPanes = draggedPane.GetAllContentPanes( draggedPane, true );
						foreach ( ContentPane cp in cpPanes )
						{
							cp.SetIsFloatingSilently( false );
							tg.Panes.Add( cp );
						}
					}

					break;
			}
			// Every pane in the tree takes the docking location, not only the root. For example,
			// SplitLeft on a group that holds two content panes sets Left on all three.
			if ( location != null )
			{
				foreach ( PaneBase pane in allpanes )
				{
					pane.Location = location.Value;
				}
			}
		}
		#endregion //PerformDockingOperation

		#region DisplayPreview
		/// <summary>
		/// Displays preview indicator.
		/// </summary>
		protected internal Rect DisplayPreview( IProvideDockType ipdt, PaneBase draggedPane )
		{
			// Follows PerformDockOperation case by case but only computes a rectangle; Rect.Empty
			// comes back for a tab drop without a host and for any dock type not listed.
			DockType dockType = ipdt.DockType.Value;
			Rect rect = Rect.Empty;

			switch ( dockType )
			{
				case DockType.SplitTop:
					rect = InsertPanePreview( draggedPane, XamDockLocation.Top, false );
					break;

				case DockType.SplitBottom:
					rect = InsertPanePreview( draggedPane, XamDockLocation.Bottom, false );
					break;

				case DockType.SplitLeft:
					rect = InsertPanePreview( draggedPane, XamDockLocation.Left, false );
					break;

				case DockType.SplitRight:
					rect = InsertPanePreview( draggedPane, XamDockLocation.Right, false );
					break;

				case DockType.InsertTop:
					rect = InsertPanePreview( draggedPane, XamDockLocation.Top, true );
					break;

				case DockType.InsertBottom:
					rect = InsertPanePreview( draggedPane, XamDockLocation.Bottom, true );
					break;

				case DockType.InsertLeft:
					rect = InsertPanePreview( draggedPane, XamDockLocation.Left, true );
					break;

				case DockType.InsertRight:
					rect = InsertPanePreview( draggedPane, XamDockLocation.Right, true );
					break;

				case DockType.Tab:

					if ( this.DocumentContentHost != null )
					{
						// A tab preview covers the document host's layout slot, with its origin
						// moved to the host's position on the root.
						rect = LayoutInformation.GetLayoutSlot( this.DocumentContentHost );
						if ( !rect.IsEmpty )
						{
							Point p = DocumentContentHost.TransformToVisual( null ).Transform( new Point( 0, 0 ) );
							rect.X = p.X;
							rect.Y = p.Y;
						}
					}
					break;
			}

			return rect;
		}
		#endregion //DisplayPreview 

		#endregion //Protected Methods

		#region Internal Methods
		#region OnPaneIsPinnedChanged
		internal void OnPaneIsPinnedChanged( PaneBase pane )
		{
			ContentPane cp = pane as ContentPane;
			if ( cp != null )
			{
				// On unpinning, the pane is removed and then re-added, so a listed pane moves to
				// the end and its key handlers are never attached twice. On pinning it is removed,
				// which does nothing if it is absent. Panes that are not content panes are
				// ignored.
				if ( !cp.IsPinned )
				{
					if ( this.UnpinnedPanesCollection.Contains( cp ) )
						this.UnpinnedPanesCollection.Remove( cp );

					this.UnpinnedPanesCollection.Add( cp );
				}
				else
				{
					this.UnpinnedPanesCollection.Remove( cp );
				}
			}
		}
		#endregion //OnPaneIsPinnedChanged

		#region CloseUnpinnedPanes
		internal void CloseUnpinnedPanes()
		{
			// Sets every unpinned pane's flyout to Closed, including panes that were not shown.
			foreach ( ContentPane cp in this.UnpinnedPanes )
			{
				cp.FlyoutState = UnpinnedFlyoutState.Closed;
			}
		}
		#endregion CloseUnpinnedPanes

		#region RegisterClosedPane
		internal void RegisterClosedPane( PaneBase pane )
		{
			// A pane already registered is not added again; it goes into the closed-panes panel
			// only when a template has supplied one and the pane is not already there.
			if ( !_closedPanes.Contains( pane ) )
			{
				_closedPanes.Add( pane );
				if ( _closedPanesPanel != null && !_closedPanesPanel.Children.Contains( pane ) )
				{
					_closedPanesPanel.Children.Add( pane );
				}
			}

			// A closed content pane leaves the tool-window list in every case, even when it was
			// already registered.
			ContentPane cp = pane as ContentPane;
			if ( cp != null && this.ToolWindowContentPanes.Contains( cp ) )
				this.ToolWindowContentPanes.Remove( cp );
		}
		#endregion RegisterClosedPane

		#region IsRegisteredClosed
		internal bool IsRegisteredClosed( PaneBase pane )
		{
			return _closedPanes.Contains( pane );
		}
		#endregion IsRegisteredClosed

		#region UnregisterClosedPane
		internal void UnregisterClosedPane( PaneBase pane )
		{
			// Reverse of RegisterClosedPane: the pane leaves the closed list and the closed panel,
			// and a content pane is appended to the tool-window list again if it is not already in
			// it.
			if ( _closedPanes.Contains( pane ) )
			{
				_closedPanes.Remove( pane );
				if ( _closedPanesPanel != null )
				{
					_closedPanesPanel.Children.Remove( pane );
				}
			}

			ContentPane cp = pane as ContentPane;
			if ( cp != null && !this.ToolWindowContentPanes.Contains( cp ) )
				this.ToolWindowContentPanes.Add( cp );
		}
		#endregion UnregisterClosedPane

		#region InsertPane
		internal void InsertPane( int index, PaneBase pane )
		{
			// The index is clamped to the range 0 to Count. For example, -3 becomes 0, and 7 with
			// four panes becomes 4, which appends.
			if ( index <= 0 )
				index = 0;
			if ( index > this.Panes.Count )
				index = this.Panes.Count;

			// The pane is detached from the closed-panes panel before insertion, so
			// Panes_CollectionChanged can give it the docking panel as its parent.
			EnsurePaneIsNotInVisualTree( pane );
			Panes.Insert( index, pane );
		}
		#endregion InsertPane

		#region OpenPane
		internal void OpenPane( PaneBase pane )
		{
			// Before Loaded nothing happens; the Loaded handler opens the floating panes later.
			if ( IsLoaded )
			{
				// The pane leaves the closed-panes panel before the container opens it, so it has
				// no other parent.
				EnsurePaneIsNotInVisualTree( pane );
				PaneContainer.OpenPane( pane );
			}
		}
		#endregion OpenPane

		#region OpenUnpinnedPane
		internal void OpenUnpinnedPane( PaneBase pane )
		{
			if ( IsLoaded )
			{
				// Remove does nothing when the pane is not a child of the closed-panes panel.
				if ( _closedPanesPanel != null )
				{ 
					_closedPanesPanel.Children.Remove( pane ); 
				}

				PaneContainer.OpenPane( pane );
			}
		}
		#endregion OpenUnpinnedPane

		#region CloseUnpinnedPane
		internal void CloseUnpinnedPane( PaneBase pane )
		{
			// Reverse of OpenUnpinnedPane: the container closes the pane, which is then parked in
			// the closed-panes panel if it is not there already.
			PaneContainer.ClosePane( pane );
			if ( _closedPanesPanel != null && !_closedPanesPanel.Children.Contains( pane ) )
				_closedPanesPanel.Children.Add( pane );
		}
		#endregion CloseUnpinnedPane

		#region RegisterUnpinnedPane
		internal void RegisterUnpinnedPane( PaneBase pane )
		{
			// Unlike CloseUnpinnedPane, this makes no Contains check, so the pane must not already
			// be a child of the closed-panes panel.
			if ( _closedPanesPanel != null )
				_closedPanesPanel.Children.Add( pane );
		}
		#endregion RegisterUnpinnedPane

		#region UnregisterUnpinnedPane
		internal void UnregisterUnpinnedPane( PaneBase pane )
		{
			if ( _closedPanesPanel != null )
			{
				_closedPanesPanel.Children.Remove( pane );
			}
		}
		#endregion UnregisterUnpinnedPane

		#region KeepPaneInVisualTree
		internal void KeepPaneInVisualTree( PaneBase pane )
		{
			if ( _closedPanesPanel != null )
			{
				// Adds without checking, like RegisterUnpinnedPane, so the pane must not already
				// be in the closed-panes panel.
				_closedPanesPanel.Children.Add( pane );
			}
		}
		#endregion KeepPaneInVisualTree

		#region EnsurePaneNotInVisualTree
		internal void EnsurePaneIsNotInVisualTree( PaneBase pane )
		{
			// Only the closed-panes panel is checked; a pane held by any other parent is left
			// where it is.
			if ( _closedPanesPanel != null && _closedPanesPanel.Children.Contains( pane ) )
			{
				_closedPanesPanel.Children.Remove( pane );
			}
		}
		#endregion EnsurePaneNotInVisualTree

        #region RegisterResources

        /// <summary>
        /// Registers custom localized resources.
        /// </summary>
        /// <param name="name">The name of the culture (e.g. "es", "en", "fr", "ja").</param>
        /// <param name="assembly">The assembly that contains the resources.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "Validated in downstream code")]
        public static void RegisterResources(string name, Assembly assembly)
        {
            // Forwards to SR, which keeps the resources for the given culture name.
            SR.AddResource(name, assembly);
        }

        #endregion //RegisterResources

        #region UnregisterResources

        /// <summary>
        /// Unregisters custom localized resources.
        /// </summary>
        /// <param name="name">The name of the culture (e.g. "es", "en", "fr", "ja").</param>
        public static void UnregisterResources(string name)
        {
            // Forwards to SR to remove the resources registered under this culture name.
            SR.RemoveResource(name);
        }

        #endregion //UnregisterResources

        #endregion

        #region Event handlers

        #region PaneClosing Event
        /// <summary>
        /// Event raised when the XamDockManager is closing a pane. If Cancel is set to true, the pane will stop closing.
        /// </summary>
        public event EventHandler<CancellablePaneEventArgs> PaneClosing;

        /// <summary>
        /// Raises the PaneClosing event.
        /// </summary>
        protected internal virtual bool OnPaneClosing( PaneBase pane )
        {
			// Returns the Cancel value left on the shared arguments after all handlers have run;
			// with no handlers or a null pane it returns false and closing goes on.
			if ( this.PaneClosing != null && pane != null )
			{
				CancellablePaneEventArgs e = new CancellablePaneEventArgs( pane );
				this.PaneClosing( this, e );
				return e.Cancel;
			}
			return false;
        }
        #endregion

        #region PaneClosed Event
        /// <summary>
        /// Event raised after the XamDockManager has closed the pane.
        /// </summary>
        public event EventHandler<PaneEventArgs> PaneClosed;
        /// <summary>
        /// Raises the PaneClosed event.
        /// </summary>
        protected internal virtual void OnPaneClosed( PaneBase pane )
        {
            // Raised only when there is a subscriber and the pane is not null.
            if (this.PaneClosed != null && pane != null )
            {
				this.PaneClosed(this, new PaneEventArgs(pane) );
            }
        }
        #endregion // PaneClosed Event

        #region PaneUnpinning Event
        /// <summary>
        /// Event is raised whenever the docking manager is pinning a content pane. If Cancel is set to true, content pane will stop unpinning.
        /// </summary>
        public event EventHandler<CancellablePaneEventArgs> PaneUnpinning;
        /// <summary>
        /// Raises the PaneUnpinning event.
        /// </summary>
        protected internal virtual bool OnPaneUnpinning( PaneBase pane )
        {
            // Only content panes raise the event; any other pane is never cancelled here.
            if( this.PaneUnpinning != null )
            {
                ContentPane cp = pane as ContentPane;
                if( cp != null)
                {
                    CancellablePaneEventArgs e = new CancellablePaneEventArgs( cp );
                    this.PaneUnpinning( this, e );
                    return e.Cancel;
                }
            }
            return false;
        }
        #endregion // PaneUnpinning Event

        #region PaneUnpinned Event
        /// <summary>
        /// Event is raised after the pane has been unpinned.
        /// </summary>
        public event EventHandler<PaneEventArgs> PaneUnpinned;
        /// <summary>
        /// Raises the PaneUnpinned event.
        /// </summary>
        protected internal virtual void OnPaneUnpinned( PaneBase pane )
        {
            // Like OnPaneUnpinning, this raises the event only for content panes.
            if( this.PaneUnpinned != null )
            {
                ContentPane cp = pane as ContentPane;
                if( cp != null)
                {
                    this.PaneUnpinned( this, new PaneEventArgs( cp ) );
                }
            }
        }
        #endregion // PaneUnpinned Event

        #region PaneFloating Event
        /// <summary>
        /// Event raised when the XamDockManager is floating a pane. If Cancel is set to true, the pane will stop floating.
        /// </summary>
        public event EventHandler<CancellablePaneEventArgs> PaneFloating;

        /// <summary>
        /// Raises the PaneFloating event.
        /// </summary>
        protected internal virtual bool OnPaneFloating( PaneBase pane )
        {
            // Returns the Cancel value the handlers set; with no subscriber the pane is floated.
            if( this.PaneFloating != null )
            {
                CancellablePaneEventArgs e = new CancellablePaneEventArgs( pane );
                this.PaneFloating( this, e );
                return e.Cancel;
            }
            return false;
        }
        #endregion PaneFloating Event

        #region PaneFloated Event
        /// <summary>
        /// Event is raised after the pane has been floated.
        /// </summary>
        public event EventHandler<PaneEventArgs> PaneFloated;
        /// <summary>
        /// Raises the PaneFloated event.
        /// </summary>
        protected internal virtual void OnPaneFloated( PaneBase pane )
        {
            // Raised only when there is a subscriber.
            if( this.PaneFloated != null )
            {
                this.PaneFloated( this, new PaneEventArgs( pane ) );
            }
        }
        #endregion PaneFloated Event

        #region ActivePaneChanging Event
        /// <summary>
        /// Event is raised whenever an active pane is about to change. To prevent pane from becoming active you have to cancel the event.
        /// </summary>
        public event EventHandler<ActivePaneChangingEventArgs> ActivePaneChanging;

        /// <summary>
        /// Raises the ActivePaneChanging event. Returns true if event should be canceled.
        /// </summary>
        /// <param name="prevPane">The previous active pane.</param>
        /// <param name="newPane">The new active pane.</param>
        protected internal virtual bool OnActivePaneChanging( PaneBase prevPane, PaneBase newPane )
        {
            if( this.ActivePaneChanging != null )
            {
                // Both panes are cast to ContentPane, so a pane of any other type reaches the
                // handlers as null.
                ContentPane prevCP = prevPane as ContentPane;
                ContentPane newCP = newPane as ContentPane;

                ActivePaneChangingEventArgs e = new ActivePaneChangingEventArgs( prevCP, newCP );
                this.ActivePaneChanging(this, e);
                return e.Cancel;
            }

            return false;
        }
        #endregion

        #region ActivePaneChanged Event
        /// <summary>
        /// Event is raised after the active pane has changed.
        /// </summary>
        public event EventHandler<ActivePaneChangedEventArgs> ActivePaneChanged;
        /// <summary>
        /// Raises the ActivePaneChanged event.
        /// </summary>
        /// <param name="prevPane">The pane that was active before the change.</param>
        /// <param name="newPane">The new active pane.</param>
        protected internal virtual void OnActivePaneChanged( PaneBase prevPane, PaneBase newPane )
        {
            if( this.ActivePaneChanged != null )
            {
                // Same casts as OnActivePaneChanging; this event cannot be cancelled.
                ContentPane prevCP = prevPane as ContentPane;
                ContentPane newCP = newPane as ContentPane;

                ActivePaneChangedEventArgs e = new ActivePaneChangedEventArgs(prevCP, newCP);
                this.ActivePaneChanged(this, e);
            }
        }
        #endregion

		#region Panes_CollectionChanged

		private void Panes_CollectionChanged( object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e )
		{
			if ( e.NewItems != null )
			{
				// Each added pane gets the back-reference and is always tracked in _backupPanes,
				// but it joins the panel only when a template panel exists and the pane can be
				// placed in a container.
				foreach ( PaneBase pane in e.NewItems )
				{
					pane.XamDockManager = this;
					if ( _panel != null && pane.CanPaneBeAddedToContainer )
					{
						_panel.Children.Add( pane );
					}
					_backupPanes.Add( pane );
				}
			}
			if ( e.OldItems != null )
			{
				foreach ( PaneBase pane in e.OldItems )
				{
					// On removal, only panes that can be placed in a container lose the
					// back-reference; removing a pane the panel does not hold does nothing.
					if ( pane.CanPaneBeAddedToContainer )
					{
						pane.XamDockManager = null;
					}
					if ( _panel != null )
					{
						_panel.Children.Remove( pane );
					}
					_backupPanes.Remove( pane );
				}
			}
			// On Reset the panel keeps its children that are not panes, in their original order,
			// and drops every pane child; then each pane that was in Panes, as recorded in
			// _backupPanes, loses its back-reference.
			if ( e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset )
			{
				if ( _panel != null )
				{
					List<UIElement> elements = new List<UIElement>();
					foreach ( UIElement element in _panel.Children )
					{
						if ( element is PaneBase )
							continue;

						elements.Add( element );
					}

					_panel.Children.Clear();

					foreach ( UIElement element in elements )
					{
						_panel.Children.Add( element );
					}
				}

				foreach ( PaneBase pane in _backupPanes )
				{
					pane.XamDockManager = null;
				}

				_backupPanes.Clear();
			}

			// After any change the edge visual states and the pane commands are refreshed.
			this.EnsureVisualStates();

			PaneBase.RefreshCommands();
		}
		#endregion //Panes_CollectionChanged

		#region UnpinnedPanes_CollectionChanged

		private void UnpinnedPanes_CollectionChanged( object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e )
		{
			if ( e.NewItems != null )
			{
				foreach ( PaneBase pane in e.NewItems )
				{
					pane.XamDockManager = this;
					_backupUnpinnedPanes.Add( pane );

					// Key handlers are attached with handledEventsToo set, so keys pressed inside
					// an unpinned pane still reach the navigator handling.
					pane.AddHandler( XamDockManager.KeyDownEvent, new KeyEventHandler( XamDockManager_KeyDown ), true );
					pane.AddHandler( XamDockManager.KeyUpEvent, new KeyEventHandler( XamDockManager_KeyUp ), true );
				}
			}
			if ( e.OldItems != null )
			{
				foreach ( PaneBase pane in e.OldItems )
				{					
					_backupUnpinnedPanes.Remove( pane );
					// RemoveHandler matches by target and method, so a new delegate instance
					// removes the one attached earlier.
					pane.RemoveHandler( XamDockManager.KeyDownEvent, new KeyEventHandler( XamDockManager_KeyDown ) );
					pane.RemoveHandler( XamDockManager.KeyUpEvent, new KeyEventHandler( XamDockManager_KeyUp ) );
				}
			}
			if ( e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset )
			{
				// A Reset carries no OldItems, so the backup list is used to detach the handlers
				// from every pane that was in the collection.
				foreach ( PaneBase pane in _backupUnpinnedPanes )
				{
					pane.RemoveHandler( XamDockManager.KeyDownEvent, new KeyEventHandler( XamDockManager_KeyDown ) );
					pane.RemoveHandler( XamDockManager.KeyUpEvent, new KeyEventHandler( XamDockManager_KeyUp ) );
				}

				_backupUnpinnedPanes.Clear();
			}

			this.EnsureVisualStates();
		}
		#endregion //UnpinnedPanes_CollectionChanged

		#region FloatingPanes_CollectionChanged

		private void FloatingPanes_CollectionChanged( object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e )
		{
			if ( e.NewItems != null )
			{
				foreach ( PaneBase pane in e.NewItems )
				{
					pane.XamDockManager = this;
					_backupFloatingPanes.Add( pane );

					// Floating panes get the same key handlers as unpinned panes, so the navigator
					// works from inside them too.
					pane.AddHandler( XamDockManager.KeyDownEvent, new KeyEventHandler( XamDockManager_KeyDown ), true );
					pane.AddHandler( XamDockManager.KeyUpEvent, new KeyEventHandler( XamDockManager_KeyUp ), true );
				}
			}
			if ( e.OldItems != null )
			{
				foreach ( PaneBase pane in e.OldItems )
				{
					_backupFloatingPanes.Remove( pane );

					pane.RemoveHandler( XamDockManager.KeyDownEvent, new KeyEventHandler( XamDockManager_KeyDown ) );
					pane.RemoveHandler( XamDockManager.KeyUpEvent, new KeyEventHandler( XamDockManager_KeyUp ) );
				}
			}
			if ( e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset )
			{
				// On Reset, floating panes also lose their back-reference before their handlers
				// are removed.
				foreach ( PaneBase pane in _backupFloatingPanes )
				{
					pane.XamDockManager = null;

					pane.RemoveHandler( XamDockManager.KeyDownEvent, new KeyEventHandler( XamDockManager_KeyDown ) );
					pane.RemoveHandler( XamDockManager.KeyUpEvent, new KeyEventHandler( XamDockManager_KeyUp ) );
				}

				_backupFloatingPanes.Clear();
			}
		}
		#endregion //FloatingPanes_CollectionChanged

		#region Key Events

		#region XamDockManager_KeyUp
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "The method consist of multiple combination and hotkey so it has bigger complexity." )]
		private void XamDockManager_KeyUp( object sender, KeyEventArgs e )
		{
			// Releasing Ctrl while the navigator is open hides it with Hide(false), the same call
			// that Enter makes in the key-down handler.
			if ( e.Key == Key.Ctrl && _navigator.IsOpen )
			{
				_navigator.Hide( false );
			}
		}
		#endregion

		#region XamDockManager_KeyDown
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "The method consist of multiple combination and hotkey so it has bigger complexity." )]
		private void XamDockManager_KeyDown( object sender, KeyEventArgs e )
		{
			// The Windows modifier counts the same as Control.
			bool ctrl = ( ( Keyboard.Modifiers & ModifierKeys.Control ) == ModifierKeys.Control ) || ( ( Keyboard.Modifiers & ModifierKeys.Windows ) == ModifierKeys.Windows );
			bool shift = ( ( Keyboard.Modifiers & ModifierKeys.Shift ) == ModifierKeys.Shift );
			// Working copy of the key that the steps below remap before acting on it.
			Key transleborKey = e.Key;

			// The platform key code 187 is handled as Key.Add.
			if ( e.PlatformKeyCode == 187 )
				transleborKey = Key.Add;

			if ( !_navigator.IsOpen )
			{
				// While the navigator is closed, only Ctrl with Add opens it; every other key is
				// ignored here.
				if ( transleborKey == Key.Add )
				{
					if ( ctrl )
					{
						_navigator.Show();
					}
				}
			}
			else
			{
				// While the navigator is open, Add maps to Up with Shift and to Down without it,
				// so both share the branches below. For example, Ctrl+Shift+Add becomes Up and
				// calls NavigatePrevoius.
				if ( transleborKey == Key.Add )
				{
					if ( shift )
					{
						transleborKey = Key.Up;
					}
					else
					{
						transleborKey = Key.Down;
					}
				}

				if ( transleborKey == Key.Up )
				{
					_navigator.NavigatePrevoius();
					return;
				}
				else if ( transleborKey == Key.Down )
				{
					_navigator.NavigateNext();
					return;
				}
				else if ( transleborKey == Key.Left || transleborKey == Key.Right )
				{
					// Left and Right call MovePaneToOtherCollection and keep the navigator open.
					_navigator.MovePaneToOtherCollection();
					return;
				}
				else if ( transleborKey == Key.Enter )
				{
					_navigator.Hide( false );
					return;
				}
				else if ( transleborKey == Key.Shift )
				{
					// Pressing Shift on its own returns early, so pressing Shift to reverse
					// direction does not hide the navigator.
					return;
				}

				// Any key not handled above hides the navigator with Hide(true).
				_navigator.Hide( true );
			}
		}
		#endregion

		#endregion //Key Events

		#region XamDockManager_MouseLeftButtonDown
		private void XamDockManager_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
		{
			// Any left click hides an open navigator.
			if ( _navigator.IsOpen )
				_navigator.Hide( true );

			// The control takes focus only when the click lands directly on the pane panel, not on
			// a pane inside it.
			if ( e.OriginalSource == Panel )
			{
				this.Focus();
			}
		}
		#endregion

		#region XamDockManager_Unloaded
		private void XamDockManager_Unloaded( object sender, RoutedEventArgs e )
		{
			// Unsubscribing stops LayoutUpdated from reopening panes while unloaded. The floating
			// panes are closed but stay in FloatingPanes, so Loaded can open them again.
			this.LayoutUpdated -= new EventHandler( XamDockManager_LayoutUpdated );
			IsLoaded = false;

			//	Close all floating panes
			foreach ( PaneBase p in this.FloatingPanes )
			{
				PaneContainer.ClosePane( p );
			}
		}
		#endregion

		#region XamDockManager_Loaded
		private void XamDockManager_Loaded( object sender, RoutedEventArgs e )
		{
			IsLoaded = true;

			// The root popup is made open before any floating pane is opened into it.
			PaneContainer.EnsureRootPopupIsOpen();

			//	Open floating panes
			foreach ( PaneBase p in this.FloatingPanes )
			{
				PaneContainer.OpenPane( p );
			}

			// Re-subscribes with remove-then-add, so Loaded running more than once keeps a single
			// handler.
			this.LayoutUpdated -= new EventHandler( XamDockManager_LayoutUpdated );
			this.LayoutUpdated += new EventHandler( XamDockManager_LayoutUpdated );
		}
		#endregion XamDockManager_Loaded

		#region XamDockManager_LayoutUpdated
		private void XamDockManager_LayoutUpdated( object sender, EventArgs e )
		{
			// Only the immediate parent's Visibility is watched, and only when that parent is a
			// FrameworkElement; ancestors further up are not checked.
			FrameworkElement parent = this.Parent as FrameworkElement;
			if ( parent != null )
			{
				// IsLoaded works as a switch here, so a collapse and a later show each run their
				// branch once.
				if ( IsLoaded )
				{
					if ( parent.Visibility == Visibility.Collapsed )
					{
						// When the parent collapses, floating panes are closed and unpinned
						// flyouts are closed; the panes stay in their collections.
						foreach ( PaneBase p in this.FloatingPanes )
						{
							PaneContainer.ClosePane( p );
						}
						foreach ( ContentPane p in this.UnpinnedPanes )
						{
							p.CloseUnpinned();
						}
						IsLoaded = false;
					}
				}
				else
				{
					if ( parent.Visibility == Visibility.Visible )
					{
						// When the parent is visible again, the root popup is opened before the
						// floating panes, in the same order the Loaded handler uses.
						PaneContainer.EnsureRootPopupIsOpen();
						foreach ( PaneBase p in this.FloatingPanes )
						{
							PaneContainer.OpenPane( p );
						}
						IsLoaded = true;
					}
				}
			}
		}
		#endregion XamDockManager_LayoutUpdated

		#endregion

		#region GetParameter
		protected virtual object GetParameter( CommandSource source )
		{
			// Navigator commands get the navigator as their parameter; any other command gets
			// null.
			if ( source.Command is PaneNavigatorCommandBase )
			{
				return this._navigator;
			}
			return null;
		}
		/// <summary>
		/// The explicit interface member forwards to the virtual method, so subclasses can override
		/// the behaviour.
		/// </summary>
		object ICommandTarget.GetParameter( CommandSource source )
		{
			return this.GetParameter( source );
		}
		#endregion GetParameter

		#region ICommandTarget.SupportsCommand
		protected virtual bool SupportsCommand( System.Windows.Input.ICommand command )
		{
			// Only commands derived from PaneNavigatorCommandBase are supported.
			return command is PaneNavigatorCommandBase;
		}
		bool ICommandTarget.SupportsCommand( System.Windows.Input.ICommand command )
		{
			return this.SupportsCommand( command );
		}
		#endregion ICommandTarget.SupportsCommand

		#region Persistence

		#region SavePanes
		protected virtual object SavePanes()
		{
			// Each collection is saved into its own list, in the order Panes, ClosedPanes,
			// document host panes, unpinned, floating.
			XamDockManagerPersistenceInfo info = new XamDockManagerPersistenceInfo();
			info.Panes = new List<PanePersistenceInfo>();

			foreach ( PaneBase pane in this.Panes )
			{
				info.Panes.Add( pane.SavePane() );
			}

			info.ClosedPanes = new List<PanePersistenceInfo>();
			foreach ( PaneBase pane in this.ClosedPanes )
			{
				info.ClosedPanes.Add( pane.SavePane() );
			}

			// Without a DocumentContentHost, DocumentContentHostPanes and the orientation are left
			// unassigned.
			if ( this.DocumentContentHost != null )
			{
				info.DocumentContentHostPanes = new List<PanePersistenceInfo>();
				foreach ( PaneBase pane in this.DocumentContentHost.Panes )
				{
					info.DocumentContentHostPanes.Add( pane.SavePane() );
				}
				info.DocumentContentHostOrientation = this.DocumentContentHost.Orientation;
			}

			info.UnpinnedPanes = new List<PanePersistenceInfo>();
			foreach ( PaneBase pane in this.UnpinnedPanes )
			{
				info.UnpinnedPanes.Add( pane.SavePane() );
			}

			info.FloatingPanes = new List<PanePersistenceInfo>();
			foreach ( PaneBase pane in this.FloatingPanes )
			{
				info.FloatingPanes.Add( pane.SavePane() );
			}

			return info;
		}
		#endregion SavePanes

		#region LoadPanes
		protected virtual void LoadPanes( object data )
		{
			// Map from serialization id to every registered content pane; panes with a null or
			// empty id cannot be restored. Dictionary.Add throws on a repeated key, so ids must be
			// unique.
			Dictionary<string, ContentPane> cps = new Dictionary<string, ContentPane>();

			foreach ( PaneBase pane in this.AllPanes )
			{
				ContentPane cp = pane as ContentPane;
				if ( cp != null )
				{
					string serializationId = cp.SerializationIdResolved;

					if ( !string.IsNullOrEmpty( serializationId ) )
						cps.Add( cp.SerializationIdResolved, cp );
				}
			}

			// Data of any other type is ignored and the current layout is left untouched.
			XamDockManagerPersistenceInfo info = data as XamDockManagerPersistenceInfo;

			if ( info != null )
			{
				// The active pane is cleared through the setter before any pane is removed.
				this.ActivePane = null;

				// Panes.Clear raises a Reset, which Panes_CollectionChanged handles through
				// _backupPanes.
				this.Panes.Clear();
				// The closed list is cleared directly, without RegisterClosedPane's bookkeeping,
				// and its panel is cleared separately below.
				_closedPanes.Clear();
				if ( this.DocumentContentHost != null )
					this.DocumentContentHost.Panes.Clear();
				if ( _closedPanesPanel != null )
					_closedPanesPanel.Children.Clear();
				this.UnpinnedPanesCollection.Clear();

				// Docked panes are restored first, then closed panes, then document host panes,
				// floating panes and unpinned panes.
				List<PaneBase> mainPanes = LoadPanes( info.Panes, cps );
				foreach ( PaneBase pane in mainPanes )
				{
					this.Panes.Add( pane );
				}

				List<PaneBase> closedPanes = LoadPanes( info.ClosedPanes, cps );
				foreach ( PaneBase pane in closedPanes )
				{
					RegisterClosedPane( pane );
				}

				if ( DocumentContentHost != null && info.DocumentContentHostPanes != null )
				{
					this.DocumentContentHost.Panes.Clear();
					List<PaneBase> documentPanes = LoadPanes( info.DocumentContentHostPanes, cps );
					foreach ( PaneBase pane in documentPanes )
					{
						// Each restored document host entry is cast to TabGroupPane, so the saved
						// host children must be tab groups.
						this.DocumentContentHost.Panes.Add( ( TabGroupPane )pane );
					}

					this.DocumentContentHost.Orientation = info.DocumentContentHostOrientation;
				}

				this.FloatingPanesInternal.Clear();
				LoadPanes( info.FloatingPanes, cps );

				this.UnpinnedPanesCollection.Clear();
				LoadPanes( info.UnpinnedPanes, cps );
			}
		}

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Validated in downstream code")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Validated in downstream code")]
		protected virtual List<PaneBase> LoadPanes( List<PanePersistenceInfo> panes, Dictionary<string, ContentPane> cps )
		{
			List<PaneBase> result = new List<PaneBase>();
			// A null list throws here. Data saved without a document host leaves
			// DocumentContentHostPanes null, so the caller skips that list.
			foreach ( PanePersistenceInfo paneInfo in panes )
			{
				// A container entry builds a new pane, loads its own settings, loads its children
				// recursively and adds them, then calls ChildrenPanesLoaded before setting the
				// back-reference and visual states.
				ContainerPanePersistenceInfo cpInfo = paneInfo as ContainerPanePersistenceInfo;
				if ( cpInfo != null )
				{
					ContainerPane pane = cpInfo.CreatePane();

					pane.LoadPane( paneInfo );

					List<PaneBase> subPanes = LoadPanes( cpInfo.Panes, cps );
					foreach ( PaneBase subPane in subPanes )
					{
						pane.AddPane( subPane );
					}

					pane.ChildrenPanesLoaded( cpInfo );

					pane.XamDockManager = this;

					pane.EnsureVisualStates( false );

					result.Add( pane );
				}
				else
				{
					// A content entry is never created; it reuses an existing pane found by its
					// key. Entries whose key is null or not in cps are skipped, so a saved layout
					// can leave out panes that no longer exist.
					ContentPanePersistenceInfo cp = paneInfo as ContentPanePersistenceInfo;
					if ( cp != null && cp.Key != null && cps.ContainsKey( cp.Key ) )
					{
						ContentPane pane = cps[ cp.Key ];
						// The reused pane is taken out of its current container before its saved
						// settings are applied.
						pane.RemoveFromContainer();
						pane.LoadPane( paneInfo );

						result.Add( pane );
						// Assigning null before this makes the back-reference go through a change
						// even when the pane already pointed at this manager.
						pane.XamDockManager = null;
						pane.XamDockManager = this;
						pane.EnsureVisualStates( false );
					}
				}
			}
			return result;
		}
		#endregion LoadPanes

		#region IProvideCustomObjectPersistence
		/// <summary>
		/// Forwards to the virtual SavePanes, so subclasses can change what is saved.
		/// </summary>
		object IProvideCustomObjectPersistence.SaveObject()
		{
			return this.SavePanes();
		}

		void IProvideCustomObjectPersistence.LoadObject( object data )
		{
			// Forwards to the virtual LoadPanes, so subclasses can change how a layout is
			// restored.
			this.LoadPanes( data );
		}
		#endregion IProvideCustomObjectPersistence

		#endregion //Persistence

		#endregion //Methods
	}
}
