/*
 * Gives indexed, non-enumerable access to tuples, together with the dimensions they cover and a
 * DimensionalityChanged flag. Loop over it with Count and the int indexer.
 */
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Data
{
	public interface ITupleEnumerator 
	{
		int Count { get; }
		ITuple this[int index] { get; }
		bool DimensionalityChanged { get; }
		IDimensionDictionary Dimensions { get; }
	}
}
