/*
 * Pairs a SqlColumn with an OrderByDirection for an ORDER BY list; both are fixed at construction
 * and exposed read-only through IOrderByColumn.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    internal class OrderByColumn : IOrderByColumn
    {
        private SqlColumn column;
        private OrderByDirection direction;

        public OrderByColumn(SqlColumn column, OrderByDirection direction)
        {
            // A null column is rejected here, so Column never returns null.
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }

            this.column = column;
            this.direction = direction;
        }

        #region IOrderByColumn Members

        public ISqlColumn Column
        {
            get
            {
                return column;
            }
        }

        public OrderByDirection Direction
        {
            get
            {
                return direction;
            }
        }

        #endregion
    }
}
