using LanveRel.Visualization.Canvas.Edges;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
  /// <summary>
  /// Hotspots of a ConnectableTree: one per side, created the first time an edge asks for that
  /// side and added to the tree like the HotSpotManager spots; the left one serves as "any".
  /// </summary>
  internal partial class ConnectableTreeConnector
  {
    private readonly HotSpot[] _spots = new HotSpot[4];

    public IHotspot GetHotSpot(HotSpotLocation loc)
    {
      int i;
      switch (loc)
      {
        case HotSpotLocation.Top: i = 0; break;
        case HotSpotLocation.Bottom: i = 1; break;
        case HotSpotLocation.Left: i = 2; break;
        case HotSpotLocation.Right: i = 3; break;
        default: return null;
      }
      if (_spots[i] == null)
      {
        _spots[i] = new HotSpot(_host.Canvas, loc, this);
        _spots[i].RecalcLocation();
        _host.Add(_spots[i]);
      }
      return _spots[i];
    }

    public HotSpot GetAnyHotSpot()
    {
      return (HotSpot)GetHotSpot(HotSpotLocation.Left);
    }
  }
}
