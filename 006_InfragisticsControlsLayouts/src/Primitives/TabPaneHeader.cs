/*
 * Provides the tab header control for one ContentPane inside a TabGroupPane. The header binds its
 * Content and ContentTemplate to the pane's header properties and mirrors the pane's disabled
 * state. It maps the group's selection, hover, document-host layout and pane flags onto visual
 * states, refreshing them on group PropertyChanged, mouse enter and leave, and template
 * application. A left-button press selects the pane and captures the mouse. Moving while captured
 * either reorders this tab among its siblings or, once the pointer leaves the header strip, floats
 * the pane and passes the drag to it. The header also acts as a command target for pane commands
 * and as a tab-insert dock target.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Infragistics.Controls.Layouts.Primitives
{
	public class TabPaneHeader : ContentControl, ICommandTarget, IProvideDockType, INotifyPropertyChanged
	{
		#region Members
		/// <summary>
		/// Holds the result of CaptureMouse, so it is true only when capture succeeded. It gates
		/// all drag work in OnMouseMove and is cleared by EndDrag.
		/// </summary>
		private bool _isMouseDown;
		/// <summary>
		/// Set on the first captured move and cleared by EndDrag.
		/// </summary>
		private bool _isDragging;
		/// <summary>
		/// Read by EnsureVisualStates to choose Hover over Normal for a tab that is not selected.
		/// </summary>
		private bool _isMouseOver;
		TabGroupPane _tabGroupPane;
		#endregion Members

		#region Constructor
		public TabPaneHeader()
		{
			this.DefaultStyleKey = typeof(TabPaneHeader);

			// Registered with handledEventsToo, so these handlers still run when an inner element
			// has already handled the button event. The down handler checks e.Handled itself
			// before taking focus.
			this.AddHandler(TabPaneHeader.MouseLeftButtonDownEvent, new MouseButtonEventHandler(TabPaneHeader_MouseLeftButtonDown), true);
			this.AddHandler(TabPaneHeader.MouseLeftButtonUpEvent, new MouseButtonEventHandler(TabPaneHeader_MouseLeftButtonUp), true);
		}
		#endregion Constructor

		#region Properties
		public TabGroupPane TabbedGroupPane
		{
			get { return _tabGroupPane; }
			// Moves the PropertyChanged subscription from the old group to the new one, so only
			// the current group drives visual-state refreshes. Header bindings are rebuilt only
			// when a non-null group arrives, but visual states are refreshed in either case.
			protected internal set
			{
				if (_tabGroupPane != value)
				{
					if (_tabGroupPane != null)
					{
						_tabGroupPane.PropertyChanged -= new PropertyChangedEventHandler(TabGroupPane_PropertyChanged);
					}

					_tabGroupPane = value;

					if (_tabGroupPane != null)
					{
						this.EnsureHeaderContent();
						_tabGroupPane.PropertyChanged += new PropertyChangedEventHandler(TabGroupPane_PropertyChanged);
					}

					this.EnsureVisualStates();
				}
			}
		}

		#region ContentPane
		public ContentPane ContentPane
		{
			get { return (ContentPane)this.GetValue(ContentPaneProperty); }
			set { this.SetValue(ContentPaneProperty, value); }
		}

		public static readonly DependencyProperty ContentPaneProperty = DependencyProperty.Register(
			"ContentPane",
			typeof(ContentPane),
			typeof(TabPaneHeader),
			new PropertyMetadata(new PropertyChangedCallback(TabPaneHeader.ContentPaneChanged)));

		/// <summary>
		/// Detaches from the old pane first, clearing its back-reference and its IsEnabledChanged
		/// hookup, and only then attaches the new one.
		/// </summary>
		private static void ContentPaneChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			TabPaneHeader tabItem = (TabPaneHeader)obj;

			ContentPane oldPane = e.OldValue as ContentPane;
			if (null != oldPane)
			{
				oldPane.TabPaneHeader = null;
				oldPane.IsEnabledChanged -= tabItem.ContentPane_IsEnabledChanged;
			}
			ContentPane newPane = e.NewValue as ContentPane;
			if (null != newPane)
			{
				tabItem.EnsureHeaderContent();
				newPane.IsEnabledChanged += tabItem.ContentPane_IsEnabledChanged;

				// The ContentPane's IsEnabled property may have changed after
				// the event hookup just done above. Handle this case.
				if (false == newPane.IsEnabled)
					tabItem.IsEnabled = false;
			}
			else
			{
				// Assigning null here replaces the bindings that EnsureHeaderContent set, so a
				// header without a pane shows nothing.
				tabItem.Content = null;
				tabItem.ContentTemplate = null;
			}
		}
		#endregion ContentPane
		
		#region IconVisibilityResolved
		/// <summary>
		/// Visible only when both the group and the pane are set, the group's
		/// TabHeaderIconVisibility is not Collapsed, and the pane has an Image.
		/// </summary>
		public Visibility IconVisibilityResolved
		{
			get
			{
				if (this.TabbedGroupPane == null ||
					this.ContentPane == null ||
					this.TabbedGroupPane.TabHeaderIconVisibility == Visibility.Collapsed)
					return Visibility.Collapsed;

				if (this.ContentPane.Image == null)
					return Visibility.Collapsed;

				return Visibility.Visible;
			}
		}
		#endregion IconVisibilityResolved
		#endregion Properties

		#region Event Handlers

		#region MouseLeftButtonDown

		/// <summary>
		/// Selects the pane only while it still belongs to this header's group. Focus is taken only
		/// if nothing handled the event, but capture is attempted every time and its result arms
		/// the drag.
		/// </summary>
		private void TabPaneHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (this.TabbedGroupPane != null &&
				this.ContentPane.OwnerPane == this.TabbedGroupPane)
				this.TabbedGroupPane.SelectedPane = this.ContentPane;

			if (e.Handled == false)
				this.Focus();

			this._isMouseDown = this.CaptureMouse();
		}
		#endregion MouseLeftButtonDown

		#region MouseLeftButtonUp

		private void TabPaneHeader_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			this.EndDrag(e);
		}
		#endregion MouseLeftButtonUp

		#region TabGroupPane - PropertyChanged

		private void TabGroupPane_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			EnsureVisualStates();
		}
		#endregion //TabGroupPane - PropertyChanged

		#region ContentPane - IsEnabledChanged
		/// <summary>
		/// A pane that becomes disabled forces the header disabled. Re-enabling clears the local
		/// value instead of setting true, so the header falls back to whatever IsEnabled it would
		/// otherwise have.
		/// </summary>
		void ContentPane_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			bool isEnabled = (bool)e.NewValue;
			if (false == isEnabled)
				this.IsEnabled = false;
			else
				this.ClearValue(Control.IsEnabledProperty);
		} 
		#endregion // ContentPane - IsEnabledChanged

		#endregion Event Handlers

		#region Methods
		#region Protected
		#region EndDrag
		/// <summary>
		/// Called on button up, on lost capture, and just before a torn-off tab hands the drag to
		/// its floating pane.
		/// </summary>
		protected virtual void EndDrag(MouseEventArgs e)
		{
			this._isMouseDown = false;
			this._isDragging = false;
			this.ReleaseMouseCapture();
		} 
		#endregion EndDrag

		#region EnsureVisualStates
		/// <summary>
		/// Sets one state in each of several independent state groups in turn: selection/hover,
		/// split position, sibling layout, active, close button, menu separator, host availability
		/// and document pane. Without a group or pane, only Normal is set and the other groups keep
		/// their last state.
		/// </summary>
		protected internal virtual void EnsureVisualStates()
		{
			if (this.TabbedGroupPane == null ||
				this.ContentPane == null)
			{
				VisualStateManager.GoToState(this, "Normal", false);
				return;
			}

			if (this.TabbedGroupPane.SelectedPane == this.ContentPane)
				VisualStateManager.GoToState(this, "Selected", false);
			else
			{
				if (_isMouseOver)
					VisualStateManager.GoToState(this, "Hover", false);
				else
					VisualStateManager.GoToState(this, "Normal", false);
			}

			DocumentContentHost docHost = this.TabbedGroupPane.DocumentContentHost as DocumentContentHost;
			if (docHost != null)
			{
				// With three groups in the host, the group at index 0 gets DocSplitFirst, index 2
				// gets DocSplitLast and index 1 gets DocSplitMiddle. A single group gets
				// NoDocSplit.
				if (docHost.Panes.Count > 1)
				{
					int index = docHost.Panes.IndexOf(this.TabbedGroupPane);
					if (index == 0)				
						VisualStateManager.GoToState(this, "DocSplitFirst", false);
					else if (index == docHost.Panes.Count - 1)
						VisualStateManager.GoToState(this, "DocSplitLast", false);
					else
						VisualStateManager.GoToState(this, "DocSplitMiddle", false);
				}
				else
					VisualStateManager.GoToState(this, "NoDocSplit", false);

				// OnlyChild wins whenever the group holds one pane. Otherwise the sibling state
				// depends on whether the host is split and on the host's orientation.
				if (this.TabbedGroupPane.Panes.Count == 1)
					VisualStateManager.GoToState(this, "OnlyChild", false);
				else if (docHost.Panes.Count == 1)
					VisualStateManager.GoToState(this, "Siblings", false);
				else if (docHost.Orientation == Orientation.Vertical)
					VisualStateManager.GoToState(this, "SiblingsVertical", false);
				else
					VisualStateManager.GoToState(this, "SiblingsHorizontal", false);

				VisualStateManager.GoToState(this, "DocHost", false);

				if (this.ContentPane.IsActivePane)
					VisualStateManager.GoToState(this, "Active", false);
				else
					VisualStateManager.GoToState(this, "NotActive", false);
				if (this.ContentPane.CloseButtonVisibility == Visibility.Visible)
					VisualStateManager.GoToState(this, "CloseButtonVisible", false);
				else
					VisualStateManager.GoToState(this, "CloseButtonCollapsed", false);
			}
			else
			{
				// Outside a document host, the Active state is never used.
				VisualStateManager.GoToState(this, "NoDocHost", false);
				VisualStateManager.GoToState(this, "NotActive", false);
			}

			bool hideMenuSeparator = false;
			// The separator is hidden only when the group's GetPanes() returns one pane and the
			// document host holds one group.
			if (this.TabbedGroupPane.DocumentContentHost != null &&
				this.TabbedGroupPane.GetPanes().Count == 1 &&
				this.TabbedGroupPane.DocumentContentHost.Panes.Count == 1)
			{
				hideMenuSeparator = true;
			}
			if (hideMenuSeparator)
				VisualStateManager.GoToState(this, "HideMenuSeparator", false);
			else
				VisualStateManager.GoToState(this, "DontHideMenuSeparator", false);

			if (this.ContentPane.XamDockManager != null && this.ContentPane.XamDockManager.DocumentContentHost != null)
				VisualStateManager.GoToState(this, "DocumentContentHostEnabled", false);
			else
				VisualStateManager.GoToState(this, "DocumentContentHostDisabled", false);

			if (this.ContentPane.IsDocumentPane)
				VisualStateManager.GoToState(this, "DocPane", false);
			else
				VisualStateManager.GoToState(this, "NotDocPane", false);
		} 
		#endregion EnsureVisualStates

		#region EnsureHeaderContent
		/// <summary>
		/// Tabs in a document host bind to Header and HeaderTemplate, while other tabs bind to the
		/// resolved tab-header properties. Both property setters call this, because it does nothing
		/// until both the group and the pane are present.
		/// </summary>
		private void EnsureHeaderContent()
		{
			if (this.ContentPane != null &&
				this.TabbedGroupPane != null)
			{
				string contentBindingPath = "Header";
				string contentTemplateBindingPath = "HeaderTemplate";

				if (null == this.TabbedGroupPane.DocumentContentHost)
				{
					contentBindingPath = "TabHeaderResolved";
					contentTemplateBindingPath = "TabHeaderTemplateResolved";
				}

				// Set the TabPaneHeader property on the ContentPane.
				this.ContentPane.TabPaneHeader = this;

				// The pane is used as the binding Source, so later changes to its header
				// properties flow into this tab.
				this.SetBinding(ContentProperty, new Binding(contentBindingPath) { Source = this.ContentPane });
				this.SetBinding(ContentTemplateProperty, new Binding(contentTemplateBindingPath) { Source = this.ContentPane });
			}
		} 
		#endregion EnsureHeaderContent
		#endregion Protected

		#region Public
		#region OnApplyTemplate
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			
			// Calls the static PaneBase.RefreshCommands, then applies visual states so the new
			// template starts in the correct states.
			PaneBase.RefreshCommands();
			this.EnsureVisualStates();
		} 
		#endregion OnApplyTemplate

		#region OnMouseEnter
		protected override void OnMouseEnter(MouseEventArgs e)
		{
			// The flag is set before EnsureVisualStates runs so that Hover is chosen; OnMouseLeave
			// clears it the same way.
			this._isMouseOver = true;

			base.OnMouseEnter(e);
			this.EnsureVisualStates();
		} 
		#endregion OnMouseEnter

		#region OnMouseLeave
		protected override void OnMouseLeave(MouseEventArgs e)
		{
			this._isMouseOver = false;

			base.OnMouseLeave(e);
			this.EnsureVisualStates();
		} 
		#endregion OnMouseLeave

		#region OnMouseMove
		/// <summary>
		/// Acts only while a captured press is in progress. The pointer is hit-tested in root
		/// coordinates against the group's elements.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (_isMouseDown)
			{
				if (false == _isDragging)
				{
					this._isDragging = true;
				}

				Point mousePosition = e.GetPosition(null);

				var elementsUnderCursor = new List<UIElement>(VisualTreeHelper.FindElementsInHostCoordinates(mousePosition, TabbedGroupPane));
				if (false == elementsUnderCursor.Contains(this) &&
					false == elementsUnderCursor.Contains(this.Parent as UIElement))
				{
					Point clickPoint = e.GetPosition(this);
					// Halving only Y keeps the pointer at the same horizontal offset but half as
					// far down in the floating pane. For example, a click at (40, 20) places the
					// float so that the pointer sits at (40, 10) from its top-left corner.
					clickPoint.Y /= 2;

					this.ContentPane.SetIsFloatingSilently(true);
					this.ContentPane.Focus();
					// Converts the pointer from root-visual coordinates into the dock manager's
					// pane-container coordinates, which is the space that FloatLeft and FloatTop
					// use.
					GeneralTransform trans = Application.Current.RootVisual.TransformToVisual(this.ContentPane.XamDockManager.PaneContainer.RootElement);
					Point floatPoint = trans.Transform(mousePosition);
					this.ContentPane.FloatLeft = floatPoint.X - clickPoint.X;
					this.ContentPane.FloatTop = floatPoint.Y - clickPoint.Y;
					this.ContentPane.BringToFront();

					// Forces a layout pass so the floating pane is measured and arranged at its
					// new spot before the header releases capture and StartDragFloating takes over
					// with the same click offset.
					this.ContentPane.UpdateLayout();

					this.EndDrag(e);

					this.ContentPane.StartDragFloating(clickPoint, true);
					this.ContentPane.Focus();
				}
				else if (elementsUnderCursor.Count > 2)
				{

					// The pointer is still over the strip and more than two elements were hit, so
					// the code looks for the first other header under the pointer and decides
					// whether to swap across that header's midpoint.
					foreach (UIElement element in elementsUnderCursor)
					{
						TabPaneHeader header = element as TabPaneHeader;
						if (header != null && header != this)
						{
							ContentPane pane = header.ContentPane;
							int headerIndex = this.TabbedGroupPane.Panes.IndexOf(pane);

							int myIndex = this.TabbedGroupPane.Panes.IndexOf(this.ContentPane);

							bool moveIt = false;

							Point paneOrigin = header.PointToScreen(new Point(0, 0));
							Point mousePos = this.PointToScreen(e.GetPosition(this));
							double cutOff = 0;
							// When dragging leftward (this tab's index is greater), the move
							// happens at or before the target's midpoint; when dragging rightward,
							// it happens past the midpoint. RightToLeft mirrors the midpoint and
							// flips the direction. Example: LTR, target at screen X 100, width 80,
							// dragging rightward gives cutOff 140, so the move happens once mouse
							// X exceeds 140.
							bool reverseLogic = (myIndex > headerIndex);

							if (this.FlowDirection == FlowDirection.RightToLeft)
							{
								cutOff = paneOrigin.X - (header.ActualWidth / 2);
								reverseLogic = !reverseLogic;
							}
							else
							{
								cutOff = paneOrigin.X + (header.ActualWidth / 2);
							}

							if (reverseLogic)
							{
								if (mousePos.X <= cutOff)
									moveIt = true;
							}
							else
							{
								if (mousePos.X > cutOff)
									moveIt = true;
							}

							if (moveIt)
							{
								TabGroupPane tabPane = this.TabbedGroupPane;
								// The group's SuppressTabHeaderPaneModification flag stays true
								// only for the remove, the reinsert at the target's index and the
								// reselect, and is then cleared.
								tabPane.SuppressTabHeaderPaneModification = true;
								tabPane.RemovePane(this.ContentPane);
								tabPane.Panes.Insert(headerIndex, this.ContentPane);
								tabPane.SelectedPane = this.ContentPane;
								tabPane.SuppressTabHeaderPaneModification = false;
							}

							// Only the first other header found is considered on each move.
							break;
						}
					}
				}
			}
		} 
		#endregion OnMouseMove

		#region OnLostMouseCapture

		/// <summary>
		/// Losing capture ends the drag the same way a button release does.
		/// </summary>
		protected override void OnLostMouseCapture(MouseEventArgs e)
		{
			base.OnLostMouseCapture(e);

			this.EndDrag(e);
		} 
		#endregion OnLostMouseCapture

		#region OnMouseRightButtonUp
		protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseRightButtonUp(e);

			// When the user right-clicks on a non-selected item, the selected 
			// item should now be the tab that was right-clicked.
			// Also, activate the pane that is selected, if applicable.
			if (this.TabbedGroupPane != null &&
				this.ContentPane.OwnerPane == this.TabbedGroupPane)
			{
				this.TabbedGroupPane.SelectedPane = this.ContentPane;

				this.ContentPane.IsActivePane = true;
			}
		} 
		#endregion OnMouseRightButtonUp

		#region GetParameter
		/// <summary>
		/// Pane commands (XamDockPaneCommandBase) receive this header's ContentPane as their
		/// parameter; any other command gets null.
		/// </summary>
		protected virtual object GetParameter(CommandSource source)
		{
			if (source.Command is XamDockPaneCommandBase)
				return this.ContentPane;

			return null;
		}
		#endregion GetParameter

		#region SupportsCommand
		protected virtual bool SupportsCommand(
		ICommand command)
		{
			return command is XamDockPaneCommandBase;
		}
		/// <summary>
		/// The explicit interface members forward to the protected virtual versions, so subclasses
		/// can override the behaviour.
		/// </summary>
		bool ICommandTarget.SupportsCommand(
		ICommand command)
		{
			return this.SupportsCommand(command);
		}

		object ICommandTarget.GetParameter(CommandSource source)
		{
			return this.GetParameter(source);
		}

		#endregion SupportsCommand

		#region IProvideDockType

		#region DockType
		/// <summary>
		/// Offers tab-insert docking only when the group sits in a document host; otherwise it
		/// reports null.
		/// </summary>
		public DockType? DockType
		{
			get
			{
				if (this.TabbedGroupPane != null &&
					this.TabbedGroupPane.DocumentContentHost != null)
					return Infragistics.Controls.Layouts.DockType.TabInsert;

				return null;
			}
		}
		#endregion //DockType

		#region OwnerPane
		PaneBase IProvideDockType.OwnerPane
		{
			get { return this.TabbedGroupPane; }
		}
		#endregion //OwnerPane

		#region InsertIndex
		/// <summary>
		/// A drop on this tab inserts at this tab's current index in the group; an unattached
		/// header reports 0.
		/// </summary>
		int IProvideDockType.InsertIndex
		{
			get
			{
				if (this.TabbedGroupPane != null &&
					this.ContentPane != null)
				{
					return this.TabbedGroupPane.Panes.IndexOf(this.ContentPane);
				}

				return 0;
			}
		}
		#endregion //InsertIndex

		#region OnMouseEnterDockType
		void IProvideDockType.OnMouseEnterDockType()
		{
		}
		#endregion //OnMouseEnterDockType
		
		#region OnMouseLeaveDockType
		void IProvideDockType.OnMouseLeaveDockType()
		{
		}
		#endregion //OnMouseLeaveDockType

		#endregion //IProvideDockType

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised only when there are subscribers.
		/// </summary>
		protected internal virtual void OnPropertyChanged(string propertyName)
		{
			if (null != this.PropertyChanged)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		} 
		#endregion INotifyPropertyChanged Members
		#endregion Public
		#endregion Methods
	}
}
