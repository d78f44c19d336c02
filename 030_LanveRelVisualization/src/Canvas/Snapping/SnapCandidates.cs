/*
 * Collects the snap candidates found for an element, one list per side, and turns the winners into
 * a suggested rectangle. A caller resets it with BeginUpdate and feeds candidates through
 * UpdateSnaps, which keeps only the best-ranked, then closest, snaps on each side. EndUpdate then
 * settles conflicts between opposite sides and moves the rectangle to the surviving snaps. Every
 * position change is pushed into the first point of each kept snap, so ranks stay current while
 * later steps compare them. Lists are created on first access through the side properties, while
 * the Has checks read them without creating any.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.Visualization.Canvas.Snapping
{
    public class Snaps:IDisposable
    {

        #region Fields
        /// <summary>
        /// Per-side candidate lists, null until the matching property is first read and again after
        /// Dispose.
        /// </summary>
        protected List<Snap> _top;
        protected List<Snap> _right;
        protected List<Snap> _bottom;
        protected List<Snap> _left;
        protected ISnapable _snapable;
        protected AnchorType _supportedAnchors;
        /// <summary>
        /// Held as a struct field so the update methods can change X, Y, width and height in place.
        /// </summary>
        protected Rectangle _suggestedRectangle = Rectangle.Empty;
        #endregion
        #region Properties
        public ISnapable Snapable
        {
            get
            {
                return _snapable;
            }
        }
        //The anchors that the canvas element supports.
        //but the canvas element must also support snapping.
        //In some cases you might want to shnap to a border of element, 
        //without the eement to be able to resizable from that border
        public AnchorType SupportedAnchors
        {
            get
            {
                return _supportedAnchors;
            }
        }
        /// <summary>
        /// Also true when no list has been created yet.
        /// </summary>
        public bool IsEmpy
        {
            get
            {
                return !this.HasTopSnaps && !this.HasBottomSnaps && !this.HasLeftSnaps && !this.HasRightSnaps;
            }
        }
        public bool HasTopSnaps
        {
            get
            {
                 return _top != null && _top.Count > 0;
            }
        }
        public bool HasBottomSnaps
        {
            get
            {
                 return _bottom != null && _bottom.Count > 0;
            }
        }
        public bool HasLeftSnaps
        {
            get
            {
                return _left != null && _left.Count > 0;
            }
        }
        public bool HasRightSnaps
        {
            get
            {
                return _right != null && _right.Count > 0;
            }
        }
        /// <summary>
        /// Reading any of the four side properties creates its list if needed, so callers get a
        /// list they can add to, never null.
        /// </summary>
        public List<Snap> Top
        {
            get
            {
                if (_top == null)
                    _top = new List<Snap>();
                return _top;
            }
        }
        public List<Snap> Right
        {
            get
            {
                if (_right == null)
                    _right = new List<Snap>();
                return _right;
            }
        }
        public List<Snap> Bottom
        {
            get
            {
                if (_bottom == null)
                    _bottom = new List<Snap>();
                return _bottom;
            }
        }
        public List<Snap> Left
        {
            get
            {
                if (_left == null)
                    _left = new List<Snap>();
                return _left;
            }
        }

        /// <summary>
        /// Rectangle is a struct, so callers receive a copy and cannot change the suggested
        /// rectangle through it.
        /// </summary>
        public Rectangle SuggestedRectangle
        {
            get { return _suggestedRectangle; }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Both the starting rectangle and the anchor set are replaced later by BeginUpdate.
        /// </summary>
        internal Snaps(ISnapable snapable, Rectangle initRect,AnchorType supportedAnchors)
        {
            PrismNullArgumentException.VerifyNotNull(snapable, "snapable");
            _snapable = snapable;
            _suggestedRectangle = initRect;
            this._supportedAnchors = supportedAnchors;
        }
        /// <summary>
        /// Accepts every anchor.
        /// </summary>
        internal Snaps(ISnapable snapable, Rectangle initRect)
            : this(snapable, initRect,LanveRel.Visualization.Canvas.Common.AnchorType.ANY)
        {

        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Decides whether a snap wins against the snaps in snaps_to_remove, dropping the ones it
        /// beats along the way. Returns false as soon as an existing snap has a higher rank (or an
        /// equal rank when the lists differ), is closer, or is an inner snap facing a snap that is
        /// not inner. Only adds the snap to snaps_to_add when it wins and that list is not null.
        /// </summary>
        protected bool UpdateSnaps(List<Snap> snaps_to_remove, List<Snap> snaps_to_add, Snap snap)
        {
            bool isFirst = true;
            int i = 0;
            while (i < snaps_to_remove.Count)
            {
                // Against a different list, an existing snap at exactly the same axis distance is
                // no conflict and is passed over; within the same list it goes on to the rank
                // checks.
                if (snaps_to_remove[i].AbsAxisDistance == snap.AbsAxisDistance && snaps_to_add != snaps_to_remove)
                {
                    i++;
                    continue;
                }

                // Against a different list an equal rank is enough to stop, so an existing snap wins
                // that tie; within the same list equal ranks go on to the distance rules.
                if (snap.Rank < snaps_to_remove[i].Rank || (snap.Rank == snaps_to_remove[i].Rank && snaps_to_add != snaps_to_remove))
                {
                    isFirst = false;
                    break;
                }



                // A farther snap is beaten and removed; i stays put because RemoveAt shifts the
                // next snap into this index.
                if (snaps_to_remove[i].AbsAxisDistance > snap.AbsAxisDistance)
                {
                    snaps_to_remove.RemoveAt(i);
                }
                else if (snap is InnerSnap && !(snaps_to_remove[i] is InnerSnap))
                {
                    snaps_to_remove.RemoveAt(i);
                }
                else if (!(snap is InnerSnap) && snaps_to_remove[i] is InnerSnap)
                {
                    isFirst = false;
                    break;
                }
                else if (snaps_to_remove[i].AbsAxisDistance < snap.AbsAxisDistance)
                {
                    isFirst = false;
                    break;
                }
                else
                    i++;

            }
            // Example of a same-list call: with kept snaps of equal rank and kind at distances 3
            // and 7, a new one at 5 stops at the closer 3, so nothing is removed or added; a new
            // one at 2 removes both and is added.
            if (snaps_to_add != null)
                if (isFirst)
                    snaps_to_add.Add(snap);

            return isFirst;
        }
        /// <summary>
        /// Moves the suggested rectangle to x and pushes x into every kept snap's first point,
        /// which re-ranks each of them.
        /// </summary>
        protected void UpdateXCoord(int x)
        {
            _suggestedRectangle.X = x;
            if (this.HasTopSnaps)
            {
                for (int i = 0; i < _top.Count; i++)
                {
                    _top[i].Point1.UpdateX(x);
                }
            }
            if (this.HasBottomSnaps)
            {
                for (int i = 0; i < _bottom.Count; i++)
                {
                    _bottom[i].Point1.UpdateX(x);
                }
            }
            if (this.HasLeftSnaps)
            {
                for (int i = 0; i < _left.Count; i++)
                {
                    _left[i].Point1.UpdateX(x);
                }
            }
            if (this.HasRightSnaps)
            {

                for (int i = 0; i < _right.Count; i++)
                {

                    _right[i].Point1.UpdateX(x);
                }
            }
        }
        /// <summary>
        /// Vertical counterpart of UpdateXCoord, re-ranking every kept snap the same way.
        /// </summary>
        protected void UpdateYCoord(int y)
        {
            _suggestedRectangle.Y = y;
            if (this.HasTopSnaps)
            {
                for (int i = 0; i < _top.Count; i++)
                {
                    _top[i].Point1.UpdateY(y);
                }
            }
            if (this.HasBottomSnaps)
            {
                for (int i = 0; i < _bottom.Count; i++)
                {
                    _bottom[i].Point1.UpdateY(y);
                }
            }
            if (this.HasLeftSnaps)
            {
                for (int i = 0; i < _left.Count; i++)
                {
                    _left[i].Point1.UpdateY(y);
                }
            }
            if (this.HasRightSnaps)
            {

                for (int i = 0; i < _right.Count; i++)
                {

                    _right[i].Point1.UpdateY(y);
                }
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Top is settled before bottom and left before right, and each relocation re-ranks the
        /// kept snaps, so the second check on each axis sees updated ranks; when both sides of an
        /// axis keep snaps, the later side's relocation sets the coordinate.
        /// </summary>
        internal virtual void EndUpdate()
        {
            if (this.HasTopSnaps)
            {
                if (this.HasBottomSnaps)
                {
                    // Top[0] is tested against every bottom snap: bottom snaps it beats are
                    // removed, and if a bottom snap wins instead, all top snaps are dropped.
                    if (!UpdateSnaps(this.Bottom, null, this.Top[0]))
                    {
                        this.Top.Clear();
                    }
                }
                if (this.HasTopSnaps)
                    this.UpdateYCoord(this.Top[0].SuggestRelocationOnPoint1());
            }
            if (this.HasBottomSnaps)
            {
                if (this.HasTopSnaps)
                    if (!UpdateSnaps(this.Top, null, this.Bottom[0]))
                    {
                        this.Bottom.Clear();
                    }
                if (this.HasBottomSnaps)
                    this.UpdateYCoord(this.Bottom[0].SuggestRelocationOnPoint1());
            }
            if (this.HasLeftSnaps)
            {
                if (this.HasRightSnaps)
                    if (!UpdateSnaps(this.Right, null, this.Left[0]))
                    {
                        Left.Clear();
                    }
                if (this.HasLeftSnaps)
                    this.UpdateXCoord(this.Left[0].SuggestRelocationOnPoint1());
            }
            if (this.HasRightSnaps)
            {
                if (this.HasLeftSnaps)
                    if (!UpdateSnaps(this.Left, null, this.Right[0]))
                    {
                        this.Right.Clear();
                    }
                if (this.HasRightSnaps)
                    this.UpdateXCoord(this.Right[0].SuggestRelocationOnPoint1());
            }

        }
        /// <summary>
        /// Starts a new pass: the given rectangle and anchors replace the current ones, and every
        /// side list is emptied.
        /// </summary>
        internal virtual void BeginUpdate(System.Drawing.Rectangle rect, AnchorType anchor)
        {

            _suggestedRectangle = rect;
            _supportedAnchors = anchor;
            this.Clear();
        }
        internal void Clear()
        {
            if (_top != null) _top.Clear();
            if (_right != null) _right.Clear();
            if (_bottom != null) _bottom.Clear();
            if (_left != null) _left.Clear();
        }
        /// <summary>
        /// Only the first kept snap is compared: if CompareTo puts the new snap above it the whole
        /// side is replaced, if below the snap is ignored, and on a tie the same-list check decides
        /// by rank, distance and inner kind.
        /// </summary>
        internal virtual void UpdateSnaps(Snap snap)
        {

            if (snap == null) return;
            // The snap's anchor must be a single side, since GetSnaps returns null for any other
            // value.
            List<Snap> snaps = this.GetSnaps(snap.Point1.Anchor);
            if (snaps.Count == 0)
            {
                snaps.Add(snap);
                return;
            }
            //compare the ranks:
            int comp = snap.CompareTo(snaps[0]);
            if (comp > 0)
            {
                snaps.Clear();
                snaps.Add(snap);
                return;
            }
            else if (comp < 0)
                return;
            UpdateSnaps(snaps, snaps, snap);
        }
        /// <summary>
        /// Maps a single side to the list of the facing side, creating that list if needed; any
        /// other anchor value gives null.
        /// </summary>
        public List<Snap> GetOppositeSnaps(AnchorType anchor)
        {
            switch (anchor)
            {
                case AnchorType.Top:
                    return Bottom;

                case AnchorType.Bottom:
                    return Top;

                case AnchorType.Left:
                    return Right;

                case AnchorType.Right:
                    return Left;

                default: return null;
            }
        }
        /// <summary>
        /// Matches exact single-side values only, creating the list if needed; any other value
        /// gives null.
        /// </summary>
        public List<Snap> GetSnaps(AnchorType anchor)
        {
            switch (anchor)
            {
                case AnchorType.Top:
                    return Top;

                case AnchorType.Bottom:
                   return Bottom;

                case AnchorType.Left:
                   return Left;

                case AnchorType.Right:
                    return Right;

                default: return null;
            }
        }
        /// <summary>
        /// Unlike GetOppositeSnaps this creates no list, and it answers false for anchors that are
        /// not a single side.
        /// </summary>
        public bool HasOppositeSnaps(AnchorType anchor)
        {
            switch (anchor)
            {
                case AnchorType.Top:
                    return HasBottomSnaps;

                case AnchorType.Bottom:
                    return HasTopSnaps;

                case AnchorType.Left:
                    return HasRightSnaps;

                case AnchorType.Right:
                    return HasLeftSnaps;

                default: return false;
            }
        }
        /// <summary>
        /// Reads the side's state without creating a list.
        /// </summary>
        public bool HasSnaps(AnchorType anchor)
        {
            switch (anchor)
            {
                case AnchorType.Top:
                    return HasTopSnaps;

                case AnchorType.Bottom:
                    return HasBottomSnaps;

                case AnchorType.Left:
                    return HasLeftSnaps;

                case AnchorType.Right:
                    return HasRightSnaps;

                default: return false;
            }
        }
        /// <summary>
        /// Copies the kept snaps into a new list in the order top, right, bottom, left; the list is
        /// new, but the snaps in it are the same objects.
        /// </summary>
        public List<Snap> ToList()
        {
            List<Snap> lst = new List<Snap>();
            if (_top != null)
                for (int i = 0; i < _top.Count; i++) lst.Add(_top[i]);
            if (_right != null)
                for (int i = 0; i < _right.Count; i++) lst.Add(_right[i]);
            if (_bottom != null)
                for (int i = 0; i < _bottom.Count; i++) lst.Add(_bottom[i]);
            if (_left != null)
                for (int i = 0; i < _left.Count; i++) lst.Add(_left[i]);
            return lst;
        }
        /// <summary>
        /// Drops all four lists; reading a side property afterwards creates a fresh empty one, so
        /// the object stays usable.
        /// </summary>
        public void Dispose()
        {
            if (_top != null)
            {
                this._top.Clear();
                _top = null;
            }
            if (_right != null)
            {
                _right.Clear();
                _right = null;
            }
            if (_bottom != null)
            {
                _bottom.Clear();
                _bottom = null;
            }
            if (_left != null)
            {
                _left.Clear();
                _left = null;
            }
        }

        #endregion
    }
}
