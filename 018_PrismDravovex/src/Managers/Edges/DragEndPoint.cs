/*
 * Stands in for the loose end of an edge while it is being dragged. While CurrAttachedEndPoint is
 * set, position, host, transform and visibility are all taken from that end-point. Otherwise the
 * end follows the mouse over the edges manager's host element.
 */
namespace Prism.Dravovex.Managers.Edges
{
  using System.Windows;
  using System.Windows.Input;
  using System.Windows.Media;

  public class DragEndPoint : EndPoint
  {
    /// <summary>
    /// Kept from construction, while the base class receives manager.Host as its fallback host.
    /// </summary>
    private EdgesManager _manager;

    internal DragEndPoint(EdgesManager manager)
      : base(manager.Host)
    {
      _manager = manager;
    }

    #region public override bool IsAttached { get; }
    /// <summary>
    /// Here "attached" means hovering over a concrete target end-point, unlike the base class,
    /// which only checks for a host.
    /// </summary>
    public override bool IsAttached
    {
      get
      {
        return CurrAttachedEndPoint != null;
      }
    }
    #endregion
    //---------------------------------------------------------------------------
    public EndPoint CurrAttachedEndPoint
    {
      get;
      internal set;
    }
    //---------------------------------------------------------------------------
    #region public override bool DrawEndPoint { get; set;  }

    /// <summary>
    /// Gets or sets a value indicating whether the end-point is going to be visible at all.
    /// </summary>
    /// <remarks>
    /// This method is used to cause the drag end-point to refer to what the property value already is (True or False) - w/out modifying the real attached end-point.
    /// </remarks>
    public override bool DrawEndPoint
    {
      get
      {
        // Visible only while attached, and then only if the target end-point itself is drawn.
        return this.IsAttached && this.CurrAttachedEndPoint.DrawEndPoint;
      }

      // Assignments are ignored, so the value always reflects the attached target.
      set
      {
      }
    } 

    #endregion
    //---------------------------------------------------------------------------
    #region public override FrameworkElement Host { get; }
    public override FrameworkElement Host
    {
      get
      {
        // While attached, the target's host is reported, so hit and endpoint lookups by host match
        // the hovered element.
        if (this.IsAttached)
        {
          return this.CurrAttachedEndPoint.Host;
        }
        return base.Host;
      }
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public override Transform TransformToEdgesHost { get; }
    public override Transform TransformToEdgesHost
    {
      get
      {
        if (this.IsAttached)
        {
          return CurrAttachedEndPoint.TransformToEdgesHost;
        }
        return base.TransformToEdgesHost;
      }
    } 
    #endregion
    //---------------------------------------------------------------------------
    #region protected override bool CheckForLocationChangeCore()
    protected override bool CheckForLocationChangeCore()
    {
      // A free-floating end never reports a change, so AbsoluteLocationChanged is raised only
      // while it is tracking an attached end-point.
      return this.IsAttached && this.CurrAttachedEndPoint.CheckForLocationChange();
    }    
    #endregion
    //---------------------------------------------------------------------------
    #region public override Point CenterParentLocation { get; }
    public override Point CenterParentLocation
    {
      get
      {
        if (this.IsAttached)
        {
          return this.CurrAttachedEndPoint.CenterParentLocation;
        }

        // When detached, the centre and the location are the same point, which is the mouse
        // position.
        return this.Location;
      }
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public override Point Location { get; }
    public override Point Location
    {
      get
      {
        if (this.IsAttached)
        {
          return this.CurrAttachedEndPoint.Location;
        }

        // Without an edge hosted by a manager there is no element to measure the mouse against.
        if (this.Edge == null) { return Points.Empty; }
        if (this.Edge.Host == null) { return Points.Empty; }

        // The mouse position is taken relative to the manager's host element, the same space in
        // which the other end-point's transform places it.
        return Mouse.PrimaryDevice.GetPosition(Edge.Host.Host);
      }
    }    
    #endregion
    //---------------------------------------------------------------------------
  }
}
