/*
 * Bit flags for range kinds; the single kinds are distinct powers of two, so they combine.
 */
namespace LanveRel.GridServices.Appearance
{
    [System.FlagsAttribute]
    public enum RangeTypes : ulong
    {
        Members = 1,
        Values = 2,
        Fields = 4,
        Levels = 8,
        Dimension = 16,
        Custom = 32,

        VerticalMembers = 64,
        HorizontalMembers = 128,

        CalculatedMembers = 256,
        CalculatedMeasures = 512,
        Measures = 1024,

        Smart = 2048,


        // Other names callers use (010 selection and menus, 022 formula editor).
        MemberValueRange = Members | Values,
        /// <summary>
        /// Full equals 1 + 2 + 4 + 8 + 16 = 31.
        /// </summary>
        Full = Members | Values | Fields | Levels | Dimension,

        Header = 5096,
        Body = 10192,
        /// <summary>
        /// Zero: test None by equality, as x &amp; None is always zero.
        /// </summary>
        None = 0
    }
}
