namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Mode of horizontal wipe outing.
    /// </summary>
    public enum HorizontalRevealMode
    {
        /// <summary>
        /// Nothing is visualy changing.
        /// </summary>
        None,
        /// <summary>
        /// Performed from left to right.
        /// </summary>
        FromLeftToRight,
        /// <summary>
        /// Performed from right to left.
        /// </summary>
        FromRightToLeft,
        /// <summary>
        /// Performed from center to edge.
        /// </summary>
        FromCenterToEdge
    }

    /// <summary>
    /// Mode of vertical wipe outing.
    /// </summary>
    public enum VerticalRevealMode
    {
        /// <summary>
        /// Nothing is visualy changing.
        /// </summary>
        None,
        /// <summary>
        /// Performed from top to bottom.
        /// </summary>
        FromTopToBottom,
        /// <summary>
        /// Performed from bottom to top.
        /// </summary>
        FromBottomToTop,
        /// <summary>
        /// Performed from center to edge.
        /// </summary>
        FromCenterToEdge
    }
}
