/*
 * Declares the DDiff calculation with two slots, start member and then end member. Both accept
 * only a dimension expression, where DateDiff's slots take a member or a member expression. The
 * class declares only these slots and its name.
 */
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    public class DayDiffFunction : NumericFunctionBase
    {
        #region Constructors

        public DayDiffFunction()
        {
            Parameter parameter1 = new Parameter(this, "Start Member",
                ParameterValueTypes.DimensionExpression);
            Parameters.Add(parameter1);

            Parameter parameter2 = new Parameter(this, "End Member",
                ParameterValueTypes.DimensionExpression);
            Parameters.Add(parameter2);
        }

        /// <summary>
        /// Runs the parameterless constructor first, so both slots exist before uniqueID is
        /// assigned.
        /// </summary>
        public DayDiffFunction(string uniqueID)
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
                return "DDiff";
            }
        }
        #endregion
    }
}
