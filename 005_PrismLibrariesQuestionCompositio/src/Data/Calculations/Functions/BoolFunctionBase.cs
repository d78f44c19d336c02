using Prism.Libraries.QuestionComposition.Databases.Translation;
namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
    using Prism.Libraries.QuestionComposition.Data.Parameterization;

    /// <summary>
    /// The base class of functions that return boolean values.
    /// </summary>
    public abstract class BoolFunctionBase : FunctionBase, IBooleanExpression
    {
        #region IParameterized Members

        /// <summary>
        /// Gets the value type of the function.
        /// </summary>
        public override ParameterValueTypes GetValueType()
        {
            // Every subclass reports a boolean result type, which lets it be used wherever a
            // boolean expression is expected.
            return ParameterValueTypes.BooleanExpression;
        }

        #endregion
    }
}
