/*
 * Declares a serializable numeric expression with a parenthesis flag, a value for the null case,
 * and deep cloning that can keep its ID.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;


namespace Prism.Libraries.QuestionComposition.Data.Calculations
{
	public interface INumericExpression : ISerializable
	{
		bool WithinParenthesis { get; set; }
		object ValueIfNull { get; set; }
		INumericExpression DeepClone();
		INumericExpression DeepClone(bool keepID);
	}
}
