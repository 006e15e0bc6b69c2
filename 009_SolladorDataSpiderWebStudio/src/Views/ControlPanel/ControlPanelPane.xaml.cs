/*
 * Shows the licensed control-panel tools as tiles and manages how each tile looks and behaves as
 * it moves between minimized, normal and overlay states. The constructor sizes the page from the
 * tool count and fills the DataContext with one tool per licensed key, narrowed by configured
 * names when there are any. It also hooks each non-empty tile for hover borders and
 * click-to-overlay. When a tile starts changing state it is tagged with a shared marker: the
 * panel's animation start blanks the marked tiles, and animation completion gives them the
 * templates for their new state and clears the marker. Maximize opens one tool in overlay and then
 * runs a one-shot callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using Sollador.DataSpider.WebStudio.Resources.ControlPanel;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.Framework.Util;

using Infragistics.Controls.Lists;
using Infragistics.Controls.Lists.Primitives;
using Infragistics.Controls.Menus;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel
{
    /// <summary>
    /// ControlPanelTool 리스트를 TilePaneView로 보여줍니다.
    /// </summary>
    public partial class ControlPanelPane : UserControl
    {
        /// <summary>
        /// Source of ControlPanelToolNames; an empty array means every licensed tool is shown,
        /// otherwise only the tools named there.
        /// </summary>
        private readonly IWebStudioConfigService configService;
        private MouseClickManager mouseClickManager;
        /// <summary>
        /// Pending callback set by Maximize and cleared after it runs, so it fires once even though
        /// OnMaximized stays subscribed for later animations.
        /// </summary>
        private Action maximizedCallback;
        /// <summary>
        /// Makes sure the Loaded handler schedules Maximize only on the first load, even if Loaded
        /// is raised again.
        /// </summary>
        private bool isControlPanelInitialized = false;
        /// <summary>
        /// Makes sure the animation handlers are attached to the panel only once, on the first
        /// state change seen.
        /// </summary>
        private bool isTilePanelInitialized = false;
        /// <summary>
        /// Set when a state change begins and reset when its animation completes, so the animation
        /// handlers ignore animations that were not caused by a state change.
        /// </summary>
        private bool isStateChangingRaised = false;

        /// <summary>
        /// Marker stored in the Tag of tiles that are changing state; it is matched by reference,
        /// so the class needs no members.
        /// </summary>
        private static readonly TileStateTransition transition = new TileStateTransition();

        class TileStateTransition { }

        public ControlPanelPane()
        {
            InitializeComponent();
            // Must be set before InitializeControlPanel, because both the row count and the tool
            // list read the configured names.
            configService = Studio.StudioContext.GetService<IWebStudioConfigService>();
            InitializeControlPanel();
        }

        public ControlPanelPane(ToolKey key, Action callback)
            : this()
        {
            ControlPanelTileView.Loaded += (o, e) => {
                if (!isControlPanelInitialized)
                {
                    // BeginInvoke defers Maximize until the current Loaded handling has finished.
                    Dispatcher.BeginInvoke(() => Maximize(key, callback));
                    isControlPanelInitialized = true;
                }
            };
        }

        public void Maximize(ToolKey key, Action callback)
        {
            // Every item whose tool key matches is handled, and each match replaces
            // maximizedCallback.
            foreach (var item in ControlPanelTileView.Items)
            {
                if (((ControlPanelTool)item.DataContext).Key == key)
                {
                    maximizedCallback = callback;
                    if (item.TileState != TileState.Overlay)
                    {
                        TilePanel panel = item.Parent as TilePanel;
                        // Removing before adding keeps a single subscription, however many times
                        // Maximize is called.
                        panel.AnimationCompleted -= OnMaximized; // 가지고 있는 이벤트핸들러는 해지
                        panel.AnimationCompleted += OnMaximized;

                        // Setting the state starts the panel animation; OnMaximized runs the
                        // callback when that animation completes.
                        item.TileState = TileState.Overlay;
                    }
                    else
                    {
                        // The tile is already in overlay, so no animation will complete; the
                        // callback is run straight away.
                        ExecuteMaximizedCallback();
                    }
                }
            }
        }

        private void OnMaximized(object sender, EventArgs e)
        {
            ExecuteMaximizedCallback();
        }

        private void ExecuteMaximizedCallback()
        {
            // The callback field is read when the dispatched work runs, so a callback set by a
            // later Maximize call in the meantime is the one that runs, and only once.
            Dispatcher.BeginInvoke(() =>
            {
                if (maximizedCallback != null)
                {
                    maximizedCallback();
                    maximizedCallback = null;
                }
            });
        }

        #region Initialize

        private void InitializeControlPanel()
        {
            ControlPanelTileView.RowsInPage = CalculateRowCount();
            // Subscribing before DataContext is set lets the handler see tiles added from then on.
            ControlPanelTileView.Items.CollectionChanged += OnItemsCollectionChanged;
            DataContext = CreateControlPanelTools();

            mouseClickManager = new MouseClickManager(this, 500);
            // Tiles are registered with the click manager as they are added; its Click puts a tile
            // into overlay.
            mouseClickManager.Click += OnMouseClickManagerClick;
        }

        /// <summary>
        /// Rounds up so a partly filled last row still counts: 7 tools in 3 columns gives 2 with
        /// remainder 1, so 3 rows, while 6 tools give exactly 2. ColumnsInPage must not be zero.
        /// </summary>
        private int CalculateRowCount()
        {
            int columnCount = ControlPanelTileView.ColumnsInPage;
            int toolCount = GetToolCount();
            int quotient = toolCount / columnCount;
            if (toolCount % columnCount != 0)
            {
                return quotient + 1;
            }
            return quotient;
        }

        private ObservableCollection<ControlPanelTool> CreateControlPanelTools()
        {
            var tools = new ObservableCollection<ControlPanelTool>();
            var manager = new HeaderColorManager();
            // Tools follow the order of the enum values; configured names only filter and don't
            // reorder. Each added tool takes the next header color.
            foreach (ToolKey key in EnumUtil.GetValues<ToolKey>().Filter(toolKey => toolKey.IsLicensed()))
            {
                // An empty name list means no filtering, so every licensed key gets a tool.
                if (configService.ControlPanelToolNames.Length > 0)
                {
                    if (configService.ControlPanelToolNames.Contains(name => key.ToString() == name))
                    {
                        tools.Add(ControlPanelToolFactory.Instance.Create(Studio.StudioContext, key, manager.NextColor));
                    }
                }
                else
                {
                    tools.Add(ControlPanelToolFactory.Instance.Create(Studio.StudioContext, key, manager.NextColor));
                }
            }

            return tools;
        }

        #endregion

        #region Tile Event Handlers

        private void OnTileDragStarted(object sender, TileDragStartedEventArgs e)
        {
            // Stops every drag as soon as it starts, so tiles cannot be rearranged by dragging.
            TilePanel.StopDrag(e.DragElement, true);
        }

        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only Add actions and only the first new item are handled.
                TilePane tilePane = (TilePane)e.NewItems[0];
                // Empty tiles get no hand cursor, click handling or hover border.
                if (tilePane.IsEmptyTile == false)
                {
                    tilePane.Cursor = Cursors.Hand;

                    mouseClickManager.AddControl(tilePane);

                    tilePane.MouseEnter += OnTilePaneMouseEnter;
                    tilePane.MouseLeave += OnTilePaneMouseLeave;
                }
            }
        }

        private void OnTilePaneMouseEnter(object sender, MouseEventArgs e)
        {
            TilePane tilePane = (TilePane)sender;
            // Tiles in overlay keep their own border; only the other states show the hover border.
            if (tilePane.TileState != TileState.Overlay)
            {
                tilePane.BorderThickness = new Thickness(2);
                tilePane.BorderBrush = Resources["TilePaneMouseOverBorderBrushKey"] as SolidColorBrush;
            }
        }

        private void OnTilePaneMouseLeave(object sender, MouseEventArgs e)
        {
            TilePane tilePane = (TilePane)sender;
            if (tilePane.TileState != TileState.Overlay)
            {
                RestoreNormalBorder(tilePane);
            }
        }

        /// <summary>
        /// Takes back the hover border, so the tile shows the border its style gives it.
        /// </summary>
        private static void RestoreNormalBorder(TilePane tilePane)
        {
            // ClearValue drops the local values set on hover, so the style's thickness and brush
            // apply again.
            tilePane.ClearValue(Control.BorderThicknessProperty);
            tilePane.ClearValue(Control.BorderBrushProperty);
        }

        private void OnMouseClickManagerClick(object sender, MouseButtonEventArgs e)
        {
            TilePane tilePane = (TilePane)sender;
            // Clicking a tile that is already in overlay does nothing.
            if (tilePane.TileState != TileState.Overlay)
            {
                tilePane.TileState = TileState.Overlay;
            }
        }

        private void OnMaximizedStateChanging(object sender, TileStateChangingEventArgs e)
        {
            isStateChangingRaised = true;
            TilePane tilePane = (TilePane)e.Element;
            // The cast passes a null Parent through, which the null check below handles.
            TilePanel panel = (TilePanel)tilePane.Parent;
            if (tilePane.IsEmptyTile == false)
            {
                // The marker lets the animation handlers find this tile; the context menu is
                // chosen now, from the state the tile is moving to.
                tilePane.Tag = transition;
                SetContextMenu(tilePane, e.NewState);
            }

            if (panel != null)
            {
                // The handlers are attached to the first panel seen and never to another.
                if (!isTilePanelInitialized)
                {
                    isTilePanelInitialized = true;
                    panel.AnimationStarted += OnAnimationStarted;
                    panel.AnimationCompleted += OnAnimationCompleted;
                }
            }
        }

        private void OnAnimationStarted(object sender, EventArgs e)
        {
            if (isStateChangingRaised)
            {
                // While the animation runs, each marked tile shows EmptyTemplate instead of its
                // content.
                foreach (TilePane tilePane in ControlPanelTileView.VisibleTiles)
                {
                    if (tilePane.Tag == transition)
                    {
                        tilePane.ContentTemplate = Resources["EmptyTemplate"] as DataTemplate;
                    }
                }
            }
        }

        private void OnAnimationCompleted(object sender, EventArgs e)
        {
            if (isStateChangingRaised)
            {
                foreach (TilePane tilePane in ControlPanelTileView.VisibleTiles)
                {
                    if (tilePane.Tag == transition)
                    {
                        // TileState already holds the new state here, so ChangeTileLooks picks the
                        // templates for it; clearing Tag keeps the tile from being handled again.
                        ChangeTileLooks(tilePane);
                        tilePane.Tag = null;
                    }
                }
                isStateChangingRaised = false;
            }
        }

        private void SetContextMenu(TilePane tile, TileState newState)
        {
            // Overlay tiles get a context menu with one help item for the tool's HelpPath; any
            // other state removes the menu manager.
            if (newState == TileState.Overlay)
            {
                XamContextMenu menu = new XamContextMenu();
                menu.Items.Add(new CommandMenuItem(new HelpMenuCommand(((ControlPanelTool)tile.DataContext).HelpPath)));
                ContextMenuService.SetManager(tile, new ContextMenuManager() { ContextMenu = menu });
            }
            else
            {
                ContextMenuService.SetManager(tile, null);
            }
        }

        private void ChangeTileLooks(TilePane tile)
        {
            // Any state other than these three leaves the templates as they are.
            switch (tile.TileState)
            {
                case TileState.Minimized:
                    tile.ContentTemplate = Resources["AppTemplateMinimized"] as DataTemplate;
                    tile.HeaderTemplate = Resources["AppHeaderTemplateMinimized"] as DataTemplate;
                    tile.Cursor = Cursors.Hand;
                    RestoreNormalBorder(tile);
                    break;
                case TileState.Normal:
                    tile.ContentTemplate = Resources["AppTemplate"] as DataTemplate;
                    tile.HeaderTemplate = Resources["AppHeaderTemplate"] as DataTemplate;
                    tile.Cursor = Cursors.Hand;
                    RestoreNormalBorder(tile);
                    break;
                case TileState.Overlay:
                    var tool = tile.Data as ControlPanelTool;
                    // The overlay content is the tool's own template, and the null cursor drops
                    // the hand cursor used in the other states.
                    tile.ContentTemplate = GetControlPanelTemplate(tool.Key);
                    tile.HeaderTemplate = Resources["AppHeaderTemplate"] as DataTemplate;
                    tile.Cursor = null;
                    RestoreNormalBorder(tile);
                    break;
            }
        }

        /// <summary>
        /// Looks up a DataTemplate resource named after the key, so every tool that can be opened
        /// in overlay needs one; when it is missing or not a DataTemplate, an ArgumentException is
        /// thrown with the key name as the parameter name.
        /// </summary>
        private DataTemplate GetControlPanelTemplate(ToolKey key)
        {
            DataTemplate template = Resources[key.ToString()] as DataTemplate;
            if (template == null)
            {
                throw new ArgumentException("Invalid key", key.ToString());
            }
            return template;
        }

        private int GetToolCount()
        {
            if (configService.ControlPanelToolNames.Length > 0)
            {
                // Counts the configured names that parse to a key (case-sensitive) that is
                // licensed; names that are not keys are ignored.
                return configService.ControlPanelToolNames
                        .Filter(name => Enum.IsDefined(typeof(ToolKey), name) &&
                                        ((ToolKey)Enum.Parse(typeof(ToolKey), name, false)).IsLicensed()).Length;
            }
            else
            {
                return EnumUtil.GetValues<ToolKey>().Filter(toolKey => toolKey.IsLicensed()).Length;
            }
        }

        #endregion

        #region helper classes

        /// <summary>
        /// Hands out header colors by round robin over three lists of four colors each.
        /// </summary>
        private class HeaderColorManager
        {
            private readonly LinkedList<Color>[] colorLists;

            public HeaderColorManager()
            {
                colorLists = CreateColorLists();
            }

            public Color NextColor
            {
                get
                {
                    // index starts at -1, so calls 1, 2 and 3 take the first color of list1, list2
                    // and list3, and call 4 takes the second color of list1; the sequence repeats
                    // after 12 calls.
                    index++;
                    var list = colorLists[index % colorLists.Length];
                    var node = list.First;
                    var color = node.Value;
                    list.RemoveFirst();
                    // The same node is moved from the front to the back, so each list cycles
                    // through its colors.
                    list.AddLast(node);
                    return color;
                }
            }

            private LinkedList<Color>[] CreateColorLists()
            {
                LinkedList<Color> list1 = new LinkedList<Color>(
                    new Color[] {
                    Color.FromArgb(255, 217, 219,  86),
                    Color.FromArgb(255, 174, 188,  33),
                    Color.FromArgb(255, 117, 113,  22),
                    Color.FromArgb(255,  69,  65,   0)
                });
                LinkedList<Color> list2 = new LinkedList<Color>(
                    new Color[] {
                    Color.FromArgb(255, 141, 195, 233),
                    Color.FromArgb(255,  76, 136, 190),
                    Color.FromArgb(255,   0,  71, 127),
                    Color.FromArgb(255,  74, 112, 139)
                });
                LinkedList<Color> list3 = new LinkedList<Color>(
                    new Color[] {
                    Color.FromArgb(255, 251, 179, 107),
                    Color.FromArgb(255, 255, 121,   0),
                    Color.FromArgb(255, 205,  83,  10),
                    Color.FromArgb(255, 139,  69,  19)
                });
                return new LinkedList<Color>[] { list1, list2, list3 };
            }

            private int index = -1;
        }

        private class HelpMenuCommand : MenuCommand
        {
            public HelpMenuCommand(string path)
            {
                // The label comes from resources; executing the command shows help for the path
                // given to the constructor.
                Label = ControlPanelStrings.HelpMenuCommandLabel;
                ExecuteInvoked += (s, e) => HelpUtil.ShowHelp(path);
            }
        }

        #endregion
    }
}
