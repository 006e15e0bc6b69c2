/*
 * Holds a movable WPF point and raises PointMoved after every assignment to Point, X or Y, passing
 * the new position to listeners.
 */
using System;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Editor
{
	public class EndPoint
	{
		private Point point;
		public event EventHandler<PointMoveEventArgs> PointMoved;

		public EndPoint()
			: this(0, 0)
		{
		}

		public EndPoint(double x, double y)
		{
			point = new Point(x, y);
		}

		public Point Point
		{
			get
			{
				return point;
			}

			set
			{
				point = value;
				HandlePointMovedEvent();
			}
		}

		public double X
		{
			get
			{
				return point.X;
			}

			set
			{
				// Point is a struct, so this edits the field in place; the same edit through a
				// property would only change a copy.
				point.X = value;
				HandlePointMovedEvent();
			}
		}

		public double Y
		{
			get
			{
				return point.Y;
			}

			set
			{
				point.Y = value;
				HandlePointMovedEvent();
			}
		}

		/// <summary>
		/// Fires on every assignment, even when the value is unchanged, and does nothing when no
		/// listener is attached.
		/// </summary>
		public void HandlePointMovedEvent()
		{
			if (PointMoved != null)
			{
				PointMoved(this, new PointMoveEventArgs(this.point));
			}
		}
	}
}
