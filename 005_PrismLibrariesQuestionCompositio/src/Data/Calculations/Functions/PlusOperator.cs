/*
 * Represents the addition operator, named "+", as a two-term arithmetic operator with left and
 * right numeric expression operands added in that order. Unlike the other three operators, this
 * class is not sealed, so it can be derived from. It overrides Invalidate with an empty body.
 */
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [ArithmeticOperatorType(ArithmeticOperatorTypes.TwoTerm)]
    public class PlusOperator : NumericFunctionBase
    {
        #region Constructors

        public PlusOperator()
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

        public PlusOperator(string uniqueID)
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
                return "+";
            }
        }
        #endregion
    }
}
