/*
 * Declares a set that is at once a metadata element, an assignable value, a wrapper, a disposable
 * and a parameterized object. It carries calculations above and below, turns aggregation and
 * counting into calculated members, and retrieves members either as is or refreshed, optionally
 * within slicer scope.
 */
using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using PrismData = Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Sets
{
	public interface ISet : IMetadataElement, IAssignable, IAssignableWrapper, IDisposable, IParameterized
	{
		PrismData.Calculations.CalculatedMemberCollection CalculationsAbove { get; }
		PrismData.Calculations.CalculatedMemberCollection CalculationsBelow { get; }
		PrismData.Calculations.CalculatedMember Aggregate(string caption, AggregationTypes type);
		PrismData.Calculations.CalculatedMember Count(IDimension measureDimension, string caption);
		ISlicer Slicer { get; }
		MemberSlicer Members { get; }
		IDimension Dimensionality { get; }
		void UpdateId(string uniqueId);
		string Description { get; set; }
		bool IsSingleAllMember { get; }
		bool IsGroup { get; }

		MemberSlicer GetMembers(MemberEvaluationMethods memberEvaluationMethod, bool queryIfNull);
		MemberSlicer GetMembers(MemberEvaluationMethods memberEvaluationMethod, bool queryIfNull, SlicerCollection scope);
		MemberSlicer RefreshMembers(MemberEvaluationMethods memberEvaluationMethod, SlicerCollection scope);
		MemberSlicer RefreshMembers(MemberEvaluationMethods memberEvaluationMethod);
		/// <summary>
		/// IAssignable, IAssignableWrapper and IParameterized each declare a parameterless
		/// DeepClone with a different return type. An implementer must therefore give at least
		/// three of the four explicitly.
		/// </summary>
		PrismData.Sets.ISet DeepClone();
	}
}
