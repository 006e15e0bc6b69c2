/*
 * Keeps a point and pushes it to a list of attached EndPoint objects, so that moving the element
 * moves every linked endpoint too. Setting X or Y changes the stored point and then copies the
 * whole point to each registered endpoint. AddEndPoint gives a new endpoint the current point
 * straight away. A separate PositionIndex dependency property raises PositionIndexUpdated with the
 * new index each time WPF reports that it changed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Editor
{
    public class MappingElementEndPoint : FrameworkElement
    {
        /// <summary>
        /// The change callback casts the owner back to this type and forwards the new index to
        /// PositionIndexUpdated.
        /// </summary>
        public static readonly DependencyProperty PositionIndexProperty =
            DependencyProperty.Register("PositionIndex", typeof (int), typeof(MappingElementEndPoint),
                                        new PropertyMetadata(
                                            (d, e) => ((MappingElementEndPoint) d).NotifyPositionIndexUpdated((int)e.NewValue)));

        /// <summary>
        /// Starts with an empty handler so the event can be raised without a null check.
        /// </summary>
        public event EventHandler<EventArgs<int>> PositionIndexUpdated = (sender, arg) => { };

        private readonly List<EndPoint> endPoints = new List<EndPoint>();
        /// <summary>
        /// Point is a struct, so the X and Y setters change this field in place.
        /// </summary>
        private Point position;

        public int PositionIndex
        {
            get { return (int) GetValue(PositionIndexProperty); }
            set { SetValue(PositionIndexProperty, value); }
        }

        public double X
        {
            get { return position.X; }
            // The full point is pushed, not just X. For example, with the position at (10,20),
            // setting X to 15 gives every endpoint (15,20).
            set
            {
                position.X = value;
                PositionPropertyChanged(position);
            }
        }

        public double Y
        {
            get { return position.Y; }
            set
            {
                position.Y = value;
                PositionPropertyChanged(position);
            }
        }

        public Point Position { get { return position; } }

        private void NotifyPositionIndexUpdated(int index)
        {
            PositionIndexUpdated(this, new EventArgs<int>(index));
        }

        /// <summary>
        /// The parameter has the same name as the field and carries the same value.
        /// </summary>
        private void PositionPropertyChanged(Point position)
        {
            foreach (var endPoint in endPoints)
                endPoint.Point = position;
        }

        /// <summary>
        /// Assigns the current point before adding, so the endpoint is placed at once rather than
        /// at the next move.
        /// </summary>
        public void AddEndPoint(EndPoint endPoint)
        {
            endPoint.Point = Position;
            endPoints.Add(endPoint);
        }

        /// <summary>
        /// List.Remove drops only the first match, so an endpoint added twice stays once. The
        /// removed endpoint keeps its last point.
        /// </summary>
        public void RemoveEndPoint(EndPoint endPoint)
        {
            endPoints.Remove(endPoint);
        }
    }
}
