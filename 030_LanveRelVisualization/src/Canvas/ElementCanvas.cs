/*
 * Hosts a single graphic element inside a one-element canvas and, optionally, inside a borderless
 * popup form. ElementContainer turns off scrolling, selection, editing and drag-and-drop. It sends
 * mouse and keyboard input to its element or to the focused element, converting control pixels to
 * canvas units with DeZoom. It keeps the element's size and its own size in step through padding
 * and zoom. ElementContainerForm places an ElementContainer below an optional header, inside
 * margins. The form sizes itself from the container, and the container follows the form when the
 * form is resized.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using Prism.Runtime.Common.DragAndDrop;

namespace LanveRel.Visualization.Canvas
{
	/// <summary>
	/// Canvas subclass limited to one root element, set through SetElement, or to one docked
	/// WinForms control. Multi-element operations inherited from Canvas are overridden below to do
	/// nothing.
	/// </summary>
	public class ElementContainer : Canvas
	{
		/// <summary>
		/// True between BeginResizeProcess and EndResizeProcess. While it is set, OnSizeChanged
		/// leaves the element's size alone.
		/// </summary>
		private bool _suspendElementResize = false;
		#region --------------------------------------------------- Constructors

		/// <summary>
		/// The single hosted element. It stays null after the default constructor and after the
		/// Control constructor, so most handlers return early when it is null.
		/// </summary>
		protected GraphicElementBase oElement;
		public ElementContainer()
		{
			BackColor = Color.White;
			SupportEdges = false;
			SupportFlyMode = false;
		}
		/// <summary>
		/// Creates one of three element kinds. Any other SIElementType leaves Element null, and
		/// SetElement then throws NullReferenceException.
		/// </summary>
		public ElementContainer(Common.SIElementType elementType) : this()
		{
			GraphicElementBase Element = null;
			
			switch (elementType)
			{
				case SIElementType.SIComboContainer:
					Element = new SIComboContainer(this);
					// The combo is styled to blend into the host: Windows-style arrow, no border
					// or hover pen, and white for both the normal and the hover background.
					SIComboContainer Comb = Element as SIComboContainer;
					Comb.ArrowType = ComboArrowType.Windows;
					Comb.BorderPen = Comb.MouseOverPen = null;
					Comb.BackColor = Comb.MouseOverBackColor = Color.White;
					break;
				case SIElementType.SIGraphicCombo:
					Element = new SIGraphicCombo(this);
					break;
				case SIElementType.SITree:
					Element = new SITree(this);
					break;
			}
			SetElement(Element);
		}
		public ElementContainer(GraphicElementBase element) : this()
		{
			SetElement(element);
		}
		/// <summary>
		/// Fills the canvas with an ordinary control instead of a graphic element. oElement stays
		/// null, so the element forwarding in the handlers below is skipped.
		/// </summary>
		public ElementContainer(System.Windows.Forms.Control control) : this()
		{
			Controls.Add(control);
			control.Dock = System.Windows.Forms.DockStyle.Fill;
		}

		#endregion
		#region --------------------------------------------------- Properties

		/// <summary>
		/// When true, every container resize (outside a resize process) recomputes the element size
		/// in UpdateElementSize.
		/// </summary>
		protected bool oAutoScaleElement = true;
		public bool AutoScaleElement
		{
			get
			{
				return oAutoScaleElement;
			}
			set
			{
				oAutoScaleElement = value;
			}
		}

		public GraphicElementBase Element
		{
			get
			{
				return oElement;
			}
		}


		/// <summary>
		/// Opposite direction to AutoScaleElement. When true, oElement_SizeChanged makes the
		/// container follow the element's size. It is off by default.
		/// </summary>
		private bool oInternalResizeCauseContainerResize = false;
		public bool InternalResizeCauseContainerResize
		{
			get { return oInternalResizeCauseContainerResize; }
			set { oInternalResizeCauseContainerResize = value; }
		}

		/// <summary>
		/// When non-null, OnPaint draws it as a rectangle around the control. This happens under
		/// the same zoom transform as the element.
		/// </summary>
		protected Pen oBorderPen = null;
		


		/// <summary>
		/// Applied on both the top and the bottom. The element gets the container height minus
		/// twice this value, and oElement_SizeChanged adds it back twice.
		/// </summary>
		protected int oVPadding = 0;
		public int VerticalPadding
		{
			get
			{
				return oVPadding;
			}
			set
			{
				oVPadding = value;
			}
		}

		/// <summary>
		/// Applied on both the left and the right, in the same way as the vertical padding.
		/// </summary>
		protected int oHPadding = 0;
		public int HorizontalPadding
		{
			get
			{
				return oHPadding;
			}
			set
			{
				oHPadding = value;
			}
		}

		public Pen BorderPen
		{
			get
			{
				return oBorderPen;
			}
			set
			{
				oBorderPen = value;
			}
		}

		/// <summary>
		/// Example: a 200x100 container with HPadding 5 and VPadding 3 gives 190x94, which DeZoom
		/// then converts to canvas units. The element is only assigned when the result differs from
		/// its current size.
		/// </summary>
		protected void UpdateElementSize()
		{
			Size newSize = this.DeZoom(this.Size - new Size(oHPadding * 2, oVPadding * 2));
			if (!oElement.Size.Equals(newSize))
			{
				oElement.Size = newSize;
			}
		}

		/// <summary>
		/// Swaps the hosted element. The old element is unsubscribed and removed from Elements
		/// before the new one is added and bound to this canvas. Null input throws.
		/// </summary>
		public void SetElement(GraphicElementBase element)
		{
			if (element == null)
			{
				throw new NullReferenceException();
			}
			if (oElement != null)
			{
				oElement.SizeChanged -= new LanveRel.Visualization.Canvas.Common.SizeChangedHandler(oElement_SizeChanged);
				Elements.Remove(oElement);
			}
			oElement = element;
			oElement.SetCanvas(this);
			Elements.Add(element);
			// Assigning Size raises OnSizeChanged. With AutoScaleElement on, that immediately sets
			// the element back to this size minus twice the padding, run through DeZoom.
			this.Size = oElement.Size;
			// Subscribed only after the container size is set, so that assignment does not feed
			// back through oElement_SizeChanged.
			oElement.SizeChanged += new LanveRel.Visualization.Canvas.Common.SizeChangedHandler(oElement_SizeChanged);
			AllowZoom = false;
		}

		/// <summary>
		/// Lets other code in the assembly run this control's own paint logic with a PaintEventArgs
		/// it supplies.
		/// </summary>
		internal void TriggerOnPaint(PaintEventArgs e)
		{
			this.OnPaint(e);
		}

		public bool IsInResizeProcess
		{
			get { return _suspendElementResize; }
		}
		/// <summary>
		/// Call EndResizeProcess afterwards. Until then, container size changes do not reach the
		/// element.
		/// </summary>
		public void BeginResizeProcess()
		{
			_suspendElementResize = true;
		}
		/// <summary>
		/// Applies one element resize from the final container size. This happens even when
		/// AutoScaleElement is false, and it expects oElement to be set.
		/// </summary>
		public void EndResizeProcess()
		{
			_suspendElementResize = false;
			UpdateElementSize();
		}

		/// <summary>
		/// The scroll size and client size both equal the control size, and the scroll position is
		/// fixed at the origin, so the content never scrolls.
		/// </summary>
		protected internal override Size CustomScrollSize
		{
			get
			{
				return this.Size;
			}
		}

		public override Point CustomScrollPosition
		{
			get
			{
				return Point.Empty;
			}
			set
			{
			}
		}

		public override Size CustomClientSize
		{
			get
			{
				return this.Size;
			}
		}

		#endregion

		#region Scroll bars

		/// <summary>
		/// The scroll bar hooks are empty and the scroll range is 0 to 0, so no scroll bars are
		/// ever created or recalculated.
		/// </summary>
		protected override void RemoveHScrollBar()
		{			
		}
		protected override void RemoveVScrollBar()
		{
		}
		protected override void InsertHScrollBar()
		{
		}
		
		protected override void InsertVScrollBar()
		{
		}

		internal override void RecalcHScrollBar()
		{
		}
		internal override void RecalcVScrollBar()
		{
		}
		internal override void RecalcCustomScrollBars()
		{
		}

		public override int MaximumVScroll
		{
			get
			{
				return 0;
			}
		}
		public override int MinimumVScroll
		{
			get
			{
				return 0;
			}
		}

		public override int MinimumHScroll
		{
			get
			{
				return 0;
			}
		}

		public override int MaximumHScroll
		{
			get
			{
				return 0;
			}
		}

		public override void CustomScrollPageDown() {}
		public override void CustomScrollPageUp() {}

		protected override void MouseEnterScrollBars(object sender, EventArgs e)
		{
		}
		protected override void MouseLeaveScrollBars(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Picks the element that receives focus after a press. If the pressed element cannot take
		/// focus, the code climbs parents until one can or the top is reached. Example: a
		/// non-focusable child of a focusable panel focuses the panel. If no ancestor allows focus,
		/// the topmost parent is used anyway.
		/// </summary>
		internal override void MouseDownOnElement(object sender, MouseEventArgs e)
		{
			oLastMouseDown = (GraphicElementBase)sender;

			GraphicElementBase ActiveElement = oLastMouseDown;
			// Only a left press is remembered, so OnMouseMove routes drag moves only for
			// left-button drags.
			if (e.Button != MouseButtons.Left) oLastMouseDown = null;
			GraphicElementBase oParent = ActiveElement.Parent;

			if (!ActiveElement.AllowFocus)
			{
				oParent = ActiveElement.Parent;
				if (oParent != null)
				{
					while (!oParent.AllowFocus && oParent.Parent != null) oParent = oParent.Parent;
					ActiveElement = oParent;
				}
			}

			// When the target already has its Focused flag set, the code only clears a different
			// FocusedElement. FocusedElement itself is not reassigned in this branch.
			if (ActiveElement.Focused)
			{
				if (FocusedElement != null && FocusedElement != ActiveElement)
				{
					FocusedElement.SuspendLayout();
					FocusedElement.Focused = false;
					FocusedElement.ResumeLayout();
				}
			}
			else if (ActiveElement != FocusedElement)
			{
				// The previous element loses focus before the new one gains it. The
				// SuspendLayout/ResumeLayout pair wraps the change on the new element.
				if (FocusedElement != null) FocusedElement.Focused = false;
				FocusedElement = ActiveElement;
				FocusedElement.SuspendLayout();
				FocusedElement.Focused = true;
				FocusedElement.ResumeLayout();
			}
		}

		#endregion

		#region Elements interface

		/// <summary>
		/// Editing, moving and selection requests are accepted but ignored. SelectedElements
		/// returns a new, empty collection on each call.
		/// </summary>
		public override void Add(MovableGraphicElement element)
		{
		}

		public override void Remove(string[] eids, bool fireEvent)
		{
		}


		public override void Remove(string eid, bool fireEvent)
		{
		}


		public override void Remove(MovableGraphicElement element, bool fireEvent)
		{
		}

		public override void ResizeElement(string eid, Size newSize)
		{
		}

		public override void ResizeElement(MovableGraphicElement element, Size newSize)
		{
		}

		public override void MoveElement(string eid, Point newLoc)
		{
		}

		public override void MoveElement(MovableGraphicElement element, Point newLoc)
		{
		}

		public override MovableGraphicElements SelectedElements
		{
			get
			{
				return new MovableGraphicElements();
			}
		}

		public override void SilentSelectElements(string[] eids, bool clear)
		{
		}

		public override void SilentSelectElements(GraphicElementsCollection elements, bool clear)
		{
		}

		public override void SilentDeSelectElements(string[] eids)
		{
		}

		public override void SilentDeSelectElements(GraphicElementsCollection elements)
		{
		}

		#endregion

		#region Drag and drop handling

		/// <summary>
		/// Drag-and-drop is refused: AllowDrop returns false, and the other handlers are empty.
		/// </summary>
		public bool AllowDrop(DragData dd, Point mousePos)
		{
			return false;
		}

		public void DragOver(DragData dd, Point mousePos)
		{
		}


		public void DragEnter(DragData dd)
		{
		}


		public void DragLeave()
		{
		}
		public void DragDrop(DragData dd, Point mousePos)
		{
		}


		protected override Rectangle BottomRightRectangle
		{
			get
			{
				return Rectangle.Empty;
			}
		}

		#endregion

		#region Attributes

		/// <summary>
		/// After the base stores the factor, the container is resized to the zoomed element size,
		/// without padding. This needs oElement to be set.
		/// </summary>
		public override float ZoomFactor
		{
			get
			{
				return base.ZoomFactor;
			}
			set
			{
				base.ZoomFactor = value;
				this.Size = Zoom(oElement.Size);
			}
		}

		internal override bool IsSingleContainer
		{
			get
			{
				return true;
			}
		}

		public override bool SupportFlyMode
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public override bool SupportEdges
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public override bool ShowElementContentWhileDragging
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public override bool IsMouseSelectionActive
		{
			get
			{
				return false;
			}
		}

		public override System.Drawing.Rectangle DocumentRectangle
		{
			get
			{
				return new Rectangle(Point.Empty, Size);
			}
		}

		public override GraphicElementBase CurrentElement
		{
			get
			{
				return oElement;
			}
		}

		/// <summary>
		/// Returns false without changing anything. The size here is driven by SetElement,
		/// ZoomFactor and oElement_SizeChanged instead.
		/// </summary>
		internal protected override bool UpdateCanvasSize(bool updatePage)
		{
			return false;
		}

		#endregion

		#region Timer handler

		/// <summary>
		/// Stops the timer first, so each start produces at most one hover. The hover goes to the
		/// root element at the last canvas mouse position, with the buttons currently held.
		/// OnMouseMove starts the timer again.
		/// </summary>
		protected override void _toolTipTimer_Elapsed(object sender, EventArgs e)
		{
			if (IsDisposed) return;
			if (oElement == null) return;
			if (oElement.Canvas == null) return;
			Timers_StopToolTipTimer();

			MouseEventArgs clickArgs = new MouseEventArgs(System.Windows.Forms.Control.MouseButtons, 0, oLastMousePosition.X, oLastMousePosition.Y, 0);
			oElement.TriggerMouseHover(clickArgs);
		}

		#endregion

		#region --------------------------------------------------- Event handlers

		/// <summary>
		/// Example: a 120x30 element with HPadding 4 and VPadding 2 gives Zoom(128x34). Setting
		/// Size re-enters OnSizeChanged, which computes the element size back from it.
		/// UpdateElementSize only reassigns the element when that result differs.
		/// </summary>
		protected virtual void oElement_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if(!oInternalResizeCauseContainerResize) return;
			if (e.NewSize != e.PreviousSize)
			{
				Size = Zoom(oElement.Size + new Size(oHPadding * 2, oVPadding * 2));
			}
		}

		/// <summary>
		/// Control pixels go to canvas units through DeZoom. ConvertCanvasToAbsolute applies Zoom
		/// for the reverse direction.
		/// </summary>
		public override Point ConvertAbsoluteToCanvas(int x, int y)
		{
			return new Point(DeZoom(x), DeZoom(y));
		}

		public override Point ConvertCanvasToAbsolute(int x, int y)
		{
			return new Point(Zoom(x), Zoom(y));
		}

		protected override void K_Alt(KeyEventArgs e)
		{
		}

		/// <summary>
		/// The click is forwarded with a count of 1, using the last canvas position recorded by
		/// OnMouseMove or OnMouseUp rather than e's coordinates.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);

			if (_suspendNextMouseDown) return;
			if (!PropagateEvents) return;
			if (SuspendDrawing) return;
			if (oElement == null) return;
			if (oElement == null || oElement.Invalid) return;

			if (!_suspendNextMouseDown)
			{
				MouseEventArgs clickArgs = new MouseEventArgs(e.Button, 1, oLastMousePosition.X, oLastMousePosition.Y, 0);
				oElement.TriggerMouseClick(clickArgs);
				Invalidate();
			}
		}

		/// <summary>
		/// A double click is forwarded through TriggerMouseClick with a count of 2, so the element
		/// tells it apart by Clicks.
		/// </summary>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);

			if (_suspendNextMouseDown) return;
			if (!PropagateEvents) return;
			if (SuspendDrawing) return;
			if (oElement == null || oElement.Invalid) return;

			if (!_suspendNextMouseDown)
			{
				MouseEventArgs clickArgs = new MouseEventArgs(e.Button, 2, oLastMousePosition.X, oLastMousePosition.Y, 0);
				oElement.TriggerMouseClick(clickArgs);
				Invalidate();
			}
		}

		/// <summary>
		/// Uses oLastMousePosition rather than e.X/e.Y, so it depends on a preceding move having
		/// updated that field.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (!PropagateEvents || SuspendDrawing) return;
			if (oElement == null || oElement.Invalid) return;

			if (!_suspendNextMouseDown)
			{
				MouseEventArgs clickArgs = new MouseEventArgs(e.Button, e.Clicks, oLastMousePosition.X, oLastMousePosition.Y, e.Delta);
				oElement.TriggerMouseDown(clickArgs);
				Invalidate();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (!PropagateEvents || SuspendDrawing) return;
			if (oElement == null || oElement.Invalid) return;

			// Clearing the pressed element ends the routing of moves to it in OnMouseMove.
			oLastMouseDown = null;
			oLastMousePosition = ConvertAbsoluteToCanvas(e.X, e.Y);
			MouseEventArgs clickArgs = new MouseEventArgs
				(
				e.Button,
				e.Clicks,
				oLastMousePosition.X,
				oLastMousePosition.Y,
				e.Delta
				);
			oElement.TriggerMouseUp(clickArgs);
			Invalidate();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);

			if (!PropagateEvents || SuspendDrawing) return;
			if (oElement == null || oElement.Invalid) return;

			// The wheel is ignored while a popup form is open. The delta is reduced to its sign:
			// 120 becomes 1 and -240 becomes -1.
			if (this.PopupForm != null) return;
			oLastMousePosition = ConvertAbsoluteToCanvas(e.X, e.Y);
			var clickArgs = new MouseEventArgs
				(
				e.Button,
				e.Clicks,
				oLastMousePosition.X,
				oLastMousePosition.Y,
				Math.Sign(e.Delta)
				);

			// The focused element gets the wheel first. The root element gets it only when nothing
			// is focused.
			if (FocusedElement != null)
			{
				FocusedElement.TriggerMouseWheel(clickArgs);
			}
			else
			{
				oElement.TriggerMouseWheel(clickArgs);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (oElement == null || oElement.Invalid) return;

			Point relPos = oLastMousePosition = ConvertAbsoluteToCanvas(e.X, e.Y);
			MouseEventArgs absoluteMove = new MouseEventArgs(e.Button, e.Clicks, oLastMousePosition.X, oLastMousePosition.Y, e.Delta);

			// && binds tighter than ||. Moves therefore go straight to the pressed element when it
			// is the focused element or is any scroll bar, in that element's local coordinates, so
			// drags continue outside its bounds.
			if (oLastMouseDown != null && oLastMouseDown == FocusedElement ||
				oLastMouseDown is LanveRel.Visualization.Canvas.GraphicElements.ScrollBars.ScrollBarBase)
			{
				relPos = oLastMouseDown.CanvasToLocalCoordinate(relPos);
				MouseEventArgs localMove = new MouseEventArgs(e.Button, e.Clicks, relPos.X, relPos.Y, e.Delta);
				oLastMouseDown.TriggerMouseMoveFromCanvas(localMove);
			}
			else
			{
				// Otherwise the root element gets canvas coordinates and dispatches the move
				// itself.
				oElement.TriggerMouseMove(absoluteMove);
			}

			Timers_StartToolTipTimer();
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			if (oElement == null || oElement.Invalid) return;
			// While the hint is visible, entering the control is not forwarded.
			if(IsHintVisible) return;
			if(!PropagateEvents || SuspendDrawing) return;
			oElement.TriggerMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (oElement == null || oElement.Invalid) return;
			// Leaving onto the visible hint while the cursor is still over the canvas is not
			// treated as leaving.
			if(IsHintVisible && IsOverCanvas(Cursor.Position)) return;
			if(!PropagateEvents || SuspendDrawing) return;
			oElement.TriggerMouseLeave(e);
		}

		/// <summary>
		/// The focused element sees the key first, then the root element if the key is still
		/// unhandled. An unhandled Escape inside a SubCanvas closes that popup and marks the key
		/// handled.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if(!PropagateEvents || SuspendDrawing) return;
			if (FocusedElement != null) FocusedElement.TriggerKeyDown(e);

			if (!e.Handled && Element != null)
			{
				Element.TriggerKeyDown(e);
			}
			if (!e.Handled)
			{
				switch (e.KeyCode)
				{
					case Keys.Escape:
						if (Parent is SubCanvas)
						{
							e.Handled = true;
							(Parent as SubCanvas).CloseForm();
							return;
						}
						break;
				}
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if(!PropagateEvents || SuspendDrawing) return;
			// Key presses go only to the focused element, not to the root.
			if (FocusedElement != null) FocusedElement.TriggerKeyPress(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			if(!PropagateEvents || SuspendDrawing) return;
			if (FocusedElement != null) FocusedElement.TriggerKeyUp(e);
			// Same order as OnKeyDown, without the Escape handling.
			if(!e.Handled) if(Element != null) Element.TriggerKeyUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if(Parent != null && !Parent.Visible) return;
			if(!Visible) return;
            
			// The drawing surface is cleared to BackColor, then scaled by ZoomFactor, so the
			// element draws in canvas units.
			ExtendedGraphics xe = ExtendedGraphics.CreateForScreen(e.Graphics, e.ClipRectangle, Theme);
			xe.Graphics.Clear(BackColor);
			xe.Graphics.ScaleTransform(ZoomFactor, ZoomFactor);

			if (Element != null && !Element.Invalid)
			{
				try
				{
					Element.Draw(xe);
				}
				catch(Exception ex)
				{
					// A Draw that throws marks the element Invalid and reports the exception
					// tagged with the element type name plus ".Drawing". Later paints skip Draw,
					// and the mouse handlers stop forwarding to the element.
					Element.Invalid = true;
					ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, Element.GetType().Name + ".Drawing"));
				}
			}

			if (oBorderPen != null)
			{
				xe.Graphics.DrawRectangle(oBorderPen, 0, 0, Width - 1, Height - 1);
			}

			if (Element != null && Element.Invalid)
			{
				// The transform is reset so the error marker covers the whole control in unscaled
				// pixels.
				xe.Graphics.ResetTransform();
				xe.DrawErrorElement(new Rectangle(0, 0, Width - 1, Height - 1));
			}
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			if(oElement != null)
			{
				// The element's Enabled is updated before the base raises EnabledChanged, so
				// listeners see both in agreement.
				oElement.Enabled = Enabled;
			}
			base.OnEnabledChanged(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if(!oAutoScaleElement) return;
			if(oElement == null) return;
			if (_suspendElementResize) return;
			UpdateElementSize();
		}


		#endregion
	}

	/// <summary>
	/// Provides a way to resize a Prism element by its own, there for to change the window size
	/// depending on the space this element is using
	/// Each element container form has an element associated with it. If the user wants to get a new behavior
	/// should associate an element with a custom window
	/// </summary>
	public abstract class ElementContainerForm : System.Windows.Forms.Form, Prism.Runtime.Common.Controls.IHeaderOwner, Prism.Runtime.Common.Controls.IWindow
	{
		/// <summary>
		/// The hosted container. It is replaced through UpdateConainedElement and disposed together
		/// with the form.
		/// </summary>
		protected ElementContainer oElementContainer;
		protected string oTitle;
		protected bool oShowHeader = false;
		protected Prism.Runtime.Common.Controls.Header oHeader;
		private Color oBorderColor;
		/// <summary>
		/// The max width of the window
		/// </summary>
		protected int oMaxWidth = 300;
		/// <summary>
		/// The max height of the window
		/// </summary>
		protected int oMaxHeight = 250;
		/// <summary>
		/// The min width of the window
		/// </summary>
		protected int oMinWidth = 50;
		/// <summary>
		/// The min height of the window
		/// </summary>
		protected int oMinHeight = 40;
		protected bool oEnforceMaxSize = true;
		protected bool oEnforceMinSize = true;
        /// <summary>
        /// The horizontal margin, this will be added to the element to get the total width
        /// </summary>
        protected int oHMargin = 1;
        /// <summary>
        /// The vertical margin, this will be added to the element layout
        /// </summary>
        protected int oVMargin = 1;

		/// <summary>
		/// Popup-style window: hidden at first, topmost, borderless, with no control box and no
		/// taskbar entry.
		/// </summary>
		internal protected ElementContainerForm()
		{
			Visible = false;
			ShowInTaskbar = false;
			ControlBox = false;
			TopMost = true;
			FormBorderStyle = FormBorderStyle.None;
		}
				
		/// <summary>
		/// Resizes only when the value actually changes. GetValue(min, max) returns min when max is
		/// 0, otherwise the smaller of the two, so a min of 50 with a max of 300 yields a width of
		/// 50.
		/// </summary>
		public int MaxWidth
		{
			get{return oMaxWidth;}
			set 
			{
				int oldMax = oMaxWidth;
				oMaxWidth = value;
				if(oldMax != value)
				{
					Width = GetValue(oMinWidth, ElementContainer.Zoom((float)oMaxWidth));
				}
			}
		}

		public int MaxHeight
		{
			get{return oMaxHeight;}
			set { 
				int oldMax = oMaxHeight;
				oMaxHeight = value;
				if(oldMax != value)
				{
					Height = GetValue(oMinHeight, ElementContainer.Zoom((float)oMaxHeight));
				}
			}
		}

		/// <summary>
		/// Ignored entirely while EnforceMinSize is false. The stored value includes one
		/// HorizontalMargin, so setting 100 with margin 1 makes MinWidth read 101. Setting 0 stores
		/// only the margin and does not resize.
		/// </summary>
		public int MinWidth
		{
			get{return oMinWidth;}
			set 
			{
				//HACK, if value == 0 dont check nothing
				if(!oEnforceMinSize) return;
				oMinWidth = value + HorizontalMargin;
				if(value != 0) Width = GetValue(oMinWidth, ElementContainer.Zoom((float)oMaxWidth));
			}
		}

		/// <summary>
		/// Adds VerticalMargin, plus HeaderMargin and one more pixel when a header is shown.
		/// Example: 60 with margin 1 and a header gives 60 + 1 + 24 = 85.
		/// </summary>
		public int MinHeight
		{
			get{return oMinHeight;}
			set 
			{
				if(!oEnforceMinSize) return;
				int headerMargin = HeaderMargin;
				if (headerMargin > 0) headerMargin++;
				oMinHeight = value + VerticalMargin + headerMargin;
				//HACK, if value == 0 dont check nothing
				if(value != 0) Height = GetValue(oMinHeight, ElementContainer.Zoom((float)oMaxHeight));
			}
		}

		public bool EnforceMinSize
		{
			get{ return oEnforceMinSize;}
			set{ oEnforceMinSize = value;}
		}

		public bool EnforceMaxSize
		{
			get{ return oEnforceMaxSize;}
			set{ oEnforceMaxSize = value;}
		}

		public Color BorderColor
		{
			get{return oBorderColor;}
			set{oBorderColor = value;}
		}
		

        /// <summary>
        /// Creates the header on first use. It sits at the margin offset and its width is the form
        /// width minus both margins. Turning the header off removes it from Controls and drops the
        /// reference.
        /// </summary>
        public virtual bool ShowHeader
        {
            get { return oShowHeader; }
            set
            {
                oShowHeader = value;

                if (value)
                {
                    if (oHeader == null)
                    {
                        oHeader = new Prism.Runtime.Common.Controls.Header(this);
                        Controls.Add(oHeader);
                        oHeader.Width = Width - oHMargin * 2;
                        oHeader.Location = new System.Drawing.Point(oHMargin, oVMargin);
                    }
                }
                else
                {
                    if (oHeader != null)
                    {
                        this.Controls.Remove(oHeader);
                        oHeader = null;
                    }
                }
            }
        }

        /// <summary>
        /// Both margin setters relayout immediately through SetLocationAndSize.
        /// </summary>
        public int HorizontalMargin
        {
            get { return oHMargin; }
            set
            {
                oHMargin = value;
                SetLocationAndSize();
            }
        }

        public int VerticalMargin
        {
            get { return oVMargin; }
            set
            {
                oVMargin = value;
                SetLocationAndSize();
            }
        }

		#region --------------------------------------------------- Helper
		public ElementContainer ElementContainer
		{
			get
			{
				return oElementContainer;
			}
		}
				
		/// <summary>
		/// Detaches, removes and optionally disposes the previous container, then clears the title.
		/// A null element leaves the form empty. Otherwise the new container is placed below the
		/// header and the form is sized to fit. Only then is the size handler subscribed, so later
		/// container resizes refit the form.
		/// </summary>
		public virtual void UpdateConainedElement(ElementContainer element, 
			bool enforceMinSize, bool enforceMaxSize, string title, bool disposeExisting)
		{
			if (oElementContainer != null)
			{
				oElementContainer.SizeChanged -= new EventHandler(oElementContainer_SizeChanged);
				this.Controls.Remove(oElementContainer);
				if (disposeExisting)
				{
					oElementContainer.Dispose();
				}
				oElementContainer = null;
			}
			oTitle = null;
			if (element == null) return;

			oElementContainer = element;
			element.AllowFocus = false;
            element.Location = new Point(oHMargin, oVMargin + HeaderMargin);
			Size = GetSize;
			
			this.Controls.Add(element);
			element.SizeChanged += new EventHandler(oElementContainer_SizeChanged);
			oTitle = title;
			// The enforce flags are stored last. MinWidth/MinHeight assignments made before this
			// call were checked against the previous flags.
			oEnforceMaxSize = enforceMaxSize;
			oEnforceMinSize = enforceMinSize;
		}
        
        /// <summary>
        /// Sets both margins, then performs a single relayout instead of one per property setter.
        /// </summary>
        public void UpdateMargins(int hMargin, int vMargin)
        { 
            oHMargin = hMargin;
            oVMargin = vMargin;
            SetLocationAndSize();
        }

		/// <summary>
		/// 23 while a header is shown, 0 otherwise. Callers add one extra pixel when it is nonzero.
		/// </summary>
		protected  int HeaderMargin
		{
			get
			{
				if (!ShowHeader) return 0;
				return 23;
			}
		}

        /// <summary>
        /// Margins on both sides plus the header band plus the container. Example: margins 1/1, a
        /// header, and a 200x100 container give 202x126. Without the header the result is 202x102.
        /// </summary>
        protected System.Drawing.Size GetSize
        {
            get
            {
                int headerMargin = HeaderMargin;
                if (headerMargin > 0)
                {
                    headerMargin++;
                }
                Size newSize = new Size(oHMargin * 2, oVMargin * 2 + headerMargin);
                if (ElementContainer != null)
                {
                    newSize += oElementContainer.Size;
                }

                return newSize;
            }
        }

		protected virtual void SetLocationAndSize()
		{
			if (oElementContainer != null)
			{
                // The y offset here is HeaderMargin plus twice VMargin.
                oElementContainer.Location = new Point(oHMargin, HeaderMargin + oVMargin * 2);
				Size = GetSize;
			}
		}

		/// <summary>
		/// A max of 0 means no limit and returns min. Otherwise the smaller value wins, so
		/// GetValue(50, 300) is 50.
		/// </summary>
		protected int GetValue(int min, int max)
		{
			if(max == 0) return min;
            return System.Math.Min(min, max);
        }
		#endregion
		#region --------------------------------------------------- Event handling
		protected void oElementContainer_SizeChanged(object sender, EventArgs e)
		{
			// Refits the form to the container. The form's OnSizeChanged then sets the container
			// back to the same size, and Windows Forms raises no SizeChanged for an unchanged
			// size, which ends the exchange.
			Size = GetSize;
		}
		#endregion


		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );

			if (disposing)
			{
				// Dispose of any graphic objects we are responsible for
				if (oElementContainer != null)
				{
					oElementContainer.Dispose();
					oElementContainer = null;
				}
			}
		}

#region -- Protected methods and event handling ------------------------------

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			// BorderColor is refreshed from the theme's combo border here. The outline itself is
			// drawn with ThemedColors.PopupBorder.
			if(ElementContainer != null) if(ElementContainer.Theme != null) 
				 BorderColor = ElementContainer.Theme.GetBorderDef(Prism.Runtime.AES.IntelliTheme.ThemeBorderDefs.Combo).Color;
			e.Graphics.Clear(Color.White);
			// A pen width of 0 draws a one-pixel line in GDI+. Inset alignment keeps it inside the
			// Width-1 by Height-1 bounds.
			using (Pen thePen = new Pen(Prism.Runtime.Common.Drawing.ThemedColors.PopupBorder, 0))
			{
				thePen.Alignment = PenAlignment.Inset;
				e.Graphics.DrawRectangle(thePen, 0, 0, Width-1, Height-1);
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			
			// The header keeps the full width minus both margins.
			if(oHeader != null) oHeader.Width = Width - oHMargin * 2;
			
			if(ElementContainer != null)
			{
				oElementContainer.SuspendLayout();
				int oHeaderMargin = HeaderMargin;
				if(oHeaderMargin > 0) oHeaderMargin++;
				// The container gets the form size minus both margins and the header band, the
				// inverse of GetSize. Layout is suspended around the change.
				oElementContainer.Size = Size - new Size(oHMargin * 2, oVMargin * 2 + oHeaderMargin);
				oElementContainer.ResumeLayout();
			}
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated (e);
			// The header and the form are repainted whenever activation changes. The header can
			// read the state through IsActive, which compares this form with Form.ActiveForm.
			if(oHeader != null)
			{
				oHeader.Invalidate();
				Invalidate();
			}
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate (e);
			if(oHeader != null)
			{
				oHeader.Invalidate();
				Invalidate();
			}
		}

		public virtual void CloseForm()
		{
			Close();
		}
		#endregion

		#region IHeaderOwner Members

		/// <summary>
		/// The header's close button closes the form, and the header may not move it.
		/// </summary>
		public Prism.Runtime.Common.Controls.CloseButtonAction CloseAction
		{
			get
			{
				return Prism.Runtime.Common.Controls.CloseButtonAction.Close;
			}
		}

		public bool AllowRelocation
		{
			get
			{
				return false;
			}
		}

		public bool IsActive
		{
			get
			{
				return this == Form.ActiveForm;
			}
		}

		#endregion

		#region IWindow Members

		/// <summary>
		/// The explicit interface members forward to the Form's own Hide, Show, Close, size and
		/// location.
		/// </summary>
		void Prism.Runtime.Common.Controls.IHeaderOwner.Hide()
		{
			Hide();
		}

		public string Title
		{
			get
			{
				return oTitle;
			}
			set
			{
				oTitle = value;
			}
		}

		int Prism.Runtime.Common.Controls.IHeaderOwner.Width
		{
			get { return Width; }
		}

		int Prism.Runtime.Common.Controls.IHeaderOwner.Height
		{
			get { return Height; }
		}

		Point Prism.Runtime.Common.Controls.IHeaderOwner.Location
		{
			get { return Location; }
			set { Location = value; }
		}
		#endregion

		void Prism.Runtime.Common.Controls.IWindow.Show()
		{
			base.Show();
		}

		void Prism.Runtime.Common.Controls.IWindow.Close()
		{
			Close();
		}

		void Prism.Runtime.Common.Controls.IWindow.Hide()
		{
			Hide();
		}
	}
}
