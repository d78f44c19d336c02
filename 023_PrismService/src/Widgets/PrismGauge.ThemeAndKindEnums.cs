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
        BulletGraph,
        VerticalBulletGraph,
        // Numbered donut variants the KPI renderer (038) draws.
        DonutGauge4,
        HalfDonutWithLeftPanel1,
        HalfDonutWithLeftPanel2,
        HalfDonutWithRightPanel1,
        HalfDonutWithRightPanel2,
        QuarterDonutGauge1,
        QuarterDonutGauge2,
        QuarterDonutGauge3,
        QuarterDonutGauge4,
        QuarterDonutGauge5,
        QuarterDonutGauge6,
        QuarterDonutGauge7,
        QuarterDonutGauge8
    }

    #endregion Enums
}
