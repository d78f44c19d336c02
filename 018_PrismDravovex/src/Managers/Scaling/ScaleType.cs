using System;

namespace Prism.Dravovex.Managers.Scaling
{
    /// <summary>
    /// Orientation of the scaling
    /// </summary>
    [Flags]
    public enum ScaleType : short
    {
        /// <summary>
        /// Flags combine, so a corner is two sides. For example, Up|Left = 5.
        /// </summary>
        None = 0,
        Up = 1,
        Down = 2,
        Left = 4,
        Right = 8,
        // callers name the vertical sides Top and Bottom
        Top = Up,
        Bottom = Down,
        // Small: a compact view, never resized; Normal: no side under the pointer
        Small = None,
        Normal = None
    }
}
