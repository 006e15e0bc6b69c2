/*
 * Backs the editor for one WHERE condition of the SQL wizard. Its bound properties read and write
 * straight through to a ConditionInfo model and raise change notifications. Table and column
 * choices come from the table list built in the constructor, and index properties map list
 * positions onto model values. Editing follows the IEditableObject cycle: BeginEdit snapshots the
 * model into a cache, CancelEdit copies the snapshot back and re-notifies the view, and EndEdit
 * only drops the snapshot because the setters have already changed the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;
using System.ComponentModel.DataAnnotations;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel
{
	public class ConditionInfoViewModel : StudioBaseViewModel, IEditableObject
	{
		/// <summary>
		/// Add when built without a model, Edit when wrapping an existing one; it is set once in
		/// the constructor.
		/// </summary>
		private readonly EditMode editMode;
		private ConditionInfo model;
		private ConditionInfo cache;
		/// <summary>
		/// Indexed by AndOrIndex, so AND must stay at 0 and OR at 1.
		/// </summary>
		private readonly string[] andOrTextList = { "AND", "OR" };
		/// <summary>
		/// Indexed by the integer value of ConditionMode, so the entries must stay in the enum's
		/// order.
		/// </summary>
		private readonly string[] conditionTypeTextList = {
					SQLWizardStrings.ConditionTypeEnterDirect,
					SQLWizardStrings.ConditionTypeEqual,
					SQLWizardStrings.ConditionTypeNotEqual,
					SQLWizardStrings.ConditionTypeGreaterThan,
					SQLWizardStrings.ConditionTypeLessThan,
					SQLWizardStrings.ConditionTypeGreaterThanEqual,
					SQLWizardStrings.ConditionTypeLessThanEqual};
		private List<TableInfo> currentSelectedTables;

		private List<string> tableNameOptions;
		public ConditionInfoViewModel()
			: this(Studio.StudioContext, null)
		{
		}

		public ConditionInfoViewModel(StudioContext context, ConditionInfo model)
			: base(context)
		{
			var tableList = SQLWizardViewModel.CreateTableOptionList();
			// A new condition starts on the first column of the first table, so here the option
			// list needs at least one table with at least one column.
			if (model == null) {
				const int initIndex = 0;
				this.editMode = EditMode.Add;
				var initTable = tableList[initIndex];
				var initColumn = initTable.ColumnNames[initIndex];
				var targetColumn = new ColumnInfo(initTable, initColumn);
				this.model = new ConditionInfo(targetColumn);
			}
			else {
				this.editMode = EditMode.Edit;
				this.model = model;
			}
			this.currentSelectedTables = tableList;
			this.tableNameOptions = SQLWizardUtil.CreateTableNameOptions(tableList);
		}

		public ConditionInfo Model
		{
			get {
				return this.model;
			}
			set {
				this.model = value;
			}
		}

		public TableInfo TargetTableInfo
		{
			get {
				return this.model.TargetColumn.TableInfo;
			}
		}

		public ConditionMode ConditionType
		{
			get { return this.model.ConditionType; }
		}

		public bool And
		{
			get {
				return this.model.And;
			}
			set {
				this.model.And = value;
			}
		}

		#region Bind propuerties


		[Display(Name = "ConditionTableLabel", Description = "ConditionTableHelp", ResourceType = typeof(SQLWizardStrings))]
		public string TargetTableName
		{
			get {
				return this.model.TargetColumn.TableNameWithAliasBracket;
			}
			set {
				if (this.model.TargetColumn.TableNameWithAliasBracket == value) {
					return;
				}
				//validate tableName
				TableInfo changedTable = SQLWizardUtil.SearchTableListWithAliasBracket(this.currentSelectedTables, value);
				// A name that is not in the current table list is ignored and leaves the model as
				// it was.
				if (changedTable != null) {
					//after modified tableName
					if (this.model.TargetColumn.TableName != changedTable.TableNameWithAlias) {
						this.model.TargetColumn = new ColumnInfo(changedTable, changedTable.ColumnNames[0]);
						NotifyPropertyChanged("TargetTableName");
						NotifyPropertyChanged("TargetColumnNameOptions");
						this.TargetColumnName = changedTable.ColumnNames[0];
					}
				}
			}
		}


		[Display(Name = "ConditionColumnLabel", Description = "ConditionColumnHelp", ResourceType = typeof(SQLWizardStrings))]
		public string TargetColumnName
		{
			get {
				if (this.model.TargetColumn == null) {
					return "";
				}
				return this.model.TargetColumn.ColumnName;
			}
			set {
				// Null or empty values are ignored, so a cleared selection never blanks the column
				// name.
				if (string.IsNullOrEmpty(value)) {
					return;
				}
				if (this.model.TargetColumn.ColumnName == value) {
					return;
				}
				// The existing ColumnInfo is changed in place rather than replaced, which is why
				// BeginEdit's snapshot builds its own ColumnInfo.
				this.model.TargetColumn.ColumnName = value;
				NotifyPropertyChanged("TargetColumnName");
			}
		}

		[Display(Name = "ConditionTypeLabel", Description = "ConditionTypeHelp", ResourceType = typeof(SQLWizardStrings))]
		public string ConditionTypeText
		{
			// The enum value is used directly as an index: a ConditionType whose integer value is
			// 1 shows the second entry of conditionTypeTextList.
			get { return this.conditionTypeTextList[((int)this.model.ConditionType)]; }
		}

		[Display(Name = "ConditionTypeLabel", Description = "ConditionTypeHelp", ResourceType = typeof(SQLWizardStrings))]
		public int ConditionTypeIndex
		{
			get {
				if (this.ConditionTypeText == null) {
					return 0;
				}
				return (int)this.model.ConditionType;
			}
			set {
				// Negative indexes, such as -1 for no selection, are ignored.
				if (value < 0) {
					return;
				}
				if ((int)this.model.ConditionType == value) {
					return;
				}
				this.model.ConditionType = (ConditionMode)value;
				NotifyPropertyChanged("ConditionTypeIndex");
				NotifyPropertyChanged("ConditionTypeText");
				NotifyPropertyChanged("ConditionValue");
			}
		}

		[Display(Name = "ConditionValueLabel", Description = "ConditionValueHelp", ResourceType = typeof(SQLWizardStrings))]
		public string ConditionValueReadOnlyMode
		{
			get {
				if (this.model.ConditionValue == null || this.model.TargetColumn == null) {
					return "";
				}
				// The value is quoted only when a mode other than None is set and the model
				// reports that quoting is required; otherwise it is shown as typed.
				if ((int)this.model.ConditionType != (int)ConditionMode.None && this.model.IsQuoteRequired()) {
					return SQLWizardUtil.QuoteString(this.model.ConditionValue);
				}
				return this.model.ConditionValue;
			}
		}

		[Display(Name = "ConditionValueLabel", Description = "ConditionValueHelp", ResourceType = typeof(SQLWizardStrings))]
		public string ConditionValue
		{
			get {
				if (this.model.ConditionValue == null || this.model.TargetColumn == null) {
					return "";
				}
				return this.model.ConditionValue;
			}
			set {
				// Null is ignored but an empty string is stored, and the quoted read-only view is
				// announced along with the value.
				if (value == null) {
					return;
				}
				this.model.ConditionValue = value;
				NotifyPropertyChanged("ConditionValue");
				NotifyPropertyChanged("ConditionValueReadOnlyMode");
			}
		}

		[Display(Name = "ConditionAndOrLabel", Description = "ConditionAndOrHelp", ResourceType = typeof(SQLWizardStrings))]
		public string AndOrText
		{
			// AndOrIndex only ever returns 0 or 1, so this lookup stays inside the two-entry
			// array.
			get { return this.andOrTextList[this.AndOrIndex]; }
		}

		[Display(Name = "ConditionAndOrLabel", Description = "ConditionAndOrHelp", ResourceType = typeof(SQLWizardStrings))]
		public int AndOrIndex
		{
			get {
				if (this.model.And == true) {
					return 0;
				}
				return 1;
			}
			set {
				var index = value;
				// Indexes other than 0 and 1 leave And unchanged, yet the notifications still
				// fire. A control that sent, say, -1 therefore reads back 0 or 1 from the model.
				switch (index) {
					case 0:
						this.model.And = true;
						break;
					case 1:
						this.model.And = false;
						break;
					default:
						break;
				}
				NotifyPropertyChanged("AndOrIndex");
				NotifyPropertyChanged("AndOrText");
			}
		}

		public List<TableInfo> CurrentSelectedTables
		{
			get { return this.currentSelectedTables; }
			// Replacing the tables rebuilds the name options through the property so that its
			// change notification reaches the view. The current target column is not checked
			// against the new list.
			set {
				this.currentSelectedTables = value;
				this.TargetTableNameOptions = SQLWizardUtil.CreateTableNameOptions(this.currentSelectedTables);
			}
		}

		public List<string> TargetTableNameOptions
		{
			get {
				return this.tableNameOptions;
			}
			set {
				this.tableNameOptions = value;
				NotifyPropertyChanged("TargetTableNameOptions");
			}
		}

		public List<string> TargetColumnNameOptions
		{
			get {
				//execute refresh(not code return variable)
				RefreshSelectedItemOnListBox("TargetColumnName");
				return this.model.TargetColumn.TableInfo.ColumnNames;
			}
		}

		public string[] ConditionTypeTextList
		{
			get { return conditionTypeTextList; }
		}

		public string[] AndOrTextList
		{
			get { return andOrTextList; }
		}
		#endregion

		/// <summary>
		/// Two conditions match when table, column, condition type and value are all equal. The
		/// AND/OR flag is not compared, and an object of any other type never matches.
		/// </summary>
		public bool HasSameInfo(object obj)
		{
			if (!(obj is ConditionInfoViewModel)) {
				return false;
			}
			ConditionInfoViewModel info = (ConditionInfoViewModel)obj;
			if (TargetTableInfo.Equals(info.TargetTableInfo)
				&& TargetColumnName == info.TargetColumnName
				&& ConditionTypeIndex == info.ConditionTypeIndex
				&& ConditionValue == info.ConditionValue) {
					return true;
			}
			return false;
		}

		public override string ToString()
		{
			return this.model.ToString();
		}

		/// <summary>
		/// BeginInvoke posts the notification to the dispatcher instead of raising it inside the
		/// calling getter, so it runs after the current binding update returns.
		/// </summary>
		private void RefreshSelectedItemOnListBox(string propertyName)
		{
			// ui updating (slow)
			Deployment.Current.Dispatcher.BeginInvoke(() => {
					NotifyPropertyChanged(propertyName);
			});
		}

		#region IEditableObject メンバー

		public void BeginEdit()
		{
			CopyModelToCache();
		}

		/// <summary>
		/// Expects BeginEdit to have filled the cache. After the restore, each displayed property
		/// is announced again so the view drops the cancelled edits, and clearing the cache ends
		/// the cycle.
		/// </summary>
		public void CancelEdit()
		{
			CopyCacheToModel();
			NotifyPropertyChanged("TargetTableName");
			NotifyPropertyChanged("TargetColumnName");
			NotifyPropertyChanged("ConditionTypeIndex");
			NotifyPropertyChanged("ConditionTypeText");
			NotifyPropertyChanged("ConditionValue");
			NotifyPropertyChanged("ConditionValueReadOnlyMode");
			NotifyPropertyChanged("AndOrText");
			this.cache = null;
		}

		/// <summary>
		/// The setters already wrote to the model, so committing only means discarding the
		/// snapshot.
		/// </summary>
		public void EndEdit()
		{
			this.cache = null;
		}
		#endregion

		#region Copy methods

		private void CopyModelToCache()
		{
			// A fresh ColumnInfo is built because TargetColumnName edits the model's column object
			// in place. Sharing that object would let later edits leak into the snapshot.
			var table = this.TargetTableInfo;
			var columnname = this.TargetColumnName;
			var targetColumn = new ColumnInfo(table, columnname);
			this.cache = new ConditionInfo(targetColumn) {
				ConditionType = this.model.ConditionType,
				ConditionValue = this.model.ConditionValue,
				And = this.model.And
			};
		}

		private void CopyCacheToModel()
		{
			// The snapshot's own ColumnInfo becomes the model's column, and CancelEdit clears the
			// cache right after this, so only the model keeps it.
			this.model.TargetColumn =  this.cache.TargetColumn;
			this.model.ConditionType = this.cache.ConditionType;
			this.model.ConditionValue = this.cache.ConditionValue;
			this.model.And = this.cache.And;
		}
		#endregion
	}
}
