/*
 * Marks one edge of a rectangle, chosen by its anchor. It gives the coordinate of that edge, the
 * midpoint of the edge, and a dock point pushed _DockMargin outward from that midpoint. The stored
 * rectangle can be adjusted field by field through the internal Update methods.
 */
using System.Windows;
using System.Windows.Controls;

namespace Prism.Dravovex.Managers.Snapping
{
    public class SnapPt
    {
        /// <summary>
        /// The distance by which GetDockPoint pushes the point outward from the anchored edge.
        /// </summary>
        public const int _DockMargin = 5;

        private SnapType _anchor;
        /// <summary>
        /// Rect is a struct, so Bounds hands out a copy, and the Update methods change only this
        /// stored value.
        /// </summary>
        private Rect _rect;

        #region Construction

        internal SnapPt(Rect rect, SnapType anchor)
        {
            _rect = rect;
            _anchor = anchor;
        }

        #endregion

        #region Public Members

        public SnapType Anchor
        {
            get
            {
                return _anchor;
            }
        }

        public Rect Bounds
        {
            get
            {
                return _rect;
            }
        }

        /// <summary>
        /// Gives the bottom edge for a Bottom anchor and the top edge for every other anchor, Left
        /// and Right included. Example: rect (10,20,30,40) anchored Bottom gives 60.
        /// </summary>
        public double GetVerticalCoord()
        {
            double val = _rect.Y;

            if (_anchor == SnapType.Bottom)
                val += _rect.Height;

            return val;
        }

        /// <summary>
        /// Gives the right edge for a Right anchor and the left edge otherwise. Example: rect
        /// (10,20,30,40) anchored Right gives 40.
        /// </summary>
        public double GetHorizontalCoord()
        {
            double val = _rect.X;

            if (_anchor == SnapType.Right)
                val += _rect.Width;

            return val;
        }

        /// <summary>
        /// Takes the midpoint of the anchored edge and moves it outward by 5. Example: rect
        /// (10,20,30,40) anchored Top gives (25,15). An anchor no case matches, such as Top|Bottom,
        /// leaves (0,0).
        /// </summary>
        public Point GetDockPoint()
        {
            Point res = new Point(0, 0);

            switch (_anchor)
            {
                case SnapType.Top:
                    res.X = _rect.X + (_rect.Width / 2);
                    res.Y = _rect.Y - _DockMargin;

                    break;
                case SnapType.Bottom:
                    res.X = _rect.X + (_rect.Width / 2);
                    res.Y = _rect.Bottom + _DockMargin;

                    break;
                case SnapType.Left:
                    res.X = _rect.X - _DockMargin;
                    res.Y = _rect.Y + (_rect.Height / 2);

                    break;
                case SnapType.Right:
                    res.X = _rect.Right + _DockMargin;
                    res.Y = _rect.Y + (_rect.Height / 2);

                    break;
                case SnapType.Top | SnapType.Bottom:
                    break;
            }


            return res;
        }

        /// <summary>
        /// Same as GetDockPoint without the margin. Top on (10,20,30,40) gives (25,20). An anchor
        /// that matches no case also gives (0,0).
        /// </summary>
        public Point GetPoint()
        {

            Point res = new Point(0, 0);

            switch (_anchor)
            {
                case SnapType.Top:
                    res.X = _rect.X + (_rect.Width / 2);
                    res.Y = _rect.Y;

                    break;
                case SnapType.Bottom:
                    res.X = _rect.X + (_rect.Width / 2);
                    res.Y = _rect.Bottom;

                    break;
                case SnapType.Left:
                    res.X = _rect.X;
                    res.Y = _rect.Y + (_rect.Height / 2);

                    break;
                case SnapType.Right:
                    res.X = _rect.Right;
                    res.Y = _rect.Y + (_rect.Height / 2);

                    break;
                case SnapType.Top | SnapType.Bottom:
                    break;
            }

            return res;
        }

        #endregion

        #region Internal Members

        /// <summary>
        /// WPF's Rect throws if the width or height setters below get a negative value.
        /// </summary>
        internal void UpdateY(double y)
        {
            _rect.Y = y;
        }

        internal void UpdateX(double x)
        {
            _rect.X = x;
        }

        internal void UpdateWidth(double w)
        {
            _rect.Width = w;
        }


        internal void UpdateHeight(double h)
        {
            _rect.Height = h;
        }
        #endregion
    }
}
