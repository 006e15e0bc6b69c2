/*
 * Wizard page for picking one global schema from a grid and previewing it as a tree. The
 * constructor subscribes to row selection changes and limits the grid to single-row selection.
 * Init must be called once DataContext holds a LoadGlobalSchemaPageViewModel, because both it and
 * the selection handler read that view model. Each selection change either clears the preview or
 * rebuilds it from the schema the view model picked. Finish is enabled only while exactly one row
 * is selected.
 */
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.Controls.GlobalSchema;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
    public partial class LoadGlobalSchemaPage
    {
        public LoadGlobalSchemaPage()
        {
            InitializeComponent();

            SchemaList.GlobalSchemaListGrid.SelectedRowsCollectionChanged += new System.EventHandler<Infragistics.Controls.Grids.SelectionCollectionChangedEventArgs<Infragistics.Controls.Grids.SelectedRowsCollection>>(SelectedGlobalSchemaChanged);
            // Single selection makes the one-row check in the handler the normal case rather than
            // a filter.
            SchemaList.GlobalSchemaListGrid.SelectionSettings.RowSelection = SelectionType.Single;

        }

        public void Init()
        {
            // Hands the panel its own list view model; this throws or misbehaves if the page's
            // DataContext is not yet the expected view model.
            this.SchemaList.DataContext = ViewModel.SchemaList;
        }

        /// <summary>
        /// Only Cancel starts enabled; Finish becomes available through the selection handler, and
        /// Back and Next stay off, so this page ends the wizard.
        /// </summary>
        public override void InitButtons()
        {
            IsBackEnabled = false;
            IsNextEnabled = false;
            IsFinishEnabled = false;
            IsCancelEnabled = true;
        }

        public LoadGlobalSchemaPageViewModel ViewModel { get { return this.CastDataContext<LoadGlobalSchemaPageViewModel>(); } }

        public void SelectedGlobalSchemaChanged(object sender, Infragistics.Controls.Grids.SelectionCollectionChangedEventArgs<Infragistics.Controls.Grids.SelectedRowsCollection> e)
        {
            // Covers deselection (zero rows): Finish is disabled and the preview is emptied so no
            // stale tree remains.
            if (this.SchemaList.GlobalSchemaListGrid.SelectionSettings.SelectedRows.Count != 1)
            {
                IsFinishEnabled = false;
                SchemaList.SchemaTree.Children.Clear();
            }
            else
            {
                IsFinishEnabled = true;
                var selectedRow = this.SchemaList.GlobalSchemaListGrid.SelectionSettings.SelectedRows[0];
                // The view model must update SelectedSchema before the tree is built below, since
                // the tree reads it.
                ViewModel.SelectedSchemaChanged(selectedRow.Index);
                // The old preview is cleared first, so the panel holds at most one tree.
                SchemaList.SchemaTree.Children.Clear();

                SchemaList.SchemaTree.Children.Add(StandAloneSchemaTree.Create(ViewModel.SelectedSchema.Schema));
            }
        }
    }
}
