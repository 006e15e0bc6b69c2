/*
 * Selection contract with two separate states, selected and activated. Each has its own setter
 * method and its own ValueChangedEventHandler<DataModel> event.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	using Sollador.DataSpider.Framework.DataObjects;
	using Sollador.DataSpider.Framework.Services;
	using Sollador.DataSpider.Framework.Util;

	public interface ISelectionService : IService
	{
		event ValueChangedEventHandler<DataModel> Selected;
		event ValueChangedEventHandler<DataModel> Activated;
		void Select(DataModel model);
		void Activate(DataModel model);
	}
}
