/*
 * View model for an editor that holds two linked trees, a structured tree and a format tree. It
 * loads them from a TreeProperty through ModelSerializer and writes them back with
 * CreateTreeProperty. Drops, pastes and removals change the nodes, carry changes across linked
 * fields with UpdateLink, then raise Updated. Dialogs are never opened here: each Show method and
 * each menu command raises an event for the view to handle. Copy or Cut fills the clipboardNode
 * and pasteAction state that PasteTo later reads. The root accessors index element 0 of the node
 * arrays, so Initialize must run first.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using ICommand = System.Windows.Input.ICommand;

#endregion

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
	public class StructuredWriteViewModel : IWizardViewModel, INotifyPropertyChanged
	{
		/// <summary>
		/// Each Show method raises its event only when a handler is attached, so with no subscriber
		/// the call does nothing.
		/// </summary>
		public event EventHandler<Framework.Util.EventArgs<ITreeNode>> EditDialogRequested;
		public event EventHandler<Framework.Util.EventArgs<IRootNode>> NewGroupDialogRequested;
		public event EventHandler<Framework.Util.EventArgs<IRecordContainer>> NewRecordDialogRequested;
		public event EventHandler<Framework.Util.EventArgs<IFieldContainer>> NewFieldDialogRequested;
		public event EventHandler<Framework.Util.EventArgs<ITreeNode>> DeleteConfDialogRequested;
		public event EventHandler<Framework.Util.EventArgs<ITreeNode>> ClipboardChanged;
		public event EventHandler ImportDialogRequested;
		public event EventHandler ExportDialogRequested;
		public event EventHandler Updated;
		public event PropertyChangedEventHandler PropertyChanged;

		private readonly StructuredTextType structuredTextType;
		private readonly ModelSerializer serializer;

		private readonly ICommand importCommand;
		private readonly ICommand exportCommand;

		private SelectedNodeInfo selectedFormatNode;
		private SelectedNodeInfo selectedStructuredNode;
		private string header;
		private ITreeNode[] structuredNodes;
		private ITreeNode[] formatNodes;

		/// <summary>
		/// Tells PasteTo whether to clone clipboardNode or move it. After a copy the node stays on
		/// the clipboard for repeated pastes; a cut paste clears it.
		/// </summary>
		private PasteAction pasteAction;
		private ITreeNode clipboardNode;

		/// <summary>
		/// The serializer must exist before Initialize, which uses it to deserialize. The commands
		/// are built last.
		/// </summary>
		public StructuredWriteViewModel(TreeProperty treeProperty, StructuredTextType structuredTextType)
		{
			this.structuredTextType = structuredTextType;
			serializer = new ModelSerializer(structuredTextType);
			Header = StructuredTextUtil.GetHeader(structuredTextType);
			Initialize(treeProperty);
			importCommand = CreateImportCommand();
			exportCommand = CreateExportCommand();
		}

		/// <summary>
		/// Replaces both selection infos and both node arrays, so it can be called again to reload
		/// from another TreeProperty. The setters raise PropertyChanged so bound views refresh.
		/// </summary>
		public void Initialize(TreeProperty treeProperty)
		{
			SelectedStructuredNode = new SelectedNodeInfo(structuredTextType, TreeType.Structured, OperationMode, SelectedNodeInfo.NAME_PATH);
			SelectedFormatNode = new SelectedNodeInfo(structuredTextType, TreeType.Format, OperationMode, SelectedNodeInfo.NAME_INPUT);

			ModelSerializer.WizardModel wizardModel = serializer.Deserialize(treeProperty);
			StructuredNodes = wizardModel.StructuredNodes;
			FormatNodes = wizardModel.FormatNodes;
		}

		/// <summary>
		/// For a structured field not created as Constant, the dialog gets the format field under
		/// FormatRoot with the same LinkId. Editing a linked field therefore edits its format
		/// field; any other node is passed through unchanged.
		/// </summary>
		public void ShowEditDialog(ITreeNode node)
		{
			ITreeNode showTarget = null;
			if (node.TreeType == TreeType.Structured && node is StructuredField)
			{
				StructuredField field = (StructuredField)node;
				showTarget = (field.CreatedAs == CreatedAs.Constant) ? node : StructuredTextUtil.GetField(FormatRoot, field.LinkId);
			}
			else
			{
				showTarget = node;
			}

			if (EditDialogRequested != null)
			{
				EditDialogRequested(this, new Framework.Util.EventArgs<ITreeNode>(showTarget));
			}
		}

		public void ShowNewGroupDialog(IRootNode parent)
		{
			if (NewGroupDialogRequested != null)
			{
				NewGroupDialogRequested(this, new Framework.Util.EventArgs<IRootNode>(parent));
			}
		}

		public void ShowNewRecordDialog(IRecordContainer parent)
		{
			if (NewRecordDialogRequested != null)
			{
				NewRecordDialogRequested(this, new Framework.Util.EventArgs<IRecordContainer>(parent));
			}
		}

		public void ShowNewFieldDialog(IFieldContainer parent)
		{
			if (NewFieldDialogRequested != null)
			{
				NewFieldDialogRequested(this, new Framework.Util.EventArgs<IFieldContainer>(parent));
			}
		}

		public void ShowDeleteConfDialog(ITreeNode node)
		{
			if (DeleteConfDialogRequested != null)
			{
				DeleteConfDialogRequested(this, new Framework.Util.EventArgs<ITreeNode>(node));
			}
		}

		/// <summary>
		/// A null node is ignored. A TreeType other than Structured or Format throws
		/// ArgumentException.
		/// </summary>
		public void ResetSelectedNodeInfo(ITreeNode node)
		{
			if (node != null)
			{
				switch (node.TreeType)
				{
					case TreeType.Structured:
						selectedStructuredNode.Reset(node);
						break;

					case TreeType.Format:
						selectedFormatNode.Reset(node);
						break;

					default:
						throw new ArgumentException(string.Format("Unknown TreeType: {0}", node.TreeType));
				}
			}
		}

		/// <summary>
		/// For a format node, each link that GetLinks finds between it and StructuredRoot has its
		/// Dst updated from its Src. For a structured node, each non-Constant descendant field
		/// copies its Path onto the format field with its LinkId, and fields without such a format
		/// field are skipped. Both selections are then reset and Updated is raised.
		/// </summary>
		public void UpdateLink(ITreeNode node)
		{
			if (node.TreeType == TreeType.Format)
			{
				foreach (Link link in StructuredTextUtil.GetLinks(node, StructuredRoot))
				{
					link.Dst.Update(link.Src);
				}
			}
			else
			{
				foreach (StructuredField structuredField in StructuredTextUtil.GetDescendantFields(node))
				{
					if (structuredField.CreatedAs != CreatedAs.Constant)
					{
						StructuredField formatField = StructuredTextUtil.GetField(FormatRoot, structuredField.LinkId);
						if (formatField != null)
						{
							formatField.Path = structuredField.Path;
						}
					}
				}
			}

			selectedFormatNode.Reset();
			selectedStructuredNode.Reset();

			OnUpdated();
		}

		/// <summary>
		/// The move happens only when the matching CanMove check allows it, but Updated is raised
		/// in every case, even when nothing moved.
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
						MoveBefore(source, target);
					}
					break;

				case DropPosition.Into:
					if (StructuredTextUtil.CanMoveInto(source, target, OperationMode))
					{
						MoveInto(source, target);
					}
					break;

				case DropPosition.After:
					if (StructuredTextUtil.CanMoveAfter(source, target, OperationMode))
					{
						MoveAfter(source, target);
					}
					break;
			}

			OnUpdated();
		}

		/// <summary>
		/// A removed format node also takes every linked structured field with it, and the
		/// structured selection then falls back to the root.
		/// </summary>
		public void Remove(ITreeNode node)
		{
			Assert.NotNull(node, "ITreeNode");

			node.Parent.Remove(node);
			StructuredTextUtil.ExpandAndSelect(node.Parent);
			ResetSelectedNodeInfo(node.Parent);

			if (node.TreeType == TreeType.Format)
			{
				foreach (Link link in StructuredTextUtil.GetLinks(node, StructuredRoot))
				{
					link.Dst.Parent.Remove(link.Dst);
				}
				ResetSelectedNodeInfo(StructuredRoot);
			}

			OnUpdated();
		}

		/// <summary>
		/// Only the reference is stored; the clone is made at paste time, so changes made to the
		/// node before PasteTo appear in the pasted copy.
		/// </summary>
		public void Copy(ITreeNode node)
		{
			Assert.NotNull(node, "ITreeNode");

			clipboardNode = node;
			pasteAction = PasteAction.Copy;
			OnClipboardChanged();
		}

		public void Cut(ITreeNode node)
		{
			Assert.NotNull(node, "ITreeNode");

			clipboardNode = node;
			pasteAction = PasteAction.Cut;
			OnClipboardChanged();
		}

		/// <summary>
		/// Nothing happens, and no event is raised, unless the clipboard holds a node of the
		/// target's tree type that CanMoveInto accepts. A cut node can be pasted only once.
		/// </summary>
		public void PasteTo(ITreeNode target)
		{
			Assert.NotNull(target, "Target");

			if ((clipboardNode != null) && (clipboardNode.TreeType == target.TreeType) && StructuredTextUtil.CanMoveInto(clipboardNode, target, OperationMode))
			{
				switch (pasteAction)
				{
					case PasteAction.Copy:
						MoveInto(CloneForCopy(clipboardNode), target);
						break;

					case PasteAction.Cut:
						MoveInto(clipboardNode, target);
						clipboardNode = null;
						break;
				}
				OnClipboardChanged();
				OnUpdated();
			}
		}

		/// <summary>
		/// The inverse of the Deserialize call in Initialize, built from the two current roots.
		/// </summary>
		public TreeProperty CreateTreeProperty()
		{
			return serializer.Serialize(StructuredRoot, FormatRoot);
		}

		#region Accessor

		public StructuredTextType StructuredTextType
		{
			get { return structuredTextType; }
		}

		/// <summary>
		/// Always Write; this value is passed to every move check and to both SelectedNodeInfo
		/// instances.
		/// </summary>
		public OperationMode OperationMode
		{
			get { return OperationMode.Write; }
		}

		public SelectedNodeInfo SelectedStructuredNode
		{
			get { return selectedStructuredNode; }
			set
			{
				selectedStructuredNode = value;
				OnPropertyChanged("SelectedStructuredNode");
			}
		}

		public SelectedNodeInfo SelectedFormatNode
		{
			get { return selectedFormatNode; }
			set
			{
				selectedFormatNode = value;
				OnPropertyChanged("SelectedFormatNode");
			}
		}

		public string Header
		{
			get { return header; }
			set
			{
				header = value;
				OnPropertyChanged("Header");
			}
		}

		public ITreeNode[] StructuredNodes
		{
			get { return structuredNodes; }
			set
			{
				structuredNodes = value;
				OnPropertyChanged("StructuredNodes");
			}
		}

		public StructuredRoot StructuredRoot
		{
			// Throws if the array is empty or its first element is not a StructuredRoot.
			get { return (StructuredRoot)StructuredNodes[0]; }
		}

		public ITreeNode[] FormatNodes
		{
			get { return formatNodes; }
			set
			{
				formatNodes = value;
				OnPropertyChanged("FormatNodes");
			}
		}

		public FormatRoot FormatRoot
		{
			get { return (FormatRoot)FormatNodes[0]; }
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

		#region Private Method

		/// <summary>
		/// Format nodes are cloned as they are. In a structured clone, every descendant field is
		/// set to Constant, so the copy is not treated as linked to format fields and UpdateLink
		/// skips it.
		/// </summary>
		private ITreeNode CloneForCopy(ITreeNode node)
		{
			if (node.TreeType == TreeType.Format)
			{
				return node.Clone();
			}
			ITreeNode structuredClone = node.Clone();
			foreach (StructuredField field in StructuredTextUtil.GetDescendantFields(structuredClone))
			{
				field.CreatedAs = CreatedAs.Constant;
			}
			return structuredClone;
		}

		/// <summary>
		/// GetMoveAction picks between Link and Reorder. Link requires a StructuredField source: a
		/// clone that keeps the source LinkId goes in front of the target, and the source stays
		/// where it was.
		/// </summary>
		private void MoveBefore(ITreeNode source, ITreeNode target)
		{
			int index = 0;
			switch (StructuredTextUtil.GetMoveAction(source, target, OperationMode))
			{
				case MoveAction.Link:
					{
						StructuredField sourceField = (StructuredField)source;
						StructuredField clone = (StructuredField)sourceField.Clone();
						clone.LinkId = sourceField.LinkId;
						index = target.Parent.IndexOf(target);
						target.Parent.Insert(index, clone);
						UpdateLink(clone);
						StructuredTextUtil.ExpandAndSelect(clone);
						break;
					}
				case MoveAction.Reorder:
					{
						// Removing the source before reading the target's index matters when both
						// share a parent. Moving A before C in [A,B,C] gives [B,C], C at 1, then
						// [B,A,C]; reading the index first would give 2 and [B,C,A].
						source.Parent.Remove(source);
						index = target.Parent.IndexOf(target);
						target.Parent.Insert(index, source);
						UpdateLink(source);
						StructuredTextUtil.ExpandAndSelect(source);
						break;
					}
			}
		}

		/// <summary>
		/// Same Link and Reorder split as MoveBefore, except the node is appended as the target's
		/// last child.
		/// </summary>
		private void MoveInto(ITreeNode source, ITreeNode target)
		{
			MoveAction moveAction = StructuredTextUtil.GetMoveAction(source, target, OperationMode);
			switch (moveAction)
			{
				case MoveAction.Link:
					{
						StructuredField sourceField = (StructuredField)source;
						StructuredField clone = (StructuredField)sourceField.Clone();
						clone.LinkId = sourceField.LinkId;
						target.Add(clone);
						UpdateLink(clone);
						StructuredTextUtil.ExpandAndSelect(clone);
						break;
					}
				case MoveAction.Reorder:
					{
						source.Parent.Remove(source);
						target.Add(source);
						UpdateLink(source);
						StructuredTextUtil.ExpandAndSelect(source);
						break;
					}
			}
		}

		/// <summary>
		/// Mirrors MoveBefore but inserts at the target index plus one.
		/// </summary>
		private void MoveAfter(ITreeNode source, ITreeNode target)
		{
			int index = 0;
			switch (StructuredTextUtil.GetMoveAction(source, target, OperationMode))
			{
				case MoveAction.Link:
					{
						StructuredField sourceField = (StructuredField)source;
						StructuredField clone = (StructuredField)sourceField.Clone();
						clone.LinkId = sourceField.LinkId;
						index = target.Parent.IndexOf(target);
						target.Parent.Insert(index + 1, clone);
						UpdateLink(clone);
						StructuredTextUtil.ExpandAndSelect(clone);
						break;
					}
				case MoveAction.Reorder:
					{
						// Example: moving A after B in [A,B,C] removes A to give [B,C]; B is at 0,
						// so A is inserted at 1, giving [B,A,C].
						source.Parent.Remove(source);
						index = target.Parent.IndexOf(target);
						target.Parent.Insert(index + 1, source);
						UpdateLink(source);
						StructuredTextUtil.ExpandAndSelect(source);
						break;
					}
			}
		}

		/// <summary>
		/// Sends the current clipboardNode, which is null after a cut paste, so listeners can tell
		/// when nothing is left to paste.
		/// </summary>
		private void OnClipboardChanged()
		{
			if (ClipboardChanged != null)
			{
				ClipboardChanged(this, new Framework.Util.EventArgs<ITreeNode>(clipboardNode));
			}
		}

		private void OnUpdated()
		{
			if (Updated != null)
			{
				Updated(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The name must match the property name exactly, or bound views will not refresh.
		/// </summary>
		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// The command does no import itself; executing it only raises ImportDialogRequested for
		/// the view to handle.
		/// </summary>
		private ICommand CreateImportCommand()
		{
			MenuCommand menuCommand = new MenuCommand
										  {
											  Label = StructuredTextStrings.ImportStructureCommand
										  };

			menuCommand.ExecuteInvoked += (s, e) =>
											  {
												  if (ImportDialogRequested != null)
												  {
													  ImportDialogRequested(this, EventArgs.Empty);
												  }
											  };
			return menuCommand;
		}

		/// <summary>
		/// Like the import command, executing this one only raises ExportDialogRequested.
		/// </summary>
		private ICommand CreateExportCommand()
		{
			MenuCommand menuCommand = new MenuCommand
										  {
											  Label = StructuredTextStrings.ExportStructureCommand
										  };

			menuCommand.ExecuteInvoked += (s, e) =>
											  {
												  if (ExportDialogRequested != null)
												  {
													  ExportDialogRequested(this, EventArgs.Empty);
												  }
											  };
			return menuCommand;
		}

		#endregion
	}
}
