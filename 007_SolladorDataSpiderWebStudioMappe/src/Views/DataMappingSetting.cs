/*
 * Remembers which nodes of the input and output mapping trees are expanded, so that this state can
 * be put back onto rebuilt trees. A Set call walks a whole tree, clears what was stored for that
 * side, and records a path key for every expanded node. The matching Apply call walks a tree and
 * expands each node whose key was recorded. Input and output keep separate sets, so one tree never
 * affects the other.
 */
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;

namespace Sollador.DataSpider.WebStudio.Mapper.Views
{
    public class DataMappingSetting
    {
        private readonly HashSet<string> inputTreeExpandedNodes;
        private readonly HashSet<string> outputTreeExpandedNodes;

        public DataMappingSetting()
        {
            inputTreeExpandedNodes = new HashSet<string>();
            outputTreeExpandedNodes = new HashSet<string>();
        }

        public void SetInputTreeNodeSetting(MappingTreeNodeViewModel rootNode)
        {
            inputTreeExpandedNodes.Clear();
            AddExpandedNode(inputTreeExpandedNodes, rootNode);
        }

        public void SetOutputTreeNodeSetting(MappingTreeNodeViewModel rootNode)
        {
            outputTreeExpandedNodes.Clear();
            AddExpandedNode(outputTreeExpandedNodes, rootNode);
        }

        /// <summary>
        /// Depth-first walk. Children of a collapsed node are still visited, so an expanded node
        /// under a collapsed parent is recorded too.
        /// </summary>
        private static void AddExpandedNode(ISet<string> expandedNodes, MappingTreeNodeViewModel node)
        {
            if (node.IsExpanded)
            {
                expandedNodes.Add(CreateNodeKey(node));
            }

            foreach (var child in node.Children)
            {
                AddExpandedNode(expandedNodes, child);
            }
        }

        public void ApplyInputTreeNodeSetting(MappingTreeNodeViewModel rootNode)
        {
            ApplyTreeNodeSetteing(inputTreeExpandedNodes, rootNode);
        }

        public void ApplyOutputTreeNodeSetting(MappingTreeNodeViewModel rootNode)
        {
            ApplyTreeNodeSetteing(outputTreeExpandedNodes, rootNode);
        }

        /// <summary>
        /// Only ever sets IsExpanded to true. A node whose key is absent keeps its current state
        /// and is not collapsed.
        /// </summary>
        private static void ApplyTreeNodeSetteing(ISet<string> expandedNodes, MappingTreeNodeViewModel node)
        {
            var key = CreateNodeKey(node);
            if (expandedNodes.Contains(key))
            {
                node.IsExpanded = true;
            }

            foreach (var child in node.Children)
            {
                ApplyTreeNodeSetteing(expandedNodes, child);
            }
        }

        /// <summary>
        /// The key is the label path from the root down, joined by tabs: a node "Item" under
        /// "Order" under root "Doc" gives "Doc\tOrder\tItem". Siblings with equal labels share one
        /// key, so they are restored together.
        /// </summary>
        private static string CreateNodeKey(MappingTreeNodeViewModel node)
        {
            var labels = new List<string> { node.Label };
            for (var parent = node.Parent; parent != null; parent = parent.Parent)
            {
                labels.Add(parent.Label);
            }
            labels.Reverse();

            var builder = labels[0];
            for (var i = 1; i < labels.Count; i++)
            {
                builder = builder + "\t" + labels[i];
            }

            return builder;
        }
    }
}
