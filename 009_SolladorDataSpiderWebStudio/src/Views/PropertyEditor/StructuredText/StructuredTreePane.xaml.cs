/*
 * Code-behind for a pane that shows a structured-text tree and a summary table, and passes user
 * actions on them to the view model held in DataContext. The constructor builds one shared set of
 * menu commands and then four context menus from them, one per node kind. On Loaded, the pane sets
 * column headers and header alignment from the view model's operation mode and subscribes to
 * clipboard changes, which toggle the shared Paste command; on Unloaded it unsubscribes.
 * Right-clicking a node attaches the matching menu, and each command acts on the tree's current
 * selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Sollador.DataSpider.Framework.Util;

using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using System.Collections.Generic;

using Infragistics.Controls.Menus;
using Infragistics.Controls.Grids;


namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{

	public partial class StructuredTreePane : UserControl
	{

		/// <summary>
		/// Keys into the commands dictionary; each key maps to one MenuCommand instance that every
		/// menu listing it shares.
		/// </summary>
		public enum CommandKey
		{
			AddGroup,
			AddRecord,
			AddField,
			Copy,
			Cut,
			Paste,
			ShowProperty,
			Delete,
		}


		readonly StructuredTextType structuredTextType;

		readonly XamContextMenu rootContextMenu;
		readonly XamContextMenu groupContextMenu;
		readonly XamContextMenu recordContextMenu;
		readonly XamContextMenu fieldContextMenu;
		/// <summary>
		/// Filled by CreateCommands. One MenuCommand object appears in several menus, so setting
		/// IsEnabled on it, as the clipboard handler does for Paste, changes every menu that shows
		/// it.
		/// </summary>
		readonly IDictionary<CommandKey, MenuCommand> commands = new Dictionary<CommandKey, MenuCommand>();


		public StructuredTreePane(StructuredTextType structuredTextType)
		{

			InitializeComponent();

			this.structuredTextType = structuredTextType;

			// Must run before the menu builders, because they look commands up by key and a
			// missing key would throw KeyNotFoundException.
			this.CreateCommands();

			this.rootContextMenu = this.CreateRootContextMenu();
			this.groupContextMenu = this.CreateGroupContextMenu();
			this.recordContextMenu = this.CreateRecordContextMenu();
			this.fieldContextMenu = this.CreateFieldContextMenu();

			// Work that needs the view model waits for Loaded, because DataContext is read there
			// rather than in the constructor.
			Loaded += StructuredTreePane_Loaded;
			Unloaded += StructuredTreePane_Unloaded;
		}


		public ITreeNode SelectedItem
		{
			get { return StructuredTree.SelectedItem; }
		}


		/// <summary>
		/// Casts DataContext on every access, so a DataContext of another type throws
		/// InvalidCastException at the first use.
		/// </summary>
		IWizardViewModel ViewModel
		{
			get { return (IWizardViewModel)DataContext; }
		}


		/// <summary>
		/// Acts only when the selection is an IRootNode; any other selection does nothing.
		/// </summary>
		void ShowNewGroupDialog()
		{

			if (StructuredTree.SelectedItem != null)
			{
				if (StructuredTree.SelectedItem is IRootNode)
				{
					ViewModel.ShowNewGroupDialog((IRootNode)StructuredTree.SelectedItem);
				}
			}

		}

		/// <summary>
		/// Any selected node implementing IRecordContainer is accepted; other selections do
		/// nothing.
		/// </summary>
		void ShowNewRecordDialog()
		{

			if (StructuredTree.SelectedItem != null)
			{
				if (StructuredTree.SelectedItem is IRecordContainer)
				{

					ViewModel.ShowNewRecordDialog((IRecordContainer)StructuredTree.SelectedItem);
				}
			}

		}

		/// <summary>
		/// Acts only when the selection implements IFieldContainer; other selections do nothing.
		/// </summary>
		void ShowNewFieldDialog()
		{

			if (StructuredTree.SelectedItem != null)
			{
				if (StructuredTree.SelectedItem is IFieldContainer)
				{
					ViewModel.ShowNewFieldDialog((IFieldContainer)StructuredTree.SelectedItem);
				}
			}

		}

		/// <summary>
		/// Copy, Cut and Paste do nothing when there is no selection, and otherwise hand the
		/// selected node to the view model.
		/// </summary>
		void Copy()
		{

			if (StructuredTree.SelectedItem != null)
			{
				ViewModel.Copy(StructuredTree.SelectedItem);
			}

		}

		void Cut()
		{

			if (StructuredTree.SelectedItem != null)
			{
				ViewModel.Cut(StructuredTree.SelectedItem);
			}

		}

		void Paste()
		{

			if (StructuredTree.SelectedItem != null)
			{
				ViewModel.PasteTo(StructuredTree.SelectedItem);
			}

		}


		void InitUI()
		{

			// The label depends on the mode and is written to the PaddingChar column of both
			// fixed-length layouts, so the two headers always match.
			string label = StructuredTextUtil.GetPaddingLabel(ViewModel.OperationMode);
			AdditionalInfoTable.ColumnLayouts["FixedLengthFieldLayout"].Columns["PaddingChar"].HeaderText = label;
			AdditionalInfoTable.ColumnLayouts["SingleFixedLengthFieldLayout"].Columns["PaddingChar"].HeaderText = label;


			// Read aligns the header left and marks the tree as input, while Write aligns it right
			// and marks it as output. Any other mode throws, so a new OperationMode member needs a
			// case here.
			switch(ViewModel.OperationMode)
			{

				case OperationMode.Read:
			
					HeaderText.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
					HeaderText.Margin = new Thickness(10, 0, 0, 0);
			
					StructuredTree.IsOutput = false;
			
					break;


				case OperationMode.Write:
			
					HeaderText.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
					HeaderText.Margin = new Thickness(0, 0, 10, 0);
			
					StructuredTree.IsOutput = true;
			
					break;


				default:
					throw new InvalidOperationException(string.Format("Unknown OperationMode: {0}", ViewModel.OperationMode));

			}

		}


		void StructuredTreePane_Loaded(object sender, RoutedEventArgs e)
		{
			this.InitUI();
			// Paired with the removal in the Unloaded handler, so the pane stops reacting to the
			// view model's clipboard while it is unloaded.
			ViewModel.ClipboardChanged += ViewModel_ClipboardChanged;
		}
	
		void StructuredTreePane_Unloaded(object sender, RoutedEventArgs e)
		{
			ViewModel.ClipboardChanged -= ViewModel_ClipboardChanged;
		}

		void ViewModel_ClipboardChanged(object sender, EventArgs<ITreeNode> e)
		{
			// Paste is enabled only while the clipboard holds a node of a structured tree. A null
			// argument, or a node from another tree type, disables it in every menu at once.
			commands[CommandKey.Paste].IsEnabled = (e.Arg != null && e.Arg.TreeType == TreeType.Structured);
		}


		void StructuredTree_NodeDoubleClicked(object sender, NodeClickEventArgs e)
		{
				
			var panel = e.NodePanel;

			// Only field nodes open the edit dialog on double-click; other node kinds are ignored.
			if (panel.Node is StructuredField)
			{
				ViewModel.ShowEditDialog(panel.Node);
			}
				
		}

		void StructuredTree_NodeMouseRightButtonDown(object sender, NodeClickEventArgs e)
		{

			var panel = e.NodePanel;

			// A manager is attached once per panel and later right-clicks reuse it, so the menu
			// chosen on the first click stays with that panel.
			if (ContextMenuService.GetManager(panel) == null)
			{
				var manager = new ContextMenuManager()
				{
					ContextMenu = GetContextMenuFor(panel),
				};

				ContextMenuService.SetManager(panel, manager);
			}

		}


		void AdditionalInfoTable_CellDoubleClicked(object sender, CellClickedEventArgs e)
		{
			// Each row's data is treated as an INodeSummary, and the edit dialog opens for the
			// node it summarizes.
			var summary = (INodeSummary)e.Cell.Row.Data;
			ViewModel.ShowEditDialog(summary.Node);
		}


		/// <summary>
		/// Picks the prebuilt menu by node type; a node of any other type throws ArgumentException
		/// out of the right-click handler.
		/// </summary>
		XamContextMenu GetContextMenuFor(NodePanel nodePanel)
		{
			if (nodePanel.Node is StructuredRoot)
			{
				return this.rootContextMenu;
			}
			else if (nodePanel.Node is StructuredGroup)
			{
				return this.groupContextMenu;
			}
			else if (nodePanel.Node is StructuredRecord)
			{
				return this.recordContextMenu;
			}
			else if (nodePanel.Node is StructuredField)
			{
				return this.fieldContextMenu;
			}
			else
			{
				throw new ArgumentException(string.Format("unknown Node: {0}", nodePanel.Node));
			}
		}



		void CreateCommands()
		{

			var addGroup = new MenuCommand
				{
					Label = StructuredTextStrings.AddGroupCommand,
				};
			addGroup.ExecuteInvoked += (s, e) => this.ShowNewGroupDialog();
			commands[CommandKey.AddGroup] = addGroup;

			var addRecord = new MenuCommand
				{
					Label = StructuredTextStrings.AddRecordCommand,
				};
			addRecord.ExecuteInvoked += (s, e) => this.ShowNewRecordDialog();
			commands[CommandKey.AddRecord] = addRecord;

			var addField = new MenuCommand
				{
					Label = StructuredTextStrings.AddFieldCommand,
				};
			addField.ExecuteInvoked += (s, e) => this.ShowNewFieldDialog();
			commands[CommandKey.AddField] = addField;

			var copy = new MenuCommand
				{
					Label = StructuredTextStrings.CopyCommand,
				};
			copy.ExecuteInvoked += (s, e) => this.Copy();
			commands[CommandKey.Copy] = copy;

			var cut = new MenuCommand
				{
					Label = StructuredTextStrings.CutCommand,
				};
			cut.ExecuteInvoked += (s, e) => this.Cut();
			commands[CommandKey.Cut] = cut;

			var paste = new MenuCommand
				{
					Label = StructuredTextStrings.PasteCommand,
				};
			paste.ExecuteInvoked += (s, e) => this.Paste();
			// Stays disabled until ClipboardChanged reports a structured node.
			paste.IsEnabled = false;
			commands[CommandKey.Paste] = paste;

			var showProperty = new MenuCommand
				{
					Label = StructuredTextStrings.PropertyCommand,
				};
			// ShowProperty and Delete pass the current selection straight to the view model, with
			// no selection check in this method.
			showProperty.ExecuteInvoked += (s, e) => this.ViewModel.ShowEditDialog(this.StructuredTree.SelectedItem);
			commands[CommandKey.ShowProperty] = showProperty;

			var delete = new MenuCommand
				{
					Label = StructuredTextStrings.DeleteCommand,
				};
			delete.ExecuteInvoked += (s, e) => this.ViewModel.ShowDeleteConfDialog(this.StructuredTree.SelectedItem);
			commands[CommandKey.Delete] = delete;
	
		}


		/// <summary>
		/// The root menu offers adding a group or a record and pasting, with no copy, cut, property
		/// or delete entries.
		/// </summary>
		XamContextMenu CreateRootContextMenu()
		{
			var menu = new XamContextMenu();

			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.AddGroup]));
			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.AddRecord]));
			menu.Items.Add(new XamMenuSeparator());
			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Paste]));

			return menu;
		}


		/// <summary>
		/// The group menu offers adding records, the clipboard commands, properties and delete,
		/// split into sections by separators.
		/// </summary>
		XamContextMenu CreateGroupContextMenu()
		{
			var menu = new XamContextMenu();

			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.AddRecord]));
			menu.Items.Add(new XamMenuSeparator());
			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Copy]));
			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Cut]));
			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Paste]));
			menu.Items.Add(new XamMenuSeparator());
			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.ShowProperty]));
			menu.Items.Add(new XamMenuSeparator());
			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Delete]));

			return menu;
		}


		/// <summary>
		/// Same layout as the group menu, except that Add Field takes the place of Add Record.
		/// </summary>
		XamContextMenu CreateRecordContextMenu()
		{

			var menu = new XamContextMenu();

			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.AddField]));
			menu.Items.Add(new XamMenuSeparator());
			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Copy]));
			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Cut]));
			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Paste]));
			menu.Items.Add(new XamMenuSeparator());
			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.ShowProperty]));
			menu.Items.Add(new XamMenuSeparator());
			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Delete]));

			return menu;

		}


		/// <summary>
		/// The field menu has no add or paste entries, only copy, cut, properties and delete.
		/// </summary>
		XamContextMenu CreateFieldContextMenu()
		{
			var menu = new XamContextMenu();

			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Copy]));
			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Cut]));
			menu.Items.Add(new XamMenuSeparator());
			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.ShowProperty]));
			menu.Items.Add(new XamMenuSeparator());
			menu.Items.Add(new CommandMenuItem(this.commands[CommandKey.Delete]));

			return menu;
		}


	}

}
