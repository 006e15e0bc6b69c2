/*
 * Runs a modal dialog for editing a structured-text write definition. A format tree sits on the
 * left, a structured tree on the right, and link lines join them. The view model raises requests
 * to edit, add, delete, import and export. The window answers each by opening a child dialog on
 * the stored owner panel, then passes the outcome back to the view model. Link lines are redrawn
 * on every view-model update and rebuilt from both roots after loading or an import. Show must set
 * the owner before any child dialog can open, and the Closed event reports the result when the
 * window is hidden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Infragistics.Controls.Interactions;

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.StructuredText;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
	public partial class StructuredWriteWizard : XamDialogWindow
	{
		public event EventHandler<WizardEventArgs> Closed;

		private readonly StructuredWriteViewModel viewModel;
		private readonly LinkLineManager linkLineManager;

		/// <summary>
		/// Starts as Cancel, so hiding the window by any route other than the OK button reports
		/// Cancel.
		/// </summary>
		private WizardResult result = WizardResult.Cancel;
		private Panel owner;

		/// <summary>
		/// Set only by the OK button; it stays null otherwise, so a cancelled Closed event carries
		/// no tree.
		/// </summary>
		private TreeProperty treeProperty = null;

		public StructuredWriteWizard(TreeProperty treeProperty, StructuredTextType type)
		{
			InitializeComponent();

			viewModel = new StructuredWriteViewModel(treeProperty, type);

			// Edit requests pass the existing node. Add requests pass null as the node, which
			// tells each config method to create a new one.
			viewModel.EditDialogRequested += (o, e) => ShowProperty(e.Arg);
			viewModel.NewGroupDialogRequested += (o, e) => ShowGroupConfigDialog(e.Arg, null);
			viewModel.NewRecordDialogRequested += (o, e) => ShowRecordConfigDialog(e.Arg, null);
			viewModel.NewFieldDialogRequested += (o, e) => ShowFieldConfigDialog(e.Arg, null);
			viewModel.DeleteConfDialogRequested += (o, e) => ShowDeleteConfDialog(e.Arg);
			viewModel.ImportDialogRequested += (o, e) => ShowImportDialog();
			viewModel.ExportDialogRequested += (o, e) => ShowExportDialog();
			DataContext = viewModel;

			FormatTreePane formatTreePane = new FormatTreePane(type);
			StructuredTreePane structuredTreePane = new StructuredTreePane(type);

			LeftPane.Children.Add(formatTreePane);
			RightPane.Children.Add(structuredTreePane);
			linkLineManager = new LinkLineManager(formatTreePane.FormatTree, structuredTreePane.StructuredTree, Splitter.Width);

			// Any update reported by the view model redraws the link lines.
			viewModel.Updated += (s, e) => linkLineManager.Update();

			// The link lines are first built in the Loaded handler, not in the constructor.
			this.Loaded += StructuredWriteWizard_Loaded;
			this.WindowStateChanged += new EventHandler<WindowStateChangedEventArgs>(StructuredWriteWizard_WindowStateChanged);
		}

		/// <summary>
		/// The owner is kept because every child dialog opened later is shown on this same panel.
		/// </summary>
		public void Show(Panel owner)
		{
			this.owner = owner;
			DialogUtil.ShowModalDialog(owner, this);
		}

		/// <summary>
		/// Picks the dialog by the node's concrete type and opens it in Edit mode, casting the
		/// parent to the container type that dialog expects. Any other node type opens nothing.
		/// </summary>
		private void ShowProperty(ITreeNode node)
		{
			if (node is StructuredGroup)
			{
				StructuredGroup group = (StructuredGroup)node;
				ShowGroupConfigDialog((IRootNode)group.Parent, group);
			}
			else if (node is StructuredRecord)
			{
				StructuredRecord record = (StructuredRecord)node;
				ShowRecordConfigDialog((IRecordContainer)record.Parent, record);
			}
			else if (node is StructuredField)
			{
				StructuredField field = (StructuredField)node;
				ShowFieldConfigDialog((IFieldContainer)field.Parent, field);
			}
		}

		private void ShowGroupConfigDialog(IRootNode parent, StructuredGroup group)
		{
			// A null group means Add: a new group is created under parent before the page is
			// built, so the page always edits a real object. In Edit mode, parent is not used.
			ConfigType type = (group == null) ? ConfigType.Add : ConfigType.Edit;
			group = (group == null) ? StructuredGroup.NewGroup(viewModel.StructuredTextType, parent) : group;

			WizardDialog dialog = new WizardDialog()
			{
				Width = 400,
				Height = 400,
				Header = StructuredTextStrings.GroupDefinitionHeader,
			};
			dialog.Append(new GroupConfigPage(type, group, dialog.ButtonModel));
			dialog.Closed += (o, e) =>
			{
				// Only Finish expands, selects and relinks the node; any other result does nothing
				// further here.
				if (e.Result == WizardDialogResult.Finish)
				{
					OnPropertyDialogClosed(group);
				}
			};
			dialog.Show(owner);
		}

		private void ShowRecordConfigDialog(IRecordContainer parent, StructuredRecord record)
		{
			ConfigType type = (record == null) ? ConfigType.Add : ConfigType.Edit;
			// As with groups, a null record means Add, and the new record takes the view model's
			// operation mode.
			record = (record == null) ? StructuredRecord.NewRecord(viewModel.StructuredTextType, parent, viewModel.OperationMode) : record;

			WizardDialog dialog = new WizardDialog()
			{
				Width = 400,
				Height = 400,
				Header = StructuredTextStrings.RecordDefinitionHeader,
			};
			dialog.Append(new RecordConfigPage(type, record, dialog.ButtonModel));
			dialog.Closed += (o, e) =>
			{
				if (e.Result == WizardDialogResult.Finish)
				{
					OnPropertyDialogClosed(record);
				}
			};
			dialog.Show(owner);
		}

		private void ShowFieldConfigDialog(IFieldContainer parent, StructuredField field)
		{
			ConfigType type = (field == null) ? ConfigType.Add : ConfigType.Edit;
			field = (field == null) ? StructuredField.NewField(viewModel.StructuredTextType, parent, viewModel.OperationMode) : field;

			WizardDialog dialog = new WizardDialog()
			{
				Width = 400,
				Header = StructuredTextStrings.FieldDefinitionHeader,
			};
			// The page and its height depend on the text type: fixed-length uses 475 and
			// variable-length uses 400. For any other type no page is appended and the height
			// stays unset.
			switch (viewModel.StructuredTextType)
			{
				case StructuredTextType.FixedLength:
					dialog.Append(new FixedLengthFieldConfgPage(type, field, dialog.ButtonModel, viewModel.OperationMode));
					dialog.Height = 475;
					dialog.MinHeight = 475;
					break;
				case StructuredTextType.VariableLength:
					dialog.Append(new VariableLengthFieldConfgPage(type, field, dialog.ButtonModel, viewModel.OperationMode));
					dialog.Height = 400;
					dialog.MinHeight = 400;
					break;
			}
			dialog.Closed += (o, e) =>
			{
				if (e.Result == WizardDialogResult.Finish)
				{
					OnPropertyDialogClosed(field);
				}
			};
			dialog.Show(owner);
		}

		private void ShowDeleteConfDialog(ITreeNode node)
		{
			// Null and root nodes are never deleted; such a request is dropped without a prompt.
			if (node == null || node is IRootNode)
				return;

			ConfirmDialog confirm = new ConfirmDialog(StructuredTextUtil.GetDeleteConfHeader(node), StructuredTextUtil.GetDeleteConfMessage(node));

			// The node travels in Tag so the shared close handler knows what to remove.
			confirm.Tag = node;
			confirm.Closed += DeleteConfDialog_Closed;
			confirm.Show(owner);
		}

		private void ShowImportDialog()
		{
			WizardDialog dialog = new WizardDialog()
			{
				Width = 400,
				Height = 300,
				Header = StructuredTextStrings.ImportStructureDefinitionFileHeader,
			};

			// The last argument tells the import whether the structured tree already has children.
			ImportViewModel importViewModel =
				new ImportViewModel(viewModel.StructuredTextType, viewModel.OperationMode, dialog.ButtonModel, viewModel.StructuredRoot.Children.Count() > 0);

			importViewModel.ImportCompleted += (o, e) =>
			{
				// The view model is reinitialized from the imported data, and the link lines are
				// rebuilt against the new roots.
				viewModel.Initialize(e.Arg);
				linkLineManager.Initialize(viewModel.FormatRoot, viewModel.StructuredRoot);
			};

			dialog.Append(new ImportPage() { DataContext = importViewModel });
			dialog.Show(owner);
		}

		private void ShowExportDialog()
		{
			WizardDialog dialog = new WizardDialog()
			{
				Width = 400,
				Height = 300,
				Header = StructuredTextStrings.ExportStructureDefinitionFileHeader,
			};

			ExportViewModel exportViewModel =
				new ExportViewModel(viewModel.StructuredTextType, viewModel.OperationMode, viewModel.CreateTreeProperty(), dialog.ButtonModel);

			exportViewModel.ExportCompleted += (o, e) =>
			{
				MessageDialog messageDialog = new MessageDialog(StructuredTextStrings.ExportStructureCompleteDialogTitle, StructuredTextStrings.ExportStructureCompleteDialogMessage);
				messageDialog.Show(owner);
			};

			dialog.Append(new ExportPage() { DataContext = exportViewModel });
			dialog.Show(owner);
		}

		/// <summary>
		/// Expands and selects the node, then has the view model update its link.
		/// </summary>
		private void OnPropertyDialogClosed(ITreeNode node)
		{
			node.IsExpanded = true;
			node.IsSelected = true;
			viewModel.UpdateLink(node);
		}

		private void StructuredWriteWizard_Loaded(object sender, RoutedEventArgs e)
		{
			linkLineManager.Initialize(viewModel.FormatRoot, viewModel.StructuredRoot);
		}

		private void StructuredWriteWizard_WindowStateChanged(object sender, WindowStateChangedEventArgs e)
		{
			// The result is reported when the window turns Hidden, not in the button handlers.
			// Nothing is raised if no handler is attached.
			if (e.NewWindowState == Infragistics.Controls.Interactions.WindowState.Hidden && Closed != null)
			{
				Closed(this, new WizardEventArgs(result, treeProperty));
			}
		}

		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			// The tree property is built before Close, so it is in place when the Hidden handler
			// raises Closed.
			treeProperty = viewModel.CreateTreeProperty();
			result = WizardResult.Finish;
			Close();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			// Cleared so that a tree built by an earlier OK is not reported with Cancel.
			treeProperty = null;
			result = WizardResult.Cancel;
			Close();
		}

		private void DeleteConfDialog_Closed(object sender, ConfirmDialogResult e)
		{
			// Only Yes removes anything; the node comes from the dialog's Tag set when it was
			// opened.
			if (e.Option == ConfirmDialogOption.Yes)
			{
				ConfirmDialog dialog = (ConfirmDialog)sender;
				ITreeNode node = (ITreeNode)dialog.Tag;
				viewModel.Remove(node);
			}
		}
	}
}
