/*
 * Builds grid columns for one FieldConstraint and chooses the kind of grid from the type argument
 * TColumn, which must be exactly the Infragistics grid Column type or DataGridColumn. Each Get
 * method returns a provider object whose ColumnProvider delegate makes a new column every time it
 * is called. That column is keyed to, or bound by an indexer path to, the constraint's Key. Any
 * other TColumn throws InvalidOperationException. Each Create method calls its matching Get
 * method, casts the result to TableColumnProvider<TColumn> and asks it for a single column.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
	public static class TableColumnProviderFactory
	{
		public static object GetTextColumnProvider<TColumn>(FieldConstraint column)
		{
			// The comparison uses exact type equality, so a subclass passed as TColumn matches
			// neither branch and reaches the throw.
			if (typeof(TColumn).Equals(typeof(Infragistics.Controls.Grids.Column)))
			{
				return new XamGridColumnProvider
				{
					ColumnProvider = () =>
					{
						// The lambda captures column, so Key is read each time the provider makes
						// a column, not when the provider itself is created.
						return new Infragistics.Controls.Grids.TextColumn()
						{
							Key = column.Key, IsReadOnly = false
						};
					}
				};
			}
			else if (typeof(TColumn).Equals(typeof(DataGridColumn)))
			{
				return new DataGridColumnProvider
				{
					ColumnProvider = () =>
					{
						return new DataGridTextColumn
						{
							Binding = new Binding("[" + column.Key + "]")
							{
								Mode = BindingMode.TwoWay
							}
						};
					}
				};
			}
			// Reached for every TColumn other than the two exact types tested above.
			throw new InvalidOperationException();
		}

		public static object GetCheckBoxColumnProvider<TColumn>(FieldConstraint column)
		{
			if (typeof(TColumn).Equals(typeof(Infragistics.Controls.Grids.Column)))
			{
				return new XamGridColumnProvider
				{
					ColumnProvider = () =>
					{
						return new Infragistics.Controls.Grids.CheckBoxColumn()
						{
							Key = column.Key, IsReadOnly = false
						};
					}
				};
			}
			else if (typeof(TColumn).Equals(typeof(DataGridColumn)))
			{
				// The template is built once per provider, but XamlReader.Parse runs each time
				// ColumnProvider is called, so every column gets its own DataTemplate instance; with no
				// editing template, the grid shows the same checkbox while a cell is being edited.
				var cellTemplate = new System.Text.StringBuilder();
				cellTemplate.AppendLine("<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">");
				// In AppendFormat, {{ and }} produce literal braces, so with Key "flag" the markup
				// binds IsChecked two-way to [flag] and IsEnabled to IsColumnEnabled[flag].
				cellTemplate.AppendFormat("<CheckBox IsChecked=\"{{Binding [{0}], Mode=TwoWay}}\" HorizontalAlignment=\"Center\" VerticalAlignment=\"Center\" IsEnabled=\"{{Binding IsColumnEnabled[{0}]}}\"/>",
					column.Key);
				cellTemplate.AppendLine("</DataTemplate>");

				return new DataGridColumnProvider
				{
					ColumnProvider = () =>
					{
						return new DataGridTemplateColumn
						{
							CellTemplate = (
								System.Windows.DataTemplate)
								System.Windows.Markup.XamlReader.Parse(cellTemplate.ToString()),
							ClipboardContentBinding = new Binding(string.Format("[{0}]", column.Key))
						};
					}
				};
			}
			throw new InvalidOperationException();
		}
	
		public static object GetComboBoxColumnProvider<TColumn>(FieldConstraint column, Item[] items)
		{
			if (typeof(TColumn).Equals(typeof(Infragistics.Controls.Grids.Column)))
			{
				return new XamGridColumnProvider
				{
					ColumnProvider = () =>
					{
						return new Infragistics.Controls.Grids.TemplateColumn()
						{
							Key = column.Key, IsReadOnly = false
						};
					}
				};
			}
			else if (typeof(TColumn).Equals(typeof(DataGridColumn)))
			{
				return new DataGridColumnProvider
				{
					ColumnProvider = () =>
					{
						// The full name picks the column type defined in the project's
						// Views.Controls namespace, and every column this provider creates is
						// given the same items array.
						return new Sollador.DataSpider.WebStudio.Views.Controls.DataGridComboBoxColumn
						{
							Binding = new Binding("[" + column.Key + "]")
							{
								Mode = BindingMode.TwoWay
							},
							ComboBoxItems = items
						};
					}
				};
			}
			throw new InvalidOperationException();
		}

		public static object GetFillinMultiColumnProvider<TColumn>(FieldConstraint column, Item[] items)
		{
			if (typeof(TColumn).Equals(typeof(Infragistics.Controls.Grids.Column)))
			{
				return new XamGridColumnProvider
				{
					ColumnProvider = () =>
					{
						return new Infragistics.Controls.Grids.TemplateColumn()
						{
							Key = column.Key, IsReadOnly = false
						};
					}
				};
			}
			else if (typeof(TColumn).Equals(typeof(DataGridColumn)))
			{
				return new DataGridColumnProvider
				{
					ColumnProvider = () =>
					{
						// This column is an editable combo box: the cell is bound two-way by key,
						// and the items are offered only as a source to choose from.
						return new DataGridEditableComboBoxColumn
						{
							Binding = new Binding("[" + column.Key + "]")
							{
								Mode = BindingMode.TwoWay
							},
							ComboBoxItemsSource = items
						};
					}
				};
			}
			throw new InvalidOperationException();
		}

		public static TColumn CreateTextColumn<TColumn>(FieldConstraint column)
		{
			// The provider is used once for a single column and then dropped; a caller that needs
			// repeated columns can keep the result of the Get method instead.
			var provider = GetTextColumnProvider<TColumn>(column) as TableColumnProvider<TColumn>;
			return provider.CreateColumn();
		}
		
		public static TColumn CreateCheckBoxColumn<TColumn>(FieldConstraint column)
		{
			var provider = GetCheckBoxColumnProvider<TColumn>(column) as TableColumnProvider<TColumn>;
			return provider.CreateColumn();
		}

		public static TColumn CreateComboBoxColumn<TColumn>(FieldConstraint column, Item[] items)
		{
			var provider = GetComboBoxColumnProvider<TColumn>(column, items) as TableColumnProvider<TColumn>;
			return provider.CreateColumn();
		}

		public static TColumn CreateFillinMultiColumn<TColumn>(FieldConstraint column, Item[] items)
		{
			var provider = GetFillinMultiColumnProvider<TColumn>(column, items) as TableColumnProvider<TColumn>;
			return provider.CreateColumn();
		}

	}
}
