namespace Prism.Dravovex
{
    /// <summary>
    /// Horizontal alignment mode (graphic style)
    /// </summary>
    public enum HorizontalAlignmentEx
    {
        /// <summary>
        /// From left
        /// </summary>
        Left,
        /// <summary>
        /// From left to right
        /// </summary>
        LeftRight,
        /// <summary>
        /// From center (with wings)
        /// </summary>
        Center,
        /// <summary>
        /// From right
        /// </summary>
        Right,
        /// <summary>
        /// From right to left
        /// </summary>
        RightLeft,
        /// <summary>
        /// Stretched (one is duplicated when one is not)
        /// </summary>
        Stretch
    }

    /// <summary>
    /// Vertical alignment mode (graphic style)
    /// </summary>
    public enum VerticalAlignmentEx
    {
        /// <summary>
        /// From top
        /// </summary>
        Top,
        /// <summary>
        /// From top to bottom
        /// </summary>
        TopBottom,
        /// <summary>
        /// From center (with wings)
        /// </summary>
        Center,
        /// <summary>
        /// From bottom
        /// </summary>
        Bottom,
        /// <summary>
        /// From bottom to top
        /// </summary>
        BottomTop,
        /// <summary>
        /// Stretched (one is duplicated when one is not)
        /// </summary>
        Stretch
    }
}
