/*
 * A DataGrid column that displays its bound value as text and edits it with an EditableComboBox
 * offering ComboBoxItemsSource. The cell value is bound to the box's Text rather than to a
 * selected item, so text typed in edit mode flows through the same Binding as the display text.
 * PrepareCellForEdit returns that text as it stood when editing began.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.Controls
{
	public class DataGridEditableComboBoxColumn : DataGridBoundColumn
	{
		public IEnumerable ComboBoxItemsSource
		{
			get; set;
		}

		public DataGridEditableComboBoxColumn()
			: base()
		{
		}

		protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
		{
			var editableComboBox = new EditableComboBox();
            editableComboBox.ItemsSource = ComboBoxItemsSource;
            // Binding Text, not SelectedItem, lets values that are not among the items be stored.
            editableComboBox.SetBinding(EditableComboBox.TextProperty, this.Binding);
			return editableComboBox;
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
            // The cast expects the element made by GenerateEditingElement; any other element
            // fails.
            var editableComboBox = (EditableComboBox)editingElement;
            return editableComboBox.Text;
		}
	}
}
