namespace LanveRel.GridServices
{
    public enum LayoutDirection
    {
        /// <summary>
        /// none is 0, so an unset direction reads as none.
        /// </summary>
        none = 0,
        vertical = 1,
        horizontal = 2,
        // Names 010 uses: rows run vertically, columns horizontally; a page (background) slicer
        // has no direction; Result is the values area.
        None = none, Vertical = vertical, Horizontal = horizontal,
        Row = vertical, Rows = vertical, RowWise = vertical,
        Column = horizontal, Columns = horizontal, Col = horizontal,
        Page = none,
        Result = 3
    }
}
