/*
 * Execution-log contract that exposes AppendLog and Clear to producers and the LogAppended and
 * Reset events to listeners.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Services
{
	using System;

	using Sollador.DataSpider.Framework.Services;

	public interface IExecutionLogService : IService
	{
		event EventHandler<LogEventArgs> LogAppended;
		event EventHandler Reset;
		void AppendLog(Log log);
		void Clear();
	}
}
