/*
 * Declares a named function that takes parameters through IParameterized and can itself be
 * assigned as a value through IAssignable. One Name property serves both this interface and
 * IAssignable.
 */
using PrismData = Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	public interface IFunction : IParameterized, IAssignable
	{
		string Name { get; }
	}
}
