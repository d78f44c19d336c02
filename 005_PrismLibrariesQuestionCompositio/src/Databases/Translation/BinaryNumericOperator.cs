/*
 * A numeric expression node that combines two numeric expressions with a NumericOperator and
 * carries a ValueIfNull object, which starts as null. As with the boolean operator, the
 * constructor takes the right operand first and rejects null operands, while the internal setters
 * replace operands and operator without checks. Clone calls Clone on both operands and copies the
 * operator and the parentheses flag.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    class BinaryNumericOperator : Expression, IBinaryNumeric
    {
        private NumericOperator op;

        private INumericExpression lExpression;
        private INumericExpression rExpression;

        private object valueIfNull;
        
        public BinaryNumericOperator(NumericOperator op, INumericExpression rExp, INumericExpression lExp)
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
            this.valueIfNull = null;
        }

        public object ValueIfNull { get { return this.valueIfNull; } set { this.valueIfNull = value; } }

        public NumericOperator Operator { get { return this.op; } internal set { this.op = value; } }

        public INumericExpression LExpression { get { return this.lExpression; } internal set { this.lExpression = value; } }

        public INumericExpression RExpression { get { return this.rExpression; } internal set { this.rExpression = value; } }

        public INumericExpression Clone()
        {
            // ValueIfNull is not passed on, so the clone's ValueIfNull is null whatever this node
            // holds.
            BinaryNumericOperator exp = new BinaryNumericOperator(this.Operator, this.RExpression.Clone(), this.LExpression.Clone());
            exp.InParentheses = this.InParentheses;
            return exp;
        }
    }
}
