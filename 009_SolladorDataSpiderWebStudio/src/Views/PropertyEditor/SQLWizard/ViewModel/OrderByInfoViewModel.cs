/*
 * Wraps an OrderByInfo so one sort key can be edited: the column (table plus column name) and the
 * ascending or descending order. With no model, it builds one on the first column of the first
 * table in the wizard's table list; otherwise it edits the given model. Changing the table swaps
 * in a new ColumnInfo on that table's first column, while changing the column name edits the
 * existing ColumnInfo in place. BeginEdit copies the column and order into a cache; CancelEdit
 * writes them back and refreshes the bound properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel
{
	public class OrderByInfoViewModel : StudioBaseViewModel, IEditableObject
	{
		#region Member Fields
				
		private readonly EditMode editMode;
		
		/// <summary>
		/// Index 0 is ascending and 1 is descending, matching SortModeIndex.
		/// </summary>
		private readonly string[] sortModeDisplayStrings = new string[]
		{
			SQLWizardStrings.SortOrderAsc,
			SQLWizardStrings.SortOrderDesc,
		};
		
		private OrderByInfo model;
		private OrderByInfo cache;
		private List<TableInfo> currentSelectedTables;
		private List<string> tableNameOptions;
		
		#endregion
		
		#region Constructors
		
		public OrderByInfoViewModel()
			: this(Studio.StudioContext, null) {}
		
		public OrderByInfoViewModel(StudioContext context, OrderByInfo model)
			: base(context)
		{
			List<TableInfo> currentSelectedTables = SQLWizardViewModel.CreateTableOptionList();
			
			if (model == null)
			{
				// Needs at least one table with at least one column, or indexing at 0 throws.
				TableInfo currentSelectedTable = currentSelectedTables[0];
				string currentSelecetdColumnName = currentSelectedTable.ColumnNames[0];

				ColumnInfo columnInfo = new ColumnInfo(currentSelectedTable, currentSelecetdColumnName);
				this.model = new OrderByInfo(columnInfo);
				editMode = EditMode.Add;
			}
			else
			{
				this.model = model;
				editMode = EditMode.Edit;
			}
			
			this.currentSelectedTables = currentSelectedTables;
			this.tableNameOptions = SQLWizardUtil.CreateTableNameOptions(currentSelectedTables);
		}

		#endregion

		#region Properties
		
		public OrderByInfo Model
		{
			get { return model; }
		}

		public ColumnInfo TargetColumnInfo
		{
			get { return model.TargetColumn; }
			set { model.TargetColumn = value; }
		}

		public bool Asc
		{
			get { return model.Asc; }
			set { model.Asc = value; }
		}
		
		public TableInfo TargetTableInfo
		{
			get { return TargetColumnInfo.TableInfo; }
		}

		
		[Display(Name = "SortTableLabel", Description = "SortTableHelp", ResourceType = typeof(SQLWizardStrings))]
		public string TargetTableName
		{
			get { return TargetColumnInfo.TableNameWithAliasBracket; }
			set
			{
				if (model.TargetColumn.TableNameWithAliasBracket == value)
					return;

				TableInfo tableInfo = SQLWizardUtil.SearchTableListWithAliasBracket(currentSelectedTables, value);
				// Compares the column's TableName with the found table's TableNameWithAlias.
				// Picking an entry with the same aliased name leaves the column as it is.
				if (tableInfo != null && model.TargetColumn.TableName != tableInfo.TableNameWithAlias)
				{
					model.TargetColumn = new ColumnInfo(tableInfo, tableInfo.ColumnNames[0]);
					NotifyPropertyChanged("TargetTableName");
					NotifyPropertyChanged("TargetColumnNameOptions");
					// The new ColumnInfo already holds this name, so the setter returns at its
					// equality check.
					TargetColumnName = tableInfo.ColumnNames[0];
				}
			}
		}

		[Display(Name = "SortColumnLabel", Description = "SortColumnHelp", ResourceType = typeof(SQLWizardStrings))]
		public string TargetColumnName
		{
			get
			{
				if (model.TargetColumn == null)
					return "";
				
				return model.TargetColumn.ColumnName;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
					return;
				
				if (model.TargetColumn.ColumnName == value)
					return;
				
				// Edits the current ColumnInfo in place instead of replacing it, so anything
				// sharing that instance sees the new name.
				model.TargetColumn.ColumnName = value;
				NotifyPropertyChanged("TargetColumnName");
			}
		}
		
		[Display(Name = "SortOrderLabel", Description = "SortOrderHelp", ResourceType = typeof(SQLWizardStrings))]
		public int SortModeIndex
		{
			// Asc maps to 0 and descending to 1.
			get { return Asc ? 0 : 1; }
			set
			{
				if (value < 0)
					return;

				// Values above 1 leave Asc unchanged, but both notices are still raised.
				switch (value)
				{
					case 0:
						model.Asc = true;
						break;
					case 1:
						model.Asc = false;
						break;
				}

				NotifyPropertyChanged("SortModeIndex");
				NotifyPropertyChanged("SortModeDisplayString");
			}
		}
		
		[Display(Name = "SortOrderLabel", Description = "SortOrderHelp", ResourceType = typeof(SQLWizardStrings))]
		public string SortModeDisplayString
		{
			get { return Asc ? sortModeDisplayStrings[0] : sortModeDisplayStrings[1]; }
		}

		public string[] SortModeDisplayStrings
		{
			get { return sortModeDisplayStrings; }
		}
		
		public List<TableInfo> CurrentSelectedTables
		{
			get { return currentSelectedTables; }
			set
			{
				currentSelectedTables = value;
				TargetTableNameOptions = SQLWizardUtil.CreateTableNameOptions(currentSelectedTables);
			}
		}
		
		public List<string> TargetTableNameOptions
		{
			get { return tableNameOptions; }
			set
			{
				tableNameOptions = value;
				NotifyPropertyChanged("TargetTableNameOptions");
			}
		}
		
		public List<string> TargetColumnNameOptions 
		{
			get
			{
				// 現時点のインスタンスが保持する情報を ListBox のアイテムに反映させる
				RefreshSelectedItemOnListBox("TargetColumnName");				
				// Returns the column names of the table of the current target column.
				return TargetColumnInfo.TableInfo.ColumnNames;
			}
		}
		
		#endregion

		#region Methods
		
		/// <summary>
		/// Compares only the table and the column name. The same column sorted ascending and
		/// descending therefore counts as the same entry.
		/// </summary>
		public bool HasSameInfo(object obj)
		{
			if (!(obj is OrderByInfoViewModel))
				return false;
			
			OrderByInfoViewModel model = (OrderByInfoViewModel) obj;
			
			if (TargetTableInfo.Equals(model.TargetTableInfo)
				&& TargetColumnName == model.TargetColumnName)
				return true;
			
			return false;
		}
		
		public override string ToString()
		{
			return model.ToString();
		}
		
		private void RefreshSelectedItemOnListBox(string propertyName)
		{
			Deployment.Current.Dispatcher.BeginInvoke(() => NotifyPropertyChanged(propertyName));
		}
		
		#endregion

		#region IEditableObject

		public void BeginEdit()
		{
			CopyModelToCache();
		}

		public void CancelEdit()
		{
			CopyCacheToModel();
			
			NotifyPropertyChanged("TargetTableName");
			NotifyPropertyChanged("TargetColumnName");
			NotifyPropertyChanged("SortModeDisplayString");
			NotifyPropertyChanged("SortModeIndex");
			
			cache = null;
		}

		public void EndEdit()
		{
			cache = null;
		}

		private void CopyModelToCache()
		{
			// A fresh ColumnInfo is built, so in-place name changes made through TargetColumnName
			// do not reach the cache.
			ColumnInfo tempColumn = new ColumnInfo(TargetTableInfo, TargetColumnName);
			cache = new OrderByInfo(tempColumn, model.Asc);
		}

		private void CopyCacheToModel()
		{
			// Hands the cached ColumnInfo instance itself to the model rather than copying its
			// fields.
			model.TargetColumn = cache.TargetColumn;
			model.Asc = cache.Asc;
		}

		#endregion
	}
}
