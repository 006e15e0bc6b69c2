/*
 * Wraps a JoinRelationshipInfo model so one join between two tables can be edited: the table and
 * column on each side, and the join type. The constructor either takes a given model (Edit) or
 * builds a new one from the first two entries of SQLWizardViewModel.CreateTableOptionList (Add).
 * Setters for table names, column indices and the join index write straight into the model and
 * raise notices for the display properties that depend on them; changing a table resets its column
 * index to 0. BeginEdit copies the model into a cache, CancelEdit copies the cache back into the
 * same model, and both CancelEdit and EndEdit then drop the cache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel
{
	public class JoinRelationshipInfoViewModel : StudioBaseViewModel, IEditableObject
	{
		
		#region Member Fields

		/// <summary>
		/// Add when the constructor built a fresh model, Edit when one was passed in.
		/// </summary>
		private readonly EditMode editMode;
		
		/// <summary>
		/// Localized labels in the same order as RelationModeIndex: 0 inner, 1 left outer, 2 right
		/// outer.
		/// </summary>
		private readonly string[] relationModeTextList = new string[]
		{
			SQLWizardStrings.JoinTypeInnerJoin, 
			SQLWizardStrings.JoinTypeLeftOuterJoin, 
			SQLWizardStrings.JoinTypeRightOuterInnerJoin,
		};
		
		/// <summary>
		/// Fixed SQL keywords in the same index order as relationModeTextList.
		/// </summary>
		private readonly string[] relationModeShortTextList = new string[]
		{
			"INNER JOIN",
			"LEFT OUTER JOIN",
			"RIGHT OUTER JOIN",
		};
		
		private JoinRelationshipInfo model;
		/// <summary>
		/// Snapshot taken by BeginEdit; null outside an edit session.
		/// </summary>
		private JoinRelationshipInfo cache;
		/// <summary>
		/// The pool that the table-name setters search; CurrentSelectedTables replaces it and
		/// rebuilds tableNameOptions.
		/// </summary>
		private List<TableInfo> currentSelectedTables;
		private List<string> tableNameOptions;

		#endregion
		
		#region Constructors

		/// <summary>
		/// Uses the shared studio context and a null model, so this always creates a new
		/// relationship in Add mode.
		/// </summary>
		public JoinRelationshipInfoViewModel() 
			: this(Studio.StudioContext, null) { }

		public JoinRelationshipInfoViewModel(StudioContext context, JoinRelationshipInfo model) 
			: base(context)
		{
			List<TableInfo> currentSelectedTables = SQLWizardViewModel.CreateTableOptionList();
			
			if (model == null)
			{
				// A new join puts the first table on the left and the second on the right, so at
				// least two tables must exist before the list is indexed.
				Assert.IsTrue(currentSelectedTables.Count >= 2,
								 SQLWizardStrings.NotSpecifyTwoMoreTablesMessage);

				TableInfo lefttable = currentSelectedTables[0];
				TableInfo righttable = currentSelectedTables[1];
				
				this.model = new JoinRelationshipInfo(lefttable, righttable);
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
		
		public JoinRelationshipInfo Model
		{
			get { return model; }
		}
		
		public TableInfo TargetTableInfo
		{
			get { return model.LeftTable; }
		}
		
		public TableInfo RelationTableInfo
		{
			get { return model.RightTable; }
		}

		public JoinMode RelationMode
		{
			// Unlike RelationModeIndex, this setter raises no change notices.
			get { return model.RelationMode; }
			set { model.RelationMode = value; }
		}
		
		[Display(Name = "JoinTypeLabel", Description = "JoinTypeHelp", ResourceType = typeof(SQLWizardStrings))]
		public int RelationModeIndex
		{
			get
			{
				// Maps JoinMode to its list position; any other mode falls back to 0, the same as
				// inner.
				switch (model.RelationMode)
				{
					case JoinMode.Inner:
						return 0;
					case JoinMode.LeftOuter:
						return 1;
					case JoinMode.RightOuter:
						return 2;
					default:
						return 0;
				}
			}
			set
			{
				// Values outside 0..2 leave the mode unchanged, but the three notices are still
				// raised.
				switch (value)
				{
					case 0:
						model.RelationMode = JoinMode.Inner;
						break;
					case 1:
						model.RelationMode = JoinMode.LeftOuter;
						break;
					case 2:
						model.RelationMode = JoinMode.RightOuter;
						break;
				}

				NotifyPropertyChanged("RelationModeIndex");
				NotifyPropertyChanged("RelationModeText");
				NotifyPropertyChanged("RelationModeShortText");
			}
		}
		
		[Display(Name = "JoinTargetTableLabel", Description = "JoinTargetTableHelp", ResourceType = typeof(SQLWizardStrings))]
		public string TargetTableName
		{
			get { return model.LeftTable.TableNameWithAliasBracket; }
			set
			{
				if (model.LeftTable.TableNameWithAliasBracket == value)
					return;
				
				// Looks up the value among the bracketed alias names of currentSelectedTables; an
				// unknown name, or the same table object, changes nothing.
				TableInfo tableInfo = SQLWizardUtil.SearchTableListWithAliasBracket(currentSelectedTables, value);
				if (tableInfo != null && model.LeftTable != tableInfo)
				{
					model.LeftTable = tableInfo;
					NotifyPropertyChanged("TargetTableName");
					NotifyPropertyChanged("TargetColumnNameOptions");
					// Goes through the index setter, which only notifies when the row was not
					// already 0. TargetColumnName is therefore notified again explicitly.
					TargetColumnIndex = 0;
					NotifyPropertyChanged("TargetColumnName");
				}
			}
		}
		
		[Display(Name = "JoinRelationTableLabel", Description = "JoinRelationTableHelp",	ResourceType = typeof(SQLWizardStrings))]
		public string RelationTableName
		{
			get { return model.RightTable.TableNameWithAliasBracket; }
			set
			{
				if (model.RightTable.TableNameWithAliasBracket == value)
					return;
				
				TableInfo tableInfo = SQLWizardUtil.SearchTableListWithAliasBracket(currentSelectedTables, value);
				if (tableInfo != null && model.RightTable != tableInfo)
				{
					model.RightTable = tableInfo;
					NotifyPropertyChanged("RelationTableName");
					NotifyPropertyChanged("RelationColumnNameOptions");
					RelationColumnIndex = 0;
					NotifyPropertyChanged("RelationColumnName");
				}
			}
		}
		
		[Display(Name = "JoinTargetColumnLabel", Description = "JoinTargetColumnHelp",
				 ResourceType = typeof(SQLWizardStrings))]
		public int TargetColumnIndex
		{
			get
			{
				// A negative LeftRow reads as 0 here, but TargetColumnName still indexes with the
				// raw LeftRow.
				if (model.LeftRow >= 0)
					return model.LeftRow;
				
				return 0;
			}
			set
			{
				// A -1, as a selector reports when nothing is selected, is ignored so the model
				// keeps its last column.
				if (value < 0)
					return;
				
				if (model.LeftRow == value)
					return;
				
				model.LeftRow = value;
				
				NotifyPropertyChanged("TargetColumnName");
				NotifyPropertyChanged("TargetColumnIndex");
			}
		}
		
		[Display(Name = "JoinRelationColumnLabel", Description = "JoinRelationColumnHelp",
				 ResourceType = typeof(SQLWizardStrings))]
		public int RelationColumnIndex
		{
			get
			{
				if (model.RightRow >= 0)
					return model.RightRow;
				
				return 0;
			}
			set
			{
				if (value < 0)
					return;
				
				if (model.RightRow == value)
					return;
				
				model.RightRow = value;
				
				NotifyPropertyChanged("RelationColumnName");
				NotifyPropertyChanged("RelationColumnIndex");
			}
		}
		
		[Display(Name = "JoinTargetColumnLabel", Description = "JoinTargetColumnHelp",
				 ResourceType = typeof(SQLWizardStrings))]
		public string TargetColumnName 
		{
			get
			{
				// Returns "" when the table or its structure list is missing. Otherwise LeftRow
				// must be a valid position in StructureItems.
				if (model.LeftTable == null || model.LeftTable.StructureItems == null)
					return "";
				return model.LeftTable.StructureItems[model.LeftRow].Name;
			}
		}

		[Display(Name = "JoinRelationColumnLabel", Description = "JoinRelationColumnHelp",
				 ResourceType = typeof(SQLWizardStrings))]
		public string RelationColumnName 
		{
			get
			{
				if (model.RightTable == null || model.RightTable.StructureItems == null)
					return "";
				return model.RightTable.StructureItems[model.RightRow].Name;
			}
		}
		
		[Display(Name = "JoinTypeLabel", Description = "JoinTypeHelp", ResourceType = typeof(SQLWizardStrings))]
		public string RelationModeText
		{
			get
			{
				// Uses the same mapping as RelationModeIndex; an unknown mode gives "".
				switch (model.RelationMode)
				{
					case JoinMode.Inner:
						return relationModeTextList[0];
					case JoinMode.LeftOuter:
						return relationModeTextList[1];
					case JoinMode.RightOuter:
						return relationModeTextList[2];
					default:
						return "";
				}
			}
		}

		public string[] RelationModeTextList
		{
			get { return relationModeTextList; }
		}

		public string RelationModeShortText
		{
			get
			{
				switch (model.RelationMode)
				{
					case JoinMode.Inner:
						return relationModeShortTextList[0];
					case JoinMode.LeftOuter:
						return relationModeShortTextList[1];
					case JoinMode.RightOuter:
						return relationModeShortTextList[2];
					default:
						return "";
				}
			}
		}
		
		public List<TableInfo> CurrentSelectedTables
		{
			get { return currentSelectedTables; }
			set
			{
				currentSelectedTables = value;
				TableNameOptions = SQLWizardUtil.CreateTableNameOptions(currentSelectedTables);
			}
		}
		
		public List<string> TableNameOptions
		{
			get { return tableNameOptions; }
			set
			{
				tableNameOptions = value;
				NotifyPropertyChanged("TableNameOptions");
			}
		}
		
		public List<string> TargetColumnNameOptions
		{
			get
			{
				// 現時点のインスタンスが保持する情報を ListBox のアイテムに反映させる
				RefreshSelectedItemOnListBox("TargetColumnIndex");
				// The notice queued above is delivered after the list box has taken this list, so
				// the selected index is re-applied to the new items.
				return model.LeftTable.ColumnNames;
			}
		}
		
		public List<string> RelationColumnNameOptions
		{
			get
			{
				// 現時点のインスタンスが保持する情報を ListBox のアイテムに反映させる
				RefreshSelectedItemOnListBox("RelationColumnIndex");
				return model.RightTable.ColumnNames;
			}
		}
		
		
		#endregion
		
		#region Methods
				
		/// <summary>
		/// True when the two sides match in the same order or swapped; for example A.col1–B.col2
		/// equals B.col2–A.col1. The join mode and the expressions are not compared. Returns false
		/// for another type or when this instance lacks either table.
		/// </summary>
		public bool HasSameInfo(object obj)
		{
			if (!(obj is JoinRelationshipInfoViewModel))
				return false;
			
			if (TargetTableInfo == null || RelationTableInfo == null)
				return false;
			
			JoinRelationshipInfoViewModel model = (JoinRelationshipInfoViewModel) obj;
			
			if (TargetTableInfo.Equals(model.TargetTableInfo)
				&& TargetColumnIndex == model.TargetColumnIndex
				&& RelationTableInfo.Equals(model.RelationTableInfo)
				&& RelationColumnIndex == model.RelationColumnIndex)
				return true;
			
			if (TargetTableInfo.Equals(model.RelationTableInfo)
				&& TargetColumnIndex == model.RelationColumnIndex
				&& RelationTableInfo.Equals(model.TargetTableInfo)
				&& RelationColumnIndex == model.TargetColumnIndex)
				return true;
			
			return false;
		}
		
		public override string ToString()
		{
			return model.ToString();
		}
		
		private void RefreshSelectedItemOnListBox(string propertyName)
		{
			// BeginInvoke queues the notice on the UI dispatcher instead of raising it while a
			// property is still being read.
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

			// Any of the tables, rows or mode may have been rolled back, so every displayed
			// property is refreshed.
			NotifyPropertyChanged("TargetTableName");
			NotifyPropertyChanged("TargetColumnNameOptions");
			NotifyPropertyChanged("TargetColumnIndex");
			NotifyPropertyChanged("TargetColumnName");

			NotifyPropertyChanged("RelationTableName");
			NotifyPropertyChanged("RelationColumnNameOptions");
			NotifyPropertyChanged("RelationColumnIndex");
			NotifyPropertyChanged("RelationColumnName");

			NotifyPropertyChanged("RelationModeIndex");
			NotifyPropertyChanged("RelationModeText");
			NotifyPropertyChanged("RelationModeShortText");
			
			// Ends the edit session; BeginEdit must run again before the next CancelEdit.
			cache = null;
		}

		public void EndEdit()
		{
			cache = null;
		}

		private void CopyModelToCache()
		{
			// Keeps the table objects by reference and reads the rows through the index
			// properties, so a negative row is stored as 0. The three join expressions are copied
			// too.
			cache = new JoinRelationshipInfo(TargetTableInfo, TargetColumnIndex,
											 RelationTableInfo, RelationColumnIndex,
											 RelationMode)
						{
							InnerJoinExpression = model.InnerJoinExpression,
							LeftOuterJoinExpression = model.LeftOuterJoinExpression,
							RightOuterJoinExpression = model.RightOuterJoinExpression
						};
		}

		private void CopyCacheToModel()
		{
			// Restores field by field into the same model instance, so anything holding Model sees
			// the rolled-back values.
			model.LeftTable = cache.LeftTable;
			model.LeftRow = cache.LeftRow;
			model.RightTable = cache.RightTable;
			model.RightRow = cache.RightRow;
			model.RelationMode = cache.RelationMode;

			model.InnerJoinExpression = cache.InnerJoinExpression;
			model.LeftOuterJoinExpression = cache.LeftOuterJoinExpression;
			model.RightOuterJoinExpression = cache.RightOuterJoinExpression;
		}

		#endregion
	}
}
