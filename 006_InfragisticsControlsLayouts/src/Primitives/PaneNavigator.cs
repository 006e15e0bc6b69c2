using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using Infragistics.Controls.Menus.Primitives;
using System.ComponentModel;
using System.Windows.Controls.Primitives;

namespace Infragistics.Controls.Layouts.Primitives
{
    /// <summary>
    /// PaneNavigator control.
    /// </summary>
    public class PaneNavigator : Control, INotifyPropertyChanged, ICommandTarget
    {
        #region Private Members

        /// <summary>
        /// The popup hosts this control as its child. It is registered with the manager's pane
        /// container, which is what lets Show bring it to the front.
        /// </summary>
        Popup _popup;
        XamDockManager _manager;
        ObservableCollection<ActiveContentPaneProxy> _activeToolWindows;
        ObservableCollection<ActiveContentPaneProxy> _activeFileWindows;
        ObservableCollection<ActiveContentPaneProxy> _currentWindowsCollection;

        #endregion Private Members

        #region Constructor

        /// <summary>
        /// Only this assembly creates navigators. The control is the Child of its own popup, so
        /// showing it means opening _popup rather than adding it to a visual tree.
        /// </summary>
        internal PaneNavigator()
            : base()
        {
            this.DefaultStyleKey = typeof(PaneNavigator);
            _popup = new Popup() { Child = this };
        }

        #endregion Constructor

        #region Properties

        #region Public

        /// <summary>
        /// Gets/Sets the <see cref="XamDockManager"/> that this <see cref="PaneNavigator"/> is associated with.
        /// </summary>
        public XamDockManager XamDockManger
        {
            get
            {
                return _manager;
            }
            set
            {
                // Setting the same manager again does nothing, so the popup is never registered
                // twice with one container.
                if (_manager != value)
                {
                    // Unregister from the old container before switching, so the popup does not
                    // stay registered with a manager it no longer belongs to.
                    if (_manager != null)
                    {
                        _manager.PaneContainer.UnregisterPopup(_popup);
                    }
                    _manager = value;
                    if (_manager != null)
                    {
                        _manager.PaneContainer.RegisterPopup(_popup);
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether the PaneNavigator is open.
        /// </summary>
        public bool IsOpen { get; protected set; }

        /// <summary>
        /// Gets a collection of <see cref="ActiveContentPaneProxy"/> objects associated with the active tool windows.
        /// </summary>
        public ObservableCollection<ActiveContentPaneProxy> ActiveToolWindows
        {
            get
            {
                // Created on first read, so ActiveToolWindows and ActiveFileWindows never return
                // null.
                if (_activeToolWindows == null)
                {
                    _activeToolWindows = new ObservableCollection<ActiveContentPaneProxy>();
                }
                return _activeToolWindows;
            }
        }



        /// <summary>
        /// Gets a collection of <see cref="ActiveContentPaneProxy"/> objects associated with the active file windows.
        /// </summary>
        public ObservableCollection<ActiveContentPaneProxy> ActiveFileWindows
        {
            get
            {
                if (_activeFileWindows == null)
                {
                    _activeFileWindows = new ObservableCollection<ActiveContentPaneProxy>();
                }
                return _activeFileWindows;
            }
        }

        /// <summary>
        /// Dependency property for the Selected Content Pane
        /// </summary>
        public static readonly DependencyProperty SelectedContentPaneProperty =
            DependencyProperty.Register("SelectedContentPane", typeof(ActiveContentPaneProxy), typeof(PaneNavigator), new PropertyMetadata(new PropertyChangedCallback(PaneNavigator.SelectedContentPaneChanged)));

        /// <summary>
        /// Gets or sets the Selected Content Pane
        /// </summary>
        public ActiveContentPaneProxy SelectedContentPane
        {
            get { return (ActiveContentPaneProxy)this.GetValue(PaneNavigator.SelectedContentPaneProperty); }
            set { this.SetValue(PaneNavigator.SelectedContentPaneProperty, value); }
        }

        /// <summary>
        /// Keeps exactly one of SelectedActiveFile and SelectedActiveToolWindow equal to the new
        /// selection, chosen by which list contains it, and clears the other. A null selection
        /// leaves both as they were.
        /// </summary>
        private static void SelectedContentPaneChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PaneNavigator pane = (PaneNavigator)obj;
            // Raised alongside the dependency property change so INotifyPropertyChanged bindings
            // also see it.
            pane.OnPropertyChanged("SelectedContentPane");

            if (pane.SelectedContentPane != null)
            {
                if (pane._currentWindowsCollection != null && !pane._currentWindowsCollection.Contains(pane.SelectedContentPane))
                {
                    pane._currentWindowsCollection = null;
                }

                if (pane.ActiveFileWindows.Contains(pane.SelectedContentPane))
                {
                    pane.SelectedActiveFile = pane.SelectedContentPane;
                    pane.SelectedActiveToolWindow = null;
                }
                else
                {
                    pane.SelectedActiveToolWindow = pane.SelectedContentPane;
                    pane.SelectedActiveFile = null;
                } 
            }
        }

        /// <summary>
        /// Dependency property for the Selected Active File
        /// </summary>
        public static readonly DependencyProperty SelectedActiveFileProperty =
            DependencyProperty.Register("SelectedActiveFile", typeof(ActiveContentPaneProxy), typeof(PaneNavigator), new PropertyMetadata(new PropertyChangedCallback(PaneNavigator.SelectedActiveFileChanged)));

        /// <summary>
        /// Gets or sets the Selected Active File
        /// </summary>
        public ActiveContentPaneProxy SelectedActiveFile
        {
            get { return (ActiveContentPaneProxy)this.GetValue(PaneNavigator.SelectedActiveFileProperty); }
            set { this.SetValue(PaneNavigator.SelectedActiveFileProperty, value); }
        }

        private static void SelectedActiveFileChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PaneNavigator pane = (PaneNavigator)obj;
            pane.OnPropertyChanged("SelectedActiveFile");
        }

        /// <summary>
        /// Dependency property for the Selected Active Tool Window
        /// </summary>
        public static readonly DependencyProperty SelectedActiveToolWindowProperty =
            DependencyProperty.Register("SelectedActiveToolWindow", typeof(ActiveContentPaneProxy), typeof(PaneNavigator), new PropertyMetadata(new PropertyChangedCallback(PaneNavigator.SelectedActiveToolWindowChanged)));

        /// <summary>
        /// Gets or sets the Selected Active Tool Window
        /// </summary>
        public ActiveContentPaneProxy SelectedActiveToolWindow
        {
            get { return (ActiveContentPaneProxy)this.GetValue(PaneNavigator.SelectedActiveToolWindowProperty); }
            set { this.SetValue(PaneNavigator.SelectedActiveToolWindowProperty, value); }
        }

        private static void SelectedActiveToolWindowChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PaneNavigator pane = (PaneNavigator)obj;
            pane.OnPropertyChanged("SelectedActiveToolWindow");
        }

        #endregion Public

        #region Private/Internal

        /// <summary>
        /// Gets the collection of <see cref="ActiveContentPaneProxy"/> objects that is associated with the <see cref="SelectedContentPane"/>
        /// </summary>
        ObservableCollection<ActiveContentPaneProxy> CurrentWindowsCollection
        {
            // Cached: the collection is only chosen while it is still null and a selection exists,
            // and afterwards it changes through ToggleActivePanesCollection, or is chosen again when
            // the selection moves to a pane outside it. A selection not
            // found among tool windows is treated as a file window. Returns null when nothing has
            // been selected yet.
            get
            {
                if (_currentWindowsCollection == null && SelectedContentPane != null)
                {
                    if (this.ActiveToolWindows.Contains(this.SelectedContentPane))
                    {
                        _currentWindowsCollection = _activeToolWindows;
                    }
                    else
                    {
                        _currentWindowsCollection = _activeFileWindows;
                    }
                }

                // If the Xam Dock Manager exists and does not host documents, then we force the
                // use of the _activeToolWindows collection.
                if (XamDockManger != null && XamDockManger.DocumentContentHost == null)
                {
                    _currentWindowsCollection = _activeToolWindows;
                }

                return _currentWindowsCollection;
            }
        }

        #endregion Private/Internal 

        #endregion Properties

        #region Methods

        #region Public

        /// <summary>
        /// Shows the control.
        /// </summary>
        public void Show()
        {
            this.IsOpen = true;
            // XamDockManger must be set before Show, since it is used here without a null check.
            // MaxHeight below caps the list at the manager's height.
            this.XamDockManger.PaneContainer.BringToFront(_popup);
            this.MaxHeight = this.XamDockManger.ActualHeight;
            this._popup.IsOpen = true;

            // Both lists are rebuilt on every show, so panes closed or disabled since the last
            // show drop out.
            this.ActiveToolWindows.Clear();
            this.ActiveFileWindows.Clear();

            // We don't want to set SelectedContentPane multiple times, therefore we store the
            // active window and set it after the loop.
            ActiveContentPaneProxy activeContentPane = null;
            ActiveContentPaneProxy proxy;

            foreach (ContentPane pane in this.XamDockManger.ToolWindowContentPanes)
            {
                // Disabled panes are never listed.
                if (pane.IsEnabled)
                {
                    proxy = new ActiveContentPaneProxy(pane);

                    // If the xamdockmanager has a document content host, or the content pane is in the
                    // same pane as the document, set the proxy to active files collection
                    if (this.XamDockManger.DocumentContentHost != null)
                    {
                        // With a document host, document panes and panes whose owner pane sits in
                        // a document host count as files, and the rest as tool windows. Without a
                        // document host, every pane is a tool window.
                        if (pane.IsDocumentPane)
                        {
                            this.ActiveFileWindows.Add(proxy);
                        }
                        else
                        {
                            if (pane.OwnerPane != null && pane.OwnerPane.DocumentContentHost != null)
                            {
                                this.ActiveFileWindows.Add(proxy);
                            }
                            else
                            {
                                this.ActiveToolWindows.Add(proxy);
                            }
                        }
                    }
                    else
                    {
                        this.ActiveToolWindows.Add(proxy);
                    }

                    // If it's the active pane, it should be selected when displayed. 
                    if (pane.IsActivePane)
                    {
                        // If several panes report IsActivePane, the last one enumerated wins.
                        activeContentPane = proxy;
                    }
                }
            }            

            // Set once after the loop so the change callback and PropertyChanged fire only once.
            this.SelectedContentPane = activeContentPane;

            // UpdateLayout in order to apply the correct values
            this.UpdateLayout();

            if (this.XamDockManger.DocumentContentHost != null)
            {
                // Apply the correct style.
                VisualStateManager.GoToState(this, "DocHost", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "NoDocHost", false);
            }

            // Measure the navigator control
            this.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

            // Measured with unbounded space, so this is the natural size, limited only by the
            // MaxHeight set above.
            Size controlSize = this.DesiredSize;

            // If the active content pane is null, then select the first item in the 
            // ToolWindowCollection or the first item in the active files
            if (this.SelectedContentPane == null)
            {
                // With no active pane, the first tool window is preferred over the first file. If
                // both lists are empty, the selection stays null.
                if (ActiveToolWindows.Count > 0)
                {
                    this.SelectedContentPane = ActiveToolWindows[0];
                }
                else if (ActiveFileWindows.Count > 0)
                {
                    this.SelectedContentPane = ActiveFileWindows[0];
                }
            }

            if (this.SelectedContentPane != null)
            {
                if (this.ActiveFileWindows.Contains(this.SelectedContentPane))
                {
                    this.SelectedActiveFile = this.SelectedContentPane;
                }
                else
                {
                    this.SelectedActiveToolWindow = this.SelectedContentPane;
                }
            }

            // Center the popup in the middle of the screen.
            FrameworkElement parent = XamDockManger;
            // For example, a 800x600 manager and a 300x200 navigator give offsets 250 and 200. The
            // offsets go negative when the navigator is larger than the manager.
            double left = parent.ActualWidth / 2 - controlSize.Width / 2;
            double top = parent.ActualHeight / 2 - controlSize.Height / 2;

            this._popup.HorizontalOffset = left;
            this._popup.VerticalOffset = top;
        }

        /// <summary>
        /// Hides the control and, unless cancelled, activates the selected pane.
        /// </summary>
        /// <param name="cancel"></param>
        public void Hide(bool cancel)
        {

            // When cancel is true, the popup closes without changing the active pane. Otherwise
            // the tool window selection takes precedence, then the file selection, then
            // SelectedContentPane.
            this._popup.IsOpen = false;
            this.IsOpen = false;

            if (!cancel)
            {
                if (this.SelectedActiveToolWindow != null)
                {
                    this.XamDockManger.ActivePane = this.SelectedActiveToolWindow.Pane;
                }
                else if (this.SelectedActiveFile != null)
                {
                    this.XamDockManger.ActivePane = this.SelectedActiveFile.Pane;
                }
                else if (this.SelectedContentPane != null)
                {
                    this.XamDockManger.ActivePane = this.SelectedContentPane.Pane;
                }
            }
        }

        /// <summary>
        /// Navigates to the next active <see cref="ContentPane"/>.
        /// </summary>
        public void NavigateNext()
        {
            // Don't cycle if the XamDockManager doesn't have a documentContentHost
            if (this.CurrentWindowsCollection != null && this.CurrentWindowsCollection.Count > 0)
            {
                // Past the last item, the selection moves to the first item of the other
                // collection, or wraps within the same one if the other is empty. For example,
                // with three tool windows and index 2 selected, index 3 triggers the toggle and
                // index 0 of the file list. A selection missing from the current collection gives
                // IndexOf -1, which becomes index 0.
                int index = 0;

                // If there is a current SelectedContentPane, increment by one
                if (this.SelectedContentPane != null)
                {
                    index = this.CurrentWindowsCollection.IndexOf(this.SelectedContentPane);
                    index++;

                    // If we're at the end of the list, toggle the active collection being used
                    if (index >= this.CurrentWindowsCollection.Count)
                    {
                        ToggleActivePanesCollection();
                        index = 0;
                    }
                }

                // Set the Selected ContentPane
                this.SelectedContentPane = this.CurrentWindowsCollection[index];
            }
        }

        /// <summary>
        /// Navigates to the next previous active <see cref="ContentPane"/>.
        /// </summary>
        public void NavigatePrevoius()
        {
            // Don't cycle if the XamDockManager doesn't have a documentContentHost
            if (this.CurrentWindowsCollection != null && this.CurrentWindowsCollection.Count > 0)
            {
                // Before the first item, the selection moves to the last item of the other
                // collection, or wraps within the same one if the other is empty. A missing
                // selection gives -1 - 1 = -2, which also triggers the toggle.
                int index = 0;

                // If there is a current SelectedContentPane, decrement by one
                if (this.SelectedContentPane != null)
                {
                    index = this.CurrentWindowsCollection.IndexOf(this.SelectedContentPane);
                    index--;

                    // If we're at the beginning of the list, toggle the active collection being used
                    if (index < 0)
                    {
                        ToggleActivePanesCollection();
                        index = this.CurrentWindowsCollection.Count - 1;
                    }
                }

                // Set the Selected ContentPane
                this.SelectedContentPane = this.CurrentWindowsCollection[index];
            }
        } 

        /// <summary>
        /// Toggles the <see cref="PaneNavigator"/> window being displayed.
        /// </summary>
        /// <remarks>Don't toggle if _activeToolWindowsCollection is empty or if the current collection is empty.</remarks>
        public void MovePaneToOtherCollection()
        {
            if (this.XamDockManger != null && this.XamDockManger.DocumentContentHost != null && this.SelectedContentPane != null)
            {
                // Keeps the same position in the other list, clamped to its last item. For
                // example, index 4 among tool windows with two files becomes index 1. If the other
                // list is empty, no switch happens and the same pane is reselected.
                int index = this.CurrentWindowsCollection.IndexOf(this.SelectedContentPane);

                ToggleActivePanesCollection();

                // Ensure the index is within bounds
                if (index >= this.CurrentWindowsCollection.Count)
                {
                    index = this.CurrentWindowsCollection.Count - 1;
                }
                if (index < 0)
                {
                    index = 0;
                }

                this.SelectedContentPane = this.CurrentWindowsCollection[index];
            }
        }

        #endregion Public

        #region Private/Internal

        /// <summary>
        /// Toggles the active content pane collection for displaying.
        /// </summary>
        /// <remarks>Ensures that there are objects in the _activeToolWindows collection before switching.</remarks>
        private void ToggleActivePanesCollection()
        {
            // Switches only when a document host exists and the target list has items, so a toggle
            // never makes an empty list current.
            if (this.XamDockManger != null && this.XamDockManger.DocumentContentHost != null)
            {
                if (this.CurrentWindowsCollection == this._activeToolWindows)
                {
                    if (this._activeFileWindows.Count > 0)
                    {
                        this._currentWindowsCollection = this._activeFileWindows;
                    }
                }
                else
                {
                    if (this._activeToolWindows.Count > 0)
                    {
                        this._currentWindowsCollection = this._activeToolWindows;
                    }
                }
            }
        } 

        #endregion Private/Internal

        #endregion Methods


        #region INotifyProperyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        #region ICommandTarget Members

        /// <summary>
        /// Virtual method that gets called for the ICommandTarget.GetParameter method.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        protected virtual object GetParameter(CommandSource source)
        {
            // Only pane navigator commands receive this control as their parameter; all other
            // commands get null.
            if (source.Command is PaneNavigatorCommandBase)
                return this;

            return null;
        }

        object ICommandTarget.GetParameter(CommandSource source)
        {
            return this.GetParameter(source);
        }

        /// <summary>
        /// Virtual method that gets called for the ICommandTarget.SupportsCommand method.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        protected virtual bool SupportsCommand(System.Windows.Input.ICommand command)
        {
            if (command is PaneNavigatorCommandBase)
                return true;

            return false;
        }

        bool ICommandTarget.SupportsCommand(System.Windows.Input.ICommand command)
        {
            return this.SupportsCommand(command);
        }
        #endregion //ICommandTarget Members     
    }

    /// <summary>
    /// The object used to support the <see cref="PaneNavigator"/> control.
    /// </summary>
    public class ActiveContentPaneProxy
    {
        /// <summary>
        /// Proxies are created only in this assembly, a new one per pane on each Show. Equals is
        /// not overridden, so Contains and IndexOf match the exact proxy instance.
        /// </summary>
        internal ActiveContentPaneProxy(ContentPane pane)
        {
            this.Pane = pane;
        }

        /// <summary>
        /// Gets the <see cref="ContentPane"/> associated with this <see cref="ActiveContentPaneProxy"/>.
        /// </summary>
        public ContentPane Pane { get; private set; }
    }
}
