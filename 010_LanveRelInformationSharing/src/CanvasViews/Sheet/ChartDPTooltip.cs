using Dundas.Charting.WinControl;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
  /// <summary>
  /// This class holds no state and has no behaviour apart from its empty constructor.
  /// </summary>
  public class ChartDPTooltip
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public ChartDPTooltip()
    {

    }
  }
}
