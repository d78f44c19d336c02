/*
 * Gives a canvas element its top-level behaviour: moving, resizing, scaling, z-ordering and drag
 * handling driven by mouse input. Mouse handlers arm the oDragging flag on left-button press, and
 * a nonzero mouse movement with a selection hands the drag over to the canvas DragManager. Size,
 * Width and Height setters clamp to MinSize and MaxSize and apply the proportional ratio, except
 * while IsScaling is set. Scaling runs OnScaleStarted, then OnScaled for each step, then
 * OnScaleEnded, which issues an Element_Scale command with Freezed set. Document commands reach
 * the element through HandleCommandBeforeExecution and HandleCommandAfterExecution, and a state
 * marker child can be attached through StateElement.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements.StateElement;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using LanveRel.Visualization.Canvas.Commands;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using Anchors = LanveRel.Visualization.Canvas.Common.AnchorType;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
	/// <summary>
	/// Summary description for MovableGraphicElement.
	/// </summary>
	public abstract class MovableGraphicElement : GraphicElementContainer, ICapturable, IScalableElement, ISnapable, StateElement.IStateHost, IElementHostVisual
	{
		protected const float cMaxZoomToDrawDraggedImage = 1.5f;

		#region Members
		/// <summary>
		/// Default limits used by the size setters; setting either to Size.Empty turns that limit
		/// off.
		/// </summary>
		private Size oMinSize = new Size(128, 48);
		private Size oMaxSize = new Size(4000, 4000);
		/// <summary>
		/// Cleared when a drag ends or is reset, and disposed in Dispose.
		/// </summary>
		private Image oImage = null;
		protected string oTitle;
		private StateElement.StateElement _stateElement = null;
		/// <summary>
		/// Location saved by OnDragStart; OnDragEnd and WasMoved compare against it to tell whether
		/// the drag moved the element.
		/// </summary>
		private Point _locationBackup;
		private bool oMoveToFrontOnClick;

		private bool oDisableDrag = false;
		/// <summary>
		/// Paired with oDragging: IsDragged needs both set, so a button press alone does not count
		/// as a drag.
		/// </summary>
		protected bool oAlreadyMovedInSession = false;
		private bool oIsInKeyboardMoveProcess;
		protected bool oDragging = false;

		private bool oAllowVerticalScale = true;
		private bool oAllowHorizontalScale = true;
		private bool oProportionalResize = false;
		private bool oIsScaling = false;
		private float _proportionalRatio = 1.0f;
		/// <summary>
		/// Set by OnScaled and read by OnScaleEnded, so the Element_Scale command only runs when at
		/// least one scaling step was applied.
		/// </summary>
		private bool oScaled = false;

		private bool _freezed = false;
		#endregion


		#region Ctor & Dtor
		public MovableGraphicElement(LanveRel.Visualization.Canvas.Canvas canvas, String EID)
			: base(canvas,EID)
		{
			this.oDrawShadow = true;
		}

		public override void Dispose()
		{			
			// The guard makes a second Dispose call a no-op; the base is disposed before the
			// cached image is released.
			if(this.Disposed==true)
				return;
			
			base.Dispose();

			if( this.oImage!=null)
				this.oImage.Dispose();
			this.oImage = null;
		}
		#endregion


		#region Properties
		protected internal bool ProcessMouseEvent
		{
			get
			{
				// True when the element is unselected and Ctrl is not held, or when it is the only
				// selected element. With two elements selected, both selected, it is false, so the
				// mouse events go to the selection as a whole rather than to this element's
				// content.
				bool selContains = this.Canvas.Selections.Contains(this);
				return (!selContains && Control.ModifierKeys!=Keys.Control ||
					selContains && this.Canvas.Selections.Count==1);
			}
		}

		#region IMovable Members
		public bool DragInitiated
		{
			get
			{
				return this.oDragging;
			}
		}

		public virtual bool MoveToFrontOnClick
		{
			get
			{
				return this.oMoveToFrontOnClick;
			}
			set
			{
				this.oMoveToFrontOnClick = value;
			}
		}

		public virtual string Title
		{
			get
			{
				return this.oTitle;
			}
			set
			{
				// A null value is stored as an empty string, and TitleChanged is raised only when
				// the stored value actually changes.
				if(this.oTitle==null && value==null)
					return;

				if(this.oTitle!=null && this.oTitle.Equals(value))
					return;
				if(value==null)
					this.oTitle = String.Empty;
				else
					this.oTitle = value;
				this.OnTitleChanged();
			}
		}

		public virtual Size MaxSize
		{
			get
			{
				return this.oMaxSize;
			}
			set
			{
				this.oMaxSize = value;
			}
		}

		public virtual Size MinSize
		{
			get
			{
				return this.oMinSize;
			}
			set
			{
				this.oMinSize = value;
			}
		}

		#endregion

		#endregion


		#region IInteractiveObject Members
		#endregion


		#region Methods
		public bool IsInKeyboardMoveProcess
		{
			get
			{
				return this.oIsInKeyboardMoveProcess;
			}
		}

		/// <summary>
		/// Grows this element by dx,dy and then passes the change up the parent chain. The chain is
		/// walked from index Count-2 down to 0. A parent anchored on both left and right gets no
		/// width change, and one anchored on both top and bottom gets no height change; every other
		/// parent is scaled by the same delta.
		/// </summary>
		public virtual void InternalResize(Common.GraphicElementsCollection parentsCollection, int dx, int dy)
		{
			Size changes = new Size(dx, dy);
			this.Size += changes;

			// Indices 1 to Count-2 are flagged during the scale pass and unflagged afterwards;
			// index 0 is scaled but never flagged.
			for(int i=parentsCollection.Count-2; i>0; i--)
				parentsCollection[i].InInternalResizeProcess = true;
			for(int i=parentsCollection.Count-2; i>-1; i--)
			{
				changes = Size.Empty;
				if(dx!=0)
					if(((parentsCollection[i].Anchor & Anchors.Right)!=Anchors.Right) || ((parentsCollection[i].Anchor & Anchors.Left)!=Anchors.Left))
						changes.Width  = dx;
				if(dy!=0)
					if(((parentsCollection[i].Anchor & Anchors.Bottom)!=Anchors.Bottom) || ((parentsCollection[i].Anchor & Anchors.Top)!=Anchors.Top)) 
						changes.Height = dy;
				parentsCollection[i].InternalScale(changes.Width, changes.Height);
			}
			for(int i=parentsCollection.Count-2; i>0; i--)
				parentsCollection[i].InInternalResizeProcess = false;
		}

		public void MoveTo(Point p)
		{			
			this.MoveTo(p.X, p.Y);
		}

		public void MoveTo(int x, int y)
		{
			this.Location = new Point(x, y);
		}

		public void ResizeTo(Size s)
		{
			// Returns early when the size is unchanged, so no SizeChanged event is raised.
			if(s.Equals(this.oSize))
				return;
			this.ResizeTo(s.Width, s.Height);
		}

		public void ResizeTo(int width, int height)
		{
			this.Size = new Size(width, height);
		}

		/// <summary>
		/// Shifts by dx,dy, then snaps each axis on request through Canvas.FitToGridSize with the
		/// canvas grid size before the new location is assigned.
		/// </summary>
		public void Move(int dx, int dy,bool fitWidthToGrid,bool fitHeightToGrid)
		{
			int x = this.X + dx;
			int y = this.Y + dy;
			Point p = new Point(x, y);
			if(fitWidthToGrid)
				p.X = Canvas.FitToGridSize(p.X, this.Canvas.GridSize);
			if(fitHeightToGrid)
				p.Y = Canvas.FitToGridSize(p.Y, this.Canvas.GridSize);
			this.Location = p;
		}

		public void Scale(float dx, float dy)
		{
			// The factors multiply the current size, for example width 200 with dx 1.5 gives 300.
			// The result still passes through the Size setter's clamps.
			int width = (int)Math.Round(this.Width * dx);
			int height = (int)Math.Round(this.Height * dy);
			this.Size = new Size(width, height);
		}
		#endregion


		#region Events & Handlers 
		public event EventHandler TitleChanged;
		protected virtual void OnTitleChanged()
		{
			if(this.TitleChanged!=null)
				this.TitleChanged(this, EventArgs.Empty);
		}		

		
		internal virtual void TriggerMouseDragging()
		{
			this.OnDragging(EventArgs.Empty);
		}

		public event System.EventHandler DragStart;
		public event System.EventHandler DragEnd;
		public event EventHandler Dragging;
		internal virtual void OnDragging(System.EventArgs e)
		{
			if(!this.oAlreadyMovedInSession)
				this.oAlreadyMovedInSession = true;

			if(this.Dragging!=null)
				this.Dragging(this, e);
		}

		protected virtual bool OnDragEnd(System.EventArgs e)
		{
			this.oDragging = false;
			this.oAlreadyMovedInSession = false;
			this.oImage = null;

			bool moved = (this.X!=this._locationBackup.X || this.Y!=this._locationBackup.Y);
			if(this.DragEnd!=null)
				this.DragEnd(this, e);

			return (moved);
		}

		protected virtual void OnDragStart(System.EventArgs e)
		{
			this._locationBackup = this.Location;
			this.oDragging = true;
			this.oAlreadyMovedInSession = true;

			if(this.DragStart!=null)
				this.DragStart(this, e);
		}

		internal bool WasMoved(Point startLocation)
		{
			if(this.IsDragged==false)
				return (false);
			return (this.X+startLocation.X!=this._locationBackup.X || this.Y+startLocation.Y!=this._locationBackup.Y);
		}
		
		/// <summary>
		/// Gets a value indicating whether the current element can be dragged 
		/// by pushing the left mouse button and hold over the specified x,y 
		/// coordinates relative to the element itself.
		/// </summary>
		/// <param name="x">The x coordinate over the element itself relative to the element.</param>
		/// <param name="y">The y coordinate over the element itself relative to the element.</param>
		/// <returns>
		/// true if the point allowes dragging; otherwise false.
		/// </returns>
		public virtual bool AllowDrag(int x, int y)
		{
			return (this.Locked && false);
		}

		internal virtual void ResetDrag()
		{
			this.oDragging = false;
			this.oAlreadyMovedInSession = false;
			this.oImage = null;
		}

		internal void ForceDragging()
		{
			this.OnDragging(EventArgs.Empty);
		}

		internal void ForceDragStart()
		{
			if(!this.Canvas.AllowResizeDrag)
				return;
			if(this.Locked)
				return;			

			this.OnDragStart(EventArgs.Empty);
		}

		internal bool ForceDragEnd()
		{			
			return(this.OnDragEnd(EventArgs.Empty));
		}

		internal void ForceKeyMoveStart()
		{
			this.oIsInKeyboardMoveProcess = true;
		}

		internal void ForceKeyMoveEnd()
		{
			this.oIsInKeyboardMoveProcess = false;
		}
		#endregion


		#region IMovable Members
		public bool IsDragged
		{
			get
			{
				return (this.oDragging && this.oAlreadyMovedInSession);
			}
		}
		#endregion


		#region IZOrdered Members
		/// <summary>
		/// The index is clamped to the range 0 to Elements.Count before the move. A request for the
		/// current position does nothing and does not invalidate.
		/// </summary>
		public override void SetZIndex(int index)
		{
			if(this.Canvas==null)
				return;
			index = Math.Max(0, Math.Min(index, this.Canvas.Elements.Count));
			int cur = this.Canvas.Elements.IndexOf(this);
			
			if(cur==index)
				return;

			this.Canvas.Elements.Move(this,index);			
			this.Invalidate();
		}

		public override void MoveForward()
		{
			if(this.Canvas==null)
				return;
			// Neighbour moves reuse SetZIndex, so stepping past either end is absorbed by its
			// clamp.
			this.SetZIndex(this.Canvas.Elements.IndexOf(this)+1);
		}

		public override void MoveBackward()
		{
			if(this.Canvas==null)
				return;
			this.SetZIndex(this.Canvas.Elements.IndexOf(this)-1);
		}

		public override void MoveToFront()
		{
			if(this.Canvas==null)
				return;
			this.SetZIndex(this.Canvas.Elements.Count);
		}

		public override void MoveToBack()
		{
			if(this.Canvas==null)
				return;
			this.SetZIndex(0);
		}

		#endregion


		#region IGraphicElement Members		
		public override Size Size
		{
			set
			{
				// Reentrancy guard: OnSizeChanged handlers that set the size again while this
				// setter runs are ignored, as are sets during an internal resize.
				if(this.oIsResizing==true)
					return;
				if(this.oInternalResizing==true)
					return;
				this.oIsResizing = true;

				Size oldSize = new Size(this.oSize.Width, this.oSize.Height);
				this.oSize = new Size(value.Width, value.Height);

				#region Resize Calculator
				// While scaling, the requested size is taken unchanged so the interactive scale is
				// not fought by the limits.
				if(this.IsScaling==false)
				{
					#region Max Size
					if(this.MaxSize.Equals(Size.Empty)==false)
					{
						Size maxSize = this.MaxSize;
						this.oSize.Width = Math.Min(maxSize.Width, this.oSize.Width);
						this.oSize.Height = Math.Min(maxSize.Height, this.oSize.Height);
					}
					#endregion
			
					#region Min Size
					// Min is applied after max, so when MinSize exceeds MaxSize the minimum wins.
					if(this.MinSize.Equals(Size.Empty)==false)
					{
						Size minSize = this.MinSize;
						this.oSize.Width = Math.Max(minSize.Width, this.oSize.Width);
						this.oSize.Height = Math.Max(minSize.Height, this.oSize.Height);
					}
					#endregion

					#region Proportional
					// Height is derived from width after clamping, so it can end up outside the
					// min/max range. With width 200, ratio 2 and a titled element of TitleHeight
					// 20, the height becomes 100+20 = 120.
					if(this.ProportionalResize==true)
					{
						int height = (int)Math.Round(this.oSize.Width/this.ProportionalRatio);
						if(this is ITitled)
							height += (this as ITitled).TitleHeight;
						this.oSize.Height =height;
					}
					#endregion
				}
				#endregion

				OnSizeChanged(new SizeChangedEventArgs(oldSize, new Size(this.oSize.Width, this.oSize.Height)));
				this.oIsResizing = false;
			}

			get
			{
				return(new Size(this.oSize.Width, this.oSize.Height));
			}
		}

		public override int Width
		{
			set
			{
				// Negative widths are dropped silently, without raising an event.
				if(value<0)
					return;

				if(this.oIsResizing==true)
					return;
				if(this.oInternalResizing==true)
					return;

				this.oIsResizing = true;

				Size oldSize = new Size(this.oSize.Width, this.oSize.Height);
				this.oSize.Width = value;

				#region Resize Calculator
				if(this.IsScaling==false)
				{
					#region Max Size
					if(this.MaxSize.Equals(Size.Empty)==false)
					{
						Size maxSize = this.MaxSize;
						this.oSize.Width = Math.Min(maxSize.Width, this.oSize.Width);
					}
					#endregion
			
					#region Min Size
					if(this.MinSize.Equals(Size.Empty)==false)
					{
						Size minSize = this.MinSize;
						this.oSize.Width = Math.Max(minSize.Width, this.oSize.Width);
					}
					#endregion

					#region Proportional
					if(this.ProportionalResize==true)
					{
						int height = (int)Math.Round(this.oSize.Width/this.ProportionalRatio);
						if(this is ITitled)
							height += (this as ITitled).TitleHeight;
						this.oSize.Height =height;
					}
					#endregion
				}
				#endregion
				
				OnSizeChanged(new SizeChangedEventArgs(oldSize, new Size(this.oSize.Width, this.oSize.Height)));
				this.oIsResizing = false;
			}

			get
			{
				return(this.oSize.Width);
			}
		}
		
		public override int Height
		{
			set
			{
				if(value<0)
					return;

				if(this.oIsResizing==true)
					return;
				if(this.oInternalResizing==true)
					return;

				this.oIsResizing = true;

				Size oldSize = new Size(this.oSize.Width, this.oSize.Height);
				this.oSize.Height = value;

				#region Resize Calculator
				if(this.IsScaling==false)
				{

					#region Max Size
					if(MaxSize.Equals(Size.Empty)==false)
					{
						Size maxSize = MaxSize;
						oSize.Height = Math.Min(maxSize.Height, oSize.Height);
					}
					#endregion
			
					#region Min Size
					if(MinSize.Equals(Size.Empty)==false)
					{
						Size minSize = MinSize;
						oSize.Height = Math.Max(minSize.Height, oSize.Height);
					}
					#endregion
					
					#region Proportional
					if(ProportionalResize==true)
					{
						int height = oSize.Height;
						if(this is ITitled)
							height -= (this as ITitled).TitleHeight;
						
						oSize.Width =(int)Math.Round(height*ProportionalRatio);
					}
					#endregion
				}
				#endregion

				OnSizeChanged(new SizeChangedEventArgs(oldSize, new Size(this.oSize.Width, this.oSize.Height)));
				this.oIsResizing = false;
			}

			get
			{
				return(this.oSize.Height);
			}
		}
		#endregion


		#region IGraphicElementContainer Members
		public override MovableGraphicElement TopLevelElement
		{
			get
			{
				return(this);
			}
		}
		#endregion


		#region IInvalidable Members

		public override bool Invalid
		{
			set
			{
				base.Invalid = value;

				if(this.Canvas==null)
					return;

				// Setting the flag installs an ElementError marker, replacing any existing state
				// element. Clearing it removes only an ElementError, so other state markers stay.
				if(value==true)
					this.StateElement = new ElementError(this.Canvas);
				else
				{
					if (this.StateElement is ElementError)
						this.StateElement = null;
				}

				 this.Canvas.Invalidate();
			}
		}

		/// <summary>
		/// Returns the screen-space area to repaint. It adds a zoomed margin for selection handles
		/// on each side and includes the state element's own area.
		/// </summary>
		public override Rectangle GetInvalidationRectangle()
		{
			Point win = new Point(0, 0);
			if(this.oParent != null)
				win = this.oParent.CanvasWorldLocation;

			Point p = this.oCanvas.ConvertCanvasToAbsolute(this.oLocation.X + win.X, this.oLocation.Y + win.Y);
			// The margin grows with the zoom. If Selections.Distance were 4 at zoom 1.5, the
			// margin would be ceil(8*1.5) = 12 pixels on each side.
			int distance = (int)Math.Ceiling((float)((Selections.Distance+4) * ZoomFactor));
			Rectangle invRect = new Rectangle(p.X - distance, 
												p.Y - distance,
												(int)this.oCanvas.Zoom(this.oSize.Width)+distance*2, 
												(int)this.oCanvas.Zoom(this.oSize.Height)+distance*2);
			
			if(this.StateElement!=null)
				invRect = Rectangle.Union(invRect, this.StateElement.GetInvalidationRectangle());

			return(invRect);
		}
		#endregion


		#region IInteractiveObject Members
		protected override void OnMouseMoveOnGE(MouseEventArgs e)
		{
			if(this.Canvas.FocusLessState==false && this.Locked==false && this.Canvas.AllowResizeDrag==true  
				&& this.oDragging==true)
			{
				// Once a drag is armed and the mouse has actually moved, control passes to the
				// DragManager and the cursor update below is skipped.
				if(this.Canvas.MouseMovementDelta.Equals(Point.Empty)==false)
				{
					if(this.Canvas.Selections.Count>0)
					{
						this.oAlreadyMovedInSession = true;
						this.Canvas.DragManager.TriggerSelectionDragStart();
					}
					return;
				}
			}
			
			bool processMouseEvent = this.ProcessMouseEvent;
			if(processMouseEvent)
				base.OnMouseMoveOnGE (e);
			
			// With no button held over a movable, unlocked element, the move cursor is shown;
			// otherwise the cursor comes from the sub-element under the mouse or the element
			// itself.
			if(this.Canvas.FocusLessState==false && this.Locked==false && this.Canvas.AllowResizeDrag==true 
				&& Control.MouseButtons==System.Windows.Forms.MouseButtons.None 
				&& (processMouseEvent==false || this.AllowDrag(e.X, e.Y)==true))
			{
				this.Canvas.Cursor = Cursors.SizeAll; 
				return;
			}

			GraphicElementBase currObject = this.Canvas.ElementsManager.CurrentSubElement;
			if(currObject == null)
			{
				if(!this.Canvas.FocusLessState)
					this.Canvas.Cursor = this.Cursor;
			}
			else
				this.Canvas.Cursor = currObject.Cursor;
		}

		protected override void OnMouseDownOnGE(MouseEventArgs e)
		{
			bool processMouseEvent = this.ProcessMouseEvent;
			bool currObjCanGetFocus = this.oCurrentObject!=null && this.oCurrentObject.CanGetFocus(e.Clicks);

			if(this.Canvas.FocusLessState==false)
			{
				// Dragging is armed only on a left press. The press must not be meant for a
				// focusable sub-element, unless the mouse event is not being processed by this
				// element, for example when it is part of a multi-selection.
				if(this.oCurrentObject==null || currObjCanGetFocus==false || processMouseEvent==false)
					if(this.oDisableDrag==false && this.Locked==false && this.Canvas.AllowResizeDrag==true &&
						e.Button==MouseButtons.Left)
					{
						if(processMouseEvent==false || this.AllowDrag(e.X, e.Y)==true)
							this.oDragging = true;
					}
			}
			base.OnMouseDownOnGE(e);
		}

		public override void TriggerMouseUp(MouseEventArgs e)
		{
			if(this.oCanvas==null)
				return;

			// While the element is part of a multi-selection, container mouse-up handling is
			// suppressed and only the element-level handler runs.
			bool selContains = this.Canvas.Selections.Count>1 && this.Canvas.Selections.Contains(this);
			bool processMouseEvent = this.ProcessMouseEvent && selContains==false;
			
			// The event coordinates are converted to view coordinates before being forwarded to
			// both handlers.
			Point viewLocation = this.ConvertLocalCoordinate(e.X, e.Y);
			if(processMouseEvent && this.CurrentObject==null)
				this.OnMouseUpOnContainer(new MouseEventArgs(e.Button, e.Clicks, viewLocation.X, viewLocation.Y, e.Delta));
			this.OnMouseUpOnGE(new MouseEventArgs(e.Button, e.Clicks, viewLocation.X, viewLocation.Y, e.Delta));
		}

		protected override void OnMouseUpOnGE(MouseEventArgs e)
		{
			if(this.oCanvas==null)
				return;

			bool selContains = this.Canvas.Selections.Count>1 && this.Canvas.Selections.Contains(this);
			bool processMouseEvent = this.ProcessMouseEvent && selContains==false;
			
			// A right click on a member of a multi-selection is reported to the canvas once,
			// instead of being handled per element.
			if(e.Button == MouseButtons.Right && selContains==true)
				this.Canvas.OnRightClickOnMultiSelection();

			if (processMouseEvent==true)
				base.OnMouseUpOnGE(e);

			// The drag flags are always cleared on button release, whether or not the base handler
			// ran.
			oDragging = false;
			oAlreadyMovedInSession = false;
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			// Entering the element starts from a clean drag state, so a drag left armed from an
			// earlier press is not resumed.
			this.oDragging = false;
			this.oAlreadyMovedInSession = false;
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if(this.oCanvas==null)
				return;

			base.OnMouseLeave(e);

			// A press that has not yet moved, with the mouse leaving the element, starts the
			// selection drag in the DragManager, unless it is already dragging. The local flags
			// are then cleared.
			if(oDragging==true && oAlreadyMovedInSession==false && this.Canvas.FocusLessState==false && this.Locked==false && this.Canvas.AllowResizeDrag==true)
			{
				if(this.Canvas.MouseMovementDelta.Equals(Point.Empty)==false && this.Canvas.Selections.Count>0 && this.Canvas.DragManager.IsDragging==false)
					this.Canvas.DragManager.TriggerSelectionDragStart();
			}

			oDragging = false;
			oAlreadyMovedInSession = false;
		}
		#endregion


		#region IElementHostVisual Members
		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			base.OnSizeChanged (e);
			// MovableDragElement instances skip the canvas-level relayout below.
			if(this is MovableDragElement)
				return;

			if(this.oCanvas==null)
				return;

			// Canvas size and selection handles are recalculated only outside scaling; OnScaleEnd
			// raises this event again once scaling is over.
			if(this.IsScaling==false && this.Layout==true)
			{
				this.Canvas.UpdateCanvasSize();
				this.Canvas.Selections.ReCalculatePoints();
				this.Canvas.Invalidate();
			}
		}

		protected override void OnLocationChanged(LocationChangedEventArgs e)
		{
			base.OnLocationChanged (e);

			if(this.Canvas==null)
				return;
			
			// Canvas updates are deferred during mouse drags, keyboard moves and scaling to avoid
			// recomputing on every step.
			if(this.IsDragged==false && this.IsInKeyboardMoveProcess==false  && this.IsScaling==false && this.Layout==true)
			{
				this.Canvas.UpdateCanvasSize();
				this.Canvas.Selections.ReCalculatePoints();
				this.Canvas.Invalidate();
			}
		}

		/// <summary>
		/// When set, the context and after-execution command handlers ignore incoming calls.
		/// OnScaleEnded sets it around its own command so the resulting callback is not applied
		/// twice.
		/// </summary>
		public bool Freezed
		{
			get
			{
				return _freezed;
			}
			set
			{
				_freezed = value;
			}
		}

		private IElementVisual _content;
		public virtual IElementVisual Content
		{
			get
			{
				return this._content;
			}
			set
			{
				// The old content is detached before the new one is attached. Host is assigned
				// only when it differs, which avoids a redundant round trip when the content sets
				// its host itself.
				if(this._content!=null)
				{
					this._content.Host = null;
				}

				this._content = value;

				if(value!=null && value.Host!=this)
					value.Host = this;
			}
		}

		public virtual void HandleGainContext()
		{
			if (this.Freezed || this.Canvas==null || this.Canvas.FreezeCommandExecution)
				return;
			// An element that is already selected is left as is; otherwise it is selected
			// silently.
			if(this.Canvas.Selections.Contains(this))
				return;
			this.Canvas.SilentSelectElement(this, false);
		}

		public virtual void HandleLostContext()
		{
			if (this.Freezed || this.Canvas==null || this.Canvas.FreezeCommandExecution)
				return;

			this.Canvas.SilentDeSelectElement(this);
		}

		/// <summary>
		/// Records the current location and/or size into the command before it executes, so the
		/// command carries the state prior to the change.
		/// </summary>
		public virtual void HandleCommandBeforeExecution(ICommand command, CommandBeforeExecutionArgs e)
		{
			if(command is MoveElementCommand)
				(command as MoveElementCommand).PrevLocation = this.Location;
			else if(command is ScaleElementCommand)
			{
				(command as ScaleElementCommand).PrevSize = this.Size;
				(command as ScaleElementCommand).PrevLocation = this.Location;
			}
			else if(command is ResizeElementCommand)
				(command as ResizeElementCommand).PrevSize = this.Size;
		}

		public virtual void HandleCommandAfterExecution(ICommand command, CommandEventArgs e)
		{
			if(this.Freezed || this.Canvas!=null && this.Canvas.FreezeCommandExecution)
				return;

			bool invalidate = false;
			// Each command that changes this element sets invalidate so the element repaints once
			// at the end. Every branch except ResizeElementCommand also marks the event as
			// handled.
			if (command is SetOrderCommand)
			{
				this.SetZIndex((command as SetOrderCommand).NewIndex);
				invalidate = e.Handled = true;
			}
			else if (command is GiveFocusCommand)
			{
				this.Canvas.FocusOnElement(this);
				invalidate = e.Handled = true;
			}
			else if (command is MoveElementCommand)
			{
				this.MoveTo((command as MoveElementCommand).NewLocation);
				invalidate = e.Handled = true;
			}
			else if (command is ScaleElementCommand)
			{
				this.MoveTo((command as ScaleElementCommand).NewLocation);
				this.ResizeTo((command as ScaleElementCommand).NewSize);
				invalidate = e.Handled = true;
			}
			else if (command is ResizeElementCommand)
			{
				this.ResizeTo((command as ResizeElementCommand).NewSize);
				invalidate = true;
			}
			else if (command is FitToPageCommand)
			{
				// Fits the element to the page by running a fresh Element_Scale command from the
				// document with the canvas page rectangle in pixels.
				if(this.Canvas!=null && this._content!=null && this._content.Document!=null)
				{
					Rectangle	destinationRect = this.Canvas.SizeSettings.RectangleInPixels;
					ScaleElementCommand sec = (this._content.Document.CreateContextCommand("Element_Scale") as ScaleElementCommand);
					sec.Execute(destinationRect.Location, destinationRect.Size);
				}
			}
			else if (command is FitToVisibleAreaCommand)
			{
				if (this.Canvas != null && this._content != null && this._content.Document != null)
				{
					Rectangle visibleArea = Canvas.CurrentDisplayRectangleInCanvasWorld;
					// Stretches the element from its current location to the visible area's
					// bottom-right corner. With the visible right edge at 1000 and X at 200, the
					// width becomes 800.
					int width = visibleArea.Right - this.Location.X;
					int height = visibleArea.Bottom - this.Location.Y;

					ScaleElementCommand sec = (this._content.Document.CreateContextCommand("Element_Scale") as ScaleElementCommand);
					sec.Execute(this.Location, new Size(width, height));
				}
			}
            else if (command is RenameDocumentCommand)
            {
                this.Title = (command as RenameDocumentCommand).NewName;
                invalidate = e.Handled = true;
            }
            if (invalidate)
				this.Invalidate();
		}


		public virtual Rectangle LocalCaptureRectangle
		{
			get
			{
				// Adds a 4-pixel margin to the element size, matching AbsoluteCaptureSize.
				return (new Rectangle (0,0, this.oSize.Width + 4, this.oSize.Height + 4));
			}
		}

		public virtual void CaptureGraphics(ExtendedGraphics eg)
		{
			// The shadow is turned off only for the duration of the draw and the previous setting
			// is restored afterwards.
			bool shadowed = this.oDrawShadow;
			this.oDrawShadow = false;
			base.Draw(eg);
			this.oDrawShadow = shadowed;
		}

		public virtual Size AbsoluteCaptureSize
		{
			get
			{
				return(this.oCanvas.ConvertCanvasToAbsolute(new Size(this.oSize.Width+4, this.oSize.Height+4)));
			}
		}
		#endregion


		#region IScaleableElement Members
		#region Events
		public event EventHandler Scaling;
		public event EventHandler ScaleEnd;
		public event ScaleEventHandler ScaleStart;
		#endregion
		public float ProportionalRatio
		{
			get
			{
				return this._proportionalRatio;
			}
			set
			{
				// A ratio of zero or less is rejected, because the size setters divide by it and
				// multiply by it.
				if(value <= 0)
					throw new ArgumentException("Proportional ratio must be a positive number");
				this._proportionalRatio = value;
			}
		}

		public virtual bool ProportionalResize
		{
			get
			{
				return this.oProportionalResize;
			}
			set
			{
				this.oProportionalResize = value;
			}
		}

		public virtual bool AllowVerticalScale
		{
			get
			{
				return this.oAllowVerticalScale;
			}
			set
			{
				this.oAllowVerticalScale = value;
			}
		}

		public virtual bool AllowHorizontalScale
		{
			get
			{
				return this.oAllowHorizontalScale;
			}
			set
			{
				this.oAllowHorizontalScale = value;
			}
		}
		
		
		public virtual bool IsScaling
		{
			get
			{
				return oIsScaling;
			}
		}

		internal void OnScaling(System.EventArgs e)
		{
			if (Scaling != null)
				Scaling(this, e);
		}

		internal void OnScaleEnd(System.EventArgs e)
		{
			if (ScaleEnd != null)
				ScaleEnd(this, e);
			// Raises SizeChanged with old and new equal to the current size, so the canvas updates
			// that were skipped while IsScaling was set now run.
			OnSizeChanged(new SizeChangedEventArgs(this.Size, this.Size));
		}

		internal void OnScaleStart(ScaleArgs e)
		{
			if (ScaleStart != null)
				ScaleStart(this, e);
			this.Canvas.Invalidate();
		}

		/// <summary>
		/// Starts an interactive scale. It turns off the size limits through IsScaling, resets
		/// oScaled and suspends image re-caching until OnScaleEnded.
		/// </summary>
		public virtual void OnScaleStarted(ScaleArgs e)
		{
			oIsScaling = true;
			this.oScaled = false;
			if(this.UseImageCaching)
				this.SuspendReCaching = true;
			this.OnScaleStart(e);
		}

		public virtual void OnScaleEnded()
		{
			oIsScaling = false;
			// After scaling the element ends up selected: it is selected if it was not, or given
			// focus within the existing selection.
			if(this.Canvas.Selections.Contains(this)==false)
				this.Canvas.SelectElement(this, true);
			else
			{
				this.Canvas.Selections.GiveFocusTo(this, true);
				this.Canvas.Invalidate();
			}
			if(this.UseImageCaching)
				this.SuspendReCaching = false;
			
			// A scale that applied no step ends here, without a command or a ScaleEnd event.
			if(this.oScaled==false)
				return;

			if(this.Content != null && this.Content.Document != null && this.Content.Document.ContextCommands.ContainsKey("Element_Scale"))
			{
				// Freezed is set on both the element and its content so that the command's own
				// after-execution callback returns early instead of resizing again.
				this.Content.Freezed = this.Freezed = true;
				ScaleElementCommand sec = (this.Content.Document.CreateContextCommand("Element_Scale") as ScaleElementCommand);
				sec.Execute(this.Location, this.Size);
				this.Content.Freezed = this.Freezed = false;
			}

			OnScaleEnd(EventArgs.Empty);
		}

		/// <summary>
		/// One scaling step: the size is set before the location, and each is written only when it
		/// differs. IsScaling is set at this point, so the size is taken unclamped.
		/// </summary>
		public virtual void OnScaled(Point location, Size newSize)
		{
			this.oScaled = true;

			if(newSize.Width!=this.Width || newSize.Height!=this.Height)
				this.Size = newSize;
			if(location.X != this.X || location.Y!=this.Y)
				this.Location = location;
			
			this.OnScaling(EventArgs.Empty);
		}
		#endregion
		
		#region IStateHost Members

		public StateElement.StateElement StateElement
		{
			get
			{
				return _stateElement;
			}
			set
			{
				#region Remove old
				// The previous marker is removed from the children, detached and disposed before
				// the replacement is installed.
				if(_stateElement!=null)
				{
					this.Remove(_stateElement);
					
					_stateElement.Host = null;
					_stateElement.Dispose();
					_stateElement = null;
				}
				#endregion
				#region Set
				_stateElement = value;
				if(_stateElement==null)
				{
					if(this.Canvas!=null)
						this.Canvas.Invalidate();
					return;
				}
				#endregion
				#region Install new
				_stateElement.Host = this;
				// The marker is placed 8 pixels left of the element with its bottom edge at y=13;
				// a marker of height 16 therefore sits at (-8, -3).
				_stateElement.Location = new Point(-8, 13 - _stateElement.Height);
				this.Add(_stateElement);
				#endregion
				this.Invalidate();
			}
		}
		#endregion
	}
}
