/*
 * The single axis an anchor is fixed to: vertical 0, horizontal 1.
 */
namespace LanveRel.GridServices
{
    public enum FixedAnchor
    {
        vertical = 0,
        horizontal = 1
    }
}
