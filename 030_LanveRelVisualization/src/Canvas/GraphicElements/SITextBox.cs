using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base;
using VWin32 = Prism.Runtime.Base.Win32.VWin32;
namespace LanveRel.Visualization.Canvas.GraphicElements
{
	/// <summary>
	/// Summary description for SITextBox.
	/// </summary>
	public class SITextBox : GraphicElementBase, IReadonlyCanvasElement
	{
		#region Consts

		internal const int cImageTextMargin = 2;
		internal const int cDistance = 1;

		#endregion Consts
		
		#region Fields

		protected int oTextWidth;
		protected bool oDrawTextShadow;
		protected Color oTextShadowColor = Color.Black;
		protected Image oImage;
		protected Size oImageSize = new Size(16, 16);

		protected int oMinValue;

		protected bool oReadOnly;
		protected bool oWordWrap = false;
		
		/// <summary>
		/// This is true only for multiline TextBoxes and it means that Enter key doesn't cause that form posted to the server.
		/// </summary>
		protected bool oAcceptReturn;
		/// <summary>
		/// when value is true Text can contain VbCrLf
		/// </summary>
		protected bool oMultiLine;
		/// <summary>
		/// Font of the text
		/// </summary>
		protected Font oFont;

		/// <summary>
		/// Indicates the type of TextBoxElement
		/// </summary>
		protected TextBoxType oType;
		protected bool oMouseOverGradient = true;

		protected StringFormat oSFormat;
		protected HorizontalAlignment oHAlign;
		protected bool oDrawTextWhenDisabled = true;
		/// <summary>
		/// Color type of text.
		/// </summary>
		protected Color oForeColor = Color.Black;
		protected bool oAutoSize = true;
		protected bool oAutoUpdateWidth = false;
		protected string oPreEditText = string.Empty;
		private bool oEditing;
		
		#endregion
		
		#region Fields_override

		protected string oText = string.Empty;
		
		#endregion

		#region Vertical padding
		private int oVPadding;

		#endregion

		#region ReadonlyWhenCanvasIs

		private bool oReadonlyWhenCanvasIs;

		#endregion

		#region Events
		
		private EventHandler TextChangedEvent;

		#endregion

		#region Updating
		private bool _updating;
		#endregion

		#region Constructor
		
		public SITextBox(Canvas canvas)
			: base(canvas)
		{
			_updating = true;

			CreateStringFormat();

			Font = new Font("Microsoft Sans Serif", 8.25f);

			AutoSize = true;

			_updating = false;
		}
	
		#endregion

		#region Methods
		
		protected void UpdateWidth()
		{
			using (Bitmap bitmap = new Bitmap(2000, 100))
			{ // device independent
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					int imageWidth = DrawImage ? cImageTextMargin + oImageSize.Width : 0;
					oTextWidth = g.MeasureString(oText, oFont, 100000, oSFormat).ToSize().Width + cImageTextMargin + cDistance + imageWidth;
				}
			}
			if (oAutoUpdateWidth && oTextWidth != Width)
			{
				Width = oTextWidth;
			}
		}
		
		#endregion Methods

		#region Hitting area and drawing string
		protected bool DrawImage
		{
			get { return oImage != null; }
		}

		protected Point ImageLocation
		{
			get
			{
				int y = (Height - oImageSize.Height) / 2;
				int x = cDistance;
				bool rtl = IsRightToLeft();
				if (rtl || (!rtl && TextAlign == HorizontalAlignment.Right))
				{
					x = Width - cDistance - oImageSize.Width;
				}
				else
				{
					if (oHAlign == HorizontalAlignment.Center)
					{
						x = (Width - oTextWidth) / 2 - cDistance - oImageSize.Width;
					}
				}
				return new Point(x, y);
			}
		}

		/// <summary>
		/// Cancel the current edit and return textbox value
		/// to field
		/// </summary>
		public void CancelEdit()
		{
		    if (!Focused)
		    {
                return;
		    }
            if (this.Canvas == null)
            {
                return;
            }
            if (this.Canvas.InnerTextBox == null)
            {
                return;
            }
            if (this.Canvas.InnerTextBox.CurrentTextBox != this)
            {
                return;
            }
			RollBack();
			this.Canvas.InnerTextBox.Text = this.Text;
            this.Canvas.HideTextBox();
		}

		internal void RollBack()
		{
			if (oPreEditText != null)
			{
				Text = oPreEditText;
			}
		}

		public Rectangle StringRectangle
		{
			get
			{
				bool isRightToLeft = ((oSFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0);
				int stringLength = Width;
				if (isRightToLeft)
				{
					stringLength = oTextWidth;
				}

				if (oHAlign == HorizontalAlignment.Center)
				{
					return new Rectangle((Width - oTextWidth) / 2, 1 + oVPadding, stringLength, oSize.Height - 2 - oVPadding * 2);
				}
				else
				{

					int imageWidth = 0;
					if (DrawImage)
					{
						imageWidth = oImageSize.Width + cImageTextMargin;
					}

					if (isRightToLeft)
					{
						return new Rectangle(cDistance, 1 + oVPadding,
							Size.Width - 2 - imageWidth,
							oSize.Height - 2 - oVPadding * 2);
					}
					else
					{
						// single line and norightocentre alighn or righttoleft
						return new Rectangle(imageWidth, 1 + oVPadding, stringLength,
							oSize.Height - 2 - oVPadding * 2);

					}
				}
			}
		}

		protected Rectangle ShadowStringRectangle
		{
			get
			{
				Rectangle rect = StringRectangle;
				rect.X += 1;
				rect.Y += 1;
				return rect;
			}
		}

		protected void CreateStringFormat()
		{
			oSFormat = new StringFormat();
			oSFormat.FormatFlags |= StringFormatFlags.NoClip;
			oSFormat.Trimming = StringTrimming.EllipsisCharacter;
			if (IsRightToLeft())
			{
				if (TextAlign == HorizontalAlignment.Left)
				{			
					oSFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}
			}
			else
			{
				if (TextAlign == HorizontalAlignment.Right)
				{
					oSFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}
			}

			if (!WordWrap)
			{
				oSFormat.FormatFlags |= StringFormatFlags.NoWrap;
			}
		}
		#endregion

		#region Properties
		public GenericArgReturnCallback<string, bool> TextValidationHandler
		{
			get; set;
		}
		public bool Updating
		{
			get { return _updating; }
			set { _updating = value; }
		}
		public int TextWidth
		{
			get { return oTextWidth; }
		}
		public Color TextShadowColor
		{
			get { return oTextShadowColor; }
			set { oTextShadowColor = value; }
		}
		public bool DrawTextShadow
		{
			get { return oDrawTextShadow; }
			set { oDrawTextShadow = value; }
		}
		public bool MouseOverGradient
		{
			get { return oMouseOverGradient; }
			set { oMouseOverGradient = value; }
		}
		public int VerticalPadding
		{
			get { return oVPadding; }
			set 
			{
				oVPadding = value;
				if (AutoSize && !oMultiLine)
				{
					int h = oFont.Height + 2 + oVPadding * 2;
					if (Height != h)
					{
						Height = h;
					}
				}
			}
		}
		public bool ReadOnlyWhenCanvasIs
		{
			get { return oReadonlyWhenCanvasIs; }
			set { oReadonlyWhenCanvasIs = value; }
		}
		public bool DrawTextWhenDisabled
		{
			get { return oDrawTextWhenDisabled; }
			set { oDrawTextWhenDisabled = value; }
		}
		public bool Editing
		{
			get { return oEditing; }
		}
		public Size ImageSize
		{
			get { return oImageSize; }
			set 
			{ 
				oImageSize = value;
				UpdateWidth();
			}
		}
		public Image Image
		{
			get { return oImage; }
			set 
			{ 
				oImage = value;
				UpdateWidth();
			}
		}
		public string Text
		{
			get { return oText; }
			set
			{
				if (oText.Equals(value))
				{
					return;
				}
				if (value == null)
				{
					oText = string.Empty;
				}
				else
				{
					oText = value;
				}
				if (!_updating)
				{
					Invalidate();
				}
				OnTextChanged(new EventArgs());
			}
		}
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				if (Focused)
				{
					Focused = false;
				}
				base.Visible = value;
			}
		}
		public HorizontalAlignment TextAlign
		{
			get { return oHAlign; }
			set 
			{ 
				oHAlign = value;
				CreateStringFormat();
				if (IsEditing)
				{
					this.Canvas.InnerTextBox.TextAlign = value;
				}
			}
		}
		public bool AutoUpdateWidth
		{
			get { return oAutoUpdateWidth; }
			set { oAutoUpdateWidth = value; }
		}
		public bool ReadOnly
		{
			get { return oReadOnly; }
			set { oReadOnly = value; }
		}
		public bool WordWrap
		{
			get { return oWordWrap; }
			set
			{
				oWordWrap = value;
				CreateStringFormat();
			}
		}
		/// <summary>
		/// This is true only for multiline TextBoxes and it means that Enter key doesn't cause that form posted to the server.
		/// </summary>
		public bool AcceptReturn
		{
			get { return oAcceptReturn; }
			set { oAcceptReturn = value; }
		}
		public bool MultiLine
		{
			get { return oMultiLine; }
			set
			{
				oMultiLine = value;
				CreateStringFormat();
			}
		}
		public double DoubleValue
		{
			get
			{
				if (oType != TextBoxType.Double && oType != TextBoxType.Integer)
				{
					return 0;
				}
				if (oText.Length == 0)
				{
					return 0;
				}
				double result = -1;
				double.TryParse(oText, out result);
				return result;
			}
		}
		public int IntValue
		{
			get
			{
				return (int)DoubleValue;
			}
		}
		/// <summary>
		/// Type of textbox
		/// </summary>
		public TextBoxType Type
		{
			get 
			{ 
				return oType; 
			}
			set
			{
				oType = value;
				oText = string.Empty;
				if (value > 0)
				{
					RightToLeft = RightToLeft.No;
					TextAlign = HorizontalAlignment.Right;
				}
				else
				{
					RightToLeft = RightToLeft.No;
					TextAlign = HorizontalAlignment.Left;
				}
			}
		}
		public virtual bool AutoSize
		{
			get
			{
				return oAutoSize;
			}
			set
			{
				oAutoSize = value;
				if (value && !oMultiLine)
				{
					Height = oFont.Height + 2 + oVPadding * 2;
				}
			}
		}
		/// <summary>
		/// Get or set the fore ground color (color of text) for this TextBoxElement
		/// </summary>
		public Color ForeColor
		{
			get { return oForeColor; }
			set 
			{ 
				oForeColor = value;
				if (IsEditing)
				{
					this.Canvas.InnerTextBox.ForeColor = CColors.Equals(this.Canvas.InnerTextBox.ForeColor, Color.White) ? Color.Black : ForeColor;
				}
			}
		}
		public virtual Font Font
		{
			get { return oFont; }
			set
			{
				oFont = value;
				if (oAutoSize)
				{
					Height = Height;
				}

				if (IsEditing)
				{
					Font editorFont = new Font(value.FontFamily, value.Size * this.Canvas.ZoomFactor, value.Style);
					this.Canvas.InnerTextBox.Font = editorFont;
				}
				UpdateWidth();
				if (!_updating)
				{
					Invalidate();
				}
			}
		}

        public bool IsEditing
        {
            get
            {
                return this.Canvas != null
                    && this.Canvas.InnerTextBox != null
                    && this.Canvas.InnerTextBox.CurrentTextBox == this;
            }
        }

		#endregion Properties

		#region Events
		public event EventHandler TextChanged
		{
			add
			{
				TextChangedEvent += value;
			}
			remove
			{
				TextChangedEvent -= value;
			}
		}

		internal virtual void OnTextChanged(EventArgs e)
		{
			UpdateWidth();
			if (TextChangedEvent != null)
			{
				TextChangedEvent(this, e);
			}
		}
		#endregion Events

		#region Overrides_OverridableMethods
		protected override void RecalcGraphicsPath()
		{
			if (oGraphicsPath != null)
			{
				oGraphicsPath.Dispose();
			}
			oGraphicsPath = CommonDrawingFunctions.GetRoundRectangle(LocalRectangle, 2);
			oPathBounds = oGraphicsPath.GetBounds();
		}

		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
			if (oFocused)
			{
				eg.Graphics.FillPath(CBrushes.GetSolidBrush(FocusedBackColor), oGraphicsPath);
			}
			else if (!ReadOnly && MouseOver && AllowFocus && (Control.MouseButtons == MouseButtons.None))
			{
				eg.Graphics.FillPath(CBrushes.GetSolidBrush(MouseOverBackColor), oGraphicsPath);
				if (MouseOverGradient)
				{
					CommonDrawingFunctions.FillMouseOverRectanglePrismStyle(eg.Graphics, oGraphicsPath, MouseOverBackColor, false);
				}
			}
			else
			{
				if (BackColor.A != 0)
				{
					eg.Graphics.FillPath(CBrushes.GetSolidBrush(BackColor), oGraphicsPath);
				}
			}

			if (oFocused && !oReadOnly)
			{
				return; // text box will draw string
			}

			if (DrawImage)
			{
				eg.Graphics.DrawImage(oImage, new Rectangle(ImageLocation, oImageSize),0,0, oImage.Width, oImage.Height, GraphicsUnit.Pixel);
			}

			if (Enabled || (!Enabled && oDrawTextWhenDisabled))
			{
				Color drawableColor = Enabled ? ForeColor : CColors.ControlDarkDark;
				string drawableText = oText;
				if (Type == TextBoxType.Integer || Type == TextBoxType.Double)
				{
					if (drawableText.Length > 0 && drawableText[0] == '-')
					{
						drawableText = drawableText.Substring(1, drawableText.Length - 1) + "-";
					}
				}

				eg.SaveSettings();
				eg.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                if(this.IsRendering)
                {
                    eg.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                }
                else
                {
                    eg.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                }
				eg.Graphics.DrawString(drawableText, oFont, CBrushes.GetSolidBrush(drawableColor), StringRectangle, oSFormat);
				eg.RestoreSettings();
			}
		}

		public override void SetCanvas(Canvas canvas)
		{
			if (Focused)
			{
				Focused = false;
			}
			base.SetCanvas(canvas);
		}

		public override bool UseImageCaching
		{
			get
			{
				return false;
			}
			set
			{
				// image caching is not supported at this time
			}
		}

		public override RightToLeft RightToLeft
		{
			get
			{
				return base.RightToLeft;
			}
			set
			{
				base.RightToLeft = value;
				CreateStringFormat();
			}
		}

		public override int Width
		{
			get 
			{ 
				return oSize.Width;
			}
			set 
			{
				if (value < 0) return;

				if (oIsResizing)
				{
					return;
				}
				if (oInternalResizing)
				{
					return;
				}
				oIsResizing = true;
				Size previousSize = new Size(oSize.Width, oSize.Height);
				oSize.Width = value;
				OnSizeChanged(new SizeChangedEventArgs(previousSize, new Size(oSize.Width, oSize.Height)));
				oIsResizing = false;
			}
		}

		public override int Height
		{
			set
			{
				if (value < 0) return;
				if (oIsResizing)
				{
					return;
				}
				if (oInternalResizing)
				{
					return;
				}
				oIsResizing = true;
				Size previousSize = new Size(oSize.Width, oSize.Height);
				if (!MultiLine && oAutoSize)
				{
					int fh = oFont.Height;
					oSize.Height = fh + 2 + oVPadding * 2;
				}
				else
				{
					oSize.Height = value;
				}
				OnSizeChanged(new SizeChangedEventArgs(previousSize, new Size(oSize.Width, oSize.Height)));
				oIsResizing = false;
			}
			get
			{
				return oSize.Height;
			}
		}

		public override Size Size
		{
			set
			{
				if (oIsResizing)
				{
					return;
				}
				if (oInternalResizing)
				{
					return;
				}
				oIsResizing = true;
				Size previousSize = new Size(oSize.Width, oSize.Height);
				oSize = new Size(value.Width, value.Height);
				if (!MultiLine && oAutoSize)
				{
					int fh = 0;
					using (Bitmap bitmap = new Bitmap(200, 200))
					{// need for device independence
						using (Graphics graphics = Graphics.FromImage(bitmap))
						{
							fh = (int)Math.Ceiling(graphics.MeasureString("jH", oFont).Height);	// not exactly what i want which, matches canvaselement font height
						}
					}
					oSize.Height = fh + 2 + oVPadding * 2;
				}
				OnSizeChanged(new SizeChangedEventArgs(previousSize, oSize));
				oIsResizing = false;
			}
			get
			{
                return new Size(oSize.Width, oSize.Height);
            }
		}

		public override bool Focused
		{
			get
			{
				return base.Focused;
			}
			set
			{
				if (Disposed || this.Canvas.IsDisposing)
				{
					return;
				}
				base.Focused = value;
				if (Focused)
				{
					if (oReadOnly)
					{
						return;
					}
                    if (this.Canvas.FocusLessState)
                    { // sorry! focusless state
                        return;
                    }
					if (oReadonlyWhenCanvasIs && this.Canvas.ReadOnly)
					{
						return;
					}
					this.Canvas.ShowTextBox(this);
				    oPreEditText = oText;
				    oEditing = true;
				}
				else
				{
					// important for sitextboxes like SIGridTextColumnBase
					if (!Disposed && this.Canvas.InnerTextBox != null
						&& this.Canvas.InnerTextBox.CurrentTextBox == this)
					{
						this.Canvas.HideTextBox();
					}
				}
			}			
		}
		
		protected override void OnMouseDownOnGE(MouseEventArgs e)
		{
			if (oReadOnly)
			{
				return;
			}
            if (!Enabled)
            {
                return;
            }
			if (oReadonlyWhenCanvasIs && this.Canvas.ReadOnly)
			{
				return;
			}
			if (oCanvas.FocusLessState)
			{ // sorry! focusless state
				return;
			}
			base.OnMouseDownOnGE(e);
			if (e.Button != MouseButtons.Left)
			{
				return;
			}

            // textBox can be null if Focus is set via builder and we don't need Focus
            CanvasTextBox textBox = oCanvas.InnerTextBox;
            if (!Focused || textBox == null || textBox.CurrentTextBox != this)
            {
                return;
            }

			this.Cursor = Cursors.IBeam;
			oPreEditText = oText;

		    Point clientPoint = textBox.PointToClient(Control.MousePosition);
            int x = (clientPoint.Y << 16) | (clientPoint.X & 0xFFFF);
            int ctrl = ((Control.ModifierKeys & Keys.Control) == Keys.Control) ? 0x0008 : 0;
            int shift = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift) ? 0x0004 : 0;
            int wParam = ctrl | shift | 0x0001;

            if (e.Button == MouseButtons.Left)
            {
                VWin32.PostMessage(
                    oCanvas.InnerTextBox.Handle,
                    0x0201,
                    new IntPtr(wParam),
                    new IntPtr(x)); 
            }
		}

		protected override void OnFocusLost(EventArgs e)
		{
			base.OnFocusLost(e);
			oEditing = false;
		}
		
		protected override void OnMouseMoveOnGE(MouseEventArgs e)
		{
			base.OnMouseMoveOnGE(e);
			this.Cursor = Cursors.Default;
			if (oFocusType == FocusTypes.SingleClick || oFocused)
			{
				if (oReadonlyWhenCanvasIs && this.Canvas.ReadOnly)
				{
					return;
				}
				if (AllowFocus && !ReadOnly)
				{
					this.Cursor = Cursors.IBeam;
				}
			}
		}

		protected override void DrawObjectBorder(ExtendedGraphics eg)
		{
			if (AllowFocus && !ReadOnly && Enabled)
			{
				if ((MouseOver && oMouseOverPen != null) && (Control.MouseButtons == MouseButtons.None || (Control.MouseButtons != MouseButtons.None && oCanvas.LastMouseDownElement == this)))
				{
					eg.Graphics.DrawPath(oMouseOverPen, GraphicsPath);
					return;
				}
			}
			if (oBorderPen != null)
			{
				eg.Graphics.DrawPath(oBorderPen, GraphicsPath);
			}
		}

		public override string ToString()
		{
			return oText;
		}
		#endregion

		#region Event handlers

		internal void oTextBox_MouseUp(object sender, MouseEventArgs e)
		{
			Point gLoc = CanvasWorldLocation;
			oCanvas.TriggerMouseUp(new MouseEventArgs(e.Button, e.Clicks, gLoc.X + e.X, gLoc.Y + e.Y, e.Delta));
		}

		internal void oTextBox_MouseHover(object sender, EventArgs e)
		{
			OnMouseHoverOnGE(new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
		}

		#endregion Event handlers
	}
}
