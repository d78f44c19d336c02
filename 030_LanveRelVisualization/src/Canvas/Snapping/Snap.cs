/*
 * Describes one candidate alignment between two rectangles along one axis, for snapping on the
 * canvas. A Snap pairs two SnapPt objects, each built from a rectangle and an anchor edge, and
 * computes a Rank when it is constructed. The Rank scores how the rectangles overlap across the
 * axis and how near their snap points are, and CompareTo orders snaps by it. The Suggest methods
 * give the coordinate or size that would line Point1's anchored edge up with Point2's, and Draw
 * renders the link between the two points. The subclasses in Snaps.cs override the distances, the
 * suggestions, the drawing and, in one case, the rank.
 */
using System;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Visualization.Canvas.Snapping
{
    public class Snap : IDrawable, IComparable
    {
        #region Members
        /// <summary>
        /// Score set by UpdateRank; a larger value is a stronger candidate, see UpdateRank for the
        /// formula.
        /// </summary>
        protected int _rank;

        /// <summary>
        /// Overlap class from the last UpdateRank; its numeric value forms the integer part of the
        /// rank.
        /// </summary>
        protected RankDistances _rankDistance;
        /// <summary>
        /// The Suggest methods compute values for Point1's rectangle from Point2's bounds.
        /// </summary>
        SnapPt _p1, _p2;
        AxisOrientation _axisType;
        Snapper _snapper;
        #endregion

        /// <summary>
        /// UpdateRank is virtual and is called here, so a subclass override runs before the
        /// subclass constructor body; the overrides in Snaps.cs only set the rank fields.
        /// </summary>
        internal Snap(Snapper snapper, Rectangle r1, AnchorType a1, Rectangle r2, AnchorType a2, AxisOrientation axisType)
        {
            _snapper = snapper;
            _p1 = new SnapPt(this, r1, a1);
            _p2 = new SnapPt(this, r2, a2);
            _axisType = axisType;
            UpdateRank();
        }

        #region Interface
        public int Rank
        {
            get { return _rank; }
        }

        public Snapper Snapper
        {
            get { return _snapper; }
        }

        public SnapPt Point1
        {
            get { return _p1; }
        }

        public SnapPt Point2
        {
            get { return _p2; }
        }

        public AxisOrientation AxisType
        {
            get { return _axisType; }
        }

        public virtual int AbsVDistance
        {
            get { return Math.Abs(VDistance); }
        }

        public virtual int AbsHDistance
        {
            get { return Math.Abs(HDistance); }
        }

        /// <summary>
        /// Signed difference, Point1 minus Point2; the Abs variants drop the sign.
        /// </summary>
        public virtual int VDistance
        {
            get { return _p1.GetVerticalCoord() - _p2.GetVerticalCoord(); }
        }

        public virtual int HDistance
        {
            get { return _p1.GetHorizontalCoord() - _p2.GetHorizontalCoord(); }
        }

        /// <summary>
        /// Picks the component along the snap axis: HDistance for Horizontal, VDistance for any
        /// other orientation.
        /// </summary>
        public virtual int AxisDistance
        {
            get
            {
                if (_axisType == AxisOrientation.Horizontal)
                {
                    return HDistance;
                }
                else
                {
                    return VDistance;
                }
            }
        }

        public virtual int AbsAxisDistance
        {
            get
            {
                if (_axisType == AxisOrientation.Horizontal)
                {
                    return AbsHDistance;
                }
                else
                {
                    return AbsVDistance;
                }
            }
        }
        #endregion

        #region Logic code

        #region enum RankDistances
        /// <summary>
        /// Values start at 1 so that even a Far snap gets an integer part of 1 in the rank; later
        /// members outrank earlier ones.
        /// </summary>
        protected enum RankDistances
        {
            Far = 1,
            Close,
            Contained
        }
        #endregion

        /// <summary>
        /// Classifies range a (a_near..a_far) against range b. Contained when a lies strictly
        /// inside b; Close when both ends of a are strictly greater, or both strictly less, than
        /// those of b; anything else, such as equal ends or b inside a, stays Far. Example:
        /// a=10..30, b=0..40 gives Contained; a=10..50, b=0..40 gives Close.
        /// </summary>
        static RankDistances GetRankDistances(int a_near, int a_far, int b_near, int b_far)
        {
            RankDistances ret = RankDistances.Far;
            if (a_far > b_near || a_near > b_far)
            {
                ret = RankDistances.Far;
            }
            if ((a_near > b_near && a_far > b_far)
            || (a_near < b_near && a_far < b_far))
            {
                ret = RankDistances.Close;
            }
            if (a_near > b_near && a_far < b_far)
            {
                ret = RankDistances.Contained;
            }
            return ret;
        }

        /// <summary>
        /// Horizontal snaps compare the rectangles' vertical extents and the Y gap between the snap
        /// points; other axes use the horizontal extents and the X gap.
        /// </summary>
        internal virtual void UpdateRank()
        {
            int a, b, c, d;
            int distance;
            if (_axisType == AxisOrientation.Horizontal)
            {
                a = _p1.Bounds.Top;
                b = _p1.Bounds.Bottom;
                c = _p2.Bounds.Top;
                d = _p2.Bounds.Bottom;
                distance = Math.Abs(_p1.GetPoint().Y - _p2.GetPoint().Y);
            }
            else
            {
                a = _p1.Bounds.Left;
                b = _p1.Bounds.Right;
                c = _p2.Bounds.Left;
                d = _p2.Bounds.Right;
                distance = Math.Abs(_p1.GetPoint().X - _p2.GetPoint().X);
            }
            _rankDistance = GetRankDistances(a, b, c, d);
            // Clamping to 1 avoids a division by zero below and caps the distance term at 1.
            if (distance == 0) distance = 1;
            // Rank = round((class + 1/sqrt(distance)) * 1000). Example: Close (2) with a gap of 4
            // gives (2 + 0.5) * 1000 = 2500; a gap of 0 becomes 1 and gives 3000. Because the
            // distance term is at most 1, a lower class can at most tie a higher one.
            _rank = (int)Math.Round((((int)_rankDistance + 1 / Math.Sqrt(distance)) * 1000));
        }

        /// <summary>
        /// Returns the new Y (Vertical) or X (Horizontal) for Point1's rectangle so its anchored
        /// edge matches the same edge of Point2's. Top or Left aligns the leading edges; any other
        /// anchor aligns the trailing edges by subtracting Point1's own size, e.g. Point2 bottom
        /// 100 and height 30 give Y 70.
        /// </summary>
        internal virtual int SuggestRelocationOnPoint1()
        {
            int ret;
            if (_axisType == AxisOrientation.Vertical)
            {
                if (_p1.Anchor == AnchorType.Top)
                {
                    ret = _p2.Bounds.Y;
                }
                else
                {
                    ret = _p2.Bounds.Bottom - _p1.Bounds.Height;
                }
            }
            else
            {
                if (_p1.Anchor == AnchorType.Left)
                {
                    ret = _p2.Bounds.X;
                }
                else
                {
                    ret = _p2.Bounds.Right - _p1.Bounds.Width;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the new height or width for Point1's rectangle when it is stretched to Point2's
        /// matching edge. A Top or Left anchor keeps Point1's bottom or right and moves its top or
        /// left, e.g. bottom 50 and Point2 top 20 give 30; otherwise the top or left stays and the
        /// far edge moves to Point2's.
        /// </summary>
        internal virtual int SuggestResizeOnPoint1()
        {
            int ret;
            if (_axisType == AxisOrientation.Vertical)
            {
                if (_p1.Anchor == AnchorType.Top)
                {
                    ret = _p1.Bounds.Bottom - _p2.Bounds.Top;
                }
                else
                {
                    ret = _p2.Bounds.Bottom - _p1.Bounds.Top;
                }
            }
            else
            {
                if (_p1.Anchor == AnchorType.Left)
                {
                    ret = _p1.Bounds.Right - _p2.Bounds.Left;
                }
                else
                {
                    ret = _p2.Bounds.Right - _p1.Bounds.Left;
                }
            }
            return ret;
        }


        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders by Rank ascending, so a sorted list ends with the strongest snap. The argument is
        /// checked for null and for being a Snap before the cast.
        /// </summary>
        public int CompareTo(object o)
        {
            PrismNullArgumentException.VerifyNotNull(o, "snap");
            TypeErrorException.CheckType<Snap>(o);
            Snap snap = (o as Snap);
            if (snap.Rank == Rank)
            {
                return 0;
            }
            else if (snap.Rank > Rank)
            {
                return -1;
            }
            else
            {
                return 1;
            }

        }

        #endregion

        #region IDrawable Members

        public virtual void Draw(Common.ExtendedGraphics eg)
        {
            PrismNullArgumentException.VerifyNotNull(eg, "eg");
            // Polyline from Point1 to its dock point, across to Point2's dock point, then to
            // Point2.
            Point[] points = new Point[]
            {
                _p1.GetPoint(),
                _p1.GetDockPoint(),
                _p2.GetDockPoint(),
                _p2.GetPoint()
            };
            // The background pen goes first and the snapper pen is drawn over the same points.
            eg.Graphics.DrawLines(CPens.SnapperBackground, points);
            eg.Graphics.DrawLines(CPens.Snapper, points);
        }
        #endregion

    }

}
