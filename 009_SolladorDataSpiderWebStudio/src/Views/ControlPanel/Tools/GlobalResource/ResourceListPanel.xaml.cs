/*
 * List of resources that reports selection changes and double clicks as ResourceItemEventArgs
 * events. Item mouse-down and mouse-up handlers pass through to a MouseClickManager built on this
 * control, which raises the double-click. Both events carry List.SelectedItem cast to
 * ResourceModel, so the item is null when nothing is selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
	public partial class ResourceListPanel : UserControl
	{
		private readonly MouseClickManager mouseClickManager;

		/// <summary>
		/// Empty delegates let both events be raised without null checks.
		/// </summary>
		public event EventHandler<ResourceItemEventArgs> ItemSelectionChanged = delegate {};
		public event EventHandler<ResourceItemEventArgs> ItemDoubleClicked = delegate {};

		public ResourceListPanel()
		{
			InitializeComponent();

			mouseClickManager = new MouseClickManager(this, 500);
			mouseClickManager.DoubleClick += OnMouseClickManagerDoubleClick;

			List.SelectionChanged += OnListSelectionChanged;
		}

		private void OnMouseClickManagerDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// The reported item is the list's current selection, not the element that sent the
			// click.
			ItemDoubleClicked(this, new ResourceItemEventArgs((ResourceModel)List.SelectedItem));
		}

		private void OnListItemMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			mouseClickManager.HandleMouseLeftButtonDown(sender, e);
		}

		private void OnListItemMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			mouseClickManager.HandleMouseLeftButtonUp(sender, e);
		}

		private void OnListSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ItemSelectionChanged(this, new ResourceItemEventArgs((ResourceModel)List.SelectedItem));
		}
	}

	/// <summary>
	/// Carries the ResourceModel behind a selection or double-click, which may be null.
	/// </summary>
	public class ResourceItemEventArgs : EventArgs
	{
		private readonly ResourceModel item;

		public ResourceItemEventArgs(ResourceModel item)
		{
			this.item = item;
		}

		public ResourceModel Item
		{
			get { return item; }
		}
	}
}
