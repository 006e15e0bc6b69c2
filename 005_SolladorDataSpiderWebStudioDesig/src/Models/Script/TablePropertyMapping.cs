/*
 * Maps a fixed set of column fields to a table property and back. CreateProperty lays field values
 * into rows, one row per entry of the first column when it is a list field. GetFieldValue finds a
 * field's column by name and reads it back as a single expression. Copy and CreateFields hand out
 * the results of each column's Copy instead of the stored fields themselves.
 */
using System;
using System.Linq;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.Framework.Util;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    /// <summary>
    /// DataSource가 생성하여 PropertyGridEditor에 Binding하는 TablePropertyMapping의 클래스.
    /// PropertyEditor가 Binding하여 controlModel에서 fieldName이 일치하는
    /// Property의 Value를 가져온다.
    /// </summary>
    public class TablePropertyMapping : PropertyMapping
    {
        # region PropertyMapping 멤버
        private readonly string name;
        public string Name
        {
            get { return this.name; }
        }
        
        private string converter;
        public string Converter
        {
            get { return converter; }
            set { converter = value; }
        }

        public PropertyType Type
        {
            get { return PropertyType.Table; }
        }

        /// <summary>
        /// Return the copy of this TablePropertyMapping.
        /// </summary>
        /// <returns></returns>
        public PropertyMapping Copy()
        {
            // Each column is copied through its own Copy and the converter carries over; the name
            // is passed as it is.
            return new TablePropertyMapping(name,
                                            columns.Select(column => column.Copy()).ToArray())
                       {Converter = converter};
        }
        #endregion

        /// <summary>
        /// Column fields in constructor order; their names decide the column order and the lookup
        /// in GetFieldValue.
        /// </summary>
        private readonly IField[] columns;

        public TablePropertyMapping(string name, params IField[] columns)
        {
            this.name = name;
            this.columns = columns;
        }

        /// <summary>
        /// columns로 TableProperty를 생성합니다.
        /// </summary>
        /// <param name="columns"></param>
        /// <returns></returns>
        public Property CreateProperty(params IField[] columns)
        {
            // The columns argument, not the stored fields, supplies the headers and values; only
            // the name comes from this mapping.
            TableProperty tableProperty = new TableProperty(name, ArrayUtil.Convert(columns, field => field.Name));

            List<string[]> rows = new List<string[]>();
            // The first column alone fixes the row count, so at least one column must be passed
            // and no later list column may hold more entries than the first.
            if (columns[0] is IListField)
            {
                for (int i = 0; i < (columns[0] as IListField).Count; i++)
                {
                    rows.Add(new string[columns.Length]);
                }
            }
            else
            {
                rows.Add(new string[columns.Length]);
            }

            for (int i=0; i<columns.Length; i++)
            {
                if (columns[i] is IListField)
                {
                    IListField entryField = (IListField)columns[i];
                    for (int j = 0; j < entryField.Count; j++)
                    {
                        // Example: a list column with three entries and a scalar column give three
                        // rows, [e0, x], [e1, null] and [e2, null]; scalar values go into row 0
                        // only.
                        rows[j][i] = entryField.GetEntryExpressions()[j];
                    }
                }
                else
                {
                    rows[0][i] = columns[i].Expression;
                }
            }

            foreach (string[] row in rows)
            {
                tableProperty.AddRow( row );
            }

            return tableProperty;
        }

        /// <summary>
        /// 생성자로 입력된 field들의 Copy를 반환한다.
        /// List<IField>를 returu타입으로 하면 PropertyGrid에서 ListOfStringEditor가 적용된다.
        /// </summary>
        /// <returns></returns>
        public IField[] CreateFields()
        {
            List<IField> copy = new List<IField>(); 
            // Builds a new array of copies on every call.
            Array.ForEach(columns, column => copy.Add(column.Copy()));
            return copy.ToArray();
        }

        /// <summary>
        /// Case- sensitive한 columns의 Names를 반환한다.
        /// </summary>
        public string[] FieldNames
        {
            get
            {
                // Names come out in the stored column order.
                List<string> fieldNames = new List<string>();
                Array.ForEach(columns, column => fieldNames.Add(column.Name));
                return fieldNames.ToArray();
            }
        }

        /// <summary>
        /// field에 해당하는 property의 값을 반환한다.
        /// PropertyGrid의 setter에 실행된다.
        /// </summary>
        /// <param name="field"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public string GetFieldValue(IField field, Property property)
        {
            TableProperty tableProperty = (TableProperty) property;
            int index = -1;

            // Case-sensitive search of the stored columns that stops at the first name match.
            for (int i = 0, l = columns.Length; i < l; i++)
            {
                if (field.Name.Equals(columns[i].Name))
                {
                    index = i;
                    break;
                }
            }

            // A field that is not one of this mapping's columns cannot be read and throws.
            if (index == -1) // invalid management
            {
                throw new InvalidOperationException("TargetColumn not found. fieldName=" + field.Name);
            }

            if (field is IListField)
            {
                // List fields are rebuilt from that column of every row, so the result has one
                // entry per table row.
                StringListField listField = new StringListField(field.Name);
                for (int i = 0, l = tableProperty.RowCount; i < l; i++)
                {
                    string[] row = tableProperty.GetRow(i);
                    listField.AddEntry(row[index]);
                }
                return listField.Expression;
            }
            else
            {
                // Scalar fields read row 0 only, matching how CreateProperty stores them.
                return tableProperty.Values[0][index];
            }
        }
    }
}
