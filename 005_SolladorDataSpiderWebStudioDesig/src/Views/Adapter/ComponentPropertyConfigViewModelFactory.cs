/*
 * Builds the property-settings view model for one component and hands it to a caller-supplied
 * callback instead of returning it. The result comes back through the script service's
 * configurator call when the model supports a configurator, and is built directly otherwise.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views.Script;
using Sollador.DataSpider.WebStudio.Views.PropertyConfig;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Adapter
{
	internal class ComponentPropertyConfigViewModelFactory : IPropertyConfigViewModelFactory
	{
		/// <summary>
		/// モデル
		/// </summary>
		private readonly ComponentModel model;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		internal ComponentPropertyConfigViewModelFactory(ComponentModel model)
		{
			// The model is required up front, since every later step reads its Script,
			// DesignerContext and configurator support.
			Assert.NotNull(model, "Model");
			this.model = model;
		}

		public void CreatePropertyConfigViewModel(Action<IPropertyConfigViewModel, Exception> callback)
		{
			// Read before the service call, so the view model gets the script the model had when
			// the request was made.
			ScriptContent content = this.model.Script;

			IScriptService scriptService = this.model.DesignerContext.GetService<IScriptService>();
			if (this.model.SupportsPropertyConfigurator)
			{
				// The view model is built even when exception is non-null, and the exception is
				// passed along with it for the callback to handle.
				scriptService.CreatePropertyConfigurator(this.model, delegate(OperationPropertyConfigurator configurator, Exception exception)
				{
					if (callback != null)
					{
						callback(new ComponentPropertyConfigViewModel(content, this.model, configurator, false, true), exception);
					}
				});
			}
			else
			{
				if (callback != null)
				{
					// Without configurator support no service call is made; the view model gets a
					// null configurator and the callback gets a null exception.
					callback(new ComponentPropertyConfigViewModel(content, this.model, null, false, true), null);
				}
			}
		}
	}
}
