/*
 * Holds a global schema list view model built from the same studio context, plus a Schema string
 * that SelectedGlobalSchemaChanged fills with the text of the schema at a given row position.
 */
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.GlobalSchema;
using Sollador.DataSpider.WebStudio.Views.Controls.GlobalSchema;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalSchema
{
    public class GlobalSchemaMainPanelViewModel : StudioBaseViewModel
    {
        public GlobalSchemaMainPanelViewModel(StudioContext context) : base(context)
        {
            this.SchemaList = new GlobalSchemaListPanelViewModel(context);
        }

        public string Schema { get; set; }

        public GlobalSchemaListPanelViewModel SchemaList { get; set; }

        public void SelectedGlobalSchemaChanged(int row)
        {
            // Advances the enumerator row + 1 times, so row 0 takes one MoveNext and yields the
            // first schema. Its nested Schema text is then stored in Schema.
            var iterator = SchemaList.ListModel.GlobalSchemas.GetEnumerator();
            for (int i = 0; i <= row; i++)
            {
                iterator.MoveNext();
            }
            GlobalSchemaModel model = iterator.Current;

            this.Schema = model.Schema.Schema;
        }
    }
}
