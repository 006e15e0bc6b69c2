/*
 * Edits a table-valued property in a grid. CreateControl builds the editor control and a
 * TableViewModel over TableProperty, then wires the move, add, delete and bulk-checkbox handlers.
 * SetConstraint must run after CreateControl, because it uses the control and the view model to
 * set up the buttons and columns from the constraint's "columns" entry and to seed starting rows.
 * Each row handler records an operation in tableOperation and the rows to reselect in
 * selectedRowIndices before it changes TableProperty. When the view model raises Updated,
 * UpdateSelectedItem uses those two fields to restore the selection and scroll to it.
 */
using System;
using Infragistics.Controls.Grids;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Services;
using Control = System.Windows.Controls.Control;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Views.Controls.Variable;
using Sollador.DataSpider.WebStudio.Models.Trigger;
using System.Linq;
using Sollador.DataSpider.Framework.Util;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
	public class TableConstraintEditor : FieldConstraintEditor
	{
		private enum TableOperation
		{
			Up,
			Down,
			Add,
			Remove,
			Edit
		}

		private TableViewModel viewModel;
		private IVariableInputAssistant variableInputAssistant;
		/// <summary>
		/// These are the row indices to select after the next Updated event; the button handlers
		/// and UpdateSelectedRows write them, and UpdateSelectedItem reads them.
		/// </summary>
		private int[] selectedRowIndices;
		/// <summary>
		/// Decides how UpdateSelectedItem picks the rows to select and the row to scroll into view.
		/// </summary>
		private TableOperation tableOperation;
		/// <summary>
		/// Maps a column's display index to whether its bulk-selection checkbox is checked, so the
		/// state survives the header checkbox being loaded again; the Loaded handler creates it on
		/// first use.
		/// </summary>
		private System.Collections.IDictionary isBulkSelectionChecked;

		public TableConstraintEditor(Property property, EditorContext context)
			: base(property, context)
		{
		}

		/// <summary>
		/// Table 값 설정 프로퍼티
		/// </summary>
		public TableProperty TableProperty
		{
			get { return Property as TableProperty; }
		}

		/// <summary>
		/// Table 설정 필드 에디터
		/// </summary>
		public TableConfigElementFieldEditor TableEditor
		{
			get { return Control as TableConfigElementFieldEditor; }
		}

		#region Overridden FieldConstraintEditor<Control>

		protected override Control CreateControl()
		{
			TableConfigElementFieldEditor table = new TableConfigElementFieldEditor();
			this.viewModel = new TableViewModel(this.TableProperty);
			table.Table.ItemsSource = this.viewModel.Rows;
			this.viewModel.RowValueChanged += UpdateSelectedRows;
			this.viewModel.Updated += UpdateSelectedItem;

			table.UpButtonClicked += delegate(object sender, EventArgs args)
			{
				// The indices arrive sorted ascending, as positions in viewModel.Rows.
				int[] indices = GetSelectedRowIndices();
				if (indices.Length == 0)
					return;

				int[] asIndices = new int[indices.Length];
				int[] selectedIndices = new int[indices.Length];
				for (int i = 0, n = indices.Length; i < n; i++)
				{
					int index = indices[i];
					// If any selected row is already at the top, the whole move is cancelled; for
					// example, selecting rows {0,2} moves nothing.
					if (index == 0)
						return;
					asIndices[i] = index;
					selectedIndices[i] = index - 1;
				}

				this.tableOperation = TableOperation.Up;
				this.selectedRowIndices = selectedIndices;
				// For example, selecting rows {2,3} moves them to {1,2}, and those new positions
				// become the rows to reselect.
				this.TableProperty.MoveRows(asIndices, selectedIndices, true);
			};

			table.DownButtonClicked += delegate(object sender, EventArgs args)
			{
				int[] indices = GetSelectedRowIndices();
				if (indices.Length == 0)
					return;

				int[] asIndices = new int[indices.Length];
				int[] selectedIndices = new int[indices.Length];
				// The loop walks from the bottom, and a selected last row cancels the move; with 4
				// rows, selecting {1,2} moves them to {2,3}.
				for (int i = indices.Length - 1; i >= 0; i--)
				{
					int index = indices[i];
					if (index == this.viewModel.Rows.Count - 1)
						return;

					asIndices[i] = index;
					selectedIndices[i] = index + 1;
				}

				this.tableOperation = TableOperation.Down;
				this.selectedRowIndices = selectedIndices;
				this.TableProperty.MoveRows(asIndices, selectedIndices, false);
			};

			table.AddButtonClicked += delegate(object sender, EventArgs args)
			{
				var columnConstraints = (FieldConstraint[])this.Constraint["columns"];
				var rowValues = new string[columnConstraints.Length];
				// Each cell of the new row gets the column's initialValue, or else the Value of
				// the first entry in its items, or else an empty string.
				for (int i = 0, n = columnConstraints.Length; i < n; i++)
				{
					var columnConstraint = columnConstraints[i];
					string initialValue = (string)columnConstraint["initialValue"];
					if (!string.IsNullOrEmpty(initialValue))
					{
						rowValues[i] = initialValue;
						continue;
					}

					if (columnConstraint.ContainsConstraintValue("items"))
					{
						var items = (Item[])columnConstraint["items"];
						if (items != null && items.Length > 0)
						{
							rowValues[i] = items[0].Value;
							continue;
						}
					}
					rowValues[i] = string.Empty;
				}
				// For Add, UpdateSelectedItem selects the last row, but only if selectedRowIndices
				// still holds a non-empty array from an earlier operation.
				this.tableOperation = TableOperation.Add;

				this.TableProperty.AddRow(rowValues);
			};

			table.DeleteButtonClicked += delegate(object sender, EventArgs args)
			{
				var deleteRows = this.GetSelectedRowIndices();
				if (deleteRows.Length == 0)
					return;

				// The row chosen after a delete is the one just past the first gap in the sorted
				// run, or the row before the first deleted row if that gap ends at the last row.
				// For example, with 6 rows and {1,2,4} deleted, the gap follows 2, so row 3 is
				// chosen. Two deleted rows lie before it, so it becomes index 1.
				var selectedRowIndex = 0;
				// When every row is deleted, the empty array makes UpdateSelectedItem return
				// without selecting anything.
				if (deleteRows.Length < this.viewModel.Rows.Count)
				{
					for (int i = 0, n = deleteRows.Length; i < n; i++)
					{
						int index = deleteRows[i];
						int nextI = i + 1;
						if (nextI >= n || index + 1 != deleteRows[nextI])
						{
							if (index < this.TableProperty.RowCount - 1)
							{
								selectedRowIndex = index + 1;
								break;
							}
							else
							{
								selectedRowIndex = deleteRows[0] - 1;
								break;
							}
						}
					}
					int position = deleteRows.Count(selectedRowIndex_ => selectedRowIndex_ < selectedRowIndex);
					int index_ = selectedRowIndex - position;
				
					this.selectedRowIndices = new int[] { index_ };
				}
				else
				{
					selectedRowIndices = new int[0];
				}

				this.tableOperation = TableOperation.Remove;

				this.TableProperty.RemoveRows(deleteRows);
			};

			table.BulkSelectionCheckBoxClicked += delegate(object sender, EventArgs args)
			{
				var checkBox = (CheckBox)sender;
				// The column is found by matching its header text against the checkbox Content,
				// and its display index is the key used for both the stored state and
				// FillColumnValue.
				var column = table.Table.Columns.Find(column_ => column_.Header.Equals(checkBox.Content));
				var columnDisplayIndex = column.DisplayIndex;
				var bulkSelectionEnabled = checkBox.IsChecked.Value;

				// 버튼의 선택 여부를 저장해 놓는다.
				this.isBulkSelectionChecked[columnDisplayIndex] = bulkSelectionEnabled;

				// 행의 개수가 0 이면 아무 것도 안한다.
				if (this.TableProperty.RowCount == 0)
					return;

				// The checkbox state is stored as the strings "true" and "false", the same form
				// AddColumn uses to fill blank cells.
				string columnValue = bulkSelectionEnabled ? "true" : "false";

				this.TableProperty.FillColumnValue(columnValue, columnDisplayIndex);
			};

			table.BulkSelectionCheckBoxLoaded += delegate(object sender, EventArgs args)
			{
				var checkBox = (CheckBox)sender;
				var column = table.Table.Columns.Find(column_ => column_.Header.Equals(checkBox.Content));
				var columnDisplayIndex = column.DisplayIndex;

				if (this.isBulkSelectionChecked == null)
				{
					this.isBulkSelectionChecked = new Dictionary<int, bool>();
				}

				// The first load of a column defaults it to checked; later loads restore the
				// stored value.
				if (!this.isBulkSelectionChecked.Contains(columnDisplayIndex))
				{
					this.isBulkSelectionChecked[columnDisplayIndex] = true;
					checkBox.IsChecked = true;
				}
				else
				{
					checkBox.IsChecked = (bool)this.isBulkSelectionChecked[columnDisplayIndex];
				}
			};

			// An assistant supplied by the context takes precedence. In a trigger context, only
			// the two script property names get one, created with true for input and false for
			// output; any other name gets none.
			if (this.EditorContext.HasTableVariableInputAssistant())
			{
				this.variableInputAssistant = this.EditorContext.CreateTableVariableInputAssistant();
				this.variableInputAssistant.VariableSelected += VariableInputAssistantUtil.TextBoxHandler;
				this.variableInputAssistant.AttachTo(table.Table);
			}
			else if (this.EditorContext is TriggerEditorContext)
			{
				var triggerService = Studio.StudioContext.GetService<ITriggerService>();
				var triggerEditorContext = (TriggerEditorContext)this.EditorContext;
				switch (Property.Name)
				{
					case "SCRIPT_INPUT_VALUE":
						this.variableInputAssistant = triggerEditorContext.NewTableAssistant(triggerService, true);
						this.variableInputAssistant.VariableSelected += VariableInputAssistantUtil.TextBoxHandler;
						this.variableInputAssistant.AttachTo(table.Table);
						break;
					case "SCRIPT_OUTPUT_VALUE":
						this.variableInputAssistant = triggerEditorContext.NewTableAssistant(triggerService, false);
						this.variableInputAssistant.VariableSelected += VariableInputAssistantUtil.TextBoxHandler;
						this.variableInputAssistant.AttachTo(table.Table);
						break;
				}
			}

			return table;
		}

		private void UpdateSelectedRows(object sender, EventArgs args)
		{
			// Runs on RowValueChanged and records the selected rows' RowModel.Index values as an
			// Edit, so the same rows are selected again after Updated.
			if (this.TableEditor.Table.SelectedItems.Count == 0)
				return;

			var selectedRowIndices = new List<int>();
			foreach (RowModel row in this.TableEditor.Table.SelectedItems)
			{
				if (row != null)
				{
					selectedRowIndices.Add(row.Index);
				}
			}

			this.selectedRowIndices = selectedRowIndices.ToArray();
			this.tableOperation = TableOperation.Edit;
		}


		private void UpdateSelectedItem(object sender, EventArgs args)
		{
			// The work is queued on the dispatcher rather than run inline, so the selection
			// happens after the current Updated handling returns.
			this.TableEditor.Dispatcher.BeginInvoke(UpdateSelectedItem);
		}

		private void UpdateSelectedItem()
		{
			if (this.selectedRowIndices == null || this.selectedRowIndices.Length == 0)
				return;

			RowModel selected = null;
			switch (this.tableOperation)
			{
				// 추가시에는 가장 마지막 행을 선택해줌
				case TableOperation.Add:
				{
					selected = this.viewModel.Rows[this.viewModel.Rows.Count - 1];
					this.TableEditor.Table.SelectedItem = selected;
					break;
				}

				default:
				{
					// Each index is matched against RowModel.Index, not list position. The scroll
					// target is the first match, except for Up, where it is the last match.
					int n = this.selectedRowIndices.Length;
					for (int i = 0; i < n; i++)
					{
						RowModel row = this.viewModel.Rows
							.FirstOrDefault(row_ => row_.Index == this.selectedRowIndices[i]);

						if (row != null)
						{
							this.TableEditor.Table.SelectedItems.Add(row);

							if (i == 0 && this.tableOperation != TableOperation.Up)
							{
								selected = row;
							}
							else if (i == n - 1 && this.tableOperation == TableOperation.Up)
							{
								selected = row;
							}
						}
					}
				}
				break;
			}

			if (this.viewModel.Rows.Count > 0 && selected != null)
			{
				try
				{
					this.TableEditor.Table.ScrollIntoView(selected, null);
				}
				catch (ArgumentOutOfRangeException)
				{
					// Silverlight DataGrid Bug. (DataGridRow.IsScrolledTo())
				}
			}
		}

		

		protected override LabelPosition DefaultLabelPosition
		{
			get { return LabelPosition.Top; }
		}

		#endregion

		public override void SetConstraint(FieldConstraint constraint)
		{
			base.SetConstraint(constraint);
			this.TableEditor.Clear();

			SetupDisplayEditButtons(constraint);

			var columnConstraints = (FieldConstraint[])constraint["columns"];

			foreach (FieldConstraint columnConstraint in columnConstraints)
			{
				AddColumn(columnConstraint);
			}

			// The view model receives the same column constraints after the grid columns are
			// added.
			this.viewModel.SetColumns(columnConstraints);

			// Starting rows are applied only when the array is non-null and non-empty and the
			// property has no rows, so existing data is always kept.
			if (constraint.ContainsConstraintValue("initialValue"))
			{
				string[][] initialValue = constraint["initialValue"] as string[][];
				if (initialValue == null)
					return;

				// 설정 데이터가 비어 있을 때만
				if (initialValue.Length > 0 && this.TableProperty.RowCount == 0)
				{
					// 초기값 설정
					this.TableProperty.Values = initialValue;
				}
			}
		}

		public object List { get; set; }

		private void AddColumn(FieldConstraint columnConstraint)
		{
			var factory = FieldConstraintEditorFactoryManager.Instance
					.GetFactory(columnConstraint.JavaClassName);
			// The factory is looked up by the column's JavaClassName and always asked for a
			// DataGridColumn, the type this editor's grid uses.
			var column = factory.CreateColumn<DataGridColumn>(columnConstraint);

			if (columnConstraint.ContainsConstraintValue("bulkSelectionEnabled"))
			{
				var bulkSelectionEnabled = (bool)columnConstraint["bulkSelectionEnabled"];
				if (bulkSelectionEnabled)
				{
					// 전체 선택 버튼이 눌릴 수 있도록 Style을 변경해줌.
					column.HeaderStyle = (Style)this.Control.Resources["BulkSelectionEnabled"];

					// 설정 값이 없으면 true로 채워주기
					var values = this.TableProperty.Values;
					var columnIndex = this.TableProperty.GetColumnIndex(columnConstraint.Key);
					// Only cells that are exactly the empty string count as unset. Values is
					// written back only when at least one cell was filled with "true".
					if (columnIndex >= 0)
					{
						bool isModified = false;
						for (int i = 0; i < this.TableProperty.RowCount; i++)
						{
							if (this.TableProperty.GetColumnValues(columnConstraint.Key)[i] == string.Empty)
							{
								values[i][columnIndex] = "true";
								isModified = true;
							}
						}
						if(isModified)
						{
							this.TableProperty.Values = values;
						}
					}

				}
			}

			column.Header = (string)columnConstraint["label"];
			// Both keys must be present because they are cast directly. A column that is disabled
			// or not editable is read-only, and a disabled column also gets the ColumnDisabled
			// cell style.
			bool enabled = (bool)columnConstraint["enabled"];
			bool editable = (bool)columnConstraint["editable"];

			if (!enabled || !editable)
			{
				column.IsReadOnly = true;
			}
			else
			{
				column.IsReadOnly = false;
			}

			if (enabled)
			{
				column.CellStyle = null;
			}
			else
			{
				column.CellStyle = (Style)this.Control.Resources["ColumnDisabled"];
			}

			this.TableEditor.AddColumn(column);
		}


		/// <summary>
		/// Returns positions in viewModel.Rows sorted ascending; the move handlers and the delete
		/// gap search depend on that order.
		/// </summary>
		private int[] GetSelectedRowIndices()
		{
			if (this.TableEditor.Table.SelectedItems.Count == 0)
				return new int[0];

			var rows = this.TableEditor.Table.SelectedItems;
			var rowIndices = new List<int>();
			foreach (RowModel row in rows)
			{
				rowIndices.Add(this.viewModel.Rows.IndexOf(row));
			}
			int[] selectedRows = rowIndices.ToArray();
			Array.Sort(selectedRows);
			return selectedRows;
		}

		#region Setup Edit Visibility

		private void SetupDisplayEditButtons(FieldConstraint constraint)
		{
			// displayEditButtons is required. The up/down and add/delete flags are optional and
			// change their buttons' visibility only when present.
			bool displayEditButtons = (bool)constraint["displayEditButtons"];
			
			this.TableEditor.EditButtonPanelVisibility = displayEditButtons ? Visibility.Visible : Visibility.Collapsed;

			if (constraint.ContainsConstraintValue("displayUpDownButtons"))
			{
				var displayUpDownButtons = (bool)constraint["displayUpDownButtons"];
				var visible = displayUpDownButtons ? Visibility.Visible : Visibility.Collapsed;

				this.TableEditor.UpButtonVisibility = visible;
				this.TableEditor.DownButtonVisibility = visible;
			}

			if (constraint.ContainsConstraintValue("displayAddDeleteButtons"))
			{
				var displayAddDeleteButtons = (bool)constraint["displayAddDeleteButtons"];
				var visible = displayAddDeleteButtons ? Visibility.Visible : Visibility.Collapsed;
				
				this.TableEditor.AddButtonVisibility = visible;
				this.TableEditor.DeleteButtonVisibility = visible;
			}
		}
		#endregion
	}
}
