/*
 * An expression node that joins two boolean expressions with a BooleanOperator. The constructor
 * takes the right operand before the left and throws ArgumentNullException if either is null. The
 * internal setters replace operands without that check. Clone copies deeply, calling Clone on each
 * operand and keeping the operator and the parentheses flag.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    class BinaryBooleanOperator : Expression, IBinaryBoolean
    {
        private BooleanOperator op;

        private IBooleanExpression lExpression;
        private IBooleanExpression rExpression;
        
        /// <summary>
        /// The right operand comes first, so passing operands in reading order would swap their
        /// sides.
        /// </summary>
        public BinaryBooleanOperator(BooleanOperator op, IBooleanExpression rExp, IBooleanExpression lExp)
        {
            if (rExp == null)
            {
                throw new ArgumentNullException("rExp");
            }

            if (lExp == null)
            {
                throw new ArgumentNullException("lExp");
            }
            
            this.op = op;
            this.rExpression = rExp;
            this.lExpression = lExp;
        }

        public BooleanOperator Operator { get { return this.op; } }

        public IBooleanExpression Clone()
        {
            // The clones are passed in the same right-then-left order, so each operand keeps its
            // side.
            BinaryBooleanOperator exp = new BinaryBooleanOperator(this.op, this.rExpression.Clone(), this.lExpression.Clone());
            exp.InParentheses = this.InParentheses;
            return exp;
        }

        public IBooleanExpression LExpression { get { return this.lExpression; } internal set { this.lExpression = value; } }

        public IBooleanExpression RExpression { get { return this.rExpression; } internal set { this.rExpression = value; } }
    }
}
