/*
 * Declares a member that is a member expression, a tuple and an IQuery all at once. It offers
 * navigation to its parent, children, subtree, and descendants or ancestor at a given level, along
 * with attached properties, date-time information with a HasDateTimeInfo flag and a free Tag.
 * GetMemberAttributeAllValues returns a List<object>, which is why System.Collections.Generic is
 * imported.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Serialization;
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.UAS.Providers;
using Prism.Runtime.Base;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data
{
	#region -------------------------------- IMember --------------------------------
	public interface IMember : Calculations.IMemberExpression, ITuple, IQuery
	{
		Prism.Runtime.Base.ObjectModel.PropertyBag AttachedProperties { get; }
		void Reset();
		MemberReadOnlyCollection GetSubTree();
		/// <summary>
		/// Both level-based calls take the target ILevel, so the caller names the depth directly
		/// rather than a count of steps.
		/// </summary>
		MemberReadOnlyCollection GetDescendants(ILevel level);
		IMember GetAncestor(ILevel level);
		List<object> GetMemberAttributeAllValues(string attributeName);
		MemberReadOnlyCollection Children { get; }
		IMember ParentMember { get; }
		bool HasChildren { get; }
		bool HasDateTimeInfo { get; }
		bool HasCachedChildren { get; }
		MemberDateTime DateTimeInfo { get; }
		object Tag { get; set; }
	}
	#endregion
}
