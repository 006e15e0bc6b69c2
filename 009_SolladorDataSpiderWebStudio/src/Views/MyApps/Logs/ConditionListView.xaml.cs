/*
 * Tree of saved search conditions that turns mouse input into higher-level actions. Left-button
 * presses and releases on items go to a MouseClickManager, whose double-click event is raised
 * again as ItemDoubleClicked with the first selected condition. A right press selects the item
 * under the pointer and attaches ItemContextMenu to that element the first time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollador.DataSpider.Framework.Util;
using Infragistics.Controls.Menus;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Logs
{
	public partial class ConditionListView : XamTree
	{
		/// <summary>
		/// Starts with an empty handler so raising it needs no null check.
		/// </summary>
		public event ConditionItemEventHandler ItemDoubleClicked = (sender, e) => { };
		public XamContextMenu ItemContextMenu { get; set; }
		private readonly MouseClickManager mouseClickManager;

		public ConditionListView()
		{
			InitializeComponent();

			mouseClickManager = new MouseClickManager(this, 500);
			mouseClickManager.DoubleClick += OnMouseClickManagerDoubleClick;
		}

		public SearchConditionItem[] SelectedConditions
		{
			get
			{
				var conditions = new List<SearchConditionItem>();
				// Each selected item is cast to SearchConditionItem; an item of another type would
				// throw InvalidCastException.
				foreach (var item in SelectedItems) {
					conditions.Add((SearchConditionItem)item);
				}
				return conditions.ToArray();
			}
		}

		private void OnMouseClickManagerDoubleClick(object sender, MouseButtonEventArgs e)
		{
			ItemDoubleClicked(this, new ConditionItemEventArgs((SearchConditionItem)SelectedItems[0]));
		}

		private void OnTreeViewItemMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			mouseClickManager.HandleMouseLeftButtonDown(sender, e);
		}

		private void OnTreeViewItemMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			mouseClickManager.HandleMouseLeftButtonUp(sender, e);
		}

		private void OnTreeViewItemMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Marked handled so the right press does not route further up the tree.
			e.Handled = true;

			var uiElement = (FrameworkElement)sender;
			var item = (SearchConditionItem)uiElement.DataContext;
			item.IsSelected = true;

			// Checks for an existing manager so later right clicks on the same element reuse it
			// instead of creating another.
			if (ContextMenuService.GetManager(uiElement) == null) {
				var manager = new ContextMenuManager { ContextMenu = ItemContextMenu };
				ContextMenuService.SetManager(uiElement, manager);
			}
		}
	}
}
