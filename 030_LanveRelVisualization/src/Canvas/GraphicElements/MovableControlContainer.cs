using System;

using System.Windows.Forms;
using System.Drawing;

using System.Drawing.Drawing2D;

using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.GraphicElements.Titles;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
	/// <summary>
	/// Base class for canvas element that holds the container of control in it as well
	/// </summary>
	/// <example>
	/// you can override this control and use it as control container like panel (if drag title set to non modal types, there will probably occur a problem with getting control focus - use MouseDownOnTitle or OnMouseDownOnContainer to set focus manually)
	/// </example>
	/// <seealso cref="MovableCanvasHeaderOwner"/>
	/// <seealso cref="TitledHeaderOwner"/>
	/// <seealso cref="IContainableControl"/>
	/// <seealso cref="IHostableControl"/>

	public abstract class MovableControlContainer : TitledHeaderOwner
	{
		#region Constants
		/// <summary>
		/// Per se constant for zoom factor that has to be exceeded to start reducing child control painting quality while transforming the graphics
		/// </summary>
		protected const float cMaxZoomToReduceQuality = 1.0f;
		
		
		#endregion
		#region Variables
		protected Control oControl;
		#endregion
		
		#region Creation/Disposal
		/// <summary>
		/// Initializes a new <see cref="MovableControlContainer"/> object.
		/// </summary>
		/// <param name="canvas">The canvas to which element is going to belong</param>
		public MovableControlContainer(Canvas canvas, String eid)
			:base(canvas, eid)
		{
			oMouseOverPen = null;
			oBorderPen = CPens.XPPanelBorder;
			oDrawShadow = false;
			
			// Showing the title here runs UpdateHeaderHeight while oControl is still null; the
			// update methods return early for that.
			ShowTitleBox = true;

			if (oCanvas != null)
				oCanvas.ZoomFactorChangedInternal += ZoomChanged;
		}

		/// <summary>
		/// Disposing of the <see cref="MovableControlContainer"/> is about to call OnDispose function, which user should override for this purpose
		/// </summary>
		public override void Dispose()
		{
			if (Disposed)
				return;

			if (Canvas != null)
				Canvas.ZoomFactorChangedInternal -= ZoomChanged;
			if (oControl != null)
			{
				// Event hooks are removed before the control is disposed, and the field is cleared
				// so later calls return early.
				UnregisterControl();
				oControl.Dispose();
				oControl = null;
			}
			base.Dispose();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Returns the rectangle on canvas op top of which  is our graphic element painted
		/// </summary>
		public virtual Rectangle ControlRectangle 
		{ 
			get 
			{
				// The control area starts under the title inside the left border; the +1 pixels
				// make it reach the edge, e.g. width 200, border 4 gives 201 - 8 = 193.
				Rectangle r_ = new Rectangle(BorderWidth, TitleBottom, Width+1, Height - TitleBottom+1);
				r_.Width -= BorderWidth * 2;
				r_.Height -= BorderWidth;
				return r_;
			} 
		}

		/// <summary>
		/// Gets or sets the control that is hosted in container
		/// </summary>
		public Control Control
		{
			get
			{ 
				return oControl; 
			}
			set 
			{
				PrismNullArgumentException.VerifyNotNull(value, "Control");
				// Painting casts the control to IContainableControl, so any other type is rejected
				// here.
				if (!(value is IContainableControl))
					throw new ArgumentException("Control must implement IContainableControl");
				oControl = value;
				if (oControl is IElementVisual)
					Content = oControl as IElementVisual;
				RegisterControl();
			}
		}

		public virtual Point PointToControl(Point mousePos)
		{
			return new Point(mousePos.X- BorderWidth, mousePos.Y-TitleBottom);
		}

		/// <summary>
		/// Determines whether specified point is over child control 
		/// </summary>
		/// <param name="p">Point in control local coords</param>
		/// <returns>true if point is over control, false otherwise</returns>
		/// <example><code>
		/// if (isOverControl(e.Location))
		///    Control.DoSomeStuff();
		/// </code></example>
		protected bool IsOverControl(Point p)
		{
			Rectangle r_ = ControlRectangle;
			if (p.X < r_.Left)
				return false;
			if (p.X > r_.Right)
				return false;
			if (p.Y < r_.Top)
				return false;
			if (p.Y > r_.Bottom)
				return false;
			return true;
		}

		/// <summary>
		/// Determines whether specified point is over child control 
		/// </summary>
		/// <param name="x">X coord in control local coords</param>
		/// <param name="y">Y coord in control local coords</param>
		/// <returns>true if point is over control, false otherwise</returns>
		/// <example><code>
		/// if (isOverControl(e.X, e.Y))
		///    Control.DoSomeStuff();
		/// </code></example>
		protected bool IsOverControl(int x, int y)
		{
			return IsOverControl(new Point(x, y));
		}

		/// <summary>
		/// Returns rectangle of control in canvas coords
		/// </summary>
		public Rectangle ControlRectangleInCanvasCoords
		{
			get
			{
				Rectangle r_ = ControlRectangle;
				r_.X += oLocation.X;
				r_.Y += oLocation.Y;
				return r_;
			}
		}

		/// <summary>
		/// Gets the disible part of element's rectangle
		/// </summary>
		/// <param name="currClip"></param>
		/// <returns></returns>
		internal virtual Rectangle GetDisplayRectangle(Rectangle currClip)
		{
			Rectangle currentBounds = ControlRectangleInCanvasCoords;
			currentBounds.Intersect(currClip);
			// The shift back to control coordinates includes one extra pixel, and Inflate(1, 1)
			// then widens the rectangle by one pixel each way.
			currentBounds.X -= oLocation.X + BorderWidth +1;
			currentBounds.Y -= oLocation.Y + TitleBottom+1;
			currentBounds.Inflate(1, 1);
			return currentBounds;
		}

		/// <summary>
		/// Updates the dimensions for the control using the size for the ContainerElement
		/// </summary>
		protected virtual void UpdateControlDimensions()
		{
			if (oControl == null)
				return;

			oControl.Width = Width - BorderWidth * 2;
			oControl.Height = Height - BorderWidth - TitleBottom;
		}

		/// <summary>
		/// Updates the location for the control using the location for the ContainerElement
		/// </summary>
		protected virtual void UpdateControlLocation()
		{
			if (oControl == null)
				return;

			oControl.Location = new Point(BorderWidth, TitleBottom);
		}

		/// <summary>
		/// Creates event handlers allowing <see cref="MovableControlContainer"/> to receive and process various events of the child control
		/// </summary>
		/// <example>
		/// If you override this function for your own usage,
		/// and user assigned some event _early_ there is some chance that later the event hanlder registering will result
		/// in multiple same invokes for certain event, 
		/// replace function invoke with Unregister(); Register(); inside your own function call
		/// </example>
		protected virtual void RegisterControl()
		{
			if (oControl == null)
				return;

			oControl.TabStop = false;
			// The control stays hidden and out of tab order; it is painted through ForcePaint
			// while it is not attached to the canvas.
			oControl.Visible = false;

			UpdateControlLocation();
			UpdateControlDimensions();
		}

		/// <summary>
		/// Restores <see cref="MovableControlContainer"/> to previous state (does not clear any user previously assigned event handlers)
		/// event hanlder registering will result
		/// in multiple same invokes for certain event, 
		/// replace function invoke with Unregister(); Register(); inside your own function call
		/// </summary>
		protected virtual void UnregisterControl()
		{
			if (oControl == null)
				return;
		}


		/// <summary>
		/// Determines whether control is attached to canvas
		/// </summary>
		public bool IsControlAttachedToCanvas{ get{ return Canvas != null && Canvas.AttachedControlContainer == this; } }
		
		/// <summary>
		/// Converts a point in the control holder coordinates to the containing element coordinates
		/// </summary>
		/// <param name="pt">The point to convert</param>
		/// <returns>That point in the <see cref="MovableControlContainer"/>'s coordinates</returns>
		public Point PointToContainer(Point pt)
		{ 
			// This uses TitleBottom, the same offsets as PointToControl, so it inverts that conversion.
			return new Point(BorderWidth + pt.X, TitleBottom + pt.Y);
		}		

		/// <summary>
		/// Attaches this control container to the canvas
		/// </summary>
		public virtual void AttachControlToCanvas()
		{
			if (Canvas == null)
				return;
			Canvas.AttachControlContainer(this);
		}
		
		public virtual void DettachControlFromCanvas()
		{
			if (Canvas == null)
				return;
			Canvas.DettachControlContainer();
			UpdateControlLocation();
		}


		#endregion // Methods

		#region Event Handlers

		/// <summary>
		/// Updates the header height and then the control's dimensions and location
		/// </summary>
		protected override void UpdateHeaderHeight()
		{
			base.UpdateHeaderHeight();
			UpdateControlDimensions();
			UpdateControlLocation();
		}

		public override bool ShowTitleBox
		{
			get { return base.ShowTitleBox; }
			set
			{
				base.ShowTitleBox = value;
				UpdateControlDimensions();
				UpdateControlLocation();
			}
		}

		/// <summary>
		/// Sets the canvas to have this element
		/// </summary>
		/// <param name="canvas">The canvas to assign to <see cref="MovableControlContainer"/></param>
		public override void SetCanvas(Canvas canvas)
		{
			// The zoom handler moves with the element from the old canvas to the new one, so it is
			// never hooked twice or left on a canvas that is no longer used.
			if (Canvas != null)
				Canvas.ZoomFactorChangedInternal -= ZoomChanged;
			base.SetCanvas(canvas);
			if (Canvas != null)
				Canvas.ZoomFactorChangedInternal += ZoomChanged;
		}


			/// <summary>
		/// Handels the <see cref="MovableControlContainer"/>'s <see cref="Size"/> changing
		/// </summary>
		/// <param name="e">The argument holding the current and previous size</param>
		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			// The control is resized before the base handler so the painter and title box work on
			// the new size.
			UpdateControlDimensions();
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Handles the <see cref="MovableControlContainer"/>'s <see cref="MovableControlContainer.Location"/> changing
		/// </summary>
		/// <param name="e">The argument holding the new and previous locations</param>
		protected override void OnLocationChanged(LocationChangedEventArgs e)
		{
			base.OnLocationChanged(e);
			UpdateControlLocation();
		}

		/// <summary>
		/// Handels the visibility changed event
		/// </summary>
		/// <param name="e">The argument holding the new visibility state</param>
		protected override void OnVisibilityChanged(VisibilityChangedEventArgs e)
		{
			base.OnVisibilityChanged(e);
			if (oControl != null)
				oControl.Visible = oVisible;
		}


		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
			base.DrawObjectBody(eg);

			if (Control == null)
				return;

			// The transform and clip are saved here and put back at the end, because painting the
			// control changes both.
			Matrix matrix = eg.Graphics.Transform.Clone();
			RectangleF bounds = eg.Graphics.ClipBounds;

			Rectangle bounds2 = ControlRectangle;

			Rectangle intersect = Rectangle.Empty;
			Rectangle clip = Rectangle.Empty;

			if (IsRendering)
			{
				// When rendering through the hosting canvas without scaled graphics, offsets and
				// sizes are zoomed by hand.
				if (IsRenderingUsingHostingCanvas && !IsRenderingScaleGraphics)
				{
					Point location = new Point(Canvas.Zoom(BorderWidth), Canvas.Zoom(TitleBottom));
					eg.Graphics.TranslateTransform(location.X, location.Y, MatrixOrder.Prepend);
					intersect = new Rectangle(Point.Empty, Canvas.Zoom(Size - new Size(BorderWidth * 2 - 1, TitleBottom + BorderWidth - 1)));
					intersect.Intersect(Rectangle.Round(eg.Graphics.ClipBounds));
					clip = new Rectangle(0, 0, Canvas.Zoom(Width - BorderWidth * 2 + 1), Canvas.Zoom(Height - BorderWidth - TitleBottom + 1));
				}
				else
				{
					Point location = new Point(BorderWidth, TitleBottom);
					eg.Graphics.TranslateTransform(location.X, location.Y, MatrixOrder.Prepend);
					intersect = new Rectangle(Point.Empty, Size - new Size(BorderWidth * 2, TitleBottom + BorderWidth));
					intersect.Intersect(Rectangle.Round(eg.Graphics.ClipBounds));
					clip = new Rectangle(Point.Empty, bounds2.Size);
				}
			}
			else
			{
				// On screen the control is drawn in absolute coordinates, so the canvas transform
				// is dropped and the subclass sets the origin.
				eg.Graphics.ResetTransform();
				Rectangle viewRectangle = oCanvas.ConvertCanvasToAbsolute(ControlRectangleInCanvasCoords);

				InitGraphicsForDrawingControl(eg, viewRectangle.X, viewRectangle.Y);
				intersect = GetDisplayRectangle(oCanvas.ConvertAbsoluteToCanvas(eg.ClipRectangle));
				clip = new Rectangle(Point.Empty, bounds2.Size);
			}

			if (intersect.Width > 0 && intersect.Height > 0)
			{
				eg.Graphics.SetClip(clip, CombineMode.Intersect);
				// A control attached to the canvas paints itself, so it is not painted a second
				// time here.
				if (!IsControlAttachedToCanvas)
					((IContainableControl)oControl).ForcePaint(eg, intersect);
			}

			eg.Graphics.Transform = matrix;
			eg.Graphics.SetClip(bounds, CombineMode.Replace);
		}
		#endregion //Event Handlers

		public override Theme Theme
		{
			get 
			{
				if (Control != null && Control is IThemedVisual)
				{
					return (Control as IThemedVisual).Theme; 
				}
				return null;
			}
		}

		protected abstract void InitGraphicsForDrawingControl(ExtendedGraphics eg, int ctrlX, int ctrlY);

		protected virtual void ZoomChanged(object sender, ZoomFactorChangedEventArgs e)
		{
			if (oControl == null)
				return;
		}
	}
}
