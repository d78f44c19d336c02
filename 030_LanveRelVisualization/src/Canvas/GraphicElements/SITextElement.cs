/*
 * Draws one string on a canvas element, with padding, optional wrapping, centering, right-to-left
 * layout and a leading image. Most property setters end in UpdateSize, which measures the text
 * with GDI+ on a scratch bitmap, stores the rounded-up width, may change the height and, under
 * AutoScale, the width, then rebuilds the rectangle path and raises OnSizeChanged when the size
 * changed. UpdateStringFormat replaces the one StringFormat that both measuring and drawing use,
 * so a format change has to happen before the measurement that depends on it. Drawing chooses the
 * background, text color and font from the mouse-over, highlight, read-only and enabled states,
 * and the mouse handlers raise the text events only inside the measured text area.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.Common.Drawing;
using System.Linq;
using LanveRel.Visualization.Canvas;
using DevComponents.DotNetBar;
namespace LanveRel.Visualization.Canvas.GraphicElements
{
    /// <summary>
    /// Main Text Element.
    /// </summary>
    public class SITextElement : GraphicElementBase
    {
        /// <summary>
        /// Default for MaxWidth, which the Text setter compares against the string's character
        /// count.
        /// </summary>
        protected const Int32 cMaxWidth = 5000;
        protected static Color DefaultMouseOverBack = Color.FromArgb(50, 40, 40, 150);
        protected static Color DefaultMouseOverBorder = Color.FromArgb(200, 100, 80, 80);

        /// <summary>
        /// Longest text length in characters that Text keeps; longer strings are cut to this length
        /// and "..." is appended.
        /// </summary>
        protected Int32 oMaxWidth = cMaxWidth;
        protected Int32 oHorizPadding = 2;
        protected Int32 oVertiPadding = 2;
        protected Font oFont;
        protected Color oForeColor;
        protected Color oMouseOverForeColor;
        protected String oText;
        protected StringFormat oStringFormat;
        private Boolean oIsHorizontallyCenterd = false;
        private Boolean oAutoScale;
        /// <summary>
        /// Width of the last measured text, rounded up, without padding; UpdateSize sets it, and
        /// AutoScale, TextRectangle and IsTextFitWidth read it.
        /// </summary>
        protected Int32 oTextWidth;
        protected Boolean oWrapText;
        protected Boolean oAutoScaleHeight;
        protected Boolean oMouseOverGradient = false;
        /// <summary>
        /// Upper bound for the height that UpdateSize computes; 0 or less means no bound.
        /// </summary>
        protected Int32 oAutoScaleHeightMaxSize = 0;

        protected Boolean oHighlight;
        protected Boolean oReadOnly;
        protected Font oMouseOverFont;
        protected Image oImage;
        protected Int32 oTimeToPopup;

        public SITextElement(Canvas parent)
            : base(parent)
        {
            // Starts one line high with zero width: the font height plus vertical padding on both
            // sides, e.g. a font height of 13 gives 13 + 2 * 2 = 17.
            this.oFont = Prism.Runtime.Common.Drawing.DrawingConstants.DefaultFont;
            this.oMouseOverForeColor = this.oForeColor = Color.Black;
            this.oText = String.Empty;            
            IsMeasuringOnTextChanged = true;
            this.oSize = new Size(0, this.oFont.Height + this.oVertiPadding * 2);
            // Alpha 0 colors make DrawObjectBody skip the background fill until a visible color is
            // assigned.
            this.oBackColor = this.oMouseOverBackColor = this.oFocusedBackColor = Color.FromArgb(0, 0, 0, 0);
            this.oBorderPen = this.oMouseOverPen = null;
            this.AllowFocus = false;

            // Going through the RightToLeft override on the next line calls UpdateStringFormat,
            // which replaces this format with one that also measures trailing spaces; UpdateSize
            // is not reached there because the text is still empty.
            this.oStringFormat = new StringFormat(StringFormatFlags.NoWrap);
            this.RightToLeft = System.Windows.Forms.RightToLeft.Inherit;

            PreCalcGraphicsPath();
        }

        /// <summary>
        /// When false, the text is not measured again and the size is left unchanged.
        /// </summary>
        public bool IsMeasuringOnTextChanged { get; set; }

        /// <summary>
        /// AutoScale is switched on before Text is assigned so that the measurement the Text setter
        /// triggers also sets the width to fit the text.
        /// </summary>
        public SITextElement(Canvas parent, String text) : this(parent)
        {
            this.oAutoScale = true;
            this.Text = text;
        }

        public bool MouseOverGradient
        {
            get { return oMouseOverGradient; }
            set { oMouseOverGradient = value; }
        }
        public Image Image
        {
            get { return oImage; }
            set { oImage = value; }
        }
        
        /// <summary>
        /// Only affects later Text assignments; text already stored is not cut again.
        /// </summary>
        public Int32 MaxWidth
        {
            get { return this.oMaxWidth; }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentException("Natural numbers only!");
                }
                this.oMaxWidth = value;
            }
        }

        public Boolean IsHorizontallyCentered
        {
            get { return this.oIsHorizontallyCenterd; }
            set
            {
                this.oIsHorizontallyCenterd = value;
                UpdateStringFormat();
            }
        }

        /// <summary>
        /// Rebuilds the font through the Font setter so the height is recomputed; switching off
        /// Bold uses the name-and-size constructor, which yields Regular, so other styles such as
        /// Italic are dropped as well.
        /// </summary>
        public Boolean Bold
        {
            get { return this.oFont.Bold; }
            set
            {
                if (value)
                {
                    if (!this.oFont.Bold)
                    {
                        this.Font = new Font(this.oFont.Name, this.oFont.Size, FontStyle.Bold);
                    }
                }
                else
                {
                    if (this.oFont.Bold)
                    {
                        this.Font = new Font(this.oFont.Name, this.oFont.Size);
                    }
                }
            }
        }

        public Boolean ReadOnly
        {
            get { return this.oReadOnly; }
            set
            {
                this.oReadOnly = value;
            }
        }

        public Boolean Highlight
        {
            get { return this.oHighlight; }
            set
            {
                this.oHighlight = value;
            }
        }

        public Boolean WrapText
        {
            get { return this.oWrapText; }
            set
            {
                this.oWrapText = value;
                UpdateStringFormat();
            }
        }

        /// <summary>
        /// AutoScale
        /// </summary>
        public Boolean AutoScale
        {
            // Turning AutoScale on reuses the width from the last measurement without measuring
            // again; turning it off leaves the current width as it is.
            get { return this.oAutoScale; }
            set
            {
                this.oAutoScale = value;
                if (this.oAutoScale)
                {
                    this.oSize.Width = this.oTextWidth + 2 * this.oHorizPadding;
                    PreCalcGraphicsPath();
                }
            }
        }

        /// <summary>
        /// True only when the text width is strictly less than the whole width, padding included.
        /// </summary>
        public Boolean IsTextFitWidth
        {
            get { return this.oTextWidth < this.oSize.Width; }
        }

        public Color ForeColor
        {
            get { return this.oForeColor; }
            set
            {
                this.oForeColor = value;
            }
        }

        public Color MouseOverForeColor
        {
            get { return this.oMouseOverForeColor; }
            set
            {
                this.oMouseOverForeColor = value;
            }
        }

        /// <summary>
        /// The height is reset straight away from the new font's line height, even for empty text;
        /// the full measurement runs only when there is text.
        /// </summary>
        public virtual Font Font
        {
            get { return this.oFont; }
            set
            {
                this.oFont = value;
                this.oSize = new Size(this.oSize.Width, this.oFont.Height + this.oVertiPadding * 2);
                if (this.oText != null && !this.oText.Equals(String.Empty))
                {
                    UpdateSize();
                }
            }
        }


        public virtual FontStyle FontStyle
        {
            get { return this.oFont.Style; }
            set { this.Font = new Font(this.oFont.Name, this.oFont.Size, value); }
        }

        public virtual Font MouseOverFont
        {
            get { return this.oMouseOverFont; }
            set
            {
                this.oMouseOverFont = value;
            }
        }

        /// <summary>
        /// Without wrapping the requested height is ignored and the current single-line height is
        /// kept, so only the width can be set from outside; with wrapping both values are used.
        /// </summary>
        public override Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                int height = !this.oWrapText ? this.oSize.Height : value.Height;
                base.Size = new Size(value.Width, height);
                
                if (this.oText != null && !this.oText.Equals(String.Empty))
                {
                    UpdateSize();
                }
            }
        }

        public override Int32 Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                // Sets the width before measuring, so with AutoScaleHeight on and AutoScale off
                // the new width becomes the wrapping width used by UpdateSize.
                base.Width = value;
                if (this.oText != null && !this.oText.Equals(String.Empty))
                {
                    UpdateSize();
                }
            }
        }

        public String Text
        {
            get { return this.oText; }
            // Null is stored as an empty string, so the other members never have to handle a null
            // text; UpdateSize runs before TextChanged, so handlers already see the new size.
            set
            {
                if (value == null)
                {
                    this.oText = String.Empty;
                }
                else if (value.Length > this.oMaxWidth)
                {
                    this.oText = value.Substring(0, this.oMaxWidth) + "...";
                }
                else
                {
                    this.oText = value;
                }
                UpdateSize();
                if (this.TextChanged != null)
                {
                    this.TextChanged(this, EventArgs.Empty);
                }
            }
        }
        
        public Int32 TextWidth
        {
            get { return this.oTextWidth; }
        }

        public override RightToLeft RightToLeft
        {
            get { return base.RightToLeft; }
            set
            {
                base.RightToLeft = value;
                UpdateStringFormat();
                if (this.oText != null && !this.oText.Equals(String.Empty))
                {
                    UpdateSize();
                }
            }
        }

        public Int32 HorizontalPadding
        {
            get { return this.oHorizPadding; }
            set
            {
                this.oHorizPadding = value;
                if (this.oText != null && !this.oText.Equals(String.Empty))
                {
                    UpdateSize();
                }
            }
        }

        /// <summary>
        /// Unlike the other padding setter this always measures again, even for empty text, where
        /// UpdateSize measures "Bj" instead.
        /// </summary>
        public Int32 VerticalPadding
        {
            get { return this.oVertiPadding; }
            set
            {
                this.oVertiPadding = value;
                UpdateSize();
            }
        }

        public Int32 AutoScaleHeightMaxSize
        {
            get { return this.oAutoScaleHeightMaxSize; }
            set
            {
                oAutoScaleHeightMaxSize = value;
                if (this.oText != null && !this.oText.Equals(String.Empty))
                {
                    UpdateSize();
                }
            }
        }

        public Boolean AutoScaleHeight
        {
            get { return this.oAutoScaleHeight; }
            set
            {
                this.oAutoScaleHeight = value;
                if (this.oText != null && !this.oText.Equals(String.Empty))
                {
                    UpdateSize();
                }
            }
        }

        #region Methods

        /// <summary>
        /// Builds a new format each time from the current center, wrap and direction flags; NoWrap
        /// is set only when wrapping is off.
        /// </summary>
        private void UpdateStringFormat()
        {
            this.oStringFormat = new StringFormat();
            this.oStringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            if (this.IsHorizontallyCentered)
            {
                this.oStringFormat.Alignment = StringAlignment.Center;
            }
            if (!this.oWrapText)
            {
                this.oStringFormat.FormatFlags |= StringFormatFlags.NoWrap;
            }
            if (base.IsRightToLeft())
            {
                this.oStringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }
        }

        /// <summary>
        /// Spans from the local origin across the measured text plus horizontal padding over the
        /// full height, so on an element wider than its text the empty area to the right is not
        /// part of it.
        /// </summary>
        private Rectangle TextRectangle
        {
            get
            {
                var rec = new Rectangle(0, 0, this.oTextWidth + this.oHorizPadding * 2, this.Height);
                return rec;
            }
        }

        /// <summary>
        /// Measures the current text and applies the result; returns without doing anything while
        /// IsMeasuringOnTextChanged is false, which also cancels the font, padding and size
        /// triggers.
        /// </summary>
        private void UpdateSize()
        {
            if (!IsMeasuringOnTextChanged)
            {
                return;
            }

            SizeF size = Size.Empty;
            Size originalSize = this.Size;
            // The bitmap only supplies a Graphics to measure with; nothing is drawn onto it.
            using (var bitmap = new Bitmap(1000, 80))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    // With AutoScaleHeight on and AutoScale off the text is measured against the
                    // current width, so wrapped lines add to the height; in every other case the
                    // layout size 0,0 sets no limit and the text is measured as laid out without a
                    // width constraint. An empty text is measured as "Bj" so it still gets a full
                    // line height.
                    if (AutoScaleHeight && !AutoScale)
                    {
                        size = graphics.MeasureString(this.oText == String.Empty ? "Bj" : this.oText, this.oFont, this.Width, this.oStringFormat);
                    }
                    else
                    {
                        size = graphics.MeasureString(this.oText == String.Empty ? "Bj" : this.oText, this.oFont, new SizeF(0, 0), this.oStringFormat);
                    }
                    this.oTextWidth = (Int32)Math.Ceiling(size.Width);
                }
            }
            // The height follows the measurement without wrapping, or with wrapping when
            // AutoScaleHeight is on; a wrapping element without AutoScaleHeight keeps its height.
            // E.g. a measured height of 15.3 gives 16 + 2 * 2 = 20, cut to AutoScaleHeightMaxSize
            // when that is positive.
            if (!this.oWrapText || this.oWrapText && AutoScaleHeight)
            {
                this.oSize.Height = (Int32)Math.Ceiling(size.Height) + 2 * this.oVertiPadding;
                if (this.AutoScaleHeightMaxSize > 0)
                {
                    this.oSize.Height = Math.Min(this.AutoScaleHeightMaxSize, this.oSize.Height);
                }
            }
            // Without AutoScale the width stays as it is and only the path and the change
            // notification are brought up to date.
            if (!this.oAutoScale)
            {
                PreCalcGraphicsPath();
                if (!originalSize.Equals(this.Size))
                {
                    OnSizeChanged(new SizeChangedEventArgs(originalSize, this.Size));
                }
                return;
            }
            // Writes base.Width rather than this.Width, because the override would call UpdateSize
            // again. E.g. a text width of 37.2 is rounded up to 38 and with padding 2 gives a
            // width of 42.
            base.Width = this.oTextWidth + 2 * this.oHorizPadding;
            PreCalcGraphicsPath();
            if (!originalSize.Equals(this.Size))
            {
                OnSizeChanged(new SizeChangedEventArgs(originalSize, this.Size));
            }
        }
        #endregion

        #region Events

        public event MouseEventHandler MouseDownOnText;
        public event EventHandler MouseClickOnText;
        public event EventHandler TextChanged;

        #endregion
        #region Drawing

        /// <summary>
        /// Always reports false; the setter discards the value.
        /// </summary>
        public override Boolean UseImageCaching
        {
            get
            {
                return false;
            }

            set
            {
                
            }
        }

        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
            // The mouse-over pen is used only when the element is editable and enabled, the mouse
            // is over it, the pen exists, and either no mouse button is held or this element took
            // the last mouse down; otherwise the normal border pen is drawn if there is one.
            if (this.ReadOnly || !this.Enabled || !this.MouseOver || this.oMouseOverPen == null || (Control.MouseButtons != MouseButtons.None && !Control.MouseButtons.Equals(MouseButtons.None) && (object)this.oCanvas.LastMouseDownElement != (object)this))
            {
                if (this.oBorderPen != null)
                {
                    eg.Graphics.DrawPath(this.oBorderPen, GraphicsPath);
                    return;
                }
                return;
            }
            eg.Graphics.DrawPath(this.oMouseOverPen, GraphicsPath);
        }

        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            base.OnMouseDownOnGE(e);
            // The event coordinates are checked against TextRectangle, which starts at 0,0, so
            // only presses on the measured text area raise MouseDownOnText.
            if (this.MouseDownOnText != null && this.TextRectangle.Contains(e.X, e.Y))
            {
                this.MouseDownOnText(this, e);
            }
        }

        protected override void OnMouseClickOnGE(MouseEventArgs e)
        {
            base.OnMouseClickOnGE(e);
            // Uses the cursor position at the moment of the click, converted from screen to canvas
            // client, then to absolute canvas and then to element-local coordinates, rather than
            // coordinates from the event arguments.
            var lastMouseDownPoint = CanvasToLocalCoordinate(this.Canvas.ConvertAbsoluteToCanvas(this.Canvas.PointToClient(Cursor.Position)));
            if (this.MouseClickOnText != null && this.TextRectangle.Contains(lastMouseDownPoint.X, lastMouseDownPoint.Y))
            {
                this.MouseClickOnText(this, EventArgs.Empty);
            }
        }

        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            Color bkColor = this.oBackColor;
            // The mouse-over background replaces the normal one only on editable elements and only
            // when it is not fully transparent.
            if (this.oMouseOver && !this.oReadOnly && this.oMouseOverBackColor.A > 0)
            {
                bkColor = MouseOverBackColor;
            }
            if (bkColor.A > 0)
            {
                eg.Graphics.FillPath(CBrushes.GetSolidBrush(bkColor), this.oGraphicsPath);
            }
            if (this.MouseOver && this.MouseOverGradient)
            {
                CommonDrawingFunctions.FillGroupHighlightPathOffice2007(eg.Graphics, this.oGraphicsPath);
            }
            // The text area is the local rectangle inset by the padding on every side, the same
            // space that UpdateSize reserves around the measured text.
            var textRect = this.LocalRectangle;
            textRect.X += this.oHorizPadding;
            textRect.Y += this.oVertiPadding;
            textRect.Height -= 2 * this.oVertiPadding;
            textRect.Width -= 2 * this.oHorizPadding;
            // Mouse-over color applies only with Highlight on, enabled and editable; a disabled
            // element always uses the dark system color whatever the other settings.
            Color textColor = this.oMouseOver && this.oHighlight && Enabled && !this.oReadOnly ? this.oMouseOverForeColor : Enabled ? this.oForeColor : CColors.ControlDarkDark;
            eg.SaveSettings();
            eg.Graphics.SmoothingMode = SmoothingMode.None;
            eg.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            Font font = this.oMouseOver && this.oMouseOverFont != null && Enabled ? this.oMouseOverFont : this.oFont;
            SolidBrush textBrush = CBrushes.GetSolidBrush(textColor);
            Region preReg = eg.Graphics.Clip;
            // Clipping to the inset rectangle keeps text that is longer than the element out of
            // the padding and out of neighbouring elements.
            eg.Graphics.SetClip(textRect, CombineMode.Intersect);
            // Wrapped text is laid out inside the rectangle so it breaks at its width; otherwise
            // it is drawn from the top-left point, limited only by the clip.
            if (this.WrapText)
            {
                eg.Graphics.DrawString(this.oText, font, textBrush, textRect, this.oStringFormat);
            }
            else
            {
                eg.Graphics.DrawString(this.oText, font, textBrush, textRect.Location, this.oStringFormat);
            }
            // The earlier clip is restored before the image is drawn, so the image is not cut to
            // the text rectangle.
            eg.Graphics.SetClip(preReg, CombineMode.Replace);
            if (this.Image != null)
            {
                // Placed 2 pixels from the left and centered vertically, e.g. a height of 20 and
                // an image height of 16 give y = (20 - 16) / 2 = 2; it is drawn after the text, on
                // top of it.
                var imageRectangle = new Rectangle(new Point(2, (this.Height - this.Image.Height) / 2), this.Image.Size);
                eg.Graphics.DrawImage(this.Image,
                                      imageRectangle,
                                      0,
                                      0,
                                      this.Image.Width,
                                      this.Image.Height,
                                      GraphicsUnit.Pixel);
            }
            eg.RestoreSettings();
        }

        #endregion

        /// <summary>
        /// Disposes the previous path before replacing it, then caches the bounds of the new
        /// rectangle path, which covers the whole local rectangle including padding.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if (this.oGraphicsPath != null)
            {
                this.oGraphicsPath.Dispose();
            }
            this.oGraphicsPath = new GraphicsPath();
            this.oGraphicsPath.AddRectangle(this.LocalRectangle);
            this.oPathBounds = this.oGraphicsPath.GetBounds();
        }
    }
}
