/*
 * Shows logic icons and the links between them, plus marker elements pinned to the left (input)
 * and right (output) edges of the viewport. Each marker lines up with a row of the matching tree
 * panel. Bound InputEndPoints and OutputEndPoints items become markers built from
 * EndPointTemplate, which are kept in two dictionaries and added to IconLayer. Links attach their
 * ends to icon connectors or to these markers. Scrolling, activation and marker index changes
 * recompute positions through the tree panels, so InputTreePanel and OutputTreePanel must be set
 * before markers are positioned. New links are not built here: a From/To payload is handed to
 * AddInputLinkCommand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic;
using Sollador.DataSpider.WebStudio.Views;
using Infragistics.DragDrop;
namespace Sollador.DataSpider.WebStudio.Mapper.Views.Editor
{
    public class MappingCanvas : EditorCanvas
    {
        /// <summary>
        /// The change callback passes only the new collection to OnInputEndPointsPropertyChanged,
        /// and each item there becomes a dictionary key for its marker.
        /// </summary>
        public static readonly DependencyProperty InputEndPointsProperty =
            DependencyProperty.Register("InputEndPoints", typeof(IEnumerable), typeof(MappingCanvas),
                                        new PropertyMetadata((d, e) => ((MappingCanvas)d).OnInputEndPointsPropertyChanged((IEnumerable)e.NewValue)));
        public IEnumerable InputEndPoints
        {
            get { return (IEnumerable)GetValue(InputEndPointsProperty); }
            set { SetValue(InputEndPointsProperty, value); }
        }

        public static readonly DependencyProperty OutputEndPointsProperty =
            DependencyProperty.Register("OutputEndPoints", typeof(IEnumerable), typeof(MappingCanvas),
                                        new PropertyMetadata((d, e) => ((MappingCanvas)d).OnOutputEndPointsPropertyChanged((IEnumerable)e.NewValue)));
        public IEnumerable OutputEndPoints
        {
            get { return (IEnumerable)GetValue(OutputEndPointsProperty); }
            set { SetValue(OutputEndPointsProperty, value); }
        }

        /// <summary>
        /// LoadContent's result is cast to MappingElementEndPoint, so the template root must be
        /// that type, and the template must be set before any endpoint item arrives.
        /// </summary>
        public static readonly DependencyProperty EndPointTemplateProperty =
            DependencyProperty.Register("EndPointTemplate", typeof(DataTemplate), typeof(MappingCanvas),
                                        new PropertyMetadata((d, e) => { }));
        public DataTemplate EndPointTemplate
        {
            get { return (DataTemplate)GetValue(EndPointTemplateProperty); }
            set { SetValue(EndPointTemplateProperty, value); }
        }

        /// <summary>
        /// Receives an anonymous object with From and To; when it is null, dropping or linking
        /// icons has no effect.
        /// </summary>
        public static readonly DependencyProperty AddInputLinkCommandProperty =
            DependencyProperty.Register("AddInputLinkCommand", typeof(ICommand), typeof(MappingCanvas),
                                        new PropertyMetadata((d, e) => { }));
        public ICommand AddInputLinkCommand
        {
            get { return (ICommand)GetValue(AddInputLinkCommandProperty); }
            set { SetValue(AddInputLinkCommandProperty, value); }
        }

        /// <summary>
        /// Gates UpdateEndPointPosition; it is changed only through IsActive so that activation can
        /// trigger a catch-up pass.
        /// </summary>
        private bool isActive;

        /// <summary>
        /// Both maps are keyed by the bound endpoint item; adding the same item twice makes
        /// Dictionary.Add throw.
        /// </summary>
        private readonly Dictionary<object, MappingElementEndPoint> inputEndPointMap = new Dictionary<object, MappingElementEndPoint>();
        private readonly Dictionary<object, MappingElementEndPoint> outputEndPointMap = new Dictionary<object, MappingElementEndPoint>();

        public MappingCanvas()
        {
            this.SizeChanged += OnSizeChanged;
            this.Loaded += OnLoaded;
            this.IconDropped += OnIconDropped;
        }

        /// <summary>
        /// Unsubscribes the same three handlers the constructor attached.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            SizeChanged -= OnSizeChanged;
            Loaded -= OnLoaded;
            IconDropped -= OnIconDropped;
        }

        public MappingTreePanel InputTreePanel { get; set; }
        public MappingTreePanel OutputTreePanel { get; set; }

        public bool IsActive
        {
            get
            {
                return isActive;
            }
            // Only a change from false to true calls OnActivated; setting true again, or setting
            // false, runs nothing else.
            set
            {
                if (isActive != value)
                {
                    isActive = value;
                    if (isActive)
                    {
                        OnActivated();
                    }
                }
            }
        }

        /// <summary>
        /// Y comes from the tree row's position in LayoutRoot coordinates plus VerticalOffset, so
        /// markers sit in scrolled content coordinates; it is assigned inside the callback. Inputs
        /// get X at the viewport's left edge and outputs at its right edge, e.g. HorizontalOffset
        /// 200 and ViewportWidth 600 put output markers at X 800.
        /// </summary>
        public void AdjustEndPoints()
        {
            foreach (MappingElementEndPoint endPoint in inputEndPointMap.Values)
            {
                InputTreePanel.GetVisibleTreeItemPosition(endPoint.PositionIndex, LayoutRoot,
                    point => endPoint.Y = point.Y + ScrollViewer.VerticalOffset);

                endPoint.X = ScrollViewer.HorizontalOffset;
            }
            foreach (MappingElementEndPoint endPoint in outputEndPointMap.Values)
            {
                OutputTreePanel.GetVisibleTreeItemPosition(endPoint.PositionIndex, LayoutRoot,
                    point => endPoint.Y = point.Y + ScrollViewer.VerticalOffset);

                endPoint.X = ScrollViewer.HorizontalOffset + ScrollViewer.ViewportWidth;
            }
        }

        /// <summary>
        /// With more than one icon selected, From becomes the LogicIconViewModels of the selection,
        /// ordered by LogicModel.Index; other data contexts are dropped by OfType and sourceIcon
        /// itself is not used. targetIcon may be an ImageIcon (from AddLink) or an InputConnector
        /// (from OnIconDropped).
        /// </summary>
        public void AddMappingLink(ImageIcon sourceIcon, FrameworkElement targetIcon)
        {
            // Declared dynamic because the two branches build anonymous types whose From members
            // have different types.
            dynamic parameter = null;
            if (SelectedIcons.Count() > 1)
            {
                IMapperItemViewModel[] source = SelectedIcons.Select(icon => icon.DataContext)
                    .OfType<LogicIconViewModel>().OrderBy(icon => icon.LogicModel.Index).ToArray();
                parameter = new { From = source, To = targetIcon.DataContext };
            }
            else
            {
                parameter = new { From = ((FrameworkElement)sourceIcon).DataContext, To = targetIcon.DataContext };
            }
            // The command runs only when it exists and CanExecute accepts the payload.
            if (AddInputLinkCommand != null && AddInputLinkCommand.CanExecute(parameter))
            {
                AddInputLinkCommand.Execute(parameter);
            }
        }

        /// <summary>
        /// Casts item to LinkViewModel, so every link item must be one. Icon ends are placed at
        /// connector points and follow later icon moves; ends that belong to a bound endpoint item
        /// are handed to that item's marker.
        /// </summary>
        protected override void SetupLinkEndPoint(Link link, LinkItem item)
        {
            var linkModel = ((LinkViewModel)item).RelatedModel as LinkModel;

            if (item.From != null && this.Icons.ContainsKey(item.From))
            {
                var fromIcon = (LogicIcon)this.Icons[item.From];
                // This offset is computed once and reused by the move handler, while the input
                // side below re-queries its connector on each move.
                var pos = fromIcon.GetOutputPoint();
                link.FromEndPoint.Point = new Point(fromIcon.X + pos.X, fromIcon.Y + pos.Y);
                EventHandler<PointMoveEventArgs> handler = (s, e) =>
                {
                    link.FromEndPoint.Point = new Point(fromIcon.X + pos.X, fromIcon.Y + pos.Y);
                };
                fromIcon.PositionMoved += handler;
                // Detaches the move handler once this link's model leaves the document's Links;
                // the removal listener itself stays attached.
                linkModel.MappingDocumentModel.Links.ChildModelRemoved += (s, e) =>
                {
                    if (e.Target == linkModel)
                        fromIcon.PositionMoved -= handler;
                };
            }
            if (item.To != null && this.Icons.ContainsKey(item.To))
            {
                var toIcon = (LogicIcon)this.Icons[item.To];
                var pos = toIcon.GetInputConnectorPosition(linkModel.ConnectorIndex);
                link.ToEndPoint.Point = new Point(toIcon.X + pos.X, toIcon.Y + pos.Y);
                EventHandler<PointMoveEventArgs> handler = (s, e) =>
                {
                    var p = toIcon.GetInputConnectorPosition(linkModel.ConnectorIndex);
                    link.ToEndPoint.Point = new Point(toIcon.X + p.X, toIcon.Y + p.Y);
                };
                toIcon.PositionMoved += handler;
                linkModel.MappingDocumentModel.Links.ChildModelRemoved += (s, e) =>
                {
                    if (e.Target == linkModel)
                        toIcon.PositionMoved -= handler;
                };
            }

            // Pairs links created after the marker exists; AddInputEndPoint and AddOutputEndPoint
            // pair links that existed before it.
            if (item.From != null && inputEndPointMap.ContainsKey(item.From))
            {
                inputEndPointMap[item.From].AddEndPoint(link.FromEndPoint);
            }
            if (item.To != null && outputEndPointMap.ContainsKey(item.To))
            {
                outputEndPointMap[item.To].AddEndPoint(link.ToEndPoint);
            }
        }

        /// <summary>
        /// Probes a point 1.5 icon sizes beyond the requested point, in ApplicationPanel
        /// coordinates, and allows resize/scroll only when that point hits no MappingTreePanel or
        /// GridSplitter. Any exception from the transform or hit test yields false.
        /// </summary>
        protected override bool CanResizeAndScroll(Point point)
        {
            try
            {
                var logicEditor = LayoutRoot.TransformToVisual(MainPanel.ApplicationPanel);
                var requestedPoint = logicEditor.Transform(new Point(point.X + (ImageIcon.IconWidth * 1.5), point.Y + (ImageIcon.IconHeight * 1.5)));
                var hitInfo = ControlUtil.HitTest(requestedPoint, MainPanel.ApplicationPanel,
                    uiElement => uiElement is MappingTreePanel || uiElement is GridSplitter);
                return hitInfo == null;
            }
            catch
            {
                return false;
            }
        }

        protected override void AddLink(ImageIcon sourceIcon, ImageIcon targetIcon)
        {
            AddMappingLink(sourceIcon, targetIcon);
        }

        private void OnActivated()
        {
            // Queued on the dispatcher rather than run inside the IsActive setter. It repositions
            // all markers, which UpdateEndPointPosition skipped while inactive, and then
            // recalculates canvas size for every icon.
            this.Dispatcher.BeginInvoke(() =>
            {
                AdjustEndPoints();
                foreach (ImageIcon logic in this.Icons.Values)
                {
                    this.CalcCanvasSizeAndScroll(logic);
                }
            });
        }

        /// <summary>
        /// A null collection is ignored. Existing items get markers first, and an observable
        /// collection is then followed for Add and Remove only; other actions such as Reset or
        /// Replace change no markers.
        /// </summary>
        void OnInputEndPointsPropertyChanged(IEnumerable endPoints)
        {
            if (endPoints == null)
                return;
            foreach (var endPoint in endPoints)
            {
                AddInputEndPoint(endPoint);
            }
            if (endPoints is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)endPoints).CollectionChanged += (s, e) =>
                {
                    switch (e.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                            foreach (object item in e.NewItems)
                            {
                                AddInputEndPoint(item);
                            }
                            break;
                        case NotifyCollectionChangedAction.Remove:
                            foreach (object item in e.OldItems)
                            {
                                RemoveInputEndPoint(item);
                            }
                            break;
                    }
                };
            }
        }
        void OnOutputEndPointsPropertyChanged(IEnumerable endPoints)
        {
            if (endPoints == null)
                return;
            foreach (var endPoint in endPoints)
            {
                AddOutputEndPoint(endPoint);
            }
            if (endPoints is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)endPoints).CollectionChanged += (s, e) =>
                {
                    switch (e.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                            foreach (object item in e.NewItems)
                            {
                                AddOutputEndPoint(item);
                            }
                            break;
                        case NotifyCollectionChangedAction.Remove:
                            foreach (object item in e.OldItems)
                            {
                                RemoveOutputEndPoint(item);
                            }
                            break;
                    }
                };
            }
        }
        /// <summary>
        /// Runs only when OutputEndPoints is bound; it moves output markers to the canvas's
        /// ActualWidth, not to the viewport edge used by AdjustEndPoints.
        /// </summary>
        void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (OutputEndPoints != null)
            {
                foreach (MappingElementEndPoint endPoint in outputEndPointMap.Values)
                {
                    endPoint.X = ActualWidth;
                }
            }
        }

        /// <summary>
        /// Both scroll bars re-run AdjustEndPoints on every value change, so markers stay on the
        /// visible edges and rows while the content scrolls. A new subscription is added on each
        /// Loaded event.
        /// </summary>
        void OnLoaded(object sender, RoutedEventArgs e)
        {
            var verticalScrollBar = ScrollViewer.GetScrollBars().Vertical;
            verticalScrollBar.ValueChanged += (s2, e2) =>
            {
                AdjustEndPoints();
            };
            var horizontalScrollBar = ScrollViewer.GetScrollBars().Horizontal;
            horizontalScrollBar.ValueChanged += (s2, e2) =>
            {
                AdjustEndPoints();
            };
        }

        /// <summary>
        /// Only drops onto an InputConnector create a link, and the drag source is then required to
        /// be a LogicIcon.
        /// </summary>
        void OnIconDropped(object sender, DropEventArgs e)
        {
            if (e.DropTarget is InputConnector)
            {
                LogicIcon sourceIcon = (LogicIcon)e.DragSource;

                AddMappingLink(sourceIcon, (InputConnector)e.DropTarget);
            }
        }

        /// <summary>
        /// A marker whose row index changed is re-aligned against the tree panel on its own side.
        /// </summary>
        void OnInputEndPointElementPositionIndexUpdated(object sender, EventArgs<int> eventArgs)
        {
            UpdateEndPointPosition(InputTreePanel, (MappingElementEndPoint)sender);
        }
        void OnOutputEndPointElementPositionIndexUpdated(object sender, EventArgs<int> eventArgs)
        {
            UpdateEndPointPosition(OutputTreePanel, (MappingElementEndPoint)sender);
        }

        /// <summary>
        /// The marker starts at the left visible edge. Only the first existing link whose From
        /// equals this item is attached, and the final positioning step does nothing while the
        /// canvas is inactive.
        /// </summary>
        void AddInputEndPoint(object endPoint)
        {
            var endPointElement = (MappingElementEndPoint)EndPointTemplate.LoadContent();
            endPointElement.X = ScrollViewer.HorizontalOffset;
            endPointElement.DataContext = endPoint;
            endPointElement.PositionIndexUpdated += OnInputEndPointElementPositionIndexUpdated;
            IconLayer.Children.Add(endPointElement);
            inputEndPointMap.Add(endPoint, endPointElement);
            var item = this.Links.Keys.FirstOrDefault(link => link.From == endPoint);
            if (item != null)
            {
                endPointElement.AddEndPoint(this.Links[item].FromEndPoint);
            }
            UpdateEndPointPosition(InputTreePanel, endPointElement);
        }

        /// <summary>
        /// Mirrors AddInputEndPoint for the right edge, matching existing links by To instead of
        /// From.
        /// </summary>
        void AddOutputEndPoint(object endPoint)
        {
            var endPointElement = (MappingElementEndPoint)EndPointTemplate.LoadContent();
            endPointElement.X = ScrollViewer.HorizontalOffset + ScrollViewer.ViewportWidth;
            endPointElement.DataContext = endPoint;
            endPointElement.PositionIndexUpdated += OnOutputEndPointElementPositionIndexUpdated;
            IconLayer.Children.Add(endPointElement);
            outputEndPointMap.Add(endPoint, endPointElement);
            var item = this.Links.Keys.FirstOrDefault(link => link.To == endPoint);
            if (item != null)
            {
                endPointElement.AddEndPoint(this.Links[item].ToEndPoint);
            }
            UpdateEndPointPosition(OutputTreePanel, endPointElement);
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an item that has no marker. The
        /// handler is detached before the element leaves IconLayer and the map.
        /// </summary>
        void RemoveInputEndPoint(object endPoint)
        {
            var endPointElement = inputEndPointMap[endPoint];
            endPointElement.PositionIndexUpdated -= OnInputEndPointElementPositionIndexUpdated;
            IconLayer.Children.Remove(endPointElement);
            inputEndPointMap.Remove(endPoint);
        }
        void RemoveOutputEndPoint(object endPoint)
        {
            var endPointElement = outputEndPointMap[endPoint];
            endPointElement.PositionIndexUpdated -= OnOutputEndPointElementPositionIndexUpdated;
            IconLayer.Children.Remove(endPointElement);
            outputEndPointMap.Remove(endPoint);
        }

        /// <summary>
        /// Does nothing while inactive; OnActivated repositions everything through AdjustEndPoints
        /// once the canvas becomes active.
        /// </summary>
        void UpdateEndPointPosition(MappingTreePanel tree, MappingElementEndPoint endPointElement)
        {
            if (!isActive)
                return;
            tree.GetVisibleTreeItemPosition(endPointElement.PositionIndex, LayoutRoot,
                point => endPointElement.Y = point.Y + ScrollViewer.VerticalOffset);
        }
    }
}
