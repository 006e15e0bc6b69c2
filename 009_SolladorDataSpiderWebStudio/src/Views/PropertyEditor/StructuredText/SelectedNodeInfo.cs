/*
 * Holds the label, value and summary list that a view shows for the selected tree node, and raises
 * a change notification for each of them. The constructor picks one of eight strategy objects from
 * the text kind (fixed or variable length), the tree kind (structured or format) and the operation
 * mode (read or write). Reset(node) stores the node and passes it with this object to that
 * strategy, which writes InfoName, Info and AdditionalInfos back through the public setters.
 * Reset() with no argument reruns the strategy on the stored node and does nothing before any node
 * has been set. Shared helper methods build the summary arrays from a node's direct children.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using StructuredTextType = Sollador.DataSpider.WebStudio.Models.StructuredText.StructuredTextType;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText {
    public class SelectedNodeInfo : INotifyPropertyChanged {
        /// <summary>
        /// Labels the strategies assign to InfoName. Structured trees in read mode and format trees
        /// in write mode show a kind label with the node's name. The other two pairings always show
        /// NAME_PATH with the node's path.
        /// </summary>
        public static readonly string NAME_INPUT = StructuredTextStrings.SelectNodeInputDisplay;
        public static readonly string NAME_GROUP = StructuredTextStrings.SelectNodeGroupDisplay;
        public static readonly string NAME_RECORD = StructuredTextStrings.SelectNodeRecordDisplay;
        public static readonly string NAME_FIELD = StructuredTextStrings.SelectNodeFieldDisplay;
        public static readonly string NAME_PATH = StructuredTextStrings.SelectNodePathDisplay;
        /// <summary>
        /// Chosen once in the constructor and never replaced, so the text kind, tree kind and mode
        /// stay fixed for this object's life.
        /// </summary>
        private readonly INodeInfoChanger nodeInfoChanger;
        /// <summary>
        /// Last node passed to Reset(node). It stays null until then, which is what makes the
        /// parameterless Reset() a no-op.
        /// </summary>
        private ITreeNode selectedNode;
        private string infoName;
        private string info;
        /// <summary>
        /// Replaced as a whole by each strategy run, never changed in place, so every Reset hands
        /// listeners a new array reference.
        /// </summary>
        private IEnumerable<INodeSummary> additionalInfos;

        public SelectedNodeInfo(StructuredTextType structuredTextType, TreeType treeType, OperationMode operationMode, string initialInfoName) {
            // The factory throws ArgumentException for a combination it does not handle, so a bad
            // configuration fails here rather than at the first selection.
            nodeInfoChanger = new NodeInfoChangerFactory().NewChanger(structuredTextType, treeType, operationMode);
            // Label shown before any node is selected. The setter raises PropertyChanged, but no
            // outside handler can be attached while the constructor is still running.
            InfoName = initialInfoName;
        }

        public void Reset() {
            // Nothing has been selected yet, so there is no node to rerun the strategy on.
            if(selectedNode != null) {
                Reset(selectedNode);
            }
        }

        public void Reset(ITreeNode node) {
            Assert.NotNull(node, "ITreeNode");
            // Stored before Execute runs. If the strategy throws for an unexpected node type, a
            // later Reset() retries that same node.
            this.selectedNode = node;
            // Each property the strategy sets raises its own PropertyChanged, so listeners get up
            // to three separate events per call. Between them, they can see a mix of old and new
            // values, such as a new Info beside the previous node's InfoName.
            nodeInfoChanger.Execute(this, node);
        }

        public string InfoName {
            get {
                return infoName;
            }
            // Raises the event even when the new value equals the old one, so rerunning Reset on
            // the same node still refreshes bindings.
            set {
                infoName = value;
                OnPropertyChanged("InfoName");
            }
        }

        public string Info {
            get {
                return info;
            }
            set {
                info = value;
                OnPropertyChanged("Info");
            }
        }

        public IEnumerable<INodeSummary> AdditionalInfos {
            get {
                return additionalInfos;
            }
            set {
                additionalInfos = value;
                OnPropertyChanged("AdditionalInfos");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The name passed in must match the property's name exactly for bound views to refresh.
        /// When no handler is attached, nothing is raised.
        /// </summary>
        private void OnPropertyChanged(string propertyName) {
            if(PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Dispatches in two levels: this method picks by text kind and tree kind, and a per-pair
        /// helper then picks by mode. For example, VariableLength with Format and Write goes
        /// through NewVariableLengthNodeInfoChanger_Format and returns
        /// VariableLengthNodeInfoChanger_FormatWrite.
        /// </summary>
        private class NodeInfoChangerFactory {
            public INodeInfoChanger NewChanger(StructuredTextType structuredTextType, TreeType treeType, OperationMode operationMode) {
                StructuredTextType stt = structuredTextType;
                TreeType tt = treeType;
                // If the text kind matches but the tree kind hits no case, control leaves the
                // switch and reaches the throw at the end.
                if(stt == StructuredTextType.FixedLength) {
                    switch(tt) {
                        case TreeType.Structured:
                            return NewFixedLengthNodeInfoChanger_Structured(operationMode);
                        case TreeType.Format:
                            return NewFixedLengthNodeInfoChanger_Format(operationMode);
                    }
                } else if(stt == StructuredTextType.VariableLength) {
                    switch(tt) {
                        case TreeType.Structured:
                            return NewVariableLengthNodeInfoChanger_Structured(operationMode);
                        case TreeType.Format:
                            return NewVariableLengthNodeInfoChanger_Format(operationMode);
                    }
                }
                // Reached for any text kind other than FixedLength and VariableLength, and for any
                // tree kind other than Structured and Format.
                throw new System.ArgumentException(string.Format("Unknown StructuredTextType and TreeType combination: {0}, {1}", structuredTextType, treeType));
            }

            /// <summary>
            /// This helper and the three after it share one shape: Read and Write each map to a
            /// class, and any other mode throws ArgumentException.
            /// </summary>
            private static INodeInfoChanger NewFixedLengthNodeInfoChanger_Structured(OperationMode operationMode) {
                OperationMode om = operationMode;
                switch(om) {
                    case OperationMode.Read:
                        return new FixedLengthNodeInfoChanger_StructuredRead();
                    case OperationMode.Write:
                        return new FixedLengthNodeInfoChanger_StructuredWrite();
                    default:
                        throw new System.ArgumentException(string.Format("Unknown OperationMode: {0}", operationMode));
                }
            }

            private static INodeInfoChanger NewFixedLengthNodeInfoChanger_Format(OperationMode operationMode) {
                OperationMode om = operationMode;
                switch(om) {
                    case OperationMode.Read:
                        return new FixedLengthNodeInfoChanger_FormatRead();
                    case OperationMode.Write:
                        return new FixedLengthNodeInfoChanger_FormatWrite();
                    default:
                        throw new System.ArgumentException(string.Format("Unknown OperationMode: {0}", operationMode));
                }
            }

            private static INodeInfoChanger NewVariableLengthNodeInfoChanger_Structured(OperationMode operationMode) {
                OperationMode om = operationMode;
                switch(om) {
                    case OperationMode.Read:
                        return new VariableLengthNodeInfoChanger_StructuredRead();
                    case OperationMode.Write:
                        return new VariableLengthNodeInfoChanger_StructuredWrite();
                    default:
                        throw new System.ArgumentException(string.Format("Unknown OperationMode: {0}", operationMode));
                }
            }

            private static INodeInfoChanger NewVariableLengthNodeInfoChanger_Format(OperationMode operationMode) {
                OperationMode om = operationMode;
                switch(om) {
                    case OperationMode.Read:
                        return new VariableLengthNodeInfoChanger_FormatRead();
                    case OperationMode.Write:
                        return new VariableLengthNodeInfoChanger_FormatWrite();
                    default:
                        throw new System.ArgumentException(string.Format("Unknown OperationMode: {0}", operationMode));
                }
            }
        }

        /// <summary>
        /// Each method walks the given node's direct children in order and wraps each child in one
        /// summary. The result is an array of the same length, and an empty child list gives an
        /// empty array.
        /// </summary>
        private static class NodeInfoChangerUtil {
            public static RepeatableSummary[] CreateRepeatableSummaries(StructuredRoot root) {
                List<RepeatableSummary> summaries = new List<RepeatableSummary>();
                foreach(ITreeNode child in root.Children) {
                    // Every child of the root must implement IRepeatableNode, or this cast throws
                    // InvalidCastException.
                    summaries.Add(new RepeatableSummary(child.Name, (IRepeatableNode)child));
                }
                return summaries.ToArray();
            }

            public static RecordSummary[] CreateRecordSummaries(StructuredGroup group) {
                List<RecordSummary> summaries = new List<RecordSummary>();
                // The typed foreach variable casts each child, so any child that is not a
                // StructuredRecord throws InvalidCastException.
                foreach(StructuredRecord child in group.Children) {
                    summaries.Add(new RecordSummary(child));
                }
                return summaries.ToArray();
            }

            /// <summary>
            /// Takes IFieldContainer so the same method serves both StructuredRecord nodes and
            /// FormatRoot nodes. Every child must be a StructuredField, or the loop's cast throws.
            /// </summary>
            public static FixedLengthFieldSummary[] CreateFixedLengthFieldSummaries(IFieldContainer record) {
                List<FixedLengthFieldSummary> summaries = new List<FixedLengthFieldSummary>();
                foreach(StructuredField child in record.Children) {
                    summaries.Add(new FixedLengthFieldSummary(child));
                }
                return summaries.ToArray();
            }

            /// <summary>
            /// Same walk as the fixed-length version, over the same children, but each child is
            /// wrapped in the variable-length summary type.
            /// </summary>
            public static VariableLengthFieldSummary[] CreateVariableLengthFieldSummaries(IFieldContainer record) {
                List<VariableLengthFieldSummary> summaries = new List<VariableLengthFieldSummary>();
                foreach(StructuredField child in record.Children) {
                    summaries.Add(new VariableLengthFieldSummary(child));
                }
                return summaries.ToArray();
            }
        }

        /// <summary>
        /// One implementation exists per pairing of text kind, tree kind and mode. Execute reports
        /// its results by setting the given object's properties rather than by returning a value.
        /// </summary>
        private interface INodeInfoChanger {
            void Execute(SelectedNodeInfo nodeInfo, ITreeNode selected);
        }

        /// <summary>
        /// Info becomes the node's name, and the label and summaries follow the node kind. A root
        /// gets one repeatable summary per child, a group one record summary per child, and a
        /// record one field summary per child. A field gets a one-element list describing itself.
        /// </summary>
        private class FixedLengthNodeInfoChanger_StructuredRead : INodeInfoChanger {
            public void Execute(SelectedNodeInfo nodeInfo, ITreeNode selected) {
                nodeInfo.Info = selected.Name;
                if(selected is StructuredRoot) {
                    nodeInfo.InfoName = NAME_INPUT;
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateRepeatableSummaries((StructuredRoot)selected);
                } else if(selected is StructuredGroup) {
                    nodeInfo.InfoName = NAME_GROUP;
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateRecordSummaries((StructuredGroup)selected);
                } else if(selected is StructuredRecord) {
                    nodeInfo.InfoName = NAME_RECORD;
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateFixedLengthFieldSummaries((StructuredRecord)selected);
                } else if(selected is StructuredField) {
                    nodeInfo.InfoName = NAME_FIELD;
                    nodeInfo.AdditionalInfos = new[] {
                                                        new SingleFixedLengthFieldSummary((StructuredField)selected)
                                                     };
                } else {
                    // By this point Info already holds the rejected node's name, while InfoName
                    // and AdditionalInfos still describe the previous node.
                    throw new System.ArgumentException(string.Format("Unexpected ITreeNode instance: {0}", selected.GetType().FullName));
                }
            }
        }

        /// <summary>
        /// Label and value do not depend on the node kind here: InfoName is always NAME_PATH and
        /// Info is the node's path. Summaries are chosen exactly as in the read variant.
        /// </summary>
        private class FixedLengthNodeInfoChanger_StructuredWrite : INodeInfoChanger {
            public void Execute(SelectedNodeInfo nodeInfo, ITreeNode selected) {
                nodeInfo.InfoName = NAME_PATH;
                nodeInfo.Info = selected.Path;
                if(selected is StructuredRoot) {
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateRepeatableSummaries((StructuredRoot)selected);
                } else if(selected is StructuredGroup) {
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateRecordSummaries((StructuredGroup)selected);
                } else if(selected is StructuredRecord) {
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateFixedLengthFieldSummaries((StructuredRecord)selected);
                } else if(selected is StructuredField) {
                    nodeInfo.AdditionalInfos = new[] {
                                                        new SingleFixedLengthFieldSummary((StructuredField)selected)
                                                     };
                } else {
                    // Throws after InfoName and Info have already been updated for the rejected
                    // node.
                    throw new System.ArgumentException(string.Format("Unexpected ITreeNode instance: {0}", selected.GetType().FullName));
                }
            }
        }

        /// <summary>
        /// A format tree is handled here as a root with fields only. The root is summarised through
        /// the field-summary helper because FormatRoot serves as a field container.
        /// </summary>
        private class FixedLengthNodeInfoChanger_FormatRead : INodeInfoChanger {
            public void Execute(SelectedNodeInfo nodeInfo, ITreeNode selected) {
                nodeInfo.InfoName = NAME_PATH;
                nodeInfo.Info = selected.Path;
                if(selected is FormatRoot) {
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateFixedLengthFieldSummaries((FormatRoot)selected);
                } else if(selected is StructuredField) {
                    nodeInfo.AdditionalInfos = new[] { new SingleFixedLengthFieldSummary((StructuredField)selected)
                                                     };
                } else {
                    // Group and record nodes, which are valid in structured trees, are rejected
                    // here.
                    throw new System.ArgumentException(string.Format("Unexpected ITreeNode instance: {0}", selected.GetType().FullName));
                }
            }
        }

        /// <summary>
        /// Uses the same name-and-kind-label scheme as the structured read variant, restricted to
        /// the two node kinds that format trees handle.
        /// </summary>
        private class FixedLengthNodeInfoChanger_FormatWrite : INodeInfoChanger {
            public void Execute(SelectedNodeInfo nodeInfo, ITreeNode selected) {
                nodeInfo.Info = selected.Name;
                if(selected is FormatRoot) {
                    nodeInfo.InfoName = NAME_INPUT;
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateFixedLengthFieldSummaries((FormatRoot)selected);
                } else if(selected is StructuredField) {
                    nodeInfo.InfoName = NAME_FIELD;
                    nodeInfo.AdditionalInfos = new[] {
                                                        new SingleFixedLengthFieldSummary((StructuredField)selected)
                                                     };
                } else {
                    // By this point Info already holds the rejected node's name.
                    throw new System.ArgumentException(string.Format("Unexpected ITreeNode instance: {0}", selected.GetType().FullName));
                }
            }
        }

        /// <summary>
        /// Branches exactly like the fixed-length structured read variant. Only the record and
        /// field cases differ, using the variable-length summary types.
        /// </summary>
        private class VariableLengthNodeInfoChanger_StructuredRead : INodeInfoChanger {
            public void Execute(SelectedNodeInfo nodeInfo, ITreeNode selected) {
                nodeInfo.Info = selected.Name;
                if(selected is StructuredRoot) {
                    nodeInfo.InfoName = NAME_INPUT;
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateRepeatableSummaries((StructuredRoot)selected);
                } else if(selected is StructuredGroup) {
                    nodeInfo.InfoName = NAME_GROUP;
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateRecordSummaries((StructuredGroup)selected);
                } else if(selected is StructuredRecord) {
                    nodeInfo.InfoName = NAME_RECORD;
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateVariableLengthFieldSummaries((StructuredRecord)selected);
                } else if(selected is StructuredField) {
                    nodeInfo.InfoName = NAME_FIELD;
                    nodeInfo.AdditionalInfos = new[] {
                                                        new SingleVariableLengthFieldSummary((StructuredField)selected)
                                                     };
                } else {
                    throw new System.ArgumentException(string.Format("Unexpected ITreeNode instance: {0}", selected.GetType().FullName));
                }
            }
        }

        /// <summary>
        /// Same path-label scheme as the fixed-length structured write variant, with
        /// variable-length summaries for records and fields.
        /// </summary>
        private class VariableLengthNodeInfoChanger_StructuredWrite : INodeInfoChanger {
            public void Execute(SelectedNodeInfo nodeInfo, ITreeNode selected) {
                nodeInfo.InfoName = NAME_PATH;
                nodeInfo.Info = selected.Path;
                if(selected is StructuredRoot) {
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateRepeatableSummaries((StructuredRoot)selected);
                } else if(selected is StructuredGroup) {
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateRecordSummaries((StructuredGroup)selected);
                } else if(selected is StructuredRecord) {
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateVariableLengthFieldSummaries((StructuredRecord)selected);
                } else if(selected is StructuredField) {
                    nodeInfo.AdditionalInfos = new[] { new SingleVariableLengthFieldSummary((StructuredField)selected) };
                } else {
                    throw new System.ArgumentException(string.Format("Unexpected ITreeNode instance: {0}", selected.GetType().FullName));
                }
            }
        }

        /// <summary>
        /// Same path-label scheme as the fixed-length format read variant, with variable-length
        /// summaries.
        /// </summary>
        private class VariableLengthNodeInfoChanger_FormatRead : INodeInfoChanger {
            public void Execute(SelectedNodeInfo nodeInfo, ITreeNode selected) {
                nodeInfo.InfoName = NAME_PATH;
                nodeInfo.Info = selected.Path;
                if(selected is FormatRoot) {
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateVariableLengthFieldSummaries((FormatRoot)selected);
                } else if(selected is StructuredField) {
                    nodeInfo.AdditionalInfos = new[] { new SingleVariableLengthFieldSummary((StructuredField)selected) };
                } else {
                    throw new System.ArgumentException(string.Format("Unexpected ITreeNode instance: {0}", selected.GetType().FullName));
                }
            }
        }

        /// <summary>
        /// Same name-and-kind-label scheme as the fixed-length format write variant, with
        /// variable-length summaries.
        /// </summary>
        private class VariableLengthNodeInfoChanger_FormatWrite : INodeInfoChanger {
            public void Execute(SelectedNodeInfo nodeInfo, ITreeNode selected) {
                nodeInfo.Info = selected.Name;
                if(selected is FormatRoot) {
                    nodeInfo.InfoName = NAME_INPUT;
                    nodeInfo.AdditionalInfos = NodeInfoChangerUtil.CreateVariableLengthFieldSummaries((FormatRoot)selected);
                } else if(selected is StructuredField) {
                    nodeInfo.InfoName = NAME_FIELD;
                    nodeInfo.AdditionalInfos = new[] { new SingleVariableLengthFieldSummary((StructuredField)selected) };
                } else {
                    throw new System.ArgumentException(string.Format("Unexpected ITreeNode instance: {0}", selected.GetType().FullName));
                }
            }
        }
    }
}
