/*
 * Declares the HDiff calculation with a start member slot and then an end member slot, both
 * accepting only a dimension expression. It carries no numeric function category attribute and
 * declares only these slots and its name.
 */
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    public class HourDiffFunction : NumericFunctionBase
    {
        #region Constructors

        public HourDiffFunction()
        {
            Parameter parameter1 = new Parameter(this, "Start Member",
                ParameterValueTypes.DimensionExpression);
            Parameters.Add(parameter1);

            Parameter parameter2 = new Parameter(this, "End Member",
                ParameterValueTypes.DimensionExpression);
            Parameters.Add(parameter2);
        }

        /// <summary>
        /// Chains to this() so both slots are in place before uniqueID is set.
        /// </summary>
        public HourDiffFunction(string uniqueID)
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
                return "HDiff";
            }
        }

        #endregion
    }
}
