using System;
using System.Collections;

namespace Prism.Runtime.Common.Sorting
{
	/// <summary>
	/// In-place quicksort (median-of-three pivot, insertion sort for short ranges) that compares
	/// with the comparer and moves items only through the swapper.
	/// </summary>
	public class FastQuickSorter : ISorter
	{
		private const int InsertionLimit = 7;
		private readonly IComparer comparer;
		private readonly ISwap swapper;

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
			QuickSort(list, 0, list.Count - 1);
		}

		private void QuickSort(IList list, int left, int right)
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
					QuickSort(list, left, j);
					left = i;
				}
				else
				{
					QuickSort(list, i, right);
					right = j;
				}
			}
			InsertionSort(list, left, right);
		}

		private void InsertionSort(IList list, int left, int right)
		{
			for (int i = left + 1; i <= right; i++)
			{
				object item = list[i];
				int j = i;
				while (j > left && comparer.Compare(list[j - 1], item) > 0)
				{
					swapper.Set(list, j, j - 1);
					j--;
				}
				if (j != i)
					swapper.Set(list, j, item);
			}
		}
	}
}
