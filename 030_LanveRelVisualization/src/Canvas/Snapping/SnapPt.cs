/*
 * Represents one side point of a snapped element's rectangle for the snap that owns it. It gives
 * the side's edge coordinates, the side's midpoint and a dock point pushed outward by a fixed
 * margin. The rectangle is kept as its own copy and changed only through the internal update
 * methods, each of which re-ranks the owning snap so the rank follows the latest geometry.
 */
using System.Linq;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
namespace LanveRel.Visualization.Canvas.Snapping
{
    public class SnapPt
    {
        #region Constants
        /// <summary>
        /// Distance by which the dock point sits outside the side's midpoint.
        /// </summary>
        public const int _DockMargin = 5;
        #endregion

        #region Fields
        //anchor describes  the pt on the canvasElement's rectangle that this snappoint represents
        //This anchor might be different from the anchor of the associated Snap,
        //and essentially should be considered as the associated Snap's Point1 property.
        //It is the original property which should be left untouched, while the Snap's anchor is actually
        //the snap's own property, that might be changed according to some circumstances.
        private Snap _snap;
        private AnchorType _anchor;
        /// <summary>
        /// Rectangle is a struct, so this is a private copy; later changes to the caller's
        /// rectangle do not reach it.
        /// </summary>
        private Rectangle _rect;
        #endregion
        #region Constructor
        internal SnapPt(Snap snap, Rectangle rect, AnchorType anchor)
        {
            _snap = snap;
            _rect = rect;
            _anchor = anchor;
        }
        #endregion
        #region Public Properties
        public AnchorType Anchor
        {
            get
            {
                return _anchor;
            }
        }
        public Rectangle Bounds
        {
            get
            {
                return _rect;
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Gives the top edge's Y for every anchor except Bottom, which gives the bottom edge: for
        /// Y = 20 and height 40, Bottom gives 60.
        /// </summary>
        public int GetVerticalCoord()
        {
            int y = this._rect.Y;
            if (this._anchor == AnchorType.Bottom)
                y += _rect.Height;
            return y;
        }
        /// <summary>
        /// Gives the left edge's X unless the anchor is Right, which gives the right edge: X = 10
        /// with width 100 gives 110.
        /// </summary>
        public int GetHorizontalCoord()
        {
            int x = this._rect.X;
            if (this._anchor == AnchorType.Right)
                x += this._rect.Width;
            return x;
        }
        /// <summary>
        /// Midpoint of the anchored side moved outward by the margin: for the rectangle (10, 20,
        /// 100, 40) a Top point gives (60, 15) and a Right point gives (115, 40); TopBottom and any
        /// other anchor give Point.Empty.
        /// </summary>
        public Point GetDockPoint()
        {
            Point pt = Point.Empty;
            switch (this._anchor)
            {
                case AnchorType.Top:
                    pt.X = _rect.X + _rect.Width / 2;
                    pt.Y = _rect.Y - _DockMargin;
                    break;
                case AnchorType.Bottom:
                    pt.X = _rect.X + _rect.Width / 2;
                    pt.Y = _rect.Bottom + _DockMargin;
                    break;
                case AnchorType.Left:
                    pt.X = _rect.X - _DockMargin;
                    pt.Y = _rect.Y + _rect.Height / 2;
                    break;
                case AnchorType.Right:
                    pt.X = _rect.Right + _DockMargin;
                    pt.Y = _rect.Y + _rect.Height / 2;
                    break;
                case AnchorType.TopBottom:
                    break;
            }
            return pt;
        }
        /// <summary>
        /// Same midpoints without the margin; integer division rounds odd sizes down, so width 101
        /// at X = 0 gives a midpoint X of 50.
        /// </summary>
        public Point GetPoint()
        {
            Point pt = Point.Empty;
            switch (this._anchor)
            {
                case AnchorType.Top:
                    pt.X = _rect.X + _rect.Width / 2;
                    pt.Y = _rect.Y;
                    break;
                case AnchorType.Bottom:
                    pt.X = _rect.X + _rect.Width / 2;
                    pt.Y = _rect.Bottom;
                    break;
                case AnchorType.Left:
                    pt.X = _rect.X;
                    pt.Y = _rect.Y + _rect.Height / 2;
                    break;
                case AnchorType.Right:
                    pt.X = _rect.Right;
                    pt.Y = _rect.Y + _rect.Height / 2;
                    break;
                case AnchorType.TopBottom:
                    break;
            }
            return pt;
        }
        #endregion
        #region Internal Methods
        /// <summary>
        /// Each setter re-ranks the owning snap at once, so a caller changing several values causes
        /// one re-rank per change.
        /// </summary>
        internal void UpdateY(int y)
        {
            this._rect.Y = y;
            this._snap.UpdateRank();
        }
        internal void UpdateX(int x)
        {
            this._rect.X = x;
            this._snap.UpdateRank();
        }
        internal void UpdateWidth(int w)
        {
            this._rect.Width = w;
            this._snap.UpdateRank();
        }
        internal void UpdateHeight(int h)
        {
            this._rect.Height = h;
            this._snap.UpdateRank();
        }

        #endregion
    }
}
