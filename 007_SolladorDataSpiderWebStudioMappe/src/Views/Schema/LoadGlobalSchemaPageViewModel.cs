/*
 * View model for the global schema loading page. It owns the global schema list panel's view model
 * and holds the schema chosen by grid row index. It also holds a synchronize flag that starts
 * true.
 */
using Sollador.DataSpider.WebStudio.Views.Controls.GlobalSchema;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.GlobalSchema;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalSchema;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Schema
{
    public class LoadGlobalSchemaPageViewModel
    {
        public LoadGlobalSchemaPageViewModel(StudioContext context)
        {
            IsToSynchronize = true;
            SchemaList = new GlobalSchemaListPanelViewModel(context);
        }

        public GlobalSchema SelectedSchema { get; set; }

        public bool IsToSynchronize { get; set; }

        public GlobalSchemaListPanelViewModel SchemaList { get; private set; }

        /// <summary>
        /// Maps a grid row index to the list's schema by walking the enumerator; assumes the grid
        /// rows follow the enumeration order of GlobalSchemas.
        /// </summary>
        internal void SelectedSchemaChanged(int row)
        {
            var selectedSchema = SchemaList.ListModel.GlobalSchemas.GetEnumerator();
            // MoveNext runs row + 1 times because a fresh enumerator starts before the first item;
            // e.g. row 0 calls it once and lands on the first schema, row 2 calls it three times
            // and lands on the third.
            for (int i = 0; i <= row; i++)
            {
                selectedSchema.MoveNext();
            }
            SelectedSchema = selectedSchema.Current.Schema;
        }
    }

}
