using System;
using System.Collections;

namespace Prism.Runtime.Common.Sorting
{
	/// <summary>
	/// In-place quicksort (median-of-three pivot, insertion sort for short ranges) that compares
	/// with the comparer and moves items only through the swapper's Swap, so a swapper can move
	/// other data in step with the sorted list.
	/// </summary>
	public class FastQuickSorter : ISorter
	{
		private const int InsertionLimit = 7;
		private readonly IComparer comparer;
		private readonly ISwap swapper;

		/// <summary>
		/// Sorts with the default comparer and plain element swaps.
		/// </summary>
		public FastQuickSorter()
			: this(Comparer.Default, new DefaultSwap())
		{
		}

		public FastQuickSorter(IComparer comparer, ISwap swapper)
		{
			if (comparer == null)
				throw new ArgumentNullException("comparer");
			if (swapper == null)
				throw new ArgumentNullException("swapper");
			this.comparer = comparer;
			this.swapper = swapper;
		}

		public void Sort(IList list)
		{
			if (list == null)
				throw new ArgumentNullException("list");
			Sort(list, comparer, swapper, 0, list.Count - 1);
		}

		/// <summary>
		/// Sorts list[left..right] in place.
		/// </summary>
		internal static void Sort(IList list, IComparer comparer, ISwap swapper, int left, int right)
		{
			while (right - left > InsertionLimit)
			{
				// Median of three: left, middle and right are put in order and the middle one
				// becomes the pivot.
				int mid = left + (right - left) / 2;
				if (comparer.Compare(list[mid], list[left]) < 0) swapper.Swap(list, mid, left);
				if (comparer.Compare(list[right], list[left]) < 0) swapper.Swap(list, right, left);
				if (comparer.Compare(list[right], list[mid]) < 0) swapper.Swap(list, right, mid);
				object pivot = list[mid];

				int i = left, j = right;
				while (i <= j)
				{
					while (comparer.Compare(list[i], pivot) < 0) i++;
					while (comparer.Compare(pivot, list[j]) < 0) j--;
					if (i <= j)
					{
						if (i != j) swapper.Swap(list, i, j);
						i++;
						j--;
					}
				}

				// Recurse into the smaller part and loop over the larger one.
				if (j - left < right - i)
				{
					Sort(list, comparer, swapper, left, j);
					left = i;
				}
				else
				{
					Sort(list, comparer, swapper, i, right);
					right = j;
				}
			}
			// Insertion sort by adjacent swaps.
			for (int i = left + 1; i <= right; i++)
				for (int j = i; j > left && comparer.Compare(list[j - 1], list[j]) > 0; j--)
					swapper.Swap(list, j - 1, j);
		}
	}

	/// <summary>
	/// FastQuickSorter over all but the last IgnoreNumberOfLastRecords items (totals stay at the end);
	/// the swapper keeps keysList in step with the sorted list.
	/// </summary>
	public class TupleFastQuickSorter : ISorter
	{
		private readonly IComparer comparer;
		private readonly ISwap swapper;
		private readonly IList keysList;

		public TupleFastQuickSorter(IComparer comparer, ISwap swapper, IList keysList)
		{
			if (comparer == null)
				throw new ArgumentNullException("comparer");
			if (swapper == null)
				throw new ArgumentNullException("swapper");
			this.comparer = comparer;
			this.swapper = swapper;
			this.keysList = keysList;
		}

		/// <summary>
		/// Number of items at the end of the list that keep their place.
		/// </summary>
		public int IgnoreNumberOfLastRecords { get; set; }

		public void Sort(IList list)
		{
			if (list == null)
				throw new ArgumentNullException("list");
			FastQuickSorter.Sort(list, comparer, swapper, 0, list.Count - 1 - Math.Max(0, IgnoreNumberOfLastRecords));
		}
	}
}
