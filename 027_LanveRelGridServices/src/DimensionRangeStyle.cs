/*
 * Two short-backed enums: Symetric versus Asymetric range type, and Compact versus Outline style.
 */
namespace LanveRel.GridServices
{
    public enum DimensionRangeType : short
    {
        Symetric = 0,
        Asymetric = 1

    }

    public enum DimensionRangeStyle : short
    {
        Compact = 0,
        Outline = 1
    }
}
