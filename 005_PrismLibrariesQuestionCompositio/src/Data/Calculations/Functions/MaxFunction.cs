/*
 * Declares Max, tagged with the Group numeric function category, with two ordered slots. Of
 * accepts a slicer or a level expression, and Function Context takes a numeric expression. Min
 * declares the same slots and differs only in its name.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [NumericFunctionType(NumericFunctionTypes.Group)]
    public sealed class MaxFunction : NumericFunctionBase
    {
        #region Constructors

        public MaxFunction()
        {
            // The two value types are combined with a bitwise OR, so either kind can be assigned
            // to this one slot.
            Parameter parameter1 = new Parameter(this, "Of", 
                ParameterValueTypes.Slicer | ParameterValueTypes.LevelExpression);
            Parameters.Add(parameter1);

            Parameter parameter2 = new Parameter(this, "Function Context",
                ParameterValueTypes.NumericExpression);
            Parameters.Add(parameter2);
        }

        public MaxFunction(string uniqueID)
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
                return "Max";
            }
        }
        #endregion
    }
}
