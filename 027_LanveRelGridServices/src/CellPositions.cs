namespace LanveRel.GridServices
{
    public enum CellPositionsMode : short
    {
        Default = 1,
        Drag = 2,
        Span = 3
    }

    /// <summary>
    /// Composite values are unions of bits: LeftMiddle 20 = Left 4 | Middle 16, RightTop 9 = Right
    /// 8 | Top 1, CenterBottom 34 = Center 32 | Bottom 2.
    /// </summary>
    [System.FlagsAttribute]
    public enum CellPositions : short
    {
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8,
        Middle = 16,
        Center = 32,
        /// <summary>
        /// None is 0 and must be tested by equality, not with &amp;.
        /// </summary>
        None = 0,
        LeftMiddle = 20,
        LeftTop = 5,
        LeftBottom = 6,
        CenterMiddle = 48,
        CenterTop = 33,
        CenterBottom = 34,
        RightMiddle = 24,
        RightTop = 9,
        RightBottom = 10,
        // A field range taken as a whole (the grid's field selection), away from its edges.
        FieldRange = CenterMiddle


    }
}
