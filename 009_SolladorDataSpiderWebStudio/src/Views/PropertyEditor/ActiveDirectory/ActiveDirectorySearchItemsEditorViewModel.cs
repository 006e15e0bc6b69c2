/*
 * View model for the search-items dialog. It moves selected entries between the hidden and shown
 * collections of an Items object, keeps the receiving collection sorted, and can restore the
 * defaults. It reads selections and sets the checkboxes and OK button directly on the editor it
 * was given. OKButtonExecuted writes the result as "allNames:shownIndexes" into the field's
 * settingItemValue constraint and passes it on through OnActionPerformed.
 */
using System.Linq;
using System.Windows.Input;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.ActiveDirectory
{
	public class ActiveDirectorySearchItemsEditorViewModel
	{
		private readonly ConfigElementField field;
		private readonly ActiveDirectorySearchItemsEditor editor;

		private readonly Items items;

		private readonly ICommand toShownItemCommand;
		private readonly ICommand toHiddenItemCommand;
		private readonly ICommand setDefaultItemCommand;
		private readonly ICommand okCommand;

		public ActiveDirectorySearchItemsEditorViewModel(ConfigElementField field, ActiveDirectorySearchItemsEditor editor)
		{
			this.field = field;
			this.editor = editor;

			items = new Items();
			toShownItemCommand = new ToShownItemCommand(this);
			toHiddenItemCommand = new ToHiddenItemCommand(this);
			setDefaultItemCommand = new SetDefaultItemCommand(this);
			okCommand = new OKCommand(this);
		}

		public Items Items
		{
			get { return items; }
		}

		public ICommand ToShownItemCommand
		{
			get { return toShownItemCommand; }
		}

		internal void ToShownItem()
		{
			System.Collections.IList selectedItems = editor.HiddenItemsList.SelectedItems;
			if (selectedItems.Count > 0)
			{
				// The selection is copied to a list first, because removing items from HiddenItems
				// can change the bound SelectedItems collection while it is being read.
				var list = selectedItems.Cast<Item>().ToList();
				foreach (var item in list)
					items.HiddenItems.Remove(item);
				// Moved items are merged with the existing shown items, sorted by Item's
				// comparison, and the collection is refilled, so new entries land in order instead
				// of at the end.
				list.AddRange(items.ShownItems);
				list.Sort();
				items.ShownItems.Clear();
				foreach (var item in list)
					items.ShownItems.Add(item);
			}

			// OK stays enabled only while at least one item is shown, and both checkboxes are
			// reset because the old selection no longer applies.
			setOKButtonEnabled();
			SetUnchecked();
		}

		public ICommand ToHiddenItemCommand
		{
			get { return toHiddenItemCommand; }
		}

		internal void ToHiddenItem()
		{
			System.Collections.IList selectedItems = editor.ShownItemsList.SelectedItems;
			if (selectedItems.Count > 0)
			{
				var list = selectedItems.Cast<Item>().ToList();
				foreach (var item in list)
					items.ShownItems.Remove(item);
				list.AddRange(items.HiddenItems);
				list.Sort();
				items.HiddenItems.Clear();
				foreach (var item in list)
					items.HiddenItems.Add(item);
			}

			setOKButtonEnabled();
			SetUnchecked();
		}

		public ICommand SetDefaultItemCommand
		{
			get { return setDefaultItemCommand; }
		}

		internal void SetDefaultItem()
		{
			// Refills both collections from the default sets, discarding every move made so far.
			items.ShownItems.Clear();
			foreach (var item in items.DefaultShownItems)
				items.ShownItems.Add(item);
			items.HiddenItems.Clear();
			foreach (var item in items.DefaultHiddenItems)
				items.HiddenItems.Add(item);

			setOKButtonEnabled();
			SetUnchecked();
		}

		public ICommand OKCommand
		{
			get { return okCommand; }
		}

		internal void OKButtonExecuted()
		{
			// The name part comes from the default shown and hidden sets, not from the current
			// collections, so it is always the full sorted set; only the index part reflects the
			// user's choice. Defaults A, B, C with shown items of Index 1 and 2 give "A,B,C:1,2".
			var mergedItems = new System.Collections.Generic.List<Item>(items.DefaultShownItems);
			mergedItems.AddRange(items.DefaultHiddenItems);
			mergedItems.Sort();
			var valueAllNames = Sollador.DataSpider.Framework.Util.ArrayUtil.Convert(mergedItems, item => item.Name);
			string csv1 = Concat2Csv(valueAllNames);
			var valueShowIndexes = Sollador.DataSpider.Framework.Util.ArrayUtil.Convert(items.ShownItems, item => item.Index.ToString());
			string csv2 = Concat2Csv(valueShowIndexes);
			var value = string.Format("{0}:{1}", csv1, csv2);
			field.FieldConstraint["settingItemValue"] = value;
			var param = new StringParam(value);
			// The response handler is empty, so the reply is ignored.
			field.OnActionPerformed(param, response => { });
		}

		private static string Concat2Csv(string[] values)
		{
			// Joins with commas and no quoting or escaping; ["a","b","c"] gives "a,b,c", and an
			// empty array gives "".
			string csv = "";
			for (int i = 0, l = values.Length; i < l; i++)
			{
				if (i == 0)
					csv = string.Format("{0}", values[i]);
				else
					csv = string.Format("{0},{1}", csv, values[i]);
			}
			return csv;
		}

		private void SetUnchecked()
		{
			editor.SelectAllHiddenItemsCheckBox.IsChecked = false;
			editor.SelectAllShownItemsCheckBox.IsChecked = false;
		}

		private void setOKButtonEnabled()
		{
			// With nothing shown, OK is disabled.
			editor.OKButton.IsEnabled = (items.ShownItems.Count > 0);
		}
	}

	/// <summary>
	/// Command that can always run and hands every execution to ToShownItem, ignoring its
	/// parameter; CanExecuteChanged is never raised here.
	/// </summary>
	public class ToShownItemCommand : ICommand
	{
		public event System.EventHandler CanExecuteChanged;

		private ActiveDirectorySearchItemsEditorViewModel viewModel;

		public ToShownItemCommand(ActiveDirectorySearchItemsEditorViewModel viewModel)
		{
			this.viewModel = viewModel;
		}

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public void Execute(object parameter)
		{
			viewModel.ToShownItem();
		}
	}
}
