/*
 * Draws a connection between two editor items as a visible Line plus a wider, transparent sensor
 * Line over the same coordinates, and the sensor takes the mouse input. Two EndPoint objects hold
 * the ends, and their PointMoved events move both lines together. Mouse enter and leave on the
 * sensor switch the visible stroke between the normal and highlight brush, and button presses are
 * raised again from the Link itself. Callers put both lines on a Canvas with AddToCanvas, take
 * them off with RemoveFromCanvas, and call Dispose to detach the handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using Sollador.DataSpider.WebStudio.Views.Controls.Menu;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Editor
{
	public class Link : FrameworkElement, IDisposable
	{
		/// <summary>
		/// Width of the visible line; the sensor line is created ten times wider, so 1.0 gives a
		/// 10.0 hit band.
		/// </summary>
		public const double DefaultStrokeThickness = 1.0;

		public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
			"IsSelected", typeof (bool), typeof (Link), new PropertyMetadata((d, e) => ((Link) d).OnSelectedChanged((bool) e.NewValue)));

		public static readonly DependencyProperty NormalStrokeProperty = DependencyProperty.Register(
			"NormalStroke", typeof (Brush), typeof (Link), new PropertyMetadata((d, e) => ((Link) d).OnNormalStrokeChanged((Brush) e.NewValue)));

		public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(
			"StrokeThickness", typeof (double), typeof (Link), new PropertyMetadata(DefaultStrokeThickness, (d, e) => ((Link) d).OnStrokeThicknessChanged((double) e.NewValue)));

		/// <summary>
		/// Registered under the name StrokeDashArray; its callback copies the value onto the
		/// visible line only.
		/// </summary>
		public static readonly DependencyProperty StrokeDsshArrayProperty = DependencyProperty.Register(
			"StrokeDashArray", typeof (DoubleCollection), typeof (Link), new PropertyMetadata((d, e) => ((Link) d).OnStrokeDashArrayChanged((DoubleCollection) e.NewValue)));

		public static readonly DependencyProperty ContextMenuCommandItemsProperty = DependencyProperty.Register(
			"ContextMenuCommandItems", typeof (System.Collections.IEnumerable), typeof (Link), new PropertyMetadata((d, e) => ((Link) d).CommandItemsPropertyChanged((System.Collections.IEnumerable) e.NewValue)));

		public static readonly Brush DefaultNormalStroke = new SolidColorBrush(Colors.Black);
		/// <summary>
		/// Alpha 100 of 255 makes the highlight a semi-opaque blue that the canvas shows through.
		/// </summary>
		public static readonly Brush DefaultHilightStroke = new SolidColorBrush(Color.FromArgb(100, 50, 50, 200));

		/// <summary>
		/// Each event starts with an empty handler so it can be raised without a null check;
		/// Dispose puts these empty handlers back.
		/// </summary>
		public event MouseButtonEventHandler MouseLeftButtonDown = (s, e) => { };
		public event MouseButtonEventHandler MouseLeftButtonUp = (s, e) => { };
		public event MouseButtonEventHandler MouseRightButtonDown = (s, e) => { };
		private readonly Line line;
		private readonly Line sensorLine;
		private readonly EndPoint fromEndPoint;
		private readonly EndPoint toEndPoint;

		/// <summary>
		/// Fallback used by SetHilight and OnSelectedChanged when the NormalStroke property is
		/// null; it is never reassigned.
		/// </summary>
		private Brush normalStroke = DefaultNormalStroke;
		private Brush hilightStroke = DefaultHilightStroke;

		public Link()
		{
			line = new Line
			       	{
			       		Stroke = DefaultNormalStroke,
			       		StrokeThickness = DefaultStrokeThickness
			       	};

			// The fully transparent brush draws nothing but still gives the line a painted area,
			// so the thick sensor line can receive mouse events around the thin visible one.
			sensorLine = new Line()
			             	{
			             		Stroke = new SolidColorBrush(new Color{A = 0, R = 0, G = 0, B = 0}),
			             		StrokeThickness = DefaultStrokeThickness*10.0
			             	};

			sensorLine.MouseEnter += OnSensorLineOnMouseEnter;
			sensorLine.MouseLeave += OnSensorLineOnMouseLeave;
			sensorLine.MouseLeftButtonDown += OnSensorLineOnMouseLeftButtonDown;
			sensorLine.MouseLeftButtonUp += OnSensorLineOnMouseLeftButtonUp;
			sensorLine.MouseRightButtonDown += OnSensorLineOnMouseRightButtonDown;

			fromEndPoint = new EndPoint(0, 0);
			fromEndPoint.PointMoved += OnFromEndPointOnPointMoved;

			toEndPoint = new EndPoint(0, 0);
			toEndPoint.PointMoved += OnToEndPointOnPointMoved;
		}

		/// <summary>
		/// Detaches the sensor and endpoint handlers and drops all outside subscribers by resetting
		/// the events; it does not take the lines off a canvas, so RemoveFromCanvas is needed as
		/// well.
		/// </summary>
		public void Dispose()
		{
			sensorLine.MouseEnter -= OnSensorLineOnMouseEnter;
			sensorLine.MouseLeave -= OnSensorLineOnMouseLeave;
			sensorLine.MouseLeftButtonDown -= OnSensorLineOnMouseLeftButtonDown;
			sensorLine.MouseLeftButtonUp -= OnSensorLineOnMouseLeftButtonUp;
			sensorLine.MouseRightButtonDown -= OnSensorLineOnMouseRightButtonDown;

			fromEndPoint.PointMoved -= OnFromEndPointOnPointMoved;
			toEndPoint.PointMoved -= OnToEndPointOnPointMoved;

			MouseLeftButtonDown = (s, e) => { };
			MouseLeftButtonUp = (s, e) => { };
			MouseRightButtonDown = (s, e) => {  };

			GC.SuppressFinalize(this);
		}

		public Line Line
		{
			get { return line; }
		}

		protected Line SensorLine
		{
			get { return sensorLine; }
		}

		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			set { SetValue(IsSelectedProperty, value); }
		}

		public Brush NormalStroke
		{
			get { return (Brush) GetValue(NormalStrokeProperty); }
			set { SetValue(NormalStrokeProperty, value); }
		}

		public double StrokeThickness
		{
			get { return (double) GetValue(StrokeThicknessProperty); }
			set { SetValue(StrokeThicknessProperty, value); }
		}

		/// <summary>
		/// A plain field, not a dependency property: a new value shows only on the next SetHilight
		/// call or selection change.
		/// </summary>
		public Brush HilightStroke
		{
			get { return hilightStroke; }
			set { hilightStroke = value; }
		}

		public virtual DoubleCollection StrokeDashArray
		{
			get { return (DoubleCollection) GetValue(StrokeDsshArrayProperty); }
			set
			{
				SetValue(StrokeDsshArrayProperty, value);
				line.StrokeDashArray = value;
			}
		}

		public System.Collections.IEnumerable ContextMenuCommandItems
		{
			get { return (System.Collections.IEnumerable) GetValue(ContextMenuCommandItemsProperty); }
			set { SetValue(ContextMenuCommandItemsProperty, value); }
		}

		public EndPoint FromEndPoint
		{
			get { return fromEndPoint; }
		}

		public EndPoint ToEndPoint
		{
			get { return toEndPoint; }
		}

		/// <summary>
		/// The coordinate setters write to the EndPoint; the drawn lines follow only through the
		/// PointMoved handlers.
		/// </summary>
		public double FromX
		{
			get { return fromEndPoint.X; }
			set { fromEndPoint.X = value; }
		}

		public double FromY
		{
			get { return fromEndPoint.Y; }
			set { fromEndPoint.Y = value; }
		}

		public double ToX
		{
			get { return toEndPoint.X; }
			set { toEndPoint.X = value; }
		}

		public double ToY
		{
			get { return toEndPoint.Y; }
			set { toEndPoint.Y = value; }
		}

		/// <summary>
		/// Selection wins over hover: with IsSelected true, SetHilight(false) on mouse leave still
		/// picks HilightStroke, so a selected link stays highlighted. The brush is assigned only
		/// when it differs from the current one.
		/// </summary>
		public virtual void SetHilight(bool hilight)
		{
			Brush brush = hilight || IsSelected ? HilightStroke : (NormalStroke ?? normalStroke);
			if (line.Stroke != brush)
			{
				line.Stroke = brush;
			}
		}

		public virtual void AddToCanvas(Canvas canvas)
		{
			// The sensor line is added after the visible line, so it sits above it in the canvas
			// and is hit first.
			canvas.Children.Add(line);
			canvas.Children.Add(sensorLine);
		}

		public virtual void RemoveFromCanvas(Canvas canvas)
		{
			canvas.Children.Remove(line);
			canvas.Children.Remove(sensorLine);
		}

		protected virtual void OnNormalStrokeChanged(Brush stroke)
		{
			// Applies the new brush at once, whatever the current selection or hover state.
			line.Stroke = stroke;
		}

		protected virtual void OnStrokeThicknessChanged(double strokeThickness)
		{
			line.StrokeThickness = strokeThickness;
		}

		protected virtual void OnStrokeDashArrayChanged(DoubleCollection array)
		{
			line.StrokeDashArray = array;
		}

		protected virtual void OnSelectedChanged(bool selected)
		{
			line.Stroke = selected ? HilightStroke : (NormalStroke ?? normalStroke);
		}

		protected virtual void MoveFromPoint(Point point)
		{
			// A point with a NaN coordinate leaves both lines where they are.
			if (double.IsNaN(point.X) || double.IsNaN(point.Y)) return;

			line.X1 = point.X;
			line.Y1 = point.Y;

			// The sensor end moves with the visible end so the hit band stays over the drawn line.
			sensorLine.X1 = point.X;
			sensorLine.Y1 = point.Y;
		}

		protected virtual void MoveToPoint(Point point)
		{
			if (double.IsNaN(point.X) || double.IsNaN(point.Y)) return;

			line.X2 = point.X;
			line.Y2 = point.Y;

			sensorLine.X2 = point.X;
			sensorLine.Y2 = point.Y;
		}

		private void CommandItemsPropertyChanged(System.Collections.IEnumerable commandItems)
		{
			// Attaches the menu items to the sensor line, so the context menu opens over the wide
			// hit band.
			CommandContextMenu.SetCommandItems(sensorLine, commandItems);
		}

		private void OnSensorLineOnMouseEnter(object s, MouseEventArgs e)
		{
			SetHilight(true);
		}

		private void OnSensorLineOnMouseLeave(object s, MouseEventArgs e)
		{
			SetHilight(false);
		}

		/// <summary>
		/// Raised again with the Link as sender instead of the sensor line.
		/// </summary>
		private void OnSensorLineOnMouseLeftButtonDown(object s, MouseButtonEventArgs e)
		{
			MouseLeftButtonDown(this, e);
		}

		private void OnSensorLineOnMouseLeftButtonUp(object s, MouseButtonEventArgs e)
		{
			MouseLeftButtonUp(this, e);
		}

		private void OnSensorLineOnMouseRightButtonDown(object s, MouseButtonEventArgs e)
		{
			MouseRightButtonDown(this, e);
		}

		private void OnFromEndPointOnPointMoved(object s, PointMoveEventArgs e)
		{
			MoveFromPoint(e.Point);
		}

		private void OnToEndPointOnPointMoved(object s, PointMoveEventArgs e)
		{
			MoveToPoint(e.Point);
		}
	}
}
