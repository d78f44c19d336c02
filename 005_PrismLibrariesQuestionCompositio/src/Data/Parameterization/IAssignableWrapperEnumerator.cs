/*
 * Declares a wrapper that exposes one IAssignable and clones as a wrapper. It also declares a list
 * of wrappers that is not enumerable and is read by Count and index.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
	public interface IAssignableWrapper : ISerializable, IDictionaryElement
	{
		IAssignable Assignable { get; }
		IAssignableWrapper DeepClone();
		IAssignableWrapper DeepClone(bool keepID);
	}

	public interface IAssignableWrapperEnumerator
	{
		int Count { get; }
		IAssignableWrapper this[int index] { get; }
	}
}
