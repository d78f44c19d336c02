/*
 * Declares a function that is resolved against its context. GetActualFunction receives the target
 * query, axis, dimension and an explicit member, and returns the assignable to use.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	public interface IRuntimeEvaluationFunction : IFunction
	{
		/// <summary>
		/// The return type is IAssignable, so the result need not be a function.
		/// </summary>
		IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, Data.Parameterization.IAssignable explicitMember);
	}
}
