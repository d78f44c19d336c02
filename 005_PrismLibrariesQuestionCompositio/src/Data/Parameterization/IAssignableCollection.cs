/*
 * Separates a read-only view of assignables, which is indexed and enumerable, from a collection
 * that can also add, remove, insert and clear. Both can convert to an AssignableCollection or an
 * array.
 */
using System.Collections;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
	public interface IAssignableEnumerator : IEnumerable<IAssignable>
	{
		int Count { get; }
		IAssignable this[int index] { get; }
		AssignableCollection ToCollection();
		IAssignable[] ToArray();
	}

	public interface IAssignableCollection : IAssignableEnumerator
	{
		void Add(IAssignable assignable);
		void Remove(IAssignable assignable);
		void RemoveAt(int index);
		void Insert(int index, IAssignable assignable);	
		void Clear();
	}
}
