namespace Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic
{
    using System.Collections.Generic;
    using System.Linq;

    public static partial class CustomLogicDefinitionSerializer
    {
        /// <summary>
        /// One node of the group tree: Group is the group of the full path, GroupName the last
        /// segment of that path.
        /// </summary>
        internal class GroupNode
        {
            public GroupDefinition Group { get; set; }
            public string GroupName { get; set; }
            public List<GroupNode> Children { get; } = new List<GroupNode>();
        }

        /// <summary>
        /// Turns the flat, slash-separated group paths ("A", "A/B") into a tree under an unnamed
        /// root, in the order the groups are listed.
        /// </summary>
        internal static GroupNode ToHierarchyGroups(GroupDefinition[] groups)
        {
            var root = new GroupNode();
            foreach (var group in groups)
            {
                var node = root;
                var segments = group.Name.Split('/');
                for (int i = 0; i < segments.Length; i++)
                {
                    var path = string.Join("/", segments, 0, i + 1);
                    var child = node.Children.FirstOrDefault(c => c.Group.Name == path);
                    if (child == null)
                    {
                        child = new GroupNode { Group = new GroupDefinition(path, ""), GroupName = segments[i] };
                        node.Children.Add(child);
                    }
                    if (i == segments.Length - 1)
                    {
                        child.Group = group;
                    }
                    node = child;
                }
            }
            return root;
        }
    }
}
