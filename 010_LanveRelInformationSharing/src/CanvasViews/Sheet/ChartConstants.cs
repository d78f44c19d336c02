namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    /// <summary>
    /// Label format strings a chart series takes for each <see cref="LabelsFormat"/>
    /// (ChartView.GetLabelFormat maps both ways, so every value is distinct).
    /// </summary>
    internal static class ChartConstants
    {
        public const string CurrencyLabelFormat = "C";
        public const string CurrencyLabelFormatRounded = "C0";
        public const string ScientificNotationLabelFormat = "E";
        public const string ScientificNotationLabelFormatRounded = "E0";
        public const string PercentLabelFormat = "P";
        public const string PercentLabelFormatRounded = "P0";
        public const string NoFormat = "";
    }
}
