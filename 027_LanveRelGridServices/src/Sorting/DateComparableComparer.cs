using System;
using System.Collections;
using Prism.Runtime.Common.Sorting;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Common.Collections;
using LanveRel.GridServices.Serialization.Sorting;

namespace LanveRel.GridServices.Sorting
{
	/// <summary>
	/// Compares members by their date and time information.
	/// </summary>
	public class DateComparableComparer : IComparer
	{
		/// <summary>
		/// The value is -1 for ascending or natural order and 1 for descending. It multiplies the
		/// raw result.
		/// </summary>
		short sortOrder; 

		public DateComparableComparer()
		{
			// By default the comparer behaves as if ascending were requested.
			this.sortOrder = -1;
		}

		public DateComparableComparer(TextualSortingType sortOrder)
		{
			// Any other TextualSortingType leaves sortOrder at 0, which makes every comparison
			// return 0.
			if (sortOrder == TextualSortingType.SortAscending)
				this.sortOrder = -1;
			else if (sortOrder == TextualSortingType.SortDescending)
				this.sortOrder = 1;
			else if (sortOrder == TextualSortingType.NaturalSort)
				this.sortOrder = -1;
		}

		/// <summary>
		/// Uses IComparable on x to compare it with y.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public int Compare(System.IComparable x, Object y)
		{
            return x.CompareTo(y);
		}

		/// <summary>
		/// This compares two members based on datetime.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		int IComparer.Compare(Object x, Object y)
		{
            int orderVal = -1;
			if (x is IMember && y is IMember)
			{
				IMember member1 = x as IMember;
				IMember member2 = y as IMember;

				if(member1.DateTimeInfo != null && member2.DateTimeInfo != null)
				{
					// With equal dates, the same member or the same level ordinal counts as equal.
					// Otherwise the higher level ordinal yields 1 before the sortOrder is applied.
					if (member1.DateTimeInfo.AsDateTime == member2.DateTimeInfo.AsDateTime)
					{
						//
						// We should at least compare on their ordinal.
						//
						if (((IAssignable)member1).UniqueID == ((IAssignable)member2).UniqueID || member1.ParentLevel.Ordinal == member2.ParentLevel.Ordinal)
							return 0;
						else
							orderVal = (member1.ParentLevel.Ordinal > member2.ParentLevel.Ordinal) ? 1 : -1;
					}
					else 
						orderVal = (member1.DateTimeInfo.AsDateTime.Ticks > member2.DateTimeInfo.AsDateTime.Ticks) ? 1 : -1;
				}
				else
					return 0; //unable to compare members...
			}
			// Example: if x has more ticks than y, orderVal is 1. Ascending (-1) then returns -1,
			// placing the later date first; descending returns 1. Non-members keep orderVal at -1.
			return orderVal * this.sortOrder;
		}
	}
}
