
namespace Prism.Service
{
    #region Enums

    /// <summary>
    /// Indicator's supported pallete types.
    /// </summary>
    public enum PrismIndicatorPaletteTypes
    {
        Circular = 0,
        LinearHorizontal = 1,
        LinearVertical = 2,
        Numeric = 3,
        // Gauge palettes the KPI renderer (038) names.
        GaugePalette = 4,
        LinearPalette = 5
    };

    /// <summary>
    /// Text styles of an indicator.
    /// </summary>
    public enum PrismTextStyles
    {
        ScaleValues = 0,
        Multiplier = 1,
        Values = 2,
        // Text styles the KPI renderer (038) names.
        MainText = 3,
        MeasureText = 4,
        MeasureBoldText = 5
    };

    #endregion
}
