using System;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// Holds information about the table that is joined into a query.
    /// </summary>
    public class SqlTableJoinInfo : ISqlTableJoinInfo
    {
        private SqlTable joinedTable;
        private SqlColumnCollection joinLeftColumns;
        private SqlColumnCollection joinRightColumns;
        private List<SqlTableJoinDirection> direction;
        private List<ComparisonOperator> comparisonOperators = new List<ComparisonOperator>();
        private int ordinal;

        private SqlTableJoinType type;
        private List<int> distance;
        private List<Data.LevelTypes> parallelTimeLevel;

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlTableJoinInfo"/> class.
        /// </summary>
        /// <param name="joinedTable">The joined SQL table.</param>
        public SqlTableJoinInfo(SqlTable joinedTable)
        {
            this.joinLeftColumns = new SqlColumnCollection();
            this.joinRightColumns = new SqlColumnCollection();
            this.joinedTable = joinedTable;
            this.direction = new List<SqlTableJoinDirection>();
            this.type = SqlTableJoinType.Inner;
            this.distance = new List<int>();
            this.parallelTimeLevel = new List<Data.LevelTypes>();
            this.comparisonOperators = new List<ComparisonOperator>();
            this.ordinal = 0;
        }

        /// <summary>
        /// Creates a new instance of <see cref="SqlTableJoinInfo"/> which is a clone of this object.
        /// </summary>
        /// <returns>A new instance of <see cref="SqlTableJoinInfo"/> that is a copy of this object.</returns>
        public SqlTableJoinInfo Clone()
        {
            // The joined table is cloned, but the column collections get the same column objects
            // and not copies of them.
            SqlTableJoinInfo clone = new SqlTableJoinInfo(this.joinedTable.Clone());
            // Left and right columns are copied in the same order, so the pairing by index still
            // holds in the clone.
            clone.JoinLeftColumns.AddRange(this.JoinLeftColumns);
            clone.JoinRightColumns.AddRange(this.JoinRightColumns);
            // Type goes through the getter, so a source with no left columns gives the clone
            // Cross, not its stored value.
            clone.Type = this.Type;
            clone.ComparisonOperators.AddRange(this.ComparisonOperators);
            // Direction, Distance and ParallelTimeLevel are copied in the same order.
            clone.Direction.AddRange(this.Direction);
            clone.Distance.AddRange(this.Distance);
            clone.ParallelTimeLevel.AddRange(this.ParallelTimeLevel);
            clone.ordinal = this.ordinal;

            return clone;
        }

        /// <summary>
        /// Gets and sets the join <see cref="SqlTable"/>.
        /// </summary>
        /// <value>Joined <see cref="SqlTable"/>.</value>
        public SqlTable JoinedTable
        {
            get
            {
                return this.joinedTable;
            }
            set
            {
                this.joinedTable = value;
            }
        }

        /// <summary>
        /// Gets the joined left <see cref="SqlColumn"/>s.
        /// </summary>
        /// <value>Joined left <see cref="SqlColumn"/>s.</value>
        public SqlColumnCollection JoinLeftColumns
        {
            get
            {
                return this.joinLeftColumns;
            }
        }

        /// <summary>
        /// Gets the joined right <see cref="SqlColumn"/>s.
        /// </summary>
        /// <value>Joined right <see cref="SqlColumn"/>s.</value>
        public SqlColumnCollection JoinRightColumns
        {
            get
            {
                return this.joinRightColumns;
            }
        }

        /// <summary>
        /// Gets the directions of joints between tables
        /// </summary>
        public List<SqlTableJoinDirection> Direction
        {
            get
            {
                return this.direction;
            }
        }

        /// <summary>
        /// Gets the comparison operators of the join.
        /// </summary>
        public List<ComparisonOperator> ComparisonOperators
        {
            get
            {
                return this.comparisonOperators;
            }
        }

        /// <summary>
        /// Gets and sets the <see cref="SqlTableJoinType"/> of this join.
        /// </summary>
        public SqlTableJoinType Type
        {
            get
            {
                // With no join columns there is no ON condition, so Cross is reported whatever
                // type was set.
                if (this.joinLeftColumns.Count == 0)
                {
                    return SqlTableJoinType.Cross;
                }
                return this.type;
            }
            internal set
            {
                this.type = value;
            }
        }

        /// <summary>
        /// Gets the distance.
        /// </summary>
        public List<int> Distance
        {
            get
            {
                return this.distance;
            }
        }


        /// <summary>
        /// Gets the ParallelTimeLevelType.
        /// </summary>
        public List<Data.LevelTypes> ParallelTimeLevel
        {
            get
            {
                return this.parallelTimeLevel;
            }
        }

        /// <summary>
        /// Gets and sets the ordinal.
        /// </summary>
        public int Ordinal
        {
            get
            {
                return this.ordinal;
            }
            set
            {
                this.ordinal = value;
            }
        }

        /// <summary>
        /// Checks if join contain comparison.
        /// </summary>
        /// <param name="columnName1">The name of column 1.</param>
        /// <param name="columnName2">The name of column 2.</param>
        /// <param name="column1">An output param with join left column</param>
        /// <param name="column2">An output param with join right column</param>
        /// <returns>if join contain comparison</returns>
        public bool ContainsComparison(string columnName1, string columnName2, out SqlColumn column1, out SqlColumn column2)
        {
            // Left and right columns are paired by index, so JoinRightColumns must have at least
            // as many items as JoinLeftColumns.
            for (int i = 0; i < this.joinLeftColumns.Count; i++)
            {
                SqlColumn left = this.joinLeftColumns[i];
                SqlColumn right = this.joinRightColumns[i];
                if (left.Name == columnName1 && right.Name == columnName2)
                {
                    column1 = left;
                    column2 = right;
                    return true;

                }
                // A match with the names swapped still counts, and the outputs are swapped too, so
                // column1 always carries columnName1.
                if (left.Name == columnName2 && right.Name == columnName1)
                {
                    column1 = right;
                    column2 = left;
                    return true;
                }
            }
            // The out parameters must be set on every path, so both get null when no pair matches.
            column1 = column2 = null;
            return false;
        }
        /// <summary>
        /// Gets the join left columns.
        /// </summary>
        ISqlColumnCollection ISqlTableJoinInfo.JoinLeftColumns
        {
            get
            {
                return this.JoinLeftColumns;
            }
        }

        /// <summary>
        /// Gets the join right columns.
        /// </summary>
        ISqlColumnCollection ISqlTableJoinInfo.JoinRightColumns
        {
            get
            {
                return this.JoinRightColumns;
            }
        }
    }
}
