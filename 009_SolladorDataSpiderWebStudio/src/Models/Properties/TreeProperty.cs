/*
 * Holds a property whose value is a tree of name/value nodes and converts that tree to and from a
 * flat list of PropertyField entries. GetFields walks the tree depth-first and emits a value field
 * and a name field for each node. Each field's attribute name is prefixed with the node's
 * child-index path, such as "0::1::value". Update and CreateNodesFromPropertyFields reverse this:
 * they group fields by path prefix and link children through consecutive indices. Equality and
 * hashing compare names, values and children recursively, and SetupNode subscribes the property to
 * the change events of every node it reaches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Models.Properties
{
    public class TreeProperty : Property, IEquatable<TreeProperty>
    {
        /// <summary>
        /// A tree node with a name, a value and an ordered child list; equality is structural, so
        /// two distinct nodes with equal names, values and equal children in the same order are
        /// equal.
        /// </summary>
        public class Node : IEquatable<Node>
        {
            private string name;
            private string value;
            /// <summary>
            /// Owned by the node and never handed out directly; callers see only copies through
            /// Children.
            /// </summary>
            private readonly List<Node> children = new List<Node>();

            /// <summary>
            /// Both events start with a no-op handler so they can be raised without a null check;
            /// AddChild and RemoveChild raise them after the list has changed.
            /// </summary>
            public event EventHandler<NodeChangeEventArgs> ChildAdded = (sender, e) => { };
            public event EventHandler<NodeChangeEventArgs> ChildRemoved = (sender, e) => { };


            public Node()
            {
            }

            public Node(string name, string value)
            {
                this.name = name;
                this.value = value;
            }

            public void AddChild(string name, string value)
            {
                AddChild(new Node(name, value));
            }

            public void AddChild(Node node)
            {
                children.Add(node);
                // The reported index is the new child's position, which is the last slot: adding a
                // third child reports 2.
                ChildAdded(this, new NodeChangeEventArgs(node, this, children.Count - 1));
            }

            public void RemoveChild(Node node)
            {
                // IndexOf uses the overridden structural Equals, so this removes the first child
                // equal in content to node, which may be another instance; if none matches,
                // nothing changes and no event is raised.
                int i = children.IndexOf(node);
                if (i >= 0)
                {
                    children.RemoveAt(i);
                    // The index is where the child sat before it was removed.
                    ChildRemoved(this, new NodeChangeEventArgs(node, this, i));
                }
            }

            public Node[] Children
            {
                // Each call copies the list, so changing the returned array leaves the tree
                // unchanged.
                get { return children.ToArray(); }
            }

            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            public string Value
            {
                get { return value; }
                set { this.value = value; }
            }

            public Node Clone()
            {
                // Deep copy: every descendant is cloned recursively, and the clone starts with
                // only the no-op event handlers.
                var clone = new Node(name, value);
                foreach (var child in Children)
                {
                    clone.AddChild(child.Clone());
                }
                return clone;
            }

            public override int GetHashCode()
            {
                int result = 17;
                // Combines name, value and children hashes as ((17*31 + name)*31 + value)*31 +
                // children, using 0 for a null name or value.
                result = 31 * result + (Name == null ? 0 : Name.GetHashCode());
                result = 31 * result + (Value == null ? 0 : Value.GetHashCode());
                result = 31 * result + ArrayUtil.HashCode(Children);
                return result;
            }

            public override bool Equals(object obj)
            {
                // The runtime types must match exactly, so an instance of a subclass never equals
                // a plain Node.
                if (obj == null || GetType() != obj.GetType())
                {
                    return false;
                }
                return Equals((Node)obj);
            }

            public bool Equals(Node other)
            {
                if (other == null)
                {
                    return false;
                }
                return Name == other.Name
                       && Value == other.Value
                       && ArrayUtil.Equals(Children, other.Children, (thisChild, otherChild) => thisChild.Equals(otherChild));
            }
        }

        /// <summary>
        /// Immutable record of an added or removed child, the node it belongs to and its position
        /// in that node's child list.
        /// </summary>
        public class NodeChangeEventArgs : EventArgs
        {
            readonly int index;
            readonly Node parent;
            readonly Node target;

            public NodeChangeEventArgs(Node target, Node parent, int index)
            {
                this.target = target;
                this.parent = parent;
                this.index = index;
            }

            public Node Target
            {
                get { return target; }
            }

            public Node Parent
            {
                get { return parent; }
            }

            public int Index
            {
                get { return index; }
            }
        }

        /// <summary>
        /// Starts with a root named "root" whose value is an empty string.
        /// </summary>
        public TreeProperty(string name) : this(name, new Node("root", ""))
        {
        }

        public TreeProperty(PropertyField type) : this(type, new Node("root", ""))
        {
        }

        /// <summary>
        /// The type field is built from name + "::type" and "tree", and the property's Name is
        /// later read back from it.
        /// </summary>
        public TreeProperty(string name, Node rootNode) : this(new PropertyField(name + "::type", "tree"), rootNode)
        {
        }


        private readonly PropertyField type;
        private Node rootNode;

        public TreeProperty(PropertyField type, Node rootNode)
        {
            this.type = type;
            this.rootNode = rootNode;
        }

        /// <summary>
        /// Subscribes to ChildAdded and ChildRemoved on node and on every current descendant; nodes
        /// added later are not subscribed, and calling this twice on one node subscribes twice.
        /// </summary>
        public void SetupNode(Node node)
        {
            node.ChildAdded += node_ChildAdded;
            node.ChildRemoved += node_ChildRemoved;

            Array.ForEach(node.Children, child => SetupNode(child));
        }

        public Property Clone()
        {
            // The type field and the whole node tree are copied, but subscribers to
            // PropertyValueChanged are not.
            var clone = new TreeProperty((PropertyField)type.Copy(), rootNode.Clone());
            return clone;
        }

        public void NotifyPropertyValueChanged(TreeProperty oldValue, TreeProperty newValue)
        {
            // The property itself is passed both as sender and inside the event arguments.
            PropertyValueChanged(this, new PropertyChangedEventArgs(this, oldValue, newValue));
        }

        private void node_ChildRemoved(object sender, NodeChangeEventArgs e)
        {
        }

        private void node_ChildAdded(object sender, NodeChangeEventArgs e)
        {
        }


        public event EventHandler<PropertyChangedEventArgs> PropertyValueChanged = (sender, e) => { };

        public string Name
        {
            get
            {
                return type.KeyName;
            }
        }

        /// <summary>
        /// Output order is the type field first, then value and name for each node, parents before
        /// children; a root with two children gives type, value, name, 0::value, 0::name, 1::value,
        /// 1::name.
        /// </summary>
        public PropertyField[] GetFields()
        {
            var flds = new List<PropertyField>();
            flds.Add(type);
            flds.AddRange(CreateNodeFields(rootNode));
            return flds.ToArray();
        }

        public void Update(PropertyField[] fields)
        {
            // Fields whose AttributeName is exactly "type" are dropped, then the whole tree is
            // replaced; the new nodes carry no subscriptions from SetupNode.
            fields = ArrayUtil.Filter(fields, field => field.AttributeName != "type");
            rootNode = CreateNodesFromPropertyFields(fields);
        }

        public PropertyField TypeField
        {
            get { return type; }
        }

        public Node RootNode
        {
            get { return rootNode; }
        }

        public override int GetHashCode()
        {
            // Uses the key name from the type field and the recursive hash of the tree.
            return Name.GetHashCode() ^ RootNode.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }
            return Equals((TreeProperty)obj);
        }

        public bool Equals(TreeProperty other)
        {
            if (other == null)
            {
                return false;
            }
            // Only the type field's KeyName and the tree structure are compared; the type field's
            // other data plays no part.
            return Name == other.Name && RootNode.Equals(other.RootNode);
        }


        private PropertyField[] CreateNodeFields(Node node)
        {
            var properties = new List<PropertyField>();
            TraverseNodeToCreateNodeFields(node, "", properties);
            return properties.ToArray();
        }

        /// <summary>
        /// hierarchy is the path prefix ending in "::", or empty for the root, so the root's fields
        /// are plain "value" and "name".
        /// </summary>
        private void TraverseNodeToCreateNodeFields(Node node, string hierarchy, List<PropertyField> fields)
        {
            var valueField = new PropertyField(Name, hierarchy + "value", node.Value);
            fields.Add(valueField);
            var nameField = new PropertyField(Name, hierarchy + "name", node.Name);
            fields.Add(nameField);

            for (int i = 0; i < node.Children.Length; i++)
            {
                // Child i of a node at prefix "0::" gets prefix "0::i::".
                TraverseNodeToCreateNodeFields(node.Children[i], hierarchy + i + "::", fields);
            }
        }


        /// <summary>
        /// Each field goes to a node keyed by the part of its AttributeName before the last "::",
        /// and fields with no "::" go to the root. The root's name and value stay null unless such
        /// fields are present.
        /// </summary>
        public static Node CreateNodesFromPropertyFields(PropertyField[] fields)
        {
            var root = new Node();
            var nodeTable = new Dictionary<string, Node>();

            foreach (var field in fields)
            {
                Node node = null;
                // For "0::1::name" the last "::" starts at index 4, so the node key is "0::1".
                int index = field.AttributeName.LastIndexOf("::");
                if (index < 0)
                {
                    node = root;
                }
                else
                {
                    // An attribute starting with "::" has nothing before the separator and is
                    // keyed by its whole name instead.
                    var hierarchy = index > 0 ? field.AttributeName.Substring(0, index) : field.AttributeName;
                    if (nodeTable.ContainsKey(hierarchy))
                    {
                        node = nodeTable[hierarchy];
                    }
                    else
                    {
                        node = new Node();
                        nodeTable.Add(hierarchy, node);
                    }
                }
                // The suffix checks are independent: an attribute ending in "name" sets Name, one
                // ending in "value" sets Value, and any other field only creates an empty node.
                if (field.AttributeName.EndsWith("name"))
                {
                    node.Name = field.TypedValue;
                }
                if (field.AttributeName.EndsWith("value"))
                {
                    node.Value = field.TypedValue;
                }
            }

            // Top-level children are linked in order "0", "1", "2", and linking stops at the first
            // missing index, so nodes after a gap and their descendants are left out of the
            // result.
            for (int i = 0; nodeTable.ContainsKey(i.ToString()); i++)
            {
                var nod = nodeTable[i.ToString()];
                root.AddChild(nod);
                TraverseIndexStructureToBuildNode(nod, i.ToString(), nodeTable);
            }

            return root;
        }

        private static void TraverseIndexStructureToBuildNode(Node parent, string hieralchy, Dictionary<string, Node> nodeTable)
        {
            // Children of key "0::1" are looked up as "0::1::0", "0::1::1" and onward until a key
            // is missing, recursing into each one before moving to the next.
            int n = 0;
            var key = hieralchy + "::" + n;
            while (nodeTable.ContainsKey(key))
            {
                var nod = nodeTable[key];
                parent.AddChild(nod);
                TraverseIndexStructureToBuildNode(nod, key, nodeTable);
                n++;
                key = hieralchy + "::" + n;
            }
        }
    }
}
