/*
 * Logic-block icon that draws a strip of input connectors to the left of the base icon image.
 * Setting InputConnectorItems rebuilds one InputConnector per item and stacks them on the input
 * canvas. For more than three inputs it also joins them with a vertical bus and a short stub. The
 * canvas width feeds LeftOffsetOfImage and GetOutputPoint, and connector tops feed
 * GetInputConnectorPosition, which gives link endpoints relative to the icon. With no inputs the
 * canvas is hidden and drops out of these offsets.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Editor
{
    public class LogicIcon : ImageIcon
    {
        /// <summary>
        /// The change callback rebuilds the connectors from the new value each time the property is
        /// set. A null value throws in the foreach of SetupInputConnectors.
        /// </summary>
        public static readonly DependencyProperty InputConnectorItemsProperty =
            DependencyProperty.Register(
                "InputConnectorItems", typeof(IEnumerable), typeof(LogicIcon),
                new PropertyMetadata(delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    ((LogicIcon)d).SetupInputConnectors((IEnumerable)e.NewValue);
                }));

        /// <summary>
        /// Each connector is 5 tall with a gap of 3, so connector i sits at top i * 8.
        /// </summary>
        private static readonly int ConnectorHeight = 5;
        private static readonly int ConnectorGap = 3;
        private static readonly int ConnectorShortLength = 15;
        /// <summary>
        /// The canvas is 16 wide for up to three inputs and 21 for more. In the wider case
        /// connectors are cut to length 15 and the lines fill the rest.
        /// </summary>
        private static readonly double InputCanvasShortWidth = 16;
        private static readonly double InputCanvasLongWidth = 21;

        private readonly Canvas inputCanvas;
        private InputConnector[] inputConnectors;
        private bool inputConnectorItemsInitialized;

        public LogicIcon()
        {
            HidePspBlockBorder();

            LayoutRoot.Orientation = Orientation.Horizontal;

            var canvas = new Canvas();
            canvas.Background = new SolidColorBrush(Colors.White);
            canvas.Width = InputCanvasShortWidth;
            canvas.Height = 40;
            inputCanvas = canvas;

            // Index 0 of the horizontal panel places the canvas to the left of the image.
            LayoutRoot.Children.Insert(0, inputCanvas);

            IndexPane.Visibility = Visibility.Collapsed;
        }

        public override double LeftOffsetOfImage
        {
            get
            {
                // A hidden canvas takes no room, so the image starts at 0.
                if (inputCanvas.Visibility != Visibility.Visible)
                {
                    return 0;
                }

                return inputCanvas.Width;
            }
        }

        /// <summary>
        /// Write-only. After changing visibility it recalculates layout: RecalculateImagePosition
        /// until the first connector setup has completed, RecalculatePosition afterwards.
        /// </summary>
        private bool InputCanvasVisibility
        {
            set
            {
                inputCanvas.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed;

                if (!inputConnectorItemsInitialized)
                {
                    RecalculateImagePosition();
                }
                else
                {
                    RecalculatePosition();
                }
            }
        }

        public void SetupInputConnectors(IEnumerable inputConnectorItems)
        {
            // Clearing first makes repeated calls replace the old connectors and lines instead of
            // adding to them.
            inputCanvas.Children.Clear();

            var tmpInputConnectors = new List<InputConnector>();
            foreach (var item in inputConnectorItems)
            {
                var connector = new InputConnector();
                connector.DataContext = item;
                tmpInputConnectors.Add(connector);
            }
            inputConnectors = tmpInputConnectors.ToArray();

            var count = inputConnectors.Length;

            if (count <= 0)
            {
                // Input이 없으면 InputCanvas숨김.
                InputCanvasVisibility = false;
            }
            else if (count <= 3)
            {
                // inputCanvas settings
                var inputCanvasHeight = ConnectorHeight * count + (ConnectorGap * (count - 1));
                // Example: two inputs give height 5*2 + 3*1 = 13, with tops 0 and 8.
                inputCanvas.Height = inputCanvasHeight;
                inputCanvas.Width = InputCanvasShortWidth;

                // link
                for (var i = 0; i < count; i++)
                {
                    var connector = tmpInputConnectors[i];

                    Canvas.SetLeft(connector, 0);
                    Canvas.SetTop(connector, i * (ConnectorHeight + ConnectorGap));

                    inputCanvas.Children.Add(connector);
                    inputConnectors[i] = connector;
                }
            }
            else
            {
                // inputCanvas settings
                var inputCanvasHeight = ConnectorHeight * count + (ConnectorGap * (count - 1));
                // Example: four inputs give height 5*4 + 3*3 = 29, with tops 0, 8, 16 and 24.
                inputCanvas.Height = inputCanvasHeight;
                inputCanvas.Width = InputCanvasLongWidth;

                // link
                for (var i = 0; i < count; i++)
                {
                    var connector = tmpInputConnectors[i];

                    connector.Length = ConnectorShortLength;

                    Canvas.SetLeft(connector, 0);
                    Canvas.SetTop(connector, i * (ConnectorHeight + ConnectorGap));

                    inputCanvas.Children.Add(connector);
                    inputConnectors[i] = connector;
                }

                // vertical line
                var verticalLine = new Line();
                // The bus runs at x 15, where the shortened connectors end, from the first
                // connector's middle to the last's. ConnectorHeight / 2 is integer division and
                // gives 2, so four inputs span y 2 to 26.
                verticalLine.X1 = ConnectorShortLength;
                verticalLine.Y1 = ConnectorHeight / 2;
                verticalLine.X2 = ConnectorShortLength;
                verticalLine.Y2 = (count - 1) * (ConnectorHeight + ConnectorGap) + ConnectorHeight / 2;
                verticalLine.Stroke = new SolidColorBrush(Colors.Black);
                verticalLine.StrokeThickness = 1;
                inputCanvas.Children.Add(verticalLine);

                // horizontal line
                var horizontalLine = new Line();
                // The stub runs from x 15 to 20 at a fixed y of 8, whatever the count, reaching
                // the right side of the 21-wide canvas.
                horizontalLine.X1 = ConnectorShortLength;
                horizontalLine.Y1 = 8;
                horizontalLine.X2 = 20;
                horizontalLine.Y2 = 8;
                horizontalLine.Stroke = new SolidColorBrush(Colors.Black);
                horizontalLine.StrokeThickness = 1;
                inputCanvas.Children.Add(horizontalLine);
            }

            if (count > 0)
            {
                InputCanvasVisibility = true;
            }

            // From here on, InputCanvasVisibility uses RecalculatePosition.
            inputConnectorItemsInitialized = true;
        }

        public IEnumerable InputConnectorItems
        {
            get
            {
                return (IEnumerable)GetValue(InputConnectorItemsProperty);
            }
            set
            {
                SetValue(InputConnectorItemsProperty, value);
            }
        }

        /// <summary>
        /// Y is the connector's top plus 2.5, half its height, shifted down by half the difference
        /// when the image is taller than the canvas. Example: image height 40, canvas 13, connector
        /// 1 gives (40-13)/2 = 13.5, plus 8, plus 2.5 = 24. The index must fall within the last
        /// built connector array.
        /// </summary>
        public Point GetInputConnectorPosition(int index)
        {
            var targetTop = (Image.Height > inputCanvas.Height) ?
                            (Image.Height - inputCanvas.Height) / 2 :
                            0;
            return new Point(0,
                             targetTop + Canvas.GetTop(inputConnectors[index]) + 2.5);
        }

        public Point GetOutputPoint()
        {
            if (inputCanvas.Visibility == Visibility.Visible)
            {
                // X is the right edge of image plus canvas; y is half the image height.
                return new Point(Image.Width + inputCanvas.Width, Image.Height / 2);
            }
            else
            {
                return new Point(Image.Width, Image.Height / 2);
            }
        }
    }
}
