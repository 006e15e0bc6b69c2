/*
 * Internal by default, this factory delivers a property config view model and an Exception through
 * a callback instead of returning it.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views
{
	using System;
	using Sollador.DataSpider.WebStudio.Models.Properties;
	using Sollador.DataSpider.WebStudio.Views.PropertyConfig;

	interface IPropertyConfigViewModelFactory
	{
		void CreatePropertyConfigViewModel(Action<IPropertyConfigViewModel, Exception> callback);
	}
}
