/*
 * Describes one join between two TableInfo objects: the join kind and the position of the column
 * each table joins on. UpdateJoinExpression builds qualified column names from each table's alias
 * or name, asks DBConnection for the expression for the current join kind, and stores it in that
 * kind's field once the callback delivers it. ToString then returns the stored expression that
 * matches RelationMode.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Models.SQLWizard
{
    public class JoinRelationshipInfo
    {
        private TableInfo leftTable;
        private TableInfo rightTable;
        /// <summary>
        /// Positions in each table's ColumnNames list; the two-table constructor sets both to 0, so
        /// the first column of each table is used until they are changed.
        /// </summary>
        private int leftRow;
        private int rightRow;
        /// <summary>
        /// One cached expression per join kind; an update fills only the one for the current mode
        /// and leaves the others as they were.
        /// </summary>
        private string innerJoinExpression;
        private string leftOuterJoinExpression;
        private string rightOuterJoinExpression;

        private JoinMode relationMode;

        public JoinRelationshipInfo(TableInfo leftTable, TableInfo rightTable)
        {
            this.leftTable = leftTable;
            this.rightTable = rightTable;
            this.leftRow = 0;
            this.rightRow = 0;
            // A new relationship defaults to an inner join.
            this.relationMode = JoinMode.Inner;
        }

        public JoinRelationshipInfo(TableInfo leftTable, int leftRow, TableInfo rightTable, int rightRow, JoinMode relationMode)
        {
            this.leftTable = leftTable;
            this.leftRow = leftRow;
            this.rightTable = rightTable;
            this.rightRow = rightRow;
            this.relationMode = relationMode;
        }

        public JoinMode RelationMode
        {
            get
            {
                return relationMode;
            }
            set
            {
                relationMode = value;
            }
        }

        public TableInfo LeftTable
        {
            get
            {
                return leftTable;
            }
            set
            {
                leftTable = value;
            }
        }

        public TableInfo RightTable
        {
            get
            {
                 return rightTable;
            }
            set
            {
                rightTable = value;
            }
        }

        public int LeftRow
        {
            get
            {
                 return leftRow;
            }
            set
            {
                leftRow = value;
            }
        }

        public int RightRow
        {
            get
            {
                 return rightRow;
            }
            set
            {
                rightRow = value;
            }
        }

        public string InnerJoinExpression
        {
            get
            {
                return innerJoinExpression;
            }
            set
            {
                innerJoinExpression = value;
            }
        }

        public string LeftOuterJoinExpression
        {
            get
            {
                return leftOuterJoinExpression;
            }
            set
            {
                leftOuterJoinExpression = value;
            }
        }

        public string RightOuterJoinExpression
        {
            get
            {
                return rightOuterJoinExpression;
            }
            set
            {
                rightOuterJoinExpression = value;
            }
        }

        private string LeftColumnNameForJoinExpression
        {
            get
            {
                // The alias wins over the table name: alias "o" with leftRow 2 and ColumnNames[2]
                // "id" gives "o.id". leftRow must be a valid index into ColumnNames.
                if (string.IsNullOrEmpty(leftTable.TableAlias))
                {
                    return leftTable.TableName + "." + leftTable.ColumnNames[leftRow];
                }
                return leftTable.TableAlias + "." + leftTable.ColumnNames[leftRow];
            }
        }

        private string RightColumnNameForJoinExpression
        {
            get
            {
                // Same rule as the left side, using rightTable and rightRow.
                if (string.IsNullOrEmpty(rightTable.TableAlias))
                {
                    return rightTable.TableName + "." + rightTable.ColumnNames[rightRow];
                }
                return rightTable.TableAlias + "." + rightTable.ColumnNames[rightRow];
            }
        }

        /// <summary>
        /// The result arrives through DBConnection's callback, not as a return value.
        /// callbackAction, when given, runs after the field is stored, so it can read ToString.
        /// Every case passes the right table with its alias as the joined table.
        /// </summary>
        public void UpdateJoinExpression(ConfigElementField field, Action callbackAction)
        {
            switch (relationMode)
            {
            case JoinMode.Inner:
                DBConnection.GetInnerJoinExpression(field, rightTable.TableNameWithAlias, LeftColumnNameForJoinExpression, RightColumnNameForJoinExpression, (expr) =>
                {
                    innerJoinExpression = expr;
                    if (callbackAction != null)
                    {
                        callbackAction();
                    }
                });
                break;
            case JoinMode.LeftOuter:
                // The shared outer-join call takes true for a left outer join and false for a
                // right outer join.
                DBConnection.GetOuterJoinExpression(field, rightTable.TableNameWithAlias, LeftColumnNameForJoinExpression, RightColumnNameForJoinExpression, true, (expr) =>
                {
                    leftOuterJoinExpression = expr;
                    if (callbackAction != null)
                    {
                        callbackAction();
                    }
                });
                break;
            case JoinMode.RightOuter:
                DBConnection.GetOuterJoinExpression(field, rightTable.TableNameWithAlias, LeftColumnNameForJoinExpression, RightColumnNameForJoinExpression, false, (expr) =>
                {
                    rightOuterJoinExpression = expr;
                    if (callbackAction != null)
                    {
                        callbackAction();
                    }
                });
                break;
            }
        }

        public override string ToString()
        {
            // Returns the stored field for the mode, which stays null unless UpdateJoinExpression
            // or the matching setter has filled it; any mode other than these three throws
            // InvalidOperationException.
            switch (RelationMode)
            {
            case JoinMode.Inner:
                return InnerJoinExpression;
            case JoinMode.LeftOuter:
                return LeftOuterJoinExpression;
            case JoinMode.RightOuter:
                return RightOuterJoinExpression;
            default:
                throw new InvalidOperationException("unknown joinMode: " + RelationMode);
            }
        }
    }
}
