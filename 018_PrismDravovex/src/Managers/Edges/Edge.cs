/*
 * Draws a connection between two EndPoints as a WPF element and keeps each end-point's Edge
 * back-reference in sync with Source and Sink. Geometry comes from Path. It is cached as a
 * flattened drawing path and a 12-unit widened clipping path, which is rebuilt whenever a layout
 * clip is requested and reused for hit testing. Rendering picks a brush from the sink host's
 * DragInIndicator: valid, invalid, or none. Frozen pens are shared through PensService under keys
 * built from width and state. CheckForLayoutChanges lets callers poll both ends and repaint only
 * when one has moved.
 */
namespace Prism.Dravovex.Managers.Edges
{
  using System;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Media.Imaging;
  using Prism.Runtime.Base;
  using Prism.Runtime.Base.Exceptions;
  using Prism.Runtime.Common.Resources;
  using Prism.Dravovex.Controls;
  using Prism.Dravovex.Managers.Scaling;

  public class Edge : Root, IDisposable
  {
    #region ctors

    static Edge()
    {
      // Brushes and pens are static and frozen, so every edge shares them. This requires
      // Application.Current to hold the three brush keys when the type is first used; a missing
      // key leaves a null, and the Freeze call then throws.
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Edge), new FrameworkPropertyMetadata(typeof(Edge)));

      _background = Application.Current.Resources["blueset_blue_brush"] as SolidColorBrush;
      _background.Freeze();
      _validBackground = Application.Current.Resources["blueset_ok_brush"] as SolidColorBrush;
      _validBackground.Freeze();
      _invalidBackground = Application.Current.Resources["blueset_error_brush"] as SolidColorBrush;
      _invalidBackground.Freeze();

      // The 2-unit pen defines how close to the line a point must be for a hit. The 12-unit pen
      // widens the path into the clipping band.
      _pathWideningDrawingPen = new Pen(Brushes.Black, 2d);
      _pathWideningDrawingPen.Freeze();
      _pathWideningclippingPen = new Pen(Brushes.Black, 12);
      _pathWideningclippingPen.Freeze();


    }

    /// <summary>
    /// Going through the Source and Sink setters, rather than the fields, sets each end-point's
    /// Edge to this instance.
    /// </summary>
    public Edge(EndPoint source, EndPoint sink)
    {
      // Edges are not dragged as elements themselves; CanInitiateDrag also refuses.
      IsDragAllowed = false;
      this.Cursor = Cursors.Hand;
      this.ClipToBounds = false;
      this.Source = source;
      this.Sink = sink;
      this.Path = new StraightEdgePath(12);
    }

    #endregion
    //---------------------------------------------------------------------------
    #region public BitmapImage BadConnectionImage

    private static BitmapImage _badConnectionImage = null;
    /// <summary>
    /// Loaded lazily once and shared by all edges. The URI uses the short name of the runtime
    /// type's assembly, so a subclass defined elsewhere resolves the image against its own
    /// assembly.
    /// </summary>
    public BitmapImage BadConnectionImage
    {
      get
      {
        if (_badConnectionImage == null)
        {
          _badConnectionImage = new BitmapImage();

          _badConnectionImage.BeginInit();
          _badConnectionImage.UriSource = ResourceExtractor.GetResourceUri(Assemblies.GetShortName(this.GetType().Assembly), @"Resources/images/blueset/badMerge_12x12x.png");
          _badConnectionImage.EndInit();
          // Freezing makes the shared image immutable, so it can be reused by every edge's render.
          _badConnectionImage.Freeze();
        }

        return _badConnectionImage;
      }
    }
    #endregion
    //---------------------------------------------------------------------------
    private EndPoint _sink;
    //---------------------------------------------------------------------------
    #region private EdgePath _path;

    private EdgePath _path;
    public EdgePath Path
    {
      get
      {
        return _path;
      }
      set
      {
        _path = value;
      }
    } 
    #endregion
    //---------------------------------------------------------------------------
    #region public DragEndPoint DraggedEndPoint { get; }

    /// <summary>
    /// Gets the end-point which is actually draggable. This value is either <see cref="Source"/> or <see cref="Sink"/>.
    /// In case the source or sink is not a <see cref="DragEndPoint"/> <see langword="null"/> will be returned.
    /// </summary>
    public DragEndPoint DraggedEndPoint
    {
      // Source is checked first and Sink second, so if both ends are DragEndPoints the sink is
      // returned.
      get
      {
        DragEndPoint point = null;
        if (this._source is DragEndPoint)
        {
          point = _source as DragEndPoint;
        }
        if (_sink is DragEndPoint)
        {
          point = _sink as DragEndPoint;
        }
        return point;
      }
    }
    #endregion
    //---------------------------------------------------------------------------

    private EdgesManager _host;
    #region public EdgesManager Host { get; internal set; }

    public EdgesManager Host
    {
      get
      {
        return _host;
      }
      internal set
      {
        _host = value;
      }
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public EndPoint Source

    private EndPoint _source;

    public EndPoint Source
    {
      get
      {
        return _source;
      }
      set
      {
        // Re-assigning the same end-point does nothing, so its Edge is not cleared and reset.
        if (_source == value)
        {
          return;
        }

        // removes the edge
        if (_source != null)
        {
          // The old end-point's back-reference is cleared before the switch, so it no longer
          // points at an edge that has let it go.
          _source.Edge = null;
        }

        _source = value;

        // sets the edge
        if (_source != null)
        {
          _source.Edge = this;
        }

        // A repaint is requested so the edge is redrawn for the new end.
        this.InvalidateVisual();
      }
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public EndPoint Sink 

    public EndPoint Sink
    {
      get
      {
        return _sink;
      }
      set
      {
        // Same rules as Source: no-op on the same value, unlink the old end, link the new one,
        // then repaint.
        if (_sink == value)
        {
          return;
        }

        // removes the edge
        if (_sink != null)
        {
          _sink.Edge = null;
        }

        _sink = value;

        // sets the edge
        if (_sink != null)
        {
          _sink.Edge = this;
        }
        this.InvalidateVisual();
      }
    }
    #endregion
    //---------------------------------------------------------------------------
    internal void InvokeLocationChanged()
    {
      // Lets end-points raise the edge's location-changed notification, which is otherwise
      // reachable only from inside the class.
      OnLocationChanged();
    }
    //---------------------------------------------------------------------------
    #region protected static readonly SolidColorBrush _background

    protected static readonly SolidColorBrush _background;
    #endregion
    //---------------------------------------------------------------------------
    #region protected static readonly SolidColorBrush _validBackground;

    protected static readonly SolidColorBrush _validBackground;
    #endregion
    //---------------------------------------------------------------------------
    #region protected static readonly SolidColorBrush _invalidBackground;

    protected static readonly SolidColorBrush _invalidBackground;
    #endregion
    //---------------------------------------------------------------------------
    #region cached paths

    protected Geometry _cachedClippingPath;
    /// <summary>
    /// Both cached geometries are null until both ends and a Path exist. When built, they are
    /// frozen so they cannot change afterwards.
    /// </summary>
    protected Geometry _cachedDrawingPath;
    #endregion
    //---------------------------------------------------------------------------
    #region private static readonly Pen _pathWideningDrawingPen

    private static readonly Pen _pathWideningDrawingPen;
    #endregion
    //---------------------------------------------------------------------------
    #region private static readonly Pen _pathWideningclippingPen

    private static readonly Pen _pathWideningclippingPen;       // noone (but this line of code) ever uses this pen to stroke or fill smth.
    #endregion
    //---------------------------------------------------------------------------
    #region private RecalcEdgePaths()
    private void RecalcEdgePaths()
    {
      // Both caches are cleared, because MakeSurePathsExists rebuilds only when the drawing path
      // is null.
      _cachedDrawingPath = null;
      _cachedClippingPath = null;
      MakeSurePathsExists();
    }
    #endregion
    //---------------------------------------------------------------------------
    #region private MakeSurePathsExists()
    private void MakeSurePathsExists()
    {
      if (_cachedDrawingPath != null)
      {
        return;
      }
      // With no Path or a missing end the caches stay null, so rendering and hit testing find
      // nothing to use.
      if (this.Path == null) { return; }
      if (this._source == null || this._sink == null)
      {
        return;
      }

      // One base geometry feeds both derived paths, so the clip band and the drawn line always
      // match.
      Geometry baseGeometry = this.Path.GetGeometry(this);

      _cachedClippingPath = GetClippingPath(baseGeometry);
      _cachedClippingPath.Freeze();

      _cachedDrawingPath = GetDrawingPath(baseGeometry);
      _cachedDrawingPath.Freeze();
    }
    #endregion
    //---------------------------------------------------------------------------
    #region protected virtual Geometry GetDrawingPath(Geometry geometry)

    protected virtual Geometry GetDrawingPath(Geometry geometry)
    {
      // Flattening turns curves into line segments for drawing and hit testing.
      return geometry.GetFlattenedPathGeometry();
      // change this e.g. to return a dashed path.
    }
    #endregion
    //---------------------------------------------------------------------------
    #region protected virtual Geometry GetClippingPath(Geometry geometry)

    protected virtual Geometry GetClippingPath(Geometry geometry)
    {
      // Widening produces a filled band 12 units across, centred on the line.
      return geometry.GetWidenedPathGeometry(_pathWideningclippingPen);
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public EndPoint GetEndpoint(FrameworkElement host)
    public EndPoint GetEndpoint(FrameworkElement host)
    {
      // Ends are matched by host reference, with the source checked first. If both ends share one
      // host, the source is returned.
      if (_source != null)
      {
        if (_source.Host == host)
        {
          return _source;
        }
      }
      if (_sink != null)
      {
        if (_sink.Host == host)
        {
          return _sink;
        }
      }
      return null;
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public EndPoint GetOtherEndpoint(FrameworkElement host)

    /// <summary>
    /// Gets the <see cref="EndPoint"/> attached to the host being passed in. In case the host given is not a valid end-point of the edge <see langword="null"/> is returned.
    /// </summary>
    /// <param name="host">The host whose endPoint is requested.</param>
    /// <returns>Returns the endPoint of the edge. <see langword="null"/> if the passed in host was not a valid host of this edge.</returns>
    public EndPoint GetOtherEndpoint(FrameworkElement host)
    {
      // Returns the end opposite the one whose host matches, checking the source first. For a
      // self-loop on one host, this yields the sink.
      if (_source != null)
      {
        if (_source.Host == host)
        {
          return _sink;
        }
      }
      if (_sink != null)
      {
        if (_sink.Host == host)
        {
          return _source;
        }
      }
      return null;
    } 
    #endregion
    //---------------------------------------------------------------------------
    #region public bool IsConnecting(FrameworkElement lmnt)
    public bool IsConnecting(FrameworkElement lmnt)
    {
      return (_source != null && _source.Host == lmnt) || (_sink != null && _sink.Host == lmnt);
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public bool IsConnecting(FrameworkElement a, FrameworkElement b)
    public bool IsConnecting(FrameworkElement a, FrameworkElement b)
    {
      // A half-built edge connects nothing.
      if (_source == null || _sink == null)
      {
        return false;
      }

      // The pair matches in either direction, so the order of a and b does not matter.
      return (_source.Host == a && _sink.Host == b) || (_source.Host == b && _sink.Host == a);
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public void CheckForLayoutChanges()
    public void CheckForLayoutChanges()
    {
      bool updatedEndPoints = false;

      if (_source != null)
      {
        // The non-short-circuit |= makes both ends run their check and raise their own change
        // events, even when the source already reported a move.
        updatedEndPoints |= _source.CheckForLocationChange();
      }

      if (_sink != null)
      {
        updatedEndPoints |= _sink.CheckForLocationChange();
      }

      if (updatedEndPoints)
      {
        this.InvalidateVisual();
      }
    } 
    #endregion
    //---------------------------------------------------------------------------
    #region public override Rect Bounds
    public override Rect Bounds
    {
      get
      {
        if (this._source == null || _sink == null)
        {
          return Rect.Empty;
        }

        Point sourceLocation = Source.Location;
        Point sinkLocation = Sink.Location;
        // Gives the axis-aligned box spanned by the two locations. Example: a source at (10,40)
        // and a sink at (30,20) give Rect(10,20,20,20).
        return new Rect(Math.Min(sourceLocation.X, sinkLocation.X), Math.Min(sourceLocation.Y, sinkLocation.Y), 0d, 0d) { Width = Math.Abs(sourceLocation.X - sinkLocation.X), Height = Math.Abs(sourceLocation.Y - sinkLocation.Y) };
      }
      // The bounds are always derived from the ends, so assignments are ignored.
      set
      {
      }
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public override bool CanInitiateDrag(MouseEventArgs e, Point mousepos)
    public override bool CanInitiateDrag(MouseEventArgs e, Point mousepos)
    {
      return false;
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public override ScaleType GetCurrentScale(Point position)

    /// <summary>
    /// Edges, do not respond to scale changes - return <see cref="ScaleType.None"/>.
    /// </summary>
    /// <param name="position">This parameter is not used.</param>
    /// <returns>Returns <see cref="ScaleType.None"/> always.</returns>
    public override ScaleType GetCurrentScale(Point position)
    {
      return ScaleType.None;
    } 
    #endregion
    //---------------------------------------------------------------------------
    #region protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)

    protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
    {
      return base.HitTestCore(hitTestParameters);
    }
    #endregion
    //---------------------------------------------------------------------------
    #region protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
    protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
    {
      MakeSurePathsExists();

      // A point hits only if it lies within the 2-unit stroke of the drawn line. Empty space
      // inside the element's box is not hittable.
      if (this._cachedDrawingPath != null && this._cachedDrawingPath.StrokeContains(_pathWideningDrawingPen, hitTestParameters.HitPoint))
      {
        return new PointHitTestResult(this, hitTestParameters.HitPoint);
      }
      return null;
    }
    #endregion
    //---------------------------------------------------------------------------
    #region protected override Geometry GetLayoutClip(Size layoutSlotSize)
    protected override Geometry GetLayoutClip(Size layoutSlotSize)
    {
      // Paths are rebuilt on every layout clip request, so moved end-points are picked up. The
      // returned band confines drawing to the area around the line, and is null when an end is
      // missing.
      RecalcEdgePaths();
      return _cachedClippingPath;
    }
    #endregion
    //---------------------------------------------------------------------------
    #region protected override void OnRender(DrawingContext drawingContext)
    protected override void OnRender(DrawingContext drawingContext)
    {
      if (this._source == null || this._sink == null) { return; }

      double ZoomFactor = Zoom.TryGetZoomfactor(this);
      if (!Double.IsNaN(ZoomFactor))
      {
        // Below a zoom factor of 0.31 edges are not drawn at all. A NaN zoom is treated as 1.
        if (ZoomFactor < 0.31)
        {
          return;
        }

      }
      else
      {
        ZoomFactor = 1d;
      }

      Brush penBrush = null;
      Pen pen = null;

      double width = ZoomFactor;

      if (this.Selected)
      {
        // Stroke width follows the zoom and is five times wider when selected. Example: zoom 0.5
        // while selected gives a width of 2.5.
        width *= 5;
      }

      bool? IsValidSink = null;

      ContentAdorner<DragInIndicator> indicator;
      if (Sink != null && Sink.Host != null)
      {
        // The sink host's DragInIndicator decides validity. With no indicator the state stays null
        // and the neutral brush is used.
        indicator = Sink.Host.GetValue(EdgesManager.DragInIndicatorProperty) as ContentAdorner<DragInIndicator>;
        if (indicator != null && indicator.Child != null)
        {
          IsValidSink = indicator.Child.IsValidSink;
        }
      }

      // The key encodes both width and validity. Example: width 2.5 with an invalid sink gives
      // "DES_2.5_INV", so edges with the same look share one pen.
      string penKey = @"DES_" + width.ToString();
      if (IsValidSink != null)
      {
        if (IsValidSink.Value == true)
        {
          penKey += "_V";
          penBrush = _validBackground;
        }
        else
        {
          penKey += "_INV";
          penBrush = _invalidBackground;
        }
      }
      else
      {
        penBrush = _background;
      }

      if (!PensService.TryGetPen(penKey, out pen))
      {
        // The brush is cloned before the pen is frozen and stored, so the cached pen owns its own
        // brush.
        pen = new Pen(penBrush.Clone(), width);
        pen.Freeze();
        PensService.SetPen(pen, penKey);
      }

      drawingContext.DrawGeometry(pen.Brush, pen, _cachedDrawingPath);

      if (IsValidSink != null && IsValidSink.Value == false)
      {
        // draw image in half way to display bad-connection.
        Point src = this.Source.GetAnchorLocation(12, 0d);
        // The marker sits between the two anchor points, each taken 12 units along its end-point's
        // direction.
        Point sink = this.Sink.GetAnchorLocation(12, 0d);

        // Subtracting half the 12-unit image size centres it. Example: anchors at (0,0) and
        // (100,40) put the image at (44,14).
        double centerX = 0.5 * (src.X + sink.X) - 6d;
        double centerY = 0.5 * (src.Y + sink.Y) - 6d;

        drawingContext.DrawImage(this.BadConnectionImage, new Rect(centerX, centerY, 12d, 12d));
      }
    } 
    #endregion
    //---------------------------------------------------------------------------
    #region public void Dispose()

    public void Dispose()
    {
      // Clearing through the setters also clears each end-point's Edge back-reference.
      Source = null;
      Sink = null;
    }
    #endregion
    //---------------------------------------------------------------------------
  }
}
