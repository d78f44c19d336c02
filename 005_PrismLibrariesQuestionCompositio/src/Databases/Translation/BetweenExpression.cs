/*
 * An expression-tree node for a BETWEEN test on a SqlColumn, holding lower and upper bound
 * expressions. The column is required and cannot change after construction. The bounds may be null
 * and can be set later from within this assembly. Clone is shallow: the copy shares the column and
 * both bound objects and copies only the parentheses flag.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    class BetweenExpression : Expression, IBetweenExpression
    {
        private SqlColumn column;
        private IExpression lBounds;
        private IExpression uBounds;

        /// <summary>
        /// Leaves both bounds null. The three-argument constructor chains here, so the column null
        /// check covers it as well.
        /// </summary>
        public BetweenExpression(SqlColumn column)
        {
            if (null == column)
            {
                throw new ArgumentNullException("column");
            }
            this.column = column;
            this.lBounds = null;
            this.uBounds = null;
        }

        public BetweenExpression(SqlColumn column, IExpression lowerBound, IExpression upperBound) : this(column)
        {
            this.lBounds = lowerBound;
            this.uBounds = upperBound;
        }

        public SqlColumn Column { get { return this.column; } }

        public IExpression LowerBound { get { return this.lBounds; } internal set { this.lBounds = value; } }

        public IExpression UpperBound { get { return this.uBounds; } internal set { this.uBounds = value; } }

        public IBooleanExpression Clone()
        {
            BetweenExpression exp = new BetweenExpression(this.column);
            exp.lBounds = this.lBounds;
            exp.uBounds = this.uBounds;
            exp.InParentheses = this.InParentheses;
            return exp;
        }

        #region IBetweenExpression Members


        /// <summary>
        /// Explicit interface member that returns the same column typed as ISqlColumn.
        /// </summary>
        ISqlColumn IBetweenExpression.Column
        {
            get { return this.Column; }
        }

        #endregion
    }
}
