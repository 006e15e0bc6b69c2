/*
 * Holds one table placed in the SQL wizard: its name, an optional alias, its column structure and
 * a position stored as a WPF Point. The derived properties build display strings and column-name
 * lists from those fields. Equality compares only the name and the alias, so the same table added
 * twice under different aliases counts as two entries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor.TableBrowser.ViewModel;

namespace Sollador.DataSpider.WebStudio.Models.SQLWizard
{
	public class TableInfo
	{
		/// <summary>
		/// Starting coordinates and horizontal spacing for placing tables; nothing in this class
		/// reads them.
		/// </summary>
		public const double DefaultPointX = 20.0;

		public const double DefaultPointY = 20.0;

		public const double DefaultPointXMargin = 150.0;

		private string tableName;

		private string tableAlias;

		private TableStructureItem[] structureItems;

		private Point point;

		public string TableName
		{
			get
			{
				return tableName;
			}
			set
			{
				tableName = value;
			}
		}

		public string TableAlias
		{
			get
			{
				return tableAlias;
			}
			set
			{
				tableAlias = value;
			}
		}

		public TableStructureItem[] StructureItems
		{
			get
			{
				return structureItems;
			}
			set
			{
				structureItems = value;
			}
		}

		public Point Position
		{
			get
			{
				return point;
			}
			set
			{
				point = value;
			}
		}

		/// <summary>
		/// Builds a fresh list on every read, and returns an empty list when no structure items
		/// were set, so callers can change it without affecting the table.
		/// </summary>
		public List<string> ColumnNames
		{
			get
			{
				if (structureItems == null)
				{
					return new List<string>();
				}
				return new List<string>(structureItems.Select((TableStructureItem item) => item.Name));
			}
		}

		/// <summary>
		/// For the name "EMP" and the alias "e" this gives "EMP e"; a null or empty alias gives
		/// just the name.
		/// </summary>
		public string TableNameWithAlias
		{
			get
			{
				if (string.IsNullOrEmpty(tableAlias))
				{
					return tableName;
				}
				return tableName + " " + tableAlias;
			}
		}

		/// <summary>
		/// Uses the same rule as TableNameWithAlias but puts the alias in parentheses, giving
		/// "EMP(e)".
		/// </summary>
		public string TableNameWithAliasBracket
		{
			get
			{
				if (string.IsNullOrEmpty(tableAlias))
				{
					return tableName;
				}
				return tableName + "(" + tableAlias + ")";
			}
		}

		/// <summary>
		/// Leaves the structure items null, so ColumnNames is empty until StructureItems is
		/// assigned.
		/// </summary>
		public TableInfo(string tableName)
			: this(tableName, null)
		{
		}

		public TableInfo(string tableName, TableStructureItem[] structureItems)
		{
			this.tableName = tableName;
			this.structureItems = structureItems;
		}

		/// <summary>
		/// Returns the first item whose Name matches exactly, or null if none matches; unlike
		/// ColumnNames it does no null check, so StructureItems must be set first.
		/// </summary>
		public TableStructureItem GetStructureItem(string columnName)
		{
			return StructureItems.FirstOrDefault((TableStructureItem item) => item.Name == columnName);
		}

		public override string ToString()
		{
			return tableName;
		}

		/// <summary>
		/// Structure items and position play no part in equality; only the name and the alias are
		/// compared.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is TableInfo))
			{
				return false;
			}
			TableInfo tableInfo = (TableInfo)obj;
			string tableName = tableInfo.TableName;
			if (TableName == tableName && TableAlias == tableInfo.TableAlias)
			{
				return true;
			}
			return false;
		}
	}
}
