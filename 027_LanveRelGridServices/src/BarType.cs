/*
 * Kinds of bar, stored as short, numbered from Normal = 0.
 */
namespace LanveRel.GridServices
{
    public enum BarType : short
    {
        Normal,
        ProgressBar,
        Star,
        Gant,
        Circle,
        Square,
        Image
    }
}
