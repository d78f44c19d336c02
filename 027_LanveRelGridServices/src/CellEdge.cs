/*
 * A cell side, with None = 0 as the default value.
 */
namespace LanveRel.GridServices
{
    public enum CellEdge
    {
        None,
        Left,
        Right,
        Top,
        Bottom
    }
}
