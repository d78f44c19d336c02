namespace LanveRel.GridServices
{
    public enum AnchorModes
    {
        /// <summary>
        /// These are plain values, not flags; both is 2, not 0 | 1.
        /// </summary>
        verticalOnly = 0,
        horizontalOnly = 1,
        both = 2
    }
}
