using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Models
{
	/// <summary>
	/// The studio context of the session now open, for the managers that reach it through the type
	/// (StudioContext.PostCommandAsync(...)) rather than through an instance. The shell sets Current
	/// when it takes over the context of a login and sets it back to null at logout.
	/// </summary>
	public static class CurrentStudioContext
	{
		private static StudioContext current;

		extension(StudioContext)
		{
			public static StudioContext Current
			{
				get { return current; }
				set { current = value; }
			}

			public static void PostCommandAsync(string uri, Request request, ResponseReceiveHandler callback, bool throwsCommunicationError = true, bool throwsServerError = true)
			{
				current.PostCommandAsync(uri, request, callback, throwsCommunicationError, throwsServerError);
			}

			public static void PostCommandParallel(string uri, Request request, ResponseReceiveHandler callback, bool throwsCommunicationError = true, bool throwsServerError = true)
			{
				current.PostCommandParallel(uri, request, callback, throwsCommunicationError, throwsServerError);
			}

			public static TType GetService<TType>() where TType : IService
			{
				return current.GetService<TType>();
			}
		}
	}
}
