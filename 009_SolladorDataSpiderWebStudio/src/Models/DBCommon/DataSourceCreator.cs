using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Sollador.DataSpider.WebStudio.Models.DBCommon
{
    /// <summary>
    /// Turns rows given as dictionaries into a list that grids bind to by key: each key becomes a
    /// column, in the order the keys first appear, and a row without a key leaves that cell empty.
    /// </summary>
    public static class DataSourceCreator
    {
        public static IEnumerable ToDataSource(IEnumerable<IDictionary> list)
        {
            DataTable table = new DataTable();
            foreach (IDictionary row in list)
            {
                DataRow dataRow = table.NewRow();
                foreach (DictionaryEntry entry in row)
                {
                    string key = entry.Key.ToString();
                    if (!table.Columns.Contains(key))
                    {
                        table.Columns.Add(key, typeof(object));
                    }
                    dataRow[key] = entry.Value;
                }
                table.Rows.Add(dataRow);
            }
            return table.DefaultView;
        }
    }
}
