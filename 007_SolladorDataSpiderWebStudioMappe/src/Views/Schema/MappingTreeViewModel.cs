/*
 * Provides the view model for one side of a mapper's schema tree, input or output, chosen by the
 * factory's InputOutput value. The root node's SelectionChanged event keeps the selectedNodes list
 * current. This class is handed to EditCommands as the item container, and the Can, Get, Paste and
 * Delete methods rule on and carry out clipboard work for the selection. Paste, delete and the
 * drag moves change the schema models' Elements and Attributes lists, never the view nodes
 * directly. Each move runs inside a LinkRestore, which gathers the mapping links of the moved
 * subtree first and re-adds them once the model sits at its new place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Views.Controls;
using static Sollador.DataSpider.WebStudio.Views.Studio;
using Sollador.DataSpider.WebStudio.Views.Util;

using Sollador.DataSpider.WebStudio.Mapper.Models;

using Sollador.DataSpider.WebStudio.Resources.Mapper;

using Sollador.DataSpider.WebStudio.Designer.Models;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
    /// <summary>
    /// Edits are allowed only when the schema that owns a node permits them, as decided by
    /// CanEditSchema.
    /// </summary>
    public class MappingTreeViewModel : DesignerBaseViewModel, ICopyableItemContainer<MappingTreeNodeViewModel>, IMapperPartViewModel
    {
        /// <summary>
        /// Supplies the side (input or output) that builds the root and drives LinkRestore, and
        /// makes the model copies used by Paste.
        /// </summary>
        private readonly SchemaNodeModelFactory factory;
        private readonly MappingTreeNodeViewModel rootNode;
        private readonly ICommandService commandService;
        /// <summary>
        /// Holds the selected nodes in the order they were selected, filled only by the root's
        /// SelectionChanged handler; Paste and CanPaste use index 0 as the target.
        /// </summary>
        private readonly ObservableCollection<MappingTreeNodeViewModel> selectedNodes = new ObservableCollection<MappingTreeNodeViewModel>();
        /// <summary>
        /// Built over this instance, so the clipboard and the edit commands act on this tree's
        /// selection.
        /// </summary>
        private readonly EditCommands<MappingTreeNodeViewModel> editCommands;

        public MappingTreeNodeViewModel RootNode
        {
            get { return rootNode; }
        }

        public ObservableCollection<MappingTreeNodeViewModel> SelectedNodes
        {
            get { return selectedNodes; }
        }

        public IEditCommands EditCommands
        {
            get { return editCommands; }
        }

        /// <summary>
        /// Passes straight through to editCommands, so a new clipboard assigned here replaces the
        /// one given to the constructor.
        /// </summary>
        public IClipboard<ICopyableItemContainer<MappingTreeNodeViewModel>, MappingTreeNodeViewModel> Clipboard
        {
            get { return editCommands.Clipboard; }
            set { editCommands.Clipboard = value; }
        }

        private readonly SimpleCommand helpCommand = new SimpleCommand()
        {
            ExecuteAction = param => HelpUtil.ShowHelp(HelpUtil.MapperPath)
        };

        /// <summary>
        /// The root is created from factory.InputOutput and starts expanded; the selection handler
        /// is attached last, after editCommands exists, because the handler calls
        /// editCommands.Refresh.
        /// </summary>
        public MappingTreeViewModel(DesignerContext designerContext, SchemaNodeModelFactory factory, IClipboard<ICopyableItemContainer<MappingTreeNodeViewModel>, MappingTreeNodeViewModel> clipboard)
            : base(designerContext)
        {
            this.factory = factory;
            this.rootNode = MappingTreeNodeViewModel.CreateRootNode(factory.InputOutput);
            this.rootNode.IsExpanded = true;
            this.editCommands = new EditCommands<MappingTreeNodeViewModel>(this, clipboard);
            this.commandService = DesignerContext.GetService<ICommandService>();
            // Selection events from anywhere under the root come here, so one handler keeps
            // selectedNodes in step for the whole tree.
            rootNode.SelectionChanged += (s, e) =>
            {
                if (e.IsSelected)
                {
                    selectedNodes.Add(e.NodeViewModel);
                }
                else
                {
                    selectedNodes.Remove(e.NodeViewModel);
                }
                // Runs after every add or remove, so the edit commands are refreshed once per
                // selection change.
                editCommands.Refresh();
            };
        }

        #region Clipboard

        /// <summary>
        /// Only the first copyable selected node decides the schema check, so a mixed selection
        /// across schemas gets the answer of whichever copyable node was selected first.
        /// </summary>
        public bool CanCopy()
        {
            var copyNode = SelectedNodes.FirstOrDefault(node => node.IsCopyable);
            if (copyNode == null)
            {
                return false;
            }
            
            return CanEditSchema(copyNode);
        }

        public bool CanCut()
        {
            // Cutting needs a node that is both copyable and editable, while copying needs only
            // copyable.
            var cutNode = SelectedNodes.FirstOrDefault(node => node.IsCopyable && node.IsEditable);
            if (cutNode == null)
            {
                return false;
            }
            
            return CanEditSchema(cutNode);
        }

        public bool CanDelete()
        {
            // Deleting needs only an editable node; copyability plays no part here.
            var deleteNode = SelectedNodes.FirstOrDefault(item => item.IsEditable);
            if (deleteNode == null)
            {
                return false;
            }
            
            return CanEditSchema(deleteNode);
        }

        /// <summary>
        /// Rules, in order: something to paste, exactly one selected node, an editable schema, and
        /// an editable element node as the target. For a cut, a node may not go back into its own
        /// parent, nor into a target that lies in its own subtree. Every pasted node must be an IO
        /// node, and no pasted attribute may share a name with an attribute already on the target.
        /// </summary>
        public bool CanPaste(MappingTreeNodeViewModel[] nodes, bool fromCut)
        {
            if (nodes.Length == 0) return false;
            if (SelectedNodes.Count != 1) return false;

            var selectedNode = SelectedNodes[0];
            if (!CanEditSchema(selectedNode)) return false;

            if (!(selectedNode is ElementIONodeViewModel)) return false;
            if (!selectedNode.IsEditable) return false;

            var selectedElementNode = (ElementIONodeViewModel)selectedNode;
            var ios = new List<IONodeViewModel>();
            foreach (var n in nodes)
            {
                if (n == selectedElementNode)
                {
                    return false;
                }

                if (fromCut)
                {
                    if (n.Parent == selectedElementNode)
                    {
                        return false;
                    }
                    // n equal to the target was already rejected above, so this catches a target
                    // that is a descendant of n, where the cut node would be pasted inside itself.
                    if (ContainsItemInDisendants(n, selectedElementNode))
                    {
                        return false;
                    }
                }

                var nodeIO = n as IONodeViewModel;
                if (nodeIO == null)
                {
                    return false;
                }

                ios.Add(nodeIO);
            }

            // Overload resolution picks the private IONodeViewModel form, which adds the
            // attribute-name clash check.
            return CanPaste(selectedElementNode, ios.ToArray());            
        }

        public MappingTreeNodeViewModel[] GetCopyableItems()
        {
            return SelectedNodes.Where(node => node.IsCopyable).ToArray();
        }

        public MappingTreeNodeViewModel[] GetSelectedItems()
        {
            return SelectedNodes.ToArray();
        }

        /// <summary>
        /// Relies on CanPaste having passed, so the single selected node can be cast to an element
        /// node without a check. Only the topmost nodes of the pasted set are handled: for a set
        /// {A, child of A}, the child is found inside A and skipped, and only A is copied. New
        /// models made by the factory are added, not the originals.
        /// </summary>
        public void Paste(MappingTreeNodeViewModel[] nodes)
        {
            var selectedNode = (ElementIONodeViewModel)SelectedNodes[0];
            foreach (var n in nodes)
            {
                bool containedInOther = false;
                foreach (var m in nodes)
                {
                    // The m != n test is needed because ContainsItemInDisendants returns true when
                    // both arguments are the same node, which would otherwise skip every node.
                    if (m != n && ContainsItemInDisendants(m, n))
                    {
                        containedInOther = true;
                        break;
                    }
                }

                if (containedInOther)
                {
                    continue;
                }

                // Elements go into the target's Elements list and attributes into its Attributes
                // list; nodes of any other type are silently passed over.
                if (n is ElementIONodeViewModel)
                {
                    var model = factory.CopySchemaElementModel(((ElementIONodeViewModel)n).SchemaElementModel);
                    selectedNode.SchemaElementModel.Elements.Add(model);
                }
                else if (n is AttributeIONodeViewModel)
                {
                    var model = factory.CopySchemaAttributeModel(((AttributeIONodeViewModel)n).SchemaAttributeModel);
                    selectedNode.SchemaElementModel.Attributes.Add(model);
                }
            }
        }

        /// <summary>
        /// Each node is taken out of its parent's model by DeleteItem; nodes whose parent is not an
        /// element are left alone.
        /// </summary>
        public void Delete(MappingTreeNodeViewModel[] nodes)
        {
            foreach (var node in nodes)
            {
                DeleteItem(node);
            }
        }

        public void DeleteSelectedItems()
        {
            // Only the first node's schema is checked; the nodes are removed only after the user
            // confirms.
            var nodes = SelectedNodes.Where(node => node.IsSelected).ToArray();
            if (nodes.Length > 0 && CanEditSchema(nodes[0]))
            {
                ConfirmAndDelete(nodes);
            }
        }

        #endregion

        /// <summary>
        /// CanMoveInto has already proved the target is an element node, so the casts below hold;
        /// the source is appended as the last child of its kind.
        /// </summary>
        public void MoveInto(MappingTreeNodeViewModel source, MappingTreeNodeViewModel target)
        {
            if (!CanMoveInto(source, target))
            {
                return;
            }

            if (source is ElementIONodeViewModel)
            {
                ElementNodeMoveInto((ElementIONodeViewModel)source, (ElementIONodeViewModel)target);
            }
            else if (source is AttributeIONodeViewModel)
            {
                AttributeNodeMoveInto((AttributeIONodeViewModel)source, (ElementIONodeViewModel)target);
            }
        }

        public void MoveBefore(MappingTreeNodeViewModel source, MappingTreeNodeViewModel destination)
        {
            // The source will become a sibling of the destination, so the check runs against the
            // destination's parent; a destination with no parent fails it because null is not an
            // element node. Moving a node before itself is rejected because the move helpers
            // remove the source first, and IndexOf would then return -1 for the destination.
            if (!CanMoveInto(source, destination.Parent) || source == destination)
            {
                return;
            }
            
            // All four pairings of element and attribute for source and destination go to their
            // own helper, since elements and attributes live in separate model lists.
            if (destination is ElementIONodeViewModel)
            {
                if (source is ElementIONodeViewModel)
                {
                    ElementNodeMoveBefore((ElementIONodeViewModel)source, (ElementIONodeViewModel)destination);
                }
                else if (source is AttributeIONodeViewModel)
                {
                    AttributeNodeMoveBefore((AttributeIONodeViewModel)source, (ElementIONodeViewModel)destination);
                }
            }
            else if (destination is AttributeIONodeViewModel)
            {
                if (source is ElementIONodeViewModel)
                {
                    ElementNodeMoveBefore((ElementIONodeViewModel)source, (AttributeIONodeViewModel)destination);
                }
                else if (source is AttributeIONodeViewModel)
                {
                    AttributeNodeMoveBefore((AttributeIONodeViewModel)source, (AttributeIONodeViewModel)destination);
                }
            }
        }
        
        public void MoveAfter(MappingTreeNodeViewModel source, MappingTreeNodeViewModel destination)
        {
            // ContainsItemInDisendants rejects a destination equal to the source or lying inside
            // it, so a node is never placed after its own descendant.
            if (!CanMoveInto(source, destination.Parent) || ContainsItemInDisendants(source, destination))
            {
                return;
            }

            // As in MoveBefore, each source and destination pairing goes to its own helper.
            if (destination is ElementIONodeViewModel)
            {
                if (source is ElementIONodeViewModel)
                {
                    ElementNodeMoveAfter((ElementIONodeViewModel)source, (ElementIONodeViewModel)destination);
                }
                else if (source is AttributeIONodeViewModel)
                {
                    AttributeNodeMoveAfter((AttributeIONodeViewModel)source, (ElementIONodeViewModel)destination);
                }
            }
            else if (destination is AttributeIONodeViewModel)
            {
                if (source is ElementIONodeViewModel)
                {
                    ElementNodeMoveAfter((ElementIONodeViewModel)source, (AttributeIONodeViewModel)destination);
                }
                else if (source is AttributeIONodeViewModel)
                {
                    AttributeNodeMoveAfter((AttributeIONodeViewModel)source, (AttributeIONodeViewModel)destination);
                }
            }

        }

        /// <summary>
        /// Accepts only element or attribute sources and an element destination. An attribute is
        /// refused when the destination already holds an attribute of the same name; an attribute
        /// dropped on its own parent matches itself, so it fails here too. Finally, a destination
        /// inside the source's subtree is refused.
        /// </summary>
        public bool CanMoveInto(MappingTreeNodeViewModel source, MappingTreeNodeViewModel destination)
        {
            if (!(source is ElementIONodeViewModel || source is AttributeIONodeViewModel))
            {
                return false;
            }

            if (!(destination is ElementIONodeViewModel))
            {
                return false;
            }

            if (source is AttributeIONodeViewModel)
            {
                // Enumerating a node yields its child nodes, so only direct children are compared.
                foreach (var destItem in destination)
                {
                    if (destItem is AttributeIONodeViewModel && ((AttributeIONodeViewModel)destItem).Name == ((AttributeIONodeViewModel)source).Name)
                    {
                        return false;
                    }
                }
            }

            // Moving a node into itself or into one of its descendants would detach the subtree
            // into its own branch.
            if (ContainsItemInDisendants(source, destination))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Routes the shared menu commands to this tree. Layout commands have no meaning here, so
        /// they are disabled.
        /// </summary>
        public void SetupCommands()
        {
            // Assigning DelegateTarget replaces whatever the shared command pointed at before, so
            // the menu follows whichever view last called SetupCommands.
            commandService.GetDelegateCommand(CommandKey.Copy).DelegateTarget = EditCommands.CopyCommand;
            commandService.GetDelegateCommand(CommandKey.Cut).DelegateTarget = EditCommands.CutCommand;
            commandService.GetDelegateCommand(CommandKey.Paste).DelegateTarget = EditCommands.PasteCommand;
            commandService.GetDelegateCommand(CommandKey.Delete).DelegateTarget = EditCommands.DeleteCommand;
            commandService.GetCommand(CommandKey.SelectAll).IsEnabled = false;
            commandService.GetDelegateCommand(CommandKey.Help).DelegateTarget = helpCommand;
            commandService.GetCommand(CommandKey.AlignLeft).IsEnabled = false;
            commandService.GetCommand(CommandKey.AdjustHorizontal).IsEnabled = false;
            commandService.GetCommand(CommandKey.AlignRight).IsEnabled = false;
            commandService.GetCommand(CommandKey.AlignTop).IsEnabled = false;
            commandService.GetCommand(CommandKey.AlignBottom).IsEnabled = false;
            commandService.GetCommand(CommandKey.AdjustVertical).IsEnabled = false;
        }

        /// <summary>
        /// Depth-first recursion over children. It returns true when targetNode is ancestorNode
        /// itself or anywhere below it; for a tree A &gt; B &gt; C, asking with (A, C) goes A, then
        /// B, then finds C.
        /// </summary>
        private bool ContainsItemInDisendants(MappingTreeNodeViewModel ancestorNode, MappingTreeNodeViewModel targetNode)
        {
            if (targetNode == ancestorNode)
            {
                return true;
            }

            foreach (var child in ancestorNode)
            {
                if (ContainsItemInDisendants(child, targetNode))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Element nodes are never refused here; only duplicate attribute names block a paste.
        /// </summary>
        private bool CanPaste(IONodeViewModel selectedNode, IONodeViewModel[] pastingNodes)
        {
            if (ContainsSameAttributeItem(selectedNode, pastingNodes))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each pasted attribute is compared by name against every attribute child of the target;
        /// pasted elements are not checked.
        /// </summary>
        private bool ContainsSameAttributeItem(IONodeViewModel selectedNode, IONodeViewModel[] pastingNodes)
        {
            foreach (var pastingNode in pastingNodes)
            {
                if (pastingNode is AttributeIONodeViewModel)
                {
                    foreach (IONodeViewModel copiedNode in selectedNode)
                    {
                        if (copiedNode is AttributeIONodeViewModel && pastingNode.Name.Equals(copiedNode.Name))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Walks up parent links until a SchemaNodeViewModel is reached and returns its schema; a
        /// node with no such ancestor gives null.
        /// </summary>
        private SchemaBaseModel GetSchameModel(MappingTreeNodeViewModel node)
        {
            if (node is SchemaNodeViewModel)
            {
                return ((SchemaNodeViewModel)node).Schema;
            }

            if (node.Parent != null)
            {
                return GetSchameModel(node.Parent);
            }

            return null;
        }

        /// <summary>
        /// A null schema counts as not editable, so nodes outside any schema node never allow
        /// edits.
        /// </summary>
        public bool CanEditSchema(MappingTreeNodeViewModel node)
        {
            var schemaModel = GetSchameModel(node);
            return schemaModel != null && schemaModel.CanEditSchema;            
        }

        #region Delete Command

        /// <summary>
        /// The delete runs from the dialog's Closed handler, not from this method, and only when
        /// Yes was chosen; any other option leaves the nodes in place. The nodes array is captured
        /// in the closure as it stood when the dialog opened.
        /// </summary>
        private void ConfirmAndDelete(MappingTreeNodeViewModel[] nodes)
        {
            int count = nodes.Length;
            Action deleteAction = () => Delete(nodes);
            if (count > 0)
            {
                var dialog = new ConfirmDialog(
                        MapperStrings.SchemaDeleteNodeTitle,
                        MapperStrings.SchemaDeleteNodeConfirmMessage
                );
                dialog.Closed += (s, e) =>
                {
                    if (e.Option == ConfirmDialogOption.Yes)
                    {
                        deleteAction();
                    }
                };
                dialog.Show(MainContentPanel);
            }
        }

        /// <summary>
        /// Removes the node's model from its parent element's Elements or Attributes list; a node
        /// without a parent, or whose parent is not an element node, is ignored.
        /// </summary>
        private void DeleteItem(MappingTreeNodeViewModel node)
        {
            var parentNode = node.Parent;
            if (parentNode != null && parentNode is ElementIONodeViewModel)
            {
                var element = (ElementIONodeViewModel)parentNode;
                if (node is ElementIONodeViewModel)
                {
                    var elementNode = (ElementIONodeViewModel)node;
                    element.SchemaElementModel.Elements.Remove(elementNode.SchemaElementModel);
                }
                else if (node is AttributeIONodeViewModel)
                {
                    var attributeNode = (AttributeIONodeViewModel)node;
                    element.SchemaElementModel.Attributes.Remove(attributeNode.SchemaAttributeModel);
                }
            }
        }
        #endregion

        #region Move Model Elements

        /// <summary>
        /// index -1 appends; any other value inserts at that position in the destination list as it
        /// stands after the source has been removed.
        /// </summary>
        private void ElementNodeMoveInto(ElementIONodeViewModel srcElement, ElementIONodeViewModel destElement, int index = -1)
        {
            // The links are gathered before the model is detached and re-added by Dispose once it
            // has been attached again. Because Dispose runs as the using block ends, this also
            // happens when the move throws.
            using (new LinkRestore(srcElement.SchemaElementModel, factory.InputOutput))
            {
                var parentElement = srcElement.SchemaElementModel.ParentElement;
                parentElement.Elements.Remove(srcElement.SchemaElementModel);

                if (index >= 0)
                {
                    destElement.SchemaElementModel.Elements.Insert(index, srcElement.SchemaElementModel);
                }
                else
                {
                    destElement.SchemaElementModel.Elements.Add(srcElement.SchemaElementModel);
                }
            }
        }
        
        private void AttributeNodeMoveInto(AttributeIONodeViewModel srcAttribute, ElementIONodeViewModel destElement, int index = -1)
        {
            using (new LinkRestore(srcAttribute.SchemaAttributeModel, factory.InputOutput))
            {
                var parentElement = srcAttribute.SchemaAttributeModel.ParentElement;
                parentElement.Attributes.Remove(srcAttribute.SchemaAttributeModel);

                if (index >= 0)
                {
                    destElement.SchemaElementModel.Attributes.Insert(index, srcAttribute.SchemaAttributeModel);
                }
                else
                {
                    destElement.SchemaElementModel.Attributes.Add(srcAttribute.SchemaAttributeModel);
                }
            }
        }

        /// <summary>
        /// When the destination is expanded and has children, "after" means its first child, so the
        /// source goes in at index 0. Otherwise it becomes the next sibling. The index is taken
        /// after the removal: for [A, B, C], moving A after B leaves [B, C], IndexOf(B) + 1 = 1,
        /// giving [B, A, C].
        /// </summary>
        private void ElementNodeMoveAfter(ElementIONodeViewModel srcElement, ElementIONodeViewModel destElement)
        {
            if (destElement.IsExpanded && destElement.Children.Count > 0)
            {
                ElementNodeMoveInto(srcElement, destElement, 0);
            }
            else
            {

                using (new LinkRestore(srcElement.SchemaElementModel, factory.InputOutput))
                {
                    var parentElement = srcElement.SchemaElementModel.ParentElement;
                    parentElement.Elements.Remove(srcElement.SchemaElementModel);

                    var destParentElement = destElement.SchemaElementModel.ParentElement;
                    var destIndex = destParentElement.Elements.IndexOf(destElement.SchemaElementModel) + 1;
                    // When destIndex is not below the child count of the destination's parent view
                    // node, the model is appended instead.
                    if (destIndex < destElement.Parent.Children.Count)
                    {
                        destParentElement.Elements.Insert(destIndex, srcElement.SchemaElementModel);
                    }
                    else
                    {
                        destParentElement.Elements.Add(srcElement.SchemaElementModel);
                    }    
                }

            }
        }
        
        /// <summary>
        /// An element dropped after an attribute becomes the first child element of that
        /// attribute's parent; MoveAfter has already checked that this parent is an element node.
        /// </summary>
        private void ElementNodeMoveAfter(ElementIONodeViewModel srcElement, AttributeIONodeViewModel destAttribute)
        {
            ElementNodeMoveInto(srcElement, (ElementIONodeViewModel)destAttribute.Parent, 0);            
        }
        
        /// <summary>
        /// The index is found after the removal. For [a, b, c], moving a after b leaves [b, c], and
        /// inserting at IndexOf(b) + 1 = 1 gives [b, a, c].
        /// </summary>
        private void AttributeNodeMoveAfter(AttributeIONodeViewModel srcAttribute, AttributeIONodeViewModel destAttribute)
        {
            using (new LinkRestore(srcAttribute.SchemaAttributeModel, factory.InputOutput))
            {
                var parentElement = srcAttribute.SchemaAttributeModel.ParentElement;
                parentElement.Attributes.Remove(srcAttribute.SchemaAttributeModel);

                var destParentElement = destAttribute.SchemaAttributeModel.ParentElement;
                var destIndex = destParentElement.Attributes.IndexOf(destAttribute.SchemaAttributeModel) + 1;
                destParentElement.Attributes.Insert(destIndex, srcAttribute.SchemaAttributeModel);
            }
        }
        
        /// <summary>
        /// An expanded destination with children takes the attribute as its first attribute;
        /// otherwise the attribute is appended to the destination's parent.
        /// </summary>
        private void AttributeNodeMoveAfter(AttributeIONodeViewModel srcAttribute, ElementIONodeViewModel destElement)
        {
            if (destElement.IsExpanded && destElement.Children.Count > 0)
            {
                AttributeNodeMoveInto(srcAttribute, destElement, 0);
            }
            else
            {
                AttributeNodeMoveInto(srcAttribute, (ElementIONodeViewModel)destElement.Parent);
            }
        }

        /// <summary>
        /// The index is taken after the removal. For [A, B, C], moving C before A leaves [A, B],
        /// and inserting at IndexOf(A) = 0 gives [C, A, B].
        /// </summary>
        private void ElementNodeMoveBefore(ElementIONodeViewModel srcElement, ElementIONodeViewModel destElement)
        {
            using (new LinkRestore(srcElement.SchemaElementModel, factory.InputOutput))
            {
                var parentElement = srcElement.SchemaElementModel.ParentElement;
                parentElement.Elements.Remove(srcElement.SchemaElementModel);

                var destParentElement = destElement.SchemaElementModel.ParentElement;
                var destIndex = destParentElement.Elements.IndexOf(destElement.SchemaElementModel);
                destParentElement.Elements.Insert(destIndex, srcElement.SchemaElementModel);
            }
        }
        
        /// <summary>
        /// Elements and attributes are kept in separate lists, so "before an attribute" has no
        /// place among the elements; the element goes first among the parent's elements.
        /// </summary>
        private void ElementNodeMoveBefore(ElementIONodeViewModel srcElement, AttributeIONodeViewModel destAttribute)
        {
            ElementNodeMoveInto(srcElement, (ElementIONodeViewModel)destAttribute.Parent, 0);
        }
        
        /// <summary>
        /// Same remove-then-insert order as the element form; moving c before a in [a, b, c] leaves
        /// [a, b] and inserts at 0, giving [c, a, b].
        /// </summary>
        private void AttributeNodeMoveBefore(AttributeIONodeViewModel srcAttribute, AttributeIONodeViewModel destAttribute)
        {
            using (new LinkRestore(srcAttribute.SchemaAttributeModel, factory.InputOutput))
            {
                var parentElement = srcAttribute.SchemaAttributeModel.ParentElement;
                parentElement.Attributes.Remove(srcAttribute.SchemaAttributeModel);

                var destParentElement = destAttribute.SchemaAttributeModel.ParentElement;
                var destIndex = destParentElement.Attributes.IndexOf(destAttribute.SchemaAttributeModel);
                destParentElement.Attributes.Insert(destIndex, srcAttribute.SchemaAttributeModel);
            }
        }
        
        /// <summary>
        /// An attribute dropped before an element is appended to the attributes of that element's
        /// parent.
        /// </summary>
        private void AttributeNodeMoveBefore(AttributeIONodeViewModel srcAttribute, ElementIONodeViewModel destElement)
        {
            AttributeNodeMoveInto(srcAttribute, (ElementIONodeViewModel)destElement.Parent);
        }

        #endregion

        /// <summary>
        /// Records the mapping links that touch a moved model or anything beneath it. Dispose adds
        /// them back through each link's MappingDocumentModel. On the input side these are the
        /// OutputLinks of each InputSource; on the output side they are the input links of each
        /// OutputTarget.
        /// </summary>
        private class LinkRestore : IDisposable
        {
            private readonly List<LinkModel> links = new List<LinkModel>();

            /// <summary>
            /// The element is passed as both the InputSource and the OutputTarget; only the one
            /// matching the side is used.
            /// </summary>
            public LinkRestore(SchemaElementModel element, MappingIOModel.InputOutput inputOutput)
                : this(element, element, inputOutput)
            {
            }

            public LinkRestore(SchemaAttributeModel attribute, MappingIOModel.InputOutput inputOutput)
                : this(attribute, attribute, inputOutput)
            {
            }

            private LinkRestore(InputSource inputSource, OutputTarget outputTarget, MappingIOModel.InputOutput inputOutput)
            {
                switch (inputOutput)
                {
                    case MappingIOModel.InputOutput.Input:
                        CollectOutputLinks(inputSource);
                        break;
                    case MappingIOModel.InputOutput.Output:
                        CollectInputLinks(outputTarget);
                        break;
                    default:
                        // Any other side value throws in the constructor, which runs before the
                        // using block starts, so no model is moved.
                        throw new InvalidOperationException("InputOutput must be Input or Output: " + inputOutput);
                }
            }

            /// <summary>
            /// The node's own links are gathered first, then those of each attribute and each child
            /// element, recursively, so the whole subtree is covered.
            /// </summary>
            private void CollectOutputLinks(InputSource inputSource)
            {
                links.AddRange(inputSource.OutputLinks);

                if (inputSource is SchemaElementModel)
                {
                    var element = (SchemaElementModel)inputSource;
                    foreach (var attribute in element.Attributes)
                    {
                        CollectOutputLinks(attribute);
                    }

                    foreach (var childElement in element.Elements)
                    {
                        CollectOutputLinks(childElement);
                    }
                }
            }

            private void CollectInputLinks(OutputTarget outputTarget)
            {
                // Links are read by slot index; null slots are skipped, so only links that are
                // present are recorded.
                for (int index = 0; index < outputTarget.InputLinkCount; index++)
                {
                    var link = outputTarget.GetInputLink(index);
                    if (link != null)
                    {
                        links.Add(link);
                    }
                }

                if (outputTarget is SchemaElementModel)
                {
                    var element = (SchemaElementModel)outputTarget;
                    foreach (var attribute in element.Attributes)
                    {
                        CollectInputLinks(attribute);
                    }

                    foreach (var childElement in element.Elements)
                    {
                        CollectInputLinks(childElement);
                    }
                }
            }

            /// <summary>
            /// Each link is re-added with its original input source, output target, connector index
            /// and layer name.
            /// </summary>
            public void Dispose()
            {
                foreach (var link in links)
                {
                    link.MappingDocumentModel.AddLink(link.InputSource, link.OutputTarget, link.ConnectorIndex, link.LayerName);
                }
            }
        }
    }
}
