/*
 * Hosts diagram roots on a WPF canvas sized as a page. Roots are kept both in an LMNTS collection,
 * looked up by tag, model or EID string, and in Children, and each add or remove passes through
 * AddInternal or RemoveInternal before a bubbling RootsAdded or RootsRemoved event is raised.
 * Several cached rectangles are filled lazily by their getters and cleared by InvalidateBounds,
 * which root changes, resizing, replacing Settings and drag or scale ends all call. Layout reports
 * the padded bounds as the size and shifts content with a TranslateTransform, while zoom swaps in
 * a new ScaleTransform as LayoutTransform. Between BeginRootsUpdate and EndRootsUpdate the
 * per-change invalidation and events are skipped, and EndRootsUpdate invalidates once.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Managers.DND;
using Prism.Dravovex.Managers.Scaling;
using Prism.Dravovex.Managers.Edges;
using Prism.Runtime.Base.Exceptions;
using System.Collections.Generic;
using Prism.Dravovex.ViewModels;

namespace Prism.Dravovex.WpfCanvas
{
  public class Page : Canvas
  {
    #region ctors...

    /// <summary>
    /// Chains to the main constructor with nulls, so the page gets a generated GUID PID and A4
    /// settings.
    /// </summary>
    public Page()
      : this(null, null)
    {
    }

    public Page(string pid, PageSizeSettings settings)
    {
      // A null or empty pid is replaced by a new GUID string, so PID is never empty.
      if (string.IsNullOrEmpty(pid))
        pid = System.Guid.NewGuid().ToString();

      if (settings == null)
        settings = PageSizeSettings.A4;

      _pid = pid;
      // Goes through the Settings setter, which rejects null (hence the A4 default above),
      // subscribes to PageRectangleModified and invalidates bounds.
      Settings = settings;

      InitAttributes();
      // Adds the transform reference rectangle as a child before any root is added; it is not put
      // in _roots, so Roots and element bounds leave it out.
      InitTransformRef();
      InitTransformation();

      SizeChanged += Page_SizeChanged;


      // Drag and scale ends raised by descendants reach the page as routed events and trigger
      // InvalidateBounds(false).
      AddHandler(DNDmanager.DragEndedEvent, new RoutedEventHandler(HandleDndManagerDragEnded));
      AddHandler(Scaler.ScaleEndedEvent, new RoutedEventHandler(HandleScalingManagerScaleEnded));
    }

    private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      // Resizing passes reset=true, so caches clear even when the page has no roots.
      InvalidateBounds(true);
    }

    private void InitAttributes()
    {
      AllowDrop = true;
      Focusable = true;
      ClipToBounds = false;
      FocusVisualStyle = null;
      HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
      VerticalAlignment = System.Windows.VerticalAlignment.Center;
    }

    private void InitTransformation()
    {
      RenderTransform = new TranslateTransform(0, 0);
      LayoutTransform = new ScaleTransform(1, 1);
    }

    private void InitTransformRef()
    {
      // A 2x2 rectangle with no fill, pinned at (0,0); internal code reaches it through
      // TransformRef.
      _transformRef = new System.Windows.Shapes.Rectangle();
      _transformRef.SetValue(Canvas.TopProperty, 0d);
      _transformRef.SetValue(Canvas.LeftProperty, 0d);
      _transformRef.Width = 2;
      _transformRef.Height = 2;
      _transformRef.Fill = null;
      Children.Add(_transformRef);
    }
    #endregion

    #region DependencyProperty "Padding"

    /// <summary>
    /// Gets or sets the padding.
    /// </summary>
    /// <value>
    /// The padding.
    /// </value>
    public System.Windows.Thickness Padding
    {
      get { return (System.Windows.Thickness)GetValue(PaddingProperty); }
      set { SetValue(PaddingProperty, value); }
    }

    /// <summary>
    /// Reuses Control.PaddingProperty with a default of 48 on each side; padding is read only when
    /// PageInflatedBounds is computed.
    /// </summary>
    public static readonly DependencyProperty PaddingProperty = Control.PaddingProperty.AddOwner(typeof(Page), new PropertyMetadata(new Thickness(48d)));

    #endregion

    /// <summary>
    /// Gets or sets the zoom factor.
    /// </summary>
    /// <value>
    /// The zoom factor.
    /// </value>
    public double ZoomFactor
    {
      // Stored in the property Zoom.ZoomFactorProperty; changes reach OnZoomFactorChanged through
      // OnPropertyChanged.
      get { return (double)GetValue(Zoom.ZoomFactorProperty); }
      set { SetValue(Zoom.ZoomFactorProperty, value); }
    }

    public event ZoomFactorHandler ZoomFactorChanged
    {
      add { AddHandler(Zoom.ZoomFactorChangedEvent, value); }
      remove { RemoveHandler(Zoom.ZoomFactorChangedEvent, value); }
    }

    protected virtual void OnZoomFactorChanged(double oldValue, double newValue)
    {
      // A fresh ScaleTransform scales layout, so a factor of 2 doubles the space taken by the
      // inflated bounds.
      LayoutTransform = new ScaleTransform(newValue, newValue);
      RaiseEvent(new ZoomFactorArgs(oldValue, newValue, Zoom.ZoomFactorChangedEvent, this));
    }

    /// <summary>
    /// Keyed by tag, model or EID string, as the lookups below show.
    /// </summary>
    private LMNTS _roots = new LMNTS();
    /// <summary>
    /// Not cleared by ResetBounds; it keeps the largest page bounds seen so a non-shrinking page
    /// only grows.
    /// </summary>
    private Rect _maxCachedBounds = Rects.Empty;

    private bool _isUpdatingRoots;

    #region Roots Getters and Setters

    private void InitRoots()
    {
      _roots = new LMNTS();
    }

    public Root this[object tag]
    {
      get { return GetRoot(tag); }
    }

    public Root this[vmLmnt model]
    {
      get { return GetRoot(model); }
    }

    public Root this[string eid]
    {
      get { return GetRoot(eid); }
    }

    /// <summary>
    /// Returns null when nothing matches, since TryGetValue leaves the out value at its default.
    /// </summary>
    public Root GetRoot(object tag)
    {
      Root root;
      _roots.TryGetValue(tag, out root);
      return root;
    }

    public Root GetRoot(vmLmnt model)
    {
      Root root;
      _roots.TryGetValue(model, out root);
      return root;
    }

    /// <summary>
    /// A null sequence gives null rather than an empty list; tags with no root are skipped, so the
    /// result may be shorter than the input.
    /// </summary>
    public IEnumerable<Root> GetRoots(IEnumerable<object> tags)
    {
      if (tags == null)
        return null;

      Root root;
      var list = new List<Root>();

      foreach (var tag in tags)
      {
        _roots.TryGetValue(tag, out root);
        if (root != null)
          list.Add(root);
      }

      return list;
    }

    public Root GetRoot(string eid)
    {
      Root root;
      _roots.TryGetValue(eid, out root);
      return root;
    }

    /// <summary>
    /// Same rules as the tag overload: null in, null out, and unmatched EIDs are dropped.
    /// </summary>
    public IEnumerable<Root> GetRoots(IEnumerable<string> eids)
    {
      if (eids == null)
        return null;

      Root root;
      var list = new List<Root>();

      foreach (var eid in eids)
      {
        _roots.TryGetValue(eid, out root);
        if (root != null)
          list.Add(root);
      }

      return list;
    }

    /// <summary>
    /// Begins the update.
    /// </summary>
    public void BeginRootsUpdate()
    {
      _isUpdatingRoots = true;
    }

    /// <summary>
    /// Ends the update.
    /// </summary>
    /// <param name="invalidate">Not used.</param>
    /// <param name="resetCurrentBounds">if set to <c>true</c> resets the current bounds.</param>
    public void EndRootsUpdate(bool invalidate, bool resetCurrentBounds)
    {
      // Runs one invalidation for the whole batch; the add and remove events suppressed during the
      // batch are not raised afterwards.
      _isUpdatingRoots = false;
      InvalidateBounds(resetCurrentBounds);
    }

    private void RemoveInternal(Root root)
    {
      if (root == null)
        return;

      // Removal is by EID, then from the visual children, and if the page hosts edges, edges
      // nested in the root are removed too.
      _roots.Remove(root.EID);
      Children.Remove(root);

      if (EdgesManager.GetIsEdgesHost(this))
      {
        var manager = EdgesManager.GetEdgesManager(this);
        manager.RemoveAllNestedEdges(root);
      }
    }

    private void AddInternal(Root root)
    {
      if (root == null)
        return;

      _roots.Add(root);
      // Children.Add throws if the root already has another visual parent, after _roots.Add has
      // already run.
      Children.Add(root);
    }

    internal LMNTS RootsCore
    {
      get
      {
        return _roots;
      }
    }

    public IEnumerable<Root> Roots
    {
      get { return _roots.OfType<Root>(); }
    }

    public void ClearRoots()
    {
      // ToArray takes a snapshot because RemoveInternal changes _roots while the roots are
      // enumerated.
      RemoveRoots(_roots.OfType<Root>().ToArray());
    }

    public void RemoveRoots(IEnumerable<Root> roots)
    {
      if (roots == null)
        return;

      foreach (var root in roots)
      {
        RemoveInternal(root);
      }

      // Raised once for the whole sequence, including any null entries that RemoveInternal
      // skipped.
      OnRootsRemoved(roots);
    }

    public void RemoveRoot(Root root)
    {
      if (root == null)
        return;

      // Wraps the single root in a list so single and batch removal share one event path.
      RemoveRoots(Prism.Runtime.Base.Tools.Collections.CreateList<Root>(root));
    }

    /// <summary>
    /// Adds the root.
    /// </summary>
    /// <param name="root">The root.</param>
    public void AddRoot(Root root)
    {
      PrismNullArgumentException.VerifyNotNull(root, "root");
      AddRoots(Prism.Runtime.Base.Tools.Collections.CreateList<Root>(root));
    }

    /// <summary>
    /// Adds the roots.
    /// </summary>
    /// <param name="roots">The roots.</param>
    public void AddRoots(IEnumerable<Root> roots)
    {
      // Only a null sequence throws; null entries inside it are skipped by AddInternal.
      PrismNullArgumentException.VerifyNotNull(roots, "root");

      foreach (var root in roots)
      {
        AddInternal(root);
      }

      OnRootsAdded(roots);
    }

    #endregion

    #region Event "RootsRemoved"...

    /// <summary>
    /// Bubbling, so ancestors of the page can handle root removals.
    /// </summary>
    public static readonly RoutedEvent RootsRemovedEvent = EventManager.RegisterRoutedEvent(
        "RootsRemoved",
        RoutingStrategy.Bubble,
        typeof(RootsEventHandler),
        typeof(Page));

    public event RootsEventHandler RootsRemoved
    {
      add { AddHandler(RootsRemovedEvent, value); }
      remove { RemoveHandler(RootsRemovedEvent, value); }
    }

    #endregion

    #region Event "RootsAdded"...

    public static readonly RoutedEvent RootsAddedEvent = EventManager.RegisterRoutedEvent(
        "RootsAdded",
        RoutingStrategy.Bubble,
        typeof(RootsEventHandler),
        typeof(Page));

    public event RootsEventHandler RootsAdded
    {
      add { AddHandler(RootsAddedEvent, value); }
      remove { RemoveHandler(RootsAddedEvent, value); }
    }

    #endregion

    /// <summary>
    /// Called when [roots removed].
    /// </summary>
    /// <param name="roots">The roots.</param>
    private void OnRootsRemoved(IEnumerable<Root> roots)
    {
      // Inside a BeginRootsUpdate bracket neither invalidation nor the event happens.
      if (_isUpdatingRoots)
        return;

      // Removal resets even with zero roots left, so bounds can shrink after the last root goes;
      // adding passes false.
      InvalidateBounds(true);
      RaiseEvent(new RootsEventArgs(roots, RootsRemovedEvent, this));
    }


    /// <summary>
    /// Called when [roots added].
    /// </summary>
    /// <param name="roots">The roots.</param>
    private void OnRootsAdded(IEnumerable<Root> roots)
    {
      if (_isUpdatingRoots)
        return;

      InvalidateBounds(false);
      RaiseEvent(new RootsEventArgs(roots, RootsAddedEvent, this));
    }

    private void HandleEdgesManagerAttached(EdgesManager manager)
    {
      if (manager == null)
        return;

      // Puts the edges manager into the page's logical tree so it takes part in logical-tree
      // lookups such as resource inheritance.
      AddLogicalChild(manager);
    }

    private void HandleEdgesManagerDettached(EdgesManager manager)
    {
      if (manager == null)
        return;

      RemoveLogicalChild(manager);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the PageBounds will shrink to the size of its contents or not.
    /// </summary>
    public bool IsShrinkingWithContent
    {
      get { return (bool)GetValue(IsShrinkingWithContentProperty); }
      set { SetValue(IsShrinkingWithContentProperty, value); }
    }

    public static readonly DependencyProperty IsShrinkingWithContentProperty = DependencyProperty.Register(
        "IsShrinkingWithContent", typeof(bool), typeof(Page), new PropertyMetadata(true));

    #region PID and Settings...

    private string _pid;

    public string PID
    {
      get { return _pid; }
    }


    private PageSizeSettings _settings;

    public PageSizeSettings Settings
    {
      get { return _settings; }
      set
      {
        // The old settings are unsubscribed first so they no longer trigger repaints of this page.
        if (_settings != null)
          _settings.PageRectangleModified -= _settings_PageRectangleModified;

        PrismNullArgumentException.VerifyNotNull(value, "Settings");

        _settings = value;
        _settings.PageRectangleModified += _settings_PageRectangleModified;
        InvalidateBounds(true);
      }
    }
    #endregion

    private Rectangle _transformRef;
    internal UIElement TransformRef
    {
      get { return _transformRef; }
    }

    #region Caching...

    private Rect _cachedPageBounds;
    private Rect _cachedPageRenderBounds;
    private Rect _cachedPageElementsBounds;
    private Rect _cachedPageInflatedBounds;
    private Rect _visiblePageBounds;

    /// <summary>
    /// Resets the bounds.
    /// </summary>
    private void ResetBounds()
    {
      _cachedPageBounds = Rects.Empty;
      _visiblePageBounds = Rects.Empty;
      _cachedPageRenderBounds = Rects.Empty;
      _cachedPageElementsBounds = Rects.Empty;
      _cachedPageInflatedBounds = Rects.Empty;
    }

    /// <summary>
    /// Invalidates the bounds.
    /// </summary>
    public void InvalidateBounds(bool reset)
    {
      // With any root every invalidation clears the caches; with zero roots, only reset=true does,
      // so bounds last computed for that content stay in use.
      if (_roots.Count > 0 || reset)
        ResetBounds();

      InvalidateMeasure();
    }

    /// <summary>
    /// Gets the page render bounds.
    /// </summary>
    public Rect PageRenderBounds
    {
      get
      {
        if (_settings == null)
          return Rect.Empty;

        // Computed once and reused until the caches are cleared; AutoSize pages use Rects.Large
        // instead of the settings rectangle.
        if (Rects.IsEmpty(_cachedPageRenderBounds))
        {
          if (_settings.AutoSize)
            _cachedPageRenderBounds = Rects.Large;
          else
            _cachedPageRenderBounds = _settings.RectangleInPixels;
        }

        return _cachedPageRenderBounds;
      }
    }

    /// <summary>
    /// Gets the page elements bounds.
    /// </summary>
    private Rect PageElementBounds
    {
      get
      {
        if (Rects.IsEmpty(_cachedPageElementsBounds))
          _cachedPageElementsBounds = _roots.Bounds;

        return _cachedPageElementsBounds;
      }
    }

    /// <summary>
    /// Gets the page bounds.
    /// </summary>
    public Rect PageBounds
    {
      get
      {
        if (_settings == null)
          return Rect.Empty;

        if (Rects.IsEmpty(_cachedPageBounds))
        {
          // Combines the settings rectangle with the bounds of all roots through Rects.Max.
          _cachedPageBounds = Rects.Max(_settings.RectangleInPixels, PageElementBounds);

          if (!IsShrinkingWithContent)
          {
            // When shrinking is off, the result is combined with the largest earlier bounds and
            // stored in both fields, so removing content never makes the page smaller.
            _maxCachedBounds = _cachedPageBounds = Rects.Max(_maxCachedBounds, _cachedPageBounds);
          }
        }

        return _cachedPageBounds;
      }
    }

    /// <summary>
    /// Gets the page inflated bounds.
    /// </summary>
    public Rect PageInflatedBounds
    {
      get
      {
        if (_settings == null)
          return Rect.Empty;

        if (Rects.IsEmpty(_cachedPageInflatedBounds))
        {
          _cachedPageInflatedBounds = PageBounds;
          // Grows the page bounds by the padding on every side: bounds (0,0,800,600) with padding
          // 48 give (-48,-48,896,696).
          _cachedPageInflatedBounds.X -= Padding.Left;
          _cachedPageInflatedBounds.Width += Padding.Left + Padding.Right;
          _cachedPageInflatedBounds.Y -= Padding.Top;
          _cachedPageInflatedBounds.Height += Padding.Top + Padding.Bottom;
        }

        return _cachedPageInflatedBounds;
      }
    }
    #endregion

    #region Callbacks

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(e);

      // A zoom change is handled here and returns at once, so the edges check below is skipped for
      // it.
      if (e.Property == Zoom.ZoomFactorProperty)
      {
        OnZoomFactorChanged((double)e.OldValue, (double)e.NewValue);
        return;
      }

      if (e.Property == EdgesManager.EdgesManagerProperty)
      {
        // The old manager is detached before the new one is attached, so at most one is a logical
        // child.
        HandleEdgesManagerDettached(e.OldValue as EdgesManager);
        HandleEdgesManagerAttached(e.NewValue as EdgesManager);
      }
    }

    protected override Size ArrangeOverride(Size arrangeSize)
    {
      // Children are arranged with Sizes.Large, not the given slot, so the slot size does not
      // constrain them.
      base.ArrangeOverride(Sizes.Large);

      // The offset is the negated left and top of the inflated bounds passed through
      // Zoom.ZoomValue and clamped at zero, so content at negative coordinates is moved into view
      // while positive origins never shift the page.
      RenderTransform = new TranslateTransform(System.Math.Max(0, Zoom.ZoomValue(-PageInflatedBounds.Left, ZoomFactor)),
                                               System.Math.Max(0, Zoom.ZoomValue(-PageInflatedBounds.Top, ZoomFactor)));

      // Reports the inflated size rather than arrangeSize, matching what MeasureOverride returned.
      return PageInflatedBounds.Size;
    }

    protected override Size MeasureOverride(Size constraint)
    {
      base.MeasureOverride(constraint);
      // The desired size always comes from the inflated bounds, whatever constraint is given.
      return PageInflatedBounds.Size;
    }

    protected override Geometry GetLayoutClip(Size layoutSlotSize)
    {
      // The clip covers whichever of the render bounds and inflated bounds Rects.Max yields, so
      // padding and content outside the page rectangle stay visible.
      var frame = PageRenderBounds;

      frame = Rects.Max(frame, PageInflatedBounds);
      return new RectangleGeometry(frame);
    }

    protected override void OnRender(DrawingContext dc)
    {
      if (_settings == null)
        return;

      // Paints Background only inside the render bounds, with no outline pen.
      dc.DrawRectangle(Background, null, PageRenderBounds);
    }

    protected virtual void HandleDndManagerDragEnded(object sender, RoutedEventArgs e)
    {
      InvalidateBounds(false);
    }

    protected virtual void HandleScalingManagerScaleEnded(object sender, RoutedEventArgs e)
    {
      InvalidateBounds(false);
    }

    private void _settings_PageRectangleModified(object sender, System.EventArgs e)
    {
      // A change to the page rectangle only repaints; it does not clear the cached bounds.
      InvalidateVisual();
    }

    internal void UpdateDisplayRect(UIElement host, Rect rect)
    {
      if (rect.IsEmpty)
        return;

      // TransformToDescendant is only called when the host actually contains this page.
      if (!IsDescendantOf(host))
        return;

      var root = host.TransformToDescendant(this) as GeneralTransform;
      // Maps the rectangle from host coordinates into page coordinates.
      DisplayRect = root.TransformBounds(rect);
    }

    #region DisplayRect


    private static readonly DependencyPropertyKey DisplayRectPropertyKey =
        DependencyProperty.RegisterReadOnly("DisplayRect", typeof(Rect), typeof(WpfCanvas), new FrameworkPropertyMetadata(Rect.Empty));

    public static readonly DependencyProperty DisplayRectProperty = DisplayRectPropertyKey.DependencyProperty;

    public Rect DisplayRect
    {
      get
      {
        return (Rect)GetValue(DisplayRectProperty);
      }
      // Only UpdateDisplayRect sets this, through the private key; outside code can only read it.
      private set
      {
        SetValue(DisplayRectPropertyKey, value);
      }
    }
    #endregion

    #endregion

    static Page()
    {
      // Makes WPF look up the default style keyed by the Page type.
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Page), new FrameworkPropertyMetadata(typeof(Page)));
    }
  }
}
