/*
 * Holds one top-level palette category. Subcategories and directly owned items are kept in
 * separate lists. Both are also mirrored into one ObservableCollection, Items, which a tree view
 * binds to. The add and remove methods run their changes and PropertyChanged notifications through
 * ThreadUtil.InvokeInMainThread. Dispose releases the disposable items and every subcategory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.ToolPalette {
	public class PaletteItemCategoryViewModel : INotifyPropertyChanged, IDisposable {
		/// <summary>
		/// Starts with an empty handler, so NotifyPropertyChanged can raise the event without a
		/// null check.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = (sender, e) => {};
		private string name;
		private readonly List<PaletteItemSubCategoryViewModel> subCategories = new List<PaletteItemSubCategoryViewModel>();
		private readonly List<PaletteItemViewModel> paletteItems = new List<PaletteItemViewModel>();

		// 必ずメインスレッドで更新されるので ObservableCollection で持つ
		private readonly ObservableCollection<PaletteItemViewModel> items = new ObservableCollection<PaletteItemViewModel>();

		public PaletteItemCategoryViewModel(string name) {
			this.name = name;
		}

		public void Dispose() {
			// Iterates the array snapshot from PaletteItems; items that do not implement
			// IDisposable are skipped.
			foreach (PaletteItemViewModel item in PaletteItems) {
				if (item is IDisposable) {
					((IDisposable) item).Dispose();
				}
			}

			foreach (PaletteItemSubCategoryViewModel subCategory in SubCategories) {
				subCategory.Dispose();
			}
		}

		public string Name {
			get {
				return name;
			}

			set {
				name = value;
				NotifyPropertyChanged("Name");
			}
		}

		public void AddSubCategory(PaletteItemSubCategoryViewModel subCategory) {
			// Adds to subCategories and Items in one main-thread action, so the two collections
			// change together.
			ThreadUtil.InvokeInMainThread(() => {
				subCategories.Add(subCategory);
				items.Add(subCategory);
				NotifyPropertyChanged("SubCategories");
			});
		}

		public void RemoveSubCategory(PaletteItemSubCategoryViewModel subCategory) {
			ThreadUtil.InvokeInMainThread(() => {
				subCategories.Remove(subCategory);
				items.Remove(subCategory);
				NotifyPropertyChanged("SubCategories");
			});
		}

		/// <summary>
		/// Finds a subcategory by exact Label match through ArrayUtil.Find.
		/// </summary>
		public PaletteItemSubCategoryViewModel this[string label] { get { return ArrayUtil.Find(subCategories, sub => sub.Label == label); } }

		public List<PaletteItemSubCategoryViewModel> SubCategories {
			get {
				return subCategories;
			}
		}

		public ObservableCollection<PaletteItemViewModel> Items {
			get {
				return items;
			}
		}

		public void AddPaletteItem(PaletteItemViewModel item) {
			ThreadUtil.InvokeInMainThread(() => {
				paletteItems.Add(item);
				items.Add(item);
				NotifyPropertyChanged("PaletteItems");
			});
		}

		public void RemovePaletteItem(PaletteItemViewModel item) {
			ThreadUtil.InvokeInMainThread(() => {
				paletteItems.Remove(item);
				items.Remove(item);
				NotifyPropertyChanged("PaletteItems");
			});
		}

		/// <summary>
		/// Builds a new array on each read, so callers get a snapshot that later adds and removes
		/// do not change.
		/// </summary>
		public PaletteItemViewModel[] PaletteItems {
			get {
				return paletteItems.ToArray();
			}
		}

		/// <summary>
		/// アイテムを持たないサブカテゴリを削除する。
		/// </summary>
		public void Normalize() {
			// Walks backwards so RemoveAt does not shift indices still to be visited; with item
			// counts [2,0,0], indices 2 and 1 are removed and index 0 stays.
			for (int i = subCategories.Count - 1; i >= 0; i--) {
				if (subCategories[i].PaletteItems.Count == 0) {
					// Captured in a local so the lambda removes this object rather than reading
					// subCategories[i] after the list has shifted.
					PaletteItemSubCategoryViewModel empty = subCategories[i];
					// subCategories changes directly here, while Items changes only inside the
					// main-thread action, and no SubCategories notification is raised.
					subCategories.RemoveAt(i);
					ThreadUtil.InvokeInMainThread(() => {
						items.Remove(empty);
					});
				}
			}
		}

		private void NotifyPropertyChanged(string name) {
			ThreadUtil.InvokeInMainThread(() => {
				// The event is raised on the main thread, so UI bound to this model receives it
				// there.
				this.PropertyChanged(this, new PropertyChangedEventArgs(name));
			});
		}
	}
}
