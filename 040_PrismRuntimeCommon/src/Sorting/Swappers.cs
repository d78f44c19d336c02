using System.Collections;

namespace Prism.Runtime.Common.Sorting
{
	/// <summary>
	/// Swaps and sets the items of the sorted list only.
	/// </summary>
	public class DefaultSwap : ISwap
	{
		public void Swap(IList array, int left, int right)
		{
			object tmp = array[left];
			array[left] = array[right];
			array[right] = tmp;
		}

		public void Set(IList array, int left, int right)
		{
			array[left] = array[right];
		}

		public void Set(IList array, int left, object obj)
		{
			array[left] = obj;
		}
	}

	/// <summary>
	/// Swaps and sets the sorted list and keysList at the same indexes, so keysList[i] stays paired
	/// with the sorted list's item i.
	/// </summary>
	public class TupleSwap : ISwap
	{
		private readonly IList keysList;

		public TupleSwap(IList keysList)
		{
			this.keysList = keysList;
		}

		public void Swap(IList array, int left, int right)
		{
			object tmp = array[left];
			array[left] = array[right];
			array[right] = tmp;
			tmp = keysList[left];
			keysList[left] = keysList[right];
			keysList[right] = tmp;
		}

		public void Set(IList array, int left, int right)
		{
			array[left] = array[right];
			keysList[left] = keysList[right];
		}

		/// <summary>
		/// Puts obj in the sorted list only; the key at left is left as it is.
		/// </summary>
		public void Set(IList array, int left, object obj)
		{
			array[left] = obj;
		}
	}
}
