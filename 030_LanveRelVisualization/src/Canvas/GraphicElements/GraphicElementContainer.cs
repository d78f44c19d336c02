using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows.Forms;
using Drawing = System.Drawing;
using Prism.Runtime.Common.Menus;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Printing;
using LanveRel.Visualization.Canvas.GraphicElements.StateElement;
using LanveRel.Visualization.Canvas.Interfaces;


namespace LanveRel.Visualization.Canvas.GraphicElements
{
	/// <summary>
	/// Summary description for GraphicElementContainer.
	/// </summary>
	[System.CLSCompliant(false)]
	public abstract class GraphicElementContainer : GraphicElementBase, IlmntContainer
	{
		protected bool oMouseOverContainer = false;
		protected GraphicElementsCollection oObjects;

		// The element that has focus on this container
		protected GraphicElementBase oFocusedObject;
		// The element that the mouse is currently over
		protected GraphicElementBase oCurrentObject;
		// Whether on the next OnMouseDown, we need to recaluclate the current object
		protected bool _recalcCurrObject;
		
		// Element that's on top of everything else, and that receives mouse events.
		protected GraphicElementBase _topLayerElement;

		public GraphicElementContainer(Canvas canvas): base(canvas)
		{
			oObjects = new GraphicElementsCollection();
		}

		public GraphicElementContainer(Canvas canvas, string EID): base(canvas, EID)
		{
			oObjects = new GraphicElementsCollection();
		}
		
		public GraphicElementContainer(Canvas canvas, Drawing.Point location): base(canvas, location)
		{
			oObjects = new GraphicElementsCollection();
		}
		
		public GraphicElementContainer(Canvas canvas, Drawing.Point location, Drawing.Size size): base(canvas, location, size)
		{
			oObjects = new GraphicElementsCollection();
		}
		
		public GraphicElementContainer(Canvas canvas, Drawing.Point location, Drawing.Size size, GraphicElementsCollection goc): base(canvas, location, size)
		{
			oObjects = new GraphicElementsCollection(goc);
		}

		public override void Dispose()
		{
			if (Disposed)
				return;

			// The top layer element is normally also a child and gets disposed in the loop below,
			// so it is disposed here only when it is no longer a child, which stops it being
			// disposed twice.
			if (_topLayerElement != null && !oObjects.Contains(_topLayerElement))
			{
				_topLayerElement.Dispose();
				_topLayerElement = null;
			}

			for (int lnCount = 0; lnCount < oObjects.Count; lnCount++)
			{
				oObjects[lnCount].Dispose();
			}
			base.Dispose();
		}

		public virtual void Add(Ilmnt lmnt)
		{
			GraphicElementBase e = lmnt as GraphicElementBase;
			if (e == null)
				return;

			// The element is added to the children before its Parent is set, and Parent is
			// assigned only when it differs, which avoids setting the same parent a second time.
			oObjects.Add(e);

			if (e.Parent != this)
				e.Parent = this;
		}

		public void AddRange(GraphicElementsCollection goc)
		{			
			if (goc == null)
				return;

			for (int i = 0; i < goc.Count; i++)
				Add(goc[i]);
		}

		public virtual void Remove(Ilmnt lmnt)
		{	
			GraphicElementBase gb = lmnt as GraphicElementBase;
			if (gb == null)
				return;

			// A removed child must not stay the target of mouse dispatch.
			if (oCurrentObject == gb)
				oCurrentObject = null;

			oObjects.Remove(gb);

			if (gb.Parent == this )
				gb.Parent = null;
		}

		public bool Contains(GraphicElementBase element)
		{
			if (element == null)
				return false;
			
			return oObjects.Contains(element);
		}

		public GraphicElementsCollection Children
		{
			get
			{
				return oObjects;
			}
		}

		[Browsable(false)]
		public GraphicElementBase CurrentObject
		{
			get { return oCurrentObject; }
			internal set 
			{ 
				oCurrentObject = value;
				_recalcCurrObject = true;
			}
		}

		[Browsable(false)]
		public GraphicElementBase DrilledSubElement
		{
			get
			{
				if (oCurrentObject == null)
					return this;
				else
				{
					GraphicElementBase e = oCurrentObject;
					// Follows the hovered child down through nested containers. Returns this
					// container when nothing is hovered.
					if (oCurrentObject is GraphicElementContainer)
						e = (oCurrentObject as GraphicElementContainer).DrilledSubElement;
					return e;
				}					
			}
		}

		[Browsable(false)]
		public virtual bool MouseOverContainer
		{
			get { return oMouseOverContainer; }
		}

		[Browsable(false)]
		public virtual bool AllowDropOnChildren
		{
			get { return true; }
		}


		
		[Browsable(false)]
		public bool MouseOverChildren
		{
			get
			{
				for (int i = 0; i < oObjects.Count; i++)
					if (oObjects[i].MouseOver)
						return true;
				return false;
			}
		}

		protected virtual void UpdateElement(GraphicElementBase ge, Drawing.Size prev, Drawing.Size curr)
		{
			// Anchor flags are tested independently, so Top|Bottom stretches the height and
			// Left|Right stretches the width, while an element with neither flag on an axis keeps
			// its offset from the centre of that axis.
			bool top = (ge.Anchor & AnchorType.Top) == AnchorType.Top;
			bool bottom = (ge.Anchor & AnchorType.Bottom) == AnchorType.Bottom;
			bool left = (ge.Anchor & AnchorType.Left) == AnchorType.Left;
			bool right = (ge.Anchor & AnchorType.Right) == AnchorType.Right;

			// An element anchored to neither edge moves by half the size change, rounded away from
			// zero at .5, e.g. a height going from 100 to 105 moves it down 3 (2.5 rounded).
			if (!top && !bottom)
				ge.Y += (int)Math.Round((curr.Height - prev.Height)/2.0);
			if (!left && !right)
				ge.X += (int)Math.Round((curr.Width - prev.Width)/2.0);

			int n;

			if (right)
			{
				// Distance from the element's right edge to the old right edge of the container,
				// which stays fixed after the resize. E.g. width 200, element Right 150 gives 50,
				// so at width 300 a stretched element ends at 250.
				int oldRight = prev.Width - (ge.Right);
				
				if (left)
				{
					n = curr.Width - ge.Left -oldRight;
					if (n != ge.Width)
						ge.Width = n;
				}
				else
				{
					// Right-only anchoring keeps the width and moves X so the right gap stays the
					// same: gap 50, width 40, new container width 300 gives X = 210.
					n = curr.Width - oldRight - ge.Width;
					if (n != ge.X)
						ge.X = n;
				}
			}
			if (bottom)
			{
				// Same rule as the horizontal case above, using the gap below the element's bottom
				// edge.
				int oldBottom = prev.Height - (ge.Bottom);
				
				if (top)
				{
					n = curr.Height - ge.Top - oldBottom;
					if (n != ge.Height)
						ge.Height = n;
				}
				else
				{
					n = curr.Height - oldBottom - ge.Height;
					if (n != ge.Y)
						ge.Y = n;
				}
			}
		}

		public event MouseEventHandler MouseDownOnContainer;
		public event MouseEventHandler MouseUpOnContainer;		
		public event MouseEventHandler FocusLessMouseDownOnContainer;
		public event MouseEventHandler FocusLessMouseUpOnContainer;
		public event ElementHandler MouseEnterElement;
		public event ElementHandler MouseLeaveElement;
		public event MouseElementHandler MouseDownOnElement;
		public event MouseElementHandler MouseUpOnElement;

		public override void TriggerMouseLeave(EventArgs e)
		{
			oMouseOverContainer = false;
			base.TriggerMouseLeave(e);
		}
		
		public override void TriggerMouseUp(MouseEventArgs e)
		{
			if (oCanvas == null)
				return;
	
			Drawing.Point p = Drawing.Point.Empty;

			// If this is not the top level (our parent is non-zero) and our mouse is over a child,
			// then we need to defer the event to the parent (and keep doing so until we hit the top
			// level, or until we're over a child of the container, in which case we handle the event...
			if (Parent != null && oCurrentObject == null)
			{
				p = Parent.ConvertLocalCoordinate(e.X, e.Y);
				Parent.OnMouseUpOnContainer(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
			}
			else if (oCurrentObject == null)
			{
				p = ConvertLocalCoordinate(e.X, e.Y);
				OnMouseUpOnContainer(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
			}

			// This runs on every path, so the element-level mouse up is always dispatched,
			// whatever happened to the container-level event above.
			p = ConvertLocalCoordinate(e.X, e.Y);
			OnMouseUpOnGE(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
		}

		protected internal virtual void OnMouseUpOnContainer(MouseEventArgs e)
		{
			if (this.Canvas.FocusLessState == true)
			{
				// Since we have no focus, we take the mouse event directly
				OnFocusLessMouseUpOnContainer(e);
				return;
			}

			// This is not the top level and we're not over a child, so send it to the parent...
			if (Parent != null)
			{
				// The point moves from this container's space into the parent's space by adding
				// this element's location, so the event travels up through every ancestor.
				Drawing.Point p = new Drawing.Point(e.X + this.X, e.Y + this.Y);
				MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
				Parent.OnMouseUpOnContainer(me);
			}

			if (MouseUpOnContainer != null)
				MouseUpOnContainer(this, e);
		}

		protected virtual void OnMouseDownOnContainer(MouseEventArgs e)
		{
			if (this.Canvas.FocusLessState == true)
			{
				// Since we have no focus, we take the mouse event directly
				OnFocusLessMouseDownOnContainer(e);
				return;
			}

			if (MouseDownOnContainer != null)
				MouseDownOnContainer(this, e);
		}

		protected virtual void OnFocusLessMouseDownOnContainer(MouseEventArgs e)
		{
			if (FocusLessMouseDownOnContainer != null)
				FocusLessMouseDownOnContainer(this, e);
		}

		protected virtual void OnFocusLessMouseUpOnContainer(MouseEventArgs e)
		{
			if (FocusLessMouseUpOnContainer != null)
				FocusLessMouseUpOnContainer(this, e);
		}

		protected virtual void OnMouseDownOnElement(MouseElementEventArgs e, MouseEventArgs originalEvent)
		{
			if (!Enabled)
				return;

			// Note: if e.Element is focused, call the element's TriggerMouseDown
			// directly since that will handle any moving we may need to do.
			// Else, pass on the mouse down event the same way we would TriggerMouseDown
			// since OnMouseDownOnGE will call it and do any moving that may be necessary.
			if (e.Element.Focused)
			{
				e.Element.TriggerMouseDown(e);

				if (MouseDownOnElement != null)
					MouseDownOnElement(this, e);
			}
			else if (e.Element.Enabled)
			{
				e.Element.TriggerMouseDown(e);
			}
			else
				base.OnMouseDownOnGE(originalEvent); // Initiate a move on ourselves if we're movable...
		}
		
		protected virtual void OnMouseUpOnElement(MouseElementEventArgs e)
		{
			if (!Enabled)
				return;

			e.Element.TriggerMouseUp(e);

			if (MouseUpOnElement != null)
				MouseUpOnElement(this, e);
		}
		
		protected virtual void OnMouseEnterElement(ElementEventArgs e)
		{
			if (!Enabled)
				return;
			oMouseOverContainer = true;

			// The container's own OnMouseLeave sets oMouseOverContainer to false and clears
			// oCurrentObject, so the flag is set to true again afterwards and the new child is
			// assigned last.
			OnMouseLeave(EventArgs.Empty);
			oMouseOverContainer = true;
			
			oCurrentObject = e.Element;

			e.Element.TriggerMouseEnter(EventArgs.Empty);
 
			if (MouseEnterElement != null)
				MouseEnterElement(this, e);
		}

		protected virtual void OnMouseLeaveElement(ElementEventArgs e)
		{
			// oCurrentObject is cleared before the Enabled check, so a disabled container still
			// forgets the child it was tracking.
			oCurrentObject = null;

			if (!Enabled)
				return;

			oMouseOverContainer = false;

			e.Element.TriggerMouseLeave(EventArgs.Empty);
			// Leaving a child means the pointer is back over the container's own area, so the
			// container receives an enter again.
			OnMouseEnter(EventArgs.Empty);
	
			if (MouseLeaveElement != null)
				MouseLeaveElement(this, e);
		}

		internal void OnCanvasMouseDrag(Drawing.Point p)
		{
			oCurrentObject = GetItemAt(p);
			if (oCurrentObject is GraphicElementContainer)
			{
				p.X -= oCurrentObject.X;
				p.Y -= oCurrentObject.Y;
				((GraphicElementContainer)oCurrentObject).OnCanvasMouseDrag(p);
			}
		}

		protected override void DrawElements(ExtendedGraphics eg)
		{
			Drawing.RectangleF originalClipBounds = eg.Graphics.ClipBounds;
			Drawing.Rectangle invRect;
			Drawing.Rectangle clip = eg.ClipRectangle;

			if (!IsRendering)
			{
				// Enable and set up clipping for this container
				eg.Graphics.SetClip(oPathBounds, System.Drawing.Drawing2D.CombineMode.Intersect);
			}
						
			System.Drawing.Drawing2D.Matrix m = eg.Graphics.Transform; 
			for (int i = 0; i < oObjects.Count; i++)
			{
				invRect = oObjects[i].GetInvalidationRectangle();

				if (oObjects[i] is StateElement.StateElement)
					continue;
												
				// A child is drawn only when its invalidation rectangle overlaps the clip, with
				// the edges included, though during rendering every child is drawn. State elements
				// are never drawn here.
				if ( (invRect.Bottom >= clip.Top) &&
				    (invRect.Top <= clip.Bottom) &&
				    (invRect.Left <= clip.Right) &&
				    (invRect.Right >= clip.Left) ||
				    IsRendering)
				{
					// Each child draws in its own coordinates, and the saved transform is put back
					// after each one so offsets do not add up.
					eg.Graphics.TranslateTransform(oObjects[i].X, oObjects[i].Y);
					oObjects[i].Draw(eg);
					eg.Graphics.Transform = m;
				}
			}
			
			if (!IsRendering)
			{
				// Return to the original clip bounds right after OUR contents are rendered
				eg.Graphics.SetClip(originalClipBounds);	
			}
		}

		protected virtual Drawing.Point ConvertToLocal(int x, int y)
		{
			return new Drawing.Point(x, y);
		}

		protected virtual GraphicElementBase GetItemAt(Drawing.Point p)
		{
			return 
				oObjects.TopMostAtPoint(this.Canvas, p, Prism.Runtime.Common.Drawing.MouseStatus.Passive);
		}

		/// <summary>
		/// The element that is on the top-most layer.
		/// </summary>
		public GraphicElementBase TopLayerElement
		{
			get { return _topLayerElement; }
			set 
			{
				if (_topLayerElement != null)
				{
					// Replacing the top layer takes the old element out of the children, detaches
					// it from the canvas and disposes it, so the container owns whatever is
					// assigned here.
					Remove(_topLayerElement);
					_topLayerElement.SetCanvas(null);
					_topLayerElement.Dispose();
					_topLayerElement = null;
				}

				_topLayerElement = value;
				if (_topLayerElement != null)
				{
					// The new top layer is added last, so it sits after every other child, and is
					// sized to cover the whole container.
					Add(_topLayerElement);
					UpdateTopLayerDimensions();
				}

				Invalidate();
			}
		}

		/// <summary>
		/// Whether there's something in the top layer or not.
		/// </summary>
		public bool ShowTopLayer
		{
			get { return !(_topLayerElement == null); }
		}

		protected virtual void UpdateTopLayerDimensions()
		{
			if (!ShowTopLayer)
				return;

			_topLayerElement.Location = Drawing.Point.Empty;
			_topLayerElement.Size = this.Size;
		}

		/// <summary>
		/// Whether to use system caching to cache the rendering of this element as well as its children, when
		/// being re-rendered.
		/// </summary>
		public override bool UseImageCaching
		{
			get
			{
				return base.UseImageCaching;
			}
			set
			{
				base.UseImageCaching = value;

				if (oObjects == null)
					return;

				for (int i = 0; i < oObjects.Count; i++)
				{
					oObjects[i].UseImageCaching = value;
				}
			}
		}

		/// <summary>
		/// Suspends re-caching of the element, assuming caching is enabled so that complex elements can be last highlighted properly
		/// </summary>
		public override bool SuspendReCaching
		{
			get
			{
				return base.SuspendReCaching;
			}
			set
			{
				base.SuspendReCaching = value;
				// Suspension is passed on to the children only while caching is on.
				if (!UseImageCaching)
					return;
				if (oObjects == null)
					return;

				for (int i = 0; i < oObjects.Count; i++)
				{
					oObjects[i].SuspendReCaching = value;
				}
			}
		}
		
		/// <summary>
		/// Since this is a container, we also have to dirty all the children!
		/// </summary>
		/// <param name="timed"></param>
		public override void MakeDirty(bool timed)
		{
			// The container is made dirty before its children, and the order matters, as the
			// existing note says.
			base.MakeDirty (timed); // Important that we make ourselves dirty first...
			if (oObjects == null)
				return;
			for (int i = 0; i < oObjects.Count; i++)
			{
				oObjects[i].MakeDirty(timed);
			}
		}

		/// <summary>
		/// Since this is a container, we also have to dirty all the children!
		/// </summary>
		public override void MakeDirty(GraphicElementBase.MakeDirtyDelegate callback)
		{
			base.MakeDirty (callback); // Important that we make ourselves dirty first...
			if (oObjects == null)
				return;
			for (int i = 0; i < oObjects.Count; i++)
				oObjects[i].MakeDirty(callback);
			
		}

		/// <summary>
		/// We need to override BeginRender so that the children also get
		/// BeginRender called on them.
		/// </summary>
		/// <param name="renderUsingHostingCanvas"></param>
		public override void BeginRender(bool renderUsingHostingCanvas)
		{
			base.BeginRender (renderUsingHostingCanvas);
			for (int i = 0; i < Children.Count; i++)
			{
				Children[i].BeginRender(renderUsingHostingCanvas);
			}
		}

		/// <summary>
		/// Renderes the end of the rendering job, and calls EndRender on
		/// each of its children as well.
		/// </summary>
		public override void EndRender()
		{
			base.EndRender ();
			for (int i = 0; i < Children.Count; i++)
			{
				Children[i].EndRender();
			}
		}

		/// <summary>
		/// Returns the context menu items for this element, but also for child elements of the current object if 
		/// necessary.
		/// </summary>
		/// <returns></returns>
		public override ItemsCollection GetContextMenuItems()
		{
			GraphicElementBase ge = CurrentObject;
			if (ge == null)
				return base.GetContextMenuItems();

			// Walks down through nested containers, following each CurrentObject, and returns the
			// menu of the deepest element found under the pointer.
			while (ge != null)
			{
				if (ge is GraphicElementContainer)
				{
					GraphicElementContainer geC = ge as GraphicElementContainer;
					if (geC.CurrentObject != null)
					{
						ge = geC.CurrentObject;
						continue;
					}
					else
						return ge.GetContextMenuItems();
				}
				else
					return ge.GetContextMenuItems();
			}
           
			return null;
		}

		public override Drawing.Rectangle GetInvalidationRectangle()
		{
			if (oCanvas == null)
				return Drawing.Rectangle.Empty;

			Drawing.Rectangle invRect = base.GetInvalidationRectangle();
    
			for (int i = 0; i < oObjects.Count; i++)
			{
				// Only children that stick out past this container's bottom or right edge make the
				// invalidation area larger, so their overflow is repainted as well.
				if (oObjects[i].Bottom > Height)
					invRect.Height = Math.Max(invRect.Bottom, oObjects[i].GetInvalidationRectangle().Bottom) - invRect.Y;
				if (oObjects[i].Right > Width)
					invRect.Width = Math.Max(invRect.Right, oObjects[i].GetInvalidationRectangle().Right) - invRect.X;
			}
    
			return invRect;
		}

		public override bool IntersectWith(Drawing.Rectangle r)
		{
			if (!oVisible)
				return false;

			bool found = base.IntersectWith(r);

			if (!found)
			{
				for (int i = 0; i < oObjects.Count; i++)
				{
					if (oObjects[i].IntersectWith(r))
						return true;
				}
			}
			return found;
		}

		public override bool IsOver(Drawing.Point p, Prism.Runtime.Common.Drawing.MouseStatus reason)
		{
			if (!oVisible)
				return false;

			bool found = base.IsOver(p, reason);
            
			// Children are hit-tested in this container's local coordinates, so the point is
			// shifted by this element's location.
			p = new Drawing.Point(p.X - oLocation.X, p.Y - oLocation.Y);

			if (!found)
			{
				for (int i = 0; i < oObjects.Count; i++)
				{
					if (oObjects[i].IsOver(p, reason))
						return true;
				}
			}
			return found;
		}

		#region Mouse Events....
		protected override void OnMouseEnter(EventArgs e)
		{
			oMouseOverContainer = true;
			oCurrentObject = null;

			if (!Enabled)
				return;
		
			base.OnMouseEnter (e);

			// Entering the container immediately feeds a synthetic move at the real pointer
			// position, so a child already under the cursor gets its enter straight away.
			Drawing.Point p = CanvasToLocalCoordinate(oCanvas.ConvertAbsoluteToCanvas(oCanvas.PointToClient(Control.MousePosition)));
			OnMouseMoveOnGE(new MouseEventArgs(Control.MouseButtons, 0, p.X, p.Y, 0));
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			if (!Enabled)
				return;

			oMouseOverContainer = false;

			if (oCurrentObject != null)
			{
				oCurrentObject.TriggerMouseLeave(e);
				oCurrentObject = null;
			}
		}

		protected override void OnMouseUpOnGE(MouseEventArgs e)
		{
			if (!Enabled)
				return;

			Drawing.Point p = ConvertToLocal(e.X, e.Y);

			if (oCurrentObject != null)
				// Call OUR method instead of relying on the element's TriggerMouseUp, so that we can react to the event ourselves...
				OnMouseUpOnElement(new MouseElementEventArgs(oCurrentObject, e.Button, e.Clicks, p.X, p.Y, e.Delta));
			else
				base.OnMouseUpOnGE(e);
		}

		protected override void OnMouseClickOnGE(MouseEventArgs e)
		{
			if (!Enabled)
				return;

			Drawing.Point p = ConvertToLocal(e.X, e.Y);

			if (oCurrentObject != null)
				oCurrentObject.TriggerMouseClick(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
			else
				base.OnMouseClickOnGE(e);
		}
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (!Enabled)
				return;

			Drawing.Point p = ConvertToLocal(e.X, e.Y);

			if (oFocusedObject != null)
				oFocusedObject.TriggerMouseWheel(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
			else
				base.OnMouseWheel(e);
		}

		protected override void OnMouseMoveOnGE(MouseEventArgs e)
		{			
			if (!Enabled)
				return;

			Drawing.Point p = ConvertToLocal(e.X, e.Y);

			GraphicElementBase ge = GetItemAt(p);
			if (ge != null && ge.Enabled == false)
				ge = null;
			
			// If we're currently moving an element, then don't check whether
			// the mouse is over a new element or not, because the user may have accidentally
			// dragged his mouse a little while dragging it and that we don't want to switch
			// mouse over elements in that case.					
			if (e.Button == MouseButtons.Left)
				ge = oCurrentObject;

			// No enabled child under the pointer: leave the tracked child, or treat the move as a
			// move over the container itself.
			if (ge == null)
			{
			    if (oCurrentObject != null)
			        OnMouseLeaveElement(new ElementEventArgs(oCurrentObject));
			    else
					base.OnMouseMoveOnGE(e);
			}
			else
			{
				if (oCurrentObject == null)
					OnMouseEnterElement(new ElementEventArgs(ge));
				else if (ge == oCurrentObject)
					oCurrentObject.TriggerMouseMove(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
				else
				{
					OnMouseLeaveElement(new ElementEventArgs(oCurrentObject));
					OnMouseEnterElement(new ElementEventArgs(ge));
				}
			}
		}

		protected override void OnMouseDownOnGE(MouseEventArgs e)
		{
			if (!Enabled)
				return;

			Drawing.Point p = ConvertToLocal(e.X, e.Y);
			
			bool isTopLevelElementSelected = false;

			// Here's a tricky thing:
			// When we have element A inside element B, which are neither focused, click on A,
			// B is selected and A is selected within B. Now click on A a second time, or any other
			// item within A. Since A is already selected within B (even if A itself is not focused),
			// the following conditional is not entered, and therefore the oCurrentObject does not
			// get refreshed. Therefore the move rectangle you see going from B to A, indicating a move
			// in O to it, is not actually recalculated here, but instead the previous highlight 
			// move rectangle (currently when you drop the element and it goes back to its previous
			// location) is actually used.
			// Therefore we do the following:

			MovableGraphicElement mge = TopLevelElement as MovableGraphicElement;
			// With a selected top-level element that does not have the focus, the press goes to
			// the container itself rather than to the child under the pointer, as the note above
			// explains.
			if (!this.Canvas.FocusLessState && mge != null && this.Canvas.Selections.Contains(mge) && this.Canvas.Selections.FocusedSelection != mge)
			{
				// If the topmost element is in the selections list but is not focused,
				// then recalculate which element itself is under the mouse cursor, by calling
				// MouseMoveOnGE.
				// Note we don't have to that for focusless states, because all elements that we select
				// are necessarily focused.
				isTopLevelElementSelected = true;
			}

			// Setting CurrentObject from outside raises this flag, and the first mouse down
			// afterwards works out the hovered child again from the pointer position, before the
			// press is dispatched.
			if (_recalcCurrObject && oCurrentObject == null)
			{
				// On the next OnMouseDown call (here), recalculate the element we're over.
				// This is because if we do this before we acutally figure out what to do with the mouse,
				// then we end up damaging the canvas (drawing it with the wrong thing under the 
				// mouse cursor), when in fact we didn't consider the previously highlighted 
				// element to be the highlighted element.
				OnMouseMoveOnGE(e);
			}
			// The flag is cleared after every mouse down, whether or not a recalculation ran, so
			// it only applies to the next press.
			_recalcCurrObject = false;
			
			if (!isTopLevelElementSelected && oCurrentObject != null)
				// Call OUR method so the child does not handle the event directly, and we don't get
				// a second copy of the up event like the way the MouseDown methods work.
				OnMouseDownOnElement(new MouseElementEventArgs(oCurrentObject, e.Button, e.Clicks, p.X, p.Y, e.Delta), e);
			else
				// Initiate a move on ourselves if we're movable...
				base.OnMouseDownOnGE(e);

			// The container-level notification fires after the child or the base class has handled
			// the press.
			OnMouseDownOnContainer(e);
		}

		protected override void OnMouseHoverOnGE(MouseEventArgs e)
		{
			if (!Enabled)
				return;

			Drawing.Point p = ConvertToLocal(e.X, e.Y);

			if (oCurrentObject != null)
				oCurrentObject.TriggerMouseHover(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
			else
				base.OnMouseHoverOnGE (e);
		}
		#endregion

		public override void SetCanvas(Canvas canvas)
		{
			base.SetCanvas (canvas);
			for (int i = 0; i < oObjects.Count; i++)
				oObjects[i].SetCanvas(canvas);
		}

		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			base.OnSizeChanged(e);

			// Children are repositioned only when Layout is set and the size has really changed.
			if (!Layout)
				return;

			if (e.NewSize == e.PreviousSize)
				return;

			UpdateTopLayerDimensions();

			for (int i = 0; i < oObjects.Count; i++)
			{
				UpdateElement(oObjects[i], e.PreviousSize, e.NewSize);
			}
		}
	}
}
