namespace Prism.Dravovex.Managers.Edges
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using Prism.Runtime.Base;
  using Prism.Runtime.Base.Exceptions;

  /// <summary>
  /// Handle on a host element from which the user drags out a new edge.
  /// </summary>
  public class DragOutIndicator : Control
  {
    private bool _isMouseDown;
    private EdgesManager _manager;
    private FrameworkElement _host;

    #region ctor

    static DragOutIndicator()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DragOutIndicator), new FrameworkPropertyMetadata(typeof(DragOutIndicator)));
    }

    /// <summary>
    /// NaN marks that no press is pending.
    /// </summary>
    private Point _mouseDownPoint = Points.NanPoint;

    internal DragOutIndicator(FrameworkElement host, EdgesManager manager)
    {
      _host = host;
      _manager = manager;
    }

    #endregion
    //---------------------------------------------------------------------------
    #region public EdgesManager Manager { get; }

    public EdgesManager Manager
    {
      get
      {
        return _manager;
      }
    } 

    #endregion
    //---------------------------------------------------------------------------
    #region public FrameworkElement Host { get; }

    public FrameworkElement Host
    {
      get
      {
        return _host;
      }
    }

    #endregion
    //---------------------------------------------------------------------------
    private void StartDragOut()
    {
      if (_manager == null || _host == null) { return; }

      // A new end point for the host is handed to the manager as the start of a dragged edge.
      _manager.AddDraggedEdge(EdgesManager.CreateEndPoint(_host));
    }
    //---------------------------------------------------------------------------
    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);

      // Leaving the handle while the button is held starts the drag. The flag is cleared first so
      // the drag starts only once.
      if (_isMouseDown)
      {
        _isMouseDown = false;

        _mouseDownPoint = Points.NanPoint;

        StartDragOut();
      }
      else
      {
        // This is need to account for very fast mouse moves when we leave the background of a host.
        // Since we funnel anything in PreviewMouseDown into MouseDown we eliminated the PreviewMouseDown
        // and the normal MouseMove again - and caused a problem where the user would press the mouse and quickly
        // move to the very edge of the element leaving, but releasing before we started a drag and forget about
        // any active state - also see the PreviewMouseDown below.
        EdgesManager.CheckForMouseLeaveDragOutHost(this);
      }
    }
    //---------------------------------------------------------------------------
    protected override void OnPreviewMouseMove(MouseEventArgs e)
    {
      base.OnPreviewMouseMove(e);

      // Any move after a left press starts the drag. The flag is cleared first, so only one edge
      // is created per press.
      if (_isMouseDown)
      {
        _isMouseDown = false;

        StartDragOut();
      }
    }
    //---------------------------------------------------------------------------
    protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
    {
      base.OnPreviewMouseUp(e);

      // Releasing the button cancels a pending drag.
      _isMouseDown = false;

      _mouseDownPoint = Points.NanPoint;
    }
    //---------------------------------------------------------------------------
    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
      base.OnMouseDown(e);

      // A press already handled elsewhere does not arm the drag.
      if (e.Handled) { return; }
      if (MouseTools.IsLeft(e))
      {
        _isMouseDown = true;
        _mouseDownPoint = e.GetPosition(this);
        // Marking the press handled stops it from routing further up the tree.
        e.Handled = true;
      }
    }
    //---------------------------------------------------------------------------
    protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
    {
      // we cannot handle the preview as this would eventually prevent the drag 
      // started in the actual MouseDown to happen.
      base.OnPreviewMouseDown(e);
    }
    //---------------------------------------------------------------------------
  }
}
