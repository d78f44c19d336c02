namespace LanveRel.GridServices
{
    public enum AdjacentRange
    {
        Left,
        Top,
        Right,
        Bottom,
        /// <summary>
        /// Default is the last value, 4, and differs from the zero value Left.
        /// </summary>
        Default
    }
}
