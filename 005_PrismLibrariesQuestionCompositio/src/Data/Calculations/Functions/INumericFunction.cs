using FuncEnum = Prism.Libraries.QuestionComposition.Data.Calculations.Functions.Enumerations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Exceptions;
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismExc = Prism.Libraries.QuestionComposition.Exceptions;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Resources;
using ResSvc = Prism.Libraries.QuestionComposition.Resources.Services;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Data;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Exceptions.Internal;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Collections.ReadOnly;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// A function usable inside numeric expressions. WithinParenthesis redeclares the member
	/// inherited from INumericExpression.
	/// </summary>
	public interface INumericFunction
		: IFunction, Calculations.INumericExpression
	{
		bool WithinParenthesis { get; set; }
	}
}
