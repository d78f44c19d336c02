namespace LanveRel.InformationSourceManager.DataFormatting
{
    /// <summary>
    /// How a number is displayed.
    /// </summary>
    public enum NumberStyle { Numeric, Percentage, Currency, Custom,
        // Other names callers use.
        Number = Numeric, Float = Numeric, None = Numeric, N = Numeric, C = Currency, P = Percentage, Percentage1 = Percentage }
}
