/*
 * Runs a modal editor for a structured-text definition, with a structure tree in the left pane, a
 * format tree in the right pane, and link lines between them drawn by a LinkLineManager. The view
 * model raises request events for edit, add, delete, import and export. The window answers each
 * request by opening a child dialog on the owner panel stored by Show, then hands the outcome back
 * to the view model. OK builds a TreeProperty from the view model and Cancel clears it, and both
 * close the window. The public Closed event fires once the window state turns Hidden and carries
 * the result and that property.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using Infragistics.Controls.Interactions;
using WindowState = Infragistics.Controls.Interactions.WindowState;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.StructuredText;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Models.StructuredText;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public partial class StructuredReadWizard : XamDialogWindow
    {
        private readonly StructuredReadViewModel viewModel;
        /// <summary>
        /// Private backing delegate for the public Closed event, so the WindowStateChanged handler
        /// can null-check it and invoke it directly.
        /// </summary>
        private event EventHandler<WizardEventArgs> closed;
        /// <summary>
        /// Stays null unless OK stores a freshly built property, and Cancel sets it back to null.
        /// </summary>
        private TreeProperty treeProperty;
        private readonly LinkLineManager linkLineManager;
        private Panel owner;
        /// <summary>
        /// Starts as Cancel, so a close that goes through neither button handler reports Cancel.
        /// </summary>
        private WizardResult result = WizardResult.Cancel;

        public event EventHandler<WizardEventArgs> Closed
        {
            add { closed += value; }
            remove { closed -= value; }
        }

        public StructuredReadWizard(TreeProperty treeProperty, StructuredTextType type)
        {
            InitializeComponent();
            this.viewModel = new StructuredReadViewModel(treeProperty, type);
            // Each view model request is routed to a dialog method; the Add requests pass null as
            // the node, which those methods treat as add mode.
            this.viewModel.EditDialogRequested += (o, e) => { ShowProperty(e.Arg); };
            this.viewModel.NewGroupDialogRequested += (o, e) => { ShowGroupConfigDialog(e.Arg, null); };
            this.viewModel.NewRecordDialogRequested += (o, e) => { ShowRecordConfigDialog(e.Arg, null); };
            this.viewModel.NewFieldDialogRequested += (o, e) => { ShowFieldConfigDialog(e.Arg, null); };
            this.viewModel.DeleteConfDialogRequested += (o, e) => { ShowDeleteConfDialog(e.Arg); };
            this.viewModel.ImportDialogRequested += (o, e) => { ShowImportDialog(); };
            this.viewModel.ExportDialogRequested += (o, e) => { ShowExportDialog(); };
            this.DataContext = viewModel;
            var structuredTree = new StructuredTreePane(type);
            var formatTree = new FormatTreePane(type);

            this.LeftPane.Children.Add(structuredTree);
            this.RightPane.Children.Add(formatTree);
            // The manager links the two panes' trees and is given the splitter width. It is
            // redrawn on every view model Updated event and re-initialized on Loaded and after an
            // import.
            this.linkLineManager = new LinkLineManager(structuredTree.StructuredTree, formatTree.FormatTree, this.Splitter.Width);
            this.viewModel.Updated += (s, e) => { this.linkLineManager.Update(); };
            this.Loaded += StructuredReadWizard_Loaded;
            this.WindowStateChanged += StructuredReadWizard_WindowStateChanged;
        }

        public void Show(Panel owner)
        {
            // Every child dialog opened later is shown on this stored owner.
            this.owner = owner;
            DialogUtil.ShowModalDialog(owner, this);
        }

        private void ShowProperty(ITreeNode node)
        {
            // Chooses the edit dialog by the node's concrete type and casts the node's Parent to
            // the container type that dialog expects. Any other node type opens nothing.
            if (node is StructuredGroup)
            {
                var g = (StructuredGroup)node;
                this.ShowGroupConfigDialog((IRootNode)g.Parent, g);
            }
            else if (node is StructuredRecord)
            {
                var r = (StructuredRecord)node;
                this.ShowRecordConfigDialog((IRecordContainer)r.Parent, r);
            }
            else if (node is StructuredField)
            {
                var f = (StructuredField)node;
                this.ShowFieldConfigDialog((IFieldContainer)f.Parent, f);
            }
        }

        private void ShowGroupConfigDialog(IRootNode parent, StructuredGroup group)
        {
            // A null group means add: a new group is built for the parent with the view model's
            // text type. Otherwise the given group is edited in place.
            var type = group == null ? ConfigType.Add : ConfigType.Edit;
            group = group == null ? StructuredGroup.NewGroup(viewModel.StructuredTextType, parent) : group;

            var w = new WizardDialog()
            {
                Width = 400,
                Height = 400,
                Header = StructuredTextStrings.GroupDefinitionHeader
            };

            w.Append(new GroupConfigPage(type, group, w.ButtonModel));
            // Only a Finish result reaches OnPropertyDialogClosed; any other result leaves
            // selection and links untouched.
            w.Closed += (o, e) =>
            {
                if (e.Result == WizardDialogResult.Finish)
                {
                    this.OnPropertyDialogClosed(group);
                }
            };
            w.Show(this.owner);
        }

        private void ShowRecordConfigDialog(IRecordContainer parent, StructuredRecord record)
        {
            // Same add-or-edit rule as for groups, but a new record is also given the view model's
            // operation mode.
            var type = record == null ? ConfigType.Add : ConfigType.Edit;
            record = record == null ? StructuredRecord.NewRecord(viewModel.StructuredTextType, parent, this.viewModel.OperationMode) : record;

            var w = new WizardDialog()
            {
                Width = 400,
                Height = 400,
                Header = StructuredTextStrings.RecordDefinitionHeader
            };

            w.Append(new RecordConfigPage(type, record, w.ButtonModel));
            w.Closed += (o, e) =>
            {
                if (e.Result == WizardDialogResult.Finish)
                {
                    this.OnPropertyDialogClosed(record);
                }
            };
            w.Show(this.owner);
        }

        private void ShowFieldConfigDialog(IFieldContainer parent, StructuredField field)
        {
            var type = field == null ? ConfigType.Add : ConfigType.Edit;
            field = field == null ? StructuredField.NewField(viewModel.StructuredTextType, parent, this.viewModel.OperationMode) : field;

            var w = new WizardDialog()
            {
                Width = 400,
                Header = StructuredTextStrings.FieldDefinitionHeader
            };

            // The page and its height depend on the text type: fixed-length uses 500 and
            // variable-length uses 400. Any other type appends no page and keeps the default
            // height.
            switch (this.viewModel.StructuredTextType)
            {
                case StructuredTextType.FixedLength:
                    w.Append(new FixedLengthFieldConfgPage(type, field, w.ButtonModel, this.viewModel.OperationMode));
                    w.Height = 500d;
                    w.MinHeight = 500d;
                    break;
                case StructuredTextType.VariableLength:
                    w.Append(new VariableLengthFieldConfgPage(type, field, w.ButtonModel, this.viewModel.OperationMode));
                    w.Height = 400d;
                    w.MinHeight = 400d;
                    break;
            }
            w.Closed += (o, e) =>
            {
                if (e.Result == WizardDialogResult.Finish)
                {
                    this.OnPropertyDialogClosed(field);
                }
            };
            w.Show(this.owner);
        }

        private void ShowDeleteConfDialog(ITreeNode node)
        {
            // Null input and root nodes return without a prompt, so a root can never be offered
            // for deletion.
            if (node == null || node is IRootNode)
            {
                return;
            }

            var d = new ConfirmDialog(StructuredTextUtil.GetDeleteConfHeader(node), StructuredTextUtil.GetDeleteConfMessage(node))
            {
                Tag = node
            };
            d.Closed += DeleteConfDialog_Closed;
            d.Show(this.owner);
        }

        private void DeleteConfDialog_Closed(object sender, ConfirmDialogResult e)
        {
            // Only an explicit Yes removes the node; every other option does nothing.
            if (e.Option == ConfirmDialogOption.Yes)
            {
                var d = (ConfirmDialog)sender;
                var node = (ITreeNode)d.Tag;
                viewModel.Remove(node);
            }
        }

        private void ShowImportDialog()
        {
            var w = new WizardDialog()
            {
                Width = 400,
                Height = 300,
                Header = StructuredTextStrings.ImportStructureDefinitionFileHeader
            };

            // The last argument tells the import model whether the structure root already has
            // children, that is, whether an existing definition would be affected.
            var model = new ImportViewModel(this.viewModel.StructuredTextType, this.viewModel.OperationMode, w.ButtonModel, this.viewModel.StructuredRoot.Children.Count() > 0);
            model.ImportCompleted += (o, e) =>
            {
                // The view model is rebuilt from the imported data first, so the link lines are
                // re-initialized against the new structure and format roots.
                viewModel.Initialize(e.Arg);
                this.linkLineManager.Initialize(viewModel.StructuredRoot, viewModel.FormatRoot);
            };

            var page = new ImportPage();
            page.DataContext = model;
            w.Append(page);
            w.Show(this.owner);
        }

        private void ShowExportDialog()
        {
            var w = new WizardDialog()
            {
                Width = 400,
                Height = 300,
                Header = StructuredTextStrings.ExportStructureDefinitionFileHeader
            };

            // The export receives a TreeProperty built from the view model's current state when
            // the dialog opens, so edits made afterwards are not included.
            var model = new ExportViewModel(viewModel.StructuredTextType, viewModel.OperationMode, viewModel.CreateTreeProperty(), w.ButtonModel);
            model.ExportCompleted += (o, e) =>
            {
                var d = new MessageDialog(
                    StructuredTextStrings.ExportStructureCompleteDialogTitle, 
                    StructuredTextStrings.ExportStructureCompleteDialogMessage);
                d.Show(this.owner);
            };
            var page = new ExportPage();
            page.DataContext = model;
            w.Append(page);
            w.Show(this.owner);
        }

        private void OnPropertyDialogClosed(ITreeNode node)
        {
            // Expanding and selecting the node makes it visible in the tree before UpdateLink
            // refreshes its links.
            node.IsExpanded = true;
            node.IsSelected = true;
            this.viewModel.UpdateLink(node);
        }

        private void StructuredReadWizard_Loaded(object sender, RoutedEventArgs e)
        {
            // Link lines are first built here, once the window is loaded, from the view model's
            // two roots.
            this.linkLineManager.Initialize(viewModel.StructuredRoot, viewModel.FormatRoot);
        }

        private void StructuredReadWizard_WindowStateChanged(object sender, WindowStateChangedEventArgs e)
        {
            // Closed is raised only on the change to Hidden. It carries whatever result and
            // property the button handlers stored before calling Close.
            if (e.NewWindowState == WindowState.Hidden)
            {
                if (this.closed != null)
                {
                    this.closed(this, new WizardEventArgs(this.result, this.treeProperty));
                }
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // The property is built and the result set before Close, because closing leads to the
            // Hidden state handler that reads both.
            this.treeProperty = this.viewModel.CreateTreeProperty();
            this.result = WizardResult.Finish;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the property ensures a cancelled run never hands back a property built
            // earlier.
            this.treeProperty = null;
            this.result = WizardResult.Cancel;
            this.Close();
        }
    }
}
