/*
 * Lets a ChildWindow be resized by dragging its right edge, bottom edge or bottom-right corner.
 * SetChildwindowResize attaches mouse handlers to the window. Button down chooses which axes to
 * drag from the pointer's position relative to the root grid. Moving the mouse either updates the
 * cursor (when not dragging) or sets Width and Height from the pointer. Button up ends the drag.
 * The drag flags are locals captured by the handlers, while GetMousePosState reads the _root
 * field.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace ZalleNor.SalesforceWebAssistant.Ui
{
    public class WindowResizeClass
    {
        /// <summary>
        /// How far past the grid's right or bottom edge the pointer still counts as on that edge.
        /// The inner tolerance is 6.
        /// </summary>
        private double verticalMargin = 10;
        private double horizontalMargin = 10;

        private ChildWindow _cw;
        private Grid _root;

        public void SetChildwindowResize(ChildWindow cw, Grid root)
        {
            _cw = cw;
            _root = root;

            bool isHorizontalDragging = false;
            bool isVerticalDragging = false;

            cw.MouseLeftButtonDown += (s, e) =>
            {
                // Sets the fields again so that GetMousePosState measures against this window's
                // root.
                _cw = cw;
                _root = root;
                switch (GetMousePosState(e.GetPosition(root)))
                {
                    case eMousePosState.ON_BOTH:
                        isHorizontalDragging = true;
                        isVerticalDragging = true;
                        break;
                    case eMousePosState.ON_HORIZONTAL:
                        isHorizontalDragging = true;
                        break;
                    case eMousePosState.ON_VERTICAL:
                        isVerticalDragging = true;
                        break;
                }
            };
            
            _cw.MouseLeave += (s, e) =>
            {
                _cw.Cursor = Cursors.Arrow;
            };
            
            _cw.MouseMove += (s, e) =>
            {
                if (!isHorizontalDragging && !isVerticalDragging)
                {
                    switch (GetMousePosState(e.GetPosition(root)))
                    {
                        case eMousePosState.ON_BOTH:
                            _cw.Cursor = Cursors.SizeNWSE;
                            break;
                        case eMousePosState.ON_HORIZONTAL:
                            _cw.Cursor = Cursors.SizeWE;
                            break;
                        case eMousePosState.ON_VERTICAL:
                            _cw.Cursor = Cursors.SizeNS;
                            break;
                        default:
                            _cw.Cursor = Cursors.Arrow;
                            break;
                    }
                }

                // Width follows the pointer plus 20; for example, X = 480 gives a width of 500.
                // The guard keeps the width positive.
                if (isHorizontalDragging && e.GetPosition(root).X > -20)
                {
                    _cw.Width = e.GetPosition(root).X + 20;
                }
                // Height follows the pointer plus 40, with the same guard to keep it positive.
                if (isVerticalDragging && e.GetPosition(root).Y > -40)
                {
                    _cw.Height = e.GetPosition(root).Y + 40;
                }
            };
            
            // Releasing the button anywhere on the window ends both drags and restores the arrow
            // cursor.
            _cw.MouseLeftButtonUp += delegate
            {
                isHorizontalDragging = false;
                isVerticalDragging = false;
                _cw.Cursor = Cursors.Arrow;
            };
        }

        private eMousePosState GetMousePosState(Point point)
        {
            // Example with a root 400 wide and 300 high: X between 394 and 410 with Y between 0
            // and 310 is the right edge. If Y is also between 294 and 310, the pointer is on the
            // corner.
            if (point.X < _root.ActualWidth + horizontalMargin && point.X > _root.ActualWidth - 6  && point.Y > 0 && point.Y < _root.ActualHeight + verticalMargin)
            {
                if (point.Y < _root.ActualHeight + verticalMargin && point.Y > _root.ActualHeight - 6 && point.X > -10)
                {
                    return eMousePosState.ON_BOTH;
                }
                
                return eMousePosState.ON_HORIZONTAL;
            }
            
            // With the same sizes, the bottom strip is Y between 294 and 310 with X between -10
            // and 410.
            if (point.Y < _root.ActualHeight + verticalMargin && point.Y > _root.ActualHeight - 6 && point.X < _root.ActualWidth + horizontalMargin && point.X > -10)
            {
                return eMousePosState.ON_VERTICAL;
            }
            
            return eMousePosState.NONE;
        }

        /// <summary>
        /// NONE is returned when the pointer is near no edge.
        /// </summary>
        private enum eMousePosState
        {
            NONE, ON_HORIZONTAL, ON_VERTICAL, ON_BOTH
        }
    }
}
