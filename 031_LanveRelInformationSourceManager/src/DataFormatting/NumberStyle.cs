namespace LanveRel.InformationSourceManager.DataFormatting
{
    /// <summary>
    /// How a number is displayed.
    /// </summary>
    public enum NumberStyle { Numeric, Percentage, Currency, Custom,
        // Other names callers use for the plain number style.
        Number = Numeric, Float = Numeric, None = Numeric }
}
