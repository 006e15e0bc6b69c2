/*
 * Keeps the global resource rows in an ObservableCollection so bound views see every add, remove
 * and clear, while callers only get it as IEnumerable.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
	public class GlobalResourceListViewModel
	{
		private readonly ObservableCollection<GlobalResourceModel> globalResources;

		public GlobalResourceListViewModel()
		{
			globalResources = new ObservableCollection<GlobalResourceModel>();
		}

		public IEnumerable<GlobalResourceModel> GlobalResources
		{
			get { return globalResources; }
		}

		public void Add(GlobalResourceModel item)
		{
			globalResources.Add(item);
		}

		public void Clear()
		{
			globalResources.Clear();
		}

		public void Remove(GlobalResourceModel item)
		{
			globalResources.Remove(item);
		}

		/// <summary>
		/// Scans the rows in order and returns the first one whose Name is string-equal to the
		/// argument, or null when none matches. If names are duplicated, the earlier row wins.
		/// </summary>
		public GlobalResourceModel Search(string name)
		{
			foreach (GlobalResourceModel resource in globalResources)
			{
				if (resource.Name == name)
					return resource;
			}

			return null;
		}

		/// <summary>
		/// The array is rebuilt on every read, in collection order; an empty list gives an empty
		/// array.
		/// </summary>
		public string[] Names
		{
			get
			{
				List<string> names = new List<string>();
				foreach (GlobalResourceModel resource in globalResources)
				{
					names.Add(resource.Name);
				}

				return names.ToArray();
			}
		}
	}
}
