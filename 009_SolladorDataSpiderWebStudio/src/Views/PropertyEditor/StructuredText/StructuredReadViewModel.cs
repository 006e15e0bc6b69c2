/*
 * Backs an editor that shows two trees, a structured tree and a format tree, in read operation
 * mode. The constructor deserializes a TreeProperty into both trees, and CreateTreeProperty
 * serializes the current roots back. Drag and drop, cut, copy, paste and remove change the trees
 * in place. Format fields point to structured fields through LinkId: UpdateLink pushes a
 * structured node's changes into its linked format nodes, and Remove deletes them along with it.
 * Dialogs and import/export are never opened here; the class only raises events for the view to
 * handle, and it ends most edits with Updated.
 */
namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    using Sollador.DataSpider.Framework.Assertion;
    using Sollador.DataSpider.Framework.Util;
    using Sollador.DataSpider.WebStudio.Models.Properties;
    using Sollador.DataSpider.WebStudio.Models.StructuredText;
    using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
    using Sollador.DataSpider.WebStudio.Views.Controls;
    using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
    using System;
    using System.ComponentModel;
    using System.Windows.Input;

    public class StructuredReadViewModel : IWizardViewModel, INotifyPropertyChanged
    {
        private readonly StructuredTextType structuredTextType;
        private readonly ModelSerializer serializer;
        private readonly ICommand importCommand;
        private readonly ICommand exportCommand;
        private SelectedNodeInfo selectedStructuredNode;
        private SelectedNodeInfo selectedFormatNode;
        private String header;
        private ITreeNode[] structuredNodes;
        private ITreeNode[] formatNodes;
        /// <summary>
        /// Together with clipboardNode, this is the clipboard state. Copy and Cut set it and
        /// PasteTo consumes it.
        /// </summary>
        private PasteAction pasteAction;
        /// <summary>
        /// After a copy-paste this stays set, so the same node can be pasted again. After a
        /// cut-paste it becomes null, so a second paste does nothing.
        /// </summary>
        private ITreeNode clipboardNode;

        /// <summary>
        /// The dialog request events only pass the node involved to subscribers. If no handler is
        /// attached, the Show methods do nothing.
        /// </summary>
        public event EventHandler<EventArgs<ITreeNode>> EditDialogRequested;
        public event EventHandler<EventArgs<IRootNode>> NewGroupDialogRequested;
        public event EventHandler<EventArgs<IRecordContainer>> NewRecordDialogRequested;
        public event EventHandler<EventArgs<IFieldContainer>> NewFieldDialogRequested;
        public event EventHandler<EventArgs<ITreeNode>> DeleteConfDialogRequested;

        public event EventHandler ImportDialogRequested;
        public event EventHandler ExportDialogRequested;
        public event EventHandler<EventArgs<ITreeNode>> ClipboardChanged;

        public event EventHandler Updated;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// structuredTextType and the serializer must be assigned before Initialize runs, because
        /// Initialize uses both to build the selection info and the trees.
        /// </summary>
        public StructuredReadViewModel(TreeProperty treeProperty, StructuredTextType structuredTextType)
        {
            this.structuredTextType = structuredTextType;
            this.serializer = new ModelSerializer(structuredTextType);
            this.Header = StructuredTextUtil.GetHeader(structuredTextType);

            Initialize(treeProperty);
            importCommand = CreateImportCommand();
            exportCommand = CreateExportCommand();
        }

        #region ViewModel

        /// <summary>
        /// Replaces both selection objects with new ones and then replaces both node arrays with
        /// the deserialized model. Calling it again reloads the editor from a different
        /// TreeProperty. The property setters raise PropertyChanged, so a bound view picks up the
        /// new instances.
        /// </summary>
        public void Initialize(TreeProperty treeProperty)
        {
            SelectedStructuredNode = new SelectedNodeInfo(structuredTextType, TreeType.Structured, this.OperationMode, SelectedNodeInfo.NAME_INPUT);
            SelectedFormatNode = new SelectedNodeInfo(structuredTextType, TreeType.Format, this.OperationMode, SelectedNodeInfo.NAME_PATH);

            var wizardModel = serializer.Deserialize(treeProperty);
            StructuredNodes = wizardModel.StructuredNodes;
            FormatNodes = wizardModel.FormatNodes;
        }

        /// <summary>
        /// A format field is edited through the structured field that has its LinkId, so the dialog
        /// works on the link's source rather than on the copy. Any other node, including format
        /// groups and records, is passed through unchanged.
        /// </summary>
        public void ShowEditDialog(ITreeNode node)
        {
            ITreeNode relatedNode = null;
            if (node.TreeType == TreeType.Format && node is StructuredField)
            {
                var field = (StructuredField)node;
                relatedNode = StructuredTextUtil.GetField(StructuredRoot, field.LinkId);
            }
            else
            {
                relatedNode = node;
            }

            if (EditDialogRequested != null)
            {
                EditDialogRequested(this, new EventArgs<ITreeNode>(relatedNode));
            }
        }

        public void ShowNewGroupDialog(IRootNode parent)
        {
            if (NewGroupDialogRequested != null)
            {
                NewGroupDialogRequested(this, new EventArgs<IRootNode>(parent));
            }
        }

        public void ShowNewRecordDialog(IRecordContainer parent)
        {
            if (NewRecordDialogRequested != null)
            {
                NewRecordDialogRequested(this, new EventArgs<IRecordContainer>(parent));
            }
        }

        public void ShowNewFieldDialog(IFieldContainer parent)
        {
            if (NewFieldDialogRequested != null)
            {
                NewFieldDialogRequested(this, new EventArgs<IFieldContainer>(parent));
            }
        }

        public void ShowDeleteConfDialog(ITreeNode node)
        {
            if (DeleteConfDialogRequested != null)
            {
                DeleteConfDialogRequested(this, new EventArgs<ITreeNode>(node));
            }
        }

        /// <summary>
        /// A null node is ignored. Structured and Format nodes reset the matching selection object.
        /// Any other TreeType throws ArgumentException.
        /// </summary>
        public void ResetSelectedNodeInfo(ITreeNode node)
        {
            if (node != null)
            {
                switch (node.TreeType)
                {
                    case TreeType.Structured:
                        this.selectedStructuredNode.Reset(node);
                        break;
                    case TreeType.Format:
                        this.selectedFormatNode.Reset(node);
                        break;
                    default:
                        throw new ArgumentException(String.Format("Unknown TreeType: {0}", node.TreeType));
                }
            }
        }

        /// <summary>
        /// Only structured nodes have outgoing links. Each link's Dst, a node in the format tree,
        /// is refreshed from its Src. Format nodes skip that step, but both selections are still
        /// reset and Updated is still raised. The Reorder branches of the Move methods call this,
        /// so a reorder drop raises Updated here and then again in Drop.
        /// </summary>
        public void UpdateLink(ITreeNode node)
        {
            if (node.TreeType == TreeType.Structured)
            {
                foreach (var link in StructuredTextUtil.GetLinks(node, FormatRoot))
                {
                    link.Dst.Update(link.Src);
                }
            }

            this.selectedStructuredNode.Reset();
            this.selectedFormatNode.Reset();

            OnUpdated();
        }

        /// <summary>
        /// Each drop position is checked against the matching CanMove call before any move happens.
        /// A refused move, or a DropPosition outside the three cases, leaves the trees unchanged,
        /// but Updated is still raised.
        /// </summary>
        public void Drop(ITreeNode source, ITreeNode target, DropPosition dropPosition)
        {
            Assert.NotNull(source, "Source");
            Assert.NotNull(target, "Target");

            switch (dropPosition)
            {
                case DropPosition.Before:
                    if (StructuredTextUtil.CanMoveBefore(source, target, OperationMode))
                    {
                        this.MoveBefore(source, target);
                    }
                    break;
                case DropPosition.Into:
                    if (StructuredTextUtil.CanMoveInto(source, target, OperationMode))
                    {
                        this.MoveInto(source, target);
                    }
                    break;
                case DropPosition.After:
                    if (StructuredTextUtil.CanMoveAfter(source, target, OperationMode))
                    {
                        this.MoveAfter(source, target);
                    }
                    break;
            }
            OnUpdated();
        }

        /// <summary>
        /// The node is detached from its parent, and the parent is then expanded, selected and used
        /// to reset its tree's selection. Removing a structured node also removes every linked
        /// format node from that node's own parent. The format selection then falls back to
        /// FormatRoot so it does not point at a deleted node.
        /// </summary>
        public void Remove(ITreeNode node)
        {
            Assert.NotNull(node, "ITreeNode");

            node.Parent.Remove(node);
            StructuredTextUtil.ExpandAndSelect(node.Parent);
            ResetSelectedNodeInfo(node.Parent);

            if (node.TreeType == TreeType.Structured)
            {
                foreach (var link in StructuredTextUtil.GetLinks(node, FormatRoot))
                {
                    link.Dst.Parent.Remove(link.Dst);
                }
                ResetSelectedNodeInfo(FormatRoot);
            }

            OnUpdated();
        }

        /// <summary>
        /// Only a reference is stored, and the clone is made at paste time. Any change to the node
        /// between Copy and PasteTo therefore shows up in the pasted copy.
        /// </summary>
        public void Copy(ITreeNode node)
        {
            Assert.NotNull(node, "ITreeNode");

            this.clipboardNode = node;
            this.pasteAction = PasteAction.Copy;

            OnClipboardChanged();
        }

        /// <summary>
        /// Cut does not detach the node yet. It stays in the tree until PasteTo moves it.
        /// </summary>
        public void Cut(ITreeNode node)
        {
            Assert.NotNull(node, "ITreeNode");

            this.clipboardNode = node;
            this.pasteAction = PasteAction.Cut;

            OnClipboardChanged();
        }

        /// <summary>
        /// The paste happens only when the clipboard holds a node, that node belongs to the same
        /// tree as the target, and CanMoveInto allows it. Otherwise nothing changes and no event is
        /// raised.
        /// </summary>
        public void PasteTo(ITreeNode target)
        {
            Assert.NotNull(target, "Target");

            if (clipboardNode != null && 
                clipboardNode.TreeType == target.TreeType && 
                StructuredTextUtil.CanMoveInto(clipboardNode, target, OperationMode))
            {
                switch (pasteAction) 
                {
                    case PasteAction.Copy:
                        // A fresh clone goes in each time, so the clipboard node itself is never
                        // placed in the tree by a copy-paste.
                        MoveInto(clipboardNode.Clone(), target);
                        break;
                    case PasteAction.Cut:
                        // The original node is moved, and MoveInto's Reorder branch handles the
                        // removal from its old parent.
                        MoveInto(clipboardNode, target);
                        this.clipboardNode = null;
                        break;
                }

                OnClipboardChanged();
                OnUpdated();
            }
        }

        /// <summary>
        /// Serializes whatever the two roots hold now, including unsaved edits, back into a
        /// TreeProperty.
        /// </summary>
        public TreeProperty CreateTreeProperty()
        {
            return serializer.Serialize(StructuredRoot, FormatRoot);
        }

        #endregion

        #region Properties

        public StructuredTextType StructuredTextType
        {
            get { return structuredTextType; }
        }

        /// <summary>
        /// This is always Read. It is passed to every CanMove and GetMoveAction call, so this view
        /// model's editing rules are the read-mode rules of StructuredTextUtil.
        /// </summary>
        public OperationMode OperationMode
        {
            get { return OperationMode.Read; }
        }

        public SelectedNodeInfo SelectedStructuredNode
        {
            get
            {
                return this.selectedStructuredNode;
            }
            set
            {
                this.selectedStructuredNode = value;
                OnPropertyChanged("SelectedStructuredNode");
            }
        }

        public SelectedNodeInfo SelectedFormatNode
        {
            get
            {
                return this.selectedFormatNode;
            }
            set
            {
                this.selectedFormatNode = value;
                OnPropertyChanged("SelectedFormatNode");
            }
        }

        public String Header
        {
            get
            {
                return this.header;
            }
            set
            {
                this.header = value;
                OnPropertyChanged("Header");
            }
        }

        public ITreeNode[] StructuredNodes
        {
            get
            {
                return this.structuredNodes;
            }
            set
            {
                this.structuredNodes = value;
                OnPropertyChanged("StructuredNodes");
            }
        }

        /// <summary>
        /// Casts the first element, so StructuredNodes must have the root at index 0. A null array
        /// throws NullReferenceException, and an empty one throws IndexOutOfRangeException.
        /// </summary>
        public StructuredRoot StructuredRoot
        {
            get
            {
                return (StructuredRoot)StructuredNodes[0];
            }
        }

        public ITreeNode[] FormatNodes
        {
            get
            {
                return this.formatNodes;
            }
            set
            {
                this.formatNodes = value;
                OnPropertyChanged("FormatNodes");
            }
        }

        /// <summary>
        /// Casts the first element, like StructuredRoot. The format tree's root must sit at index 0
        /// of FormatNodes.
        /// </summary>
        public FormatRoot FormatRoot
        {
            get
            {
                return (FormatRoot)FormatNodes[0];
            }
        }

        public ICommand ImportCommand
        {
            get { return importCommand; }
        }

        public ICommand ExportCommand
        {
            get { return exportCommand; }
        }

        #endregion

        #region Others

        /// <summary>
        /// GetMoveAction chooses between linking and reordering. Any other action leaves the trees
        /// unchanged.
        /// </summary>
        private void MoveBefore(ITreeNode source, ITreeNode target)
        {
            int index = 0;
            MoveAction action = StructuredTextUtil.GetMoveAction(source, target, this.OperationMode);
            switch (action)
            {
                case MoveAction.Link:
                    {
                        // A link drop casts the source to StructuredField and inserts a clone at
                        // the target's index, which places it before the target. The source stays
                        // where it is.
                        var origin = (StructuredField)source;
                        var clone = (StructuredField)origin.Clone();
                        // The clone carries the origin's LinkId, which ties it to the same
                        // structured field that ShowEditDialog and UpdateLink look up.
                        clone.LinkId = origin.LinkId;

                        index = target.Parent.IndexOf(target);
                        target.Parent.Insert(index, clone);
                        StructuredTextUtil.ExpandAndSelect(clone);

                        break;
                    }
                case MoveAction.Reorder:
                    {
                        // The source is removed before the target's index is read, because removal
                        // can shift that index. For example, with [A,B,C], moving A before C:
                        // removing A gives [B,C], IndexOf(C) is 1, and inserting there gives
                        // [B,A,C].
                        source.Parent.Remove(source);

                        index = target.Parent.IndexOf(target);
                        target.Parent.Insert(index, source);

                        this.UpdateLink(source);
                        StructuredTextUtil.ExpandAndSelect(source);
                        break;
                    }
            }
        }

        /// <summary>
        /// A link drop clones every descendant field of the source, so dropping a group or record
        /// links all of its fields at once. Each clone keeps its origin's LinkId and is appended to
        /// the target in order.
        /// </summary>
        private void MoveInto(ITreeNode source, ITreeNode target)
        {
            MoveAction action = StructuredTextUtil.GetMoveAction(source, target, this.OperationMode);
            switch (action)
            {
                case MoveAction.Link:
                    {
                        foreach (var origin in StructuredTextUtil.GetDescendantFields(source))
                        {
                            var clone = (StructuredField)origin.Clone();
                            clone.LinkId = origin.LinkId;

                            target.Add(clone);
                            StructuredTextUtil.ExpandAndSelect(clone);
                        }
                        break;
                    }
                case MoveAction.Reorder:
                    {
                        // A reorder detaches the source and appends it as the last child of the
                        // target. It then refreshes the links and selects the moved node.
                        source.Parent.Remove(source);
                        target.Add(source);

                        this.UpdateLink(source);
                        StructuredTextUtil.ExpandAndSelect(source);
                        break;
                    }
            }
        }

        /// <summary>
        /// Works like MoveBefore but inserts at the target's index plus one, so the moved or linked
        /// node lands directly after the target.
        /// </summary>
        private void MoveAfter(ITreeNode source, ITreeNode target)
        {
            var index = 0;
            MoveAction action = StructuredTextUtil.GetMoveAction(source, target, this.OperationMode);
            switch (action)
            {
                case MoveAction.Link:
                    {
                        var origin = (StructuredField)source;
                        var clone = (StructuredField)origin.Clone();
                        clone.LinkId = origin.LinkId;

                        index = target.Parent.IndexOf(target);
                        target.Parent.Insert(index + 1, clone);
                        StructuredTextUtil.ExpandAndSelect(clone);
                        break;
                    }
                case MoveAction.Reorder:
                    {
                        // The index is read again after the removal. For example, with [A,B,C],
                        // moving A after B: removing A gives [B,C], IndexOf(B) is 0, and inserting
                        // at 1 gives [B,A,C].
                        source.Parent.Remove(source);

                        index = target.Parent.IndexOf(target);
                        target.Parent.Insert(index + 1, source);

                        this.UpdateLink(source);
                        StructuredTextUtil.ExpandAndSelect(source);
                        break;
                    }
            }
        }

        /// <summary>
        /// The event carries the current clipboard node, which is null after a cut has been pasted.
        /// The view can use that to tell whether pasting is still possible.
        /// </summary>
        void OnClipboardChanged()
        {
            if (ClipboardChanged != null)
            {
                ClipboardChanged(this, new EventArgs<ITreeNode>(clipboardNode));
            }
        }

        void OnUpdated()
        {
            if (Updated != null)
            {
                Updated(this, System.EventArgs.Empty);
            }
        }

        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Builds a menu command labeled from the resource strings. Executing it only raises
        /// ImportDialogRequested, and the subscriber performs the import.
        /// </summary>
        ICommand CreateImportCommand()
        {
            var command = new MenuCommand()
            {
                Label = StructuredTextStrings.ImportStructureCommand,
            };

            command.ExecuteInvoked += (s, e) =>
            {
                if (ImportDialogRequested != null)
                {
                    ImportDialogRequested(this, System.EventArgs.Empty);
                }
            };

            return command;
        }

        /// <summary>
        /// Mirrors CreateImportCommand. Executing this command only raises ExportDialogRequested.
        /// </summary>
        ICommand CreateExportCommand()
        {
            var command = new MenuCommand()
            {
                Label = StructuredTextStrings.ExportStructureCommand
            };

            command.ExecuteInvoked += (s, e) =>
             {
                 if (ExportDialogRequested != null)
                 {
                     ExportDialogRequested(this, System.EventArgs.Empty);
                 }
             };

            return command;
        }

        #endregion
    }
}
