/*
 * Represents the subtraction operator, named "-", as a two-term arithmetic operator. Its left and
 * right numeric expression operands are added in that order, which keeps left as the first
 * operand. It matches the other arithmetic operators except for its name, and overrides Invalidate
 * with an empty body.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Management;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [ArithmeticOperatorType(ArithmeticOperatorTypes.TwoTerm)]
    public sealed class MinusOperator : NumericFunctionBase
    {
        #region Constructors

        public MinusOperator()
        {
            Parameter parameter1 = new Parameter(this,
                "Operator Left",
                ParameterValueTypes.NumericExpression);
            Parameters.Add(parameter1);

            Parameter parameter2 = new Parameter(this,
                "Operator Right",
                ParameterValueTypes.NumericExpression);
            Parameters.Add(parameter2);
        }

        public MinusOperator(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID; 
        }

        #endregion

        #region Methods

        /// <summary>
        /// Empty override: invalidating this operator performs no work.
        /// </summary>
        public override void Invalidate()
        {
        }

        #endregion

        #region IMetadataElement Members

        public override string Name
        {
            get
            {
                return "-";
            }
        }
        #endregion
    }
}
