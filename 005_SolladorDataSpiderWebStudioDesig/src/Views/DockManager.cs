/*
 * Builds and tears down the designer's docking layout: a west split pane with the explorer and
 * property inspector, a right-docked tool palette, and a bottom split pane holding the history tab
 * group beside the execution log, debug info and error detail tab group, plus a document host
 * whose first tab group receives closeable editor tabs. The constructor builds the layout at once,
 * InitializeLayout disposes and rebuilds it, and Dispose drops subscribers and tears everything
 * down. Every member finds the current dock manager as the first child of the supplied grid, so
 * that grid must hold nothing else at index zero. Five of the panels sit behind glass pane layers
 * that share one lock flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Views.Debug;
using Sollador.DataSpider.WebStudio.Designer.Views.ExecLog;
using Sollador.DataSpider.WebStudio.Designer.Views.History;
using Sollador.DataSpider.WebStudio.Designer.Views.ProjectExplorer;
using Sollador.DataSpider.WebStudio.Designer.Views.PropertyInspector;
using Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette;
using Sollador.DataSpider.WebStudio.Resources.Designer;
using Infragistics.Controls.Layouts;

namespace Sollador.DataSpider.WebStudio.Designer.Views
{
    public class DockManager : IDisposable
    {
        /// <summary>
        /// Host grid whose first child is the live XamDockManager; InitXamDockManager clears it
        /// before adding a new one.
        /// </summary>
        private readonly Grid xamDockManagerGrid;
        private readonly ExplorerTreeView explorerTree;
        private readonly PropertyInspectorPane propertyInspector;
        private readonly ToolPalette.ToolPalette toolPalette;
        private readonly HistoryTreeView historyTreeView;
        private readonly ExecutionLog executionLog;
        private readonly DebugInfo debugInfo;
        private readonly ExecutionLog errorDetailLog;

        /// <summary>
        /// Both events start with an empty delegate so they can be raised without a null check;
        /// Dispose resets them the same way, which drops every subscriber.
        /// </summary>
        public event EventHandler XamDockManagerInitialized = delegate { };
        public event EventHandler<ActivePaneChangedEventArgs> ActivePaneChanged = delegate { }; 

        /// <summary>
        /// One entry per panel wrapped by AddWithGlassPane (five per layout), rebuilt on each
        /// InitXamDockManager so NotifyIsLockedChanged only reaches the current layout's layers.
        /// </summary>
        private readonly List<GlassPaneLayer> glassPaneLayerList = new List<GlassPaneLayer>();

        public DockManager(
            Grid xamDockManagerGrid,
            ExplorerTreeView explorerTree,
            PropertyInspectorPane propertyInspector,
            ToolPalette.ToolPalette toolPalette,
            HistoryTreeView historyTreeView,
            ExecutionLog executionLog,
            DebugInfo debugInfo,
            ExecutionLog errorDetailLog)
        {
            this.xamDockManagerGrid = xamDockManagerGrid;
            this.explorerTree = explorerTree;
            this.propertyInspector = propertyInspector;
            this.toolPalette = toolPalette;
            this.historyTreeView = historyTreeView;
            this.executionLog = executionLog;
            this.debugInfo = debugInfo;
            this.errorDetailLog = errorDetailLog;

            // Built directly rather than through InitializeLayout, because the grid has no dock
            // manager yet and DisposeXamDockManager would read a missing Children[0].
            InitXamDockManager();
        }

        public void Dispose()
        {
            XamDockManagerInitialized = delegate { };
            ActivePaneChanged = delegate { };

            // Tears down panes and content, but the grid child itself stays in place.
            DisposeXamDockManager();

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Throws if the grid is empty or its first child is some other element.
        /// </summary>
        private XamDockManager XamDockManager
        {
            get { return (XamDockManager)(this.xamDockManagerGrid.Children[0]); }
        }

        private TabGroupPane EditorsTabGroup
        {
            // Lazily creates the editor tab group: on an empty document host one TabGroupPane is
            // added and reused afterwards, otherwise the first existing group is returned, so new
            // editor tabs always land in group 0.
            get
            {
                TabGroupPane pane;
                if (XamDockManager.DocumentContentHost.Panes.Count <= 0)
                {
                    pane = new TabGroupPane();
                    XamDockManager.DocumentContentHost.Panes.Add(pane);
                }
                else
                {
                    pane = XamDockManager.DocumentContentHost.Panes[0];
                }
                return pane;
            }
        }

        public void OpenTabItem(CloseableDockTabItem tabItem)
        {
            EditorsTabGroup.Panes.Add(tabItem);
        }

        /// <summary>
        /// Deactivates the tab before tearing it down, then hands activation to whatever the owning
        /// group now selects, so focus moves to a neighbouring tab rather than to nothing.
        /// </summary>
        public void CloseTabItem(CloseableDockTabItem tabItem)
        {
            tabItem.IsActivePane = false;
            DisposeContentPane(tabItem);

            // A tab that is not in a TabGroupPane, for example one left floating alone, is
            // disposed without being removed from any collection here.
            var tabPaneGroup = tabItem.OwnerPane as TabGroupPane;
            if (tabPaneGroup != null)
            {
                tabPaneGroup.Panes.Remove(tabItem);
                if (tabPaneGroup.SelectedPane != null)
                    tabPaneGroup.SelectedPane.IsActivePane = true;
            }

            tabItem.Dispose();
        }

        /// <summary>
        /// Searches floating panes first, recursively through split panes and tab groups, then only
        /// the direct children of the document host's tab groups; the first match wins and null is
        /// returned when nothing matches.
        /// </summary>
        public CloseableDockTabItem FindTabItem(Func<CloseableDockTabItem, bool> matcher)
        {
            var floatingTabs = new List<CloseableDockTabItem>();
            CollectTabItem(floatingTabs, XamDockManager.FloatingPanes.ToArray());
            foreach (CloseableDockTabItem tabItem in floatingTabs)
            {
                if (matcher(tabItem))
                    return tabItem;
            }

            // The foreach cast assumes every document host pane is a TabGroupPane; any other pane
            // type there would raise an InvalidCastException.
            foreach (TabGroupPane pane in XamDockManager.DocumentContentHost.Panes)
            {
                foreach (ContentPane content in pane.Panes)
                {
                    if (content is CloseableDockTabItem)
                    {
                        var tabItem = (CloseableDockTabItem) content;
                        if (matcher(tabItem))
                            return tabItem;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Each toggle method flips one fixed panel through ToggleContentPane, which takes hidden
        /// ancestor panes into account.
        /// </summary>
        public void ToggleToolPalette()
        {
            ToggleContentPane(this.toolPaletteContentPane);
        }

        public void ToggleExplorer()
        {
            ToggleContentPane(this.explorerContentPane);
        }

        public void ToggleInspector()
        {
            ToggleContentPane(this.propertyInspectorContentPane);
        }

        public void ToggleExecHistory()
        {
            ToggleContentPane(this.execHistoryContentPane);
        }

        public void ToggleExecLogClick()
        {
            ToggleContentPane(this.execLogContentPane);
        }

        public void ToggleDebugInfo()
        {
            ToggleContentPane(this.debugInfoContentPane);
        }

        public void ToggleErrorDetailLog()
        {
            ToggleContentPane(this.execErrorDetailContentPane);
        }

        /// <summary>
        /// If the active pane is docked, it is floated and then maximized; if it already sits
        /// inside a floating container, that outermost-found floating owner is maximized instead,
        /// leaving the pane where it is.
        /// </summary>
        public void MaximizeActivePane()
        {
            if (XamDockManager.ActivePane == null)
                return;
            
            var floatingOwnerPane = FindFloatingOwnerPane(XamDockManager.ActivePane);

            if (floatingOwnerPane == null)
            {
                XamDockManager.ActivePane.IsFloating = true;
                XamDockManager.ActivePane.IsMaximized = true;
            }
            else
            {
                floatingOwnerPane.IsMaximized = true;
            }
        }

        /// <summary>
        /// Panel and container references from the latest layout; DisposeXamDockManager reads them,
        /// and they are replaced on each rebuild.
        /// </summary>
        private ContentPane explorerContentPane;
        private ContentPane propertyInspectorContentPane;
        private ContentPane toolPaletteContentPane;
        private ContentPane execHistoryContentPane;
        private ContentPane execLogContentPane;
        private ContentPane debugInfoContentPane;
        private ContentPane execErrorDetailContentPane;
        private SplitPane westPane;
        private SplitPane southPane;
        private TabGroupPane southWestTabGroupPane;
        private TabGroupPane southEastTabGroupPane;

        /// <summary>
        /// Rebuilds the default layout from scratch, discarding any user rearrangement, open editor
        /// tabs and floating panes.
        /// </summary>
        public void InitializeLayout()
        {
            DisposeXamDockManager();
            InitXamDockManager();
        }

        /// <summary>
        /// Marshals onto the main thread before raising XamDockManagerInitialized, then
        /// unsubscribes so the event fires once per created dock manager.
        /// </summary>
        private void OnXamDockManagerLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            ThreadUtil.InvokeInMainThread(
                () =>
                {
                    XamDockManagerInitialized(this, EventArgs.Empty);
                    this.XamDockManager.Loaded -= OnXamDockManagerLoaded;
                });
        }

        private void OnXamDockManagerActivePaneChanged(object sender, ActivePaneChangedEventArgs e)
        {
            ActivePaneChanged(sender, e);
        }

        /// <summary>
        /// Only the five glass-wrapped panels follow the lock; the property inspector and debug
        /// info are placed as plain content and are not affected.
        /// </summary>
        public void NotifyIsLockedChanged(bool locked)
        {
            foreach (var layer in glassPaneLayerList)
            {
                layer.IsLocked = locked;
            }
        }

        /// <summary>
        /// Clearing the grid first keeps the new dock manager at Children[0], which the
        /// XamDockManager property depends on.
        /// </summary>
        private void InitXamDockManager()
        {
            this.xamDockManagerGrid.Children.Clear();
            glassPaneLayerList.Clear();

            var xamDockManager = new XamDockManager();
            xamDockManager.Content = new DocumentContentHost();

            this.xamDockManagerGrid.Children.Add(xamDockManager);
            // Subscribed before the panes are added so the Loaded callback cannot be missed.
            xamDockManager.Loaded += OnXamDockManagerLoaded;

            westPane = new SplitPane();
            westPane.Location = XamDockLocation.Left;
            // The west column and its panels share a 300 pixel width; the bottom area and its
            // groups share a 200 pixel height.
            westPane.Width = 300;
            westPane.Visibility = Visibility.Visible;
            westPane.Orientation = System.Windows.Controls.Orientation.Horizontal;
            xamDockManager.Panes.Add(westPane);

            explorerContentPane = new Workaround_ContentPane();
            explorerContentPane.Header = DesignerStrings.DesignerPanelExplorer;
            explorerContentPane.Image = new BitmapImage(new Uri("/WebStudio.Designer;component/Images/ProjectExplorerViewer_small.png", UriKind.RelativeOrAbsolute));
            explorerContentPane.Width = 300;
            // Explorer, tool palette, history, execution log and error detail go through
            // AddWithGlassPane, which registers a lock layer for each.
            AddWithGlassPane(explorerContentPane, explorerTree);
            explorerContentPane.Visibility = Visibility.Visible;
            explorerContentPane.AllowInDocumentHost = false;
            westPane.Panes.Add(explorerContentPane);


            propertyInspectorContentPane = new Workaround_ContentPane();
            propertyInspectorContentPane.Header = DesignerStrings.DesignerPanelPropertyInspector;
            propertyInspectorContentPane.Image = new BitmapImage(new Uri("/WebStudio.Designer;component/Images/PropertyViewer_small.png", UriKind.RelativeOrAbsolute));
            propertyInspectorContentPane.Width = 300;
            propertyInspectorContentPane.Content = propertyInspector;
            propertyInspectorContentPane.Visibility = Visibility.Visible;
            propertyInspectorContentPane.AllowInDocumentHost = false;
            westPane.Panes.Add(propertyInspectorContentPane);

            toolPaletteContentPane = new Workaround_ContentPane();
            toolPaletteContentPane.Header = DesignerStrings.DesignerPanelToolPalette;
            toolPaletteContentPane.Image = new BitmapImage(new Uri("/WebStudio.Designer;component/Images/PaletteViewer_small.png", UriKind.RelativeOrAbsolute));
            // The tool palette is docked on its own at the right edge rather than inside the west
            // split pane.
            toolPaletteContentPane.Location = XamDockLocation.Right;
            toolPaletteContentPane.Width = 300;
            AddWithGlassPane(toolPaletteContentPane, this.toolPalette);
            toolPaletteContentPane.Visibility = Visibility.Visible;
            toolPaletteContentPane.AllowInDocumentHost = false;
            xamDockManager.Panes.Add(toolPaletteContentPane);

            southPane = new SplitPane();
            southPane.Location = XamDockLocation.Bottom;
            southPane.Height = 200.0;
            southPane.Visibility = Visibility.Visible;
            southPane.Orientation = System.Windows.Controls.Orientation.Vertical;
            xamDockManager.Panes.Add(southPane);

            // Two tab groups split the bottom area: the west one holds only execution history, the
            // east one holds the log, debug info and error detail tabs.
            this.southWestTabGroupPane = new Workaround_TabGroupPane();
            this.southWestTabGroupPane.Height = 200.0;
            this.southWestTabGroupPane.Visibility = Visibility.Visible;
            this.southPane.Panes.Add(this.southWestTabGroupPane);

            execHistoryContentPane = new Workaround_ContentPane();
            execHistoryContentPane.Header = DesignerStrings.DesignerPanelExecutionHistory;
            execHistoryContentPane.Image = new BitmapImage(new Uri("/WebStudio.Designer;component/Images/HistoryViewer_small.png", UriKind.RelativeOrAbsolute));
            execHistoryContentPane.Height = 200.0;
            AddWithGlassPane(execHistoryContentPane, this.historyTreeView);
            execHistoryContentPane.Visibility = Visibility.Visible;
            execHistoryContentPane.AllowInDocumentHost = false;
            this.southWestTabGroupPane.Panes.Add(execHistoryContentPane);

            this.southEastTabGroupPane = new Workaround_TabGroupPane();
            this.southEastTabGroupPane.Height = 200.0;
            this.southEastTabGroupPane.Visibility = Visibility.Visible;
            this.southPane.Panes.Add(this.southEastTabGroupPane);

            execLogContentPane = new Workaround_ContentPane();
            execLogContentPane.Header = DesignerStrings.DesignerPanelExecutionLog;
            execLogContentPane.Image = new BitmapImage(new Uri("/WebStudio.Designer;component/Images/LogViewer_small.png", UriKind.RelativeOrAbsolute));
            execLogContentPane.Height = 200.0;
            AddWithGlassPane(execLogContentPane, this.executionLog);
            execLogContentPane.Visibility = Visibility.Visible;
            execLogContentPane.AllowInDocumentHost = false;
            this.southEastTabGroupPane.Panes.Add(execLogContentPane);

            debugInfoContentPane = new Workaround_ContentPane();
            debugInfoContentPane.Header = DesignerStrings.DesignerPanelDebugInfo;
            debugInfoContentPane.Image = new BitmapImage(new Uri("/WebStudio.Designer;component/Images/DebugViewer_small.png", UriKind.RelativeOrAbsolute));
            debugInfoContentPane.Height = 200.0;
            debugInfoContentPane.Content = this.debugInfo;
            debugInfoContentPane.Visibility = Visibility.Visible;
            debugInfoContentPane.AllowInDocumentHost = false;
            this.southEastTabGroupPane.Panes.Add(debugInfoContentPane);

            execErrorDetailContentPane = new Workaround_ContentPane();
            execErrorDetailContentPane.Header = DesignerStrings.DesignerPanelExecutionErrorDetail;
            execErrorDetailContentPane.Image = new BitmapImage(new Uri("/WebStudio.Designer;component/Images/ErrorLogViewer_small.png", UriKind.RelativeOrAbsolute));
            execErrorDetailContentPane.Height = 200.0;
            AddWithGlassPane(execErrorDetailContentPane, this.errorDetailLog);
            execErrorDetailContentPane.Visibility = Visibility.Visible;
            execErrorDetailContentPane.AllowInDocumentHost = false;
            this.southEastTabGroupPane.Panes.Add(execErrorDetailContentPane);

            // The execution log is the tab shown first in the east group.
            this.southEastTabGroupPane.SelectedPane = execLogContentPane;

            // Subscribed last, after all panes exist; DisposeXamDockManager removes this handler
            // first.
            xamDockManager.ActivePaneChanged += OnXamDockManagerActivePaneChanged;

            this.propertyInspectorContentPane.Content = this.propertyInspector;
            this.debugInfoContentPane.Content = this.debugInfo;
            this.southEastTabGroupPane.SelectedPane = execLogContentPane;

            return;
        }

        /// <summary>
        /// Wraps the element in a new GlassPaneLayer, keeps it for lock propagation and installs
        /// the layer, not the element, as the pane content.
        /// </summary>
        private void AddWithGlassPane(ContentPane contentPane, FrameworkElement frameworkElement)
        {
            var glassPaneLayer = new GlassPaneLayer(frameworkElement);
            this.glassPaneLayerList.Add(glassPaneLayer);
            contentPane.Content = glassPaneLayer;
        }

        /// <summary>
        /// Order matters: the handler is detached before closing tabs so tab teardown does not
        /// raise ActivePaneChanged, closeable tabs are closed before the fixed panels, and
        /// containers are closed after their children. The final loops catch panes created by the
        /// user, such as extra document tab groups or leftover root panes.
        /// </summary>
        private void DisposeXamDockManager()
        {
            XamDockManager.ActivePaneChanged -= OnXamDockManagerActivePaneChanged;

            CloseAllTab();

            DisposeContentPane(explorerContentPane);
            DisposeContentPane(propertyInspectorContentPane);
            DisposeContentPane(toolPaletteContentPane);
            DisposeContentPane(execHistoryContentPane);
            DisposeContentPane(execLogContentPane);
            DisposeContentPane(debugInfoContentPane);
            DisposeContentPane(execErrorDetailContentPane);

            DisposePane(westPane);
            DisposePane(southWestTabGroupPane);
            DisposePane(southEastTabGroupPane);
            DisposePane(southPane);

            foreach (TabGroupPane pane in XamDockManager.DocumentContentHost.Panes)
            {
                DisposeTabGroupPane(pane);
            }
            XamDockManager.DocumentContentHost.Panes.Clear();

            foreach (PaneBase paneBase in XamDockManager.Panes)
            {
                DisposePane(paneBase);
            }
            XamDockManager.Panes.Clear();

            XamDockManager.Content = null;
            XamDockManager.DataContext = null;
        }

        /// <summary>
        /// Tabs are gathered into a list first because CloseTabItem removes each tab from the very
        /// collections being walked; the ToArray snapshots guard the recursion the same way.
        /// </summary>
        private void CloseAllTab()
        {
            var lst = new List<CloseableDockTabItem>();
            CollectTabItem(lst, XamDockManager.FloatingPanes.ToArray());
            CollectTabItem(lst, XamDockManager.Panes.ToArray());
            CollectTabItem(lst, XamDockManager.DocumentContentHost.Panes.ToArray());

            foreach (CloseableDockTabItem pane in lst)
            {
                CloseTabItem(pane);
            }

            XamDockManager.DocumentContentHost.Panes.Clear();
        }

        /// <summary>
        /// Dispatches on the concrete pane type; any other PaneBase subtype is ignored.
        /// </summary>
        private void DisposePane(PaneBase paneBase)
        {
            if (paneBase is ContentPane)
            {
                DisposeContentPane((ContentPane)paneBase);
                return;
            }
            if (paneBase is SplitPane)
            {
                DisposeSplitPane((SplitPane)paneBase);
                return;
            }
            if (paneBase is TabGroupPane)
            {
                DisposeTabGroupPane((TabGroupPane)paneBase);
                return;
            }
        }

        /// <summary>
        /// Null is accepted because the panel fields are unset until a layout has been built. Only
        /// GlassPaneLayer content is disposed; other content, such as the property inspector, is
        /// merely detached.
        /// </summary>
        private void DisposeContentPane(ContentPane contentPane)
        {
            if (contentPane == null)
                return;

            WorkAround_CloseContentPane(contentPane);

            if (contentPane.Content is GlassPaneLayer)
            {
                var glassPaneLayer = (GlassPaneLayer) contentPane.Content;
                glassPaneLayer.Dispose();
            }

            contentPane.DataContext = null;
            contentPane.Content = null;
            contentPane.Header = null;
            contentPane.Image = null;
        }

        /// <summary>
        /// Disposes children depth first, then clears and closes the split pane itself.
        /// </summary>
        private void DisposeSplitPane(SplitPane splitPane)
        {
            if (splitPane == null)
                return;

            foreach (PaneBase pane in splitPane.Panes)
            {
                DisposePane(pane);
            }
            splitPane.Panes.Clear();
            splitPane.ClosePane();
            splitPane.ClosePaneInternal();
        }

        /// <summary>
        /// Same depth-first teardown as for split panes, limited to content pane children.
        /// </summary>
        private void DisposeTabGroupPane(TabGroupPane tabGroupPane)
        {
            if (tabGroupPane == null)
                return;

            foreach (ContentPane contentPane in tabGroupPane.Panes)
            {
                DisposeContentPane(contentPane);
            }
            tabGroupPane.Panes.Clear();
            tabGroupPane.ClosePane();
            tabGroupPane.ClosePaneInternal();
        }

        /// <summary>
        /// Hides only the pane itself when it is effectively visible. Otherwise one hidden level is
        /// restored per call: if both the pane and its tab group were hidden, the first toggle
        /// shows the pane, which still reads as collapsed, and the second shows the group.
        /// </summary>
        private void ToggleContentPane(ContentPane contentPane)
        {
            var visibility = WorkAround_GetContentPaneVisibility(contentPane);

            if (visibility == Visibility.Visible)
            {
                contentPane.Visibility = Visibility.Collapsed;
            }
            else
            {
                WorkAround_SetContentPaneVisible(contentPane);
            }
        }

        /// <summary>
        /// Skips panes that are already effectively hidden, including those hidden through an
        /// ancestor; a maximized pane is restored before it is closed.
        /// </summary>
        private static void WorkAround_CloseContentPane(ContentPane contentPane)
        {
            if (WorkAround_GetContentPaneVisibility(contentPane) == Visibility.Collapsed)
                return;

            contentPane.IsMaximized = false;
            contentPane.ClosePane();
            contentPane.ClosePaneInternal();
        }

        /// <summary>
        /// Walks up the owner chain and returns the nearest floating container, or null when the
        /// pane is docked.
        /// </summary>
        private static ContainerPane FindFloatingOwnerPane(ContentPane contentPane)
        {
            for (ContainerPane ownerPane = contentPane.OwnerPane; 
                ownerPane != null;
                ownerPane = ownerPane.OwnerPane)
            {
                if (ownerPane.IsFloating)
                    return ownerPane;
            }

            return null;
        }

        // ----------------- WorkAround -----------------
        private static Visibility WorkAround_GetContentPaneVisibility(ContentPane contentPane)
        {
            // Reports a pane as visible only when it and every owner up the chain are Visible; one
            // hidden ancestor makes the whole pane count as collapsed.
            if (contentPane.Visibility != Visibility.Visible)
                return Visibility.Collapsed;
            for (var container = contentPane.OwnerPane;
                 container != null;
                 container = container.OwnerPane)
            {
                if (container.Visibility != Visibility.Visible)
                    return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        /// <summary>
        /// Makes one hidden level visible: the pane itself if it is hidden, otherwise the nearest
        /// hidden owner. After an owner is shown, the pane is selected in its tab group so the
        /// restored group opens on the requested tab rather than on a sibling.
        /// </summary>
        private static void WorkAround_SetContentPaneVisible(ContentPane contentPane)
        {
            if (contentPane.Visibility != Visibility.Visible)
            {
                contentPane.Visibility = Visibility.Visible;
                return;
            }

            for (var container = contentPane.OwnerPane;
                 container != null;
                 container = container.OwnerPane)
            {
                if (container.Visibility != Visibility.Visible)
                {
                    container.Visibility = Visibility.Visible;

                    if (contentPane.OwnerPane is TabGroupPane)
                    {
                        var tabGroupPane = (TabGroupPane)contentPane.OwnerPane;
                        tabGroupPane.SelectedPane = contentPane;
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Recursively flattens split panes and tab groups into the list; a closeable tab is added
        /// as a leaf without searching inside it.
        /// </summary>
        private static void CollectTabItem(ICollection<CloseableDockTabItem> list, IEnumerable<PaneBase> panes)
        {
            foreach (PaneBase paneBase in panes)
            {
                var tabItem = paneBase as CloseableDockTabItem;

                if (tabItem != null)
                {
                    list.Add(tabItem);
                }
                else
                {
                    var sp = paneBase as SplitPane;
                    if (sp != null)
                    {
                        CollectTabItem(list, sp.Panes.ToArray());
                    }
                    else
                    {
                        var tg = paneBase as TabGroupPane;
                        if (tg != null)
                            CollectTabItem(list, tg.Panes.ToArray());
                    }
                }

            }
        }

        /// <summary>
        /// Tab group used for the bottom area: floating, docking and unpinning are switched off and
        /// the window position menu is hidden, so the groups stay fixed in place.
        /// </summary>
        private class Workaround_TabGroupPane : TabGroupPane
        {
            public Workaround_TabGroupPane()
            {
                this.WindowPositionMenuVisibility = Visibility.Collapsed;
            }

            protected override bool SupportsFloating
            {
                get { return false; }
            }
            protected override bool SupportsDocking
            {
                get { return false; }
            }
            protected override bool SupportsUnpinning
            {
                get { return false; }
            }
        }

        /// <summary>
        /// Panel type for all seven fixed panels: it cannot be floated, docked elsewhere, pinned or
        /// moved into the document host, and the float, dock and tabbed-document calls are
        /// overridden to do nothing, so even direct calls leave the pane where it is.
        /// </summary>
        private class Workaround_ContentPane : ContentPane
        {
            public Workaround_ContentPane()
            {
                this.AllowInDocumentHost = false;
                this.AllowPinning = false;
                this.WindowPositionMenuVisibility = Visibility.Collapsed;
                this.PinButtonVisibility = Visibility.Collapsed;
            }

            protected override bool SupportsFloating
            {
                get { return false; }
            }
            protected override bool SupportsDocking
            {
                get { return false; }
            }
            protected override bool SupportsUnpinning
            {
                get { return false; }
            }

            protected override void FloatPane()
            {
            }
            public override void DockPane()
            {
            }
            public override void DockAsTabbedDocument()
            {
            }
        }
    }
}
