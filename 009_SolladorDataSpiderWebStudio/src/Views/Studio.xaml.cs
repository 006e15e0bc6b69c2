/*
 * Hosts the main studio window as a single shared instance: Setup creates it and SetupModel
 * publishes its context and fills the menu and tool bar with actions that open tool tabs. The Open
 * methods select an existing tab of a tool's type instead of opening a second one. Opening a tab
 * hides the start page, and closing the last tab shows it again. Tools built by a factory are kept
 * in a static map by control type, so their close and activation hooks can run later. Logout first
 * asks every tab to close, then logs out once the tab list is empty and clears the static state;
 * session errors hold that teardown back until the error overlay goes away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Reflection;

using Infragistics.Controls.Interactions;

using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Auth;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.ControlPanel;
using Sollador.DataSpider.WebStudio.Views.Explorer;
using Sollador.DataSpider.WebStudio.Views.MyApps.Logs;
using Sollador.DataSpider.WebStudio.Views.MyApps.Projects;
using Sollador.DataSpider.WebStudio.Views.MyApps.Services;
using Sollador.DataSpider.WebStudio.Views.MyApps.Triggers;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Views.TriggerRetry;
using Sollador.DataSpider.WebStudio.Views.TriggerRetry.Models;
using Sollador.DataSpider.WebStudio.Views.Util;
using Sollador.DataSpider.WebStudio.Views.Version;
using Sollador.DataSpider.WebStudio.Resources;

namespace Sollador.DataSpider.WebStudio.Views
{
    public partial class Studio
    {
        /// <summary>
        /// Each change writes the value straight into the ToolBarArea grid row as a fixed pixel
        /// height; for example, 48.0 becomes new GridLength(48.0).
        /// </summary>
        public static readonly DependencyProperty ToolBarHeightProperty =
            DependencyProperty.Register("ToolBarHeight", typeof(double), typeof(Studio),
                new PropertyMetadata((d, e) => ((Studio)d).ToolBarArea.Height = new GridLength((double)e.NewValue)));

        /// <summary>
        /// The callback runs only when the value actually changes, so the default false never
        /// reaches it; that is why the constructor calls OnIsRepositoryAvailableChanged(false)
        /// itself.
        /// </summary>
        public static readonly DependencyProperty IsRepositoryAvailableProperty =
            DependencyProperty.Register("IsRepositoryAvailable", typeof(bool), typeof(Studio),
                new PropertyMetadata((d, e) => ((Studio)d).OnIsRepositoryAvailableChanged((bool)e.NewValue)));

        /// <summary>
        /// 512000 equals 500 × 1024.
        /// </summary>
        public const long TextEditorReadMaxSize = 512000;

        // ToolBar はこの幅より小さい場合、スクロールボタンが出てきます。
        private const double ToolBarScrollStartWidth = 1200;

        /// <summary>
        /// Both designer types are looked up by name from another assembly. designerType then
        /// serves as the key into toolHeaders and studioTools, and designerFactoryType is
        /// instantiated by reflection in OpenDesigner.
        /// </summary>
        private static readonly Type designerFactoryType = CrossAssemblyTypeResolver.GetType(
            "Sollador.DataSpider.WebStudio.Designer.Views.DesignerFactory");
        private static readonly Type designerType = CrossAssemblyTypeResolver.GetType(
            "Sollador.DataSpider.WebStudio.Designer.Views.Designer");

        /// <summary>
        /// Set only by Setup and cleared by CleanUp, so Instance is null before setup and after
        /// logout teardown.
        /// </summary>
        private static Studio instance;
        public static Studio Instance { get { return instance; } }

        /// <summary>
        /// Assigned in SetupModel and cleared in CleanUp, together with
        /// Models.StudioContext.Current.
        /// </summary>
        private static StudioContext studioContext;
        public static StudioContext StudioContext
        {
            get { return studioContext; }
        }

        /// <summary>
        /// Maps each tab content type to its caption and small icon. OpenTab indexes it with
        /// content.GetType(), so opening a control whose exact type is not registered here throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<Type, ImageHeader> toolHeaders = new Dictionary<Type, ImageHeader>();

        /// <summary>
        /// Holds only tools opened through OpenTab(StudioTool), keyed by the runtime type of their
        /// control. CloseContentTab(UserControl) runs the tool's TabClosedAction and then removes
        /// the entry; the already-open branch of OpenDesigner reads it.
        /// </summary>
        private static readonly IDictionary<Type, StudioTool> studioTools = new Dictionary<Type, StudioTool>();

        /// <summary>
        /// Menu captions are read once from the localized strings, when the class is first used.
        /// </summary>
        private class MenuNames
        {
            public static readonly string Help = StudioStrings.HelpLabel;
            public static readonly string VersionInfo = StudioStrings.VersionInfoLabel;
            public static readonly string Logout = StudioStrings.LogoutLabel;
        }

        /// <summary>
        /// Registers a header for every type that can appear as a tab. Keys must be exact runtime
        /// types, because lookups use GetType() rather than inheritance.
        /// </summary>
        static Studio()
        {
            toolHeaders.Add(designerType, new ImageHeader(StudioStrings.DesignerLabel, "/WebStudio.Studio;component/Images/ScriptDesigner_small.png"));
            toolHeaders.Add(typeof(MyProjects), new ImageHeader(StudioStrings.MyProjectsLabel, "/WebStudio.Studio;component/Images/MyProjects_small.png"));
            toolHeaders.Add(typeof(MyTriggers), new ImageHeader(StudioStrings.MyTriggersLabel, "/WebStudio.Studio;component/Images/MyTriggers_small.png"));
            toolHeaders.Add(typeof(MyLogs), new ImageHeader(StudioStrings.MyLogsLabel, "/WebStudio.Studio;component/Images/MyLogs_small.png"));
            toolHeaders.Add(typeof(MyServices), new ImageHeader(StudioStrings.MyServicesLabel, "/WebStudio.Studio;component/Images/MyServices_small.png"));
            toolHeaders.Add(typeof(ExplorerPane), new ImageHeader(StudioStrings.ExplorerLabel, "/WebStudio.Studio;component/Images/Explorer_small.png"));
            toolHeaders.Add(typeof(ControlPanelPane), new ImageHeader(StudioStrings.ControlPanelLabel, "/WebStudio.Studio;component/Images/ControlPanel/ControlPanel_small.png"));
            toolHeaders.Add(typeof(TriggerRetryPane), new ImageHeader(StudioStrings.TriggerRetryLabel, "/WebStudio.Studio;component/Images/OpenTriggerRetry_small.png"));
        }

        public bool IsRepositoryAvailable
        {
            get { return (bool)GetValue(IsRepositoryAvailableProperty); }
            set { SetValue(IsRepositoryAvailableProperty, value); }
        }

        /// <summary>
        /// Carries out the expand and collapse animations that IsToolBarExpanded requests.
        /// </summary>
        private readonly ToolBarAnimationManager animationManager = new ToolBarAnimationManager();

        /// <summary>
        /// True at start, so the tool bar begins expanded.
        /// </summary>
        private bool toolBarExpanded = true;

        /// <summary>
        /// 新しい <see cref="T:Studio"/> クラスのインスタンスを初期化します。
        /// </summary>
        private Studio()
        {
            // Must come first, because the next calls touch named elements such as
            // RepositoryImage.
            InitializeComponent();

            // Routes user notifications to the GUI message handler.
            UserNotification.DelegateTarget = new GuiMessageHandler();
            OnIsRepositoryAvailableChanged(false); // by default, repository is seen as unavailable

        }

        /// <summary>
        /// The constructor is private, so this is the only way to create the studio; each call
        /// replaces the previous instance.
        /// </summary>
        public static void Setup()
        {
            instance = new Studio();
        }

        public double ToolBarHeight
        {
            get { return (double)GetValue(ToolBarHeightProperty); }
            set { SetValue(ToolBarHeightProperty, value); }
        }

        public bool IsToolBarExpanded
        {
            get
            {
                return toolBarExpanded;
            }
            set
            {
                // The flag is stored before the animation starts, so the getter reports the
                // requested state while the animation is still running.
                toolBarExpanded = value;

                if (toolBarExpanded)
                {
                    animationManager.ExpandToolBar();
                }
                else
                {
                    animationManager.CollapseToolBar();
                }
            }
        }

        private void OnExpansionCompleted(object sender, EventArgs e)
        {
            // Hands the end of the expansion animation back to the manager.
            animationManager.FinishExpansion();
        }

        public static Panel MainContentPanel
        {
            // Searches the visual tree from the application root rather than using Instance, and
            // returns whichever Studio it finds there first.
            get { return ControlUtil.FindChild<Studio>(Application.Current.RootVisual).MainContent; }
        }

        /// <summary>
        /// Set to true when the user confirms logout, and back to false on cancel or in CleanUp.
        /// While it is true, ShowStartPage treats an empty tab list as the signal to finish logging
        /// out.
        /// </summary>
        public bool IsLogoutInProgress { get; private set; }

        /// <summary>
        /// Set by the three session-error methods; while it is true, CleanUp returns without doing
        /// anything.
        /// </summary>
        public bool HasSessionError { get; private set; }

        public StudioViewModel ViewModel
        {
            get { return ControlUtil.CastDataContext<StudioViewModel>(this); }
        }

        public CloseableImageTabItem[] ContentTabItems
        {
            // Returns a snapshot array; OfType drops any item that is not a CloseableImageTabItem.
            get { return ContentTab.Items.OfType<CloseableImageTabItem>().ToArray(); }
        }

        public void CancelLogout()
        {
            // Clearing the flag on the UI thread means that tabs closed afterwards no longer
            // trigger ExecuteLogout from ShowStartPage.
            ThreadUtil.InvokeInMainThread(() =>
            {
                IsLogoutInProgress = false;
                LogoutLayer.Dispose();
            });
        }

        public void CloseContentTab(UserControl content)
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                // Removes the tab if one hosts this control, then runs the tool's close hook and
                // unregisters the tool. Finally it shows the start page if no tabs are left;
                // during logout that step finishes the logout instead.
                CloseableImageTabItem tabItem = GetTabItemFor(content);
                if (tabItem != null)
                {
                    ContentTab.Items.Remove(tabItem);
                    tabItem.NotifyClosed();
                }

                // The lookup uses the exact runtime type, so only tools registered through
                // OpenTab(StudioTool) have a hook. Removing the entry lets the next OpenDesigner
                // build a fresh tool.
                if (studioTools.ContainsKey(content.GetType()))
                {
                    var currentTool = studioTools[content.GetType()];
                    if (currentTool.TabClosedAction != null)
                    {
                        currentTool.TabClosedAction();
                    }
                    studioTools.Remove(content.GetType());
                }

                // ShowStartPage checks for an empty tab list itself, so calling it while other
                // tabs remain does nothing.
                ShowStartPage();
            });
        }

        public void CloseContentTab(CloseableImageTabItem tabItem)
        {
            // Unlike the UserControl overload, this one leaves studioTools alone, so no
            // TabClosedAction runs and the tool stays registered.
            ThreadUtil.InvokeInMainThread(() =>
            {
                ContentTab.Items.Remove(tabItem);
                tabItem.NotifyClosed();
                ShowStartPage();
            });
        }

        public void OpenDesigner(string repositoryPath)
        {
            OpenDesigner(repositoryPath, null);
        }

        /// <summary>
        /// If a designer tab exists, it is selected and reactivated with AlreadyOpend true.
        /// Otherwise a factory is built by reflection and hands the new tool back through a
        /// delegate, and the tab is opened and activated inside that delegate. In both cases
        /// callback receives the designer control.
        /// </summary>
        public void OpenDesigner(string repositoryPath, Action<UserControl> callback)
        {
            if (!TrySelectTabOf(designerType))
            {
                // The factory type must have a public constructor that takes a single Studio.
                ConstructorInfo ctor = designerFactoryType.GetConstructor(new[] { typeof(Studio) });
                var designerFactory = (IStudioToolFactory)ctor.Invoke(new[] { this });

                designerFactory.CreateStudioTool(delegate(StudioTool designer)
                {
                    // OpenTab(StudioTool) registers the tool in studioTools before ActivatedAction
                    // runs, so a later call finds it in the else branch.
                    OpenTab(designer);
                    designer.ActivatedAction(new StudioToolOpenArg() { AlreadyOpend = false, Args = new object[] { repositoryPath } });
                    if (callback != null)
                    {
                        callback(designer.UserControl);
                    }
                });
            }
            else
            {
                // Relies on studioTools holding the designer whenever a designer tab is open.
                StudioTool designer = studioTools[designerType];
                designer.ActivatedAction(new StudioToolOpenArg() { AlreadyOpend = true, Args = new object[] { repositoryPath } });
                if (callback != null)
                {
                    callback(GetTabContentOf(designerType));
                }
            }
        }

        public void ShowAlert(string message, Exception e)
        {
            // The detail text is the whole e.ToString(), stack trace included; e must not be null.
            ShowAlert(message, e.ToString());
        }

        public void ShowAlert(string message, string detail)
        {
            // AlertBar is touched only on the main thread, so ShowAlert can be called from any
            // thread.
            ThreadUtil.InvokeInMainThread(() =>
            {
                AlertBar.Add(message, detail);
            });
        }

        public void ShowVersionInfo()
        {
            ThreadUtil.InvokeInMainThread(() =>
            {
                var versionInfoDialog = new VersionInfoDialog();
                // The dialog is shown over the panel that MainContentPanel finds in the visual
                // tree.
                versionInfoDialog.Show(MainContentPanel);
            });
        }

        public void Reboot()
        {
            // Shows the reboot overlay and starts the reconnect timer. The overlay stays until a
            // reconnect succeeds in OnReconnectTimerTick.
            Dispatcher.BeginInvoke(() =>
            {
                RebootLayer.Show();
                Reconnect();
            });
        }

        public void Shutdown()
        {
            // Shows only the shutdown overlay; no reconnect is attempted.
            Dispatcher.BeginInvoke(() =>
            {
                ShutdownLayer.Show();
            });
        }

        public void TimeoutError()
        {
            // Each of the three session errors sets HasSessionError so CleanUp is held back, shows
            // the matching error overlay, and closes open XamDialogWindow dialogs.
            // OnErrorLayerDisposed later clears the flag and runs CleanUp.
            Dispatcher.BeginInvoke(() =>
            {
                HasSessionError = true;
                ErrorLayer.Show(ErrorOverlay.ErrorTypeInfo.NewTimeoutError());
                CloseAllDialogs();
            });
        }

        public void DuplicateLoginError(string userId)
        {
            Dispatcher.BeginInvoke(() =>
            {
                HasSessionError = true;
                ErrorLayer.Show(ErrorOverlay.ErrorTypeInfo.NewDuplicateLoginError(userId));
                CloseAllDialogs();
            });
        }

        public void LoginSessionError()
        {
            Dispatcher.BeginInvoke(() =>
            {
                HasSessionError = true;
                ErrorLayer.Show(ErrorOverlay.ErrorTypeInfo.NewLoginSessionError());
                CloseAllDialogs();
            });
        }

        public void LockStudio()
        {
            // LockStudio and UnlockStudio are queued with BeginInvoke, so the glass pane changes
            // only after the call returns.
            Dispatcher.BeginInvoke(() =>
            {
                GlassPane.GlassVisibility = Visibility.Visible;
            });
        }

        public void UnlockStudio()
        {
            Dispatcher.BeginInvoke(() =>
            {
                GlassPane.GlassVisibility = Visibility.Collapsed;
            });
        }

        public ImageHeader GetImageTabFor(Type controlType)
        {
            // Throws KeyNotFoundException for a type that has no header registered in the static
            // constructor.
            return toolHeaders[controlType];
        }

        /// <summary>
        /// Works like the repositoryPath overload but activates with Args holding a single null
        /// element. The tool bar's parameterless OpenDesigner() call binds here.
        /// </summary>
        public void OpenDesigner(Action<UserControl> callback = null)
        {
            if (!TrySelectTabOf(designerType))
            {
                ConstructorInfo ctor = designerFactoryType.GetConstructor(new[] { typeof(Studio) });
                var designerFactory = (IStudioToolFactory)ctor.Invoke(new[] { this });

                designerFactory.CreateStudioTool(delegate(StudioTool designer)
                {
                    OpenTab(designer);
                    designer.ActivatedAction(new StudioToolOpenArg() { AlreadyOpend = false, Args = new object[] { null } });
                    if (callback != null)
                    {
                        callback(designer.UserControl);
                    }
                });
            }
            else
            {
                StudioTool designer = studioTools[designerType];
                designer.ActivatedAction(new StudioToolOpenArg() { AlreadyOpend = true, Args = new object[] { null } });
                if (callback != null)
                {
                    callback(GetTabContentOf(designerType));
                }
            }
        }

        public void OpenMyProjects()
        {
            // These Open methods select an existing tab of the type, or else create a fresh
            // control and open it. These are plain controls, so they are not entered in
            // studioTools.
            if (!TrySelectTabOf(typeof(MyProjects)))
            {
                OpenTab(new MyProjects());
            }
        }

        public void OpenMyTriggers()
        {
            if (!TrySelectTabOf(typeof(MyTriggers)))
            {
                OpenTab(new MyTriggers());
            }
        }

        public void OpenMyLogs()
        {
            if (!TrySelectTabOf(typeof(MyLogs)))
            {
                OpenTab(new MyLogs());
            }
        }

        public void OpenMyServices()
        {
            if (!TrySelectTabOf(typeof(MyServices)))
            {
                // MyServices is the only one of these that receives the view model's context
                // through its constructor.
                OpenTab(new MyServices(ViewModel.StudioContext));
            }
        }

        public void OpenExplorer()
        {
            if (!TrySelectTabOf(typeof(ExplorerPane)))
            {
                OpenTab(new ExplorerPane());
            }
        }

        /// <summary>
        /// コントロール パネルのタブを開きます。
        /// </summary>
        public void OpenControlPanel()
        {
            if (!TrySelectTabOf(typeof(ControlPanelPane)))
            {
                OpenTab(new ControlPanelPane());
            }
        }

        /// <summary>
        /// 指定したツール タブのコントロール パネルのタブを開きます。
        /// 指定したツール タブのオープン後に callback デリゲート を実行します。
        /// </summary>
        /// <param name="key">開きたいツールのキー</param>
        /// <param name="callback">指定したツール タブを開いた後に実行したいデリゲート</param>
        public void OpenControlPanel(ToolKey key, Action callback)
        {
            // A new pane receives the key and callback through its constructor; an already open
            // pane is maximized on the key instead.
            if (!TrySelectTabOf(typeof(ControlPanelPane)))
            {
                var content = new ControlPanelPane(key, callback);
                OpenTab(content);
            }
            else
            {
                // The cast holds because TrySelectTabOf has just made the control panel tab the
                // selected item.
                var controlPanelPane = (ControlPanelPane)((TabItem)ContentTab.SelectedItem).Content;
                controlPanelPane.Maximize(key, callback);
            }
        }

        public void OnRequestCancelLogout(object sender, EventArgs e)
        {
            // Requests that arrive while no logout is running are ignored, so the logout layer is
            // not disposed by accident.
            if (!IsLogoutInProgress)
            {
                return;
            }

            CancelLogout();
        }

        public void OpenTriggerRetryPane()
        {
            if (!TrySelectTabOf(typeof(TriggerRetryPane)))
            {
                // View and model are linked both ways before the tab opens: the model gets the
                // view, and the view's DataContext gets the model.
                var view = new TriggerRetryPane();
                var model = new TriggerRetryPaneModel(view);
                view.DataContext = model;
                OpenTab(view);
            }
        }

        public CloseableImageTabItem OpenTab(UserControl content)
        {
            return OpenTab(content, null);
        }

        public CloseableImageTabItem OpenTab(StudioTool studioTool)
        {
            // Dictionary.Add throws ArgumentException if a tool with the same control type is
            // already registered. Callers therefore check TrySelectTabOf first, as OpenDesigner
            // does.
            Assert.NotNull(studioTool, "StudioTool");
            studioTools.Add(studioTool.UserControl.GetType(), studioTool);
            // The tool's close-button action becomes the tab's closing handler.
            return OpenTab(studioTool.UserControl, studioTool.CloseBottonClickAction);
        }

        /// <summary>
        /// 指定したコントロールがタブ コンテンツの子になるように、新しいタブを開きます。
        /// すでに閉じているタブは、再度開きなおされます。
        /// </summary>
        /// <param name="content">OpenAction() でタブ コンテンツに設定はした UserControl オブジェクト</param>
        /// <param name="closeBottonClicked">タブが閉じられる時に実行するデリゲート</param>
        /// <returns>指定したコントロールを子要素に持つ CloseableImageTabItem オブジェクト</returns>
        private CloseableImageTabItem OpenTab(UserControl content, Action closeBottonClicked)
        {
            // In the Closing handler, a supplied close-button action is the only thing that runs,
            // and that tool must close its own tab. Without one, the tab is closed through
            // CloseContentTab(content).
            ImageHeader imageHeader = toolHeaders[content.GetType()];
            var item = new CloseableImageTabItem
            {
                Content = content,
                Header = imageHeader,
                BorderBrush = ContentTab.BorderBrush
            };
            // The style comes from this control's resources; if the key is missing, `as` yields
            // null and the default style stays.
            item.Style = Resources["ContentTabItemStyle"] as Style;
            item.Closing += (o, e) =>
            {
                if (closeBottonClicked != null)
                {
                    closeBottonClicked();
                    return;
                }

                CloseContentTab(content);
            };

            ContentTab.Items.Add(item);

            // Selection is queued on the dispatcher instead of set directly, so it happens after
            // the current call has finished.
            Dispatcher.BeginInvoke(() =>
            {
                ContentTab.SelectedItem = item;
            });

            // Runs on every open, even when the start page is already hidden.
            HideStartPage();

            return item;
        }

        private static void CloseAllDialogs()
        {
            // Walks the whole visual tree from the root and closes every XamDialogWindow. The root
            // must be a MainPanel, or the cast throws InvalidCastException.
            var rootVisual = (MainPanel)ApplicationContext.Application.RootVisual;
            ControlUtil.TraverseChildren(rootVisual, d =>
            {
                if (d is XamDialogWindow)
                {
                    ((XamDialogWindow)d).Close();
                }
            });
        }

        private CloseableImageTabItem GetTabItemFor(UserControl content)
        {
            // Matches by reference on the content and returns null when no tab hosts it.
            foreach (CloseableImageTabItem item in ContentTab.Items)
            {
                if (item.Content == content)
                {
                    return item;
                }
            }

            return null;
        }

        private void OnContentSplitterMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each click on the splitter toggles the tool bar between expanded and collapsed.
            IsToolBarExpanded = !IsToolBarExpanded;
        }

        private void ShowLogoutLayer()
        {
            LogoutLayer.Show();
        }

        private void OnLogoutLayerButtonClicked(object sender, LogoutOverlayButtonClickedEventArgs e)
        {
            // OK marks logout as running and starts closing the tabs; any other result cancels.
            if (e.Result == LogoutOverlayResult.OK)
            {
                IsLogoutInProgress = true;
                BeforeLogout();
            }
            else
            {
                CancelLogout();
            }
        }

        private void OnErrorLayerDisposed(object sender, EventArgs e)
        {
            // The flag must be cleared first, because CleanUp returns at once while
            // HasSessionError is true.
            HasSessionError = false;
            CleanUp();
        }

        private void BeforeLogout()
        {
            // Works on a copy because the closing handlers can remove tabs from the live
            // collection. Each closed tab ends in ShowStartPage, which runs ExecuteLogout once
            // none are left. For example, with two tabs the first close leaves one and does
            // nothing; the second close leaves zero and logs out. With no tabs, logout runs at
            // once.
            var contentTabArray = new CloseableImageTabItem[ContentTab.Items.Count];

            ContentTab.Items.CopyTo(contentTabArray, 0);
            if (contentTabArray.Length > 0)
            {
                Array.ForEach(contentTabArray, item => item.NotifyClosing());
            }
            else
            {
                ExecuteLogout();
            }
        }

        private void ExecuteLogout()
        {
            // Logs out only after every pending command has finished. Success and
            // CommunicationError both tear the studio down, while ServerError shows a dialog and
            // leaves the studio as it is. After any known status, the logout layer is disposed.
            CommandUtil.InvokeAfterAllCommandFinished(() =>
            {
                LoginManager.Instance.Logout(ViewModel.StudioContext, result =>
                {
                    switch (result.Status)
                    {
                        case LogoutStatus.Success:
                        case LogoutStatus.CommunicationError:
                            CleanUp();
                            break;
                        case LogoutStatus.ServerError:
                            new ErrorDialog(ErrorDialog.DefaultTitle, result.Messasge, result.Details).ShowError();
                            break;
                        default:
                            // An unknown status throws before the logout layer is disposed.
                            throw new ArgumentException("Unknown LogoutStatus: " + result.Status);
                    }

                    LogoutLayer.Dispose();
                });
            });
        }

        private void CleanUp()
        {
            // Skipped while a session-error overlay is shown; OnErrorLayerDisposed runs it again
            // once that overlay is gone.
            if (HasSessionError)
            {
                return;
            }

            // The tabs are copied and the collection cleared before each one is notified. Here
            // tabs are only told they are closed (NotifyClosed), not asked first as in
            // BeforeLogout.
            var contentTabItems = new CloseableImageTabItem[ContentTab.Items.Count];
            ContentTab.Items.CopyTo(contentTabItems, 0);
            ContentTab.Items.Clear();
            foreach (var item in contentTabItems)
            {
                item.NotifyClosed();
            }

            var projectService = ViewModel.StudioContext.GetService<IProjectService>();
            projectService.ClearProjectList();

            // Resets the static state; after this, Studio.Instance and StudioContext return null.
            IsLogoutInProgress = false;
            instance = null;
            studioContext = null;
            Models.StudioContext.Current = null;

            // Brings the login page back before the host page is submitted.
            var rootPanel = (MainPanel)Application.Current.RootVisual;
            rootPanel.ShowLoginPage();
            // Submitting the host page reloads it (on the desktop, restarts the program), which
            // discards all client state.
            HtmlPage.Document.Submit();
        }

        private bool TrySelectTabOf(Type contentType)
        {
            foreach (TabItem tabItem in ContentTab.Items)
            {
                // IsInstanceOfType also matches subclasses, unlike the exact-type lookups in
                // toolHeaders and studioTools. The first matching tab wins.
                if (contentType.IsInstanceOfType(tabItem.Content))
                {
                    ContentTab.SelectedItem = tabItem;

                    return true;
                }
            }

            return false;
        }

        private UserControl GetTabContentOf(Type contentType)
        {
            // Uses the same matching as TrySelectTabOf but only returns the content, or null if no
            // tab matches.
            foreach (TabItem tabItem in ContentTab.Items)
            {
                if (contentType.IsInstanceOfType(tabItem.Content))
                {
                    return (UserControl)tabItem.Content;
                }
            }

            return null;
        }

        public void ShowStartPage()
        {
            // Acts only when no tabs remain. During logout, that empty state means every tab has
            // closed, so the logout proceeds instead of showing the page.
            if (ContentTab.Items.Count == 0)
            {
                if (IsLogoutInProgress)
                {
                    ExecuteLogout();
                    return;
                }

                // The start page is told whether the login user is root.
                StartPage.Show(ViewModel.StudioContext.LoginUser.IsRoot);
                ViewModel.StartPageViewModel.IsStartPageShowing = true;
            }
        }

        private void HideStartPage()
        {
            // Always hides the page and clears the view model flag, whatever their current state.
            StartPage.Hide();
            ViewModel.StartPageViewModel.IsStartPageShowing = false;
        }

        private void Reconnect()
        {
            // The timer keeps firing until a reconnect succeeds; OnReconnectTimerTick is the only
            // place that stops it.
            var timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 10); // Every 10 seconds
            timer.Tick += OnReconnectTimerTick;
            timer.Start();
        }

        private void OnIsRepositoryAvailableChanged(bool isRepositoryAvailable)
        {
            // An available repository shows the icon at full opacity with a gold shadow; an
            // unavailable one shows it at half opacity with a grey shadow.
            if (isRepositoryAvailable)
            {
                ToolTipService.SetToolTip(RepositoryImage, StudioStrings.RepositoryAvailableMessage);
                RepositoryImage.Opacity = 1.0;
                RepositoryImageShadow.Color = Color.FromArgb(255, 255, 215, 0);
            }
            else
            {
                ToolTipService.SetToolTip(RepositoryImage, StudioStrings.RepositoryNotAvailableMessage);
                RepositoryImage.Opacity = 0.5;
                RepositoryImageShadow.Color = Color.FromArgb(255, 128, 128, 128);
            }
        }

        private void OnReconnectTimerTick(object sender, EventArgs e)
        {
            // The sender is the reconnect timer. A failure shows an error dialog and leaves the
            // timer running, so another attempt follows on the next tick.
            ViewModel.StudioContext.Reconnect(result =>
            {
                if (result.Status == LoginStatus.Success)
                {
                    ((System.Windows.Threading.DispatcherTimer)sender).Stop();
                    RebootLayer.Dispose();
                }
                else
                {
                    var errorDialog = new ErrorDialog(ErrorDialog.DefaultTitle, result.Messasge, result.Details);
                    errorDialog.ShowError();
                }
            });
        }

        private void OnStudioLoaded(object sender, RoutedEventArgs e)
        {
            // Shows the login user's name in the studio's login label.
            ViewModel.LoginInfoLabel = ViewModel.StudioContext.LoginUser.Name;
        }

        private void OnStudioSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // At 1200 pixels or wider, every tool is shown. Below that, enough tools are hidden to
            // cover the missing width plus both scroll buttons and the margins. For example, a
            // width of 1000, ScrollButtonWidth 20, margins 10 and 10, and ToolWidth 80 give (1200
            // + 40 + 20 − 1000) / 80 = 3.25. The int cast truncates this to 3, so 7 tools leave 4
            // shown.
            var newWidth = e.NewSize.Width;
            if (newWidth >= ToolBarScrollStartWidth)
            {
                ToolBar.NumOfToolsToShow = ViewModel.Tools.Count;
            }
            else
            {
                // Stretch toolbar to fit
                // 1. Calculate number of tools to hide
                //     ScrollButtonWidth : The width of each scroll button
                //     toolWidth : The width of each tool
                var scrollButtonTotalWidth = (ToolBar.ScrollButtonWidth * 2);
                var marginTotal = ToolBar.Margin.Left + ToolBar.Margin.Right;
                var hiddenToolCount = (int)((ToolBarScrollStartWidth + scrollButtonTotalWidth + marginTotal - newWidth) / ToolBar.ToolWidth);
                ToolBar.NumOfToolsToShow = ViewModel.Tools.Count - hiddenToolCount;
            }
        }

        public void SetupModel(StudioViewModel model)
        {
            // Must follow Setup. It publishes the context both here and in
            // Models.StudioContext.Current.
            studioContext = model.StudioContext;
            Models.StudioContext.Current = studioContext;
            // ShowStartPage runs before WPF resolves the start page's XAML binding, so it gets its
            // view model here.
            StartPage.DataContext = model.StartPageViewModel;
            // Each call appends three menu entries. Logout opens the confirmation overlay rather
            // than logging out directly.
            model.Menus.Add(new StudioMenuIconModel
            {
                ImageUri = "/WebStudio.Studio;component/Images/Help.png",
                Text = MenuNames.Help,
                ClickAction = (sender, e) => HelpUtil.ShowHelp(null)
            });
            model.Menus.Add(new StudioMenuIconModel
            {
                ImageUri = "/WebStudio.Studio;component/Images/VersionInfo.png",
                Text = MenuNames.VersionInfo,
                ClickAction = (sender, e) => ShowVersionInfo()
            });
            model.Menus.Add(new StudioMenuIconModel
            {
                ImageUri = "/WebStudio.Studio;component/Images/Logout.png",
                Text = MenuNames.Logout,
                ClickAction = (sender, e) => ShowLogoutLayer()
            });

            // Each call appends seven tool buttons, one per header except TriggerRetryPane.
            // Captions are reused from toolHeaders so each button and its tab share the same text.
            model.Tools.Add(new StudioToolIconModel
            {
                ImageUri = "/WebStudio.Studio;component/Images/ScriptDesigner.png",
                Text = toolHeaders[designerType].Text,
                ClickAction = (sender, e) => OpenDesigner()
            });
            model.Tools.Add(new StudioToolIconModel
            {
                ImageUri = "/WebStudio.Studio;component/Images/MyProjects.png",
                Text = toolHeaders[typeof(MyProjects)].Text,
                ClickAction = (sender, e) => OpenMyProjects()
            });
            model.Tools.Add(new StudioToolIconModel
            {
                ImageUri = "/WebStudio.Studio;component/Images/MyTriggers.png",
                Text = toolHeaders[typeof(MyTriggers)].Text,
                ClickAction = (sender, e) => OpenMyTriggers()
            });
            model.Tools.Add(new StudioToolIconModel
            {
                ImageUri = "/WebStudio.Studio;component/Images/MyLogs.png",
                Text = toolHeaders[typeof(MyLogs)].Text,
                ClickAction = (sender, e) => OpenMyLogs()
            });
            model.Tools.Add(new StudioToolIconModel
            {
                ImageUri = "/WebStudio.Studio;component/Images/MyServices.png",
                Text = toolHeaders[typeof(MyServices)].Text,
                ClickAction = (sender, e) => OpenMyServices()
            });
            model.Tools.Add(new StudioToolIconModel
            {
                ImageUri = "/WebStudio.Studio;component/Images/Explorer.png",
                Text = toolHeaders[typeof(ExplorerPane)].Text,
                ClickAction = (sender, e) => OpenExplorer()
            });
            model.Tools.Add(new StudioToolIconModel
            {
                ImageUri = "/WebStudio.Studio;component/Images/ControlPanel/ControlPanel.png",
                Text = toolHeaders[typeof(ControlPanelPane)].Text,
                ClickAction = (sender, e) => OpenControlPanel()
            });
        }
    }
}
