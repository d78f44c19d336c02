/*
 * Declares a tuple as members read by int index, with DimensionCount as the bound for that index.
 * IMember and IMeasure both implement it.
 */
using Prism.Libraries.QuestionComposition.Data;
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data
{
	public interface ITuple
	{
		IMember this[int index] { get; }
		int DimensionCount { get; }
	}
}
