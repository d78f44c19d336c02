/*
 * Snaps a rectangle being moved or resized to the edges of the other visible elements. Setting the
 * IsSnapperHost attached property to true creates a Snapper and stores it in a read-only attached
 * property on that element. The static Try methods find it there. A session runs in order:
 * BeginSnapSession takes a Snaps object and an exclusion list and shows the adorner. Each
 * ApplySnap call compares the suggested rectangle with the bounds of every visible root from the
 * host's ContentManager and feeds the matches to Snaps. EndSnapSession removes the adorner and
 * disposes Snaps. TryUpdateSnapSession wraps ApplySnap and returns the snapped rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;


using Prism.Dravovex;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Managers.Content;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex.Managers.Snapping
{
    public class Snapper
    {
        #region Private fields

        /// <summary>
        /// The element that owns this Snapper. The ContentManager, grid size and reference elements
        /// are all read from it.
        /// </summary>
        private UIElement _host;
        private AdornerLayer _adornerLayer;
        /// <summary>
        /// The largest gap, in the same units as the rectangles, at which two edges still snap. It
        /// starts at 16.
        /// </summary>
        private int _snapDist;
        private bool _isSnapping;
        private bool _enabled;
        /// <summary>
        /// When true, ApplySnap skips nothing, so the snapped element itself and the exclusion list
        /// become candidates too. Each new session resets it to false.
        /// </summary>
        private bool _ignoreElementsToAvoid;
        /// <summary>
        /// Set only during a session. BeginSnapSession takes ownership of it, and EndSnapSession
        /// disposes it and sets it back to null.
        /// </summary>
        private Snaps _snaps;
        /// <summary>
        /// Created on the first session and reused, being added to and removed from the layer each
        /// time.
        /// </summary>
        private SnapperAdorner _adorner;
        /// <summary>
        /// Roots whose EID appears here are skipped during snapping.
        /// </summary>
        private LMNTS _elementsToAvoidSnap;

        #endregion

        #region Public members

        /// <summary>
        /// The key is kept so that only the callback below can set the snapper; other code reads it
        /// through AttachedSnapperProperty.
        /// </summary>
        public static readonly DependencyPropertyKey AttachedSnapperPropertyKey =
                  DependencyProperty.RegisterAttachedReadOnly("AttachedSnapper", typeof(Snapper), typeof(Snapper), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty AttachedSnapperProperty = AttachedSnapperPropertyKey.DependencyProperty;
        public static Snapper GetAttachedSnapper(DependencyObject d)
        {
            if (d == null)
                return null;

            return d.GetValue(AttachedSnapperProperty) as Snapper;
        }

        /// <summary>
        /// DependencyProperty for IsSnapperHost.  Default value is false.
        /// </summary>
        public static DependencyProperty IsSnapperHostProperty =
                DependencyProperty.RegisterAttached("IsSnapperHost", typeof(bool), typeof(Snapper),
                        new FrameworkPropertyMetadata(false, new PropertyChangedCallback(IsSnapperHostChanged)));
        private static void IsSnapperHostChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Setting true builds a fresh Snapper for the element. Setting false stores null and
            // drops the previous one.
            Snapper snapper = null;
            FrameworkElement fe = d as FrameworkElement;
            if ((bool)e.NewValue == true)
            {
                snapper = new Snapper(fe);
            }
            fe.SetValue(AttachedSnapperPropertyKey, snapper);
        }
        public static bool GetIsSnapperHost(DependencyObject d)
        {
            if (d == null)
                return false;
            return (bool)d.GetValue(IsSnapperHostProperty);
        }
        public static void SetIsSnapperHost(DependencyObject d, bool value)
        {
            if (d == null)
                return;
            d.SetValue(IsSnapperHostProperty, value);
        }   

        /// <summary>
        /// Instances come only from the IsSnapperHost callback. Snapping starts enabled, with a
        /// distance of 16.
        /// </summary>
        protected Snapper(UIElement host)
        {
            _host = host;            
            _enabled = true;
            _snapDist = 16;
        }

        public UIElement AdornerRef
        {
            get
            {
                // Uses the element named by AdornerRefProperty on the host, or the host itself
                // when that is unset. The adorner is attached to it and ApplySnap refreshes the
                // layer for it.
                UIElement res = _host.GetValue(DependencyProperties.AdornerRefProperty) as UIElement;
                if (res == null)
                    res = Host;
                return res;
            }
        }

        public UIElement TransformRef
        {
            get
            {                
                // Same fallback to the host as AdornerRef.
                UIElement res = _host.GetValue(DependencyProperties.TransformRefProperty) as UIElement;
                if (res == null)
                    res = Host;
                return res;
            }
        }

        public Snaps Snaps
        {
            get
            {
                return _snaps;
            }
        }

        public UIElement Host { get { return _host; } }

        public int GridSize
        {
            get
            {
                // The cast assumes the property holds an int.
                return (int)_host.GetValue(DependencyProperties.GridSizeProperty);
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                // The session must end before _enabled becomes false, because EndSnapSession
                // returns early once the Snapper is disabled and would leave the adorner and Snaps
                // in place.
                if (value == false && _isSnapping == true)
                    EndSnapSession();

                _enabled = value;
                    
            }
        }

        public bool IsSnapping { get { return _isSnapping; } }

        public int SnapDistance
        {
            get { return _snapDist; }
            set
            {
                if (_snapDist < 0)
                    throw new ArgumentException("Snap distance must be non-negative number");
                _snapDist = value;

            }
        }

        internal bool IgnoreElementsToAvoid
        {
            get { return _ignoreElementsToAvoid; }
            set { _ignoreElementsToAvoid = value; }
        }

        public AdornerLayer AdornerLayer
        {
            get
            {
                // Looked up on first use and cached for the rest of this Snapper's life.
                if (_adornerLayer == null)
                    _adornerLayer = Adorners.GetAdornerLayer(_host);
                return _adornerLayer;
            }
        }
        #endregion

        #region Private members

        private Snap CreateVerticalOppositeSnap(Rect r1, SnapType a1, Rect r2, SnapType a2)
        {
            // Meeting top to bottom counts only when the horizontal extents overlap or touch.
            // Example: r1 spanning x 0..10 and r2 spanning 20..30 give null.
            if (r1.Right < r2.Left || r1.Left > r2.Right)
                return null;
            return new OppositeSnap(this, r1, a1, r2, a2, AxisOrientation.Vertical);
        }

        private Snap CreateHorizontalOppositeSnap(Rect r1, SnapType a1, Rect r2, SnapType a2)
        {
            // Meeting left to right counts only when the vertical extents overlap or touch.
            if (r1.Bottom < r2.Top || r1.Top > r2.Bottom)
                return null;
            return new OppositeSnap(this, r1, a1, r2, a2, AxisOrientation.Horizontal);
        }

        /// <summary>
        /// The anchor gives the edges being moved. Snaps uses it to decide which anchors it
        /// supports. Nothing happens outside a session or when the host has no ContentManager.
        /// </summary>
        internal void ApplySnap(Rect newRect, SnapType anchor)
        {
            if (!_isSnapping)
                return;

            ContentManager manager = _host.GetValue(ContentManager.ContentManagerProperty) as ContentManager;

            if (manager == null)
                return;

            // Snaps is refreshed first, and the suggested rectangle is read only after that, so
            // the comparisons use this move.
            _snaps.Update(newRect, anchor);

            // Iterate thru roots on the Page..
            LMNTS roots = manager.GetVisibleRoots();

            // Snap object to closest element..
            Snap snap;
            Rect childRect;
            // Captured once, so snaps found against one root do not shift the rectangle tested
            // against later roots in this pass.
            Rect sugRect = _snaps.SuggestedRectangle;

            for (int i = 0; i < roots.Count; i++)
            {
                // Skip myself, don't snap to myself..
                // Skip elementsToAvoid as well..
                if (!_ignoreElementsToAvoid && (roots[i] == _snaps.Snapable || (_elementsToAvoidSnap != null && _elementsToAvoidSnap.Contains(roots[i].EID))))
                {
                    continue;
                }

                childRect = roots[i].Bounds;

                // Need to handle two cases..
                // #1 - Anchors are opposite, ex. the Right of the suggested rectangle with the Left of
                //      the other rectangle.
                // #2 - Anchors are the same, ex. The Top of the suggested rectangle with the Top of the
                //      other rectangle.  We need to handle this differently because one rectangle will be
                //      inside the other..
                if ((_snaps.SupportedAnchors & SnapType.Top) != 0)
                {
                    snap = null;
                    if (Math.Abs(sugRect.Top - childRect.Top) <= _snapDist)
                    {
                        if (childRect.Contains(sugRect) == true)
                            snap = new InnerSnap(this, sugRect, SnapType.Top, childRect, SnapType.Top, AxisOrientation.Vertical);
                        else
                            snap = new Snap(this, sugRect, SnapType.Top, childRect, SnapType.Top, AxisOrientation.Vertical);
                    }
                    else if (Math.Abs(sugRect.Top - childRect.Bottom) <= _snapDist)
                    {
                        snap = CreateVerticalOppositeSnap(sugRect, SnapType.Top, childRect, SnapType.Bottom);
                    }

                    // UpdateSnaps is called even when snap is null, for each supported edge of
                    // each root.
                    _snaps.UpdateSnaps(snap);
                }

                if ((_snaps.SupportedAnchors & SnapType.Bottom) != 0)
                {
                    snap = null;
                    if (Math.Abs(sugRect.Bottom - childRect.Bottom) <= _snapDist)
                    {
                        if (childRect.Contains(sugRect) == true)
                            snap = new InnerSnap(this, sugRect, SnapType.Bottom, childRect, SnapType.Bottom, AxisOrientation.Vertical);
                        else
                            snap = new Snap(this, sugRect, SnapType.Bottom, childRect, SnapType.Bottom, AxisOrientation.Vertical);
                    }
                    else if (Math.Abs(sugRect.Bottom - childRect.Top) <= _snapDist)
                    {
                        snap = CreateVerticalOppositeSnap(sugRect, SnapType.Bottom, childRect, SnapType.Top);
                    }

                    _snaps.UpdateSnaps(snap);
                }

                if ((_snaps.SupportedAnchors & SnapType.Left) != 0)
                {
                    snap = null;
                    if (Math.Abs(sugRect.Left - childRect.Left) <= _snapDist)
                    {
                        if (childRect.Contains(sugRect) == true)
                            snap = new InnerSnap(this, sugRect, SnapType.Left, childRect, SnapType.Left, AxisOrientation.Horizontal);
                        else
                            snap = new Snap(this, sugRect, SnapType.Left, childRect, SnapType.Left, AxisOrientation.Horizontal);
                    }
                    else if (Math.Abs(sugRect.Left - childRect.Right) <= _snapDist)
                    {
                        snap = CreateHorizontalOppositeSnap(sugRect, SnapType.Left, childRect, SnapType.Right);
                    }

                    _snaps.UpdateSnaps(snap);
                }

                if ((_snaps.SupportedAnchors & SnapType.Right) != 0)
                {
                    snap = null;
                    if (Math.Abs(sugRect.Right - childRect.Right) <= _snapDist)
                    {
                        if (childRect.Contains(sugRect) == true)
                            snap = new InnerSnap(this, sugRect, SnapType.Right, childRect, SnapType.Right, AxisOrientation.Horizontal);
                        else
                            snap = new Snap(this, sugRect, SnapType.Right, childRect, SnapType.Right, AxisOrientation.Horizontal);
                    }
                    else if (Math.Abs(sugRect.Right - roots[i].X) <= _snapDist)
                    {
                        snap = CreateHorizontalOppositeSnap(sugRect, SnapType.Right, roots[i].Bounds, SnapType.Left);

                    }

                    _snaps.UpdateSnaps(snap);
                }
            }

            // Refreshes the layer so the adorner redraws the snaps found in this pass.
            AdornerLayer.Update(AdornerRef);
        }

        internal void ApplySnap(Rect newRect)
        {
            // Supports all four edges, as when the whole element is dragged.
            ApplySnap(newRect, SnapType.Left | SnapType.Top | SnapType.Right | SnapType.Bottom);
        }


        internal void BeginSnapSession(Snaps snaps, LMNTS elementsToAvoidSnap)
        {
            // A disabled Snapper ignores the request, and Snaps is left with the caller.
            if (!_enabled)
                return;

            PrismNullArgumentException.VerifyNotNull(snaps, "snaps");

            if (_isSnapping)
                EndSnapSession();

            _elementsToAvoidSnap = elementsToAvoidSnap;
            _snaps = snaps;
            _ignoreElementsToAvoid = false;

            _isSnapping = true;

            if (_adorner == null)
                _adorner = new SnapperAdorner(this, AdornerRef);

            AdornerLayer.Add(_adorner);
        }

        internal void EndSnapSession()
        {
            // A disabled Snapper leaves its state as it is, which is why Enabled ends the session
            // before turning off.
            if (!_enabled)
                return;

            AdornerLayer.Remove(_adorner);

            _isSnapping = false;

            _elementsToAvoidSnap = null;


            // Clean up snaps (unregister all event handlers)
            if (_snaps != null)
            {
                _snaps.Dispose();
                _snaps = null;
            }
        }

        /// <summary>
        /// Does nothing when the element carries no Snapper.
        /// </summary>
        public static void TryStartSnapSession(UIElement uiElement, Snaps snaps, LMNTS lmntsToAvoidSnap)
        {
            Snapper snapper = TryGetSnapper(uiElement);

            if (snapper == null)
                return;

            snapper.BeginSnapSession(snaps, lmntsToAvoidSnap);
        }

        public static Snapper TryGetSnapper(UIElement uiElement)
        {
            if (uiElement == null)
                return null;

            return uiElement.GetValue(AttachedSnapperProperty) as Snapper;
        }

        /// <summary>
        /// Ends the session only if one is running, so calling this twice is harmless.
        /// </summary>
        public static void TryEndSnapSession(UIElement uiElement)
        {
            Snapper snapper = TryGetSnapper(uiElement);

            if (snapper == null)
                return;

            if (snapper.IsSnapping)
                snapper.EndSnapSession();
        }

        public static Rect TryUpdateSnapSession(UIElement uiElement, Rect rect, SnapType supportedSnaps)
        {
            Snapper snapper = TryGetSnapper(uiElement);

            // Returns the input unchanged unless a session is active.
            if (snapper != null && snapper.IsSnapping)
            {
                // The equality test means Alt alone; Alt+Shift still snaps. With Alt held,
                // existing snaps are cleared and the raw rectangle is returned.
                if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Alt)
                    snapper.Snaps.Clear();
                else
                {
                    snapper.ApplySnap(rect, supportedSnaps);
                    // The rectangle is replaced only when a snap was found.
                    if (snapper.Snaps.IsEmpy == false)
                        rect = snapper.Snaps.SuggestedRectangle;
                }
            }

            return rect;
        }
        #endregion
    }

}
