/*
 * Extends the large-icon list node with a small triangular button drawn near the right edge of the
 * row. The button's position is computed from the owning control's client and scroll sizes,
 * relative to the node's own origin. Mouse-move hit-testing keeps a hover flag and switches the
 * cursor between hand and arrow. A left or other mouse-down on the hovered triangle raises
 * TriangleMouseDown with the node as sender and reports the click as handled. The triangle is
 * painted after the base node, either while the mouse is over the node or always when AlwaysShow
 * is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
    /// <summary>
    /// This implementation is extension of ListLargeIconImpl
    /// with a triangular button on customer control right
    /// </summary>
    public class ListLargelIconWithTriangularButton : ListLargeIconImplementation
    {
        private const int cHMarin = 2;
        private const int cCaptionVPadding = 1;
        private const int cImageHPadding = 4;
        private static int cImageSize = 32;

        /// <summary>
        /// Set only by TriggerMouseMove; TriggerMouseDown acts on it, so a press counts as a
        /// triangle click only if a move over the triangle came first.
        /// </summary>
        protected bool _mouseOverTriangle;
        /// <summary>
        /// When true, the triangle is painted even when the mouse is not over the node.
        /// </summary>
        protected bool _alwaysShow;
        protected bool _showTriangle = true;

        public ListLargelIconWithTriangularButton()
        {
        }

        public bool IsMouseOverTriangle
        {
            get { return _mouseOverTriangle; }
        }

        public bool AlwaysShow
        {
            get { return _alwaysShow; }
            set { _alwaysShow = value; }
        }

        public bool ShowTriangle
        {
            get { return _showTriangle; }
            set { _showTriangle = value; }
        }

        /// <summary>
        /// Node-relative coordinates: subtracting Owner.X keeps the triangle at the control's right
        /// edge however far the node is indented. Example: client width 300, scroll width 200,
        /// Owner.X 20, row height 40 gives x = max(200, 296) − 12 − 4 − 20 = 260 and y = (40 − 10)
        /// / 2 = 15.
        /// </summary>
        protected Point TriangleTopLeft
        {
            get
            {
                int x = 0;
                int y = 0;

                if (Owner != null && Owner.Owner != null)
                {
                    y = (Owner.Owner.RowHeight - 10)/2;
                    Size customScrollSize = Owner.Owner.CustomScrollSize;

                    x = Math.Max(customScrollSize.Width, Owner.Owner.CustomClientSize.Width - cHMarin*2) - 12 - cHMarin*2 - Owner.X;
                    if (Owner.Owner.VerticalScrollbar.Visible)
                    {
                        x += 2;
                    }
                }
                return new Point(x, y);
            }
        }

        /// <summary>
        /// Raised with Owner.Node as the sender and EventArgs.Empty.
        /// </summary>
        public event EventHandler TriangleMouseDown;

        public override object Clone()
        {
            ListLargelIconWithTriangularButton impl = new ListLargelIconWithTriangularButton();

            impl.Font = Font;
            impl._alwaysShow = _alwaysShow;
            impl._showTriangle = _showTriangle;

            if (Owner != null)
            {
                impl.SetOwner(Owner);
            }
            if (TriangleMouseDown != null)
            {
                // The clone receives the same delegate, so clicks on either copy reach the same
                // handlers.
                impl.TriangleMouseDown = TriangleMouseDown;
            }

            return impl;
        }

        public override void TriggerMouseMove(MouseEventArgs e)
        {
            base.TriggerMouseMove(e);
            if (Owner == null || Owner.Node == null || !Owner.Node.Enabled)
            {
                return;
            }
            // The flag and cursor change only on entering or leaving the triangle, not on every
            // move.
            if (TriangularPicture.IsContained(TriangleTopLeft, new Point(e.X, e.Y)))
            {
                if (!_mouseOverTriangle)
                {
                    _mouseOverTriangle = true;
                    Owner.Owner.Cursor = Cursors.Hand;
                }
            }
            else if (_mouseOverTriangle)
            {
                _mouseOverTriangle = false;
                Owner.Owner.Cursor = Cursors.Arrow;
            }
        }

        public override void TriggerMouseLeave(EventArgs e)
        {
            base.TriggerMouseLeave(e);
            if (Owner == null || Owner.Node == null || !Owner.Node.Enabled)
            {
                return;
            }
            if (Owner.Owner.Cursor != Cursors.Default)
            {
                Owner.Owner.Cursor = Cursors.Default;
            }
        }

        public override void TriggerMouseEnter(EventArgs e)
        {
            base.TriggerMouseEnter(e);
            // Cleared before the enabled check so a hover state left from an earlier visit cannot
            // carry into this one.
            _mouseOverTriangle = false;
            if (Owner == null || Owner.Node == null || !Owner.Node.Enabled)
            {
                return;
            }
            if (Owner.Owner.Cursor != Cursors.Default)
            {
                Owner.Owner.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns true only when the triangle is shown, hovered and has a subscriber; the hover
        /// state and cursor are reset and the node repainted before the handler runs.
        /// </summary>
        public override bool TriggerMouseDown(MouseEventArgs e)
        {
            base.TriggerMouseDown(e);
            if (Owner == null || Owner.Node == null || !Owner.Node.Enabled)
            {
                return false;
            }
            if (ShowTriangle)
            {
                if (_mouseOverTriangle)
                {
                    if (TriangleMouseDown != null)
                    {
                        _mouseOverTriangle = false;
                        Owner.Owner.Cursor = Cursors.Default;
                        Invalidate();
                        TriangleMouseDown(Owner.Node, EventArgs.Empty);
                        return true;
                    }
                }
            }
            return false;
        }

        public override void Draw(PaintEventArgs e)
        {
            // The triangle is drawn after the base node so it sits on top of the node's caption
            // and background.
            base.Draw(e);
            if (MouseOver ||
                AlwaysShow)
            {
                if (ShowTriangle)
                {
                    CommonDrawingFunctions.DrawTriangular(e.Graphics, TriangleTopLeft);
                }
            }
        }
    }
}
