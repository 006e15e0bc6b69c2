/*
 * Keeps the designer's current selected model and activated model as two separate values. Select
 * and Activate each swap in the new model and raise their own event, which carries both the old
 * and the new value.
 */
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Services;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Services
{
    public class SelectionService : DesignerBaseService, ISelectionService
    {
        DataModel selectedModel;
        DataModel activatedModel;

        public SelectionService(DesignerContext context) : base(context)
        {
        }

        public DataModel SelectedModel
        {
            get { return selectedModel; }
        }

        /// <summary>
        /// Both events start with an empty delegate, so they can be raised without a null check
        /// even when nothing has subscribed.
        /// </summary>
        public event ValueChangedEventHandler<DataModel> Selected =
            delegate { };

        public event ValueChangedEventHandler<DataModel> Activated =
            delegate { };

        public void Select(DataModel model)
        {
            // The event is raised even when the model passed in is the one already selected.
            DataModel oldValue = selectedModel;
            selectedModel = model;
            Selected(this, new ValueChangedEventArgs<DataModel>(oldValue, model));
        }

        public void Activate(DataModel model)
        {
            DataModel oldValue = activatedModel;
            activatedModel = model;
            Activated(this, new ValueChangedEventArgs<DataModel>(oldValue, model));
        }
    }
}
