/*
 * Orders members by date through DateTimeInfo.AsDateTime and swaps or sets entries in a list, a
 * comparer and swapper pair for the sorting library.
 */
using System;
using System.Collections.Generic;

using Prism.Runtime.Common.Sorting;

namespace Prism.Libraries.QuestionComposition.Data.Time {
	internal class TimeMemberComparer : System.Collections.IComparer {

		#region IComparer Members

		public int Compare(object x, object y) {

			// Both arguments must be IMember with date info; any other object makes the cast
			// throw.
			IMember first = (IMember) x;
			IMember second = (IMember) y;

			DateTime f = first.DateTimeInfo.AsDateTime;
			DateTime s = second.DateTimeInfo.AsDateTime;

			if (f < s)
				return -1;
			else if (f > s)
				return 1;
			else
				return 0;
		}
		#endregion
	}

	internal class TimeMemberSwapper : ISwap {
		#region ISwap Members

		void ISwap.Swap(System.Collections.IList array, int left, int right) {
			object tmp = array[left];
			array[left] = array[right];
			array[right] = tmp;
		}

		/// <summary>
		/// The right element overwrites the left one, and the left value is lost.
		/// </summary>
		void ISwap.Set(System.Collections.IList array, int left, int right) {
			array[left] = array[right];
		}

		void ISwap.Set(System.Collections.IList array, int left, object obj) {
			array[left] = obj;
		}
		#endregion
	}
}
