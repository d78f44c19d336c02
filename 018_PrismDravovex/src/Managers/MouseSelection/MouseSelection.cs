/*
 * Turns a host element into a rubber-band area selector. Setting the attached IsMouseSelectionHost
 * flag to true creates a MouseSelection for that element, hooks its preview mouse handlers and
 * stores the instance in a read-only attached property. A mouse down over a page or canvas
 * captures the mouse, unless a KineticScroll behaviour claims it or the hit test meets a Root.
 * Moves then update the current corner, shown through an adorner. On mouse up, a large enough
 * rectangle is hit-tested through the host's ContentManager, and the result is added to or
 * replaces the host's Selections depending on Ctrl. Release or leaving the host ends the
 * selection, removes the adorner and resets both corners to NaN.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Managers.Content;
using Prism.Dravovex.Managers.Selection;
using Prism.Dravovex.WpfCanvas;
namespace Prism.Dravovex.Managers.MouseSelection
{
    public class MouseSelection : DependencyObject
    {
        /// <summary>
        /// Read-only key, so the instance can only be set through this key; the host-flag change
        /// handler is where it is written.
        /// </summary>
        public static readonly DependencyPropertyKey AttachedMouseSelectionPropertyKey =
         DependencyProperty.RegisterAttachedReadOnly("AttachedMouseSelection",
         typeof(MouseSelection), typeof(MouseSelection), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty AttachedMouseSelectionProperty =
          AttachedMouseSelectionPropertyKey.DependencyProperty;

        /// <summary>
        /// Returns null for a null element or when no instance is attached.
        /// </summary>
        public static MouseSelection GetAttachedMouseSelection(DependencyObject d)
        {
            if (d == null) return null;
            return d.GetValue(AttachedMouseSelectionProperty) as MouseSelection;
        }

        public static DependencyProperty IsMouseSelectionHostProperty =
            DependencyProperty.RegisterAttached("IsMouseSelectionHost", 
                                                typeof(bool),
                                                typeof(MouseSelection), 
                                                new FrameworkPropertyMetadata(false, IsSelectionsHostChanged));

        /// <summary>
        /// Runs on every change of the host flag: detaches any existing instance's handlers,
        /// creates and attaches a fresh instance only when the new value is true, then stores that
        /// instance or null.
        /// </summary>
        static void IsSelectionsHostChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MouseSelection cm = null;
            var host = d as FrameworkElement;
            cm = GetAttachedMouseSelection(host);
            if (cm != null)
            {
                // A new delegate still removes the earlier one, because delegates with the same
                // target and method compare equal.
                host.RemoveHandler(UIElement.MouseLeaveEvent, new MouseEventHandler(cm.Host_MouseLeave));
                host.RemoveHandler(UIElement.PreviewMouseMoveEvent, new MouseEventHandler(cm.Host_PreviewMouseMove));
                host.RemoveHandler(UIElement.PreviewMouseUpEvent, new MouseButtonEventHandler(cm.Host_PreviewMouseUp));
                host.RemoveHandler(UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(cm.Host_PreviewMouseDown));
                // Cleared so that a false new value stores null below and the old instance is
                // dropped.
                cm = null;
            }

            if ((bool)e.NewValue)
            {
                cm = new MouseSelection(host);
                host.AddHandler(UIElement.MouseLeaveEvent, new MouseEventHandler(cm.Host_MouseLeave));
                host.AddHandler(UIElement.PreviewMouseMoveEvent,new MouseEventHandler(cm.Host_PreviewMouseMove));
                host.AddHandler(UIElement.PreviewMouseUpEvent, new MouseButtonEventHandler(cm.Host_PreviewMouseUp));
                host.AddHandler(UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(cm.Host_PreviewMouseDown));
            }
            // Written through the key because the property is read-only to everyone else.
            host.SetValue(AttachedMouseSelectionPropertyKey, cm);
        }

        public static bool GetIsMouseSelectionHost(DependencyObject d)
        {
            if (d == null) return false;
            return (bool)d.GetValue(IsMouseSelectionHostProperty);
        }

        public static void SetIsMouseSelectionHost(DependencyObject d, bool value)
        {
            if (d == null) return;
            d.SetValue(IsMouseSelectionHostProperty, value);
        }



        #region Members

        /// <summary>
        /// A drag must span at least 2 units on both axes to count, e.g. down (10,10) and current
        /// (11,40) spans 1 on X, so no hit test is run.
        /// </summary>
        private const int SelectionMinSize = 2;

        private FrameworkElement _host;
        /// <summary>
        /// NaN corners mean no selection is in progress; EndSelection restores them.
        /// </summary>
        Point _downPoint = Points.NanPoint;
        Point _currPoint = Points.NanPoint;

        private AdornerLayer _adornerLayer = null;
        private bool _active = false;
        MouseSelectionAdorner _adorner;

        #endregion

        #region Constructors

        protected MouseSelection(FrameworkElement host)
        {
            _host = host;
        }

        #endregion

        #region Props

        public UIElement Host
        {
            get
            {
                return _host;
            }
        }
        /// <summary>
        /// Element the adorner is built on, falling back to the host when the attached AdornerRef
        /// value is unset.
        /// </summary>
        public UIElement AdornerRef
        {
            get
            {
                var adornerRef = (_host.GetValue(DependencyProperties.AdornerRefProperty) as UIElement);
                if (adornerRef == null)
                    adornerRef = Host;
                return adornerRef;
            }
        }
        /// <summary>
        /// Element whose coordinate space all points and Bounds use, falling back to the host; the
        /// ContentManager hit test receives Bounds in this space.
        /// </summary>
        public UIElement TransformRef
        {
            get
            {
                var ret = (_host.GetValue(DependencyProperties.TransformRefProperty) as UIElement);
                if (ret == null)
                    ret = Host;
                return ret;
            }
        }
        /// <summary>
        /// Any comparison with NaN is false, so with no selection in progress this reports false.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return System.Math.Abs(_currPoint.X - _downPoint.X) < SelectionMinSize ||
                       System.Math.Abs(_currPoint.Y - _downPoint.Y) < SelectionMinSize;
            }
        }

        public bool SelectionActive
        {
            get
            {
                return _active;
            }
        }

        /// <summary>
        /// Normalises the corners so a drag in any direction gives a non-negative size, e.g. down
        /// (50,30) and current (20,80) give Rect(20,30,30,50).
        /// </summary>
        public Rect Bounds
        {
            get
            {
                var x = System.Math.Min(_currPoint.X, _downPoint.X);
                var y = System.Math.Min(_currPoint.Y, _downPoint.Y);
                var width = System.Math.Abs(_currPoint.X - _downPoint.X);
                var height = System.Math.Abs(_currPoint.Y - _downPoint.Y);
                return new Rect(x, y, width, height);
            }
        }

        /// <summary>
        /// Looked up on the host, not on AdornerRef, and cached once a non-null layer is found.
        /// </summary>
        public AdornerLayer AdornerLayer
        {
            get
            {
                if (_adornerLayer == null)
                {
                    _adornerLayer = Adorners.GetAdornerLayer(_host);
                }
                return _adornerLayer;
            }
        }

        #endregion

        #region Interface

        /// <summary>
        /// Rounds to whole units, marks the selection active and adds the adorner, then puts both
        /// corners on the same point so the rectangle starts empty.
        /// </summary>
        public void StartSelection(Point p)
        {
            p = p.Round();
            _active = true;
            _adorner = new MouseSelectionAdorner(AdornerRef, this);
            AdornerLayer.Add(_adorner);
            _currPoint.X = _downPoint.X = p.X;
            _currPoint.Y = _downPoint.Y = p.Y;
        }

        /// <summary>
        /// Assumes StartSelection has created the adorner; only the move handler calls it, and only
        /// while active. InvalidateVisual redraws the adorner.
        /// </summary>
        internal void UpdateSelection(Point p)
        {
            p = p.Round();
            _currPoint = p;
            _adorner.InvalidateVisual();
        }

        /// <summary>
        /// Releases capture, removes the adorner and clears state. It can run with no selection in
        /// progress, since the null check skips adorner removal.
        /// </summary>
        public void EndSelection()
        {
            _host.ReleaseMouseCapture();
            if (_adorner != null)
            {
                AdornerLayer.Remove(_adorner);
                _adorner = null;
            }
            _active = false;
            _downPoint = Points.NanPoint;
            _currPoint = Points.NanPoint;
        }

        /// <summary>
        /// Clears both corners without touching the adorner, capture or active flag.
        /// </summary>
        private void ResetPoints()
        {
            _downPoint = Points.NanPoint;
            _currPoint = Points.NanPoint;
        }

        /// <summary>
        /// Leaving the host cancels an active selection without applying it.
        /// </summary>
        private void Host_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!_active)
                return;

            EndSelection();
        }

        /// <summary>
        /// Applies the rectangle only when it is large enough and the host has both Selections and
        /// a ContentManager attached; any active selection is ended and the event handled either
        /// way.
        /// </summary>
        private void Host_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!_active)
                return;

            // Only try hit-test if actual rectangle.
            if (!IsEmpty)
            {
                var selections = Selections.GetAttachedSelections(_host);
                var contentManager = _host.GetValue(ContentManager.ContentManagerProperty) as ContentManager;

                // Are we selecting
                if (contentManager != null && selections != null)
                {
                    // More expensive area hit test.
                    var lmnts = contentManager.LmntsContainedInLocalRectangle(this.Bounds).ToSelectables();

                    // Exact equality means Ctrl alone adds; Ctrl+Shift, for example, counts as not
                    // Ctrl and replaces the selection.
                    var isControl = Keyboard.Modifiers == ModifierKeys.Control;

                    // Add to selection without restarting it.
                    if (isControl)
                        selections.Add(lmnts);
                    else
                        selections.Restart(lmnts);
                }
            }
            
            // End.
            EndSelection();
            // Marked handled so later handlers do not also act on this release.
            e.Handled = true;
        }

        /// <summary>
        /// Ignores presses already handled. No button check is made, so any button that passes the
        /// scroll and hit-test checks starts a selection.
        /// </summary>
        private void Host_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Request direct manipulation at this point. Moves have not started.
            if (e.Handled)
                return;

            // Cancel if any behavior is active that may be used to
            // initiate scrolling.
            var behavior = _host.GetBehavior<KineticScroll>();
            // Leaves the press to the scroll behaviour when it reports starting for these
            // modifiers and this button.
            if (behavior != null && behavior.IsInitiating(Keyboard.Modifiers, e.ChangedButton))
                return;

            // Shared with both hit-test callbacks below.
            var canStartSelection = true;

            Point receivedPoint = e.GetPosition(_host);
            // The filter stops the whole test at a Root and skips Grid visuals while still
            // visiting their children. The result callback ANDs every hit, so one hit that is
            // neither a Page nor a WpfCanvas prevents the selection; with no hits at all the flag
            // stays true.
            VisualTreeHelper.HitTest(_host,
            //filter callback
                new HitTestFilterCallback(delegate(DependencyObject target)
            {
                // Does not accept the root
                if (target is Root)
                {
                    canStartSelection = false;
                    return HitTestFilterBehavior.Stop;
                }

                // Try other objects
                if (target is Grid)
                    return HitTestFilterBehavior.ContinueSkipSelf;

                // Just try again
                return HitTestFilterBehavior.Continue;
            }),
                new HitTestResultCallback(
                    delegate(HitTestResult htresult)
                    {
                        // Are we over a child of the page?
                        canStartSelection &= htresult != null &&
                                             (htresult.VisualHit is WpfCanvas.Page || htresult.VisualHit is WpfCanvas.WpfCanvas);
                        // Continue so every hit along the point is checked, not just the topmost.
                        return HitTestResultBehavior.Continue;
                    }),
                new PointHitTestParameters(receivedPoint));

            // Filter was canceled
            if (!canStartSelection)
                return;

            // Focus needed for mouse-scrolling with keyboard input support.
            _host.Focus();
            // Capture keeps delivering moves and the release to the host while the button is held.
            _host.CaptureMouse();
            // Starts in TransformRef coordinates, the same space the move handler uses, so Bounds
            // compares like with like.
            StartSelection(e.GetPosition(TransformRef));
            e.Handled = true;
        }
        
        private void Host_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Moves already handled by another handler do not update the rectangle.
            if (e.Handled)
                return;

            if (!_active)
                return;

            // Update where we last checked.
            UpdateSelection(e.GetPosition(TransformRef));
            // Marked handled so other move handlers do not act while selecting.
            e.Handled = true;
        }
        #endregion
    }
}
