/*
 * Wraps a XAML-defined combo box and passes its items, selection and default text straight
 * through. While the popup is open, a resource menu panel is placed inside it. The panel's add and
 * edit clicks go to a handler that the factory picks on the first Loaded event. On each Loaded, if
 * the handler's IsGlobalResourceShowing flag is set, the handler updates this box and the flag is
 * reset. Selection changes are raised again as this control's SelectionChanged event.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor
{
	public partial class ResourceComboBox : UserControl
	{
		/// <summary>
		/// A single panel, created in the constructor, is added to the popup on every open and
		/// removed on every close.
		/// </summary>
		private readonly ResourceMenuPanel resourceMenuPanel;

		/// <summary>
		/// Null until the first Loaded event, so the menu clicks rely on Loaded having fired before
		/// the popup can be used.
		/// </summary>
		private IResourceComboBoxHandler handler;

		/// <summary>
		/// The empty delegate lets the event be raised without a null check when no one has
		/// subscribed.
		/// </summary>
		public event SelectionChangedEventHandler SelectionChanged = delegate { };

		public ResourceComboBox()
		{
			InitializeComponent();

			resourceMenuPanel = new ResourceMenuPanel();
			resourceMenuPanel.AddResouceClick += OnAddResourceClick;
			resourceMenuPanel.EditResourceListClick += OnEditResourceListClick;

			DefaultText = PropertyEditorStrings.ResourceComboBoxDefaultText;
			ComboBox.PopupOpened += OnPopupOpened;
			ComboBox.PopupClosed += OnPopupClosed;
			Loaded += OnResourceComboBoxLoaded;
		}

		public IEnumerable ItemsSource
		{
			get { return ComboBox.ItemsSource; }
			set { ComboBox.ItemsSource = value; }
		}

		public Object SelectedItem
		{
			get { return ComboBox.SelectedItem; }
			set { ComboBox.SelectedItem = value; }
		}

		public int SelectedIndex
		{
			get { return ComboBox.SelectedIndex; }
			set { ComboBox.SelectedIndex = value; }
		}

		public string DefaultText
		{
			get { return ComboBox.DefaultText; }
			set { ComboBox.DefaultText = value; }
		}

		private void OnResourceComboBoxLoaded(object sender, RoutedEventArgs e)
		{
			// Created only once; later Loaded events, such as after the control is re-added to the
			// tree, reuse the same handler.
			if (handler == null)
			{
				handler = ResourceComboBoxHandlerFactory.Instance.CreateHandler(this);
			}

			// Handlers come from the factory's shared static array, so this flag is shared by
			// every combo box served by the same handler, and resetting it here resets it for all
			// of them.
			if (handler.IsGlobalResourceShowing)
			{
				handler.Update(this);
				handler.IsGlobalResourceShowing = false;
			}
		}

		private void OnComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Passes on the inner sender, not this control.
			SelectionChanged(sender, e);
		}

		private void OnAddResourceClick(object sender, EventArgs e)
		{
			handler.AddResource(this);
		}

		private void OnEditResourceListClick(object sender, EventArgs e)
		{
			handler.EditResource(this);
		}

		private void OnPopupOpened(object sender, PropertyValueComboBoxPopupEventArgs e)
		{
			var popup = e.PopupPanel;
			popup.Children.Add(resourceMenuPanel);
		}

		private void OnPopupClosed(object sender, PropertyValueComboBoxPopupEventArgs e)
		{
			var popup = e.PopupPanel;
			// An element can have only one parent, so the panel is taken out on close before the
			// next open adds it again.
			popup.Children.Remove(resourceMenuPanel);
		}
	}
}
