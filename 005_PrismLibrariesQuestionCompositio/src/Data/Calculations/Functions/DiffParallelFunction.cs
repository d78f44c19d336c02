/*
 * Declares DiffParallel with three slots in a fixed order: a time level accepting a level or level
 * expression, a time period count taking a number, and a numeric expression. The class carries the
 * VariableC numeric function category and supplies only its slots and name. Parameters can be
 * indexed by these name strings, so renaming one changes the key that lookups use.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    [NumericFunctionType(NumericFunctionTypes.VariableC)]
    public sealed class DiffParallelFunction : NumericFunctionBase
    {
        #region Constructors

        public DiffParallelFunction()
        {
            Parameter parameter1 = new Parameter(this, "Time Level",
                ParameterValueTypes.Level | ParameterValueTypes.LevelExpression);
            Parameters.Add(parameter1);

            // Only this slot passes the extra arguments false and a StaticNumber of 1 to the
            // Parameter constructor; the level and expression slots get neither.
            Parameter parameter2 = new Parameter(this, "Time Period Count", ParameterValueTypes.Number,
                false, (StaticNumber)1);
            Parameters.Add(parameter2);

            Parameter parameter3 = new Parameter(this, "Numeric Expression", 
                ParameterValueTypes.NumericExpression);
            Parameters.Add(parameter3);
        }

        public DiffParallelFunction(string uniqueID)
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
                return "DiffParallel";
            }
        }

        #endregion
    }
}
