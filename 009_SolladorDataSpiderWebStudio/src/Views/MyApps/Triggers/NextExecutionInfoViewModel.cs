/*
 * Shows when a schedule trigger runs next. The view model holds a label visibility and an
 * information text, both raising change notifications. It asks the trigger service for the
 * next-execution info and sets them from the reply. Initialize resets to a collapsed label and
 * empty text, and the constructor calls it.
 */
using System;
using System.Windows;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Triggers;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Triggers
{
	public class NextExecutionInfoViewModel : StudioBaseViewModel
	{
		private readonly ITriggerService triggerService;

		private Visibility labelVisibility;

		private string information;

		public NextExecutionInfoViewModel(StudioContext context)
			: base(context)
		{
			triggerService = context.GetService<ITriggerService>();

			Initialize();
		}

		public Visibility LabelVisibility
		{
			get { return labelVisibility; }
			set
			{
				labelVisibility = value;
				NotifyPropertyChanged("LabelVisibility");
			}
		}

		public string Information
		{
			get { return information; }
			set
			{
				information = value;
				NotifyPropertyChanged("Information");
			}
		}

		public void Initialize()
		{
			LabelVisibility = Visibility.Collapsed;
			Information = string.Empty;
		}

		public void ShowInformation(Task task)
		{
			// Checks that the task's module name is schedule_trigger before the service is
			// queried.
			Assert.Equals("schedule_trigger", task.ModuleName, "ModuleName");

			triggerService.GetNextExecutionInfo(task, delegate(NextExecutionInfo info) {
				// Expired is tested before disabled, so a task that is both shows the expired
				// message; the label is shown only when an actual time is displayed.
				if (info.IsExpired)
				{
					LabelVisibility = Visibility.Collapsed;
					Information = MyTriggersStrings.TaskExpiredMessage;
				}
				else if (info.IsDisabled)
				{
					LabelVisibility = Visibility.Collapsed;
					Information = MyTriggersStrings.TaskDisabledMessage;
				}
				else
				{
					LabelVisibility = Visibility.Visible;
					// info.Next is converted through DateTimeUtil.FromJavaTime and formatted to
					// the minute on a 24-hour clock; the "/" in the pattern is replaced by the
					// current culture's date separator.
					Information = DateTimeUtil.FromJavaTime(info.Next).ToString("yyyy/MM/dd HH:mm");
				}
			});
		}
	}
}
