namespace Prism.Runtime.Common.Controls
{
    /// <summary>
    /// Look of a tooltip: Def is the default frame, Neg/Pos the red/green message frames, White a
    /// plain white frame; the other names draw like Def, or like Neg and Pos for bad and good messages.
    /// </summary>
    public enum TooltipType
    {
        Def,
        Neg,
        Pos,
        White,
        Help = Def,
        Standard = Def,
        /// <summary>Other name of Neg (dark red frame).</summary>
        Error = Neg,
        Warning = Def,
        Rectangle = Def,
        // Other names callers use.
        Bottom = Def,
        BalloonTooltip = Def,
        HtmlInfo = Def,
        Balloon = BalloonTooltip,
        BadMessage = Error,
        GoodMessage = Pos,
        HeaderBody = Def,
        INFORMATION = Def,
        Info = INFORMATION,
        ManagedBubble = Def,
        PRECISE = Def
    }

    /// <summary>Horizontal placement of a tooltip against its anchor rectangle.</summary>
    public enum TooltipHorizontallAlignment
    {
        Left,
        Center,
        Right,
        /// <summary>The alignment a new tooltip has (Left).</summary>
        Default = Left,
        // Other names callers use.
        Centered = Center,
        LeftAlign = Left,
        LEFT = Left


    }

    /// <summary>Vertical placement of a tooltip against its anchor rectangle.</summary>
    public enum TooltipVerticalAlignment
    {
        Top,
        Center,
        Bottom,
        /// <summary>The alignment a new tooltip has (Top).</summary>
        Default = Top,
        Middle = Center,
        // Other names callers use.
        Above = Top,
        MostTop = Top,
        BottomAlign = Bottom,
        BOTTOM = Bottom,
        TOP = Top,
        OnBottomLeft = Bottom


    }
}
