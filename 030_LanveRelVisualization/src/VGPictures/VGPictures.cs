/*
 * Two self-drawing status pictures, an elapsed-time timer and a 0 to 100 progress bar, each built
 * from layered rounded rectangles and cached in a bitmap. Both follow the same path. A resize, or
 * a change of value, resizes the child shapes and marks the picture dirty. RenderImage draws the
 * elements into a transparent bitmap of the rounded-up size, and RenderedImage returns that
 * bitmap, rendering first when needed. The timer also renders directly from UpdateTimer, and
 * Dispose releases the cached bitmap after the base picture.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using LanveRel.Visualization.Canvas;
using Prism.Runtime.Base;
using Rectangle = Prodige.Drawing.Rectangle;

namespace LanveRel.Visualization.VGPictures
{
	public class VGTimer : Picture
	{
		private Rectangle _brightLayer;
		private Rectangle _whiteBorder;
		private Rectangle _back;
		private int _mins;
		private int _secs;

		/// <summary>
		/// Cached drawing of the whole picture, owned here: it is released when its size no longer
		/// matches and in Dispose.
		/// </summary>
		private Bitmap _image;
		private PointText _text;
		private DateTime _loadTime;
		private TimeSpan _timeSpan;
		/// <summary>
		/// Set when a resize changes the child shapes; only a completed RenderImage clears it.
		/// </summary>
		private bool _isdirty = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="VGPictures.VGTimer"/> class.
		/// </summary>
		public VGTimer() : base()
		{
			InitializeComponent();
		}

		#region Designer Stuff
		private void InitializeComponent()
		{
			_back = new Rectangle();
			_brightLayer = new Rectangle();
			_whiteBorder = new Rectangle();
			_text = new PointText();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// _back
			// 
			_back.CornerRadii = new Prodige.Drawing.Radii(2f, 2f);
			LinearGradientFill linearGradientFill1 = new LinearGradientFill();
			linearGradientFill1.Angle = 270F;
			linearGradientFill1.EndColor = Color.FromArgb(((System.Byte)(197)), ((System.Byte)(210)), ((System.Byte)(191)));
			linearGradientFill1.StartColor = Color.FromArgb(((System.Byte)(222)), ((System.Byte)(228)), ((System.Byte)(220)));
			_back.Fill = linearGradientFill1;
			_back.Location = new Prodige.Drawing.Vector(0.2733333F, 1F);
			_back.Size = new Prodige.Drawing.FSize(40F, 16F);
			Stroke stroke1 = new Stroke(Color.Gray);
			stroke1.TransformWidth = false;
			stroke1.Width = 0F;
			_back.Stroke = stroke1;
			// 
			// _brightLayer
			// 
			_brightLayer.CornerRadii = new Prodige.Drawing.Radii(2f, 2f);
			_brightLayer.DrawAction = ((Prodige.Drawing.ShapeDrawAction)(ShapeDrawAction.Fill));
			LinearGradientFill linearGradientFill2 = new LinearGradientFill(GradientType.Triangular);
			linearGradientFill2.Angle = 90F;
			linearGradientFill2.BlendFocus = 1F;
			linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
			linearGradientFill2.EndOpacity = 0.3019608F;
			linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			linearGradientFill2.StartOpacity = 0.8F;
			_brightLayer.Fill = linearGradientFill2;
			_brightLayer.Location = new Prodige.Drawing.Vector(0.5466667F, 2F);
			_brightLayer.Size = new Prodige.Drawing.FSize(38F, 9F);
			// 
			// _whiteBorder
			// 
			_whiteBorder.CornerRadii = new Prodige.Drawing.Radii(2f, 2f);
			_whiteBorder.DrawAction = ((Prodige.Drawing.ShapeDrawAction)(ShapeDrawAction.Stroke));
			_whiteBorder.Location = new Prodige.Drawing.Vector(0F, 0F);
			_whiteBorder.Size = new Prodige.Drawing.FSize(40F, 18F);
			Stroke stroke2 = new Stroke(Color.FromArgb(155, 255, 255, 255));
			stroke2.TransformWidth = false;
			stroke2.Width = 0F;
			_whiteBorder.Stroke = stroke2;
			// 
			// _text
			// 
			_text.Location = new Prodige.Drawing.Vector(21.56522F, 9F);
			_text.Text = "11:11";
			TextAppearance textAppearance1 = new TextAppearance();
			textAppearance1.FaceName = "Arial";
			textAppearance1.RenderingHint = TextRenderingHint.ClearTypeGridFit;
			textAppearance1.Size = 8F;
			_text.TextAppearance = textAppearance1;
			// 
			// (this)
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this._whiteBorder,
            this._back,
            this._brightLayer,
            this._text});
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
		#endregion

		protected virtual void RenderImage()
		{
			// Sizes are rounded up so fractional bounds are fully covered; for example, a width of
			// 40.3 gives a 41-pixel bitmap.
			int wd = (int)Math.Ceiling(this.Width);
			int ht = (int)Math.Ceiling(this.Height); 
			// A bitmap of a different size is released first so that a new one of the right size
			// is created below.
			if (_image != null)
			{
				if (_image.Width != wd || _image.Height != ht)
				{
					_image.Dispose();
					_image = null;
				}
			}
			// With a zero dimension no bitmap is made, _image stays null and the dirty flag stays
			// set.
			if (wd == 0 || ht == 0)
				return;
			if (_image == null)
			{
				_image = new Bitmap(wd, ht);
			}
			using (Graphics g = Graphics.FromImage(_image))
			{
				g.CompositingMode = CompositingMode.SourceOver;
				g.PixelOffsetMode = Canvas.Canvas.CanvasPixelOffsetMode;
				g.SmoothingMode = SmoothingMode.None;
				g.TextRenderingHint = Canvas.Canvas.CanvasTextRenderingHint;

				// Clearing to transparent stops the previous frame showing through, since drawing
				// composites with SourceOver.
				g.Clear(Color.Transparent);
				this.RenderTo(g);
			}
			_isdirty = false;
		}

        /// <summary>
        /// Renders again only when a resize has marked the picture dirty; otherwise returns the
        /// bitmap last built, which is null until UpdateTimer or a dirty read has rendered it.
        /// </summary>
        public Image RenderedImage
        {
            get { 
                if (_isdirty)
                    RenderImage();
                return _image;
            }
        }

		/// <summary>
		/// Must come before UpdateTimer; otherwise _loadTime keeps its default DateTime value and
		/// the span counts from that.
		/// </summary>
		public void StartTimer()
		{
			_loadTime = DateTime.Now;
			UpdateTimer();
		}

		public void UpdateTimer()
		{
			TimeSpan newSpan = DateTime.Now.Subtract(_loadTime);
			// Skips the text update and rendering when a bitmap exists and the hours, minutes and
			// seconds match the last shown span, so several calls within one second render only
			// once; days are not compared.
			if (_image != null && newSpan.Hours == this._timeSpan.Hours && newSpan.Minutes == this._timeSpan.Minutes && newSpan.Seconds == this._timeSpan.Seconds)
				return;

			this._timeSpan = newSpan;
			_text.Text = CommonFunctions.GetTimeSpanString(_timeSpan);
			RenderImage();
		}

		public override void Dispose()
		{
			base.Dispose ();
			if (_image != null)
			{
				_image.Dispose();
				_image = null;
			}
		}

		#region Override Methods

		protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
		{
			// The condition reads the current Width and Height, not newBounds, while the sizes
			// below come from newBounds. Example: bounds of 60 by 20 give _back 58 by 18, a
			// 56-wide bright layer and text centred at (30, 10).
			if ((changes & BoundsChanges.Size) != 0 && (this.Width > 4f && this.Height > 4f))
			{
				this._back.Width = newBounds.Width - 2;
				this._back.Height = newBounds.Height - 2;
				this._brightLayer.Width = newBounds.Width - 4;
				this._whiteBorder.Size = newBounds.Size;
				this._text.Location = new Vector(newBounds.Width / 2f, newBounds.Height / 2f);
				_isdirty = true;
			}
			// Returns true in every case, whether or not the children were resized.
			return true;

		}
		#endregion
	}

    #region ***VGProgressBar Class***
    /// <summary>
	/// Progressbar
	/// </summary>
	public class VGProgressBar : Picture
	{
        private bool _isdirty = false;
		private Rectangle _brightLayer;
		private Rectangle _whiteBorder;
		private Rectangle _progress;
		private Rectangle _back;
		private int _value;
		/// <summary>
		/// Hidden by default; its width and height follow _progress in Value and SetBoundsCore.
		/// </summary>
		private Rectangle _hatch;

		private Bitmap _image;

		/// <summary>
		/// Initializes a new instance of the <see cref="VGProgressBar"/> class.
		/// </summary>
		public VGProgressBar() : base()
		{
			InitializeComponent();
		}

        #region Designer Stuff
		private void InitializeComponent()
		{
			_back = new Rectangle();
			_brightLayer = new Rectangle();
			_whiteBorder = new Rectangle();
			_progress = new Rectangle();
			_hatch = new Rectangle();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// _back
			// 
			_back.CornerRadii = new Prodige.Drawing.Radii(2f, 2f);
			LinearGradientFill linearGradientFill1 = new LinearGradientFill();
			linearGradientFill1.Angle = 270F;
			linearGradientFill1.EndColor = Color.FromArgb(((System.Byte)(197)), ((System.Byte)(210)), ((System.Byte)(191)));
			linearGradientFill1.StartColor = Color.FromArgb(((System.Byte)(222)), ((System.Byte)(228)), ((System.Byte)(220)));
			_back.Fill = linearGradientFill1;
			_back.Location = new Prodige.Drawing.Vector(1F, 1F);
			_back.Size = new Prodige.Drawing.FSize(148F, 16F);
			Stroke stroke1 = new Stroke(Color.Gray);
			stroke1.TransformWidth = false;
			stroke1.Width = 0F;
			_back.Stroke = stroke1;
			// 
			// _brightLayer
			// 
			_brightLayer.CornerRadii = new Prodige.Drawing.Radii(2f, 2f);
			_brightLayer.DrawAction = ((Prodige.Drawing.ShapeDrawAction)(ShapeDrawAction.Fill));
			LinearGradientFill linearGradientFill2 = new LinearGradientFill(GradientType.Triangular);
			linearGradientFill2.Angle = 90F;
			linearGradientFill2.BlendFocus = 1F;
			linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
			linearGradientFill2.EndOpacity = 0.3019608F;
			linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			linearGradientFill2.StartOpacity = 0.8F;
			_brightLayer.Fill = linearGradientFill2;
			_brightLayer.Location = new Prodige.Drawing.Vector(2F, 2F);
			_brightLayer.Size = new Prodige.Drawing.FSize(146F, 9F);
			// 
			// _whiteBorder
			// 
			_whiteBorder.CornerRadii = new Prodige.Drawing.Radii(2f, 2f);
			_whiteBorder.DrawAction = ((Prodige.Drawing.ShapeDrawAction)(ShapeDrawAction.Stroke));
			_whiteBorder.Location = new Prodige.Drawing.Vector(0F, 0F);
			_whiteBorder.Size = new Prodige.Drawing.FSize(150F, 18F);
			Stroke stroke2 = new Stroke(Color.FromArgb(155, 255, 255, 255));
			stroke2.TransformWidth = false;
			stroke2.Width = 0F;
			_whiteBorder.Stroke = stroke2;
			// 
			// _progress
			// 
			_progress.CornerRadii = new Prodige.Drawing.Radii(2f, 2f);
			_progress.DrawAction = ((Prodige.Drawing.ShapeDrawAction)(ShapeDrawAction.Fill));
			LinearGradientFill linearGradientFill3 = new LinearGradientFill();
			BlendFactor blendFactor1 = new BlendFactor(0F, 1F);
			BlendFactor blendFactor2 = new BlendFactor(0.22F, 0F);
			BlendFactor blendFactor3 = new BlendFactor(0.8F, 0F);
			BlendFactor blendFactor4 = new BlendFactor(1F, 1F);
			linearGradientFill3.Angle = 0F;
			linearGradientFill3.BlendFactors.AddRange(new Prodige.Drawing.Styles.BlendFactor[] {
            blendFactor1,
            blendFactor2,
            blendFactor3,
            blendFactor4});
			linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			linearGradientFill3.EndOpacity = 0.7450981F;
			linearGradientFill3.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))));
			linearGradientFill3.StartOpacity = 0.7490196F;
			_progress.Fill = linearGradientFill3;
			_progress.Location = new Prodige.Drawing.Vector(2F, 2F);
			_progress.Size = new Prodige.Drawing.FSize(122F, 15F);
			Stroke stroke3 = new Stroke(Color.Gray);
			stroke3.TransformWidth = false;
			stroke3.Width = 0F;
			_progress.Stroke = stroke3;
			// 
			// _hatch
			// 
			_hatch.CornerRadii = new Prodige.Drawing.Radii(2f, 2f);
			_hatch.DrawAction = ((Prodige.Drawing.ShapeDrawAction)(ShapeDrawAction.Fill));
			_hatch.Fill = new HatchFill(System.Drawing.Drawing2D.HatchStyle.Vertical, System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128))))), System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))));
			_hatch.Location = new Prodige.Drawing.Vector(2F, 2F);
			_hatch.Size = new Prodige.Drawing.FSize(146F, 15F);
			Stroke stroke4 = new Stroke(Color.Gray);
			stroke4.TransformWidth = false;
			stroke4.Width = 0F;
			_hatch.Stroke = stroke4;
			_hatch.Visible = false;
			// 
			// VGProgressBar
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this._whiteBorder,
            this._back,
            this._progress,
            this._hatch,
            this._brightLayer});
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
		#endregion

		protected virtual void RenderImage()
		{
			int wd = (int)Math.Ceiling(this.Width);
			int ht = (int)Math.Ceiling(this.Height); 
            if (_image != null)
			{
				if (_image.Width != wd || _image.Height != ht)
				{
					_image.Dispose();
					_image = null;
				}
			}
			if (wd == 0 || ht == 0)
				return;
            if (_image == null)
			{
				_image = new Bitmap(wd, ht);
			}
			using (Graphics g = Graphics.FromImage(_image))
			{
				g.CompositingMode = CompositingMode.SourceOver;
				g.PixelOffsetMode = Canvas.Canvas.CanvasPixelOffsetMode;
				g.SmoothingMode = SmoothingMode.None;
				g.TextRenderingHint = Canvas.Canvas.CanvasTextRenderingHint;

				g.Clear(Color.Transparent);

				this.RenderTo(g);
			}
            _isdirty = false;
		}

        public Image RenderedImage
        {
            get {
                // Here a missing bitmap also triggers rendering, so the first read draws the bar.
                if (_image == null || _isdirty)
                    RenderImage();
                return _image;
            }
        }

		/// <summary>
		/// Track width inside the 2-unit inset on each side.
		/// </summary>
		private float MaxProgressWidth
		{
			get { return Width - 4f; }
		}

		public int Value
		{
			get { return _value; }
			set
			{
				// Input is clamped to 0..100 and the fill scales linearly: with Width 150 the
				// track is 146, so Value 25 gives 36.5, and Value 150 is stored as 100 and gives
				// 146. Setting only marks the picture dirty; the next RenderedImage read redraws
				// it.
				_value = Math.Max(0, Math.Min(value, 100));
				_hatch.Width = _progress.Width = (float)(_value / 100f * MaxProgressWidth);
                _isdirty = true;
            }
		}

		public override void Dispose()
		{
			base.Dispose ();
			if (_image != null)
			{
				_image.Dispose();
				_image = null;
			}
		}

		#region Override Methods

		protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
		{
			if ((changes & BoundsChanges.Size) != 0 && (this.Width > 4f && this.Height > 4f))
			{
				this._back.Width = newBounds.Width - 2;
				this._back.Height = newBounds.Height - 2;
				this._brightLayer.Width = newBounds.Width - 4;
				this._whiteBorder.Size = newBounds.Size;
				// Width is computed from newBounds rather than MaxProgressWidth, which keeps the
				// current percentage on the new track.
				this._hatch.Width = this._progress.Width = (float)(_value / 100f * (newBounds.Width - 4f));
				this._hatch.Height = this._progress.Height = newBounds.Height - 4;
                _isdirty = true;
            }
			return true;

		}
		#endregion
	}
    #endregion
}
