using System.Collections;

namespace Prism.Runtime.Common.Sorting
{
	/// <summary>
	/// Moves items of a list for a sorter, so that the list's owner decides how items are exchanged.
	/// </summary>
	public interface ISwap
	{
		/// <summary>Exchanges the items at left and right.</summary>
		void Swap(IList array, int left, int right);

		/// <summary>Copies the item at right to left.</summary>
		void Set(IList array, int left, int right);

		/// <summary>Puts obj at left.</summary>
		void Set(IList array, int left, object obj);
	}
}
