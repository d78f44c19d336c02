namespace Prism.Runtime.Base
{
    /// <summary>
    /// Sides of a grid border (027 Appearance/Border*, 010 documents, 008 SetBorderCommand) and the
    /// edge style of a theme border (008 IntelliTheme, 040 IBorderDef: None, Normal, Thick, Box).
    /// Flags: sides combine with |; the lower-case and upper-case names are the same values (both
    /// spellings are used by callers).
    /// </summary>
    [System.Flags]
    public enum BorderEdgeType : short
    {
        uninitialized = 0,
        Default = uninitialized,
        left = 1,
        Left = left,
        LEFT = left,
        right = 2,
        Right = right,
        top = 4,
        Top = top,
        bottom = 8,
        Bottom = bottom,
        all = left | right | top | bottom,
        All = all,
        Internals = 16,
        full = all | Internals,
        Outline = 32,
        None = 64,
        Normal = 128,
        Thick = 256,
        Box = 512
    }
}
