/*
 * A base class for services that need a StudioContext. The constructor rejects a null context, and
 * subclasses reach the context and the studio UI service through protected properties.
 */
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Models
{
	public class BaseService : IService
	{
		private readonly StudioContext studioContext;

		protected BaseService(StudioContext studioContext)
		{
			Assert.NotNull(studioContext, "StudioContext");
			this.studioContext = studioContext;
		}

		protected StudioContext StudioContext
		{
			get
			{
				return studioContext;
			}
		}

		protected IStudioUiService StudioUiService
		{
			get
			{
				// The UI service is looked up again on every access, because nothing is cached.
				return studioContext.GetUiService<IStudioUiService>();
			}
		}
	}
}
