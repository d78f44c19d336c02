/*
 * Aggregate kinds for automatic totals, stored as short, with a Custom case.
 */
namespace LanveRel.GridServices
{
    public enum AutoTotalFormula : short
    {
        Sum,
        Avg,
        Count,
        Max,
        Min,
        Custom
    }
}
