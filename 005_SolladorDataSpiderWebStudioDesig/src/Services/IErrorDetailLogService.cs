/*
 * Failure-detail log contract. Producers call AppendFailureInfo and Clear, and listeners subscribe
 * to the FailureInfoAppended and Reset events.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	using System;

	using Sollador.DataSpider.Framework.Services;
	using Sollador.DataSpider.WebStudio.Designer.Models.Script;

	public interface IErrorDetailLogService : IService
	{
		event EventHandler<FailureInfoEventArgs> FailureInfoAppended;
		event EventHandler Reset;
		void AppendFailureInfo(FailureInfo failureInfo);
		void Clear();
	}
}
