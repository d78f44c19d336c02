/*
 * Keeps the movable graphic elements of one canvas and routes mouse input to them and to a single
 * shared header. OnCanvasMouseMove finds the topmost element under the pointer, picks which
 * element the header attaches to, and updates oCurrTopMostGE by firing leave, enter, move or
 * dragging. The down, up, click and hover handlers give the header the first chance and otherwise
 * forward to that current element. Several properties start at the current element and walk down
 * nested containers through CurrentObject to find the deepest, scrollable or drop-target element.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.Commands;

namespace LanveRel.Visualization.Canvas
{
    public class CanvasGEManager
    {
        #region --attribute---

        private const int cElementPadding = 12;

        private CanvasHeader.CanvasHeader _header;
        private Canvas _owner;
        /// <summary>
        /// Created on first use through Elements. Its order matters: MoveToFront reorders it, and a
        /// higher index is treated as being in front when the header owner is chosen.
        /// </summary>
        private MovableGraphicElements oObjects;    //inserted ge rectangle
        //current activated ge rectangle
        private LanveRel.Visualization.Canvas.GraphicElements.GraphicElementBase oFocusedElement;
        /// <summary>
        /// Element the pointer is currently over, set on enter or drag and cleared on leave. Every
        /// CurrentObject and sub-element walk starts here.
        /// </summary>
        private MovableGraphicElement oCurrTopMostGE;

        #endregion

        #region -- constructor --
        internal CanvasGEManager(Canvas owner)
        {
            _owner = owner;
            _header = new CanvasHeader.CanvasHeader(_owner);
        }

        #endregion

        #region -- properties --
        internal GraphicElementBase FocusedElement
        {
            get { return oFocusedElement; }
            set { oFocusedElement = value; }
        }

        /// <summary>
        /// Walks down the CurrentObject chain and keeps the last IScrollable seen, so the deepest
        /// one wins. Example: a scrollable container A whose current object is a plain element B
        /// returns A. A container with no current object makes tempO null, and the next pass breaks
        /// out.
        /// </summary>
        internal IScrollable CurrentIScrollable
        {
            get
            {
                //get the container's current object, until its not container any more.
                LanveRel.Visualization.Canvas.GraphicElements.GraphicElementBase tempO = this.oCurrTopMostGE;
                IScrollable tempScrollable = null;
                while (true)
                {
                    if (tempO is IScrollable)
                    {
                        tempScrollable = tempO as IScrollable;
                    }
                    if (tempO is LanveRel.Visualization.Canvas.GraphicElements.GraphicElementContainer)
                    {
                        tempO = ((LanveRel.Visualization.Canvas.GraphicElements.GraphicElementContainer)tempO).CurrentObject;
                        continue;
                    }
                    else
                        break;
                }
                return tempScrollable;
            }
        }

        public CanvasHeader.CanvasHeader CanvasHeader
        {
            get { return _header; }
        }

        /// <summary>
        /// Stops at the first element that is not a container or whose container has no current
        /// child. It returns null only when there is no current element.
        /// </summary>
        internal GraphicElementBase CurrentSubElement
        {
            get
            {
                LanveRel.Visualization.Canvas.GraphicElements.GraphicElementBase tempO = this.oCurrTopMostGE;
                while (tempO != null && tempO is LanveRel.Visualization.Canvas.GraphicElements.GraphicElementContainer && ((LanveRel.Visualization.Canvas.GraphicElements.GraphicElementContainer)tempO).CurrentObject != null)
                {
                    tempO = ((LanveRel.Visualization.Canvas.GraphicElements.GraphicElementContainer)tempO).CurrentObject;
                }
                return tempO;
            }
        }

        /// <summary>
        /// A MovableControlContainer is returned as is, without descending. Otherwise the walk goes
        /// only through containers that allow drops on children, remembering the last IDropable
        /// container it passes.
        /// </summary>
        internal GraphicElementBase CurrentDropableSubElement
        {
            get
            {
                GraphicElementBase tempIDrop = null;
                LanveRel.Visualization.Canvas.GraphicElements.GraphicElementBase tempO = this.oCurrTopMostGE;

                if (tempO is MovableControlContainer)
                    return tempO;

                while (tempO != null && tempO is LanveRel.Visualization.Canvas.GraphicElements.GraphicElementContainer
                    && (tempO as LanveRel.Visualization.Canvas.GraphicElements.GraphicElementContainer).AllowDropOnChildren
                    && (tempO as LanveRel.Visualization.Canvas.GraphicElements.GraphicElementContainer).CurrentObject != null)
                {
                    if (tempO is LanveRel.Visualization.Canvas.Interfaces.IDropable)
                    {
                        tempIDrop = tempO;
                    }
                    tempO = ((LanveRel.Visualization.Canvas.GraphicElements.GraphicElementContainer)tempO).CurrentObject;
                }

                // Example: an IDropable container C whose current child D is a plain element; the
                // loop sets tempIDrop to C and tempO to D, and since D is not IDropable, C is
                // returned.
                if (!(tempO is IDropable) && tempIDrop is IDropable)
                    tempO = tempIDrop;// IDrop priority

                return tempO;
            }
        }

        internal Canvas Owner
        {
            get { return this._owner; }
        }

        public MovableGraphicElements Elements
        {
            get
            {
                if (this.oObjects == null)
                    this.oObjects = new MovableGraphicElements();
                return this.oObjects;
            }
        }

        public MovableGraphicElement CurrentObject
        {
            get { return this.oCurrTopMostGE; }
            set { this.oCurrTopMostGE = value; }
        }

        #endregion

        #region -- internal methods --

        /// <summary>
        /// Get elements that completely lays in the input rectangle.
        /// </summary>
        /// <param name="rec"></param>
        /// <returns></returns>
        internal GraphicElementsCollection GetContainedElements(Rectangle rec)
        {
            // Returns an empty collection, never null, when nothing matches; the order follows
            // Elements.
            GraphicElementsCollection tempGes = new GraphicElementsCollection();
            foreach (LanveRel.Visualization.Canvas.GraphicElements.GraphicElementBase ge in Elements)
            {
                if (ge.IsContainedBy(rec))
                {
                    tempGes.Add(ge);
                }
            }
            return tempGes;
        }

        /// <summary>
        /// Get all the elements which intersect with the given rectangle.
        /// </summary>
        /// <param name="rec">Given rectangle</param>
        /// <returns>Elements interseted with the given rectangle.</returns>
        internal GraphicElementsCollection GetVisibleElements(Rectangle rec)
        {
            GraphicElementsCollection tempGes = new GraphicElementsCollection();
            foreach (LanveRel.Visualization.Canvas.GraphicElements.GraphicElementBase ge in Elements)
            {
                if (ge.IntersectWith(rec))
                {
                    tempGes.Add(ge);
                }
            }
            return tempGes;
        }

        internal GraphicElementsCollection GetVisibleElements()
        {
            // Uses the canvas's currently visible area in canvas-world coordinates.
            return this.GetVisibleElements(this._owner.CurrentDisplayRectangleInCanvasWorld);
        }

        /// <summary>
        /// Returns the first element in Elements order for which IsOver is true, or null. Unlike
        /// mouse move, it does not use TopMostAtPoint.
        /// </summary>
        internal LanveRel.Visualization.Canvas.GraphicElements.GraphicElementBase GetElementsAt(Point p, MouseStatus reason)
        {
            foreach (LanveRel.Visualization.Canvas.GraphicElements.GraphicElementBase ge in this.Elements)
            {
                if (ge.IsOver(p, reason))
                {
                    return ge;
                }
            }
            return null;
        }

        internal void ForceMouseLeaveCurrentObject()
        {
            // Does nothing when no element is current; otherwise the element gets a leave before
            // the reference is dropped.
            if (this.oCurrTopMostGE == null) return;
            this.oCurrTopMostGE.TriggerMouseLeave(EventArgs.Empty);
            this.oCurrTopMostGE = null;
        }

        /// <summary>
        /// The header takes the release whenever its button is down, even if the pointer has left
        /// it. Otherwise the current element gets it only if the pointer is over it or the element
        /// sets GetOutOfBoundsMouseUp. Returns true when either handled it.
        /// </summary>
        internal virtual bool TriggerMouseUp(MouseEventArgs e)
        {
            bool result = false;
            if (_header.MouseDown)
            {
                _header.TriggerMouseUp(e);
                result = true;
            }
            else if (this.CurrentObject != null)
            {
                if (this.CurrentObject.IsOver(new Point(e.X, e.Y), MouseStatus.MouseUp)
                    || this.CurrentObject.GetOutOfBoundsMouseUp)
                {
                    this.CurrentObject.TriggerMouseUp(e);
                    result = true;
                }
            }
            return result;
        }

        internal virtual void TriggerMouseHover(MouseEventArgs e)
        {
            // The header only stops the hover when the pointer is over it and its handler reports
            // the hover as handled.
            if (_header.MouseOver && _header.TriggerMouseHover(e))
                return;
            if (this.CurrentObject == null)
                return;
            this.CurrentObject.TriggerMouseHover(e);
        }

        internal virtual bool TriggerMouseDown(MouseEventArgs e)
        {
            if (_header.MouseOver && _header.TriggerMouseDown(e))
                return true;
            if (this.CurrentObject == null)
                return false;

            // The press is reported as unhandled if the pointer is not on the current element by
            // the MouseDown hit-test.
            if (!this.CurrentObject.IsOver(new Point(e.X, e.Y), MouseStatus.MouseDown))
                return false;

            //Layering:
            if (this.CurrentObject.MoveToFrontOnClick && this.Owner.MouseDownBringToFront)
            {
                if (this.CurrentObject.Content != null && this.CurrentObject.Content.Document != null
                    && this.CurrentObject.Content.Document.ContextCommands.ContainsKey("BringToFront"))
                {
                    BringToFrontCommand c = this.CurrentObject.Content.Document.CreateContextCommand("BringToFront") as BringToFrontCommand;
                    // Undo is turned off for this command, so raising an element by clicking it
                    // adds no undo step.
                    c.SupportUndo = false;
                    c.Execute();
                }
                else
                {
                    Elements.MoveToFront(this.CurrentObject);
                }
            }

            this.CurrentObject.TriggerMouseDown(e);
            return true;
        }

        internal virtual bool TriggerMouseClick(MouseEventArgs e)
        {
            if (_header.MouseOver && _header.TriggerMouseClick())
                return true;

            if (this.CurrentObject == null)
                return false;

            // Uses the same MouseDown hit-test as TriggerMouseDown, so a click is accepted exactly
            // where a press would be.
            if (!this.CurrentObject.IsOver(new Point(e.X, e.Y), MouseStatus.MouseDown))
                return false;

            this.CurrentObject.TriggerMouseClick(e);
            return true;
        }

        internal void OnCanvasMouseMove(MouseEventArgs e)
        {
            // The Elements access also creates oObjects if needed, which the IndexOf calls below
            // rely on.
            MovableGraphicElement tempGE = (MovableGraphicElement)Elements.TopMostAtPoint(_owner, new Point(e.X, e.Y), MouseStatus.MouseMove);

            // In focusless state only a single selection under the pointer is kept. Setting tempGE
            // to null also makes the code below treat the pointer as over no element.
            if (_owner.FocusLessState && tempGE != null)
            {
                //while in focusless state, only max one selection support header and that is the one also at point
                if (_owner.Selections.Count != 1 || (_owner.Selections.Count == 1 && _owner.Selections[0] != tempGE))
                {
                    tempGE = null;
                }
            }

            ICanvasHeaderOwner headerOwner = null;

            // The focused selection keeps the header while the pointer is inside its widened
            // bounds, which cover the element, its header and padding. This lets the pointer move
            // onto the header, outside the element, without losing it.
            if (_owner.Selections.FocusedSelection != null)
            {
                MovableGraphicElement selection = _owner.Selections.FocusedSelection;
                if (selection is ICanvasHeaderOwner)
                {
                    //bounds of header + current bounds containing padding
                    if (LanveRel.Visualization.Canvas.CanvasHeader.CanvasHeader.GetWidenBounds(selection as ICanvasHeaderOwner, selection.Bounds, _owner).Contains(e.X, e.Y))
                    {
                        headerOwner = selection as ICanvasHeaderOwner;
                    }
                }
            }

            // Otherwise the element under the pointer gets the header only if none is attached, or
            // if it lies later in oObjects than the header's current element.
            if (headerOwner == null && tempGE != null && tempGE is ICanvasHeaderOwner)
            {
                if (!_header.HasElement)
                {
                    headerOwner = tempGE as ICanvasHeaderOwner;
                }
                else if (oObjects.IndexOf(tempGE) > oObjects.IndexOf(_header.Element as MovableGraphicElement))
                {
                    //it's front and on top
                    headerOwner = tempGE as ICanvasHeaderOwner;
                }
            }

            // Attaches only when the owner actually changes, so the same element is not
            // re-attached on every move.
            if (!_owner.FocusLessState && headerOwner != null && _header.Element != headerOwner)
            {
                _header.Attach(headerOwner);
            }

            bool mouseHandled = false;
            // Read before the hit-test, so that a leave and detach are sent only when the pointer
            // was over the header and now is not.
            bool overHeader = _header.MouseOver;

            if (_header.IsOver(new Point(e.X, e.Y)))
            {
                mouseHandled = _header.TriggerMouseMove(e);
            }
            else
            {
                if (overHeader)
                {
                    _header.TriggerMouseLeave(e);
                    _header.Dettach(true);
                }
            }

            // Three cases follow: no element under the pointer, the same element as before, or a
            // different one. An element being dragged stays current, and the early return skips
            // the edge handling below.
            if (tempGE == null)
            {
                if (oCurrTopMostGE != null)
                {
                    if (oCurrTopMostGE.IsDragged == true)
                    {
                        // if mouse is inside of displayrectangle but outside of ge bounds, we trigger mouse dragging
                        oCurrTopMostGE.TriggerMouseDragging();
                        return;
                    }
                    TriggerMouseLeaveCurrentElement(e);
                }
            }
            else if (oCurrTopMostGE == tempGE && !mouseHandled)
            {
                oCurrTopMostGE.TriggerMouseMove(e);
            }
            else
            {
                // first, call mouse leave on last element
                if (oCurrTopMostGE != null)
                {
                    if (oCurrTopMostGE.IsDragged == true)
                    {
                        // if mouse is inside of displayrectangle but outside of ge bounds, we trigger mouse dragging
                        oCurrTopMostGE.TriggerMouseDragging();
                        return;
                    }
                    this.TriggerMouseLeaveCurrentElement(e);
                }
                // check if mouse enters new element
                if (!mouseHandled)
                {
                    mouseHandled = true;
                    TriggerMouseEnterElement(tempGE, e);
                }
            }

            // Edges react to the pointer only when it is over no element; otherwise any current
            // edge is reset and the canvas is repainted.
            if (!_owner.FocusLessState && _owner.SupportEdges)
            {
                if (CurrentObject == null)
                {
                    _owner.Edges.OnCanvasMouseMove(e);
                }
                else if (_owner.Edges.CurrentEdge != null)
                {
                    _owner.Edges.ResetCurrentEdge(e);
                    _owner.Invalidate();
                }
            }
        }

        /// <summary>
        /// Assumes a current element exists; both callers check this first.
        /// </summary>
        protected void TriggerMouseLeaveCurrentElement(MouseEventArgs e)
        {
            oCurrTopMostGE.TriggerMouseLeave(e);
            oCurrTopMostGE = null;
        }

        /// <summary>
        /// The current element is set before enter fires, so handlers already see it as
        /// CurrentObject.
        /// </summary>
        protected void TriggerMouseEnterElement(MovableGraphicElement tempGE, MouseEventArgs e)
        {
            oCurrTopMostGE = tempGE;
            oCurrTopMostGE.TriggerMouseEnter(e);
        }

        /// <summary>
        /// Replaces the current element without firing leave or enter, then converts the point to
        /// element-local coordinates. Example: p (150, 90) on an element at (100, 40) becomes (50,
        /// 50).
        /// </summary>
        internal void OnCanvasMouseDrag(Point p)
        {
            this.oCurrTopMostGE = this.Elements.TopMostAtPoint(_owner, p, MouseStatus.MouseDrag) as MovableGraphicElement;
            if (this.oCurrTopMostGE != null)
            {
                p.X -= this.oCurrTopMostGE.X;
                p.Y -= this.oCurrTopMostGE.Y;
                this.oCurrTopMostGE.OnCanvasMouseDrag(p);
            }
        }

        #endregion
    }
}
