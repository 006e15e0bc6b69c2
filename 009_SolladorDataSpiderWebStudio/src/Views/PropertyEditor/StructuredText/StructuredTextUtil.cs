/*
 * Static helpers for a property editor that edits trees of groups, records and fields, in both
 * structured and format trees. They provide localized wizard, delete-dialog and padding texts
 * chosen by node kind or mode. They also build slash-joined paths, name and validate new children,
 * and lay out fixed-length start points. For drag and drop, the three CanMove methods first ask
 * GetMoveAction whether a move is a link across trees, a reorder within one tree, or not allowed,
 * and then check the kind of the target or of its parent. Links are paired by matching LinkId over
 * the fields that CollectDescendantFields gathers recursively.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
  public static class StructuredTextUtil
  {
    /// <summary>Path separator</summary>
    public const String SLASH = "/";

    /// <summary>
    /// Returns the wizard header for a text type; any enum value other than FixedLength or
    /// VariableLength throws ArgumentException.
    /// </summary>
    public static String GetHeader(StructuredTextType type)
    {
      switch (type)
      {
        case StructuredTextType.FixedLength:
          return Resources.PropertyEditor.StructuredText.StructuredTextStrings.FixedLengthWizardHeader;
        case StructuredTextType.VariableLength:
          return Resources.PropertyEditor.StructuredText.StructuredTextStrings.VariableLengthWizardHeader;
        default:
          throw new ArgumentException(String.Format("unknown StructuredTextType: {0}", type));
      }
    }

    /// <summary>
    /// Chooses the header by testing the node for group, then record, then field; a node of any
    /// other kind throws ArgumentException.
    /// </summary>
    public static String GetDeleteConfHeader(ITreeNode node)
    {
      Assert.NotNull(node, "ITreeNode");
      //* Group
      if (node is StructuredGroup)
        return Resources.PropertyEditor.StructuredText.StructuredTextStrings.DeleteGroupDialogHeader;
      //* Record
      if (node is StructuredRecord)
        return Resources.PropertyEditor.StructuredText.StructuredTextStrings.DeleteRecordDialogHeader;
      //* Field
      if (node is StructuredField)
        return Resources.PropertyEditor.StructuredText.StructuredTextStrings.DeleteFieldDialogHeader;
      throw new ArgumentException(String.Format("Unexpected ITreeNode instance: {0}", node.GetType().FullName));
    }

    /// <summary>
    /// Uses the same kind dispatch as GetDeleteConfHeader, formatting the node's Name into the
    /// chosen message.
    /// </summary>
    public static String GetDeleteConfMessage(ITreeNode node)
    {
      Assert.NotNull(node, "ITreeNode");
      //* Group
      if (node is StructuredGroup)
        return String.Format(Resources.PropertyEditor.StructuredText.StructuredTextStrings.DeleteGroupDialogMessage, node.Name);
      //* Record
      if (node is StructuredRecord)
        return String.Format(Resources.PropertyEditor.StructuredText.StructuredTextStrings.DeleteRecordDialogMessage, node.Name);
      //* Field
      if (node is StructuredField)
        return String.Format(Resources.PropertyEditor.StructuredText.StructuredTextStrings.DeleteFieldDialogMessage, node.Name);
      throw new ArgumentException(String.Format("Unexpected ITreeNode instance: {0}", node.GetType().FullName));
    }

    public static String CreatePath(ITreeNode node)
    {
      Assert.NotNull(node, "ITreeNode");
      List<String> names = new List<String>();
      // Climbs the Parent chain until null, skipping root nodes, so names are collected leaf first
      // and must be reversed. For root > G1 > R1 > F1 this gives "/G1/R1/F1"; a root node alone
      // gives an empty string.
      while (node != null)
      {
        if (!(node is IRootNode))
          names.Add(node.Name);
        node = node.Parent;
      }
      names.Reverse();
      StringBuilder sb = new StringBuilder();
      foreach (String s in names)
      {
        sb.Append(SLASH).Append(s);
      }
      return sb.ToString();
    }

    /// <summary>
    /// Collects the direct children's names in child order; NewName passes these to NamingManager.
    /// </summary>
    public static String[] GetChildNames(ITreeNode node)
    {
      Assert.NotNull(node, "ITreeNode");
      List<String> names = new List<String>();
      foreach (ITreeNode childNode in node.Children)
      {
        names.Add(childNode.Name);
      }
      return names.ToArray();
    }

    public static String NewName(ITreeNode parent, ITreeNode child)
    {
      // While the parent is not yet initialized, the child's own name is kept unchanged. Otherwise
      // NamingManager receives the parent's current child names together with the child's name.
      if (!parent.IsInitialized)
        return child.Name;
      return new NamingManager(GetChildNames(parent)).NewName(child.Name);
    }

    public static void ValidateNoDuplicateSiblingName(ITreeNode node, String newName)
    {
      Assert.NotNull(node, "ITreeNode");
      Assert.NotNull(newName, "New Name");
      Assert.NotNull(node.Parent, "node.Parent");
      foreach (ITreeNode childNode in node.Parent.Children)
      {
        // Throws only when some sibling already has newName and the node is not already called
        // that, so renaming a node to its current name passes. The node must have a parent.
        if (childNode.Name == newName && node.Name != newName)
          throw new ValidationException(Resources.PropertyEditor.StructuredText.StructuredTextStrings.DuplicateNameErrorMessage);
      }
    }

    public static Int32 GetNewStartPoint(IFieldContainer fieldContainer)
    {
      Int32 newStartPoint = 0;
      // Each child must be a StructuredField, because the typed foreach casts every element. With
      // lengths 5 and 3 the new start point is 8, just past the last field.
      foreach (StructuredField childField in fieldContainer.Children)
      {
        newStartPoint += childField.Length;
      }
      return newStartPoint;
    }

    public static void ResetStartPoint(IFieldContainer fieldContainer)
    {
      // Only fixed-length containers are laid out; variable-length containers keep their start
      // points.
      if (fieldContainer.StructuredTextType == StructuredTextType.FixedLength)
      {
        Int32 startPoint = 0;
        foreach (StructuredField field in fieldContainer.Children)
        {
          // Packs the fields end to end from 0 in child order, so lengths 5, 3 and 2 give start
          // points 0, 5 and 8.
          field.StartPoint = startPoint;
          startPoint += field.Length;
        }
      }
    }

    public static String GetPaddingLabel(OperationMode operationMode)
    {
      // Read mode labels the character as one to suppress; Write mode labels it as padding. Any
      // other mode throws.
      switch (operationMode)
      {
        case OperationMode.Read:
          return Resources.PropertyEditor.StructuredText.StructuredTextStrings.SuppressCharLabel;
        case OperationMode.Write:
          return Resources.PropertyEditor.StructuredText.StructuredTextStrings.PaddingCharLabel;
        default:
          throw new ArgumentException(String.Format("unknown OperationMode: {0}", operationMode));
      }
    }

    public static void ExpandAndSelect(ITreeNode node)
    {
      Assert.NotNull(node, "ITreeNode");
      // Queues the change on the UI dispatcher, so the node is expanded and selected later rather
      // than before this method returns.
      System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
      {
        node.IsExpanded = true;
        node.IsSelected = true;
      });
    }

    public static Boolean CanMoveBefore(ITreeNode source, ITreeNode target, OperationMode operationMode)
    {
      // No node can be placed before a root.
      if (target is IRootNode)
        return false;

      switch (GetMoveAction(source, target, operationMode))
      {
        case MoveAction.NotAllowed:
          return false;
        case MoveAction.Link:
          // A cross-tree link beside a target is allowed only for a field dropped next to another
          // child of a field container.
          if (source is StructuredField && target.Parent is IFieldContainer) { return true; }
          break;
        case MoveAction.Reorder:
          // A reorder checks the target's parent: groups go under a StructuredRoot, records under
          // a record container, and fields under a field container.
          if ((source is StructuredGroup && target.Parent is StructuredRoot) ||
              (source is StructuredRecord && target.Parent is IRecordContainer) ||
              (source is StructuredField && target.Parent is IFieldContainer)) { return true; }
          break;
      }
      return false;
    }

    public static Boolean CanMoveInto(ITreeNode source, ITreeNode target, OperationMode operationMode)
    {
      switch (GetMoveAction(source, target, operationMode))
      {
        case MoveAction.NotAllowed:
          return false;
        case MoveAction.Link:
          // Dropping into a target checks the target itself. Groups and records may be linked only
          // into a FormatRoot.
          if ((source is StructuredGroup && target is FormatRoot) ||
              (source is StructuredRecord && target is FormatRoot) ||
              (source is StructuredField && target is IFieldContainer)) { return true; }
          break;
        case MoveAction.Reorder:
          if ((source is StructuredGroup && target is StructuredRoot) ||
              (source is StructuredRecord && target is IRecordContainer) ||
              (source is StructuredField && target is IFieldContainer)) { return true; }
          break;
      }
      return false;
    }

    public static Boolean CanMoveAfter(ITreeNode source, ITreeNode target, OperationMode operationMode)
    {
      // Uses the same rules as CanMoveBefore, since placing after a sibling needs the same parent.
      if (target is IRootNode)
        return false;

      switch (GetMoveAction(source, target, operationMode))
      {
        case MoveAction.NotAllowed:
          return false;
        case MoveAction.Link:
          if (source is StructuredField && target.Parent is IFieldContainer) { return true; }
          break;
        case MoveAction.Reorder:
          if ((source is StructuredGroup && target.Parent is StructuredRoot) ||
              (source is StructuredRecord && target.Parent is IRecordContainer) ||
              (source is StructuredField && target.Parent is IFieldContainer)) { return true; }
          break;
      }
      return false;
    }

    public static MoveAction GetMoveAction(ITreeNode source, ITreeNode target, OperationMode operationMode)
    {
      // * multi StructuredRoots
      if (source.TreeType != target.TreeType)
      {
        // Nodes from different trees can only be linked. In Read mode the source must not come
        // from the format tree, and in Write mode it must not come from the structured tree. Any
        // other mode falls through to the checks below.
        switch (operationMode)
        {
          case OperationMode.Read:
            if (source.TreeType == TreeType.Format)
            {
              return MoveAction.NotAllowed;
            }
            return MoveAction.Link;
          case OperationMode.Write:
            if (source.TreeType == TreeType.Structured)
            {
              return MoveAction.NotAllowed;
            }
            return MoveAction.Link;
        }
      }
      // * write mode
      if (operationMode == OperationMode.Write && source is StructuredField && source.TreeType == TreeType.Structured)
      {
        var sourceField = (StructuredField)source;
        switch (sourceField.CreatedAs)
        {
          //* constant field
          case CreatedAs.Constant:
            // Constant fields in the structured tree can always be reordered in Write mode.
            return MoveAction.Reorder;
          //* structured field, format field
          case CreatedAs.Structured:
          case CreatedAs.Format:
            // Structured and format fields are blocked when the destination container already
            // holds another child with the same name. Any other CreatedAs value ends in Reorder
            // below.
            if (!ContainsChildOrSibling(target, sourceField))
              return MoveAction.Reorder;
            return MoveAction.NotAllowed;
        }
      }
      return MoveAction.Reorder;
    }

    public static StructuredField GetField(ITreeNode node, String linkId)
    {
      Assert.NotNull(node, "ITreeNode");
      Assert.NotNullNorBlank(linkId, "LinkId");
      // Returns the first field, in depth-first order, whose LinkId matches; if none matches the
      // result is null.
      foreach (StructuredField field in GetDescendantFields(node))
      {
        if (field.LinkId == linkId)
          return field;
      }
      return null;
    }

    public static Boolean ContainsLinkId(IFieldContainer fieldContainer, String linkId)
    {
      // A null or empty linkId never matches, so unlinked fields are never reported as sharing an
      // id.
      if (String.IsNullOrEmpty(linkId))
        return false;
      return fieldContainer.Children.Cast<StructuredField>().Any(field => field.LinkId == linkId);
    }

    public static IEnumerable<Link> GetLinks(ITreeNode srcTreeNode, ITreeNode dstTreeNode)
    {
      // This is an iterator, so these assertions run only when enumeration starts, not at the
      // call.
      Assert.NotNull(srcTreeNode, "srcTreeNode");
      Assert.NotNull(dstTreeNode, "dstTreeNode");
      Assert.IsTrue(srcTreeNode.TreeType != dstTreeNode.TreeType, "srcTreeNode.TreeType != dstTreeNode.TreeType");
      StructuredField[] srcFields = GetDescendantFields(srcTreeNode);
      StructuredField[] dstFields = GetDescendantFields(dstTreeNode);
      foreach (StructuredField dstField in dstFields)
      {
        if (String.IsNullOrEmpty(dstField.LinkId))
          continue;
        // Each destination field with a LinkId yields at most one Link, paired with the first
        // source field that has the same id.
        StructuredField srcField = ArrayUtil.Find(srcFields, src => src.LinkId == dstField.LinkId);
        if (srcField != null)
          yield return new Link(srcField, dstField);
      }
    }

    public static StructuredField[] GetDescendantFields(ITreeNode node)
    {
      // Fills one shared list through recursion and returns it as an array in depth-first order.
      List<StructuredField> list = new List<StructuredField>();
      CollectDescendantFields(node, list);
      return list.ToArray();
    }

    static Boolean ContainsChildOrSibling(ITreeNode node, StructuredField field)
    {
      // * target is field => parent
      if (node is StructuredField)
        node = node.Parent;
      // * check parent children include field name
      foreach (ITreeNode childNode in node.Children)
      {
        // The moving field itself is skipped, so a field is not blocked by its own name when moved
        // within its container.
        if (childNode != field && childNode.Name == field.Name)
          return true;
      }
      return false;
    }

    static void CollectDescendantFields(ITreeNode node, List<StructuredField> list)
    {
      // Recursion stops at a field; any children below a field are not visited.
      if (node is StructuredField)
      {
        list.Add((StructuredField)node);
        return;
      }
      foreach (ITreeNode childNode in node.Children)
      {
        CollectDescendantFields(childNode, list);
      }
    }
  }
}
