/*
 * Handles snapping while an element is being resized. Each offered snap is first synced to the
 * current suggested rectangle. It is then weighed against snaps already kept on its own side, on
 * the opposite side and, for proportional elements, on the two cross sides. If it wins, it sets a
 * new width or height within the given minimum and maximum. Size changes are pushed into every
 * kept snap's first point, which re-ranks those snaps, and the origin is shifted so the edge that
 * is not being dragged stays in place.
 */
using System.Collections.Generic;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
namespace LanveRel.Visualization.Canvas.Snapping
{
    public class ResizeSnaps : Snaps
    {
        #region Fields
        /// <summary>
        /// Inclusive size limits used by IsWithinLegalBounds; the height parts apply to vertical
        /// snaps and the width parts to all others.
        /// </summary>
        Size _minsize, _maxsize;
        /// <summary>
        /// Read once from the element at construction, so a later change to its ProportionalResize
        /// setting does not reach this instance.
        /// </summary>
        bool _isProportionalSnap;
        #endregion
        public ResizeSnaps( IScalableElement snapable, Rectangle initRect,AnchorType supportedAnchors,Size minSize, Size maxSize)
            :base(snapable,initRect,supportedAnchors)
        {
            this._minsize = minSize;
            this._maxsize = maxSize;
            this._isProportionalSnap = snapable.ProportionalResize;

        }
        /// <summary>
        /// Accepts every anchor; same as passing AnchorType.ANY to the main constructor.
        /// </summary>
        public ResizeSnaps(IScalableElement snapable, Rectangle initRect,Size minSize, Size maxSize)
            :this(snapable,initRect,LanveRel.Visualization.Canvas.Common.AnchorType.ANY,minSize,maxSize)
        {
        }

        #region Properties
        /// <summary>
        /// The base stores the element as ISnapable; since both constructors take an
        /// IScalableElement, this cast returns it in its scalable form.
        /// </summary>
        public IScalableElement Scalable
        {
            get
            {
                return this._snapable as IScalableElement;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Sets the suggested width and pushes it into the first point of every kept snap on all
        /// four sides, so each of them is re-ranked against the new size.
        /// </summary>
        void UpdateWidth(int w)
        {
            _suggestedRectangle.Width = w;
            if (this.HasTopSnaps)
            {
                for (int i = 0; i < _top.Count; i++)
                {
                    _top[i].Point1.UpdateWidth(w);
                }
            }
            if (this.HasBottomSnaps)
            {
                for (int i = 0; i < _bottom.Count; i++)
                {
                    _bottom[i].Point1.UpdateWidth(w);
                }
            }
            if (this.HasLeftSnaps)
            {
                for (int i = 0; i < _left.Count; i++)
                {
                    _left[i].Point1.UpdateWidth(w);
                }
            }
            if (this.HasRightSnaps)
            {

                for (int i = 0; i < _right.Count; i++)
                {

                    _right[i].Point1.UpdateWidth(w);
                }
            }
        }
        /// <summary>
        /// Height counterpart of UpdateWidth, with the same re-ranking effect on every kept snap.
        /// </summary>
        void UpdateHeight(int h)
        {
            _suggestedRectangle.Height = h;
            if (this.HasTopSnaps)
            {
                for (int i = 0; i < _top.Count; i++)
                {
                    _top[i].Point1.UpdateHeight(h);
                }
            }
            if (this.HasBottomSnaps)
            {
                for (int i = 0; i < _bottom.Count; i++)
                {
                    _bottom[i].Point1.UpdateHeight(h);
                }
            }
            if (this.HasLeftSnaps)
            {
                for (int i = 0; i < _left.Count; i++)
                {
                    _left[i].Point1.UpdateHeight(h);
                }
            }
            if (this.HasRightSnaps)
            {

                for (int i = 0; i < _right.Count; i++)
                {

                    _right[i].Point1.UpdateHeight(h);
                }
            }
        }
        /// <summary>
        /// Inclusive check: with a minimum height of 20 and a maximum of 200, a vertical snap
        /// suggesting 200 passes and one suggesting 201 fails.
        /// </summary>
        private bool IsWithinLegalBounds(Snap snap, int size)
        {
            bool ret = false;
            if (snap.AxisType == AxisOrientation.Vertical)
            {
                ret =  (size >= _minsize.Height && size <= _maxsize.Height);
            }
            else ret =  (size >= _minsize.Width && size <= _maxsize.Width);
            return ret;
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Does nothing, so the base pass that settles opposite sides and relocates the rectangle
        /// is not run while resizing; size and origin stay as UpdateSnaps left them.
        /// </summary>
        internal override void EndUpdate()
        {
 
        }
        internal override void UpdateSnaps(Snap snap)
        {
            if (snap == null) return;
            bool isValid = true;
            // Bringing the snap's point up to the current rectangle first makes its rank and
            // distance comparable with the kept snaps, which were updated the same way.
            snap.Point1.UpdateX(this._suggestedRectangle.X);
            snap.Point1.UpdateY(this._suggestedRectangle.Y);
            snap.Point1.UpdateWidth(this._suggestedRectangle.Width);
            snap.Point1.UpdateHeight(this._suggestedRectangle.Height);
            if (this.HasSnaps(snap.Point1.Anchor))
            {
                List<Snap> ref_snaps = this.GetSnaps(snap.Point1.Anchor);
                // Only the first kept snap on this side is compared: a higher rank blocks the
                // snap, a lower one empties the side, and the side stays empty even if the snap
                // later fails the opposite-side or size check.
                if (ref_snaps[0].Rank > snap.Rank)
                {
                    isValid = false;
                }
                else if (ref_snaps[0].Rank < snap.Rank)
                {
                    ref_snaps.Clear();
                    isValid = true;
                }
                else
                {
                    // On a tie the base check runs with a null add list, so a kept snap of the
                    // same rank at a different axis distance blocks this one, while kept snaps at
                    // the same distance are passed over.
                    isValid &= UpdateSnaps(ref_snaps, null, snap);
                }


            }
            // The snap must also beat the snaps kept on the facing side; the base check removes
            // the ones it beats as it goes.
            if (this.HasOppositeSnaps(snap.Point1.Anchor))
            {
                isValid &= UpdateSnaps(this.GetOppositeSnaps(snap.Point1.Anchor), null, snap);
            }
            // Resizing one axis of a proportional element also changes the other, so the snap must
            // also beat the snaps on the two cross sides.
            if (_isProportionalSnap)
            {
                if(snap.AxisType == AxisOrientation.Vertical)
                {
                    isValid &= UpdateSnaps(this.GetSnaps(AnchorType.Left), null, snap);
                    isValid &= UpdateSnaps(this.GetSnaps(AnchorType.Right), null, snap);
                }
                else
                {
                    isValid &= UpdateSnaps(this.GetSnaps(AnchorType.Top), null, snap);
                    isValid &= UpdateSnaps(this.GetSnaps(AnchorType.Bottom), null, snap);
                }
            }
            if (isValid)
            {
                // Only the size the snap asks for is bounded; if it falls outside the limits the
                // snap is dropped, but snaps removed or cleared above stay removed.
                int newVal = snap.SuggestResizeOnPoint1();
                if (!IsWithinLegalBounds(snap, newVal))
                    return;
                // Adding needs the snap's anchor to be a single side, because GetSnaps returns
                // null for any other value.
                this.GetSnaps(snap.Point1.Anchor).Add(snap);

                int w_current,w,h;
                int h_current;
                if (snap.AxisType == AxisOrientation.Vertical)
                {
                    h = newVal;
                    h_current = this._suggestedRectangle.Height;
                    UpdateHeight(h);
                    if (this._isProportionalSnap)
                    {
                        w_current = _suggestedRectangle.Width;
                        // Example: at X = 100 with width 50 and a new proportional width of 80,
                        // the shift below moves X to 70, keeping the right edge at 150.
                        w = Scaler.GetProportionalWidth(this.Scalable, h);
                        if ((this._supportedAnchors & AnchorType.Right) != 0)
                        {
                            UpdateXCoord(_suggestedRectangle.X + w_current - w);
                        }
                        UpdateWidth(w);
                    }
                    // A top-anchored snap moves the top edge, so Y absorbs the height change:
                    // height 40 at Y = 20 growing to 60 puts Y at 0 and keeps the bottom edge at
                    // 60.
                    if ((snap.Point1.Anchor & AnchorType.Top) != 0)
                    {
                        UpdateYCoord(_suggestedRectangle.Y + h_current - h);
                    }
                }
                else
                {
                    w = newVal;
                    w_current = this._suggestedRectangle.Width;
                    UpdateWidth(w);
                    if (this._isProportionalSnap)
                    {
                        h_current = _suggestedRectangle.Height;
                        // Mirror of the vertical case: the proportional height follows the new
                        // width, and a supported top anchor shifts Y so the bottom edge stays
                        // fixed.
                        h = Scaler.GetProportionalHeight(this.Scalable, w);
                        if ((this._supportedAnchors & AnchorType.Top) != 0)
                        {
                            UpdateYCoord(_suggestedRectangle.Y + h_current - h);
                        }
                        UpdateHeight(h);
                    }
                    // A left-anchored snap moves the left edge, so X absorbs the width change and
                    // the right edge stays where it was.
                    if ((snap.Point1.Anchor & AnchorType.Left) != 0)
                    {
                        UpdateXCoord(_suggestedRectangle.X + w_current - w);
                    }
                }
            }
        }
        #endregion
    }
}
