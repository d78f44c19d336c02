/*
 * Declares Rank with a single numeric expression slot and no category attribute. The class
 * declares only that slot and its name.
 */
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    public sealed class RankFunction : NumericFunctionBase
    {
        #region Constructors

        public RankFunction()
        {
            Parameter parameter1 = new Parameter(this, "Numeric Expression", ParameterValueTypes.NumericExpression);
            Parameters.Add(parameter1);
        }

        /// <summary>
        /// Chaining to this() adds the slot before the uniqueID assignment.
        /// </summary>
        public RankFunction(string uniqueID)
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
                return "Rank";
            }
        }
        #endregion
    }
}
