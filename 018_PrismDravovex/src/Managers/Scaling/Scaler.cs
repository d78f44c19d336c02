/*
 * Lets the user resize an element by dragging its edges or corners, through mouse and keyboard
 * handlers hooked onto a host element when its IsScalerHost attached property becomes true. While
 * idle, each preview mouse move finds the top-level IScalable under the host, asks it which edge
 * the pointer is on, and filters that into the current direction, which also picks the cursor. A
 * left press on such an edge starts a session: an optional overlay, a snap session and mouse
 * capture. Later moves compute a bounded, snapped rectangle and hand it to the scalable, and mouse
 * up, mouse leave, lost focus or Escape end the session.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Documents;
using System.Collections.Generic;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex.Managers.Content;
using Prism.Dravovex.Interfaces;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using Prism.Dravovex.Managers.Edges;
using System.Windows.Controls;
using Prism.Dravovex.Managers.Snapping;
using System.Windows.Controls.Primitives;

namespace Prism.Dravovex.Managers.Scaling
{
    public class Scaler : DependencyObject
    {
        /// <summary>
        /// True from OnScaleStart until OnScaleEnd; while set, every preview mouse move resizes
        /// instead of re-checking the edge under the pointer.
        /// </summary>
        private bool _scaling;
        /// <summary>
        /// Set once any step moves the rectangle's top-left corner, from dragging the top or left
        /// edge or from snapping; reset at both the start and the end of a session.
        /// </summary>
        private bool _relocated;
        /// <summary>
        /// Pointer position after the previous scaling step, in TransformRef coordinates; the
        /// overlay is given the movement since this point.
        /// </summary>
        private Point _lastScalePt;
        /// <summary>
        /// Pointer position at the press that started the session, set together with _lastScalePt.
        /// </summary>
        private Point _scaleStartPt;
        /// <summary>
        /// Edges being dragged, as combined flags; chosen on hover by FilterScaleRequest and left
        /// unchanged while a session runs.
        /// </summary>
        private ScaleType _currScale;
        /// <summary>
        /// The scalable element under the pointer, refreshed on each idle mouse move and cleared
        /// when none is found or the mouse leaves during a session.
        /// </summary>
        private FrameworkElement _owner;
        /// <summary>
        /// Element carrying IsScalerHost; the input handlers are attached to it and mouse capture
        /// goes to it.
        /// </summary>
        private FrameworkElement _host;
        /// <summary>
        /// Overlay shown during a session when ShowAdorner is true on the host, otherwise null.
        /// </summary>
        private ScaleAdorner _adorner;
        private AdornerLayer _adornerLayer;

        /// <summary>
        /// Read-only attached property holding the Scaler created for a host; only
        /// IsScalerHostChanged writes it, through this key.
        /// </summary>
        public static readonly DependencyPropertyKey AttachedScalerPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("AttachedScaler", typeof(Scaler), typeof(Scaler), new PropertyMetadata(null));

        public static readonly DependencyProperty AttachedScalerProperty =
            AttachedScalerPropertyKey.DependencyProperty; 
        
        public static readonly DependencyProperty IsProportionalResizeProperty =
            DependencyProperty.RegisterAttached("IsProportionalResize", typeof(Boolean), typeof(Scaler), new PropertyMetadata(false));

        /// <summary>
        /// Width-to-height ratio used by GetProportionalWidth and GetProportionalHeight, measured
        /// without the title strip of ITitled elements.
        /// </summary>
        public static readonly DependencyProperty ProportionalRatioProperty =
            DependencyProperty.RegisterAttached("ProportionalRatio", typeof(Double), typeof(Scaler), new PropertyMetadata(1.0));

        /// <summary>
        /// Per-axis switches read by FilterScaleRequest when choosing edges and again by
        /// GetScaledRectangle when applying them.
        /// </summary>
        public static readonly DependencyProperty AllowHorizontalScaleProperty =
            DependencyProperty.RegisterAttached("AllowHorizontalScale", typeof(Boolean), typeof(Scaler), new PropertyMetadata(true));

        public static readonly DependencyProperty AllowVerticalScaleProperty =
            DependencyProperty.RegisterAttached("AllowVerticalScale", typeof(Boolean), typeof(Scaler), new PropertyMetadata(true));  

        /// <summary>
        /// Set on the owner being resized, not on the host, for the length of a session.
        /// </summary>
        public static readonly DependencyPropertyKey IsScalingPropertyKey = 
            DependencyProperty.RegisterAttachedReadOnly("IsScaling", typeof(Boolean), typeof(Scaler), new PropertyMetadata(false));

        public static readonly DependencyProperty IsScalingProperty =
            IsScalingPropertyKey.DependencyProperty; 

        /// <summary>
        /// Setting this true on an element creates a Scaler for it and hooks its input handlers;
        /// setting it false unhooks them and clears AttachedScaler.
        /// </summary>
        public static DependencyProperty IsScalerHostProperty = DependencyProperty.RegisterAttached(
            "IsScalerHost", 
            typeof (Boolean), 
            typeof (Scaler), 
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(IsScalerHostChanged)));

        /// <summary>
        /// Read on the host at session start to decide whether the overlay is created.
        /// </summary>
        public static DependencyProperty ShowAdornerProperty =
            DependencyProperty.RegisterAttached("ShowAdorner", typeof(Boolean), typeof(Scaler), new PropertyMetadata(true));

        public static readonly RoutedEvent ScaleStartedEvent =
            EventManager.RegisterRoutedEvent("ScaleStarted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Scaler));

        public static readonly RoutedEvent ScaledEvent =
            EventManager.RegisterRoutedEvent("Scaled", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Scaler));

        public static readonly RoutedEvent ScaleEndedEvent =
            EventManager.RegisterRoutedEvent("ScaleEnded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Scaler));

        public static Scaler GetAttachedScaler(DependencyObject d)
        {
            if (d == null)
                return null;
            return d.GetValue(Scaler.AttachedScalerProperty) as Scaler; 
        }

        public static bool GetIsProportionalResize(DependencyObject d)
        {
            if (d == null)
                return false;
            return (bool)d.GetValue(IsProportionalResizeProperty); 
        }

        public static void SetIsProportionalResize(DependencyObject d, bool value)
        {
            if (d == null)
                return;
            d.SetValue(IsProportionalResizeProperty, value);
        }

        public static double GetProportionalRatio(DependencyObject d)
        {
            if (d == null)
                return 1;
            return (double)d.GetValue(ProportionalRatioProperty);
        }

        public static void SetProportionalRatio(DependencyObject d, double value)
        {
            if (d == null)
                return;
            d.SetValue(ProportionalRatioProperty, value);
        }

        /// <summary>
        /// A null element reports the axis as not allowed, although the registered default is true.
        /// </summary>
        public static bool GetAllowHorizontalScale(DependencyObject d)
        {
            if (d == null)
                return false;
            return (bool)d.GetValue(AllowHorizontalScaleProperty);
        }

        public static void SetAllowHorizontalScale(DependencyObject d, bool value)
        {
            if (d == null)
                return;
            d.SetValue(AllowHorizontalScaleProperty, value);
        }

        public static bool GetAllowVerticalScale(DependencyObject d)
        {
            if (d == null)
                return false;
            return (bool)d.GetValue(AllowVerticalScaleProperty);
        }

        public static void SetAllowVerticalScale(DependencyObject d, bool value)
        {
            if (d == null)
                return;
            d.SetValue(AllowVerticalScaleProperty, value);
        }

        public static bool GetIsScaling(DependencyObject d)
        {
            if (d == null)
                return false;
            return (bool)d.GetValue(IsScalingProperty);
        }

        /// <summary>
        /// Private so that only a scaler changes IsScaling; it writes through the read-only key.
        /// </summary>
        private static void SetIsScaling(DependencyObject d, bool value)
        {
            if (d == null)
                return;
            d.SetValue(IsScalingPropertyKey, value);
        }
        
        private static void IsScalerHostChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        { 
            Scaler scaler = null; 
            FrameworkElement fe = d as FrameworkElement;
            // Any scaler from an earlier value is unhooked first, so toggling the property never
            // leaves two sets of handlers on the element.
            scaler = GetAttachedScaler(fe); 

            if (scaler != null)
            {
                // Removal matches the delegates added below because delegates built on the same
                // instance and method compare equal.
                fe.RemoveHandler(UIElement.LostFocusEvent, new RoutedEventHandler(scaler.Host_LostFocus));
                fe.RemoveHandler(UIElement.MouseLeaveEvent, new MouseEventHandler(scaler.Host_MouseLeave)); 
                fe.RemoveHandler(UIElement.PreviewMouseMoveEvent, new MouseEventHandler(scaler.Host_PreviewMouseMove));
                fe.RemoveHandler(UIElement.PreviewMouseUpEvent, new MouseButtonEventHandler(scaler.Host_PreviewMouseUp));
                fe.RemoveHandler(UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(scaler.Host_PreviewMouseDown));
                fe.RemoveHandler(UIElement.QueryCursorEvent, new QueryCursorEventHandler(scaler.HandleQueryCursor));
                fe.RemoveHandler(UIElement.KeyDownEvent, new KeyEventHandler(scaler.PreviewKeyDown));
                scaler = null;
            }
            if ((bool)(e.NewValue))
            {
                scaler = new Scaler(fe); 

                // Passing true also delivers events already handled elsewhere, so a session still
                // ends on focus loss, mouse leave, mouse up or a key press another handler
                // consumed; move, press and cursor queries are skipped once handled.
                fe.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler(scaler.Host_LostFocus), true);
                fe.AddHandler(UIElement.MouseLeaveEvent, new MouseEventHandler(scaler.Host_MouseLeave), true); 
                fe.AddHandler(UIElement.PreviewMouseMoveEvent, new MouseEventHandler(scaler.Host_PreviewMouseMove), false);
                fe.AddHandler(UIElement.PreviewMouseUpEvent, new MouseButtonEventHandler(scaler.Host_PreviewMouseUp), true);
                fe.AddHandler(UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(scaler.Host_PreviewMouseDown), false);
                fe.AddHandler(UIElement.QueryCursorEvent, new QueryCursorEventHandler(scaler.HandleQueryCursor), false);
                fe.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(scaler.PreviewKeyDown), true);
            }
            // Stores the new scaler, or null when the value became false, so the next change finds
            // and unhooks it.
            fe.SetValue(AttachedScalerPropertyKey, scaler);
        }

        public static bool GetIsScalerHost(DependencyObject d)
        {
            if (d == null)
                return false;
            return (bool)d.GetValue(IsScalerHostProperty);
        }

        /// <summary>
        /// Determines whether the element is a scaler host.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="value"></param>
        public static void SetIsScalerHost(DependencyObject d, bool value)
        {
            if (d == null)
                return;
            d.SetValue(IsScalerHostProperty, value);
        }

        public static bool GetShowAdorner(DependencyObject d)
        {
            if (d == null)
                return false;
            return (bool)d.GetValue(ShowAdornerProperty);
        }

        public static void SetShowAdorner(DependencyObject d, bool value)
        {
            if (d == null)
                return;
            d.SetValue(ShowAdornerProperty, value);
        }

        /// <summary>
        /// Instances come from IsScalerHostChanged, which binds one scaler to one host.
        /// </summary>
        protected Scaler(FrameworkElement host)
        {
            _host = host;
        }        

        public bool AllowScaling
        {
            get
            {
                FrameworkElement fe = _owner;
                if (fe == null)
                    return false;
                return (fe.MinWidth != 0 || fe.MinHeight != 0) || (fe.MaxWidth != 0 || fe.MaxHeight != 0) || (fe.ActualWidth != fe.MinWidth || fe.ActualHeight != fe.MinHeight) || (fe.ActualWidth != fe.MaxWidth || fe.ActualHeight != fe.MaxHeight);
            }
        }

        public IScalable OwnerAsIScalable
        {
            get
            {
                return _owner as IScalable;
            }
        }

        public FrameworkElement Owner
        {
            get
            {
                return _owner;
            }
        }

        public UIElement Host
        {
            get
            {
                return _host;
            }
        }

        /// <summary>
        /// Gets the current scale direction.
        /// </summary>
        public ScaleType CurrentScale
        {
            get
            {
                return _currScale;
            }
        }

        /// <summary>
        /// Still readable inside ScaleEnd handlers, because OnScaleEnd clears it only after raising
        /// the event.
        /// </summary>
        public bool Relocated
        {
            get
            {
                return _relocated;
            }
        }

        public bool IsScaling
        {
            get
            {
                return _scaling;
            }
        }

        public UIElement AdornerRef
        {
            get
            {
                UIElement element = _host.GetValue(DependencyProperties.AdornerRefProperty) as UIElement;
                if (element == null)
                    element = Host;
                return element;
            }
        }

        /// <summary>
        /// Pointer positions during a session are read relative to this element: the host's
        /// TransformRef value when it is a UIElement, else the host itself.
        /// </summary>
        public UIElement TransformRef
        {
            get
            {
                UIElement element = _host.GetValue(DependencyProperties.TransformRefProperty) as UIElement;
                if (element == null)
                    element = Host;
                return element;
            }
        }

        public AdornerLayer AdornerLayer
        {
            get
            {
                // Looked up from the host on first use and kept in _adornerLayer for later calls.
                if (_adornerLayer == null)
                    _adornerLayer = Adorners.GetAdornerLayer(_host);
                return _adornerLayer;
            }
        }

        private void DoScale()
        {
            // Proportional resize needs both axes free; otherwise an InvalidOperationException
            // ends the step before any change.
            if (GetIsProportionalResize(_owner))
            {
                if (!GetAllowHorizontalScale(_owner) || !GetAllowVerticalScale(_owner))
                    throw new InvalidOperationException("Cannot perform proportional resize when vertical/ horizontal scaling not allowed!");
            }

            // Bounds is read fresh each step, so each new rectangle comes from the scalable's
            // current bounds and the absolute pointer position rather than from summed deltas.
            Rect bounds = OwnerAsIScalable.Bounds;
            Point p = MouseTools.GetPosition(TransformRef);

            Rect r = GetScaledRectangle(bounds, p);
            // The scalable is notified, the overlay refitted and edges invalidated only when the
            // rectangle actually changed; the overlay gets the pointer movement since the previous
            // step.
            if (!r.Equals(bounds))
            {
                OwnerAsIScalable.OnScaled(r);
                if (_adorner != null)
                {
                    _adorner.Child.FitTo(r.Size, Points.Subtract(p, _lastScalePt));
                }
                r.Size = OwnerAsIScalable.Size;
                EdgesManager.TryInvalidate(this.Owner);
            }
            // Updated even when nothing changed, so the next step's movement is measured from
            // here.
            _lastScalePt = p;
        }

        /// <summary>
        /// Returns the size of the specified element while making sure that the new size is within Min/ Max boundaries.
        /// </summary>
        /// <param name="rec">Current rectangle.</param>
        /// <param name="pt">Current mouse point.</param>
        /// <returns></returns>
        private Rect GetScaledRectangle(Rect rec, Point pt)
        {
            // Limits come from the owner's Min and Max sizes; under proportional resize an ITitled
            // owner's heights include TitleHeight.
            Size min = GetMinSize(this.Owner);
            Size max = GetMaxSize(this.Owner);

            ScaleType processedType = ScaleType.None; 
            Rect r = new Rect(rec.Location, rec.Size);  

            // Under proportional resize no edge is applied here and processedType stays None, so
            // the rectangle only changes if the snapper changes it.
            if (!GetIsProportionalResize(_owner))
            {
                #region radius: Height

                // Top wins over Bottom when both are set, and Left over Right below. Dragging the
                // top keeps the bottom fixed: with Top 100, Height 50 and pointer Y 90 the height
                // becomes (50 + 100) - 90 = 60 and Y moves up by 10 to 90.
                if (((_currScale & ScaleType.Top) != 0) && (GetAllowVerticalScale(_owner)))
                {
                    r.Height = FitInBounds(min.Height, max.Height, (rec.Height + rec.Top) - pt.Y);
                    r.Y -= (r.Height - rec.Height);
                    processedType |= ScaleType.Top;
                }
                else if (((_currScale & ScaleType.Bottom) != 0) && (GetAllowVerticalScale(_owner)))
                {
                    // Dragging the bottom keeps Y: with Bottom 150, Height 50 and pointer Y 170
                    // the height becomes 170 - 150 + 50 = 70.
                    r.Height = FitInBounds(min.Height, max.Height, pt.Y - rec.Bottom + rec.Height);
                    processedType |= ScaleType.Bottom; 
                }

                #endregion

                #region radius: Width

                if (((_currScale & ScaleType.Left) != 0) && (GetAllowHorizontalScale(_owner)))
                {
                    // Mirrors the Top case on the horizontal axis: the right edge stays put and X
                    // shifts by the width change after FitInBounds has clamped it.
                    r.Width = FitInBounds(min.Width, max.Width, (rec.Width + rec.Left) - pt.X);
                    r.X -= (r.Width - rec.Width);
                    processedType |= ScaleType.Left;
                } 
                else if (((_currScale & ScaleType.Right) != 0) && (GetAllowHorizontalScale(_owner)))
                {
                    r.Width = FitInBounds(min.Width, max.Width, pt.X - rec.Right + rec.Width);
                    processedType |= ScaleType.Right; 
                }
                #endregion
            }

            // The edges actually applied are cast to SnapType so the snapper knows which sides
            // moved; the snapper may return an adjusted rectangle.
            r = Snapper.TryUpdateSnapSession(_host, r, (SnapType)processedType);
 
            // Accumulates over the session: once X or Y differs from the incoming bounds it stays
            // true until the next start or end.
            _relocated |= ((r.Y != rec.Y) || (r.X != rec.X));

            return r;
        }

        private static Size GetMinSize(FrameworkElement element)
        {
            // A null element yields Size.Empty, whose infinite components FitInBounds turns into
            // no limit at all.
            Size size = Size.Empty; 
            if (element == null)
                return size; 
            size = new Size(element.MinWidth, element.MinHeight);
            // Only under proportional resize is TitleHeight added, matching the title offset that
            // GetProportionalWidth and GetProportionalHeight apply.
            if (GetIsProportionalResize(element))
            { 
                if (element is Prism.Dravovex.Interfaces.ITitled)
                    size = new Size(size.Width, size.Height + (element as Prism.Dravovex.Interfaces.ITitled).TitleHeight); 
            }
            return size;
        }

        private static Size GetMaxSize(FrameworkElement element)
        {
            Size size = Size.Empty; 
            if (element == null)
                return size;
            size = new Size(element.MaxWidth, element.MaxHeight);
            if (GetIsProportionalResize(element))
            {
                if (element is Prism.Dravovex.Interfaces.ITitled)
                    size = new Size(size.Width, size.Height + (element as Prism.Dravovex.Interfaces.ITitled).TitleHeight);
            }
            return size;
        }

        /// <summary>
        /// Treats 0 and infinity as no limit, applies the maximum before the minimum so the minimum
        /// wins if they cross, then floors at 0 and rounds. For min 20, max infinity and 12.4 the
        /// value is raised to 20; for min 0, max 0 and -5.6 neither limit applies and 0 is
        /// returned.
        /// </summary>
        private static double FitInBounds(double minValue, double maxValue, double currValue)
        {
            if (Double.IsInfinity(maxValue)) maxValue = Double.MaxValue;
            if (Double.IsInfinity(minValue)) minValue = 0;

            if (maxValue != 0) currValue = Math.Min(currValue, maxValue); 
            if (minValue != 0) currValue = Math.Max(minValue, currValue);  
            
            return Math.Round(Math.Max((double)0, currValue));
        }

        /// <summary>
        /// Clamps each dimension of currsize with FitInBounds against the element's own limits.
        /// </summary>
        private static Size GetScaleSize(FrameworkElement element, Size currsize)
        {
            Size min = GetMinSize(element);
            Size max = GetMaxSize(element);

            return new Size(
                FitInBounds(min.Width, max.Width, currsize.Width),
                FitInBounds(min.Height, max.Height, currsize.Height));
        }

        /// <summary>
        /// Gets the proportional relative sizes that maintains the scalables height to width ratio.
        /// </summary>
        /// <param name="scalable">The scalable to use.</param> 
        /// <param name="height">The selected height.</param>
        /// <returns></returns>
        public static double GetProportionalWidth(FrameworkElement scalable, double height)
        {
            PrismNullArgumentException.VerifyNotNull(scalable, "scalable");

            // The title strip is removed before the ratio applies: with ratio 2, TitleHeight 20
            // and height 120 the width is (120 - 20) * 2 = 200.
            if (scalable is Prism.Dravovex.Interfaces.ITitled)
                height = height - (scalable as Prism.Dravovex.Interfaces.ITitled).TitleHeight;

            return height * GetProportionalRatio(scalable);
        }

        /// <summary>
        /// Gets the proportional relative sizes that maintains the scalables height to width ratio.
        /// </summary>
        /// <param name="scalable">The scalable to use.</param>
        /// <param name="width">The selected width.</param>
        /// <returns></returns>
        public static double GetProportionalHeight(FrameworkElement scalable, double width)
        {
            PrismNullArgumentException.VerifyNotNull(scalable, "scalable");

            // Inverse of GetProportionalWidth: width 200 with ratio 2 gives 100, and adding
            // TitleHeight 20 gives 120.
            double height = width / GetProportionalRatio(scalable);
            if (scalable is Prism.Dravovex.Interfaces.ITitled)
                height = height + (scalable as Prism.Dravovex.Interfaces.ITitled).TitleHeight;

            return height;
        }

        /// <summary>
        /// Raised when the user attempts to scale.
        /// </summary> 
        public event MouseEventHandler Scaling;

        /// <summary>
        /// Raised when scaling has ended.
        /// </summary> 
        public event EventHandler ScaleEnd;

        /// <summary>
        /// Raised when scaling has begun.
        /// </summary>
        public event ScaleEventHandler ScaleStart;

        private void OnScaling(MouseEventArgs e)
        {
            // The resize is applied before Scaling is raised, so handlers see the scalable's new
            // size.
            DoScale();

            if (Scaling != null)
                Scaling(this, e);
        }

        /// <summary>
        /// Removes the overlay, releases mouse capture and ends the snap session before ScaleEnd is
        /// raised, so handlers see the state after the resize; Relocated is cleared after them.
        /// </summary>
        private void OnScaleEnd()
        {
            SetIsScaling(_owner, false);

            if (_adorner != null)
            {
                this.AdornerLayer.Remove(_adorner);
                _adorner = null;
            }
            _scaling = false; 
            Mouse.Capture(null); 

            Snapper.TryEndSnapSession(this._host);

            if (ScaleEnd != null)
                ScaleEnd(this, EventArgs.Empty);
            _relocated = false;
        }

        private void OnScaleStart()
        {
            _relocated = false;
            _scaling = true;

            ScaleArgs sa = new ScaleArgs(_currScale);

            if (GetShowAdorner(_host))
            {
                // The overlay starts at the owner's Width and Height with no movement, showing the
                // size before any drag.
                _adorner = new ScaleAdorner(_owner);
                _adorner.Child.FitTo(new Size(this._owner.Width, this._owner.Height), Points.Empty);
                this.AdornerLayer.Add(_adorner);
            }

            // The snap session gets the scalable and its min and max sizes; GetScaledRectangle
            // updates it on each step and OnScaleEnd ends it.
            Snapper.TryStartSnapSession(this._host, new ResizeSnaps(OwnerAsIScalable, Rect.Empty, GetMinSize(_owner), GetMaxSize(_owner)), null);

            SetIsScaling(_owner, true);
            // Capturing to the host keeps move and up events reaching the host's handlers while
            // the pointer is outside it.
            Mouse.Capture(_host);
             
            // Raised last, after IsScaling is set and capture is taken; the sender is the scalable
            // rather than this scaler.
            if (ScaleStart != null)
                ScaleStart(this.OwnerAsIScalable, sa); 
        }      

        private void HandleQueryCursor(object sender, QueryCursorEventArgs e)
        {
            // Bottom-right and top-left map to SizeNWSE, bottom-left and top-right to SizeNESW, a
            // lone vertical edge to SizeNS and a lone horizontal edge to SizeWE; with no direction
            // the event stays unhandled so other handlers choose the cursor.
            Cursor cursor = null;
            if ((_currScale & ScaleType.Bottom) == ScaleType.Bottom)
            {
                if ((_currScale & ScaleType.Left) == ScaleType.Left)
                    cursor = Cursors.SizeNESW;  
                else if ((_currScale & ScaleType.Right) == ScaleType.Right)
                    cursor = Cursors.SizeNWSE;  
                else cursor = Cursors.SizeNS;
            }
            else if ((_currScale & ScaleType.Top) == ScaleType.Top)
            {
                if ((_currScale & ScaleType.Left) == ScaleType.Left)
                    cursor = Cursors.SizeNWSE; 
                else if ((_currScale & ScaleType.Right) == ScaleType.Right)
                    cursor = Cursors.SizeNESW;
                else cursor = Cursors.SizeNS;
            }
            else if ((_currScale & ScaleType.Left) == ScaleType.Left)
                cursor = Cursors.SizeWE;
            else if ((_currScale & ScaleType.Right) == ScaleType.Right)
                cursor = Cursors.SizeWE;
            if (cursor != null)
            {
                e.Cursor = cursor;
                e.Handled = true;
            }
        }

        #region event handlers

        private void Host_MouseLeave(object sender, MouseEventArgs e)
        {
            // Only a leave during a session does anything; unlike the other end paths it also
            // forgets the owner and direction, so a new press needs a fresh hover first.
            if (!this._scaling)
                return;

            this.OnScaleEnd();
            this._owner = null;
            this._currScale = ScaleType.None;
        }

       
        private void Host_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!_scaling)
                return;

            OnScaleEnd();   
        }

        private void PreviewKeyDown(object sender, KeyboardEventArgs e)
        {
            // Hooked to KeyDown; Escape ends the session but keeps the size reached so far, since
            // OnScaleEnd restores nothing.
            if (!_scaling)
                return;
            if (!Keyboard.IsKeyDown(Key.Escape))
                return;

            OnScaleEnd(); 
        }

        private void Host_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!_scaling)
                return;

            OnScaleEnd(); 
        }

        private void Host_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        { 
            // A session starts only for an unhandled left press while the last mouse move left an
            // owner and a direction.
            if (e.Handled)
                return;

            if (_owner == null)
                return;

            if (this._currScale == ScaleType.None)
                return; 

            if ((!MouseTools.IsLeft(e)))
                return;
            // Both points are set before OnScaleStart so the first scaling step measures its
            // movement from the press.
            _lastScalePt = _scaleStartPt = MouseTools.GetPosition(TransformRef);

            OnScaleStart(); 

            // Marked handled so other handlers of the press don't also act on it.
            e.Handled = true; 
        }
 
        private void HandleScaleFromMouseMovement(MouseEventArgs e)
        {
            OnScaling(e); 
            e.Handled = true;  
        }
        
        private void Host_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Handled)
                return; 

            // During a session every move resizes and nothing is re-evaluated, so the direction
            // stays the one picked on hover.
            if (_scaling)
            {
                HandleScaleFromMouseMovement(e);
                return; 
            }  

            // Outside a session the pointer is tested against the top-level scalable under the
            // host; with none, or one that isn't a FrameworkElement, all state resets and an arrow
            // replaces any resize cursor.
            IScalable scalable = ContentManager .TryGetTopLevel(this._host); 
            bool isDragging = false;
            if ((isDragging) || (scalable == null) || (scalable is FrameworkElement == false))
            {
                if (_currScale != ScaleType.None)
                {
                    Mouse.PrimaryDevice.SetCursor(Cursors.Arrow);
                }
                _currScale = ScaleType.None;
                _relocated = false;
                _scaling = false;
                _owner = null;
                return;
            }

            _owner = scalable as FrameworkElement;

            // The scalable reports which edge the pointer, in its own coordinates, is on;
            // FilterScaleRequest then drops edges that can't move.
            ScaleType scaleType = scalable.GetCurrentScale(e.GetPosition(_owner)); 
            FilterScaleRequest(scaleType, scalable); 

            if (_currScale != ScaleType.None)
            {
                // handles the event preemptively so that other
                // managers don't mess with the preview mouse down 
                // we've been handed off to.
                e.Handled = true; 
            }
        }

       
        private void FilterScaleRequest(ScaleType requestedScale, IScalable element)
        {
            // Reset first, so an unusable request leaves no direction and the cursor and press
            // handlers then do nothing.
            _currScale = ScaleType.None;
            if (requestedScale == ScaleType.None)
                return;   

            FrameworkElement fe = element as FrameworkElement;

            Size currsize = new Size(fe.Width, fe.Height);
            Size maxsize = new Size(fe.MaxWidth, fe.MaxHeight);
            Size minsize = new Size(fe.MinWidth, fe.MinHeight); 

            #region radius: Height

            if ((requestedScale & ScaleType.Bottom) == ScaleType.Bottom)
            {
                // An axis counts as movable unless its current, minimum and maximum sizes are all
                // equal.
                if ((currsize.Height != maxsize.Height) || (currsize.Height != minsize.Height))
                {
                    if (GetAllowVerticalScale(fe))
                    {
                        // Vertical edges are checked first and return, so a corner yields at most
                        // one vertical and one horizontal flag; bottom-left keeps Left under
                        // proportional resize, while bottom-right and both top corners drop their
                        // horizontal flag then.
                        if ((requestedScale & ScaleType.Left) == ScaleType.Left)
                        {
                            if ((currsize.Width != maxsize.Width) || (currsize.Width != minsize.Width))
                                _currScale |= ScaleType.Left;
                        }
                        else if ((requestedScale & ScaleType.Right) == ScaleType.Right)
                        {
                            if ((currsize.Width != maxsize.Width) || (currsize.Width != minsize.Width))
                            {
                                if (!GetIsProportionalResize(fe))
                                    _currScale |= ScaleType.Right;
                            }
                        }
                        _currScale |= ScaleType.Bottom;
                        return;
                    }
                }
            }
            if ((requestedScale & ScaleType.Top) == ScaleType.Top)
            {
                if ((currsize.Height != maxsize.Height) || (currsize.Height != minsize.Height))
                {
                    if (GetAllowVerticalScale(fe))
                    {
                        if ((requestedScale & ScaleType.Left) == ScaleType.Left)
                        {
                            if ((currsize.Width != maxsize.Width) || (currsize.Width != minsize.Width))
                            {
                                if (!GetIsProportionalResize(fe))
                                    _currScale |= ScaleType.Left;
                            }
                        }
                        else if ((requestedScale & ScaleType.Right) == ScaleType.Right)
                        {
                            if ((currsize.Width != maxsize.Width) || (currsize.Width != minsize.Width))
                            {
                                if (!GetIsProportionalResize(fe))
                                    _currScale |= ScaleType.Right;
                            }
                        }
                        _currScale |= ScaleType.Top;
                        return;
                    }
                }
            }
            #endregion

            #region radius: Width

            // Reached only when no vertical edge was accepted; for example Bottom and Right with
            // vertical scaling off falls through here and yields Right alone.
            if ((requestedScale & ScaleType.Left) == ScaleType.Left)
            {
                if ((currsize.Width != maxsize.Width) || (currsize.Width != minsize.Width))
                {
                    if (GetAllowHorizontalScale(fe))
                    {
                        _currScale |= ScaleType.Left;
                        return;
                    }
                }
            }
            if ((requestedScale & ScaleType.Right) == ScaleType.Right)
            {
                if ((currsize.Width != maxsize.Width) || (currsize.Width != minsize.Width))
                {
                    if (GetAllowHorizontalScale(fe))
                    {
                        _currScale |= ScaleType.Right;
                    }
                }
            }
            #endregion
        }
     

        #endregion
    }
}
