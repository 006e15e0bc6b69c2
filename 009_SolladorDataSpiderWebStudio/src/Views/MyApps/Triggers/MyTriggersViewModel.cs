/*
 * Keeps an observable, sorted list of trigger tasks in step with the trigger service, and forwards
 * user actions such as delete, copy, enable, log level, suspend, update and rename to that
 * service. Each service call takes a callback. The completion handlers either edit the list in
 * place or reload it through Refresh, which clears and refills it. For batch actions, a
 * CountDownNotifier is created with the task count, and its CountDown is passed as each call's
 * callback. Its AllDone handler then runs the follow-up step. Tasks enter the clipboard through
 * IntoClipboard before Copy reads them, and both clipboard changes and the copy-in-progress flag
 * raise IsPasteEnabledChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Explorer;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Triggers
{
	/// <summary>
	/// Immutable bundle of module name, label, task id and size, set once in the constructor and
	/// exposed through getters only.
	/// </summary>
	public class WizardArgs
	{
		private readonly string moduleName;
		private readonly string moduleLabel;
		private readonly string taskId;
		private readonly double width;
		private readonly double height;

		public WizardArgs(string moduleName, string moduleLabel, string taskId, double width, double height)
		{
			this.moduleName = moduleName;
			this.moduleLabel = moduleLabel;
			this.taskId = taskId;
			this.width = width;
			this.height = height;
		}

		public string ModuleName
		{
			get { return this.moduleName; }
		}

		public string ModuleLabel
		{
			get { return this.moduleLabel; }
		}

		public string TaskId
		{
			get { return this.taskId; }
		}

		public double Width
		{
			get { return this.width; }
		}

		public double Height
		{
			get { return this.height; }
		}
	}

	public class MyTriggersViewModel : StudioBaseViewModel
	{
		/// <summary>
		/// Starts with an empty delegate, so raising the event needs no null check when no handler
		/// is attached.
		/// </summary>
		public event EventHandler IsPasteEnabledChanged = delegate { };

		private readonly ITriggerService triggerService;

		private readonly TaskItemList taskList;

		/// <summary>
		/// Filled by IntoClipboard; Copy reads its Contents but does not clear them, so the same
		/// set can be pasted again.
		/// </summary>
		private readonly Clipboard<TaskItem> clipboard;

		/// <summary>
		/// Guards only the clear-and-refill in InitTaskList; the other callbacks that add or remove
		/// items do not take this lock.
		/// </summary>
		private readonly object lockObject = new object();

		/// <summary>
		/// Set at the start of Copy and cleared by its AllDone handler; while it is true,
		/// IsPasteEnabled is false.
		/// </summary>
		private bool copyInProgress;

		public MyTriggersViewModel(StudioContext context)
			: base(context)
		{
			triggerService = context.GetService<ITriggerService>();
			taskList = new TaskItemList();
			clipboard = new Clipboard<TaskItem>();
			// Any clipboard change can flip IsPasteEnabled, so bindings are told to read it again.
			clipboard.ContentsChanged += delegate { NotifyIsPasteEnabledChanged(); };

			// Loading starts here, so the list stays empty until the service answers GetTasks.
			InitTaskList();
		}

		public TaskItemList TaskList
		{
			get { return taskList; }
		}

		public bool IsPasteEnabled
		{
			get { return !copyInProgress && clipboard.Count > 0; }
		}

		public void Delete(TaskItem[] tasks)
		{
			foreach (var task in tasks)
				Delete(task);
		}

		public void IntoClipboard(TaskItem[] tasks)
		{
			clipboard.Add(tasks);
		}

		public void Copy()
		{
			// With an empty clipboard nothing is copied and the copy flag is never set.
			if (clipboard.Count <= 0) return;

			// Set before any service call, so paste is reported as disabled while copies are still
			// pending.
			copyInProgress = true;
			NotifyIsPasteEnabledChanged();

			var tasks = clipboard.Contents;
			// All names are chosen before copying starts, in the same order as tasks, so each name
			// is checked against the current list and against the other copies in this batch.
			var newNames = NewNames(tasks);

			// The counter starts at the number of tasks and each copy's completion counts it down;
			// for example, three clipboard tasks give three CountDown calls before paste is
			// re-enabled.
			var notifier = new CountDownNotifier(tasks.Length);
			notifier.AllDone += delegate {
				copyInProgress = false;
				NotifyIsPasteEnabledChanged();
			};

			for (int i = 0; i < tasks.Length; i++)
				Copy(tasks[i], newNames[i], notifier.CountDown);
		}

		public void SetEnabled(TaskItem[] tasks, bool enabled)
		{
			var notifier = new CountDownNotifier(tasks.Length);
			// The list is reloaded once for the whole batch rather than once per task.
			notifier.AllDone += delegate { Refresh(); };

			foreach (var task in tasks)
				triggerService.EnableTask(task.Model, enabled, notifier.CountDown);
		}

		public void SetLogLevel(TaskItem[] tasks, string logLevel)
		{
			var notifier = new CountDownNotifier(tasks.Length);
			notifier.AllDone += delegate { Refresh(); };

			foreach (var task in tasks)
				triggerService.SetXmlLog(task.Model, logLevel, notifier.CountDown);
		}

		public void Suspend(TaskItem[] tasks)
		{
			var notifier = new CountDownNotifier(tasks.Length);
			notifier.AllDone += delegate { Refresh(); };

			foreach (var task in tasks)
				triggerService.SuspendTask(task.Model, notifier.CountDown);
		}

		public void UpdateTask(UpdateTaskCommand command, string moduleName, string taskId, Property[] properties, bool enabled, Action callback)
		{
			// Refresh goes to the service as one callback and the caller's callback as another; a
			// null caller callback is simply skipped.
			triggerService.UpdateTask(command, moduleName, taskId, properties, enabled, Refresh, delegate {
				if (callback != null) callback();
			});
		}

		public void ConnectTest(string moduleName, Property[] properties, Action<DialogResponse> callback)
		{
			triggerService.ConnectTest(moduleName, properties, delegate(DialogResponse dialogResponse) {
				if (callback != null) callback(dialogResponse);
			});
		}

		/// <summary>
		/// Reloads the whole list rather than patching it, so every existing TaskItem is replaced
		/// by a freshly created one.
		/// </summary>
		public void Refresh()
		{
			InitTaskList();
		}

		public TriggerPropertyConfigurator GetPropertyConfigurator(string moduleName)
		{
			return triggerService.GetPropertyConfigurator(moduleName);
		}

		public void GetPropertyConfigurator(TaskItem task, Action<TriggerPropertyConfigurator> callback)
		{
			var target = task.Model;
			triggerService.GetProperties(target, delegate {
				// The configurator is built from target.Properties only inside the completion
				// handler, after GetProperties has answered for this task.
				var configurator = triggerService.GetPropertyConfigurator(target.ModuleName, target.Properties, target.Id);

				if (callback != null) callback(configurator);
			});
		}

		private void InitTaskList()
		{
			triggerService.GetTasks(delegate(Task[] tasks) {
				lock (lockObject)
				{
					// Clearing, sorting and re-adding happen under one lock, so the collection is
					// replaced by the service's current set in Task's own sort order; Array.Sort
					// reorders the received array in place.
					taskList.Tasks.Clear();
					Array.Sort(tasks);
					foreach (var task in tasks)
						taskList.Tasks.Add(CreateTaskItem(task));
				}
			});
		}

		private void Delete(TaskItem task)
		{
			// The item is looked up again by id once the service confirms, because the list may
			// have been reloaded in the meantime; if no item is found, nothing is removed.
			triggerService.RemoveTask(task.Model.Id, delegate {
				var taskItem = taskList.Search(task.Model.Id);
				if (taskItem != null) taskList.Tasks.Remove(taskItem);
			});
		}

		private void Copy(TaskItem task, string newName, Action callback)
		{
			triggerService.CopyTask(task.Model, newName, delegate(Task copied) {
				// The copy is appended at the end without sorting; the next Refresh puts it into
				// sorted position.
				taskList.Tasks.Add(CreateTaskItem(copied));

				if (callback != null) callback();
			});
		}

		private TaskItem CreateTaskItem(Task task)
		{
			var taskItem = new TaskItem(taskList, task);
			// Every item built here is hooked to the rename handler, so a Name edit in the view is
			// sent to the service.
			taskItem.Renamed += OnTaskItemRenamed;

			return taskItem;
		}

		private string[] NewNames(TaskItem[] tasks)
		{
			var list = new List<string>();
			// Seeded with the names currently in the list, so generated names avoid existing
			// tasks.
			var namingManager = new NamingManager(taskList.Names);

			foreach (var task in tasks)
			{
				var newName = namingManager.NewName(task.Name);
				list.Add(newName);
				// Registering the name just issued means the next NewName call in this loop sees
				// it as taken.
				namingManager.Register(newName);
			}

			return list.ToArray();
		}

		private void OnTaskItemRenamed(object sender, ValueChangedEventArgs<string> e)
		{
			var task = (TaskItem)sender;

			// Once the service answers, the item is replaced at the same index by one built from
			// the returned task, which keeps its list position; if the item has since disappeared,
			// nothing happens.
			triggerService.RenameTask(task.Model, e.NewValue, delegate(Task renamedTask) {
			    var current = taskList.Search(task.Model.Id);
				if (current == null) return;
				var index = taskList.Tasks.IndexOf(current);
				taskList.Tasks.RemoveAt(index);
				taskList.Tasks.Insert(index, CreateTaskItem(renamedTask));
			});
		}

		private void NotifyIsPasteEnabledChanged()
		{
			IsPasteEnabledChanged(this, EventArgs.Empty);
		}
	}
}
