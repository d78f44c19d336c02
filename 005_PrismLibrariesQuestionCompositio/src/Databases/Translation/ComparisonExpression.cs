/*
 * Holds a comparison of a left SqlColumn against one right-hand value: another column, a string, a
 * decimal, an int or NULL. Each public constructor stores one right-hand value and raises the
 * single matching Is...Comparison flag. Readers check the flags to learn which Compared property
 * has meaning; the other properties keep their default values. CompareToNull reuses the string
 * constructor, then swaps its flag for the null flag. The explicit interface members expose the
 * same data through IComparisonExpression and IBooleanExpression.
 */
using System;

using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace Prism.Libraries.QuestionComposition.Databases.Translation {
    internal class ComparisonExpression : Expression, IComparisonExpression {

        private ComparisonOperator op;
        private SqlColumn leftColumn;

        private SqlColumn comparedColumn;
        private string comparedString;
        private decimal comparedDecimal;
        private int comparedint;

        private  bool isColumnComparison=false;
        private bool isDecimalComparison=false;
        private bool isStringComparison=false;
        private bool isIntComparison=false;

        private bool isNullComparison = false;

        /// <summary>
        /// Shared by every other constructor. It stores the operator and left column and clears
        /// every kind flag before the calling constructor raises one.
        /// </summary>
        private ComparisonExpression(ComparisonOperator op, SqlColumn lColumn) {
            this.op = op;
            leftColumn = lColumn;
            isColumnComparison = false;
            isDecimalComparison = false;
            isIntComparison = false;
            isStringComparison = false;
            isNullComparison = false;
        }

        public ComparisonExpression(ComparisonOperator op, SqlColumn lColumn, SqlColumn comparedColumn)
            : this(op, lColumn) {
              isColumnComparison = true;
              this.comparedColumn = comparedColumn;

        }

        public ComparisonExpression(ComparisonOperator op, SqlColumn lColumn, string comparedString)
            : this(op, lColumn) {
              isStringComparison = true;
              this.comparedString = comparedString;
        }

        public ComparisonExpression(ComparisonOperator op, SqlColumn lColumn, decimal comparedDecimal)
            : this(op, lColumn) {
              isDecimalComparison = true;
              this.comparedDecimal = comparedDecimal;

        }

        public ComparisonExpression(ComparisonOperator op, SqlColumn lColumn, int comparedInt)
            : this(op, lColumn) {
              isIntComparison = true;
              comparedint = comparedInt;
        }

        public static ComparisonExpression CompareToNull(SqlColumn lColumn) {
            // Always uses EqualTo. Passing String.Empty selects the string constructor, and the
            // initializer then sets isStringComparison false and isNullComparison true, so the
            // null flag is the only one raised.
            return new ComparisonExpression(ComparisonOperator.EqualTo, lColumn, String.Empty) { isNullComparison = true, isStringComparison = false };
        }

        public ComparisonExpression Clone() {
            // Shallow copy: the clone shares the same SqlColumn objects for both the left and
            // compared columns, and copies every stored value and flag.
            return new ComparisonExpression(this.op, this.leftColumn) { 
                      comparedColumn= this.comparedColumn,
                      comparedString = this.comparedString,
                      comparedDecimal = this.comparedDecimal,
                      comparedint = this.comparedint,
                      isColumnComparison = this.isColumnComparison,
                      isDecimalComparison = this.isDecimalComparison,
                      isIntComparison = this.isIntComparison,
                      isStringComparison = this.isStringComparison,
                      isNullComparison = this.isNullComparison
            };
        }

        public ComparisonOperator Operator {
            get { return op; }
        }

        public SqlColumn LeftColumn {
            get { return leftColumn; }
            internal set { leftColumn = value; }
        }

        public SqlColumn ComparedColumn {
            get { return comparedColumn; }
        }

        public string ComparedString {
            get { return comparedString; }
        }

        public decimal ComparedDecimal {
            get { return comparedDecimal; }
        }

        public int ComparedInt { 
            get { return comparedint; } 
        }

        #region IComparisonExpression Members

        public bool IsColumnComparison {
            get { return isColumnComparison; }
        }

        public bool IsStringComparison {
            get { return isStringComparison; }
        }

        public bool IsIntComparison {
            get { return isIntComparison; }
        }

        public bool IsDecimalComparison {
            get { return isDecimalComparison; }
        }

        public bool IsNullComparison {
            get { return isNullComparison; }
            // Setting this does not touch the other flags, so setting it true on a string
            // comparison leaves IsStringComparison true as well.
            internal set { isNullComparison = value; }
        }

        #endregion

        #region IBooleanExpression Members

        /// <summary>
        /// Returns the typed Clone, so callers going through the interface get the same shallow
        /// copy.
        /// </summary>
        IBooleanExpression IBooleanExpression.Clone() {
            return this.Clone();
        }


        /// <summary>
        /// The explicit implementations return the SqlColumn fields as ISqlColumn and pass the
        /// stored values through unchanged.
        /// </summary>
        ISqlColumn IComparisonExpression.LeftColumn {
            get { return this.LeftColumn; }
        }

        ISqlColumn IComparisonExpression.ComparedColumn {
            get { return this.ComparedColumn; }
        }

        decimal IComparisonExpression.ComparedDecimal {
            get { return this.ComparedDecimal; }
        }

        string IComparisonExpression.ComparedString {
            get { return this.ComparedString; }
        }

        int IComparisonExpression.ComparedInt {
            get { return this.ComparedInt; }
        }

        #endregion

       
    }
}
