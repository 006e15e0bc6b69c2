/*
 * Wraps a trigger Task as a row in the file-style list. It passes through the task's fields,
 * formats a few of them (icon path, service/script, dates), parses an exit status out of the last
 * result text, and checks new names against the names of the owning TaskItemList.
 */
using System;
using System.Text.RegularExpressions;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Triggers;
using Sollador.DataSpider.WebStudio.Views.Controls.Files;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Triggers
{
	public class TaskItem : FileListItemBase
	{
		private readonly TaskItemList model;

		private readonly Task task;

		public TaskItem()
		{
		}

		public TaskItem(TaskItemList model, Task task)
		{
			// Validation is turned off while Name takes the task's own name and turned back on
			// afterwards, so the initial assignment is not checked against the list's names.
			AllowValidation = false;
			this.model = model;
			this.task = task;

			Name = task.Name;
			AllowValidation = true;
		}

		public string ImageUri
		{
			// Built from the module name; module "schedule_trigger" gives
			// "/triggerManager/trigger/schedule_trigger/smallicon".
			get { return string.Format("/triggerManager/trigger/{0}/smallicon", task.ModuleName); }
		}

		public string ModuleName
		{
			get { return task.ModuleName; }
		}

		public string TriggerType
		{
			get { return task.ModuleDisplayName; }
		}

		public string Detail
		{
			get { return task.Detail; }
		}

		public string Script
		{
			// Joins service and script with a slash; service "svc" and script "main" give
			// "svc/main".
			get { return string.Format("{0}/{1}", task.Service, task.Script); }
		}

		public string Type
		{
			get { return task.Type; }
		}

		public string Status
		{
			get { return task.StatusString; }
		}

		public string XmlLog
		{
			get { return task.LogLevel; }
		}

		public DateTime? LastExecutionTime
		{
			get { return ToDateTime(task.LastExecutionTime); }
		}

		public string LastExecutionResult
		{
			get { return task.LastExecutionResult; }
		}

		public override DateTime? Modified
		{
			get { return ToDateTime(task.Modified); }
		}

		public override string SystemDescription
		{
			get { return string.Format(MyTriggersStrings.TaskItemSystemDescription, task.ModuleDisplayName); }
		}

		public Task Model
		{
			get { return task; }
		}

		public bool IsDeleting { get; set; }

		public int? ExitStatus
		{
			get
			{
				if (string.IsNullOrEmpty(LastExecutionResult))
					return null;

				// Needs at least one character before "(" and takes the text between the last "("
				// and the last ")" after it; "Failed (1)" gives 1, and a text with no parentheses
				// gives null.
				var matchData = Regex.Match(LastExecutionResult, @".+\((.+)\)");
				if (matchData.Success)
					return int.Parse(matchData.Groups[1].Value);

				return null;
			}
		}

		protected override bool ContainsDuplication(string name)
		{
			// Exact, case-sensitive comparison against every name in the list, which includes this
			// item's own current entry.
			foreach (var other in model.Names)
			{
				if (other == name) return true;
			}

			return false;
		}

		private static DateTime? ToDateTime(long value)
		{
			// Zero stands for no recorded time and becomes null; any other value goes through
			// DateTimeUtil.FromJavaTime.
			if (value == 0) return null;
			return DateTimeUtil.FromJavaTime(value);
		}
	}
}
