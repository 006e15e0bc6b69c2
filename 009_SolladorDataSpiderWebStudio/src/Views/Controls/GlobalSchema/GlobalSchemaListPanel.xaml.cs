/*
 * Loads the global schema list from the schema service into a list model, sorted by name, with any
 * schema whose name is in an exclusion list left out. The list reloads after a deletion or on
 * Refresh. Loading goes through a service callback, and an initializing flag makes reload requests
 * that arrive before that callback runs return without doing anything. The panel reaches its view
 * model by casting its DataContext.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.GlobalSchema;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalSchema;

namespace Sollador.DataSpider.WebStudio.Views.Controls.GlobalSchema
{

    public class GlobalSchemaListPanelViewModel : StudioBaseViewModel
    {
        /// <summary>
        /// Schema names compared exactly against each schema's Name; a schema whose name is in this
        /// array is never added to ListModel.
        /// </summary>
        readonly string[] namesNotToShow;
        readonly GlobalSchemaListModel listModel;
        readonly IGlobalSchemaService globalSchemaService;
        /// <summary>
        /// True from the start of a load until the service callback has filled the list; only that
        /// callback clears it.
        /// </summary>
        bool initializing;

        /// <summary>
        /// An empty exclusion array, so every schema the service returns is listed.
        /// </summary>
        public GlobalSchemaListPanelViewModel(StudioContext studioContext) : this(studioContext, new string[0])
        {
        }

        public GlobalSchemaListPanelViewModel(StudioContext studioContext, string[] gsNamesNotToShow) : base(studioContext)
        {
            namesNotToShow = gsNamesNotToShow;
            listModel = new GlobalSchemaListModel();
            globalSchemaService = studioContext.GetService<IGlobalSchemaService>();
            // The first load starts during construction, so the service must already be resolved
            // on the line above.
            InitListModel();
        }

        public GlobalSchemaListModel ListModel
        {
            get { return listModel; }
        }

        public void Delete(System.Collections.Generic.List<GlobalSchemaModel> items)
        {
            // Deletion takes the underlying schema objects and passes InitListModel as the
            // completion callback, so the list reloads once the service reports back.
            globalSchemaService.DeleteGlobalSchemas(items
                                                    .Select(item => item.Schema).ToList(), InitListModel);
        }

        public void Refresh()
        {
            InitListModel();
        }

        void InitListModel()
        {
            // A load is already in flight, so this request is dropped rather than clearing a list
            // the pending callback is about to fill.
            if (initializing)
            {
                return;
            }

            initializing = true;
            // Cleared before the request, so the list stays empty until the callback adds the new
            // items.
            listModel.Clear();
            globalSchemaService.GetGlobalSchemaList(schemas =>
            {
                // Ordinal comparison sorts by character code, so "Zeta" comes before "alpha"; the
                // array from the service is sorted in place.
                Array.Sort(schemas, (lhs, rhs) => string.CompareOrdinal(lhs.Name, rhs.Name));
                foreach (Sollador.DataSpider.WebStudio.Models.GlobalSchema.GlobalSchema schema in
                    schemas.Where(schema => !namesNotToShow.Contains(schema.Name)))
                {
                    listModel.Add(new GlobalSchemaModel(schema));
                }
                // Reset only after every item has been added, so a Refresh made during the
                // callback is still ignored.
                initializing = false;
            });
        }
    }

    public partial class GlobalSchemaListPanel
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public GlobalSchemaListPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// See Also: <see cref="P:ControlUtil.CastDataContext{T}"/> in the WebStudio.Framework project
        /// to avoid frequent cast syntaxes when retrieving the DataContext from XAML
        /// </summary>
        public GlobalSchemaListPanelViewModel ViewModel
        {
            get { return ControlUtil.CastDataContext<GlobalSchemaListPanelViewModel>(this); }
        }

    }
}
