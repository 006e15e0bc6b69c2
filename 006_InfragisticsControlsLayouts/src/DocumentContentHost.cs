using System;
using System.Collections.Generic;
using Infragistics.Controls.Layouts.Primitives;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Infragistics.Controls.Menus;
using System.Collections.Specialized;
using Infragistics.AutomationPeers;

namespace Infragistics.Controls.Layouts
{
    /// <summary>
    /// Hosts the tabbed document groups. TabGroupPanes in Panes are laid out by the SplitPane named
    /// "Pane" in the template. Dock indicator calls are forwarded to the XamDockManager.
    /// </summary>
    public class DocumentContentHost : Control, ISupportDockIndicators
    {
        #region Private Members

        private ObservableCollection<TabGroupPane> _panes;
        /// <summary>
        /// Mirror of the contents of Panes. A Reset notification carries no OldItems, so this list
        /// is what allows every former pane to be detached.
        /// </summary>
        private List<TabGroupPane> _backupPanes;
        private XamDockManager _dock;
        private SplitPane _splitPane;
        #endregion //Private Members

        #region Constructor
        /// <summary>
        /// Creates an instance of <see cref="DocumentContentHost"/>
        /// </summary>
        public DocumentContentHost()
        {
            this.DefaultStyleKey = typeof( DocumentContentHost );

            if (DesignerProperties.GetIsInDesignMode(this))
            {
                XamMenu menu = new XamMenu();
                Infragistics.CommandBase cb = new Infragistics.CommandBase();
            }
        }
        #endregion //Constructor

        #region Panes
        /// <summary>
        /// Gets the collection of panes in this document content host.
        /// </summary>
        public ObservableCollection<TabGroupPane> Panes
        {
            get
            {
                // The collection, its mirror and the change handler are created together on first
                // access, so _backupPanes is never null while the handler can run.
                if ( this._panes == null )
                {
                    this._panes = new ObservableCollection<TabGroupPane>();
                    this._backupPanes = new List<TabGroupPane>();
                    this._panes.CollectionChanged += new NotifyCollectionChangedEventHandler( Panes_CollectionChanged );
                }
                return this._panes;
            }
        }
        #endregion //Panes

        #region XamDockManager
        /// <summary>
        /// Gets or sets the <see cref="XamDockManager"/> with whcih the panes are associated.
        /// </summary>
        public XamDockManager XamDockManager
        {
            get
            {
                return this._dock;
            }
            protected internal set
            {
                // Each pane receives the new manager before the field changes. Reading Panes here
                // creates the collection if it does not exist yet.
                if ( this._dock != value )
                {
                    foreach ( TabGroupPane pane in Panes )
                    {
                        pane.XamDockManager = value;
                    }
                    this._dock = value;
                }
            }
        }
        #endregion //XamDockManager
        #region Orientation

        /// <summary>
        /// Identifies the <see cref="Orientation"/> dependency property
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(DocumentContentHost), new PropertyMetadata(Orientation.Horizontal, OrientationChanged));

        /// <summary>
        /// Determines whether the contained panes will be layed out vertically or horizontally.
        /// </summary>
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
            DocumentContentHost documentContentHost = (DocumentContentHost)obj;

            // There is no split pane until a template is applied; OnApplyTemplate copies
            // Orientation across at that point.
            if (null != documentContentHost._splitPane)
                documentContentHost._splitPane.Orientation = documentContentHost.Orientation;
        }

        #endregion Orientation

        #region OnApplyTemplate
        /// <summary>
        /// Invoked when the template for this control has been applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // for some reason if we don't do this the panes will disappear when we dock from
            // left to document. I was adding a new DCH to a split pane but it was already 
            // part of one.
            if ( this._splitPane != null )
                this._splitPane.Panes.Clear();

            // A template without a SplitPane named "Pane" leaves the panes unhosted and their
            // DocumentContentHost unset.
            this._splitPane = this.GetTemplateChild( "Pane" ) as SplitPane;

            if ( this._splitPane != null )
            {
                this._splitPane.DocumentContentHost = this;

                this._splitPane.Orientation = this.Orientation;
                this._splitPane.XamDockManager = this.XamDockManager;

                List<TabGroupPane> panesToRemove = new List<TabGroupPane>();
                foreach ( TabGroupPane tgp in this.Panes )
                {
                    // Every pane is pointed at this host, including panes that are then removed.
                    tgp.DocumentContentHost = this;

                    // Panes the container refuses are collected and removed after the loop,
                    // because removing from Panes while enumerating it would throw.
                    if (!tgp.CanPaneBeAddedToContainer)
                    {
                        panesToRemove.Add(tgp);
                    }
                    else
                    {
                        this._splitPane.Panes.Add(tgp);
                        tgp.BackupPane(PaneState.DockAsTabbedDocument);
                    }

                }

                foreach (TabGroupPane pane in panesToRemove)
                {
                    // Each removal raises Panes_CollectionChanged, which rebuilds the split pane
                    // from the remaining panes.
                    this.Panes.Remove(pane);
                }
            }
        }
        #endregion //OnApplyTemplate

        #region Event Handlers
        /// <summary>
        /// Keeps each new pane's manager and the mirror list in step with Panes. It then rebuilds
        /// the split pane's content from Panes, in order, on every change.
        /// </summary>
        private void Panes_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            if ( null != e.NewItems && e.Action != NotifyCollectionChangedAction.Move )
            {
                foreach ( TabGroupPane tabPane in e.NewItems )
                {
                    tabPane.XamDockManager = this.XamDockManager;

                    // Before the template is applied, OnApplyTemplate assigns the host instead.
                    if ( null != this._splitPane && tabPane.CanPaneBeAddedToContainer)
                    {
                        tabPane.DocumentContentHost = this;
                    }
                    this._backupPanes.Add( tabPane );
                }
            }

            if ( null != e.OldItems && e.Action != NotifyCollectionChangedAction.Move )
            {
                foreach ( TabGroupPane tabPane in e.OldItems )
                {
                    // Panes that cannot be added to a container keep their manager when removed.
                    if ( tabPane.CanPaneBeAddedToContainer )
                    {
                        tabPane.XamDockManager = null;
                    }
                    this._backupPanes.Remove( tabPane );
                }
            }

            // Reset supplies no OldItems, so the mirror is used to clear the manager of every pane
            // that was held.
            if ( e.Action == NotifyCollectionChangedAction.Reset )
            {
                foreach ( TabGroupPane tabPane in this._backupPanes )
                {
                    tabPane.XamDockManager = null;
                }
                this._backupPanes.Clear();
            }

            if ( this._splitPane != null )
            {
                // Clearing and refilling keeps the split pane's order identical to Panes whatever
                // the kind of change.
                this._splitPane.Panes.Clear();
                foreach ( PaneBase pane in this.Panes )
                {
                    this._splitPane.Panes.Add( pane );
                }
            }
        }
        #endregion //Event Handlers

        #region Methods
        #region ISupportDockIndicators members

        /// <summary>
        /// Implements the <see cref="ISupportDockIndicators.PerformDockOperation"/> from the <see cref="ISupportDockIndicators"/> interface.
        /// </summary>
        /// <param name="ipdt">Implementer of <see cref="IProvideDockType"/>.</param>
        /// <param name="draggedPane">Pane being dragged by the user and this serves as the new pane in the docking operation.</param>
        protected void PerformDockOperation( IProvideDockType ipdt, PaneBase draggedPane )
        {
            // Without a manager the dock operation is ignored.
            if ( null != this.XamDockManager )
                this.XamDockManager.PerformDockOperation( ipdt, draggedPane );
        }

        void ISupportDockIndicators.PerformDockOperation( IProvideDockType ipdt, PaneBase draggedPane )
        {
            this.PerformDockOperation( ipdt, draggedPane );
        }

        /// <summary>
        /// Implements the <see cref="ISupportDockIndicators.DisplayPreview"/> from the <see cref="ISupportDockIndicators"/> interface.
        /// </summary>
        /// <param name="ipdt">Implementer of IProvideDockType for rendering preview.</param>
        /// <param name="draggedPane">Pane being dragged by the user and being previewed in the docking operation.</param>
        protected Rect DisplayPreview( IProvideDockType ipdt, PaneBase draggedPane )
        {
            // Without a manager no preview is shown and Rect.Empty is returned.
            Rect r = Rect.Empty;

            if ( null != this.XamDockManager )
                r = this.XamDockManager.DisplayPreview( ipdt, draggedPane );

            return r;
        }

        Rect ISupportDockIndicators.DisplayPreview( IProvideDockType ipdt, PaneBase draggedPane )
        {
            return this.DisplayPreview( ipdt, draggedPane );
        }

        /// <summary>
        /// When implmented, defines the UIElement to which the Center indicator should be bound. (for middle of control and arrows)
        /// </summary>
        protected FrameworkElement ElementToCenterIndicatorTo
        {
            get
            {
                return this;
            }
        }

        FrameworkElement ISupportDockIndicators.ElementToCenterIndicatorTo
        {
            get
            {
                return this.ElementToCenterIndicatorTo;
            }
        }

        /// <summary>
        /// Sets the supported dock types for specific panes when dragging and setting indicators. Defaults to <b>TabsSplitGlobal</b> unless pane is part of a documentcontenthost in which will use a <b>SingleTabOnly</b>
        /// </summary>
        /// <param name="pane">The current pane</param>
        /// <returns></returns>
        protected virtual SupportedDockTypes ResolveSupportedDockType( PaneBase pane )
        {
            ContentPane cp = pane as ContentPane;
            // Document panes accept only a single tab drop. Other panes, and anything that is not
            // a ContentPane, get TabsSplitGlobal.
            return ( cp != null && cp.IsDocumentPane ) ? SupportedDockTypes.SingleTabOnly : SupportedDockTypes.TabsSplitGlobal;
        }

        SupportedDockTypes ISupportDockIndicators.ResolveSupportedDockType( PaneBase pane )
        {
            return this.ResolveSupportedDockType( pane );
        }

        /// <summary>
        /// Property determines if indicators will be checked for this pane type.  Default is false.
        /// </summary>
        protected virtual bool RestrictToManager
        {
            get
            {
                return false;
            }
        }

        bool ISupportDockIndicators.RestrictToManager
        {
            get
            {
                return this.RestrictToManager;
            }
        }

        XamDockManager ISupportDockIndicators.Manager
        {
            get { return this.XamDockManager; }
        }
        #endregion
        #endregion //Methods

    }
}
