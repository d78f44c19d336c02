/*
 * Works out snapping guides while an element is moved or resized on the canvas. BeingSnapSession
 * opens a session with a Snaps target and an optional set of elements to skip. Each ApplySnap call
 * then compares the suggested rectangle's edges with every visible element's bounds and, when the
 * page has a fixed size, with the page rectangle, passing each result to the Snaps object between
 * BeginUpdate and EndUpdate. EndSnapSession disposes the Snaps and clears the session state, and
 * Draw shows the collected snaps only while a session is running.
 */
using System;
using System.Drawing;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.Visualization.Canvas.Snapping
{
    public class Snapper : IDisposable, IDrawable
    {
        internal Snaps _snaps;
        /// <summary>
        /// These are pixel limits: 13 for lining up matching edges, 7 for facing edges, and 11 for
        /// snapping inside an element that fully contains the rectangle.
        /// </summary>
        int _snapDist;
        int _opsnapDist;
        int _innersnapDist;
        bool _snapToCanvas = true;

        Canvas _host;
        bool _isSnapping;
        bool _enabled;
        bool _ignoreElementsToAvoid;
        ISnapable _currSnapable;
        GraphicElementsCollection _elementsToAvoidSnap;

        internal Snapper(Canvas host)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");

            _enabled = true;
            _host = host;
            _snapDist = 13;
            _opsnapDist = 7;
            _innersnapDist = 11;
        }

        public Snaps Snaps
        {
            get
            {
                return _snaps;
            }
        }

        public Canvas Host
        {
            get
            {
                return _host;
            }
        }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                // The session is ended before the flag is cleared, because EndSnapSession does
                // nothing once the snapper is disabled, and the session would otherwise be left
                // open.
                if (!value && _isSnapping)
                {
                    EndSnapSession();
                }
                _enabled = value;
            }
        }

        public bool IsSnapping
        {
            get
            {
                return _isSnapping;
            }
        }

        public int SnapDistance
        {
            get
            {
                return _snapDist;
            }
            set
            {
                if (_snapDist < 0)
                {
                    throw new ArgumentException("Snap distance must be non-negative number");
                }
                _snapDist = value;
            }
        }

        internal bool IgnoreElementsToAvoid
        {
            get
            {
                return _ignoreElementsToAvoid;
            }
            set
            {
                _ignoreElementsToAvoid = value;
            }
        }

        private Snap CreateVerticalOppositeSnap(Rectangle r1, AnchorType a1, Rectangle r2, AnchorType a2)
        {
            // A facing-edge snap across a vertical gap needs the two rectangles' horizontal spans
            // to overlap or touch. For example, spans 0..10 and 12..20 give null.
            if (r1.Right < r2.Left || r1.Left > r2.Right)
            {
                return null;
            }
            return new OppositeSnap(this, r1, a1, r2, a2, AxisOrientation.Vertical);
        }

        private Snap CreateHorizontalOppositeSnap(Rectangle r1, AnchorType a1, Rectangle r2, AnchorType a2)
        {
            // A facing-edge snap across a horizontal gap needs the vertical spans to overlap or
            // touch.
            if (r1.Bottom < r2.Top || r1.Top > r2.Bottom)
            {
                return null;
            }
            return new OppositeSnap(this, r1, a1, r2, a2, AxisOrientation.Horizontal);
        }

        internal void ApplySnap(Rectangle newRect, AnchorType anchor)
        {
            // Outside a session this call does nothing.
            if (!_isSnapping)
            {
                return;
            }

            // BeginUpdate is given the proposed rectangle, and every comparison below uses the
            // SuggestedRectangle read after it, not newRect directly.
            _snaps.BeginUpdate(newRect, anchor);

            GraphicElementsCollection ces = _host.ElementsManager.GetVisibleElements();
            Snap snap;
            Rectangle ger;
            
            Rectangle snaprect = _snaps.SuggestedRectangle;
            for (int i = 0; i < ces.Count; i++)
            {
                // The element being snapped and the elements to avoid are skipped. When
                // IgnoreElementsToAvoid is set, both are compared like any other element.
                if (!_ignoreElementsToAvoid && (ReferenceEquals(ces[i], _snaps.Snapable) || 
                    (_elementsToAvoidSnap != null && _elementsToAvoidSnap.Contains(ces[i].EID))))
                {
                    continue;
                }
                ger = ces[i].Bounds;
                // Each anchor is checked the same way. A matching edge within 13 pixels makes a
                // Snap, or an InnerSnap when the element fully contains the rectangle. A facing
                // edge within 7 pixels is tried only if the matching edge was not close. For
                // example, Top 105 against an element's Top 100 differs by 5 and snaps; Top 108
                // against its Bottom 104 is an opposite snap.
                if ((_snaps.SupportedAnchors & AnchorType.Top) != 0)
                {
                    snap = null;
                    if (Math.Abs(snaprect.Top - ger.Top) <= _snapDist)
                    {
                        if (ger.Contains(snaprect))
                        {
                            // Inside a containing element, a matching edge 12 or 13 pixels away
                            // gives no snap at all. The facing-edge branch is not tried either,
                            // because it is an else.
                            if (Math.Abs(snaprect.Top - ger.Top) <= _innersnapDist)
                            {
                                snap = new InnerSnap(this, snaprect, AnchorType.Top, ger, AnchorType.Top, AxisOrientation.Vertical);
                            }
                        }
                        else
                        {
                            snap = new Snap(this, snaprect, AnchorType.Top, ger, AnchorType.Top, AxisOrientation.Vertical);
                        }
                    }
                    else if (Math.Abs(snaprect.Top - ger.Bottom) <= _opsnapDist)
                    {
                        snap = CreateVerticalOppositeSnap(snaprect, AnchorType.Top, ger, AnchorType.Bottom);
                    }
                    // The result is passed on even when it is null, so every checked anchor of
                    // every element is reported.
                    _snaps.UpdateSnaps(snap);
                }
                if ((_snaps.SupportedAnchors & AnchorType.Bottom) != 0)
                {
                    snap = null;
                    if (Math.Abs(snaprect.Bottom - ger.Bottom) <= _snapDist)
                    {
                        if (ger.Contains(snaprect))
                        {
                            if (Math.Abs(snaprect.Bottom - ger.Bottom) <= _innersnapDist)
                            {
                                snap = new InnerSnap(this, snaprect, AnchorType.Bottom, ger, AnchorType.Bottom, AxisOrientation.Vertical);
                            }
                        }
                        else
                        {
                            snap = new Snap(this, snaprect, AnchorType.Bottom, ger, AnchorType.Bottom, AxisOrientation.Vertical);
                        }
                    }
                    else if (Math.Abs(snaprect.Bottom - ger.Top) <= _opsnapDist)
                    {
                        snap = CreateVerticalOppositeSnap(snaprect, AnchorType.Bottom, ger, AnchorType.Top);
                    }
                    _snaps.UpdateSnaps(snap);
                }
                if ((_snaps.SupportedAnchors & AnchorType.Left) != 0)
                {
                    snap = null;
                    if (Math.Abs(snaprect.Left - ger.Left) <= _snapDist)
                    {
                        if (ger.Contains(snaprect))
                        {
                            if (Math.Abs(snaprect.Left - ger.Left) <= _innersnapDist)
                            {
                                snap = new InnerSnap(this, snaprect, AnchorType.Left, ger, AnchorType.Left, AxisOrientation.Horizontal);
                            }
                        }
                        else
                        {
                            snap = new Snap(this, snaprect, AnchorType.Left, ger, AnchorType.Left, AxisOrientation.Horizontal);
                        }
                    }
                    else if (Math.Abs(snaprect.Left - ger.Right) <= _opsnapDist)
                    {
                        snap = CreateHorizontalOppositeSnap(snaprect, AnchorType.Left, ger, AnchorType.Right);
                    }
                    _snaps.UpdateSnaps(snap);
                }
                if ((_snaps.SupportedAnchors & AnchorType.Right) != 0)
                {
                    snap = null;
                    if (Math.Abs(snaprect.Right - ger.Right) <= _snapDist)
                    {
                        if (ger.Contains(snaprect))
                        {
                            if (Math.Abs(snaprect.Right - ger.Right) <= _innersnapDist)
                            {
                                snap = new InnerSnap(this, snaprect, AnchorType.Right, ger, AnchorType.Right, AxisOrientation.Horizontal);
                            }
                        }
                        else
                        {
                            snap = new Snap(this, snaprect, AnchorType.Right, ger, AnchorType.Right, AxisOrientation.Horizontal);
                        }
                    }
                    else if (Math.Abs(snaprect.Right - ces[i].Left) <= _opsnapDist)
                    {
                        snap = CreateHorizontalOppositeSnap(snaprect, AnchorType.Right, ces[i].Bounds, AnchorType.Left);
                    }
                    _snaps.UpdateSnaps(snap);
                }
            }
            // Page edges are used only when canvas snapping is on and the page has a fixed size,
            // not AutoSize. No containment or overlap test applies to them.
            if (_snapToCanvas && _host.SizeSettings != null  && !_host.SizeSettings.AutoSize)
            {
                ger = _host.SizeSettings.RectangleInPixels;
                if ((_snaps.SupportedAnchors & AnchorType.Top) != 0 && Math.Abs(snaprect.Top - ger.Top) <= _snapDist)
                {
                    _snaps.UpdateSnaps(new PageSnap(this, snaprect, AnchorType.Top, ger, AnchorType.Top, AxisOrientation.Vertical));
                }
                if ((_snaps.SupportedAnchors & AnchorType.Bottom) != 0 && Math.Abs(snaprect.Bottom - ger.Bottom) <= _snapDist)
                {
                    _snaps.UpdateSnaps(new PageSnap(this, snaprect, AnchorType.Bottom, ger, AnchorType.Bottom, AxisOrientation.Vertical));
                }
                if ((_snaps.SupportedAnchors & AnchorType.Left) != 0 && Math.Abs(snaprect.Left - ger.Left) <= _snapDist)
                {
                    _snaps.UpdateSnaps(new PageSnap(this, snaprect, AnchorType.Left, ger, AnchorType.Left, AxisOrientation.Horizontal));
                }
                if ((_snaps.SupportedAnchors & AnchorType.Right) != 0 && Math.Abs(snaprect.Right - ger.Right) <= _snapDist)
                {
                    _snaps.UpdateSnaps(new PageSnap(this, snaprect, AnchorType.Right, ger, AnchorType.Right, AxisOrientation.Horizontal));
                }
            }

            // EndUpdate closes the update started by BeginUpdate, so it must be reached on every
            // path after BeginUpdate.
            _snaps.EndUpdate();
        }

        internal void ApplySnap(Rectangle newRect)
        {
            // With no anchor given, all four edges are checked.
            ApplySnap(newRect, AnchorType.All);
        }

        internal void BeingSnapSession(Snaps snaps, GraphicElementsCollection elementsToAvoidSnap)
        {
            // When disabled, no session starts and the arguments are not checked.
            if (!_enabled)
            {
                return;
            }

            PrismNullArgumentException.VerifyNotNull(snaps, "snaps");

            // Starting a session while one is running ends the old one first, which disposes its
            // Snaps.
            if (_isSnapping)
            {
                EndSnapSession();
            }
            _elementsToAvoidSnap = elementsToAvoidSnap;
            _snaps = snaps;
            // The ignore flag is reset for every new session, so an override set earlier does not
            // carry over.
            _ignoreElementsToAvoid = false;

            _isSnapping = true;
        }

        internal void EndSnapSession()
        {
            if (!_enabled)
            {
                return;
            }

            _isSnapping = false;

            _currSnapable = null;
            _elementsToAvoidSnap = null;
            // The Snaps object is disposed here, so callers must not reuse it after the session
            // ends.
            if (_snaps != null)
            {
                _snaps.Dispose();
                _snaps = null;
            }
        }

        public void Dispose()
        {
            // Only the host reference is dropped. A session that is still open is not ended here.
            _host = null;
        }

        public void Draw(ExtendedGraphics eg)
        {
            PrismNullArgumentException.VerifyNotNull(eg, "eg");
            // Nothing is drawn unless snapping is enabled, a session is running and a Snaps object
            // is set.
            if (!_enabled || !_isSnapping || _snaps == null)
            {
                return;
            }
            if (_snaps.HasTopSnaps)
            {
                for (int i = 0; i < _snaps.Top.Count; i++)
                {
                    _snaps.Top[i].Draw(eg);
                }
            }
            if (_snaps.HasBottomSnaps)
            {
                for (int i = 0; i < _snaps.Bottom.Count; i++)
                {
                    _snaps.Bottom[i].Draw(eg);
                }
            }
            if (_snaps.HasLeftSnaps)
            {
                for (int i = 0; i < _snaps.Left.Count; i++)
                {
                    _snaps.Left[i].Draw(eg);
                }
            }
            if (_snaps.HasRightSnaps)
            {
                for (int i = 0; i < _snaps.Right.Count; i++)
                {
                    _snaps.Right[i].Draw(eg);
                }
            }
        }
    }
}
