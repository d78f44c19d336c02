/*
 * Visual styles for drawing bars, numbered from zero in declared order.
 */
namespace LanveRel.GridServices
{
    public enum BarStyle
    {
        Normal,
        Cylinder,
        DoubleCylinder,
        TopLeftLight,
        FrameBorder,
        Solid,
        SemiTransparent

    }
}
