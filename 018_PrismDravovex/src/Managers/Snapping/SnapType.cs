/*
 * Bit flags for snapping sides, where each side owns one bit so sides can be ORed together.
 */
using System;
namespace Prism.Dravovex.Managers.Snapping
{
    /// <summary>
    /// Specifies the purpose of Axis
    /// </summary>
    [Flags]
    public enum SnapType : short
    {
        None        =   0,
        Top         =   1,
        Bottom      =   2,
        Left        =   4,
        Right       =   8,
        /// <summary>
        /// Corners join one vertical and one horizontal bit, for example TopLeft = 1 | 4 = 5.
        /// </summary>
        TopLeft     =  Top | Left,
        TopRight    =  Top | Right,
        BottomLeft  =  Bottom | Left,
        BottomRight =  Bottom | Right,
        /// <summary>
        /// All sets all four side bits: 1 | 2 | 4 | 8 = 15.
        /// </summary>
        All         =  Left | Top | Bottom | Right
    }
}
