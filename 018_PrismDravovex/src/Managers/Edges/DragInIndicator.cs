/*
 * Marks an element as a drop target while a dragged edge hovers over it, with three read-only
 * dependency properties that only this assembly can set. When IsDragEdgeOver turns true and a
 * message is set, a 300 ms timer opens a styled tooltip next to the host. Turning it false cancels
 * that timer and closes the tooltip. The tooltip is created once and then reused.
 */
namespace Prism.Dravovex.Managers.Edges
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using Prism.Runtime.Base.Exceptions;
  using Controls;
  using Prism.Runtime.Base;

  public class DragInIndicator : Control
  {
    static DragInIndicator()
    {
      // Points the default style key at this type, so its look comes from the theme style for
      // DragInIndicator.
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DragInIndicator), new FrameworkPropertyMetadata(typeof(DragInIndicator)));
    }
    /// <summary>
    /// The key is private and the setters below are internal, so outside code can read these values
    /// but not set them.
    /// </summary>
    private static DependencyPropertyKey IsDragEdgeOverPropertyKey = DependencyProperty.RegisterReadOnly("IsDragEdgeOver", typeof(bool), typeof(DragInIndicator), new PropertyMetadata(false, new PropertyChangedCallback(DragInIndicator.IsDragEdgeOverChanged)));
    public static DependencyProperty IsDragEdgeOverProperty = IsDragEdgeOverPropertyKey.DependencyProperty;

    private static DependencyPropertyKey IsValidSinkPropertyKey = DependencyProperty.RegisterReadOnly("IsValidSink", typeof(bool), typeof(DragInIndicator), new PropertyMetadata(false));
    public static DependencyProperty IsValidSinkProperty = IsValidSinkPropertyKey.DependencyProperty;

    private static DependencyPropertyKey DragOverNotificationMessagePropertyKey = DependencyProperty.RegisterReadOnly("DragOverNotificationMessage", typeof(string), typeof(DragInIndicator), new PropertyMetadata(null));
    public static DependencyProperty DragOverNotificationMessageProperty = DragOverNotificationMessagePropertyKey.DependencyProperty;

    private EdgesManager _manager;
    private FrameworkElement _host;
    private ToolTip _cachedTooltip;

    private static void IsDragEdgeOverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      DragInIndicator indicator = d as DragInIndicator;

      // With no message, hovering changes nothing and no timer is started.
      if (string.IsNullOrEmpty(indicator.DragOverNotificationMessage))
      {
        return;
      }

      if ((bool)e.NewValue == true)
      {
        // The delay keeps a tooltip from flashing when an edge only passes over the element
        // briefly.
        TimeSpan delay = TimeSpan.FromMilliseconds(300);

        TimerServiceHandler handler = null;

        if (handler == null)
        {
          handler = (p) =>
          {

            // The style and content are fixed the first time the tooltip is built, using
            // IsValidSink and the message as they are at that moment.
            if (indicator._cachedTooltip == null)
            {
              indicator._cachedTooltip = new ToolTip();

              if (indicator.IsValidSink)
              {
                indicator._cachedTooltip.Style = Application.Current.Resources["triangledSuccessTooltip_style"] as Style;
              }
              else
              {
                indicator._cachedTooltip.Style = Application.Current.Resources["triangledErrorTooltip_style"] as Style;
              }
              indicator._cachedTooltip.Content = indicator.DragOverNotificationMessage;
            }

            // Placement is reapplied on every open, so the tooltip sits 12 units to the side of
            // the current host.
            indicator._cachedTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Custom;
            indicator._cachedTooltip.HorizontalOffset = 12d;
            indicator._cachedTooltip.PlacementTarget = indicator._host;
            Tools.ToolTipTools.RegisterCustom(indicator._cachedTooltip, Tools.ToolTipTools.CustomOrientations.Horizontal);
            indicator._cachedTooltip.IsOpen = true;
            return false;
          };

        }

        // The timer key is built from this instance's hash code, so the Kill call in the else
        // branch cancels exactly this pending open.
        TimerService.Run(delay, handler, indicator.GetHashCode() + "_tooltip");
      }
      else
      {
        // Stopping the timer first prevents a pending open from firing after the edge has already
        // left.
        TimerService.Kill(indicator.GetHashCode() + "_tooltip");
        if (indicator._cachedTooltip != null)
        {
          indicator._cachedTooltip.IsOpen = false;
        }

      }
    }

    /// <summary>
    /// Both references are kept as given. The manager is exposed through Manager.
    /// </summary>
    internal DragInIndicator(FrameworkElement host, EdgesManager manager)
    {
     _host = host;
      _manager = manager;
    }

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
    #region private bool IsValid { get; }

    private bool IsValid
    {
      get
      {
        return _manager != null && _host != null;
      }
    }

    #endregion
    //---------------------------------------------------------------------------
    #region public bool IsValidSink { get; internal set; }

    public bool IsValidSink
    {
      get
      {
        return (bool)this.GetValue(IsValidSinkProperty);
      }
      // Writing through the property key is the only way to change a read-only dependency
      // property.
      internal set
      {
        this.SetValue(IsValidSinkPropertyKey, value);
      }
    }
    #endregion
    //---------------------------------------------------------------------------
    #region public string DragOverNotificationMessage { get; }

    public string DragOverNotificationMessage
    {
      get
      {
        return GetValue(DragOverNotificationMessageProperty) as string;
      }
      internal set
      {
        this.SetValue(DragOverNotificationMessagePropertyKey, value);
      }
    }

    #endregion
    //---------------------------------------------------------------------------
    #region public bool IsDragEdgeOver { get; internal set; }
    public bool IsDragEdgeOver
    {
      get
      {
        return (bool)(this.GetValue(IsDragEdgeOverProperty));
      }
      internal set
      {
        this.SetValue(IsDragEdgeOverPropertyKey, value);
      }
    }
    #endregion
  }
}
