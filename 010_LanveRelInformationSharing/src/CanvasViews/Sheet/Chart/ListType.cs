namespace LanveRel.InformationSharing.CanvasViews.Sheet.Chart
{
    /// <summary>
    /// Possible list types to show in the e.g. linked multiple dialog
    /// </summary>
    public enum ListType
    {
        /// <summary>
        /// Explicit values, so casting to int gives 0, 1 and 2.
        /// </summary>
        Series = 0,
        Axis = 1,
        None = 2
    }
}
