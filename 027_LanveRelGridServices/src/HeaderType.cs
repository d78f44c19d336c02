/*
 * Tells row headers (0) apart from column headers (1).
 */
namespace LanveRel.GridServices
{
    public enum HeaderType
    {
        Row = 0,
        Column = 1
    }
}
