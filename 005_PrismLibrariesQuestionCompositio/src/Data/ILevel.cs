/*
 * Declares a level that is both a level expression and an IQuery, so a level can be queried
 * directly. It exposes its members, member attributes, ordinal, base column, level type and a
 * null-member accessor.
 */
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.UAS.Providers;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Parsing;
using PrismData = Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Data
{
	public interface ILevel : Calculations.ILevelExpression, IQuery
	{
		#region ----- Model Representation accessors -----

		/// <summary>
		/// Metadata is settable here, whereas IDimension.Metadata is read-only.
		/// </summary>
		MetaDataLevel Metadata { get; set; }

		void Reset();

		MemberReadOnlyCollection Members { get; }

		MemberAttributeReadOnlyCollection MemberAttributes { get; }

		/// <summary>
		/// Ordinal is a long, the same width as the index ILevelEnumerator takes.
		/// </summary>
		long Ordinal { get; }

		string BaseColumn { get; }

		LevelTypes LevelType { get; }

		bool HasCachedMembers { get; }

		object Tag { get; set; }

		#endregion

		IMember GetNullMember();
	}
}
