namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Directions may be used for opening tail.
    /// </summary>
    public enum OpenDirections
    {
        /// <summary>
        /// To the left.
        /// </summary>
        Left,
        /// <summary>
        /// To the right.
        /// </summary>
        Right,
        /// <summary>
        /// To the top.
        /// </summary>
        Top,
        /// <summary>
        /// To the bottom.
        /// </summary>
        Bottom            
    }
}
