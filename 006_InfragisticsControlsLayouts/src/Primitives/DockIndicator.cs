/*
 * Shows the docking target UI while a pane is dragged over a XamDockManager. The constructor
 * builds a root Popup holding a Canvas with four insert popups and a main popup that hosts this
 * control, with the main popup given the higher z-index. OnApplyTemplate takes the four
 * DockTypeIndicator template parts out of the template's RootPanel and moves them into the insert
 * popups. Changes to IsOpen or SupportedDockTypes both run EnsureVisualStates, which opens or
 * closes the popups and picks a visual state named after the dock type. When edge docking is
 * allowed, OpenInsertIndicators places the insert popups along the edges of XamDock.Panel,
 * adjusting for zoom and flow direction.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace Infragistics.Controls.Layouts.Primitives
{
	/// <summary>
	/// A UI element that displays a <see cref="DockIndicator"/> UI to the user.
	/// </summary>
	
	public class DockIndicator : Control
	{
		#region Constructor

		/// <summary>
		/// Internal, so only code in this assembly can create an indicator.
		/// </summary>
		internal DockIndicator()
		{
			DefaultStyleKey = typeof(DockIndicator);

			// Nothing inside the root popup is visible until it opens, which DockIndicator_Loaded
			// does.
			_rootPopup = new Popup();
			_rootPopupPanel = new Canvas();
			_rootPopup.Child = _rootPopupPanel;

			_insertTopPopup = new Popup();
			_insertLeftPopup = new Popup();
			_insertRightPopup = new Popup();
			_insertBottomPopup = new Popup();
			_mainPopup = new Popup();

			_rootPopupPanel.Children.Add(_insertTopPopup);
			_rootPopupPanel.Children.Add(_insertLeftPopup);
			_rootPopupPanel.Children.Add(_insertRightPopup);
			_rootPopupPanel.Children.Add(_insertBottomPopup);
			_rootPopupPanel.Children.Add(_mainPopup);
			// The main popup hosts the control itself; X and Y move the control by moving this
			// popup.
			_mainPopup.Child = this;

			// The insert popups sit at z-index 0 and the main popup at 500, so the central
			// indicator draws above the edge indicators where they overlap.
			Canvas.SetZIndex(_insertTopPopup, 0);
			Canvas.SetZIndex(_insertLeftPopup, 0);
			Canvas.SetZIndex(_insertRightPopup, 0);
			Canvas.SetZIndex(_insertBottomPopup, 0);
			Canvas.SetZIndex(_mainPopup, 500);
			Loaded += new RoutedEventHandler(DockIndicator_Loaded);

		}

		#endregion // Constructor

		#region Properties

		#region XamDock

		/// <summary>
		/// Gets the dock with which this indicator is associated.
		/// </summary>
		public XamDockManager XamDock
		{
			// Read by OpenInsertIndicators for the panel to position against; while it is null, no
			// insert indicator is positioned.
			get;
			protected internal set;
		}

		#endregion // XamDock


		#region IsOpen

		/// <summary>
		/// Identifies the <see cref="IsOpen"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsOpenProperty =
			DependencyProperty.Register("IsOpen", typeof(bool), typeof(DockIndicator),
				new PropertyMetadata(new PropertyChangedCallback(IsOpenChanged)));

		/// <summary>
		/// Gets/sets whether this element is open.
		/// </summary>
		public bool IsOpen
		{
			get
			{
				return (bool)GetValue(IsOpenProperty);
			}
			set
			{
				this.SetValue(IsOpenProperty, value);
			}
		}

		/// <summary>
		/// IsOpen and SupportedDockTypes share one refresh path, so changing either re-runs the
		/// whole visibility and state logic.
		/// </summary>
		private static void IsOpenChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			DockIndicator panel = (DockIndicator)obj;
			panel.EnsureVisualStates();
		}

		#endregion // IsOpen

		#region SupportedDockTypes

		/// <summary>
		/// Identifies the <see cref="SupportedDockTypes"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SupportedDockTypesProperty =
			DependencyProperty.Register("SupportedDockTypes", typeof(SupportedDockTypes), typeof(DockIndicator), 
				new PropertyMetadata(new PropertyChangedCallback(SupportedDockTypesChanged)));

		/// <summary>
		/// Gets/sets the supported dock types for docking in the associated <see cref="XamDock"/> element.
		/// </summary>
		public SupportedDockTypes SupportedDockTypes
		{
			get
			{
				return (SupportedDockTypes)GetValue(SupportedDockTypesProperty);
			}
			set
			{
				this.SetValue(SupportedDockTypesProperty, value);
			}
		}

		private static void SupportedDockTypesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			DockIndicator panel = (DockIndicator)obj;
			panel.EnsureVisualStates();
		}

		#endregion // SupportedDockTypes
		
		#region RootPopupPanel

		/// <summary>
		/// The Canvas inside the root popup that holds all five popups.
		/// </summary>
		internal UIElement RootPopupPanel
		{
			get
			{
				return _rootPopupPanel;
			}
		}
		#endregion // RootPopupPanel

		#region X

		/// <summary>
		/// The indicator's horizontal position is the main popup's offset, not a layout property of
		/// the control.
		/// </summary>
		internal double X
		{
			get
			{
				return _mainPopup.HorizontalOffset;
			}
			set
			{
				_mainPopup.HorizontalOffset = value;
			}
		}

		#endregion
		
		#region Y

		internal double Y
		{
			get
			{
				return _mainPopup.VerticalOffset;
			}
			set
			{
				_mainPopup.VerticalOffset = value;
			}
		}

		#endregion // Y

		#region MainPopup

		internal Popup MainPopup
		{
			get
			{
				return _mainPopup;
			}
		}

		#endregion // MainPopup

		#endregion // Properties

		#region Methods

		#region Protected Methods

		/// <summary>
		/// Opens the insert indicators.
		/// </summary>
		protected virtual void OpenInsertIndicators()
		{
			// The five tab-only and local-split values get no edge indicators and fall through to
			// CloseInsertIndicators; every other value shows them.
			if (SupportedDockTypes != Infragistics.Controls.Layouts.SupportedDockTypes.TabsOnly 
				&& SupportedDockTypes != Infragistics.Controls.Layouts.SupportedDockTypes.TabsVerticalOnly
				&& SupportedDockTypes != Infragistics.Controls.Layouts.SupportedDockTypes.TabsHorizontalOnly 
				&& SupportedDockTypes != Infragistics.Controls.Layouts.SupportedDockTypes.SingleTabOnly
				&& SupportedDockTypes != Infragistics.Controls.Layouts.SupportedDockTypes.TabsSplitLocal)
			{
				// The positioning runs on a later dispatcher pass, and IsOpen is checked again
				// there because it can change before the callback runs.
				Dispatcher.BeginInvoke(delegate
				{
					if (XamDock != null && IsOpen)
					{
						// The panel's size is scaled by zoom to match the coordinates
						// PointToScreen returns, and each offset is divided by zoom at the end.
						// For example, with zoom 2, ActualWidth 400, origin X 200 and an indicator
						// 40 wide, the right indicator's offset is (200 + (800 - 80)) / 2 = 460.
						double zoom = PlatformProxy.GetZoomFactor();
						double width = XamDock.Panel.ActualWidth * zoom;
						double height = XamDock.Panel.ActualHeight * zoom;

						// The panel's top-left corner; every offset below is computed from this
						// point.
						Point controlBaseCoords = XamDock.Panel.PointToScreen(new Point(0, 0));

						// position the insert/left popup
						if (_insertLeft != null)
						{
							_insertLeft.FlowDirection = FlowDirection;
							_insertLeftPopup.IsOpen = true;
							// The indicator is measured with unlimited space so DesiredSize holds
							// its natural size before that size is used in the offsets.
							_insertLeft.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
							if (FlowDirection == FlowDirection.RightToLeft)
							{
								// In right-to-left the X formulas are mirrored: the offsets run
								// leftward from the panel's origin X instead of rightward.
								_insertLeftPopup.HorizontalOffset = (controlBaseCoords.X - _insertLeft.DesiredSize.Width * zoom) / zoom;
								_insertLeftPopup.VerticalOffset = (controlBaseCoords.Y + (height / 2.0 - _insertLeft.DesiredSize.Height * zoom / 2.0)) / zoom;
							}
							else
							{
								_insertLeftPopup.HorizontalOffset = (controlBaseCoords.X) / zoom;
								// Left-to-right: aligned to the panel's left edge and centred
								// vertically. With origin Y 0, height 600 and an indicator 50 high
								// at zoom 1, the offset is 300 - 25 = 275.
								_insertLeftPopup.VerticalOffset = (controlBaseCoords.Y + (height / 2.0 - _insertLeft.DesiredSize.Height * zoom / 2.0)) / zoom;
							}
						}

						// position the insert/right popup
						if (_insertRight != null)
						{
							_insertRight.FlowDirection = FlowDirection;
							_insertRightPopup.IsOpen = true;
							_insertRight.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
							if (FlowDirection == FlowDirection.RightToLeft)
							{
								_insertRightPopup.HorizontalOffset = (controlBaseCoords.X - width) / zoom;
								_insertRightPopup.VerticalOffset = (controlBaseCoords.Y + (height / 2.0 - _insertRight.DesiredSize.Height * zoom / 2.0)) / zoom;
							}
							else
							{
								// Left-to-right: the right edge of the indicator meets the panel's
								// right edge. With origin X 100, width 800 and an indicator 40
								// wide, the offset is 860.
								_insertRightPopup.HorizontalOffset = (controlBaseCoords.X + (width - _insertRight.DesiredSize.Width * zoom)) / zoom;
								_insertRightPopup.VerticalOffset = (controlBaseCoords.Y + (height / 2.0 - _insertRight.DesiredSize.Height * zoom / 2.0)) / zoom;
							}
						}

						// position the insert/top popup
						if (_insertTop != null)
						{
							_insertTop.FlowDirection = FlowDirection;
							_insertTopPopup.IsOpen = true;
							_insertTop.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
							if (FlowDirection == FlowDirection.RightToLeft)
							{
								_insertTopPopup.VerticalOffset = controlBaseCoords.Y / zoom;
								_insertTopPopup.HorizontalOffset = controlBaseCoords.X / zoom - (width / 2.0 + _insertTop.DesiredSize.Width * zoom / 2.0) / zoom;
							}
							else
							{
								_insertTopPopup.VerticalOffset = controlBaseCoords.Y / zoom;
								// Left-to-right: centred horizontally at the top edge. With origin
								// X 100, width 800 and an indicator 60 wide, the offset is 100 +
								// (400 - 30) = 470.
								_insertTopPopup.HorizontalOffset = controlBaseCoords.X / zoom + (width / 2.0 - _insertTop.DesiredSize.Width * zoom / 2.0) / zoom;
							}
						}

						// position the insert/bottom popup
						if (_insertBottom != null)
						{
							_insertBottom.FlowDirection = FlowDirection;
							_insertBottomPopup.IsOpen = true;
							_insertBottom.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
							if (FlowDirection == FlowDirection.RightToLeft)
							{
								_insertBottomPopup.VerticalOffset = (controlBaseCoords.Y + (height - _insertBottom.DesiredSize.Height * zoom)) / zoom;
								_insertBottomPopup.HorizontalOffset = controlBaseCoords.X / zoom - (width / 2.0 + _insertBottom.DesiredSize.Width * zoom / 2.0) / zoom;
							}
							else
							{
								// Pinned to the bottom edge: origin Y + height - indicator height,
								// then centred horizontally like the top indicator.
								_insertBottomPopup.VerticalOffset = (controlBaseCoords.Y + (height - _insertBottom.DesiredSize.Height * zoom)) / zoom;
								_insertBottomPopup.HorizontalOffset = controlBaseCoords.X / zoom + (width / 2.0 - _insertBottom.DesiredSize.Width * zoom / 2.0) / zoom;
							}
						}
					}
				});
			}
			else
			{
				CloseInsertIndicators();
				
			}
		}

		/// <summary>
		/// Closes the insert indicators.
		/// </summary>
		protected virtual void CloseInsertIndicators()
		{
			// All four edge popups close together, whichever of them were open.
			_insertBottomPopup.IsOpen = _insertRightPopup.IsOpen = _insertTopPopup.IsOpen = _insertLeftPopup.IsOpen = false;
		}

		/// <summary>
		/// Determines the appropriate visual states of the control.
		/// </summary>
		protected virtual void EnsureVisualStates()
		{
			#region Visibility States

			// The insert indicators are handled first (their positioning is itself deferred). The
			// main popup's state is set on a later pass and follows IsOpen as it stands when that
			// pass runs.
			if (IsOpen)
			{
				OpenInsertIndicators();

				Dispatcher.BeginInvoke(delegate
				{
					if (IsOpen)
					{
						_mainPopup.IsOpen = true;
					}
					else
					{
						_mainPopup.IsOpen = false;
					}
				});	
			}
			else
			{
				CloseInsertIndicators();

				Dispatcher.BeginInvoke(delegate
				{
					_mainPopup.IsOpen = false;
				});
			}

			#endregion // Visibility States

			#region SupportedDockTypes States

			// Each state name is the enum member's name, applied without transitions; a value
			// missing from this switch leaves the current state unchanged.
			switch (SupportedDockTypes)
			{
				case Layouts.SupportedDockTypes.All:
					VisualStateManager.GoToState(this, "All", false);
					break;

				case Layouts.SupportedDockTypes.TabsHorizontalOnly:
					VisualStateManager.GoToState(this, "TabsHorizontalOnly", false);
					break;

				case Layouts.SupportedDockTypes.TabsOnly:
					VisualStateManager.GoToState(this, "TabsOnly", false);
					break;

				case Layouts.SupportedDockTypes.TabsSplitGlobal:
					VisualStateManager.GoToState(this, "TabsSplitGlobal", false);
					break;

				case Layouts.SupportedDockTypes.TabsSplitLocal:
					VisualStateManager.GoToState(this, "TabsSplitLocal", false);
					break;

				case Layouts.SupportedDockTypes.TabsVerticalOnly:
					VisualStateManager.GoToState(this, "TabsVerticalOnly", false);
					break;

				case Layouts.SupportedDockTypes.SingleTabOnly:
					VisualStateManager.GoToState(this, "SingleTabOnly", false);
					break;

				case Layouts.SupportedDockTypes.HorizontalSplitLeft:
					VisualStateManager.GoToState(this, "HorizontalSplitLeft", false);
					break;

				case Layouts.SupportedDockTypes.HorizontalSplitCenter:
					VisualStateManager.GoToState(this, "HorizontalSplitCenter", false);
					break;

				case Layouts.SupportedDockTypes.HorizontalSplitRight:
					VisualStateManager.GoToState(this, "HorizontalSplitRight", false);
					break;

				case Layouts.SupportedDockTypes.VerticalSplitTop:
					VisualStateManager.GoToState(this, "VerticalSplitTop", false);
					break;

				case Layouts.SupportedDockTypes.VerticalSplitCenter:
					VisualStateManager.GoToState(this, "VerticalSplitCenter", false);
					break;

				case Layouts.SupportedDockTypes.VerticalSplitBottom:
					VisualStateManager.GoToState(this, "VerticalSplitBottom", false);
					break;

				case Layouts.SupportedDockTypes.SplitGlobal:
					VisualStateManager.GoToState(this, "SplitGlobal", false);
					break;
			}

			#endregion // SupportedDockTypes States
		}

		#endregion // Protected Methods

		#region Overrides

		#region OnApplyTemplate

		/// <summary>
		/// Called when the template has been applied.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			#region Retrieve Template Parts

			// A template that lacks a part leaves that field null; OpenInsertIndicators then skips
			// that edge.
			_insertTop = GetTemplateChild("InsertTop") as DockTypeIndicator;
			_insertLeft = GetTemplateChild("InsertLeft") as DockTypeIndicator;
			_insertRight = GetTemplateChild("InsertRight") as DockTypeIndicator;
			_insertBottom = GetTemplateChild("InsertBottom") as DockTypeIndicator;

			#endregion // Retrieve Template Parts

			#region Remove/Add the Insert Popups

			// When the template is applied again, the previous RootPanel is emptied before the new
			// one is looked up.
			if (_rootPanel != null)
			{
				_rootPanel.Children.Clear();
			}

			_rootPanel = GetTemplateChild("RootPanel") as Panel;

			if (_rootPanel != null)
			{
				// The parts are removed from the template panel because an element can have only
				// one parent, and each is about to become an insert popup's child.
				_rootPanel.Children.Remove(_insertTop);
				_rootPanel.Children.Remove(_insertLeft);
				_rootPanel.Children.Remove(_insertRight);
				_rootPanel.Children.Remove(_insertBottom);

				// The parts are assigned to the popups on a later dispatcher pass, after their
				// removal from the template panel.
				Dispatcher.BeginInvoke(delegate
				{
					_insertTopPopup.Child = _insertTop;
					_insertLeftPopup.Child = _insertLeft;
					_insertRightPopup.Child = _insertRight;
					_insertBottomPopup.Child = _insertBottom;
				});
			}

			#endregion // Remove/Add the Insert Popups

			#region Bring Main Popup to the Front

			// Removing and re-adding the main popup moves it to the end of the Canvas's children.
			Dispatcher.BeginInvoke(delegate
			{
				_rootPopupPanel.Children.Remove(_mainPopup);
				_rootPopupPanel.Children.Add(_mainPopup);
			});

			#endregion // Bring Main Popup to the Front

			// Make sure initial visual states are set correctly.
			EnsureVisualStates();
		}

		private void DockIndicator_Loaded(object sender, RoutedEventArgs e)
		{
			// Opening the root popup makes its Canvas live; the five popups inside still open or
			// close on their own.
			_rootPopup.IsOpen = true;
		}

		#endregion // OnApplyTemplate

		#endregion // Overrides

		#endregion // Methods

		#region Member Variables

		private Popup _rootPopup;

		private Popup _insertLeftPopup;
		private Popup _insertTopPopup;
		private Popup _insertBottomPopup;
		private Popup _insertRightPopup;
		private Popup _mainPopup;

		private DockTypeIndicator _insertLeft;
		private DockTypeIndicator _insertTop;
		private DockTypeIndicator _insertBottom;
		private DockTypeIndicator _insertRight;
		/// <summary>
		/// RootPanel from the current template; kept so it can be emptied when a new template is
		/// applied.
		/// </summary>
		private Panel _rootPanel;
		private Canvas _rootPopupPanel;
		#endregion // Member Variables
	}
}
