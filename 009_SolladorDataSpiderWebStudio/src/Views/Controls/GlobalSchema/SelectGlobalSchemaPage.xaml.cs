/*
 * A wizard page that lets the user pick exactly one global schema and shows a tree preview of it.
 * The page view model owns a list panel view model, built with the names to hide, and Init hands
 * it to the embedded panel as its DataContext. Init therefore needs the page's own DataContext to
 * already hold a SelectGlobalSchemaPageViewModel. When the grid selection changes, the page turns
 * the selected row index into a schema through the view model. It then enables Finish only for a
 * single selection and rebuilds the preview tree.
 */
using System.Linq;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.GlobalSchema;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalSchema;
using Sollador.DataSpider.WebStudio.Views.Designer;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Infragistics.Controls.Grids;

namespace Sollador.DataSpider.WebStudio.Views.Controls.GlobalSchema
{
    public class SelectGlobalSchemaPageViewModel
    {
        public SelectGlobalSchemaPageViewModel(StudioContext context, string[] gsNamesNotToShow)
        {
            SchemaList = new GlobalSchemaListPanelViewModel(context, gsNamesNotToShow);
        }

        /// <summary>
        /// Written by SelectedSchemaChanged and read by the page right after it to build the
        /// preview.
        /// </summary>
        public Sollador.DataSpider.WebStudio.Models.GlobalSchema.GlobalSchema SelectedSchema { get; set; }

        public GlobalSchemaListPanelViewModel SchemaList { get; private set; }

        /// <summary>
        /// Steps through the list model's GlobalSchemas row + 1 times, so Current is the item at
        /// that index. For example, row 2 calls MoveNext three times and lands on the third schema.
        /// Grid row order must match the list model's order.
        /// </summary>
        internal void SelectedSchemaChanged(int row)
        {
            System.Collections.Generic.IEnumerator<GlobalSchemaModel> enumerator = SchemaList.ListModel.GlobalSchemas.GetEnumerator();
            for (int i = 0; i <= row; i++)
            {
                enumerator.MoveNext();               
            }
            SelectedSchema = enumerator.Current.Schema;
        }
    }

    /// <summary>
    /// Select global schema page
    /// </summary>
    public partial class SelectGlobalSchemaPage
    {

        public SelectGlobalSchemaPage()
        {
            InitializeComponent();
            // Subscribed in the constructor so selection changes reach the handler as soon as the
            // grid has rows.
            SchemaList.GlobalSchemaListGrid.SelectedRowsCollectionChanged += SelectedGlobalSchemaChanged;
            // Single selection means the handler normally sees zero or one selected row.
            SchemaList.GlobalSchemaListGrid.SelectionSettings.RowSelection = SelectionType.Single;
  
        }

        public void Init()
        {            
            // ViewModel casts the page's DataContext, so that context must be set before Init
            // runs.
            SchemaList.DataContext = ViewModel.SchemaList;
        }

        public override void InitButtons()
        {
            // Only Cancel is available until a row is selected; the selection handler enables
            // Finish.
            IsBackEnabled = false;
            IsNextEnabled = false;
            IsFinishEnabled = false;
            IsCancelEnabled = true;

        }

        /// <summary>
        /// See Also: <see cref="P:ControlUtil.CastDataContext{T}"/> in the WebStudio.Framework project
        /// to avoid frequent cast syntaxes when retrieving the DataContext from XAML
        /// </summary>
        public SelectGlobalSchemaPageViewModel ViewModel
        {
            get { return ControlUtil.CastDataContext<SelectGlobalSchemaPageViewModel>(this); }
        }
        

            public void SelectedGlobalSchemaChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
            {
                // Zero selected rows, as after a deselection, disables Finish and removes the
                // previous preview.
                if (SchemaList.GlobalSchemaListGrid.SelectionSettings.SelectedRows.Count() != 1)
                {
                    IsFinishEnabled = false;
                    SchemaList.SchemaTree.Children.Clear();
                    return;
                }
                IsFinishEnabled = true;
                Row row = SchemaList.GlobalSchemaListGrid.SelectionSettings.SelectedRows[0];
                // The grid row index is resolved to a schema by position in the view model's list.
                ViewModel.SelectedSchemaChanged(row.Index);
                Sollador.DataSpider.WebStudio.Models.GlobalSchema.GlobalSchema schema = ViewModel.SelectedSchema;
                // The old tree is removed first, so only the current schema's preview is shown.
                SchemaList.SchemaTree.Children.Clear();
                SchemaList.SchemaTree.Children.Add(DesignerProxy.GenerateSchemaTree(schema.Schema));
            }

    }
}
