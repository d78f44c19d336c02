/*
 * Declares the MDiff calculation with a start member slot followed by an end member slot, each
 * accepting only a dimension expression. It carries no numeric function category attribute, and
 * the class declares only these two slots and its name.
 */
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    public class MonthDiffFunction : NumericFunctionBase
    {
        #region Constructors

        public MonthDiffFunction()
        {
            Parameter parameter1 = new Parameter(this, "Start Member",
                ParameterValueTypes.DimensionExpression);
            Parameters.Add(parameter1);

            Parameter parameter2 = new Parameter(this, "End Member",
                ParameterValueTypes.DimensionExpression);
            Parameters.Add(parameter2);
        }

        /// <summary>
        /// Runs the parameterless constructor first so both slots exist before uniqueID is set.
        /// </summary>
        public MonthDiffFunction(string uniqueID)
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
                return "MDiff";
            }
        }

        #endregion
    }
}
