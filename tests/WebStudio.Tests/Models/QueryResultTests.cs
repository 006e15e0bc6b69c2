/*
 * Checks that a query result set becomes a bindable table whose columns are named by position, not
 * by the column names given.
 */
using System.ComponentModel;
using System.Linq;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Xunit;

namespace WebStudio.Tests.Models
{
    public class QueryResultTests
    {
        [Fact]
        public void ResultRowsBecomeATableBoundByColumnPosition()
        {
            var result = new QueryResultSetInfo();
            result.AddColumnName("ID");
            result.AddColumnName("NAME");
            // A row shorter than the column list; its missing NAME cell reads back as
            // DBNull.Value.
            result.AddRow(new[] { "1" });
            result.AddRow(new[] { "2", "Bob" });

            ITypedList table = Assert.IsAssignableFrom<ITypedList>(result.CreateDataTable());
            PropertyDescriptorCollection columns = table.GetItemProperties(null);
            // ID and NAME become Column0 and Column1.
            Assert.Equal(new[] { "Column0", "Column1" }, columns.Cast<PropertyDescriptor>().Select(c => c.Name));
            object[] rows = ((System.Collections.IEnumerable)table).Cast<object>().ToArray();
            Assert.Equal(2, rows.Length);
            Assert.Equal("Bob", columns["Column1"].GetValue(rows[1]));
            Assert.Equal(System.DBNull.Value, columns["Column1"].GetValue(rows[0]));
        }
    }
}
