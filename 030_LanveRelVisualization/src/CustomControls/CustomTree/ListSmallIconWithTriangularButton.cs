/*
 * Adds a clickable triangle near the right edge of a small-icon list row. TriggerMouseMove tracks
 * whether the pointer is inside the triangle and switches the tree's cursor to a hand or an arrow
 * only when that changes. TriggerMouseDown depends on that tracked state: a press over the
 * triangle, with ShowTriangle on and a handler attached, clears the state, resets the cursor,
 * repaints, and raises TriangleMouseDown with the node as sender. Enter and leave reset the cursor
 * to Default. Draw adds the triangle over the base row while the row is hovered or AlwaysShow is
 * set.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
	/// <summary>
	/// Summary description for ListSmallIconWithTriangularButtonImplementation.
	/// </summary>
    public class ListSmallIconWithTriangularButton : ListSmallIconImplementation
    {
        /// <summary>
        /// Set only by TriggerMouseMove. It is cleared on mouse enter and after a consumed triangle
        /// click.
        /// </summary>
        protected bool _mouseOverTriangle = false;
        protected bool _alwaysShow = false;
        protected bool _showTriangle = true;

        public ListSmallIconWithTriangularButton() {}

        #region Properties
        public bool IsMouseOverTriangle { get { return _mouseOverTriangle; } }
        public bool AlwaysShow { get { return _alwaysShow; } set { _alwaysShow = value; } } 
        /// <summary>
        /// Property to be used by Prism project
        /// </summary>
        public bool ShowTriangle { get { return _showTriangle; } set { _showTriangle = value; } } 

        protected Point TriangleTopLeft
        {
            get
            {
                // y = (RowHeight - 10) / 2. x is the larger of the scroll width and the client
                // width minus 4, less 16, less the row's Owner.X. Example: RowHeight 20, scroll
                // width 180, client width 200, Owner.X 10 gives y 5 and x 196 - 16 - 10 = 170. A
                // visible vertical scrollbar adds 2, making it 172.
                int x=0, y=0;
                if ((Owner!=null) && (Owner.Owner!=null)) 
                {
                    y = (Owner.Owner.RowHeight - 10)/2;
                    Size s = Owner.Owner.CustomScrollSize;
                    x = Math.Max(s.Width, Owner.Owner.CustomClientSize.Width-4)-12-4-Owner.X;
                    if (Owner.Owner.VerticalScrollbar.Visible) x+=2;
                }
                return new Point(x, y);
            }
        }
		#endregion
        #region TriangleMouseDown event
        // TriangleMouseDown will be raised on MouseDown within triangle only
        // user code can ignore it
        // signature is taken from OnClick
        public event System.EventHandler TriangleMouseDown;
        #endregion

        #region Public methods
        public override object Clone()
        {
            ListSmallIconWithTriangularButton copy = new ListSmallIconWithTriangularButton();
            if (Owner != null)
            {
                copy.SetOwner(Owner);
            }
            // The copy shares this delegate, so the same handlers hear triangle presses from both
            // instances. AlwaysShow and ShowTriangle start at their defaults in the copy.
            if (this.TriangleMouseDown != null)
            {
                copy.TriangleMouseDown = TriangleMouseDown;
            }
            return copy;
        }
        #endregion
        #region Triggered events

        public override void TriggerMouseMove(MouseEventArgs e)
        {
            base.TriggerMouseMove (e);
            // The base always runs first. Rows that are disabled or have no node skip triangle
            // tracking.
            if ((Owner == null) || (Owner.Node==null) || !Owner.Node.Enabled) return;
            
            if (TriangularPicture.IsContained(TriangleTopLeft, new Point(e.X, e.Y)))
            {
                // The cursor is changed only when the flag flips, not on every mouse move.
                if (!_mouseOverTriangle)
                {
                    _mouseOverTriangle = true;
                    Owner.Owner.Cursor = Cursors.Hand;
                }
            }
            else
            {
                if (_mouseOverTriangle)
                {
                    _mouseOverTriangle = false;
                    Owner.Owner.Cursor = Cursors.Arrow;
                }
            }
        }
        public override void TriggerMouseLeave(EventArgs e)
        {
            base.TriggerMouseLeave (e);
            if ((Owner==null) || (Owner.Node==null) || !Owner.Node.Enabled) return;
            // Leaving the row sets the cursor to Default, including after a hand cursor set over
            // the triangle.
            if (Owner.Owner.Cursor != Cursors.Default)
            {
                Owner.Owner.Cursor = Cursors.Default;
            }
        }
        public override void TriggerMouseEnter(EventArgs e)
        {
            base.TriggerMouseEnter (e);
            // The flag is cleared before the guard, so even a disabled row starts clean.
            _mouseOverTriangle = false;
            if ((Owner==null) || (Owner.Node==null) || !Owner.Node.Enabled) return;
            if (Owner.Owner.Cursor != Cursors.Default) 
            {
                Owner.Owner.Cursor = Cursors.Default;
            }
        }
        public override bool TriggerMouseDown(MouseEventArgs e)
        {
            base.TriggerMouseDown (e);

            // Returns true only when the triangle press was consumed. A press over the triangle
            // with no handler attached returns false and leaves the flag set.
            if ((Owner==null) || (Owner.Node==null) || !Owner.Node.Enabled) return false;
            if (ShowTriangle && _mouseOverTriangle)
            {
                if (this.TriangleMouseDown != null)
                {
                    // State is reset and the row repainted before the handler runs, so the row no
                    // longer looks hovered while the handler is busy.
                    _mouseOverTriangle = false;
                    Owner.Owner.Cursor = Cursors.Default;
                    Invalidate();
                    // The sender is the tree node, not this visual implementation.
                    TriangleMouseDown(Owner.Node, EventArgs.Empty);
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region Drawing
        public override void Draw(System.Windows.Forms.PaintEventArgs e)
        {
            // The triangle is drawn after the base row so it sits on top of the highlight and the
            // text.
            base.Draw (e);
            if (MouseOver || this.AlwaysShow)
            {
                if (ShowTriangle)
                {
                    CommonDrawingFunctions.DrawTriangular(e.Graphics, TriangleTopLeft);
                }
            }
        }
        #endregion
    }
}
