using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Calculations
{
	/// <summary>
	/// A question object that gives a true/false value: a boolean constant or a boolean function
	/// (the counterpart of <see cref="INumericExpression"/>).
	/// </summary>
	public interface IBooleanExpression : IAssignable
	{
	}
}
