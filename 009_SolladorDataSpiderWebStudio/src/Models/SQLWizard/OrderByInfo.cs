/*
 * Pairs a ColumnInfo with a sort direction and renders one ORDER BY item from the column's
 * qualified name.
 */
using System.Text;

namespace Sollador.DataSpider.WebStudio.Models.SQLWizard
{
    public class OrderByInfo
    {
        public const string ASC = "ASC";
        public const string DESC = "DESC";

        private ColumnInfo targetColumn;

        private bool asc;

        /// <summary>
        /// Ascending is the default direction.
        /// </summary>
        public OrderByInfo(ColumnInfo column) : this(column, true)
        {
        }

        public OrderByInfo(ColumnInfo column, bool asc)
        {
            this.targetColumn = column;
            this.asc = asc;
        }

        public ColumnInfo TargetColumn
        {
            get
            {
                return targetColumn;
            }
            set
            {
                targetColumn = value;
            }
        }

        public bool Asc
        {
            get
            {
                return asc;
            }
            set
            {
                asc = value;
            }
        }

        public override string ToString()
        {
            // Example: column "a.id" with asc false renders as "a.id DESC".
            string selectedAscDesc = asc ? ASC : DESC;
            var orderBySentence = new StringBuilder();
            orderBySentence.Append(this.TargetColumn.ColumnNameWithTableName);
            orderBySentence.Append(" ");
            orderBySentence.Append(selectedAscDesc);
            return orderBySentence.ToString();
        }
    }
}
