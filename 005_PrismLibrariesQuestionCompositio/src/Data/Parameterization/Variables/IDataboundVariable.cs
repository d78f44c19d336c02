/*
 * Declares a variable bound to a dimension, whose Dimensionality can be set or replaced after the
 * variable exists.
 */
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization.Variables
{
	public interface IDataboundVariable : IVariable
	{
		IDimension Dimensionality { get; set; }
	}
}
