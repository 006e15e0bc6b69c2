/*
 * Holds the observable list of LoggerModels shown in the logger grid. The list is filled from
 * LoggingManager at construction and again on each Refresh. LoggerNames takes a snapshot of the
 * current names, which the config wizard receives when it opens.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Logging;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Logger
{
	/// <summary>
	/// Logger メイン画面の ViewModel クラス
	/// </summary>
	public class LoggerMainViewModel : StudioBaseViewModel
	{
		private readonly ObservableCollection<LoggerModel> loggerList = new ObservableCollection<LoggerModel>();

		public LoggerMainViewModel (StudioContext context)
			: base(context)
		{
			InitLoggerList();
		}

		public ObservableCollection<LoggerModel> Loggers
		{
			get { return loggerList; }
		}

		/// <summary>
		///  ロガー名の一覧
		/// </summary>
		public string[] LoggerNames
		{
			get
			{
				List<string> names = new List<string>();
				foreach (LoggerModel lmodel in loggerList)
				{
					names.Add(lmodel.Name);
				}
				return names.ToArray();
			}
		}

		/// <summary>
		/// Non-editable loggers are skipped. Each editable one is sent to LoggingManager and
		/// counted at once, but its grid entry disappears only when the removal callback runs.
		/// </summary>
		public LoggerModel[] Remove (LoggerModel[] loggers)
		{
			List<LoggerModel> removedLoggers = new List<LoggerModel>();
			foreach (LoggerModel logger in loggers)
			{
				if (logger.IsEditable)
				{
					Remove(logger);
					removedLoggers.Add(logger);
				}
			}
			return removedLoggers.ToArray();
		}

		public void Refresh()
		{
			InitLoggerList();
		}

		private void Remove (LoggerModel logger)
		{
			LoggingManager.Instance.RemoveLogger(logger.Name, () => loggerList.Remove(logger));
		}

		private void InitLoggerList ()
		{
			// The list is emptied first and refilled inside the callback, with one LoggerModel for
			// each returned Logger.
			loggerList.Clear();
			LoggingManager.Instance.GetLoggerList(delegate(Models.Logging.Logger[] loggers)
				{
					foreach (Models.Logging.Logger logger in loggers)
					{
						loggerList.Add(new LoggerModel(logger));
					}
				});
		}
	}
}
