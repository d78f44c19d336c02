namespace Prism.Dravovex.Managers.Edges
{
  using System;
  using System.Linq;
  using System.Windows;
  using System.Windows.Media;
  using Prism.Runtime.Base;
  using Prism.Runtime.Base.Exceptions;

  /// <summary>
  /// Defines a specialized <see cref="FrameworkElement"/> that serves as base to all edge end-points.
  /// </summary>
  public class EndPoint : FrameworkElement
  {
    /// <summary>
    /// The event is raised on the host element, not on the end point, so it bubbles up the host's
    /// tree.
    /// </summary>
    public static RoutedEvent AbsoluteLocationChangedEvent = EventManager.RegisterRoutedEvent("AbsoluteLocationChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(EndPoint));
    //---------------------------------------------------------------------------
    #region private class fields
    private Edge _edge;
    private FrameworkElement _host;
    private IEndPointLocatorStrategy _locator;
    protected Transform _transform;
    protected Point _lastCachedCenter;
    #endregion private class fields
    //---------------------------------------------------------------------------
    #region event/delegate <-> CLR wrappers

    public event RoutedEventHandler AbsoluteLocationChanged
    {
      add
      {
        AddHandler(AbsoluteLocationChangedEvent, value);
      }
      remove
      {
        RemoveHandler(AbsoluteLocationChangedEvent, value);
      }
    }
    #endregion
    //---------------------------------------------------------------------------
    #region private OnAbsoluteLocationChanged()

    /// <summary>
    /// This method is called whenever the end-point is about to send an absolute location changed event.
    /// </summary>
    /// <remarks>
    /// Derived classes may override this method to implement event handling of their own - <b> CAUTION:</b> Do not forget to call this base class implementation at some point.
    /// </remarks>
    /// <PostConditions>
    /// All subscribers of the edge object (!) are notified of the changed event as their <see cref="Edge.EdgeLocationChanged"/> event gets raised. Check this first if your events are not coming through.
    /// </PostConditions>
    protected virtual void OnAbsoluteLocationChanged()
    {
      // The edge is notified first, then the routed event is raised. Overrides that skip the base
      // call silence both.
      _edge.InvokeLocationChanged();

      _host.RaiseEvent(new RoutedEventArgs(AbsoluteLocationChangedEvent, this));
    } 
    #endregion
    //---------------------------------------------------------------------------
    /// <summary>Initializes a new instance of the <see cref="EndPoint"/> class.</summary>
    /// <param name="host">The element the end-point is attached to.</param>
    /// <exception cref="ArgumentNullException">Is thrown if the pased argument was <see langword="null"/>.</exception>
    protected internal EndPoint(FrameworkElement host)
    {
      PrismNullArgumentException.VerifyNotNull(host, "host");
      _host = host;
      // The strategy is captured here. Vector and Location look it up again on each call.
      this._locator = EdgesManager.GetEndPointStrategy(host);
    }

    protected virtual void MakeSureTransformExists()
    {
      if (this._transform == null)
      {
        RecalcTransform();
      }
    }

    /// <summary>
    /// Keeps the previous transform unless the host sits inside the visual tree of the edges
    /// manager's host. With no prior transform, it stays null.
    /// </summary>
    protected virtual void RecalcTransform()
    {
      if (this.Host == null) { return; }
      if (this.Edge == null) { return; }
      if (this.Edge.Host == null) { return; }
      if (this.Edge.Host.Host == null) {return;}
      if (!this.Edge.Host.Host.IsAncestorOf(this.Host)) { return; }

      // The result is null when TransformToVisual returns a transform that is not a
      // MatrixTransform.
      this._transform = this.Host.TransformToVisual(this.Edge.Host.Host) as MatrixTransform;  // TransformToVisual - The transform from this element to the intended visual that has been requested.
    }

    //---------------------------------------------------------------------------
    #region public bool CheckForLocationChange()

    /// <summary>
    /// This method checks if the end-point has changed its absolute location and raises an event if it did.
    /// </summary>
    /// <returns>Returns <see langword="true"/> if a location change occured or <see langword="false"/> if it did not.</returns>
    public bool CheckForLocationChange()
    {
      if (CheckForLocationChangeCore())
      {
        OnAbsoluteLocationChanged();
        return true;
      }

      return false;
    }
    #endregion
    //---------------------------------------------------------------------------
    #region protected virtual bool CheckForLocationChangeCore()
    protected virtual bool CheckForLocationChangeCore()
    {
      // get old center point
      Point oldCenter = _lastCachedCenter;

      // cause recalculation of central point for comparison and caching purposes
      RecalcTransform();
      // The first call compares against the default point (0,0), so any real center counts as a
      // change.
      _lastCachedCenter = CenterParentLocation;

      // compare
      return !oldCenter.Equals(_lastCachedCenter);
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public virtual Point GetAnchorLocation(double offsetX, double offsetY = 0d)

    /// <summary>
    /// This method is called from <see cref="Edge"/> object to and gives the end-point a chance to express it's location
    /// can can be different than the actual attach point. Using this method is mainly used for putting an arrow head some distance
    /// away from Center-Of-Component.
    /// </summary>
    /// <param name="offsetX">The offset along X-axis away from the attach point to this end-point.</param>
    /// <param name="offsetY">The offset along Y-axis away from the attach point to this end-point.</param>
    /// <returns>Returns the arrow-head location for the attached end-point of an edge.</returns>
    public virtual Point GetAnchorLocation(double offsetX, double offsetY = 0d)
    {
     if (this._host == null) { return Points.Empty; }
     if (this._edge == null) { return Points.Empty; }                      // w/out an edge we can't do anything.
     if (this._edge.Host == null) { return Points.Empty; }                 // we need the edge-host to have a Host object too.
     if (this.IsLoaded) { return Points.Empty; }
     // The offset is scaled by the direction vector. For example, location (100,50), vector (1,0)
     // and offsetX 12 give (112,50). offsetY is scaled by v.Y.
     Point end = this.Location;
     Vector v = this.Vector;
     return new Point(end.X + (v.X * offsetX), end.Y + (v.Y * offsetY));
    }
    #endregion

    //---------------------------------------------------------------------------
    #region public virtual bool DrawEndPoint {get; set;}
    public virtual bool DrawEndPoint
    {
      get;
      set;
    }    
    #endregion
    //---------------------------------------------------------------------------
    #region public virtual Transform TransformToEdgesHost { get; }
    public virtual Transform TransformToEdgesHost
    {
      get
      {
        MakeSureTransformExists();
        return _transform;
      }
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public EndPoint OtherEndpoint { get; }

    /// <summary>
    /// This method returns the non-shared end-point of the edge object.
    /// </summary>
    public EndPoint OtherEndpoint
    {
      get
      {
        if (this._edge == null) { return null; }
        // A drag end point whose attached point is this one counts as this end point.
        if (this._edge.Sink == this || (this._edge.Sink is DragEndPoint && (this._edge.Sink as DragEndPoint).CurrAttachedEndPoint == this))
        {
          return _edge.Source;
        }
        if (_edge.Source == this || (_edge.Source is DragEndPoint && (_edge.Source as DragEndPoint).CurrAttachedEndPoint == this))
        {
          return _edge.Sink;
        }
        return null;
      }
    }  
    #endregion
    //---------------------------------------------------------------------------
    #region public virtual Point CenterParentLocation { get; }

    /// <summary>
    /// Gets the end-point's absolute location on the screen that is the middle of the component it represents.
    /// </summary>
    public virtual Point CenterParentLocation
    {
      get
      {
        if (this._host == null) { return Points.Empty; }
        if (this._edge == null) { return Points.Empty; }
        if (this._edge.Host == null) { return Points.Empty; }       

        MakeSureTransformExists();

        // There is no transform while the host is outside the edges host's tree, so the result is
        // Empty.
        if (this._transform == null) { return Points.Empty; }
        // This is a reference comparison against the shared Identity instance.
        if (this._transform == Transform.Identity)
        {
          return Points.Empty;
        }

        // The center is taken in host coordinates and then mapped into the edges host. For
        // example, an 80x40 host starts from (40,20).
        Point pt = new Point(_host.ActualWidth / 2, _host.ActualHeight / 2);    // center offset point
        pt = this._transform.Transform(pt);
        return pt;
      }
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public virtual Vector Vector { get; }

    /// <summary>
    /// Gets a <see cref="Vector"/> giving direction from the end-point and help when placing an arrow head.
    /// </summary>
    /// <remarks>
    /// This method uses the end-point strategy (if any) to calculate it's return value.
    /// </remarks>
    /// <returns>Returns the vector for this end-point.</returns>
    public virtual Vector Vector
    {
      get
      {
        if (this._host == null) { return Vectors.Empty; }
        if (this._edge == null) { return Vectors.Empty; }
        if (this._edge.Host == null) { return Vectors.Empty; }

        IEndPointLocatorStrategy s = EdgesManager.GetEndPointStrategy(Host);
        if (s != null)
        {
          return s.DetermineVector(this, OtherEndpoint);
        }

        // Without a strategy, the direction points right.
        return new Vector(1, 0d);
      }
    }    
    #endregion
    //---------------------------------------------------------------------------
    #region public virtual Point Location { get; }

    /// <summary>
    /// <para>Gets the end-point's absolute location on the screen.</para>
    /// This location does <b>not</b> need to be confused with center location of the host. Instead it defines a location which is calculated by the <see cref="IEndPointLocatorStrategy"/>.
    /// </summary>
    /// <remarks>
    /// This method uses the end-point strategy (if any) to calculate it's return value.
    /// <note>
    ///   If the end-point is not attached to an <see cref="EdgesManager"/> the location <b>cannot</b> be determined. In this
    ///   case this method (and almost all other methods that directly or indirectly use this one) would return <see cref="Points.Empty"/>.
    /// </note>
    /// </remarks>
    /// <returns>Returns the location of the end-point.</returns>
    public virtual Point Location
    {
      get
      {
        if (this._host == null) { return Points.Empty; }
        if (this._edge == null) { return Points.Empty; }
        if (this._edge.Host == null) { return Points.Empty; }

        IEndPointLocatorStrategy s = EdgesManager.GetEndPointStrategy(Host);
        if (s != null)
        {
          return s.DetermineAbsLocation(this, OtherEndpoint);
        }

        // Without a strategy, the location is the host center.
        return CenterParentLocation;
      }
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public Edge Edge { get; internal set; }


    /// <summary>
    /// Gets the edge that is owning the end-point. It can access the other end-point of the edges from here.
    /// </summary>
    public Edge Edge
    {
      get
      {
        return _edge;
      }
      internal set
      {
        _edge = value;
      }
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public virtual bool IsAttached { get; }

    /// <summary>
    /// Gets a value indicating whether this end-point is attached to a host.
    /// </summary>
    public virtual bool IsAttached
    {
      get
      {
        return (_host != null);
      }
    }    
    #endregion
    //---------------------------------------------------------------------------
    #region public virtual FrameworkElement Host { get; }

    /// <summary>
    /// Gets the element which the edge-point is attached to.
    /// </summary>
    public virtual FrameworkElement Host
    {
      get
      {
        return _host;
      }
    } 
    #endregion
    //---------------------------------------------------------------------------
  }
}
