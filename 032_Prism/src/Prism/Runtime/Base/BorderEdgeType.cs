namespace Prism.Runtime.Base
{
    /// <summary>
    /// Sides of a grid border (027 Appearance/Border*, 010 documents, 008 SetBorderCommand) and the
    /// edge style of a theme border (008 IntelliTheme, 040 IBorderDef: None, Normal, Thick, Box).
    /// Flags: sides combine with |. Each value has one name: 027's style writer writes the names
    /// and its reader compares them ("Default", "Left", ...).
    /// </summary>
    [System.Flags]
    public enum BorderEdgeType : short
    {
        Default = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8,
        All = Left | Right | Top | Bottom,
        Internals = 16,
        full = All | Internals,
        Outline = 32,
        None = 64,
        Normal = 128,
        Thick = 256,
        Box = 512
    }
}
