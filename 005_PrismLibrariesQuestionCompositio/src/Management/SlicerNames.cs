/*
 * Converts in both directions between slicer classes and their string names. GetFromInstance
 * labels an existing slicer through a chain of is-tests where the first match wins. GetInstance
 * builds a new slicer with no session from a name, optionally bound to a dimension and a unique
 * id. Both methods handle the same sixteen names and throw ArgumentException for anything else, so
 * PARALLEL_PERIODS, ALL_MEMBERS and PERIODS_TO_DATE, which have no branches, are rejected.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;

namespace Prism.Libraries.QuestionComposition.Management
{
    using System;
    using Prism.Libraries.QuestionComposition.UalClient;

    public sealed class SlicerNames
	{
		public const string TOP_RANKING = "TopRanking";
		public const string BOTTOM_RANKING = "BottomRanking";
		public const string TOP_PERCENTILE = "TopPercentile";
		public const string BOTTOM_PERCENTILE = "BottomPercentile";
		public const string DESCENDANTS = "Descendants";
		public const string INTERSECTION = "Intersection";
		public const string UNION = "Union";
		public const string FILTER = "Filter";
		/// <summary>
		/// The text differs from LiteralTypes.MEMBER, so labels from the two classes must not be
		/// mixed.
		/// </summary>
		public const string MEMBER = "MemberSlicer";
		public const string PARALLEL_PERIODS = "ParellelPeriods";
		public const string ALL_MEMBERS = "AllMembers";
		public const string SUBTREE = "SubTree";
		public const string EMPTY = "Empty";
		public const string EXCEPTION = "Exception";
		public const string CHILDREN = "Children";
		public const string PERIODS_TO_DATE = "PeriodsToDate";
		public const string AFTER = "After";
		public const string BEFORE = "Before";
		public const string RANGE = "Range";

		internal static string GetFromInstance(ISlicer slicer)
		{
			if (slicer == null)
			{
				throw new ArgumentNullException("slicer");
			}

			// Because the tests run in this order, a class derived from an earlier-listed slicer
			// receives that earlier name.
			if (slicer is TopRankingSlicer)
			{
				return TOP_RANKING;
			}
			else if (slicer is TopPercentileSlicer)
			{
				return TOP_PERCENTILE;
			}
			else if (slicer is BottomRankingSlicer)
			{
				return BOTTOM_RANKING;
			}
			else if (slicer is BottomPercentileSlicer)
			{
				return BOTTOM_PERCENTILE;
			}
			else if (slicer is DescendantsSlicer)
			{
				return DESCENDANTS;
			}
			else if (slicer is IntersectionSlicer)
			{
				return INTERSECTION;
			}
			else if (slicer is UnionSlicer)
			{
				return UNION;
			}
			else if (slicer is FilterSlicer)
			{
				return FILTER;
			}
			else if (slicer is MemberSlicer)
			{
				return MEMBER;
			}
			else if (slicer is SubTreeSlicer)
			{
				return SUBTREE;
			}
			else if (slicer is EmptySlicer)
			{
				return EMPTY;
			}
			else if (slicer is ChildrenSlicer)
			{
				return CHILDREN;
			}
			else if (slicer is AfterSlicer)
			{
				return AFTER;
			}
			else if (slicer is BeforeSlicer)
			{
				return BEFORE;
			}
			else if (slicer is RangeSlicer)
			{
				return RANGE;
			}
			else if (slicer is ExceptionSlicer)
			{
				return EXCEPTION;
			}
			else
			{
				// Reports the full type name of the slicer that matched no branch.
				throw new ArgumentException("Cannot find match for '" + slicer.GetType().FullName + "'.");
			}
		}

		internal static ISlicer GetInstance(string slicerName)
		{
			// The casts on null select the three-argument overload. The slicer gets no dimension
			// and no unique id.
			return SlicerNames.GetInstance(slicerName, (IDimension) null, (string)null);
		}

		internal static ISlicer GetInstance(string slicerName, IDimension dimension, string uniqueId)
		{
			if (slicerName == null)
			{
				throw new ArgumentNullException("slicerName");
			}

			// Names are compared with ordinal, case-sensitive equality. Every branch passes a null
			// UalSession, so the returned slicer carries no session, and the cast picks the
			// constructor overload that takes a session.
			if (slicerName == TOP_RANKING)
			{
				return new TopRankingSlicer((UalSession)null, dimension, uniqueId);
			}
			else if (slicerName == TOP_PERCENTILE)
			{
				return new TopPercentileSlicer((UalSession)null, dimension, uniqueId);
			}
			else if (slicerName == BOTTOM_RANKING)
			{
				return new BottomRankingSlicer((UalSession)null, dimension, uniqueId);
			}
			else if (slicerName == BOTTOM_PERCENTILE)
			{
				return new BottomPercentileSlicer((UalSession)null, dimension, uniqueId);
			}
			else if (slicerName == DESCENDANTS)
			{
				return new DescendantsSlicer((UalSession)null, dimension, uniqueId);
			}
			else if (slicerName == INTERSECTION)
			{
				return new IntersectionSlicer((UalSession)null, dimension, uniqueId);
			}
			else if (slicerName == UNION)
			{
				return new UnionSlicer((UalSession)null, dimension, uniqueId);
			}
			else if (slicerName == FILTER)
			{
				return new FilterSlicer((UalSession)null, dimension, uniqueId);
			}
			else if (slicerName == MEMBER)
			{
				return new MemberSlicer((UalSession)null, dimension, uniqueId);
			}
			else if (slicerName == SUBTREE)
			{
				return new SubTreeSlicer((UalSession)null, dimension, uniqueId);
			}
			else if (slicerName == EMPTY)
			{
				return new EmptySlicer((UalSession)null, dimension, uniqueId);
			}
			else if (slicerName == CHILDREN)
			{
				return new ChildrenSlicer((UalSession)null, dimension, uniqueId);
			}
			else if (slicerName == AFTER)
			{
				return new AfterSlicer((UalSession)null, dimension, uniqueId);
			}
			else if (slicerName == BEFORE)
			{
				return new BeforeSlicer((UalSession)null, dimension, uniqueId);
			}
			else if (slicerName == RANGE)
			{
				return new RangeSlicer((UalSession)null, dimension, uniqueId);
			}
			else if (slicerName == EXCEPTION)
			{
				return new ExceptionSlicer((UalSession)null, dimension, uniqueId);
			}

			// Reached for unknown names, for case variants such as "topranking", and for
			// PARALLEL_PERIODS, ALL_MEMBERS and PERIODS_TO_DATE.
			throw new ArgumentException("Cannot find match for '" + slicerName + "'.");
		}
	}
}
