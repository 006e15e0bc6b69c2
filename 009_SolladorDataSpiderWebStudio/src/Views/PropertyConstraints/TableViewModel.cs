/*
 * Turns a table property's string cells into row models for a grid and writes edits back into the
 * property. TableViewModel rebuilds the whole Rows collection when columns are set or the property
 * reports a change. Each cell is converted by its column constraint to a bool, a matching Item or
 * the raw string, and each row gets per-cell error messages and enabled flags. When a RowModel's
 * indexer changes a value it raises ValueChanged, and TableViewModel converts the value back to a
 * string and stores it with SetValue. TableConstraintEditorFactory creates TableConstraintEditor
 * instances for table fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Properties;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{

    public class TableViewModel
    {

        /// <summary>
        /// Raised after each edited cell has been written back into the property.
        /// </summary>
        public event EventHandler RowValueChanged = delegate { };

        /// <summary>
        /// Raised once, after Rows has been completely rebuilt.
        /// </summary>
        public event EventHandler Updated = delegate { };

        private readonly TableProperty property;

        private readonly ObservableCollection<RowModel> rowModels = new ObservableCollection<RowModel>();

        /// <summary>
        /// Column constraints, in the same order as the property's columns. This is null until
        /// SetColumns runs, and UpdateData does nothing until then.
        /// </summary>
        private FieldConstraint[] columns;

        public ObservableCollection<RowModel> Rows
        {
            get
            {
                return this.rowModels;
            }
        }

        public TableViewModel(TableProperty property)
        {
            this.property = property;
            // The rebuild is queued on the UI dispatcher with BeginInvoke, so the observable Rows
            // collection is changed on the UI thread, after this handler returns.
            this.property.PropertyValueChanged += (s, e) => Deployment.Current.Dispatcher.BeginInvoke(() => this.UpdateData());
        }

        private void UpdateData()
        {
            if (this.columns == null)
            {
                return;
            }

            // Rows are rebuilt from scratch, so earlier RowModel instances and their ValueChanged
            // handlers are dropped on every update.
            this.rowModels.Clear();

            for (int rowIndex = 0; rowIndex < this.property.RowCount; rowIndex++)
            {
                string[] _row = this.property.GetRow(rowIndex);

                var row = new Dictionary<string, object>();
                var errorMessages = new Dictionary<string, string>();
                var isColumnEnabled = new Dictionary<string, bool>();

                for (int colIndex = 0; colIndex < this.property.ColumnCount; colIndex++)
                {
                    // A cell is editable only when its column has both "enabled" and "editable"
                    // set to true; the flag is keyed by the column's Key.
                    isColumnEnabled.Add(this.columns[colIndex].Key, ((bool)this.columns[colIndex]["enabled"]) && ((bool)this.columns[colIndex]["editable"]));

                    if (this.columns[colIndex].JavaClassName.Equals("com.sollador.ds.common.spi.constraint.CheckBox"))
                    {
                        // Check box cells become a bool: "true" in any letter case gives true, and
                        // any other text gives false.
                        row.Add(this.property.ColumnNames[colIndex], _row[colIndex].Equals("true", StringComparison.OrdinalIgnoreCase));
                    }
                    else
                    {
                        bool itemConstraint = false;
                        if (this.columns[colIndex].ContainsConstraintValue("items"))
                        {
                            // A cell matching one of the column's items is stored as that Item,
                            // e.g. cell "2" with items valued "1" and "2" stores the second Item;
                            // if nothing matches, the raw string is kept below.
                            Item[] items = (Item[])this.columns[colIndex]["items"];

                            foreach (Item item in items)
                            {
                                if (_row[colIndex].Equals(item.Value))
                                {
                                    row.Add(this.property.ColumnNames[colIndex], item);

                                    itemConstraint = true;
                                    break;
                                }
                            }
                        }

                        if (!itemConstraint)
                        {
                            row.Add(this.property.ColumnNames[colIndex], _row[colIndex]);
                        }

                        if (this.columns[colIndex].HasColumnErrors
                                && this.columns[colIndex].ColumnErrorMessages.ContainsKey(rowIndex))
                        {
                            string message = this.columns[colIndex].ColumnErrorMessages[rowIndex];
                            // The key takes the "Item[name]" indexer form rather than the bare
                            // column name. Only columns that are not check boxes collect errors.
                            errorMessages.Add("Item[" + this.property.ColumnNames[colIndex] + "]", message);
                        }
                    }
                }

                RowModel model = new RowModel(row, rowIndex);
                model.ErrorMessages = errorMessages;
                model.IsColumnEnabled = isColumnEnabled;

                this.rowModels.Add(model);

                // The handler captures this row's model, and the index in the event args is the
                // row index passed to RowModel, so the write targets the correct row.
                model.ValueChanged += (sender, args) =>
                {
                    string columnName = args.Arg1;
                    int index = args.Arg2;

                    string value = null;
                    if (model[columnName] is Item)
                    {
                        // An Item is written back as its Value, the same string it was matched on.
                        value = ((Item)model[columnName]).Value;
                    }
                    else
                    {
                        FieldConstraint column = Sollador.DataSpider.Framework.Util.ArrayUtil.Find(this.columns, c => c.Key.Equals(columnName));
                        if (column.JavaClassName.Equals("com.sollador.ds.common.spi.constraint.CheckBox"))
                        {
                            // Bool values are written as "true" or "false" in lower case, which
                            // the load step parses back.
                            value = model[columnName].ToString().ToLower();
                        }
                        else
                        {
                            // A null cell is written as an empty string.
                            value = model[columnName] != null ? model[columnName].ToString() : "";
                        }
                    }

                    this.property.SetValue(value, index, columnName);

                    RowValueChanged(this, EventArgs.Empty);
                };
            }

            Updated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unlike property changes, this rebuilds at once on the calling thread.
        /// </summary>
        public void SetColumns(FieldConstraint[] columns)
        {
            this.columns = columns;
            this.UpdateData();
        }
    }

    /// <summary>
    /// Exposes one table row to the view through a string indexer and reports per-cell errors
    /// through INotifyDataErrorInfo.
    /// </summary>
    public class RowModel : INotifyDataErrorInfo
    {

        public event EventHandler<Sollador.DataSpider.Framework.Util.EventArgs<string, int>> ValueChanged = delegate { };

        private readonly IDictionary row;

        private readonly int index;

        private IDictionary isColumnEnabled;

        /// <summary>
        /// Maps each column Key to its editability flag; TableViewModel fills it.
        /// </summary>
        public IDictionary IsColumnEnabled
        {
            get { return this.isColumnEnabled; }
            set { this.isColumnEnabled = value; }
        }

        private IDictionary errorMessages;

        public int Index
        {
            get
            {
                return this.index;
            }
        }

        public RowModel(IDictionary row, int index)
        {
            this.row = row;
            this.index = index;
        }

        public object this[string columnName]
        {
            get
            {
                return this.row[columnName];
            }
            set
            {
                // The value is stored, and ValueChanged raised with the column name and row index,
                // only when the new value differs from the stored one.
                if (this.row[columnName] != value)
                {
                    this.row[columnName] = value;

                    this.ValueChanged(this, new Sollador.DataSpider.Framework.Util.EventArgs<string, int>(columnName, index));
                }
            }
        }

        #region INotifyDataErrorInfo Members

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged = delegate { };

        /// <summary>
        /// Records the requested name, so HasErrors answers for that column, then yields that
        /// column's single message if it has one.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            this.PropertyName = propertyName;
            if (this.HasErrors)
            {
                yield return this.ErrorMessages[propertyName];
            }
        }

        public bool HasErrors
        {
            get
            {
                if (this.ErrorMessages == null || this.ErrorMessages.Count == 0 || this.PropertyName == null)
                {
                    return false;
                }

                // The non-generic IDictionary indexer of Dictionary returns null for a missing
                // key, so a column without a message reports no errors.
                return this.ErrorMessages[this.PropertyName] != null;
            }
        }

        public IDictionary ErrorMessages
        {
            get
            {
                return this.errorMessages;
            }
            set
            {
                this.errorMessages = value;
                // ErrorsChanged is raised once for each key in the new dictionary.
                foreach (string propertyName in this.errorMessages.Keys)
                {
                    this.ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
                }
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in this.row.Keys)
            {
                // Writes one line per column, e.g. "Name = 'abc'".
                sb.AppendLine(key + " = '" + this[key] + "'");
            }

            return sb.ToString();
        }

        private string propertyName;

        private string PropertyName
        {
            get
            {
                return this.propertyName;
            }
            set
            {
                this.propertyName = value;
            }
        }

        #endregion INotifyDataErrorInfo Members
    }

	public class TableConstraintEditorFactory : FieldConstraintEditorFactory
	{
        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            FieldConstraintEditor editor = new TableConstraintEditor(field.Property, context);
            // The standalone editor gets a fixed height of 120; the cell editor below keeps its
            // default size.
            editor.Control.Height = 120;

            return editor;
        }

        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            // This constraint provides no column type, so asking for one throws.
            throw new NotSupportedException();
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            return new TableConstraintEditor(field.Property, context);
        }
	}
}
