namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// Appearance keys of the indicator widget, passed as AddElementCommand.AppearanceType.
    /// </summary>
    public static class IndicatorAppearanceType
    {
        /// <summary>The round-scale gauge with a needle (appearance key 0, "Round Scale").</summary>
        public const int Needle = 0;
    }
}
