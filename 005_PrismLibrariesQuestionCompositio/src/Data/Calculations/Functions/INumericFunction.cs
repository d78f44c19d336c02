/*
 * Marks a function that is also a numeric expression, so it can be used wherever an
 * INumericExpression is taken. One WithinParenthesis property satisfies both declarations.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	public interface INumericFunction
		: IFunction, Calculations.INumericExpression
	{
		bool WithinParenthesis { get; set; }
	}
}
