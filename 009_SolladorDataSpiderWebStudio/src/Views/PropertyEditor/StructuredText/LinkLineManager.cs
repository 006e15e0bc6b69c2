/*
 * Draws connector lines between linked fields shown in two StructureTreeViews. Initialize stores
 * both roots, hooks child and expansion events across the node trees, and runs the first draw.
 * Update does nothing until that first draw completes. Each update rebuilds the link list from
 * StructuredTextUtil.GetLinks and clears both line layers. It then locates each endpoint's tree
 * item on the dispatcher; if a container or its NodePanel is not yet generated, the pass stops and
 * retries half a second later. Tree resizes, scroll offset changes and expand/collapse all trigger
 * Update.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public class LinkLineManager
    {
        private static readonly double LineThickness = 0.5;
        private static readonly Brush LineBrush = new SolidColorBrush(Colors.Black);

        private readonly StructureTreeView srcTreeView;
        private readonly StructureTreeView dstTreeView;
        /// <summary>
        /// The splitter width is added to both tree widths when computing where each half-line
        /// ends.
        /// </summary>
        private readonly double splitterWidth;
        private readonly List<Link> links = new List<Link>();
        private IRootNode srcRoot;
        private IRootNode dstRoot;
        /// <summary>
        /// Becomes true only when the first draw finds every item; Update calls before then are
        /// ignored.
        /// </summary>
        private bool initialized;

        public LinkLineManager(StructureTreeView srcTreeView, StructureTreeView dstTreeView, double splitterWidth)
        {
            Assert.NotNull(srcTreeView, "srcTreeView");
            Assert.NotNull(dstTreeView, "dstTreeView");

            this.srcTreeView = srcTreeView;
            this.dstTreeView = dstTreeView;
            this.splitterWidth = splitterWidth;

            // A size change both redraws and attaches scroll-offset listeners, since the scroll
            // host may only exist after layout.
            srcTreeView.Tree.SizeChanged += Tree_SizeChanged;
            dstTreeView.Tree.SizeChanged += Tree_SizeChanged;
        }

        public void Initialize(IRootNode srcRoot, IRootNode dstRoot)
        {
            Assert.NotNull(srcRoot, "srcRoot");
            Assert.NotNull(dstRoot, "dstRoot");

            this.srcRoot = srcRoot;
            this.dstRoot = dstRoot;

            AddNodeEventHandlers(srcRoot);
            AddNodeEventHandlers(dstRoot);

            // The callback fires only after a pass that found every item, possibly after several
            // delayed retries.
            DoUpdate(() => initialized = true);
        }

        public void Update()
        {
            if (initialized)
                DoUpdate(null);
        }

        private void DoUpdate(Action finishedCallback)
        {
            // Links are rebuilt from scratch each pass, and both layers are cleared so no stale
            // lines survive.
            links.Clear();

            foreach (var link in StructuredTextUtil.GetLinks(srcRoot, dstRoot))
            {
                links.Add(link);
            }

            srcTreeView.LineLayer.Children.Clear();
            dstTreeView.LineLayer.Children.Clear();

            // Passing a snapshot array keeps the deferred drawing working on this pass's links.
            DrawLines(links.ToArray(), finishedCallback);
        }

        private void DrawLines(Link[] links, Action finishedCallback)
        {
            // Deferring to the dispatcher lets the tree containers finish layout before their
            // positions are read.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                var needsDelayedUpdate = false;

                foreach (var link in links)
                {
                    var srcTreeViewItem = GetTreeViewItem(srcTreeView.Tree, link.Src);
                    var dstTreeViewItem = GetTreeViewItem(dstTreeView.Tree, link.Dst);

                    // A missing container means layout is not ready. The whole pass is abandoned
                    // and retried, and the next DoUpdate clears any lines drawn so far.
                    if (srcTreeViewItem == null || dstTreeViewItem == null)
                    {
                        UpdateWithDelay(finishedCallback);
                        needsDelayedUpdate = true;
                        break;
                    }

                    var srcNodePanel = srcTreeViewItem.FindChild<NodePanel>();
                    var dstNodePanel = dstTreeViewItem.FindChild<NodePanel>();

                    if (srcNodePanel == null || dstNodePanel == null)
                    {
                        UpdateWithDelay(finishedCallback);
                        needsDelayedUpdate = true;
                        break;
                    }

                    var srcPoint = GetNodePoint(srcTreeView.Tree, srcNodePanel);
                    var dstPoint = GetNodePoint(dstTreeView.Tree, dstNodePanel);

                    var srcLine = CreateLine(srcPoint, dstPoint, srcTreeView.Tree, dstTreeView.Tree);
                    srcTreeView.LineLayer.Children.Add(srcLine);
                    srcTreeView.LineLayer.Clip = new RectangleGeometry
                    {
                        Rect = new Rect(new Point(0, 0), srcTreeView.Tree.RenderSize)
                    };

                    var dstLine = CreateLine(dstPoint, srcPoint, dstTreeView.Tree, srcTreeView.Tree);
                    dstTreeView.LineLayer.Children.Add(dstLine);
                    dstTreeView.LineLayer.Clip = new RectangleGeometry
                    {
                        Rect = new Rect(new Point(0, 0), dstTreeView.Tree.RenderSize)
                    };
                }

                // On a retry the callback is withheld here; the delayed DoUpdate carries it
                // forward.
                if (needsDelayedUpdate)
                    return;

                if (finishedCallback != null)
                    finishedCallback();
            });
        }

        private void UpdateWithDelay(Action finishedCallback)
        {
            // 5,000,000 ticks of 100 ns gives a half-second delay.
            var timer = new DispatcherTimer
            {
                Interval = new TimeSpan(5000000L)
            };
            timer.Tick += (s, e) =>
            {
                // Stopping first makes the timer fire once per retry.
                timer.Stop();
                DoUpdate(finishedCallback);
            };
            timer.Start();
        }

        private Line CreateLine(Point point1, Point point2, 
            TreeView treeView1, TreeView treeView2)
        {
            // Worked example: widths 200 and 300 with splitter 100 give total 600, so ratio is
            // 1/3. With point1.Y 30 and point2.Y 90, the line runs from X+2 to X 200 and ends at Y
            // = (90-30)/3+30 = 50.
            var totalWidth = treeView1.ActualWidth + treeView2.ActualWidth
                             + splitterWidth;
            var ratio = treeView1.ActualWidth / totalWidth;
            var line = new Line();

            line.X1 = point1.X + 2;
            line.Y1 = point1.Y;
            line.X2 = treeView1.ActualWidth;
            line.Y2 = (point2.Y - point1.Y) * ratio + point1.Y;
            line.Stroke = LineBrush;
            line.StrokeThickness = LineThickness;

            return line;
        }

        private void AddNodeEventHandlers(ITreeNode node)
        {
            // Removing before adding keeps a node that is walked again from being subscribed
            // twice.
            node.ChildrenChanged -= ITreeNode_ChildrenChanged;
            node.ChildrenChanged += ITreeNode_ChildrenChanged;
            node.IsExpandedChanged -= ITreeNode_IsExpandedChanged;
            node.IsExpandedChanged += ITreeNode_IsExpandedChanged;

            foreach (var child in node.Children)
            {
                AddNodeEventHandlers(child);
            }
        }

        private void Tree_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Update();
            var treeView = (TreeView)sender;

            // Scrolling either tree moves item positions, so offset changes redraw the lines.
            if (treeView.GetScrollHost() != null)
            {
                var scrollViewer = treeView.GetScrollHost();
                scrollViewer.RegisterForNotification("HorizontalOffset", OnOffsetChanged);
                scrollViewer.RegisterForNotification("VerticalOffset", OnOffsetChanged);
            }
        }

        private void OnOffsetChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Update();
        }

        private void ITreeNode_ChildrenChanged(object sender, ChildrenChangedEventArgs e)
        {
            // New children get handlers by walking the sender again; already hooked nodes are safe
            // because of the remove-then-add.
            if (e.Action == ChildrenChangedAction.Add)
            {
                var node = (ITreeNode)sender;
                AddNodeEventHandlers(node);
            }
        }

        private void ITreeNode_IsExpandedChanged(object sender, EventArgs e)
        {
            Update();
        }

        private static Point GetNodePoint(TreeView tree, NodePanel nodePanel)
        {
            var nodePoint = nodePanel.TransformToVisual(tree);
            // The anchor is the panel's right edge at half its height, in tree coordinates.
            return nodePoint.Transform(new Point(nodePanel.ActualWidth, nodePanel.ActualHeight / 2));
        }

        private static TreeViewItem GetTreeViewItem(TreeView tree, ITreeNode node)
        {
            // The search starts at the container at index 0, the root item.
            var rootItem = (TreeViewItem)tree.ItemContainerGenerator
                .ContainerFromIndex(0);

            return Find(rootItem, GetClosestNode(node));
        }

        /// <summary>
        /// Returns the shallowest node on the root-to-node path that is not expanded, else the node
        /// itself, so a field hidden in a collapsed branch links to its visible ancestor. E.g. root
        /// (expanded) → A (collapsed) → B: the trace [root, A, B] returns A.
        /// </summary>
        private static ITreeNode GetClosestNode(ITreeNode node)
        {
            var nodeTrace = new List<ITreeNode>();

            while (node != null)
            {
                nodeTrace.Add(node);
                node = node.Parent;
            }

            nodeTrace.Reverse();

            foreach (var n in nodeTrace)
            {
                if (!n.IsExpanded)
                    return n;
            }

            return nodeTrace[nodeTrace.Count - 1];
        }

        /// <summary>
        /// Depth-first search matching DataContext by reference; children without a generated
        /// container are skipped, so an unrealized node yields null.
        /// </summary>
        private static TreeViewItem Find(TreeViewItem treeViewItem, ITreeNode node)
        {
            if (treeViewItem == null)
            {
                return null;
            }

            if (treeViewItem.DataContext == node)
            {
                return treeViewItem;
            }

            foreach (var child in treeViewItem.Items)
            {
                var childTreeViewItem = (TreeViewItem)treeViewItem.
                    ItemContainerGenerator.ContainerFromItem(child);

                if (childTreeViewItem != null)
                {
                    var treeViewItemByModel = Find(childTreeViewItem, node);

                    if (treeViewItemByModel != null)
                    {
                        return treeViewItemByModel;
                    }
                }
            }

            return null;
        }
    }
}
