/*
 * Adds circular geometry to the gauge contract: sweep angle, radius and text angle.
 */
namespace LanveRel.Visualization.Widgets.IndicatorInterfaces
{
    public interface ICircularGauge : IGauge
    {
        int SweepAngle { get; set; }
        int CircleRadius { get; set; }
        int TextAngle { get; set; }
    }
}
