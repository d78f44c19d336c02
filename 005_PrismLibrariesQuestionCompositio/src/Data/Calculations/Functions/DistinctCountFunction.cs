/*
 * Declares DistinctCount, tagged with the Group numeric function category, with two ordered slots.
 * Of accepts only a dimension, and Function Context takes a numeric expression. Min and Max accept
 * a slicer or level expression in their Of slot; this class restricts it to a dimension.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [NumericFunctionType(NumericFunctionTypes.Group)]
    public sealed class DistinctCountFunction : NumericFunctionBase
    {
        #region Constructors

        public DistinctCountFunction()
        {
            Parameter parameter1 = new Parameter(this, "Of", 
                ParameterValueTypes.Dimension);
            Parameters.Add(parameter1);

            // The local name parameter3 does not match its place: this is the second slot added.
            Parameter parameter3 = new Parameter(this, "Function Context", 
                ParameterValueTypes.NumericExpression);
            Parameters.Add(parameter3);
        }

        public DistinctCountFunction(string uniqueID)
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
                return "DistinctCount";
            }
        }
        #endregion
    }
}
