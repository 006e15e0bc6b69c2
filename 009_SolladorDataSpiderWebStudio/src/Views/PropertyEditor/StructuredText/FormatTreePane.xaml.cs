/*
 * Code-behind for the pane that shows the format tree and an additional-info table. It turns
 * double-clicks and context-menu commands into calls on the IWizardViewModel held in DataContext.
 * The commands are built once in the constructor and shared between two context menus. Those menus
 * are built on the first Loaded, when ViewModel.OperationMode can be read, and each node panel
 * gets one on its first right-click. The Paste command's enabled state follows the view model's
 * ClipboardChanged event, which is subscribed on Loaded and removed on Unloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.WebStudio.Views.Util;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Menus;
using CellClickedEventArgs = Infragistics.Controls.Grids.CellClickedEventArgs;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public partial class FormatTreePane : UserControl
    {
        /// <summary>
        /// Keys for the commands dictionary; each key names one context-menu action built in
        /// CreateCommands.
        /// </summary>
        public enum CommandKey
        {
            AddField, Copy, Paste, ShowProperty, Delete
        }

        private readonly StructuredTextType structuredTextType;
        /// <summary>
        /// Each MenuCommand instance is reused by every menu item that wraps it, so setting
        /// IsEnabled on the Paste command affects every menu showing it.
        /// </summary>
        private readonly IDictionary<CommandKey, MenuCommand> commands = new Dictionary<CommandKey, MenuCommand>();
        /// <summary>
        /// Both menus stay null until the first Loaded, because their contents depend on
        /// ViewModel.OperationMode and so on DataContext.
        /// </summary>
        private XamContextMenu rootContextMenu;
        private XamContextMenu fieldContextMenu;

        public FormatTreePane(StructuredTextType structuredTextType)
        {
            InitializeComponent();
            this.structuredTextType = structuredTextType;
            CreateCommands();
            Loaded += FormatTreePane_Loaded;
            Unloaded += FormatTreePane_Unloaded;
        }

        public ITreeNode SelectedItem
        {
            // Delegates to the tree control's current selection, which may be null.
            get { return FormatTree.SelectedItem; }
        }

        private IWizardViewModel ViewModel
        {
            // DataContext must be an IWizardViewModel. Another type throws InvalidCastException on
            // first use, and a null DataContext yields null.
            get { return (IWizardViewModel)DataContext; }
        }

        private void ShowNewFieldDialog()
        {
            // Only a selected node implementing IFieldContainer, such as FormatRoot, can receive a
            // new field. Any other selection does nothing.
            if (FormatTree.SelectedItem != null && FormatTree.SelectedItem is IFieldContainer)
            {
                ViewModel.ShowNewFieldDialog((IFieldContainer)FormatTree.SelectedItem);
            }
        }

        private void Copy()
        {
            if (FormatTree.SelectedItem != null)
            {
                ViewModel.Copy(FormatTree.SelectedItem);
            }
        }

        private void Cut()
        {
            if (FormatTree.SelectedItem != null)
            {
                ViewModel.Cut(FormatTree.SelectedItem);
            }
        }

        private void Paste()
        {
            if (FormatTree.SelectedItem != null)
            {
                ViewModel.PasteTo(FormatTree.SelectedItem);
            }
        }
        /// <summary>
        /// Applies the mode-specific layout: the padding-column header on both fixed-length
        /// layouts, then the header alignment, margin and tree output flag. Read aligns the header
        /// right with a 10-unit right margin and sets IsOutput true. Write aligns it left with a
        /// 10-unit left margin and sets IsOutput false. Any other mode throws
        /// InvalidOperationException.
        /// </summary>
        private void InitUI()
        {
            var paddingLabel = StructuredTextUtil.GetPaddingLabel(ViewModel.OperationMode);
            AdditionalInfoTable.ColumnLayouts["FixedLengthFieldLayout"].Columns["PaddingChar"].HeaderText = paddingLabel;
            AdditionalInfoTable.ColumnLayouts["SingleFixedLengthFieldLayout"].Columns["PaddingChar"].HeaderText = paddingLabel;

            switch (ViewModel.OperationMode)
            {
                case OperationMode.Read:
                    HeaderText.HorizontalAlignment = HorizontalAlignment.Right;
                    HeaderText.Margin = new Thickness(0, 0, 10, 0);
                    FormatTree.IsOutput = true;
                    break;
                case OperationMode.Write:
                    HeaderText.HorizontalAlignment = HorizontalAlignment.Left;
                    HeaderText.Margin = new Thickness(10, 0, 0, 0);
                    FormatTree.IsOutput = false;
                    break;
                default:
                    throw new InvalidOperationException(string.Format("Unknown OperationMode: {0}", ViewModel.OperationMode));
            }
        }

        #region Event handler

        /// <summary>
        /// Loaded can fire again after the control is re-added to the visual tree. InitUI reruns,
        /// but the menus are created only once. The ClipboardChanged subscription added here is
        /// balanced by the removal in Unloaded.
        /// </summary>
        void FormatTreePane_Loaded(object sender, RoutedEventArgs e)
        {
            InitUI();
            if (rootContextMenu == null)
            {
                rootContextMenu = CreateRootContextMenu();
            }
            if (fieldContextMenu == null)
            {
                fieldContextMenu = CreateFieldContextMenu();
            }
            ViewModel.ClipboardChanged += ViewModel_ClipboardChanged;
        }

        void FormatTreePane_Unloaded(object sender, RoutedEventArgs e)
        {
            ViewModel.ClipboardChanged -= ViewModel_ClipboardChanged;
        }

        void ViewModel_ClipboardChanged(object sender, Framework.Util.EventArgs<ITreeNode> e)
        {
            // Paste is enabled only while the clipboard holds a Format-tree node. A null Arg,
            // meaning an empty clipboard, disables it.
            commands[CommandKey.Paste].IsEnabled = e.Arg != null && e.Arg.TreeType == TreeType.Format;
        }

        private void FormatTree_NodeDoubleClick(object sender, NodeClickEventArgs e)
        {
            var nodePanel = e.NodePanel;
            // Only fields open the edit dialog; double-clicking the root does nothing.
            if (nodePanel.Node is StructuredField)
            {
                ViewModel.ShowEditDialog(nodePanel.Node);
            }
        }

        private void FormatTree_NodeRightClick(object sender, NodeClickEventArgs e)
        {
            var nodePanel = e.NodePanel;
            // A ContextMenuManager is attached to a node panel only on its first right-click.
            // Later right-clicks reuse that manager and its menu.
            if (ContextMenuService.GetManager(nodePanel) == null)
            {
                var cm = new ContextMenuManager
                {
                    ContextMenu = GetContextMenuFor(nodePanel)
                };
                ContextMenuService.SetManager(nodePanel, cm);
            }
        }

        private void AdditionalInfoTable_CellDoubleClicked(object sender, CellClickedEventArgs e)
        {
            // Each row's data must be an INodeSummary; the edit dialog opens for the node it
            // wraps.
            var summary = (INodeSummary)e.Cell.Row.Data;
            ViewModel.ShowEditDialog(summary.Node);
        }
        #endregion

        /// <summary>
        /// Picks the shared menu by node type: rootContextMenu for FormatRoot, fieldContextMenu for
        /// StructuredField. Any other node throws ArgumentException.
        /// </summary>
        private XamContextMenu GetContextMenuFor(NodePanel nodePanel)
        {
            if (nodePanel.Node is FormatRoot)
            {
                return rootContextMenu;
            }
            else if (nodePanel.Node is StructuredField)
            {
                return fieldContextMenu;
            }
            else
            {
                throw new ArgumentException(string.Format("unknown Node: {0}", nodePanel.Node));
            }
        }

        /// <summary>
        /// Builds the five commands with localized labels and handlers that act on the current tree
        /// selection.
        /// </summary>
        private void CreateCommands()
        {
            var addFieldCommand = new MenuCommand();
            addFieldCommand.Label = StructuredTextStrings.AddFieldCommand;
            addFieldCommand.ExecuteInvoked += (s, e) => ShowNewFieldDialog();
            commands[CommandKey.AddField] = addFieldCommand;

            var copyCommand = new MenuCommand();
            copyCommand.Label = StructuredTextStrings.CopyCommand;
            copyCommand.ExecuteInvoked += (s, e) => Copy();
            commands[CommandKey.Copy] = copyCommand;

            var pasteCommand = new MenuCommand();
            pasteCommand.Label = StructuredTextStrings.PasteCommand;
            pasteCommand.ExecuteInvoked += (s, e) => Paste();
            // Paste starts disabled and stays so until ClipboardChanged reports a Format node.
            pasteCommand.IsEnabled = false;
            commands[CommandKey.Paste] = pasteCommand;

            var showPropertyCommand = new MenuCommand();
            showPropertyCommand.Label = StructuredTextStrings.PropertyCommand;
            // ShowProperty and Delete pass FormatTree.SelectedItem as it is, unlike Copy and
            // Paste, which check for a selection first.
            showPropertyCommand.ExecuteInvoked += (s, e) => ViewModel.ShowEditDialog(FormatTree.SelectedItem);
            commands[CommandKey.ShowProperty] = showPropertyCommand;

            var deleteCommand = new MenuCommand();
            deleteCommand.Label = StructuredTextStrings.DeleteCommand;
            deleteCommand.ExecuteInvoked += (s, e) => ViewModel.ShowDeleteConfDialog(FormatTree.SelectedItem);
            commands[CommandKey.Delete] = deleteCommand;
        }

        /// <summary>
        /// In Write mode the root menu offers Add field, a separator, then Paste. In any other mode
        /// it is returned with no items.
        /// </summary>
        private XamContextMenu CreateRootContextMenu()
        {
            var contextMenu = new XamContextMenu();
            if (ViewModel.OperationMode == OperationMode.Write)
            {
                contextMenu.Items.Add(new CommandMenuItem(commands[CommandKey.AddField]));
                contextMenu.Items.Add(new XamMenuSeparator());
                contextMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Paste]));
            }
            return contextMenu;
        }

        /// <summary>
        /// Copy and its separator are added only in Write mode. Show property and Delete appear in
        /// every mode.
        /// </summary>
        private XamContextMenu CreateFieldContextMenu()
        {
            var contextMenu = new XamContextMenu();
            if (ViewModel.OperationMode == OperationMode.Write)
            {
                contextMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Copy]));
                contextMenu.Items.Add(new XamMenuSeparator());
            }
            contextMenu.Items.Add(new CommandMenuItem(commands[CommandKey.ShowProperty]));
            contextMenu.Items.Add(new XamMenuSeparator());
            contextMenu.Items.Add(new CommandMenuItem(commands[CommandKey.Delete]));
            return contextMenu;
        }
    }
}
