/*
 * Declares DiffPriorP with the same three ordered slots as DiffPrior: a time dimension accepting a
 * dimension or dimension expression, a number-valued time period count, and a numeric expression.
 * It carries the VariableC category and differs from DiffPrior only in its name. Because the slot
 * names are the keys for Parameters lookups, they must stay identical wherever they are read.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [NumericFunctionType(NumericFunctionTypes.VariableC)]
    public sealed class DiffPriorPFunction : NumericFunctionBase
    {
        #region Constructors

        public DiffPriorPFunction()
        {
            Parameter parameter1 = new Parameter(this, "Time Dimension", 
                ParameterValueTypes.Dimension | ParameterValueTypes.DimensionExpression);
            Parameters.Add(parameter1);

            // This slot alone is built with the extra arguments false and a StaticNumber of 1,
            // unlike the dimension and expression slots.
            Parameter parameter2 = new Parameter(this, "Time Period Count", ParameterValueTypes.Number,
                false, (StaticNumber)1);
            Parameters.Add(parameter2);

            Parameter parameter3 = new Parameter(this, "Numeric Expression", 
                ParameterValueTypes.NumericExpression);
            Parameters.Add(parameter3);
        }

        public DiffPriorPFunction(string uniqueID)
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
                return "DiffPriorP";
            }
        }

        #endregion
    }
}
