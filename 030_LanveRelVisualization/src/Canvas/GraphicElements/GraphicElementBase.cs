using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Timeline;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Timers;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Resources;


namespace LanveRel.Visualization.Canvas.GraphicElements
{
	/// <summary>
	/// Summary description for GraphicElementBase.
	/// </summary>
	public abstract class GraphicElementBase : Ilmnt, IcanRender, IMouseConsumer, IDrawable, IDisposable, IAnimated
	{
		#region Fields

		protected const float _ShadowOffset = 4;
		protected Color oBackColor = Color.White;
		protected Color oMouseOverBackColor = Color.White;
		protected Color oFocusedBackColor = Color.White;
		protected Pen oBorderPen = Pens.Black;
		protected Pen oMouseOverPen = Pens.Black;
		protected float oShadowXOffset = _ShadowOffset;
		protected float oShadowYOffset = _ShadowOffset;
		protected bool oDrawShadow = false;
		protected Color oShadowColor = Canvas.ShadowColor;
		// the flag that declares if the current subclass prefers to draw itself
		// as an Image by calling PrintToImage that was overriden 
		private bool _canPrintToImage = true;

		protected AnchorType oAnchor = AnchorType.TopLeft;
		bool oResumeLayout = true;
		bool oAllowFocus = true;
		bool oNotifyCanvasOnMouseDown = true;
		bool oEnabled = true;
		protected Cursor oCursor = Cursors.Default;
		protected FocusTypes oFocusType = FocusTypes.SingleClick;
		RightToLeft oRightToLeft = RightToLeft.Inherit;
		protected bool oVisible = true;

		protected Point oLocation;
		protected Size oSize;
		protected object oTag;
		protected bool oFocused;
		bool _getOutOfBoundsMouseUp;
		protected GraphicsPath oGraphicsPath;
		protected bool oDisposed;
		string oEID;
		protected bool oMouseOver;
		protected Canvas oCanvas;
		protected GraphicElementContainer oParent;
		protected bool oIsResizing;
		protected bool oInternalResizing;
		protected RectangleF oPathBounds;
		bool _invalid;
		bool _locked;

		bool _isDrawing;
		DrawHandler BeforeDrawEvent;
		DrawHandler AfterDrawEvent;

		BackColorChangedHandler BackColorChangedEvent;
		bool _isRendering;
		bool _isRenderingUsingHostingCanvas;

		#endregion Fields

		#region Public Properties

		// additional color properties made available to  deriving classes 

		public Pen MouseOverPen
		{
			get { return this.oMouseOverPen; }
			set { this.oMouseOverPen = value; }
		}

		public virtual Color MouseOverBackColor
		{
			get { return this.oMouseOverBackColor; }
			set { this.oMouseOverBackColor = value; }
		}

		public virtual Color FocusedBackColor
		{
			get { return this.oFocusedBackColor; }
			set { this.oFocusedBackColor = value; }
		}

		public Color ShadowColor
		{
			get { return this.oShadowColor; }
			set { this.oShadowColor = value; }
		}

		public float VerticalShadowOffset
		{
			get { return this.oShadowYOffset; }
			set { this.oShadowYOffset = value; }
		}


		public virtual float HorizontalShadowOffset
		{
			get { return this.oShadowXOffset; }
			set { this.oShadowXOffset = value; }
		}

		public virtual bool DrawShadow
		{
			get { return this.oDrawShadow; }
			set { this.oDrawShadow = value; }
		}

		public virtual Pen BorderPen
		{
			get { return this.oBorderPen; }
			set { this.oBorderPen = value; }
		}

		public virtual Color BackColor
		{
			get
			{
				return this.oBackColor;
			}
			set
			{

				this.oBackColor = value;
				this.OnBackColorChanged(new BackColorChangedEventArgs(value));
			}
		}

		#endregion Public Properties

		#region Drawing.

		/// <summary>
		/// Draw order is shadow, then body or cached body, then children, then border. The border
		/// is drawn last so that children never cover it. Invisible, null-graphics and zero-size
		/// cases return before any event fires.
		/// </summary>
		public virtual void Draw(ExtendedGraphics eg)
		{
			if (!oVisible) return;

			if (eg == null)
				return;

			if ((this.oSize.Width < 1) || (this.oSize.Height < 1))
				return;

			// Guards against re-entrant drawing, for example from a BeforeDraw handler. The nested
			// call is reported and skipped instead of recursing.
			if (this._isDrawing)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap
					("GE.Drawing", this.GetType().Name, "Draw", "GEAlreadyDrawing", "Element is already being drawn", new System.Diagnostics.StackTrace().ToString()));
				return;

			}

			try
			{
				this._isDrawing = true;

				this.OnBeforeDraw(eg);

				this.DrawObjectShadow(eg);

				// Rendering for export always draws the body directly. The cache holds screen-zoom
				// pixels that would not match the export graphics.
				if (this.UseImageCaching && !this.IsRendering)
					this.DrawCachedElement(eg);

				else
					this.DrawObjectBody(eg);

				this.DrawElements(eg);
				this.DrawObjectBorder(eg);
				this.OnAfterDraw(eg);
			}
			finally
			{
				this._isDrawing = false;
			}

		}

		protected virtual void DrawElements(ExtendedGraphics eg) { }
		protected abstract void DrawObjectBody(ExtendedGraphics eg);

		protected virtual void DrawObjectBorder(ExtendedGraphics eg)
		{

			// The mouse-over pen is used only with no button pressed, or while this element took
			// the last mouse down. Otherwise the normal border pen is drawn, so dragging across
			// other elements does not light them up.
			if ((this.Enabled) && (this.MouseOver) && (this.oMouseOverPen != null))
				if ((Control.MouseButtons == MouseButtons.None) || ((Control.MouseButtons != MouseButtons.None) && (this.oCanvas.LastMouseDownElement == this)))
				{
					//highlight all InvalidationRect
					eg.Graphics.DrawPath(this.oMouseOverPen, this.GraphicsPath);
					return;
				}

			if (oBorderPen != null)
			{
				eg.Graphics.DrawPath(this.oBorderPen, this.GraphicsPath);
			}
		}

		/// <summary>
		/// Nothing is drawn when shadows are off or the shadow colour is fully transparent.
		/// </summary>
		protected virtual void DrawObjectShadow(ExtendedGraphics eg)
		{
			if (!this.oDrawShadow || oShadowColor.A == 0) return;

			//calc shadow path
			GraphicsPath shadow = this.GraphicsPath;

			// The shadow is the body path moved right and down by the offsets, 4 units each by
			// default.
			Matrix shadowOffsetMatrix = new Matrix();
			shadowOffsetMatrix.Translate(oShadowXOffset, oShadowYOffset);
			shadow.Transform(shadowOffsetMatrix);

			//draw path
			eg.Graphics.FillPath(CBrushes.GetSolidBrush(oShadowColor), shadow);
		}

		#endregion Drawing.

		#region Events

		/// <summary>
		/// Happens before element draw.
		/// </summary>
		public event DrawHandler BeforeDraw
		{
			add { BeforeDrawEvent = (DrawHandler)Delegate.Combine(BeforeDrawEvent, value); }
			remove { BeforeDrawEvent = (DrawHandler)Delegate.Remove(BeforeDrawEvent, value); }
		}

		protected virtual void OnBeforeDraw(ExtendedGraphics eg)
		{
			if (BeforeDrawEvent != null) BeforeDrawEvent(this, eg);
		}

		/// <summary>
		/// Happens after element draw.
		/// </summary>
		public event DrawHandler AfterDraw
		{
			add { AfterDrawEvent = (DrawHandler)Delegate.Combine(AfterDrawEvent, value); }
			remove { AfterDrawEvent = (DrawHandler)Delegate.Remove(AfterDrawEvent, value); }
		}

		protected virtual void OnAfterDraw(ExtendedGraphics eg)
		{
			if (AfterDrawEvent != null) AfterDrawEvent(this, eg);
		}

		public event BackColorChangedHandler BackColorChanged
		{
			add { this.BackColorChangedEvent = (BackColorChangedHandler)Delegate.Combine(this.BackColorChangedEvent, value); }
			remove { this.BackColorChangedEvent = (BackColorChangedHandler)Delegate.Remove(this.BackColorChangedEvent, value); }
		}
		#region Abstracts

		protected abstract void RecalcGraphicsPath();

		#endregion Abstracts

		#region On ... Events
		protected virtual void OnBackColorChanged(BackColorChangedEventArgs e)
		{
			if (this.BackColorChangedEvent != null)
			{
				this.BackColorChangedEvent(this, e);
			}
		}

		#endregion On ... Events

		#endregion Events

		#region rendering

		public bool CanPrintToImage
		{
			get { return this._canPrintToImage; }
			protected set { this._canPrintToImage = value; }
		}

		public bool IsRenderingScaleGraphics { get; protected set; }

		public bool IsRendering { get { return _isRendering; } }
		public bool IsRenderingUsingHostingCanvas { get { return _isRenderingUsingHostingCanvas; } }

		/// <summary>
		/// Margin is 1 plus the border pen width rounded up, so the border is not clipped. A 1.5
		/// pen gives 1 + 2 = 3.
		/// </summary>
		protected int Metafile_GetMargin()
		{
			int oMargin = 1;
			if (this.BorderPen != null)
			{
				oMargin =
					oMargin + (int)Math.Ceiling(this.BorderPen.Width);
			}
			return oMargin;
		}
		/// <summary>
		/// Frame rectangle grown by the margin on all sides. With margin 3 and a 100x50 element it
		/// is (-3, -3, 106, 56).
		/// </summary>
		protected RectangleF Metafile_GetRectangle()
		{
			int oMargin = this.Metafile_GetMargin();
			int oDoubleMargin = oMargin * 2;
			RectangleF rect =
				new RectangleF(
				-oMargin,
				-oMargin,
				this.Width + oDoubleMargin,
				this.Height + oDoubleMargin);
			return rect;
		}

		/// <summary>
		/// While rendering and not using the hosting canvas, the Canvas property returns
		/// Canvas.RenderingCanvas instead of the element's own canvas. Every BeginRender must be
		/// paired with EndRender.
		/// </summary>
		public virtual void BeginRender(bool renderUsingHostingCanvas)
		{
			this._isRenderingUsingHostingCanvas = renderUsingHostingCanvas;
			this._isRendering = true;
		}

		public virtual void EndRender()
		{
			this._isRenderingUsingHostingCanvas = false;
			this._isRendering = false;
		}

		/// <summary>
		/// Bitmat render path
		/// </summary>
		/// <param name="theme" dependency="true"></param>
		public Image RenderToBitmap(GraphicElementsCollection layers, Theme theme)
		{

			// With no theme given, the canvas theme is used. With neither, the background is
			// white.
			if ((oCanvas != null) && (theme == null))
				theme = oCanvas.Theme;

			Color imageColor = Color.White;

			if (theme != null)
				imageColor = theme.GetColorDef(ThemeBodyColorDefs.Page).MainColor;

			int _ElementMargin = 1;
			if (this.BorderPen != null)
			{
				_ElementMargin =
					_ElementMargin + (int)Math.Ceiling(this.BorderPen.Width);
			}

			Rectangle worldControlRectangle = this.CanvasWorldRect;
			worldControlRectangle.Inflate(_ElementMargin, _ElementMargin);


			Rectangle imageRectangle = new Rectangle(Point.Empty, this.Size);
			imageRectangle.Inflate(_ElementMargin, _ElementMargin);

			Bitmap image = new Bitmap(imageRectangle.Width, imageRectangle.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(image))
			{
				bool hasDrawnThis = false;
				// Shifts by the margin so that the element's (0,0) lands inside the bitmap and the
				// border is not cut off.
				g.TranslateTransform(_ElementMargin, _ElementMargin);

				ExtendedGraphics eg = ExtendedGraphics.CreateForCapture(g, DrawingConstants.MaxsizeRectangle, theme);
				eg.UseCustomRichEditDrawing = true;
				g.FillRectangle(CBrushes.GetSolidBrush(imageColor), imageRectangle);
				if (layers != null)
				{
					// With layers, the graphics are moved to canvas coordinates, offset so that
					// this element's left-top is at the origin.
					eg.Graphics.TranslateTransform(-this.Left, -this.Top);
					eg.Layers = new GraphicElementsCollection(layers);
					int currentLeft, currentTop;
					int index = eg.Layers.IndexOf(this);

					if (index >= 0)
					{
						eg.Layers.RemoveFrom(index);

						int j = 0;

						while (j > eg.Layers.Count)
						{
							Rectangle lr = layers[j].CanvasWorldRect;
							if (lr.IntersectsWith(worldControlRectangle))
							{
								j++;
							}
							else
							{
								eg.Layers.RemoveAt(j);
							}
						}

					}

					// Layers are painted bottom up, and only those that overlap this element.
					// Painting stops right after this element, so layers stacked above it are left
					// out of the image.
					for (int i = 0; i < layers.Count; i++)
					{
						if (layers[i].CanvasWorldRect.IntersectsWith(worldControlRectangle))
						{
							currentLeft = layers[i].Left;
							currentTop = layers[i].Top;

							g.TranslateTransform(currentLeft, currentTop);

							layers[i].BeginRender(false);
							layers[i].Draw(eg);
							layers[i].EndRender();

							g.TranslateTransform(-currentLeft, -currentTop);
							hasDrawnThis |= (layers[i] == this);
							if (hasDrawnThis)
							{
								break;
							}
						}
					}
				}
				// When this element is not among the painted layers, or there are no layers, it is
				// drawn on its own over the background.
				if (!hasDrawnThis)
				{
					this.BeginRender(false);
					this.Draw(eg);
					this.EndRender();
				}

				eg.Layers = null;
			}
			return image;
		}

		public Image RenderToBitmap()
		{
			return this.RenderToBitmap(null, null);
		}

        /// <summary>
        /// Gets the bytes of a Metafile.
        ///</summary>
        /// <returns>Bytes of a Metafile.</returns>
		public byte[] RenderToMetafileBytes()
		{
			// The stream is rewound before reading. Without that, Read would start at the end and
			// return nothing.
			byte[] bytes = null;
			using (MemoryStream ms = new MemoryStream())
			{
				this.RenderToMetafile(ms).Dispose();
				ms.Flush();
				ms.Position = 0;

				bytes = new byte[ms.Length];
				ms.Read(bytes, 0, bytes.Length);
			}
			return bytes;
		}

        /// <summary>
        /// Creates a 32-bit Metafile for transparency support.
        ///</summary>
        /// <param name="stream">The stream object for the Metafile</param>
        /// <returns>32-bit Metafile</returns>
		public Metafile RenderToMetafile(Stream stream)
		{
			PrismNullArgumentException.VerifyNotNull(stream, "stream");

			Metafile mf = null;
			Graphics g = this.Canvas.CreateGraphics();
			IntPtr hdc = g.GetHdc();
			try
			{
				mf = new Metafile(stream, hdc,
					 this.Metafile_GetRectangle(),
					  MetafileFrameUnit.Pixel,
					   EmfType.EmfPlusDual);

			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(
					"Error creating file", ex);
			}
			finally
			{
				g.ReleaseHdc(hdc);
				g.Dispose();
			}
			this.RenderToMetafile(mf);
			return mf;
		}

        ///<summary>
        /// Create a 32-bit Metafile for transparency support using the path for the resulting image.
        ///</summary>
        /// <param name="filename">Path to the resulting 32-bit Metafile</param>
        /// <returns>32-bit Metafile</returns>
		public Metafile RenderToMetafile(string filename)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(filename, "filename");

			try
			{
				if (File.Exists(filename))
					File.Delete(filename);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException("Cannot delete file", ex);
			}

			Metafile mf = null;

			Graphics g = this.Canvas.CreateGraphics();
			IntPtr hdc = g.GetHdc();
			try
			{
				mf = new Metafile(filename, hdc,
					 this.Metafile_GetRectangle(),
					  MetafileFrameUnit.Pixel,
					   EmfType.EmfPlusDual);

			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(
					"Error creating file", ex);
			}
			finally
			{
				g.ReleaseHdc(hdc);
				g.Dispose();
			}
			this.RenderToMetafile(mf);
			return mf;
		}

        /// <summary>
        /// Creates a scaled 32-bit Metafile for transparency support;
        ///</summary>
        /// <param name="metafile">The Metafile to scale.</param>
        /// <returns>The passed in Metafile.</returns>
		public Metafile RenderToMetafile(Metafile metafile)
		{
			PrismNullArgumentException.VerifyNotNull(metafile, "metafile");

			float _MetafileMargin = this.Metafile_GetMargin() / 2f;
			using (Graphics g = Graphics.FromImage(metafile))
			{
				g.TranslateTransform(_MetafileMargin, _MetafileMargin);
				this.BeginRender(false);
				this.Draw( ExtendedGraphics.CreateForScreen(g, Prism.Runtime.Common.Drawing.DrawingConstants.MaxsizeRectangle,null));
				this.EndRender();
				g.TranslateTransform(-_MetafileMargin, -_MetafileMargin);
			}
			return metafile;
		}

        ///<summary>
        /// Creates a 32-bit Metafile for transparency support.
        ///</summary>
        /// <returns>Metafile</returns>
		public Metafile RenderToMetafile()
		{
			Metafile mf = null;
			using (Graphics g = this.Canvas.CreateGraphics())
			{
				IntPtr hdc = g.GetHdc();
				mf = new Metafile(hdc,
					this.Metafile_GetRectangle(),
					MetafileFrameUnit.Pixel,
					EmfType.EmfPlusDual);
				g.ReleaseHdc(hdc);
			}
			this.RenderToMetafile(mf);
			return mf;
		}
		

		/// <summary>
		/// implements the printing method
		/// if the content can be captured as a plain Metafile 
		/// (by calling PrintToMetafile) the content is printed as an image
		/// if the content is complex and has a lot of subelements
		/// (that are also elements e.g your case) the call is passed to elements themselves 
		/// that chooses the way to print based upon some memory restruictions
		/// </summary>
		/// <param name="eg">the extended graphics that contoins graphics instance
		/// and the page bounds rectangle</param>
		public void RenderForPrint(ExtendedGraphics eg)
		{
			//  this constant is chosen empirically; it has to be tried it out 
			//	on the poorest videocard using the console for evaluating the size of 
			//	the bitmap bottleneck and declare a limit.
			int MaxBitmapSize = 25000000;
			// Only the part inside the page clip is printed.
			Rectangle objectRect = this.CanvasWorldRect;
			//the object is printed by the whole or partially
			// so the clip area is calculated and used for further 
			// estimation
			Rectangle clipRect = objectRect;
			if (!eg.ClipRectangle.Contains(objectRect))
				clipRect = Rectangle.Intersect(eg.ClipRectangle, objectRect);

			//the shift is required to draw only the necessary portion of the object
			Point shiftPoint = new Point(objectRect.X - clipRect.X, objectRect.Y - clipRect.Y);
			// the dimmensions of the bitmap are evaluated based on the 
			// printer dpi  
			int bitmapWidth = (int)Math.Round(0.96 * eg.Graphics.DpiX * clipRect.Width / 96.0);
			int bitmapHeight = (int)Math.Round(0.96 * eg.Graphics.DpiY * clipRect.Height / 96.0);

			// An element fully outside the page clip has no area. It returns before BeginRender,
			// so no EndRender is needed.
			if ((clipRect.Width == 0) || (clipRect.Height == 0))
				return;

			this.BeginRender(false);

			//the first decision is taken here based on the ability of the subclass
			// to print itself to image and the abovementioned limitation overlooking that
			if (this._canPrintToImage && (bitmapWidth * bitmapHeight < MaxBitmapSize))
			{
				// if is printed to image a bitmap is created to hold the element in the 
				// printer dpi
				using (Bitmap bitmap = new Bitmap(bitmapWidth, bitmapHeight, eg.Graphics))
				{
					using (Graphics subgraphics = Graphics.FromImage(bitmap))
					{
						ExtendedGraphics oeg =
							ExtendedGraphics.CreateForCapture(subgraphics, clipRect, eg.Theme);
						subgraphics.TranslateTransform(shiftPoint.X, shiftPoint.Y);
						subgraphics.Clear(Color.White);
						this.Draw(oeg);
					}
					Rectangle sr = new Rectangle(Point.Empty, bitmap.Size);
					Rectangle dr = new Rectangle(clipRect.Location, clipRect.Size);
					eg.Graphics.DrawImage(bitmap, dr, sr, GraphicsUnit.Pixel);
				}
			}
			else
				this.Draw(eg);

			this.EndRender();

		}

		#endregion rendering

		#region constructor
		/// <summary>
		/// Every element starts hit-test visible and with an empty path. With a canvas, its
		/// MouseDownOnGE is wired to the canvas. SetCanvas removes this wiring and adds it again.
		/// </summary>
		public GraphicElementBase(Canvas canvas)
		{
			this.oCanvas = canvas;
			this.oGraphicsPath = new GraphicsPath();
			// by default Graphic Element is HitTest Visible
			this.IsHittestVisible = true;
			if (this.oCanvas != null)
				this.MouseDownOnGE += new MouseEventHandler(oCanvas.MouseDownOnElement);
		}

		public GraphicElementBase(Canvas canvas, string EID)
			: this(canvas)
		{
			// EID must be neither null nor empty.
			if (EID == null)
				throw new System.NullReferenceException();
			if (EID == string.Empty)
				throw new System.ArgumentException("Non empty EID");

			this.oEID = EID;
		}

		public GraphicElementBase(Canvas canvas, Point location)
			: this(canvas)
		{
			// Layout is suspended, so setting the location raises no LocationChanged during
			// construction.
			this.SuspendLayout();
			this.Location = new Point(location.X, location.Y);
			this.ResumeLayout();
		}

		public GraphicElementBase(Canvas canvas, Point location, Size size)
			: this(canvas, location)
		{
			this.SuspendLayout();
			this.Size = new Size(size.Width, size.Height);
			this.ResumeLayout();
		}

		#endregion constructor

		#region disposing
		/// <summary>
		/// Order matters. The parent's current-object link is cleared, then the canvas is detached,
		/// which removes canvas handlers and fires Dettached. Only after that are the cache and
		/// timers released. The timers are unhooked and dropped, not stopped here.
		/// </summary>
		public virtual void Dispose()
		{
			if ((this.Parent != null) &&
				(this.Parent.CurrentObject == this))
				Parent.CurrentObject = null;

			if (this.Canvas != null)
			{
				SetCanvas(null);
			}

			if (this._cachedImage != null)
			{
				this._cachedImage.Dispose();
				this._cachedImage = null;
			}


			if (_makeDirtyTimer != null)
			{
				_makeDirtyTimer.Tick -= new EventHandler(_makeDirtyTimer_Elapsed);
				_makeDirtyTimer = null;
			}
			if (_makeDirtyDelegateTimer != null)
			{
				_makeDirtyDelegateTimer.Tick -= new EventHandler(_makeDirtyDelegateTimer_Elapsed);
				_makeDirtyDelegateTimer = null;
			}

			oDisposed = true;
			oTag = null;
			oParent = null;

		}



		/// <summary>
		/// Returning true tells the cache pass that the exception was handled, so Invalid stays
		/// false.
		/// </summary>
		protected internal virtual bool HandleDrawingException(Exception e)
		{

			return false;
		}

		#endregion disposing

		#region coordinates conversion

		protected bool IsRightToLeft()
		{
			return RightToLeft == RightToLeft.Yes;
		}

		/// <summary>
		/// Converts absolute coordinate to local coordinate.
		/// </summary>
		internal Point ConvertLocalCoordinate(int x, int y)
        {
            return new Point(x - X, y - Y);
        }

        /// <summary>
        /// Converts absolute coordinate to local coordinate.
        ///</summary>
        internal Point ConvertLocalCoordinate(Point p)
        {
            return this.ConvertLocalCoordinate(p.X, p.Y);
        }


		/// <summary>
		/// Converts a <see cref="Point"/> that's in the coordinate system of the Canvas to the coordinate system of the object.
		/// </summary>
		/// <remarks>see <see cref="IVisible"/> for a discussion of LanveRel.Visualization.Canvas coordinate systems.</remarks>
		public Point CanvasToLocalCoordinate(Point p)
		{
			GraphicElementBase lmnt = this;

			int canvasX = 0, canvasY = 0;
			while (lmnt != null)
			{
				canvasX += lmnt.X;
				canvasY += lmnt.Y;
				lmnt = lmnt.Parent;
			}

			return new Point(
				p.X - canvasX,
				p.Y - canvasY);
		}


		#endregion coordinate conversion

		#region properties

		/// <summary>
		/// Gets or sets a value indicating whether this element is hit test visible.
		/// When independent on Parents,if true, then <see cref="MouseDownOnGE"/> etc is triggered on mouse movement over this element
		/// even if IsHitTestVisible property of Parent element is set to false.
		/// Otherwise, Canvas fires mouse events on element when IsHitTestVisible is true both of this element and Parent element.
		/// </summary>
		/// <value>
		/// <c>True</c> if this element is hit test visible; otherwise, <c>False</c>.
		/// </value>
		/// <remarks>By default, element is hit test visible</remarks>
		public bool IsHittestVisible { get; set; }

		public bool Locked
		{
			get
			{
				return this._locked;
			}

			set
			{
				this._locked = value;
			}
		}

		public virtual bool Invalid
		{
			get { return this._invalid; }

			set { this._invalid = value; }
		}


		public bool IsInFocusHierarchy
		{
			get
			{
				if (this.Focused) return true;
				return ((this.Parent != null) && this.Parent.IsInFocusHierarchy);

			}
		}

		public bool GetOutOfBoundsMouseUp
		{
			get { return this._getOutOfBoundsMouseUp; }
			set { this._getOutOfBoundsMouseUp = value; }
		}

		/// <summary>
		/// A null cursor throws. The canvas cursor changes at once only while the mouse is over the
		/// element.
		/// </summary>
		public Cursor Cursor
		{
			get { return this.oCursor; }
			set
			{
				if (value == null)
				{
					throw new System.NullReferenceException("Non null Cursor!");
				}
				this.oCursor = value;
				if ((this.MouseOver) && (value != null))
					this.Canvas.Cursor = value;
			}
		}

		/// <summary>
		/// canvas absolute path property: 
		/// the path transformed into the Canvas World Coordinate System
		/// </summary>
		public GraphicsPath CanvasWorldPath
		{
			get
			{
				GraphicsPath path = this.GraphicsPath;
				Point p = this.CanvasWorldLocation;
				Matrix m = new Matrix();
				m.Translate(p.X, p.Y);
				path.Transform(m);
				return path;
			}
		}

		/// <summary>
		/// Gets a flag indicating if this element is disposed
		/// </summary>
		public bool Disposed
		{
			get { return oDisposed; }
		}
		/// <summary>
		/// Gets or sets whether processing of events is resumed.
		/// </summary>
		public bool Layout
		{
			get { return oResumeLayout; }
			set { oResumeLayout = value; }
		}

		/// <summary>
		// Gets the bounds of this objects path in absolute coordinates.
		/// </summary>
		public RectangleF PathBounds
		{
			get { return oPathBounds; }
		}

		/// <summary>
		/// Gets the object's GraphicsPath in the coordinate system of the Canvas.
		/// </summary>
		/// <exception cref="ObjectDisposedException">
		/// The object is disposed and this operation cannot compete.
		/// </exception>
		public virtual GraphicsPath GraphicsPath
		{
			get { return (this.oGraphicsPath.Clone() as GraphicsPath); }
		}

		public virtual string EID
		{
			get { return oEID; }
			set
			{
				if (value == null) return;
				string oldEID = this.oEID; this.oEID = value;
				this.OnEIDChanged(new EIDChangedEventArgs(oldEID, this.oEID));
			}
		}

		/// <summary>
		/// Gets or sts the value indicating whether text is to be left-aligned or right-aligned.
		/// </summary>
		public virtual RightToLeft RightToLeft
		{
			get
			{
				RightToLeft right = this.oRightToLeft;
				if (right == RightToLeft.Inherit)
				{
					if (this.Canvas != null)
					{
						right = this.Canvas.RightToLeft;
					}
					else if (this.Parent != null)
					{
						right = this.Parent.RightToLeft;
					}
				}
				return right;
			}
			set
			{
				this.oRightToLeft = value;
			}
		}


		/// <summary>
		/// Returns the rectangle that represents the bounds of the control.
		/// </summary>
		public Rectangle Bounds
		{
			get
			{
				Point parentWorldLocation = new Point(0, 0);
				if (this.oParent != null)
				{
					parentWorldLocation = this.oParent.CanvasWorldLocation;
				}

				Rectangle lr = this.LocalRectangle;

				Rectangle bounds = new Rectangle(
					(this.oLocation.X + parentWorldLocation.X),
					(this.oLocation.Y + parentWorldLocation.Y),
					lr.Width, lr.Height);

				return bounds;
			}
		}

		/// <summary>
		/// Gets or sets whether this element should react in any way to the mouse movement.
		/// </summary>
		public virtual bool Enabled
		{
			get { return this.oEnabled; }
			set
			{
				if ((this.oEnabled) && (value)) return;
				if ((!this.oEnabled) && (!value)) return;

				this.oEnabled = value;
				this.OnEnableChanged(EventArgs.Empty);
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets whether this element should react in any way to the mouse down event.
		/// </summary>
		public bool NotifyCanvasOnMouseDown
		{
			get { return oNotifyCanvasOnMouseDown; }
			set { oNotifyCanvasOnMouseDown = value; }
		}

		/// <summary>
		/// Gets or sets whether this element should react in any way to the gotfocus event.
		/// </summary>
		public bool AllowFocus
		{
			get { return this.oAllowFocus; }
			set { this.oAllowFocus = value; }
		}

		/// <summary>
		/// Returns the bounding rectangle in Canvas coordinate system.
		/// </summary>
		public virtual Rectangle CanvasWorldRect
		{
			get { return new Rectangle(this.CanvasWorldLocation, this.Size); }
		}

		/// <summary>
		/// Gets or sets the location of the absolute left top corner of this object on canvas.
		/// </summary>
		public virtual Point CanvasWorldLocation
		{
			get
			{
				int parentX = 0;
				int parentY = 0;
				if (this.oParent != null)
				{
					Point loc = this.oParent.CanvasWorldLocation;

					parentX = loc.X;
					parentY = loc.Y;
				}

				int absoluteX = this.X + parentX;
				int absoluteY = this.Y + parentY;
				return new Point(absoluteX, absoluteY);
			}


		}

		/// <summary>
		/// Gets or sets focus mode as it is exposed in <see cref="LanveRel.Visualization.Canvas.Common.FocusTypes"/>
		/// </summary>
		public FocusTypes FocusType
		{
			get { return oFocusType; }
			set { oFocusType = value; }
		}
		/// <summary>
		/// Gets or sets anchoring behavior.
		/// </summary>
		public AnchorType Anchor
		{
			get { return oAnchor; }
			set { oAnchor = value; }
		}


		/// <summary>
		/// Gets or sets the parent GraphicElementContainer of this graphic element.
		/// </summary>
		public virtual GraphicElementContainer Parent
		{
			get { return oParent; }
			set { oParent = value; }
		}
		/// <summary>
		/// Returns the rectangle that represents the bounds of the control
		/// to the containing canvas object in local coordinates.
		/// </summary>
		public virtual Rectangle Rectangle
		{
			get { return new Rectangle(oLocation, this.oSize); }
		}

		/// <summary>
		/// Returns the rectangle that represents the bounds of the control
		/// to the containing canvas object in local coordinates.
		/// </summary>
		public virtual Rectangle LocalRectangle
		{
			get { return new Rectangle(Point.Empty, this.oSize); }
		}

		/// <summary>
		/// Returns value indicating whether the MouseCursor is over the control.
		/// </summary>
		public virtual bool MouseOver
		{
			get { return this.oMouseOver; }
		}

		/// <summary>
		/// Left bound position of the GraphicElement.
		/// </summary>
		public virtual int Left
		{
			get { return this.oLocation.X; }
		}

		/// <summary>
		/// Right bound position of the GraphicElement.
		/// </summary>
		public virtual int Right
		{
			get { return this.oLocation.X + this.oSize.Width; }
		}

		/// <summary>
		/// Top bound position of the GraphicElement.
		/// </summary>
		public virtual int Top
		{
			get { return this.oLocation.Y; }
		}

		/// <summary>
		/// Bottom bound position of the GraphicElement.
		/// </summary>
		public virtual int Bottom
		{
			get { return this.oLocation.Y + this.oSize.Height; }
		}

		/// <summary>
		/// Returns indication value if this GraphicElement has focus on canvas.
		/// </summary>
		public virtual bool Focused
		{
			get { return this.oFocused; }
			set
			{
				if (!this.AllowFocus) return;

				this.oFocused = value;
				if (!value)
					this.OnFocusLost(EventArgs.Empty);
				else
					this.OnFocusGained(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is resizing.
		/// </summary>
		/// <value><c>true</c> if this instance is resizing; otherwise, <c>false</c>.</value>
		public virtual bool InInternalResizeProcess
		{
			get { return this.oInternalResizing; }
			set { this.oInternalResizing = value; }
		}

		/// <summary>
		/// Gets current zoom factor. Means the element is actually drawn twice as large.
		/// </summary>
		public virtual float ZoomFactor
		{
			get
			{
				if (this.Canvas == null)
					return 1.0f;
				return this.Canvas.ZoomFactor;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this GraphicElement is Visible.
		/// </summary>
		public virtual bool Visible
		{
			get { return this.oVisible; }
			set
			{
				this.oVisible = value;
				this.OnVisibilityChanged(new VisibilityChangedEventArgs(value));
			}
		}

		/// <summary>
		/// Gets or sets the object that contains data about the GraphicElement.
		/// </summary>
		public virtual object Tag
		{
			get { return this.oTag; }
			set { this.oTag = value; }
		}

		/// <summary>
		/// Gets a reference to the Canvas to which this element belongs.
		/// </summary>
		public Canvas Canvas
		{
			get
			{
				if ((this._isRendering) && (!this._isRenderingUsingHostingCanvas))
					return Canvas.RenderingCanvas;
				return this.oCanvas;
			}
		}

		/// <summary>
		/// Gets or sets the top coordinate of the GraphicElement.
		/// </summary>
		public virtual int Y
		{
			get { return this.oLocation.Y; }
			set
			{
				this.oLocation.Y = value;
				this.OnLocationChanged(new LocationChangedEventArgs(new Point(this.oLocation.X, this.oLocation.Y)));
			}
		}

		/// <summary>
		/// Gets or sets the left coordinate of the GraphicElement.
		/// </summary>
		public virtual int X
		{
			get { return this.oLocation.X; }
			set
			{
				this.oLocation.X = value;
				this.OnLocationChanged(new LocationChangedEventArgs(new Point(this.oLocation.X, this.oLocation.Y)));
			}
		}

		/// <summary>
		/// Gets or sets the size of the GraphicElement.
		/// </summary>
		public virtual Size Size
		{
			get
			{
				return new Size(oSize.Width, oSize.Height);
			}
			set
			{
				if (this.oIsResizing) return;
				if (this.oInternalResizing) return;

				this.oIsResizing = true;
				Size oldSize = new Size(this.oSize.Width, this.oSize.Height);
				this.oSize = new Size(value.Width, value.Height);
				this.OnSizeChanged(new SizeChangedEventArgs(oldSize, new Size(this.oSize.Width, this.oSize.Height)));
				this.oIsResizing = false;
			}
		}

		/// <summary>
		/// Gets or sets the location of the left hand corner.
		/// </summary>
		public virtual Point Location
		{
			get { return new Point(this.oLocation.X, this.oLocation.Y); }
			set
			{
				this.oLocation = new Point(value.X, value.Y);
				this.OnLocationChanged(new LocationChangedEventArgs(new Point(this.oLocation.X, this.oLocation.Y)));
			}
		}

		/// <summary>
		/// Gets or sets the width of the GraphicElement.
		/// </summary>
		public virtual int Width
		{
			get { return this.oSize.Width; }
			set
			{
				if (value < 0) return;
				if (this.oIsResizing) return;
				if (this.oInternalResizing) return;

				this.oIsResizing = true;

				Size oldSize = new Size(this.oSize.Width, this.oSize.Height);
				this.oSize.Width = value;

				if (value != oldSize.Width)
				{
					this.OnSizeChanged(new SizeChangedEventArgs(oldSize, new Size(this.oSize.Width, this.oSize.Height)));
				}
				this.oIsResizing = false;
			}
		}

		/// <summary>
		/// Gets or sets the height of the GraphicElement.
		/// </summary>
		public virtual int Height
		{
			get { return this.oSize.Height; }
			set
			{
				if (value < 0) return;
				if (this.oIsResizing) return;
				if (this.oInternalResizing) return;

				this.oIsResizing = true;
				Size oldSize = new Size(this.oSize.Width, this.oSize.Height);
				this.oSize.Height = value;

				if (value != oldSize.Height)
				{
					this.OnSizeChanged(new SizeChangedEventArgs(oldSize, new Size(this.oSize.Width, this.oSize.Height)));
				}
				this.oIsResizing = false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the position of the mouse on the canvas is contained inside this elements bounds.
		/// </summary>
		public bool IsMouseInBounds
		{
			get
			{
				if (this.Canvas == null) return false;
				if ((this.Width == 0) || (this.Height == 0)) return false;

				Point cloc = this.Canvas.ConvertAbsoluteToCanvas((this.Canvas.PointToClient(Control.MousePosition)));

				return this.CanvasWorldRect.Contains(cloc);
			}
		}

		/// <summary>
		/// An already focused element always qualifies. SingleClick needs at least one click and
		/// DoubleClick at least two.
		/// </summary>
		public bool CanGetFocus(int clicks)
		{
			if (this.Focused) return true;
			if (!AllowFocus) return false;

			if (FocusType == FocusTypes.Disabled) return false;
			if (FocusType == FocusTypes.SingleClick) return clicks > 0;
			if (FocusType == FocusTypes.DoubleClick) return clicks > 1;

			return false;
		}
		#endregion properties

		#region canvas coordinates

		/// <summary>
		/// This element plus its ancestors, up to and including the first MovableGraphicElement. If
		/// there is none, the list goes up to the root.
		/// </summary>
		public GraphicElementsCollection Parents
		{
			get
			{
				GraphicElementsCollection coll = new GraphicElementsCollection();
				GraphicElementBase lmnt = this;
				coll.Add(this);
				while (!(lmnt is MovableGraphicElement))
				{
					lmnt = lmnt.Parent;
					if (lmnt == null)
						break;
					coll.Add(lmnt);
				}
				return coll;
			}
		}

		/// <summary>
		/// Null when no MovableGraphicElement is found on the chain.
		/// </summary>
		public virtual MovableGraphicElement TopLevelElement
		{
			get
			{
				GraphicElementBase lmnt = this;
				while (!(lmnt is MovableGraphicElement) && (lmnt != null))
				{
					lmnt = lmnt.Parent;
				}
				return (lmnt as MovableGraphicElement);
			}
		}

		#endregion canvas coordinates

		#region inlined methods

		/// <summary>
		/// Gets a rectangle that represents what has to be redrawn/erased when this
		/// element was invalidated.
		/// </summary>
		/// <returns>Rectangle including shadow + borders drawn</returns>
		/// <exception cref="ObjectDisposedException">
		/// The object is disposed and this operation cannot compete.
		/// </exception>
		public virtual Rectangle GetInvalidationRectangle()
		{
			if (this.oCanvas == null)
				return Rectangle.Empty;

			Point parentLocation = Point.Empty;
			if (this.oParent != null)
			{
				parentLocation = this.oParent.CanvasWorldLocation;
			}

			// calculate the performance critical zoom factor here, once
			Point location = this.oCanvas.ConvertCanvasToAbsolute(this.oLocation.X + parentLocation.X, this.oLocation.Y + parentLocation.Y);
			int shadowmargin = (int)Math.Ceiling(4 * this.ZoomFactor);

			Rectangle r = new Rectangle(location.X - shadowmargin, location.Y - shadowmargin,
				oCanvas.Zoom(this.oPathBounds.Width) + shadowmargin * 2,
				oCanvas.Zoom(this.oPathBounds.Height) + shadowmargin * 2);

			// most frequent code path: oBorderPen is not null and mo mouse over
			// avoid calculations that fail anyway
			if ((this.oBorderPen != null && (!this.MouseOver || this.oMouseOverPen == null)))
			{
				r.X -= (int)Math.Round(this.oBorderPen.Width);
				r.Y -= (int)Math.Round(this.oBorderPen.Width);
				r.Width += ((int)Math.Round(this.oBorderPen.Width)) * 2;
				r.Height += ((int)Math.Round(this.oBorderPen.Width)) * 2;
			}
			// element is highlighted using MouseOverPen
			else if (this.oMouseOverPen != null && this.MouseOver)
			{
				r.X -= (int)Math.Round(this.oMouseOverPen.Width);
				r.Y -= (int)Math.Round(this.oMouseOverPen.Width);
				r.Width += ((int)Math.Round(this.oMouseOverPen.Width)) * 2;
				r.Height += ((int)Math.Round(this.oMouseOverPen.Width)) * 2;
			}
			return r;
		}

		/// <summary>
		/// Indicates whether the invalidation rectangle of this element intersects with the rectangle.
		/// </summary>
		public virtual bool IntersectWith(Rectangle r)
		{
			if (!this.oVisible) return false;

			Point parentLocation = this.CanvasWorldLocation;
			Rectangle intrect = Rectangle.Round(this.oPathBounds);
			intrect.X += parentLocation.X;
			intrect.Y += parentLocation.Y;

			if (this.oDrawShadow)
			{
				intrect.Width += (int)Math.Ceiling(this.oShadowXOffset);
				intrect.Height += (int)Math.Ceiling(this.oShadowYOffset);
			}

			// most frequent code path: oBorderPen is not null and mo mouse over
			if ((this.oBorderPen != null && (!this.MouseOver || this.oMouseOverPen == null)))
			{
				intrect.X -= (int)Math.Round(this.oBorderPen.Width);
				intrect.Y -= (int)Math.Round(this.oBorderPen.Width);
				intrect.Width += ((int)Math.Round(this.oBorderPen.Width)) * 2;
				intrect.Height += ((int)Math.Round(this.oBorderPen.Width)) * 2;
			}
			// item has mouse over and rendered highlighted
			else if (this.oMouseOverPen != null && this.MouseOver)
			{
				intrect.X -= (int)Math.Round(this.oMouseOverPen.Width);
				intrect.Y -= (int)Math.Round(this.oMouseOverPen.Width);
				intrect.Width += ((int)Math.Round(this.oMouseOverPen.Width)) * 2;
				intrect.Height += ((int)Math.Round(this.oMouseOverPen.Width)) * 2;
			}
			return intrect.X <= r.Right && intrect.Y <= r.Bottom
				&& r.Y <= intrect.Bottom && r.X <= intrect.Right;
		}

		/// <summary>
		/// Checks wether the element will be considered the one to react for event triggers a mouse point.
		/// </summary>
		/// <exception cref="ObjectDisposedException">
		/// The object is disposed and this operation cannot compete.
		/// </exception>
		public virtual bool IsOver(Point p, MouseStatus reason)
		{
			if (!this.oVisible) return false;
			if (this.oSize.Width == 0 || this.oSize.Height == 0) return false;

			Point intrect = new Point(p.X - this.Location.X, p.Y - this.Location.Y);
			return this.oGraphicsPath.IsVisible(intrect);
		}

		/// <summary>
		/// Indicates whether this path is fully contained in the rectangle <paramref name="r"/>.
		/// </summary>
		public virtual bool IsContainedBy(Rectangle r)
		{
			if (!this.oVisible) return false;
			Rectangle intrect = Rectangle.Round(this.oPathBounds);
			intrect.X += this.X;
			intrect.Y += this.Y;

			return intrect.X >= r.X
				&& intrect.Y >= r.Y
				&& intrect.Bottom <= r.Bottom
				&& intrect.Right <= r.Right;
		}

		/// <summary>
		/// Index may be 0 through Count inclusive. Anything outside throws. The same index does
		/// nothing.
		/// </summary>
		public virtual void SetZIndex(int index)
		{
			if (this.Parent == null) return;
			if (index < 0 || index > this.Parent.Children.Count)
			{
				throw new IndexOutOfRangeException("Illegal Z-Order index");
			}

			if (index == this.Parent.Children.IndexOf(this)) return;
			this.Parent.Children.Move(this, index);
			this.Invalidate();
		}

		//ZOrder options

		public virtual void MoveForward()
		{
			if (this.Parent == null) return;
			if (this.Parent.Children.IndexOf(this) == this.Parent.Children.Count) return;
			this.Parent.Children.MoveForward(this);
			this.Invalidate();
		}

		public virtual void MoveBackward()
		{
			if (this.Parent == null) return;
			if (this.Parent.Children.IndexOf(this) == 0) return;
			this.Parent.Children.MoveBackward(this);
			this.Invalidate();
		}

		public virtual void MoveToFront()
		{
			if (this.Parent == null) return;
			if (this.Parent.Children.IndexOf(this) == this.Parent.Children.Count) return;
			this.Parent.Children.MoveToFront(this);
			this.Invalidate();
		}

		public virtual void MoveToBack()
		{
			if (this.Parent == null) return;
			if (this.Parent.Children.IndexOf(this) == 0) return;
			this.Parent.Children.MoveToBack(this);
			this.Invalidate();
		}


		/// <summary>
		/// Gets a list of the context menu items for the current state of this element.
		/// </summary>
		/// <returns></returns>
		public virtual ItemsCollection GetContextMenuItems()
		{
			ItemsCollection items = null;
			GraphicElementsCollection coll = this.Parents;
			for (int i = 0; i < coll.Count; i++)
			{

				if (coll[i] is IContextMenuOwner)
				{
					if (items == null)
					{
						items = new ItemsCollection();
					}
					items.AddAsFirstInGroup((coll[i] as IContextMenuOwner).ContextMenu);
				}
			}

			return items;
		}


		/// <summary>
		/// Recalculates path ignoring events
		/// </summary>
		protected internal virtual void PreCalcGraphicsPath()
		{
			if (this.RecalculateGraphicsPath != null)
			{
				GraphicsPathArgs args = new GraphicsPathArgs(new GraphicsPath());
				this.RecalculateGraphicsPath(this, args);

				if (args.Path.PointCount > 0)
				{
					//releases old path
					if (this.oGraphicsPath != null)
						this.oGraphicsPath.Dispose();

					this.oGraphicsPath = args.Path;

					this.oPathBounds = this.oGraphicsPath.GetBounds();
				}
				else
				{
					this.RecalcGraphicsPath();
				}
			}
			else
			{
				this.RecalcGraphicsPath();
			}
		}

		/// <summary>
		/// Overloaded, for Ole draganddrop support
		/// </summary>
		/// <param name="path"></param>
		public virtual void SetPath(GraphicsPath path)
		{
			// A null path is ignored. The bounds are refreshed together with the path.
			if (path == null) return;
			this.oGraphicsPath = path;
			this.oPathBounds = path.GetBounds();
		}
		/// <summary>
		/// Inernal size setting function, ignoring Events.
		/// </summary>
		/// <param name="dx"></param>
		/// <param name="dy"></param>
		internal void InternalScale(int dx, int dy)
		{
			if (this.oIsResizing) return;
			this.oIsResizing = true;

			Size _oldSize = new Size(this.oSize.Width, this.oSize.Height);
			this.oSize = new Size(dx + this.Width, this.Height + dy);
			this.OnSizeChanged(new SizeChangedEventArgs(_oldSize, new Size(this.oSize.Width, this.oSize.Height)));
			this.oIsResizing = false;
		}

		/// <summary>
		/// Resumes processing of events.
		/// </summary>
		public void ResumeLayout()
		{
			this.oResumeLayout = true;
		}

		/// <summary>
		/// Suspends processing of events.
		/// </summary>
		public void SuspendLayout()
		{
			this.oResumeLayout = false;
		}
		/// <summary>
		/// Sets the canvas to the given canvas.
		/// </summary>
		/// <param name="canvas">canvas object to assing</param>
		public virtual void SetCanvas(Canvas canvas)
		{
			if (this.oCanvas != null)
			{
				if (this.oCanvas.LastMouseDownElement == this)
				{
					this.oCanvas.ResetLastMouseDownElement();
				}

				if (!this.oCanvas.IsDisposing && !this.oCanvas.IsDisposed
					&& this.oCanvas.CurrentElement == this)
				{
					this.oCanvas.ElementsManager.CurrentObject = null;
				}

				this.MouseDownOnGE -= new MouseEventHandler(oCanvas.MouseDownOnElement);

				if (this.UseImageCaching)
				{
					this.oCanvas.ZoomSessionEnded -= this.oCanvas_ZoomSessionEnded;
					this.oCanvas.ZoomFactorChangedInternal -= this.oCanvas_ZoomFactorChangedInternal;
				}

				this.oCanvas = null;
			}
			if (canvas != null)
			{
				this.oCanvas = canvas;
				this.MouseDownOnGE += new MouseEventHandler(oCanvas.MouseDownOnElement);

				if (this.UseImageCaching)
				{
					this.oCanvas.ZoomSessionEnded += this.oCanvas_ZoomSessionEnded;
					this.oCanvas.ZoomFactorChangedInternal += this.oCanvas_ZoomFactorChangedInternal;
				}

				if (this.Attached != null)
					this.Attached(this, EventArgs.Empty);
			}
			else
			{
				if (this.Dettached != null)
					this.Dettached(this, EventArgs.Empty);

			}

		}


		/// <summary>
		/// Repaints this GraphicElement's bounds asychronously (forces redraw).
		/// </summary>
		/// <exception cref="ObjectDisposedException">
		/// The object is disposed and this operation cannot compete.
		/// </exception>
		public virtual void Invalidate()
		{
			if (this.Canvas == null || this.Canvas.IsDisposed) return;

			if (this.Canvas.InvokeRequired)
				this.Canvas.Invoke(new RectangleHandler(this.Canvas.Invalidate), new object[] { this.GetInvalidationRectangle() });
			else
				this.Canvas.Invalidate(this.GetInvalidationRectangle());
		}


		#region timeline operations

		protected virtual void RegisterTimeline(Animation animation)
		{
			if (this.Canvas == null) return;
			// perf problem! don't get Timeline each time in a loop!
			this.Canvas.Timeline.AddElement(this, animation);
		}

		protected virtual void UnRegisterTimeline()
		{
			if (this.Canvas == null) return;
			this.Canvas.Timeline.RemoveElement(this);
		}

		public virtual void HandleTimelineTick(TimelineArgs args)
		{
		}

		#endregion

		#endregion inlined methods

		#region GraphicElement events

		#region event handlers

		public virtual void TriggerKeyDown(KeyEventArgs e)
		{
			if (this.Canvas == null) return;
			this.OnKeyDown(e);
		}

		public virtual void TriggerKeyUp(KeyEventArgs e)
		{
			if (this.Canvas == null) return;
			this.OnKeyUp(e);
		}

		public virtual void TriggerKeyPress(KeyPressEventArgs e)
		{
			if (this.Canvas == null) return;
			this.OnKeyPress(e);
		}

		/// <summary>
		/// Triggered when mouse wheel is executed on this element.
		/// </summary>
		/// <param name="e"></param>
		public virtual void TriggerMouseWheel(MouseEventArgs e)
		{
			int x = e.X;
			int y = e.Y;
			GraphicElementBase lmnt = this;
			while (lmnt != null)
			{
				x -= lmnt.X;
				y -= lmnt.Y;
				lmnt = lmnt.Parent;
			}

			MouseEventArgs ev = new MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta);
			this.OnMouseWheel(ev);
		}

		/// <summary>
		/// Triggered when mouse cursor enters this element bounds. There is no MouseEvent args. To determine MousePosition,
		/// use Control.MousePosition property.
		/// </summary>
		/// <param name="e"></param>
		public virtual void TriggerMouseEnter(EventArgs e)
		{
			// Enter is suppressed while a mouse selection is active.
			if (oCanvas == null) return;

			if (!this.oCanvas.IsMouseSelectionActive)
				OnMouseEnter(EventArgs.Empty);
		}

		/// <summary>
		/// Called to triggers mouse move event expecting corrdinate in canvas coordinate system.
		/// </summary>
		/// <param name="e"></param>
		public virtual void TriggerMouseMoveInCanvasCoords(MouseEventArgs e)
		{
			if (oCanvas == null) return;

			Point parentLocation = this.CanvasWorldLocation;
			Point location = new Point(e.X - parentLocation.X, e.Y - parentLocation.Y);

			this.OnMouseMoveOnGE(new MouseEventArgs(e.Button, e.Clicks, location.X, location.Y, e.Delta));
		}


		/// <summary>
		/// Called to triggers mouse move event expecting parent coordinate in canvas coordinate system .
		/// </summary>
		/// <param name="e"></param>
		public virtual void TriggerMouseMoveFromCanvas(MouseEventArgs e)
		{
			if (oCanvas == null) return;
			this.OnMouseMoveOnGE(e);
		}

		/// <summary>
		/// Triggers when mouse move over the element.
		/// </summary>
		public virtual void TriggerMouseMove(MouseEventArgs e)
		{
			if (oCanvas == null) return;

			Point location = this.ConvertLocalCoordinate(e.X, e.Y);
			MouseEventArgs ev = new MouseEventArgs(e.Button, e.Clicks, location.X, location.Y, e.Delta);

			this.OnMouseMoveOnGE(ev);
		}

		/// <summary>
		/// Called when mouse leaves element.  
		/// </summary>
		public virtual void TriggerMouseLeave(EventArgs e)
		{
			if (oCanvas == null) return;
			if (oCanvas == null) return;

			this.oMouseOver = false;

			if (!this.oCanvas.IsMouseSelectionActive)
				this.OnMouseLeave(e);
		}

		/// <summary>
		/// Called when mouse up event occures on the element.
		/// </summary>
		public virtual void TriggerMouseUp(MouseEventArgs e)
		{
			if (oCanvas == null) return;

			Point location = Point.Empty;

			// The parent is told first, in its own coordinates (this element's location plus the
			// point). After that the element gets the local point.
			if (this.Parent != null)
			{
				location = new Point(this.X + e.X, this.Y + e.Y);
				this.Parent.OnMouseUpOnContainer(new MouseEventArgs(e.Button, e.Clicks, location.X, location.Y, e.Delta));
			}

			location = this.ConvertLocalCoordinate(e.X, e.Y);
			this.OnMouseUpOnGE(new MouseEventArgs(e.Button, e.Clicks, location.X, location.Y, e.Delta));
		}

		/// <summary>
		/// Called when mouse down event occures on the element.
		/// </summary>
		public virtual void TriggerMouseDown(MouseEventArgs e)
		{
			if (oCanvas == null) return;

			Point location = this.ConvertLocalCoordinate(e.X, e.Y);
			MouseEventArgs ev = new MouseEventArgs(e.Button, e.Clicks, location.X, location.Y, e.Delta);

			this.OnMouseDownOnGE(ev);
		}

		/// <summary>
		/// Called when mouse click event occures on the element.
		/// </summary>
		public virtual void TriggerMouseClick(MouseEventArgs e)
		{
			if (oCanvas == null) return;

			Point location = this.ConvertLocalCoordinate(e.X, e.Y);
			MouseEventArgs ev = new MouseEventArgs(e.Button, e.Clicks, location.X, location.Y, e.Delta);

			this.OnMouseClickOnGE(ev);
		}

		/// <summary>
		/// Called when mouse hover event occures on the element.
		/// </summary>
		public virtual void TriggerMouseHover(MouseEventArgs e)
		{
			if (oCanvas == null) return;

			Point location = this.ConvertLocalCoordinate(e.X, e.Y);
			MouseEventArgs ev = new MouseEventArgs(e.Button, e.Clicks, location.X,
				location.Y, e.Delta);

			this.OnMouseHoverOnGE(ev);
		}

		internal virtual void TriggerFocusLost(EventArgs e)
		{
			if (this.oFocused)
				this.Focused = false;

		}

		internal virtual void TriggerFocusGained(EventArgs e)
		{
			if (!this.oFocused)
				this.Focused = true;

		}


		#endregion

		#region IFocusedElement Members

		public event EventHandler FocusLessMouseLeave;

		public event EventHandler FocusLessMouseEnter;

		public event MouseEventHandler FocusLessMouseClick;

		public event MouseEventHandler FocusLessMouseMove;

		public event MouseEventHandler FocusLessMouseDown;

		public event MouseEventHandler FocusLessMouseHover;

		public event MouseEventHandler FocusLessMouseUp;



		protected virtual void OnFocusLessMouseLeave(EventArgs e)
		{
			this.oMouseOver = false;
			if (this.FocusLessMouseLeave != null) this.FocusLessMouseLeave(this, e);

			//CanvasHeader has special closing functionality while not captured 
			// it should be excluded from this processing
			if (!(this is ICanvasHeaderOwner))
				this.Invalidate();
		}

		protected virtual void OnFocusLessMouseEnter(EventArgs e)
		{
			this.oMouseOver = true;
			if (this.FocusLessMouseEnter != null)
				this.FocusLessMouseEnter(this, e);
			//CanvasHeader has special closing functionality while not captured 
			// it should be excluded from this processing
			if (!(this is ICanvasHeaderOwner))
				this.Invalidate();
		}

		protected virtual void OnFocusLessMouseMove(MouseEventArgs e)
		{
			if (this.FocusLessMouseMove != null) this.FocusLessMouseMove(this, e);
		}

		protected virtual void OnFocusLessMouseDown(MouseEventArgs e)
		{
			if (this.FocusLessMouseDown != null) this.FocusLessMouseDown(this, e);
		}

		protected virtual void OnFocusLessMouseClick(MouseEventArgs e)
		{
			if (this.FocusLessMouseClick != null) this.FocusLessMouseClick(this, e);
		}

		protected virtual void OnFocusLessMouseUp(MouseEventArgs e)
		{
			if (this.FocusLessMouseUp != null) this.FocusLessMouseUp(this, e);
		}

		protected virtual void OnFocusLessMouseHover(MouseEventArgs e)
		{
			if (this.FocusLessMouseHover != null) this.FocusLessMouseHover(this, e);
		}

		#endregion IFocusedElement Members

		#region IMouseConsumer Members


		/// <summary>
		/// Triggers when mouse wheel is executed inside this element.
		/// </summary>
		public event MouseEventHandler MouseWheel;
		/// <summary>
		/// Triggers when mouse leaves this element.
		/// </summary>
		public event EventHandler MouseLeave;
		/// <summary>
		/// Triggers when mouse enters this element.
		/// </summary>
		public event EventHandler MouseEnter;
		/// <summary>
		/// Triggers when mouse click event occurs.
		/// </summary>
		public event MouseEventHandler MouseClickOnGE;
		/// <summary>
		/// Triggers when mouse moves over element.
		/// </summary>
		public event MouseEventHandler MouseMoveOnGE;
		/// <summary>
		/// Triggers when mouse down event occurs.
		/// </summary>
		public event MouseEventHandler MouseDownOnGE;
		/// <summary>
		/// Triggers when mouse hovers over element.
		/// </summary>
		public event MouseEventHandler MouseHoverOnGE;
		/// <summary>
		/// Triggers when mouse up event occurs.
		/// </summary>
		public event MouseEventHandler MouseUpOnGE;

		protected virtual void OnMouseWheel(MouseEventArgs e)
		{
			if (this.MouseWheel != null)
			{
				this.MouseWheel(this, e);
			}
		}

		/// <summary>
		/// In focus-less state only the focus-less handler runs, and that path leaves the canvas
		/// cursor as it is.
		/// </summary>
		protected virtual void OnMouseLeave(EventArgs e)
		{
			//change cursor
			if (this.Canvas != null)
			{
				if (this.Canvas.FocusLessState)
				{
					this.OnFocusLessMouseLeave(e);
					return;
				}

				this.Canvas.Cursor = System.Windows.Forms.Cursors.Default;
			}

			this.oMouseOver = false;
			if (this.MouseLeave != null) this.MouseLeave(this, e);


			//CanvasHeader has special closing functionality while not captured 
			// it should be excluded from this processing
			if (!(this is ICanvasHeaderOwner))
				this.Invalidate();

		}

		protected virtual void OnMouseEnter(EventArgs e)
		{
			if (this.Canvas != null)
			{
				if (this.Canvas.FocusLessState)
				{
					this.OnFocusLessMouseEnter(e);
					return;
				}

				this.Canvas.Cursor = this.Cursor;

			}


			this.oMouseOver = true;

			if (this.MouseEnter != null) this.MouseEnter(this, e);
			//CanvasHeader has special closing functionality while not captured 
			// it should be excluded from this processing
			if (!(this is ICanvasHeaderOwner))
				this.Invalidate();
		}

		protected virtual void OnMouseMoveOnGE(MouseEventArgs e)
		{
			if ((this.Canvas != null) && (this.Canvas.FocusLessState))
			{
				this.OnFocusLessMouseMove(e);
				return;
			}

			if (this.MouseMoveOnGE != null)
				this.MouseMoveOnGE(this, e);
		}

		/// <summary>
		/// In focus-less state the canvas is notified directly, even when NotifyCanvasOnMouseDown
		/// is false.
		/// </summary>
		protected virtual void OnMouseDownOnGE(MouseEventArgs e)
		{
			if ((this.Canvas != null) && (this.Canvas.FocusLessState))
			{
				this.OnFocusLessMouseDown(e);
				this.Canvas.MouseDownOnElement(this, e);
				return;
			}

			if ((this.MouseDownOnGE != null) && (this.oNotifyCanvasOnMouseDown))
				this.MouseDownOnGE(this, e);
		}

		protected virtual void OnMouseClickOnGE(MouseEventArgs e)
		{
			if ((this.Canvas != null) && (this.Canvas.FocusLessState))
			{
				this.OnFocusLessMouseClick(e);
				return;
			}

			if (this.MouseClickOnGE != null)
				this.MouseClickOnGE(this, e);
		}

		protected virtual void OnMouseUpOnGE(MouseEventArgs e)
		{
			if ((this.Canvas != null) && (this.Canvas.FocusLessState))
			{
				this.OnFocusLessMouseUp(e);
				return;
			}

			if (this.MouseUpOnGE != null)
				this.MouseUpOnGE(this, e);
		}

		protected virtual void OnMouseHoverOnGE(MouseEventArgs e)
		{
			if ((this.Canvas != null) && (this.Canvas.FocusLessState))
			{
				this.OnFocusLessMouseHover(e);
				return;
			}

			if (this.MouseHoverOnGE != null)
				this.MouseHoverOnGE(this, e);
		}

		#endregion IMouseConsumer Members

		#region IKeyAwareElement Members

		public event KeyEventHandler KeyDown;

		public event KeyEventHandler KeyUp;

		public event KeyPressEventHandler KeyPress;

		protected virtual void OnKeyPress(KeyPressEventArgs e)
		{
			if (this.KeyPress != null)
				this.KeyPress(this, e);
		}

		protected virtual void OnKeyUp(KeyEventArgs e)
		{
			if (this.KeyUp != null)
				this.KeyUp(this, e);
		}

		protected virtual void OnKeyDown(KeyEventArgs e)
		{
			if (this.KeyDown != null)
				this.KeyDown(this, e);
		}

		#endregion IKeyAwareElement Members

		#region Non Interface events

		public event EventHandler Attached;

		public event EventHandler Dettached;

		/// <summary>
		/// Gets fired when on the path recalculation event. Inside you can assign a new GraphicElement path.
		/// </summary>
		public event GraphicsPathHandler RecalculateGraphicsPath;

		/// <summary>
		/// Gets fired when on the EID prop changing event.
		/// </summary>
		public event EIDChangedHandler EIDChanged;

		public event EventHandler FocusGained;

		public event EventHandler EnableChanged;

		public event EventHandler FocusLost;

		public event LocationChangedHandler LocationChanged;

		public event SizeChangedHandler SizeChanged;

		public event VisibilityChangedHandler VisibilityChanged;

		protected virtual void OnEnableChanged(EventArgs e)
		{
			if (!this.oResumeLayout) return;

			if (!this.Enabled && this.MouseOver)
			{
				// hack: raise MouseLeave for item itself 
				// so it is rendered as non-active (non-hovering)
				this.TriggerMouseLeave(EventArgs.Empty);
			}

			if (this.EnableChanged != null)
				this.EnableChanged(this, e);

		}

		protected virtual void OnEIDChanged(EIDChangedEventArgs e)
		{
			if (!this.oResumeLayout) return;

			if (this.EIDChanged != null)
				this.EIDChanged(this, e);
		}


		protected virtual void OnFocusLost(EventArgs e)
		{
			if (!this.oResumeLayout) return;

			if (this.FocusLost != null)
				this.FocusLost(this, e);
		}

		protected virtual void OnFocusGained(EventArgs e)
		{
			if (this.FocusGained != null)
				this.FocusGained(this, e);
		}

		/// <summary>
		/// The path is recalculated and the cache dirtied even while layout is suspended, so the
		/// drawing stays in step with the size. Only the public event is held back, and it is also
		/// skipped while an IScalableElement is scaling.
		/// </summary>
		protected virtual void OnSizeChanged(SizeChangedEventArgs e)
		{
			this.PreCalcGraphicsPath();

			if (UseImageCaching)
				MakeDirty(false);

			if (!this.oResumeLayout) return;

			if ((this is IScalableElement) && ((this as IScalableElement).IsScaling)) return;

			if (this.SizeChanged != null)
				this.SizeChanged(this, e);
		}

		protected virtual void OnLocationChanged(LocationChangedEventArgs e)
		{
			// Suspended layout silences LocationChanged, VisibilityChanged, EIDChanged,
			// EnableChanged and FocusLost.
			if (!this.oResumeLayout) return;
			if (this.LocationChanged != null)
				this.LocationChanged(this, e);
		}

		protected virtual void OnVisibilityChanged(VisibilityChangedEventArgs e)
		{
			if (!this.oResumeLayout) return;
			if (this.VisibilityChanged != null)
				this.VisibilityChanged(this, e);
		}

		#endregion Non Interface events

		#endregion GraphicElement events


		#region DrawingCache
		public delegate bool MakeDirtyDelegate(GraphicElementBase sender);

		private void CreateMakeDirtyTimer()
		{
			this._makeDirtyTimer =
				new UITimerWorker(300);
			this._makeDirtyTimer.Tick += new EventHandler(_makeDirtyTimer_Elapsed);
		}

		private void CreateMakeDirtyDelegateTimer()
		{
			this._makeDirtyDelegateTimer = new UITimerWorker(300);
			this._makeDirtyDelegateTimer.Tick += new EventHandler(_makeDirtyDelegateTimer_Elapsed);
		}

		bool _showLoadingIndication;


		public bool ShowLoadingIndication { get { return _showLoadingIndication; } set { this._showLoadingIndication = value; } }

		bool _useWaitCursorWhenCaching;
		public bool UseWaitCursorWhenCaching { get { return _useWaitCursorWhenCaching; } set { _useWaitCursorWhenCaching = value; } }

		bool _caching = false;
		/// <summary>
		/// Static, so the label image is loaded once for all elements.
		/// </summary>
		static Image _loadingLabel = ResourceExtractor.GetImage("Visualization.loading_label.png");
		bool _timedCaching = false;
		bool _useImageCaching = false;

		/// <summary>
		/// Ignored while image caching is off, so the flag cannot be left set on an element that
		/// does not cache.
		/// </summary>
		public virtual bool SuspendReCaching
		{
			get { return this._suspendReCaching; }
			set
			{
				if (!this.UseImageCaching) return;

				this._suspendReCaching = value;
			}
		}

		public virtual bool SkipImageDrawingWhenCachingSuspended
		{
			get { return this._skipImageDrawing; }
			set { this._skipImageDrawing = value; }
		}

		/// <summary>
		/// Enabling subscribes to the canvas zoom events that drive recaching. Disabling drops both
		/// timers, the cached image and those subscriptions. Setting the current value again does
		/// nothing, so handlers are never added twice.
		/// </summary>
		public virtual bool UseImageCaching
		{
			get { return this._useImageCaching; }
			set
			{

				if ((value == true) && (this._useImageCaching == true) ||
					(value == false) && (this._useImageCaching == false))
					return;
				this._useImageCaching = value;

				if (value)
				{
					if (this.oCanvas != null)
					{
						this.oCanvas.ZoomFactorChangedInternal += new ZoomFactorChangedHandler(this.oCanvas_ZoomFactorChangedInternal);
						this.oCanvas.ZoomSessionEnded += new EventHandler(oCanvas_ZoomSessionEnded);
					}
				}
				else
				{
					if (this._makeDirtyTimer != null)
					{
						this._makeDirtyTimer.Tick -= new EventHandler(this._makeDirtyTimer_Elapsed);
						this._makeDirtyTimer = null;
					}

					if (this._makeDirtyDelegateTimer != null)
					{
						this._makeDirtyDelegateTimer.Tick -= this._makeDirtyDelegateTimer_Elapsed;
						this._makeDirtyDelegateTimer = null;
					}

					if (this._cachedImage != null)
					{
						this._cachedImage.Dispose();
						this._cachedImage = null;

					}
					if (this.oCanvas != null)
					{
						this.oCanvas.ZoomFactorChangedInternal -= new ZoomFactorChangedHandler(this.oCanvas_ZoomFactorChangedInternal);
						this.oCanvas.ZoomSessionEnded -= new EventHandler(oCanvas_ZoomSessionEnded);
					}
				}
			}
		}

		public bool IsDirty
		{
			get { return this._isDirty; }
		}

		public bool MakeDirtyRequested
		{
			get { return this._makeDirtyRequested; }
		}

		private Image _cachedImage;

		bool _isDirty = false;

		bool _suspendReCaching = false;
		bool _skipImageDrawing = false;
		UITimerWorker _makeDirtyTimer = null;
		UITimerWorker _makeDirtyDelegateTimer = null;
		bool _makeDirtyRequested = false;
		MakeDirtyDelegate _makeDirtyDelegate;

		/// <summary>
		/// Forces a synchronous rebuild. Nothing happens unless the image is missing or dirty and
		/// caching is not suspended.
		/// </summary>
		public virtual void UpdateCachedImage()
		{
			if (!this.UseImageCaching) return;
			this.CacheElement_SingleThread();
		}

		/// <summary>
		/// With timed false, the cache is dropped under the lock, marked dirty and the element
		/// repainted, which rebuilds it on the next draw. With timed true, only a pending flag is
		/// set and the timer is restarted on every call. A burst of calls then leads to a single
		/// rebuild after the last one.
		/// </summary>
		public virtual void MakeDirty(bool timed)
		{
			if (!this.UseImageCaching) return;
			if (this.SuspendReCaching) return;
			this._timedCaching = timed;

			// The image is disposed under the lock so that a concurrent draw never gets a disposed
			// bitmap.
			if (!this._timedCaching)
			{
				lock (this)
				{
					if (this._cachedImage != null)
					{
						this._cachedImage.Dispose();
						this._cachedImage = null;
					}
				}
				this._isDirty = true;

				if (this.Canvas != null)
				{
					if (this.ShowLoadingIndication)
					{
						this._makeDirtyRequested = true;
						this._makeDirtyRequested = false;
					}
					this.Invalidate();
				}
			}
			else
			{
				this._makeDirtyRequested = true;

				if (this._makeDirtyTimer == null)
				{
					this.CreateMakeDirtyTimer();
				}

				if (this._makeDirtyTimer.Enabled)
					this._makeDirtyTimer.Restart();
				else
					this._makeDirtyTimer.Start();
			}

		}

		/// <summary>
		/// Asks for a rebuild once the callback returns true. The callback is polled on every tick
		/// of its own timer. A null callback falls back to the timed overload.
		/// </summary>
		public virtual void MakeDirty(MakeDirtyDelegate callback)
		{
			if (!this.UseImageCaching) return;
			if (this.SuspendReCaching) return;
			if (callback == null)
			{
				this.MakeDirty(true);
				return;
			}

			this._timedCaching = true;
			this._makeDirtyRequested = true;
			this._makeDirtyDelegate = callback;

			if (this._makeDirtyDelegateTimer == null)
			{
				this.CreateMakeDirtyDelegateTimer();
			}
			this._makeDirtyDelegateTimer.Restart();
		}

		protected virtual void DrawLoadingLabel(ExtendedGraphics eg)
		{
		}

		/// <summary>
		/// Rebuilds the cached image when there is none or it is dirty. It always runs on the
		/// canvas UI thread; calls from other threads are marshalled there with Invoke. The
		/// _caching flag, set under the lock, makes a nested or concurrent call return at once
		/// instead of drawing twice.
		/// </summary>
		private void CacheElement_SingleThread()
		{

			if (_suspendReCaching) return;
			if ((this._cachedImage != null) && !this.IsDirty) return;
			// A call from another thread is skipped, not queued, when a cache pass is already
			// running.
			if (this.Canvas.InvokeRequired)
			{
				if (!_caching)
					this.Canvas.Invoke(new MethodInvoker(this.CacheElement_SingleThread));
				return;
			}

			Bitmap tempImage = null;


			try
			{
				lock (this)
				{
					// The check and the set happen under one lock, so only one caller passes into
					// the drawing section.
					if (_caching) return;
					_caching = true;
				}

				bool needRestoreCursor = this.Canvas.Cursor != Cursors.WaitCursor;

				if (needRestoreCursor)
				{
					if (this._useWaitCursorWhenCaching || (this._timedCaching))
					{
						this.Canvas.Cursor = System.Windows.Forms.Cursors.WaitCursor;
					}
				}

				// With a zero width or height no bitmap is made. The finally block then swaps in a
				// null tempImage, which leaves the element with no cached image.
				if ((Width == 0) || (Height == 0))
					return;

				// The cache bitmap is sized in zoomed pixels and rounded up, so a 100x40 element
				// at zoom 1.25 gets a 125x50 bitmap. DrawCachedElement draws it without further
				// scaling.
				tempImage = new Bitmap((int)Math.Ceiling(Width * ZoomFactor),
					(int)Math.Ceiling(Height * ZoomFactor), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				using (ExtendedGraphics eg = this.CreateExtendedGraphics(tempImage,
					this.Canvas.ZoomFactor, this.Canvas.Theme))
				{
					this.BeginRender(true);

					// Invalid is reset before each drawing attempt. It becomes true again only
					// when DrawObjectBody throws and HandleDrawingException does not claim the
					// exception.
					this.Invalid = false;
					try
					{
						this.DrawObjectBody(eg);
					}
					catch (Exception ex)
					{
						if (!HandleDrawingException(ex))
							this.Invalid = true;

						ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, string.Intern("Drawing." + this.GetType().ToString())));
					}
					this.EndRender();
				}

				this._isDirty = false;

				if (needRestoreCursor)
				{
					if (this._useWaitCursorWhenCaching || (this._timedCaching))
					{
						this.Canvas.Cursor = System.Windows.Forms.Cursors.Default;
					}
				}
			}
			finally
			{
				// The swap happens in finally, so the old image is disposed and replaced even when
				// drawing failed; the partly drawn bitmap is kept. The swap is locked because
				// DrawStrechedCachedImage and DrawCachedElement read _cachedImage under the same
				// lock.
				lock (this)
				{
					if (this._cachedImage != null)
					{
						this._cachedImage.Dispose();
						this._cachedImage = null;
					}

					this._cachedImage = tempImage;
				}
				this._caching = false;
			}

		}

		/// <summary>
		/// Draw cached image, strechedinto the place of source
		/// </summary>
		/// <param name="eg"></param>
		private void DrawStrechedCachedImage(ExtendedGraphics eg)
		{
			// The image may have been made at an earlier zoom, so it is stretched from its own
			// pixel size to the current zoomed size. At zoom 2, a 100x50 element fills 200x100
			// whatever the bitmap's size.
			Rectangle ir, nr;
			lock (this)
			{
				ir = new Rectangle(Point.Empty, this._cachedImage.Size);
				nr = new Rectangle(0, 0,
					(int)Math.Ceiling(this.Canvas.ZoomFloat((float)this.Width)),
					(int)Math.Ceiling(this.Canvas.ZoomFloat((float)this.Height)));
				eg.Graphics.DrawImage(_cachedImage, nr, ir, GraphicsUnit.Pixel);
			}
		}

		private ExtendedGraphics CreateExtendedGraphics(Image image, float zoomFactor, Theme theme)
		{
			Graphics g = Graphics.FromImage(image);
			g.PageUnit = GraphicsUnit.Pixel;

			if (this.IsRenderingScaleGraphics)
				g.ScaleTransform(zoomFactor, zoomFactor);

			return ExtendedGraphics.CreateForCapture(g, DrawingConstants.MaxsizeRectangle, theme);
		}

		/// <summary>
		/// Draws the element body from the cache. The graphics transform is cut down to its
		/// translation, rounded to whole pixels, because the bitmap is already in zoomed pixels and
		/// must not be scaled a second time. The original matrix is restored at the end.
		/// </summary>
		private void DrawCachedElement(ExtendedGraphics eg)
		{
			Matrix originalMatrix = eg.Graphics.Transform.Clone();

			Point translationPoint = Rectangle.Round(new RectangleF(
				eg.Graphics.Transform.OffsetX,
				eg.Graphics.Transform.OffsetY,
				0f, 0f)).Location;
			eg.Graphics.ResetTransform();
			eg.Graphics.TranslateTransform(translationPoint.X, translationPoint.Y);

			// While recaching is suspended or a refresh is pending, the old image is stretched to
			// the current size instead of being rebuilt. This keeps zoom gestures cheap.
			if ((this._cachedImage != null) && (this._suspendReCaching || this._makeDirtyRequested))
			{
				// A pending refresh always shows the stale image. A plain suspension shows it only
				// when SkipImageDrawingWhenCachingSuspended is false.
				if ((!this.SkipImageDrawingWhenCachingSuspended) || (this._makeDirtyRequested))
				{
					this.DrawStrechedCachedImage(eg);
				}

				if (this._showLoadingIndication)
				{
					this.DrawLoadingLabel(eg);
				}
			}
			else
			{
				// refresh the cached image if needed and draw it
				this.CacheElement_SingleThread();
				lock (this)
				{
					if ((_cachedImage != null) && (_cachedImage.Width > 0) && (_cachedImage.Height > 0))
						eg.DrawClippedImage(this.Canvas, this._cachedImage, this.CanvasWorldLocation);
				}
			}

			eg.Graphics.Transform = originalMatrix;
		}

		/// <summary>
		/// Keeps polling until the callback agrees. Only then does it stop the timer, clear the
		/// pending flag and force a rebuild on the next draw.
		/// </summary>
		void _makeDirtyDelegateTimer_Elapsed(object sender, EventArgs e)
		{
			if (this._makeDirtyDelegate(this))
			{
				this._makeDirtyDelegateTimer.Stop();
				this._makeDirtyRequested = false;
				this._isDirty = true;
				this.Invalidate();
			}
		}

		/// <summary>
		/// The timer fires once per request: it stops itself and turns the pending request into a
		/// dirty flag and a repaint.
		/// </summary>
		void _makeDirtyTimer_Elapsed(object sender, EventArgs e)
		{
			this._makeDirtyTimer.Stop();
			this._makeDirtyRequested = false;
			this._isDirty = true;
			this.Invalidate();
		}

		/// <summary>
		/// Once a zoom session ends, the cache is rebuilt right away at the final zoom.
		/// </summary>
		void oCanvas_ZoomSessionEnded(object sender, EventArgs e)
		{
			this.MakeDirty(false);
		}

		/// <summary>
		/// During a zoom the cache is only marked as pending, so the stale image is stretched. The
		/// rebuild comes from ZoomSessionEnded. While the canvas reports Updating, nothing is
		/// marked pending.
		/// </summary>
		void oCanvas_ZoomFactorChangedInternal(object sender, ZoomFactorChangedEventArgs e)
		{
			this._makeDirtyRequested = !this.Canvas.Updating;
		}


		#endregion
	}
};
