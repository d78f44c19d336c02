/*
 * Makes a tree element usable as an edge endpoint by pairing it with a connector that it creates
 * in its constructor and exposes through ConnectionsManager. The connector keeps a back reference
 * to its host tree. On disposal the tree disposes its base first and then the connector, which
 * removes its edges from the host's canvas before dropping that reference. The connector's
 * permission properties return fixed values and ignore assignments.
 */
namespace LanveRel.Visualization.Canvas.GraphicElements
{
  public class ConnectableTree : SITree, Edges.IConnectable
  {
    private ConnectableTreeConnector _connector;
    //========================================================================
    public ConnectableTree(Canvas canvas) : base(canvas)
    {
      // Each tree gets its own connector, which holds this tree as its host.
      _connector = new ConnectableTreeConnector(this);
    }
    //========================================================================
    public override void Dispose()
    {
      if (Disposed)
        return;
      base.Dispose();
      // After this the field is null, so ConnectionsManager returns null for a disposed tree.
      _connector.Dispose();
      _connector = null;
    }
    //========================================================================
    public bool ShowHotSpots { get { return true; } }
    //========================================================================
    public Edges.IEdgeConnector ConnectionsManager
    {
      get { return _connector; }
    }
    //========================================================================
  }
  //==========================================================================
  //==========================================================================
  //==========================================================================
  internal partial class ConnectableTreeConnector : Edges.IEdgeConnector
  {
    //========================================================================
    //------------------------------------------------------------------------
    private ConnectableTree _host;
    //========================================================================
    //------------------------------------------------------------------------
    internal ConnectableTreeConnector(ConnectableTree host)
    {
      _host = host;
    }
    //========================================================================
    //------------------------------------------------------------------------
    public void Dispose()
    {
      // This reaches the canvas through _host, so it must run before _host is cleared below.
      _host.Canvas.Edges.RemoveEdgesByManager(this, true);
      _host = null;
    }
    //------------------------------------------------------------------------
    public Edges.IConnectable Host { get { return _host; } }
    //------------------------------------------------------------------------
    public bool AllowDragOut
    {
      get { return true; }
      // The assigned value is discarded, so AllowDragOut always reads true.
      set { }
    }
    //------------------------------------------------------------------------
    public bool AllowInput
    {
      get { return true; }
      set { }
    }
    //------------------------------------------------------------------------
    public bool SingleInput
    {
      get { return false; }
      // The assigned value is ignored, so SingleInput always reads false and several inputs stay
      // allowed.
      set { }
    }
    //========================================================================
  }
}
