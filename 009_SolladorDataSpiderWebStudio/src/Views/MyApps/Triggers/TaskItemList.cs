/*
 * Owns the observable collection of TaskItems that the view binds to. It provides a snapshot array
 * of their names, used for duplicate checks and new-name generation, and a lookup by task id that
 * returns null when nothing matches.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Triggers
{
	public class TaskItemList
	{
		private readonly ObservableCollection<TaskItem> tasks;

		public TaskItemList()
		{
			tasks = new ObservableCollection<TaskItem>();
		}

		public ObservableCollection<TaskItem> Tasks
		{
			get { return tasks; }
		}

		public string[] Names
		{
			get { return Tasks.Select(task => task.Name).ToArray(); }
		}

		public TaskItem Search(string id)
		{
			return Tasks.FirstOrDefault(task => task.Model.Id == id);
		}
	}
}
