namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// What direction is animation will pulsate.
    /// </summary>
    public enum SlideDirection
    {
        /// <summary>
        /// Slides to the left.
        /// </summary>
        RightToLeft,
        /// <summary>
        /// Slides to the right.
        /// </summary>
        LeftToRight,
        /// <summary>
        /// Slides to the bottom.
        /// </summary>
        TopToBottom,
        /// <summary>
        /// Slides to the top.
        /// </summary>
        BottomToTop,
        // Other names callers use.
        Forward = RightToLeft,
        Backward = LeftToRight,
        Left = RightToLeft

    }
}
