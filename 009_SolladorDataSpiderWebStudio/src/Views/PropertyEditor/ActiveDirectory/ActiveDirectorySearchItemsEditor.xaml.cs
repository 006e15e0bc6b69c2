/*
 * Dialog with a hidden-items list and a shown-items list. Each select-all checkbox selects every
 * entry of its list when checked and clears that list's selection when unchecked. The OK and
 * Cancel click handlers both only close the window and save nothing themselves.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.ActiveDirectory
{
	public partial class ActiveDirectorySearchItemsEditor : XamDialogWindow
	{
		public ActiveDirectorySearchItemsEditor()
		{
			InitializeComponent();

			this.SelectAllHiddenItemsCheckBox.Checked += delegate(object s, RoutedEventArgs e) { HiddenItemsList.SelectAll(); };
			this.SelectAllHiddenItemsCheckBox.Unchecked += delegate(object s, RoutedEventArgs e) { HiddenItemsList.SelectedItems.Clear(); };
			this.SelectAllShownItemsCheckBox.Checked += delegate(object s, RoutedEventArgs e) { ShownItemsList.SelectAll(); };
			this.SelectAllShownItemsCheckBox.Unchecked += delegate(object s, RoutedEventArgs e) { ShownItemsList.SelectedItems.Clear(); };
		}

		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
