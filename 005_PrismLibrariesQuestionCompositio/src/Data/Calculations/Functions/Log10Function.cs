/*
 * Declares Log10, tagged with the SimpleB numeric function category, with one numeric expression
 * slot as its only parameter. Log takes this same first slot and adds a second one named Base.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [NumericFunctionType(NumericFunctionTypes.SimpleB)]
    public sealed class Log10Function : NumericFunctionBase
    {
        #region Constructors

        public Log10Function()
        {
            Parameter parameter1 = new Parameter(this, "Numeric Expression", 
                ParameterValueTypes.NumericExpression);
            Parameters.Add(parameter1);
        }

        /// <summary>
        /// Chains to this() so the single slot exists before uniqueID is set.
        /// </summary>
        public Log10Function(string uniqueID)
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
                return "Log10";
            }
        }
        #endregion
    }
}
