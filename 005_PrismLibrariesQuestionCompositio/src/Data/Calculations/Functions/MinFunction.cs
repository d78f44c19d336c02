/*
 * Declares Min, tagged with the Group numeric function category, with two ordered slots. Of
 * accepts a slicer or level expression, and Function Context takes a numeric expression. The
 * definition matches Max except for the returned name.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Management;


namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [NumericFunctionType(NumericFunctionTypes.Group)]
    public sealed class MinFunction : NumericFunctionBase
    {
        #region Constructors

        public MinFunction()
        {
            // The bitwise OR of the two value types lets a slicer or a level expression be
            // assigned here; the slot's name Of is also its lookup key.
            Parameter parameter1 = new Parameter(this, "Of", 
                ParameterValueTypes.Slicer | ParameterValueTypes.LevelExpression);
            Parameters.Add(parameter1);

            Parameter parameter2 = new Parameter(this, "Function Context",
                ParameterValueTypes.NumericExpression);
            Parameters.Add(parameter2);
        }

        public MinFunction(string uniqueID)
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
                return "Min";
            }
        }
        #endregion
    }
}
