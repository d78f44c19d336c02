/*
 * Declares Median with one numeric expression slot. Unlike Min and Max, it carries no numeric
 * function category attribute and has no Of or Function Context slot.
 */
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;


namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    public sealed class MedianFunction : NumericFunctionBase
    {
        public MedianFunction()
        {
            Parameter parameter1 = new Parameter(this, 
                "Numeric Expression", 
                ParameterValueTypes.NumericExpression);
            Parameters.Add(parameter1);
        }

        /// <summary>
        /// Builds the slot through this() before storing uniqueID.
        /// </summary>
        public MedianFunction(string uniqueID)
            : this()
        {
            this.uniqueID = uniqueID; 
        }

        #region IMetadataElement Members

        public override string Name
        {
            get
            {
                return "Median";
            }
        }
        #endregion
    }
}
