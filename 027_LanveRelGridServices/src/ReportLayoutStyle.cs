/*
 * Report layout styles with explicit values, Custom = 0 through ListBox = 5.
 */
namespace LanveRel.GridServices
{
    public enum ReportLayoutStyle
    {
        Custom = 0,
        Pivot = 1,
        Tabular = 2,
        Section = 3,
        Card = 4,
        ListBox = 5

    }
}
