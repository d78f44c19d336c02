/*
 * Built-in KPI formula kinds: plain aggregation, closing balance, or a share of a parent, of the
 * total, of an ancestor or between members.
 */
namespace Prism.Libraries.QuestionComposition.KPI
{
    public enum KPIFormulaTemplate
    {
        Aggregation,
        ClosingBalance,
        ContributionToParent,
        ContributionToTotal,
        ContributionToAncestor,
        ContributionBetweenMembers,
    }
}
