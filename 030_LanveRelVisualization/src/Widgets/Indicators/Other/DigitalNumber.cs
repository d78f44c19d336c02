/*
 * Draws a single value as text on a rounded, gradient-filled board and exposes it through the
 * indicator interface. The constructor builds the board, a highlight strip and the text element.
 * TextValues then sets the shown text and calls UpdateView, which rebuilds the element list and
 * adds or removes two selection handles according to SelectedElements. Text position is recomputed
 * through CenterText, which reads the current horizontal alignment and feeds it back into
 * AlignText, so resizing in SetBoundsCore keeps the text anchored. The color, border and font
 * setters write into the named styles or the text appearance and then repaint through
 * RepaintIndicator.
 */
namespace LanveRel.Visualization.Widgets.Indicators.Other
{
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.ComponentModel;

	using LanveRel.Visualization.Canvas;
	using LanveRel.Visualization.Canvas.Themes;
	using LanveRel.Visualization.Widgets;
	using LanveRel.Visualization.Widgets.IndicatorInterfaces;
	using LanveRel.Visualization.Widgets.CommonElements;

	using Prodige.Drawing;
	using Prodige.Drawing.Styles;

    using Prism.Runtime.AES.IntelliTheme;
    using Prism.Runtime.Common.Drawing;
    
    public class DigitalNumber : VGPictureBase, IIndicator
    {
        /// <summary>
        /// Holds the first element of the last Values assignment and is read only by the Values
        /// getter.
        /// </summary>
        private double oValue;
        private string oTextValue;
        private float oMinScale, oMaxScale;

        #region Private Fields

        private bool oOnSerialization;
        /// <summary>
        /// True from construction until the first SetBoundsCore call that changes the bounds; that
        /// call applies the size-based text stroke rule once and clears this flag.
        /// </summary>
        private bool oOnLoad;

        /// <summary>
        /// BackBoard and HighLight draw through the named styles set up in InitializeComponent, and
        /// BackBoard's bounds drive the placement of the text and the selection handles.
        /// </summary>
        private Prodige.Drawing.Rectangle BackBoard;
        private Prodige.Drawing.Rectangle HighLight;
        private Group BackGroup;
        private PointText ValueText;


        public DigitalNumber()
        {
            InitializeComponent();
            oMinScale = 0;
            oMaxScale = 100;
            // An empty array sets the stored value to 0. TextValues then shows "0" and runs
            // UpdateView before the text is moved.
            Values = new double[] { };
            TextValues = new string[] { "0" };
            // Centers the text on the board, replacing the position set in InitializeComponent:
            // with the 159 by 61 board this gives (79.5, 30.5).
            ValueText.Location = new Vector(BackBoard.Width / 2f, BackBoard.Height / 2f);

            // Lets the first real resize in SetBoundsCore apply the stroke rule for the initial
            // font size.
            oOnLoad = true;

        }

        /// <summary>
        /// Builds the board, the highlight and the text, and registers the two styles they refer to
        /// by name. "HeaderBackColorEnabled" is also looked up by that string in BackColor,
        /// BorderColor and ShowBackHighlight, so the names must stay in step. The setup is
        /// bracketed by ISupportInitialize.BeginInit and EndInit as one batch.
        /// </summary>
        private void InitializeComponent()
        {
            TextAppearance textAppearance = new TextAppearance(Color.FromArgb(255, 255, 255));
            Stroke stroke = new Stroke(new SolidFill(107f / 255f));
            LinearGradientFill linearGradientFill = new LinearGradientFill();
            LinearGradientFill linearGradientFill2 = new LinearGradientFill();
            
            BackBoard = new Prodige.Drawing.Rectangle();
            HighLight = new Prodige.Drawing.Rectangle();
            BackGroup = new Group();
            ValueText = new PointText();
            ((ISupportInitialize)this).BeginInit();

            BackBoard.CornerRadii = new Radii(2f, 2f);
            BackBoard.Location = new Vector(0f, 0f);
            BackBoard.Size = new FSize(159f, 61f);
            BackBoard.Style = "HeaderBackColorEnabled";

            HighLight.CornerRadii = new Radii(4f, 0f);
            HighLight.DrawAction = (Prodige.Drawing.ShapeDrawAction)(Prodige.Drawing.ShapeDrawAction.Fill);
            HighLight.Location = new Vector(0f, 0f);
            HighLight.Size = new FSize(159f, 29.99999f);
            HighLight.Style = "HeaderBackColor";

            BackGroup.Elements.AddRange(new Element[]
			{
				this.BackBoard,
				this.HighLight
			});
            ValueText.Location = new Vector(83.05917f, 29.7232f);
            ValueText.Text = "15.56";
            textAppearance.FaceName = "Microsoft Sans Serif";
            textAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance.Size = 14f;
            textAppearance.Stroke = new Stroke(new SolidFill(209f / 255f));
            textAppearance.StrokeVisible = false;
            ValueText.TextAppearance = textAppearance;
            Elements.AddRange(new Element[]
			{
				this.BackGroup,
				this.ValueText
			});
            stroke.Alignment = PenAlignment.Inset;
            linearGradientFill.BlendFactors.AddRange(new BlendFactor[]
			{
				new BlendFactor(0f, 0.65f),
				new BlendFactor(1f, 1f)
			});
            linearGradientFill.EndColor = Color.FromArgb(0x2d, 140, 191);
            linearGradientFill.StartColor = Color.White;
            linearGradientFill2.Angle = 90f;
            linearGradientFill2.BlendFactors.AddRange(new BlendFactor[]
			{
				new BlendFactor(0f, 0f),
				new BlendFactor(0.48f, 0f),
				new BlendFactor(0.889f, 0.359f),
				new BlendFactor(0.96f, 0.915f),
				new BlendFactor(1f, 0f)
			});
            linearGradientFill2.EndColor = Color.FromArgb(0x36, 0xff, 0xff, 0xff);
            linearGradientFill2.EndOpacity = 0.2117647f;
            linearGradientFill2.StartColor = Color.FromArgb(0x7e, 0xff, 0xff, 0xff);
            linearGradientFill2.StartOpacity = 0.4941176f;
            Styles.Add(new Prodige.Drawing.Styles.Style("HeaderBackColorEnabled", stroke, linearGradientFill, null, null));
            Styles.Add(new Prodige.Drawing.Styles.Style("HeaderBackColor", (Prodige.Drawing.Styles.Stroke)null, linearGradientFill2, null, null));
            ((ISupportInitialize)this).EndInit();



        } 

        #endregion

        /// <summary>
        /// Rebuilds the top-level element list directly as the board, the highlight and the text,
        /// so BackGroup from InitializeComponent is no longer in it. The Clear also drops any
        /// earlier selection handles.
        /// </summary>
        public void UpdateView()
        {
            Elements.Clear();
            Elements.AddRange(new Element[]
			{
				this.BackBoard,
				this.HighLight,
				this.ValueText 
			});

            // When Background is selected, two SelectRectangles tagged "ItemSelection" are added
            // at the vertical middle of the board's left and right edges, each pulled 2 units
            // inward. SetBoundsCore and ClearSelections find them by their type and this tag.
            if ((oSelectedElements & Widgets.SelectedElements.Background) != 0)
            {
                SelectRectangle rr = new SelectRectangle();
                rr.Location = new Vector(BackBoard.Left - rr.Width / 2f + 2, BackBoard.Top + BackBoard.Height / 2f - rr.Height / 2f);
                rr.Visible = true;
                rr.Tag = "ItemSelection";
                Elements.Add(rr);

                rr = new SelectRectangle();
                rr.Location = new Vector(BackBoard.Right - rr.Width / 2f - 2, BackBoard.Top + BackBoard.Height / 2f - rr.Height / 2f);
                rr.Tag = "ItemSelection";

                rr.Visible = true;
                Elements.Add(rr);
            }
            else
            {
                // Otherwise any tagged handles still present are collected first and then
                // detached, so Elements is not changed while it is being walked.
                ElementCollection elemes = new ElementCollection();
                for (int i = 0; i < Elements.Count; i++)
                {
                    if (Elements[i] is SelectRectangle && Elements[i].Tag.ToString() == "ItemSelection")
                        elemes.Add(Elements[i]);
                }

                while (elemes.Count > 0)
                {
                    elemes[0].RemoveFromParent();
                    elemes.Remove(elemes[0]);
                }
            }

            // Re-applies the current horizontal alignment so the text position matches the board.
            CenterText();
        }

     

        /// <summary>
        /// Decreases the text size.
        /// </summary>
        private void DecreaseTextSize()
        { 
        }

        /// <summary>
        /// Centers the text.
        /// </summary>
        private void CenterText()
        {
            // Maps the stored StringAlignment back to the TextAlignment that produces it (Far
            // comes from Left, Near from Right) and assigns it to AlignText, whose setter
            // recomputes ValueText's location for the current size. Any other alignment leaves the
            // text where it is.
            StringAlignment oStringAlignment = ValueText.TextAppearance.HorizontalAlignment;
            switch (oStringAlignment)
            {
                case StringAlignment.Far:
                    this.AlignText = Prism.Runtime.Base.TextAlignment.Left;
                    break;
                case StringAlignment.Near:
                    this.AlignText = Prism.Runtime.Base.TextAlignment.Right;
                    break;
                case StringAlignment.Center:
                    this.AlignText = Prism.Runtime.Base.TextAlignment.Center;
                    break;
                default: break;
            }
        }

		/// <summary>
		/// Left anchors the text at x = 0 and Right at x = BackBoard.Width, both with RightToLeft
		/// set, while Center places it at half the picture's width and height. The getter inverts
		/// the same mapping and reports Center for any other alignment.
		/// </summary>
		public Prism.Runtime.Base.TextAlignment AlignText
        {
            get
            {
                StringAlignment oStringAlignment = ValueText.TextAppearance.HorizontalAlignment;
                switch (oStringAlignment)
                {
                    case StringAlignment.Far:
						return Prism.Runtime.Base.TextAlignment.Left;
                    case StringAlignment.Near:
						return Prism.Runtime.Base.TextAlignment.Right;
                    case StringAlignment.Center:
                        return Prism.Runtime.Base.TextAlignment.Center;
                    default:
						return Prism.Runtime.Base.TextAlignment.Center;
                }
            }
            set
            {
                float width = BackBoard.Width;
                ValueText.TextAppearance.VerticalAlignment = StringAlignment.Center;
				switch (value)
                {
                    //LEFT
					case  Prism.Runtime.Base.TextAlignment.Left:
                        ValueText.TextAppearance.RightToLeft = true;
                        ValueText.TransformationReference = new TransformationReference(TransformationReferenceType.LocalOutsideParent);
                        ValueText.Location = new Vector(0f, base.Height / 2f);
                        ValueText.TextAppearance.HorizontalAlignment = StringAlignment.Far;
                        break;
                    //RIGHT
					case Prism.Runtime.Base.TextAlignment.Right:
                        ValueText.TextAppearance.RightToLeft = true;
                        ValueText.TransformationReference = new TransformationReference(TransformationReferenceType.LocalOutsideParent);
                        ValueText.Location = new Vector(width, base.Height / 2f);
                        ValueText.TextAppearance.HorizontalAlignment = StringAlignment.Near;
                        break;
                    //CENTER
					case  Prism.Runtime.Base.TextAlignment.Center:
                    {
                        ValueText.TextAppearance.RightToLeft = false;
                        ValueText.Location = new Vector(base.Width / 2f, base.Height / 2f);
                        ValueText.TextAppearance.HorizontalAlignment = StringAlignment.Center;
                        break;
                    }
                }

                Invalidate();
            }
        }

        public bool ShowBackHighlight
        {
            get { return oShowBackHighlight; }
            set
            {
                oShowBackHighlight = value;
                // If the board fill is fully transparent, the highlight stays hidden whatever
                // value is given, though the requested value is still stored.
                if (((Prodige.Drawing.Styles.LinearGradientFill)base.Styles["HeaderBackColorEnabled"].Fill).Opacity == 0)
                {
                    this.HighLight.Visible = false;
                }
                else
                {
                    this.HighLight.Visible = value;
                }
            }
        }

        public bool ErrorState
        {
            get
            {
                return false;
            }
            set
            {
                // Hides the value text while in error state and shows it again when the state is
                // cleared.
                this.oErrorState = value;
                if (value == true)
                {
                    this.ValueText.Visible = false;
                }
                else
                {
                    this.ValueText.Visible = true;
                }
            }
        }

        private bool oShowBackHighlight = true;
        private bool oErrorState = false;
        private SelectedElements oSelectedElements;

        public SelectedElements SelectedElements
        {
            get
            {
                return oSelectedElements;
            }
            set
            {
                oSelectedElements = value;
            }
        }

        public virtual void SetThemeSelectionColor(ItemSelectionDefinition itemSelectionDefinition)
        {
        }


        #region IIndicator Elements
        public virtual Color IndicatorFontColor
        {
            get
            {
                return ValueText.TextAppearance.Color;
            }
            set
            {
                ValueText.TextAppearance.Color = value;
                this.RepaintIndicator();
            }
        }

        [DefaultValue(false)]
        public bool OnSerialization
        {
            get { return this.oOnSerialization; }
            set
            {
                this.oOnSerialization = value;
            }
        }

        /// <summary>
        /// Clears the current selection, then hit-tests the point. On any hit, both Background and
        /// Text are marked selected and true is returned. The handles themselves are only rebuilt
        /// later by UpdateView, which reads SelectedElements.
        /// </summary>
        public bool OnMouseUp(int x, int y)
        {
            ClearSelections();

            Prodige.Drawing.ElementCollection selectedElements = new Prodige.Drawing.ElementCollection();
            bool res = base.HitTest(new Vector(x, y), selectedElements);
            if (res)
            {
                for (int i = 0; i < selectedElements.Count; i++)
                {
                    SelectedElements = SelectedElements.Background | SelectedElements.Text;
                    return true;
                }
            }

            return false;
        }

        public virtual Font IndicatorFont
        {
            get
            {
                // Builds a new Font from the text appearance on each call, so the caller owns it
                // and should dispose it.
                return new Font(ValueText.TextAppearance.FaceName, ValueText.TextAppearance.Size, ValueText.TextAppearance.FontStyle);
            }
            set
            {
                ValueText.TextAppearance.FontStyle = value.Style;
                ValueText.TextAppearance.FaceName = value.FontFamily.Name;
                // Text of size 56 or more gets its outline stroke. SetBoundsCore applies the same
                // threshold once after construction.
                if (value.Size >= 56)
                {
                    ValueText.TextAppearance.StrokeVisible = true;
                }
                else
                {
                    ValueText.TextAppearance.StrokeVisible = false;
                }

                ValueText.TextAppearance.Size = value.Size;

                this.RepaintIndicator();
            }
        }

        public string Caption
        {
            get
            {
                return ValueText.Text;
            }
        }

        public void ClearSelections()
        {
            // Resets SelectedElements to None and removes the tagged handles. They are collected
            // first so that Elements is not modified during the scan.
            this.oSelectedElements = Widgets.SelectedElements.None;
            ElementCollection selectedElements = new ElementCollection();
            
            for (int i = 0; i < Elements.Count; i++)
            {
                if (Elements[i] is SelectRectangle && Elements[i].Tag.ToString() == "ItemSelection")
                    selectedElements.Add(Elements[i]);
            }

            for (int i = 0; i < selectedElements.Count; i++)
            {
                Elements.Remove(selectedElements[i]);
            }
        }

        public string Name
        {
            get { return null; }
        }

        public IIndicatorElement[] IndicatorElements
        {
            get { return new IIndicatorElement[0]; }
        }

        #endregion

        #region IIndicator Members



        public string[] TextValues
        {
            set
            {
                // Only the first entry is used. An empty array throws IndexOutOfRangeException
                // before any state changes.
                this.oTextValue = value[0];
                ValueText.Text = value[0];
                UpdateView();
            }
        }

        public double[] Values
        {
            get
            {
                return new double[] { this.oValue };
            }
            set
            {
                // A null array is ignored and keeps the previous value, and an empty one resets
                // the value to 0. Otherwise only the first entry is kept: {3.5, 7} stores 3.5.
                if (value != null)
                {
                    if (value.Length > 0)
                    {
                        oValue = value[0];
                    }
                    else
                    {
                        oValue = 0;
                    }
                }
            }
        }


        public void SetThemeType(ThemeType theme)
        {
        }

        public float MinScale
        {
            get
            {
                return this.oMinScale;
            }
            set
            {
                this.oMinScale = value;
                UpdateView();
            }
        }

        public float MaxScale
        {
            get
            {
                return this.oMaxScale;
            }
            set
            {
                this.oMaxScale = value;
                UpdateView();
            }
        }

        public bool LightIndicator
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool Animation
        {
            get
            {
                return false;
            }
            set
            { } // NA
        }
        public void RepaintIndicator()
        {
            // Does nothing when the picture is not attached to a canvas.
            Prodige.Drawing.Canvas myCanvas = base.GetCanvas();
            if (myCanvas != null)
            {
                (myCanvas as VGCanvasWrapper).VGPaint();
            }
        }
        #endregion

        #region Colors functions

        public void SetTheme(Prism.Runtime.AES.IntelliTheme.CustomThemeDefinition customDef)
        {
            // Border and fill colors always come from the definition. A white or blended theme
            // origin also applies the definition's font and font color; any other origin only
            // forces black text and keeps the current font.
            BorderColor = (customDef.Definitions[DigitalNumberDefenition.oBorder] as Prism.Runtime.AES.IntelliTheme.ThemeBorderDef).Color;
            BackColor = (customDef.Definitions[DigitalNumberDefenition.oFill] as Prism.Runtime.AES.IntelliTheme.ThemeColorDef).MainColor;
            if (Prism.Runtime.Common.Drawing.CColors.IsWhiteOrBlended(customDef.Theme.Origin))
            {
                IndicatorFont = (customDef.Definitions[DigitalNumberDefenition.oValuesFont] as Prism.Runtime.AES.IntelliTheme.ThemeFontDef).Font;
                IndicatorFontColor = (customDef.Definitions[DigitalNumberDefenition.oValuesFont] as Prism.Runtime.AES.IntelliTheme.ThemeFontDef).Color;
            }
            else
            {
                IndicatorFontColor = System.Drawing.Color.Black;
            }
             
        }

        public Color BorderColor
        {
            get { return base.Styles["HeaderBackColorEnabled"].Stroke.Color; }
            set
            {
                base.Styles["HeaderBackColorEnabled"].Stroke.Color = value;
                // Opacity follows the alpha channel, so A = 128 gives about 0.502 and a fully
                // transparent color gives 0.
                base.Styles["HeaderBackColorEnabled"].Stroke.Opacity = value.A / 255.0f;
                this.RepaintIndicator();
            }
        }
        public Color BackColor
        {
            get { return ((Prodige.Drawing.Styles.LinearGradientFill)base.Styles["HeaderBackColorEnabled"].Fill).EndColor; }
            set
            {
                ((Prodige.Drawing.Styles.LinearGradientFill)base.Styles["HeaderBackColorEnabled"].Fill).EndColor = value;
                ((Prodige.Drawing.Styles.LinearGradientFill)base.Styles["HeaderBackColorEnabled"].Fill).Opacity = value.A / 255.0f;
                // A fully transparent back color also hides the highlight strip, matching the
                // opacity check in ShowBackHighlight.
                if (value.A == 0)
                {
                    this.HighLight.Visible = false;
                }
                else
                {
                    this.HighLight.Visible = true;
                }
                this.RepaintIndicator();
            }
        }

        protected override bool SetBoundsCore(FRectangle bounds, BoundsChanges changes)
        {
            // Unchanged bounds only re-center the text and report that nothing changed.
            if (bounds == this.Bounds)
            {
                CenterText();
                return false;
            }
            // Scales every element except the text and the selection handles from the old bounds
            // to the new ones. The text keeps its size and is repositioned by CenterText, and the
            // handles are placed below.
            ScalingTranslation scalingTranslation = new ScalingTranslation(this.Bounds, bounds);

            foreach (Element oElem in Elements)
            {
                if (!(oElem is SelectRectangle || oElem == ValueText))
                    oElem.Bounds = (FRectangle)(oElem.Bounds * scalingTranslation);
            }

            // The first SelectRectangle found goes to the board's left edge and the next one to
            // its right edge, using the same offsets as UpdateView.
            bool leftPlaced = false;
            foreach (Element oElem in Elements)
            {
                if (leftPlaced && oElem is SelectRectangle)
                {
                    oElem.Location = new Vector(BackBoard.Right - oElem.Width / 2f - 2, BackBoard.Top + BackBoard.Height / 2f - oElem.Height / 2f);
                    break;
                }
                if (oElem is SelectRectangle)
                {
                    leftPlaced = true;
                    oElem.Location = new Vector(BackBoard.Left - oElem.Width / 2f + 2, BackBoard.Top + BackBoard.Height / 2f - oElem.Height / 2f);
                }
            }

            // Runs only on the first resize after construction, setting the text stroke from the
            // 56-point threshold.
            if (oOnLoad)
            {
                oOnLoad = false;
                DecreaseTextSize();
                if (ValueText.TextAppearance.Size >= 56)
                {
                    ValueText.TextAppearance.StrokeVisible = true;
                }
                else
                {
                    ValueText.TextAppearance.StrokeVisible = false;
                }


            }


            CenterText();

            return true;
        }
        #endregion



    }
}
