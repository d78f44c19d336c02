namespace LanveRel.InformationSourceManager.DataFormatting
{
    /// <summary>
    /// How a number is displayed.
    /// </summary>
    public enum NumberStyle { Numeric, Percentage, Currency, Custom,
        // The web number-format codes 001's chart migrator writes (their names in lower case).
        N, C, P }
}
