/*
 * A DataGrid column that shows its bound value as plain text and edits it with a ComboBox filled
 * from ComboBoxItems. The column's Binding feeds the text in display mode and the selected item in
 * edit mode.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
	public class DataGridComboBoxColumn : DataGridBoundColumn
	{
		public Item[] ComboBoxItems { get; set; }

		public DataGridComboBoxColumn()
			: base()
		{
		}

		protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
		{
			var combobox = new ComboBox();
			combobox.ItemsSource = ComboBoxItems;
			combobox.SetBinding(Selector.SelectedItemProperty, this.Binding);
			return combobox;
		}

		protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
		{
			var textBlock = new TextBlock
			{
				VerticalAlignment = VerticalAlignment.Center,
				Margin = new Thickness(4, 0, 0, 0),
			};
			textBlock.SetBinding(TextBlock.TextProperty, this.Binding);
			return textBlock;
		}

		protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
		{
			var comboBox = (ComboBox)editingElement;
			// Returns the selected Item, looked up by index in ComboBoxItems, as the value before
			// editing. When nothing is selected the index is -1 and an empty string is returned.
			if (comboBox.SelectedIndex >= 0)
				return ComboBoxItems[comboBox.SelectedIndex];
			return "";
		}
	}
}
