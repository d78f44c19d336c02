namespace LanveRel.InformationSourceManager.DataFormatting
{
    /// <summary>
    /// How a number is displayed.
    /// </summary>
    public enum NumberStyle { Numeric, Percentage, Currency, Custom }
}
