/*
 * Keeps an ordered, observable list of global schema models behind a read-only IEnumerable view.
 * Callers change it only through Add, Remove and Clear, while binding targets still get the
 * collection's change notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalSchema;

namespace Sollador.DataSpider.WebStudio.Views.Controls.GlobalSchema
{
    public class GlobalSchemaListModel
    {
        private readonly ObservableCollection<GlobalSchemaModel> globalSchemas;

        public GlobalSchemaListModel()
        {
            globalSchemas = new ObservableCollection<GlobalSchemaModel>();
        }

        public IEnumerable<GlobalSchemaModel> GlobalSchemas
        {
            get { return globalSchemas; }
        }

        public void Add(GlobalSchemaModel item)
        {
            globalSchemas.Add(item);
        }

        public void Clear()
        {
            globalSchemas.Clear();
        }

        public void Remove(GlobalSchemaModel item)
        {
            globalSchemas.Remove(item);
        }

        public string[] Names
        {
            // Builds a new array of names in list order on every read; an empty list gives an
            // empty array.
            get { return globalSchemas.Select(schema => schema.Name).ToArray(); }
        }
    }
}
