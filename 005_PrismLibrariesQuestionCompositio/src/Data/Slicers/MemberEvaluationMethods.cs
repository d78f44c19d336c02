/*
 * Declares combinable member evaluation options. The values are powers of two, so callers can join
 * them with bitwise OR; for example, Regular with WithAggregationAfter gives 1 + 4 = 5.
 */
using System;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Databases.Translation;

namespace Prism.Libraries.QuestionComposition.Data.Slicers
{
    [Flags]
    public enum MemberEvaluationMethods
    {
        Regular = 1,
        WithAggregationBefore = 2,
        WithAggregationAfter = 4,
		// Other names callers use.
		ReturnExistingMember = 8,
		AllMembersInHierarchy = 16,
		ValueBlock = 32

    }
}
