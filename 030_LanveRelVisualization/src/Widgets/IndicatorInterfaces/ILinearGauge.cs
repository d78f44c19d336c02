namespace LanveRel.Visualization.Widgets.IndicatorInterfaces
{
    /// <summary>
    /// A straight-scale gauge (LinearGauges.ClassicGauge); unlike ICircularGauge it adds no dial
    /// geometry to IGauge.
    /// </summary>
    public interface ILinearGauge : IGauge
    {
    }
}
