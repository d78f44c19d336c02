/*
 * Declares Log, tagged with the SimpleB numeric function category, with two ordered numeric
 * expression slots: the value first, then the base. Log10 declares only the first of these.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [NumericFunctionType(NumericFunctionTypes.SimpleB)]
    public sealed class LogFunction : NumericFunctionBase
    {
        #region Constructors

        public LogFunction()
        {
            Parameter parameter1 = new Parameter(this, "Numeric Expression", 
                ParameterValueTypes.NumericExpression);
            Parameters.Add(parameter1);

            // Lookups reach this slot by the name Base, and the order of the Add calls places it
            // after the value slot.
            Parameter parameter2 = new Parameter(this, "Base",
                ParameterValueTypes.NumericExpression);
            Parameters.Add(parameter2);
        }

        public LogFunction(string uniqueID)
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
                return "Log";
            }
        }
        #endregion
    }
}
