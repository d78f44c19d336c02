using Prism.Runtime.Base.ObjectModel;

namespace Prism.Service.Widgets
{
    #region Enums

    public enum PrismGaugeTheme
    {
        Default = 1,
        BlackIce,
        ArcticWhite,
        Monochrome
    }

    /// <summary>
    /// all supported gauge types - some deprecated
    /// </summary>
    public enum PrismGaugeKind
    {
        Circular = 0,
        HalfCircleE,
        HalfCircleN,
        HalfCircleW,
        HalfCircleS,
        QuarterCircleE,
        QuarterCircleNE,
        QuarterCircleN,
        QuarterCircleNW,
        QuarterCircleW,
        QuarterCircleSW,
        QuarterCircleS,
        QuarterCircleSE,
        LinearHorizontal,
        LinearVertical,
        Numeric,
        ClassicHorizontalLinear,
        HandHeld,
        RoundNumber,
        TrafficLight,
        Light,
        DigitalNumber,
        VistaCircular,
        PercentileCircular,
        HalfCircle,
		Cylinder,
        // Kinds written by the desktop migration (001) and read by the KPI renderer (038); the
        // lower-cased name is the web indicator type.
        NumericLegacy,
        Circle,
        RoundedNumeric,
        RoundedColorHarmonized,
        NoLegacyLine,
        Number,
        RadialMini,
        DonutGauge,
        HalfDonutWithLeftPanel,
        HalfDonutWithRightPanel,
        QuarterDonutGauge,
        BulletGraph,
        VerticalBulletGraph
    }

    #endregion Enums
}
