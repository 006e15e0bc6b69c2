/*
 * Shows a project's version history in a grid on a single-step wizard page, where tags are edited
 * directly in the grid. Selecting a row opens its Tag cell for editing. Finish ends any open edit
 * and then has TagConfigViewModel send the changed tags, and closing the wizard also ends the
 * edit.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects.Tag;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Tag
{
    /// <summary>
    /// Represents a tag configuration page.
    /// </summary>
    public partial class TagConfigPage : WizardDialogPage
    {
        private readonly TagConfigViewModel viewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="TagConfigPage"/> class.
        /// </summary>
        /// <param name="viewModel">The view model</param>
        public TagConfigPage(TagConfigViewModel viewModel)
        {
            InitializeComponent();

            this.viewModel = viewModel;
            // The grid binds to the view model's Versions, which fills in asynchronously after
            // construction.
            DataContext = viewModel;

            VersionGrid.SelectedRowsCollectionChanged += OnVersionGridSelectedRowsCollectionChanged;
            FinishClicked += OnFinishClicked;
            WizardClosing += OnWizardClosing;
        }

        public override void InitButtons()
        {
            // Back and Next are hidden, so this page is the only step. Finish starts disabled, and
            // TagConfigViewModel turns it on through its ButtonModel once any version reports a
            // change.
            BackButtonVisibility = Visibility.Collapsed;
            NextButtonVisibility = Visibility.Collapsed;
            IsFinishEnabled = false;
            IsCancelEnabled = true;
        }

        private void OnVersionGridSelectedRowsCollectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            // The event also fires when selection is cleared; there is no row to edit then.
            if (VersionGrid.SelectionSettings.SelectedRows.Count == 0)
            {
                return;
            }
            Row row = VersionGrid.SelectionSettings.SelectedRows[0];
            // Only the first selected row is used, and editing starts in its "Tag" column.
            VersionGrid.EnterEditMode(row.Cells["Tag"]);
        }

        private void OnFinishClicked(object sender, CancelEventArgs e)
        {
            // Ends the cell edit that row selection started before UpdateTags collects the changed
            // versions.
            VersionGrid.ExitEditMode(true);
            viewModel.UpdateTags();
        }

        private void OnWizardClosing(object sender, EventArgs e)
        {
            VersionGrid.ExitEditMode(true);
        }
    }
}
