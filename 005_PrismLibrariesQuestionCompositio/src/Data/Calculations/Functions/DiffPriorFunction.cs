/*
 * Declares DiffPrior with three ordered slots: a time dimension accepting a dimension or dimension
 * expression, a number-valued time period count, and a numeric expression. It is tagged VariableC.
 * It differs from DiffParallel in its first slot, which takes a dimension instead of a level. Slot
 * names serve as the keys for Parameters lookups.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [NumericFunctionType(NumericFunctionTypes.VariableC)]
    public sealed class DiffPriorFunction : NumericFunctionBase
    {
        #region Constructors

        public DiffPriorFunction()
        {
            Parameter parameter1 = new Parameter(this, "Time Dimension", 
                ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression);
            Parameters.Add(parameter1);

            // Only the count slot passes false and a StaticNumber of 1 to the Parameter
            // constructor. The dimension and expression slots use the shorter form.
            Parameter parameter2 = new Parameter(this, "Time Period Count", ParameterValueTypes.Number,
                false, (StaticNumber)1);
            Parameters.Add(parameter2);

            Parameter parameter3 = new Parameter(this, "Numeric Expression", 
                ParameterValueTypes.NumericExpression);
            Parameters.Add(parameter3);
        }

        public DiffPriorFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID; 
        }

        #endregion

        #region IMetadataElement Members

        public override string Name
        {
            get
            {
                return "DiffPrior";
            }
        }

        #endregion
    }
}
