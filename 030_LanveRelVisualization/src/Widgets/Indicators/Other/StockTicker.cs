/*
 * Draws a one-line ticker: a gradient background with a name and a value, and a second box holding
 * the current value as a percentage of the comparator, shaded green or red by the value's sign.
 * Setting the value, comparator or name stores it and calls UpdateView, which rewrites all three
 * texts and picks the box style. The Values setter holds back the first of its two updates through
 * oShouldUpdate so the view is rebuilt once. Most other IIndicator members return fixed values and
 * ignore writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Base;
using LanveRel.Visualization.Canvas.Themes;

namespace LanveRel.Visualization.Widgets.Indicators.Other
{
    /// <summary>
    /// A ticker indicator that shows a name, a value and its ratio to a comparator value
    /// </summary>
    public class StockTicker : Prodige.Drawing.Picture, IIndicator
    {
        /// <summary>
        /// Last theme passed to SetThemeType.
        /// </summary>
        private ThemeType oThemeType;

        private Prodige.Drawing.Rectangle rectangle10;
        private PointText NameTextPoint;
        private PointText ValueTextPoint;
        private PointText PrecentileTextPoint;
        private Prodige.Drawing.Rectangle rectangle11;

        #region IIndicator Members
        /// <summary>
        /// When false, UpdateView does nothing; only the Values setter clears it, and it sets it
        /// back before its second assignment.
        /// </summary>
        private bool oShouldUpdate = true;

        private double oCurrentValue = 0;
        private double oComperatorValue = 0;
        private string oName;
        private bool oAnimate;
        private bool oShowBackHighlight = true;
        private bool oOnSerialization = false;

        private Color oBackColor;
        private Color oFontColor;
        private Font oValuesFont;
        private SelectedElements oSelectedElements;

        public StockTicker()
            : base()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Builds the five elements and registers the GreenFill and RedFill styles on the picture,
        /// so the style names assigned to rectangle11 here and in UpdateView refer to these
        /// gradients. rectangle11 starts just right of the 160.56-wide background.
        /// </summary>
        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.LinearGradientFill oStockTickerPositiveGradientFill = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Custom);
            Prodige.Drawing.Styles.RenderAppearance oStockTickerNameRenderAppearance = new Prodige.Drawing.Styles.RenderAppearance();
            Prodige.Drawing.Styles.TextAppearance oStockTickerNameTextAppearance = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            Prodige.Drawing.Styles.Stroke oStockTickerNameStroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0.572549F));
            Prodige.Drawing.Styles.RenderAppearance oStockTickerValueRenderAppearance = new Prodige.Drawing.Styles.RenderAppearance();
            Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0.572549F));
            Prodige.Drawing.Styles.RenderAppearance renderAppearance1 = new Prodige.Drawing.Styles.RenderAppearance();
            Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0.572549F));
            Prodige.Drawing.Styles.LinearGradientFill oStockTickerPositiveGreenFill = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Custom);
            Prodige.Drawing.Styles.LinearGradientFill oStockTickerPositiveRedFill = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Custom);
            this.rectangle10 = new Prodige.Drawing.Rectangle();
            this.NameTextPoint = new Prodige.Drawing.PointText();
            this.ValueTextPoint = new Prodige.Drawing.PointText();
            this.rectangle11 = new Prodige.Drawing.Rectangle();
            this.PrecentileTextPoint = new Prodige.Drawing.PointText();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // rectangle10
            // 
            this.rectangle10.CornerRadii = new Prodige.Drawing.Radii(1F, 1F);
            oStockTickerPositiveGradientFill.Angle = 90F;
            oStockTickerPositiveGradientFill.AngleType = Prodige.Drawing.Styles.GradientAngleType.Normalized;
            oStockTickerPositiveGradientFill.GammaCorrection = true;
            oStockTickerPositiveGradientFill.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))))),
            new Prodige.Drawing.Styles.GradientColor(0.265F, System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(106)))), ((int)(((byte)(136)))), ((int)(((byte)(164)))))),
            new Prodige.Drawing.Styles.GradientColor(0.513F, System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(49)))), ((int)(((byte)(84)))), ((int)(((byte)(114)))))),
            new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))))});
            oStockTickerPositiveGradientFill.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
            this.rectangle10.Fill = oStockTickerPositiveGradientFill;
            this.rectangle10.Location = new Prodige.Drawing.Vector(0F, 0F);
            this.rectangle10.Size = new Prodige.Drawing.FSize(160.5633F, 28.23044F);
            // 
            // NameTextPoint
            // 
            this.NameTextPoint.Location = new Prodige.Drawing.Vector(28.75047F, 15.0112F);
            oStockTickerNameRenderAppearance.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.GammaCorrected;
            oStockTickerNameRenderAppearance.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
            oStockTickerNameRenderAppearance.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.NameTextPoint.RenderAppearance = oStockTickerNameRenderAppearance;
            this.NameTextPoint.Text = "Name";
            oStockTickerNameTextAppearance.FaceName = "Tw Cen MT Condensed";
            oStockTickerNameTextAppearance.FontStyle = System.Drawing.FontStyle.Bold;
            oStockTickerNameTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            oStockTickerNameTextAppearance.Size = 12F;
            oStockTickerNameStroke.Width = 1F;
            oStockTickerNameTextAppearance.Stroke = oStockTickerNameStroke;
            oStockTickerNameTextAppearance.StrokeVisible = true;
            this.NameTextPoint.TextAppearance = oStockTickerNameTextAppearance;
            this.NameTextPoint.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.None);
            // 
            // ValueTextPoint
            // 
            this.ValueTextPoint.Location = new Prodige.Drawing.Vector(139.2552F, 15.0112F);
            oStockTickerValueRenderAppearance.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.GammaCorrected;
            oStockTickerValueRenderAppearance.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
            oStockTickerValueRenderAppearance.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.ValueTextPoint.RenderAppearance = oStockTickerValueRenderAppearance;
            this.ValueTextPoint.Text = "-15.4";
            textAppearance1.FaceName = "Tw Cen MT Condensed";
            textAppearance1.FontStyle = System.Drawing.FontStyle.Bold;
            textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance1.Size = 12F;
            stroke1.Width = 1F;
            textAppearance1.Stroke = stroke1;
            textAppearance1.StrokeVisible = true;
            this.ValueTextPoint.TextAppearance = textAppearance1;
            // 
            // rectangle11
            // 
            this.rectangle11.CornerRadii = new Prodige.Drawing.Radii(1F, 1F);
            this.rectangle11.Location = new Prodige.Drawing.Vector(160.8557F, 0F);
            this.rectangle11.Size = new Prodige.Drawing.FSize(58.39163F, 28.23044F);
            this.rectangle11.Style = "RedFill";
            this.rectangle11.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.None);
            // 
            // PrecentileTextPoint
            // 
            this.PrecentileTextPoint.Location = new Prodige.Drawing.Vector(189.7937F, 15.0112F);
            renderAppearance1.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.GammaCorrected;
            renderAppearance1.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
            renderAppearance1.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.PrecentileTextPoint.RenderAppearance = renderAppearance1;
            this.PrecentileTextPoint.Text = "- 0.23%";
            textAppearance2.FaceName = "Tw Cen MT Condensed";
            textAppearance2.FontStyle = System.Drawing.FontStyle.Bold;
            textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance2.Size = 12F;
            stroke2.Width = 1F;
            textAppearance2.Stroke = stroke2;
            textAppearance2.StrokeVisible = true;
            this.PrecentileTextPoint.TextAppearance = textAppearance2;
            // 
            // this
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.rectangle10,
            this.NameTextPoint,
            this.ValueTextPoint,
            this.rectangle11,
            this.PrecentileTextPoint});

            oStockTickerPositiveGreenFill.Angle = 90F;
            oStockTickerPositiveGreenFill.AngleType = Prodige.Drawing.Styles.GradientAngleType.Normalized;
            oStockTickerPositiveGreenFill.GammaCorrection = true;
            oStockTickerPositiveGreenFill.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))))),
            new Prodige.Drawing.Styles.GradientColor(0.265F, System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(140)))), ((int)(((byte)(175)))), ((int)(((byte)(143)))))),
            new Prodige.Drawing.Styles.GradientColor(0.513F, System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(97)))), ((int)(((byte)(131)))), ((int)(((byte)(100)))))),
            new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))))});
            oStockTickerPositiveGreenFill.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
            oStockTickerPositiveRedFill.Angle = 90F;
            oStockTickerPositiveRedFill.AngleType = Prodige.Drawing.Styles.GradientAngleType.Normalized;
            oStockTickerPositiveRedFill.GammaCorrection = true;
            oStockTickerPositiveRedFill.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))))),
            new Prodige.Drawing.Styles.GradientColor(0.265F, System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))))),
            new Prodige.Drawing.Styles.GradientColor(0.513F, System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))))),
            new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))))});
            oStockTickerPositiveRedFill.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
            Styles.Add(new Prodige.Drawing.Styles.Style("GreenFill", null, oStockTickerPositiveGreenFill, null, null));
            Styles.Add(new Prodige.Drawing.Styles.Style("RedFill", null, oStockTickerPositiveRedFill, null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        /// <summary>
        /// Each of these setters redraws immediately, so assigning current and comparator
        /// separately renders the percentage twice, the first time with the old comparator.
        /// </summary>
        public double CurrentValue
        {
            get { return oCurrentValue; }
            set { oCurrentValue = value; UpdateView(); }
        }

        public double ComperatorValue
        {
            get { return oComperatorValue; }
            set { oComperatorValue = value; UpdateView(); }
        }

        public string TickerName
        {
            get { return oName; }
            set { oName = value; UpdateView(); }
        }

        public bool OnMouseUp(int x, int y)
        {
            return false;
        }

        public void UpdateView()
        {
            if (oShouldUpdate)
            {
                // Ratio of current to comparator value, multiplied by 100 for the "%"
                // suffix: 15 over 60 shows "25%". A zero comparator gives Infinity, or NaN when
                // both are zero, rather than an exception.
                float oPre = (float)(oCurrentValue / oComperatorValue * 100d);
                PrecentileTextPoint.Text = oPre.ToString() + "%";
                ValueTextPoint.Text = oCurrentValue.ToString();
                // Zero counts as non-negative, so a value of 0 gets the green box.
                if (oCurrentValue >= 0d)
                {
        
                    rectangle11.Style = "GreenFill";
                }
                else
                {
                    rectangle11.Style = "RedFill";
                }
                this.NameTextPoint.Text = oName;
            }
        }

        #region IIndicator Members
        /// <summary>
        /// Alignment is always reported as centered; assigned values are discarded.
        /// </summary>
        public Prism.Runtime.Base.TextAlignment AlignText
        {
            get  { return TextAlignment.Center;} 
            set {  }
        }

        public bool ShowBackHighlight
        {
            get { return oShowBackHighlight; }
            set { oShowBackHighlight = value; }
        }

        public bool ErrorState
        {
            get { return false; }
            set {}
        }

        public string[] TextValues
        {
            set { }
        }
        #endregion
        #region IIndicator Members
        public virtual Color IndicatorFontColor
        {
            get { return Color.Empty; }
            set { }
        }

        public bool OnSerialization
        {
            get { return oOnSerialization; }
            set { oOnSerialization = value; }
        }

        public virtual Font IndicatorFont
        {
            get { return null; }
            set { }
        }

        public virtual void SetThemeSelectionColor(ItemSelectionDefinition itemSelectionDefinition) { }

        public void ClearSelections() { }
        #endregion
        #region IIndicator Members
        public void SetTheme(Prism.Runtime.AES.IntelliTheme.CustomThemeDefinition customDef) { }

        public virtual Color BorderColor
        {
            get { return Color.Empty; }
            set { }
        }

        public SelectedElements SelectedElements
        {
            get { return oSelectedElements; }
            set { oSelectedElements = value; }
        }

        public Color BackColor
        {
            get { return oBackColor; }
            set { oBackColor = value; }
        }

        public Color TextColor
        {
            get { return oFontColor; }
            set { oFontColor = value; }
        }

        public Font ValuesFont
        {
            get { return oValuesFont; }
            set { oValuesFont = value; }
        }

        public bool Animation
        {
            get { return oAnimate; }
            set { oAnimate = value; }
        }

        /// <summary>
        /// Caption, Name and TickerName all read and write the same field, so setting any of them
        /// changes the displayed name.
        /// </summary>
        public string Caption
        {
            get { return oName; }
            set { oName = value; UpdateView(); }
        }
        #endregion
        #region IIndicator Members
        public string Name
        {
            get { return oName; }
            set { oName = value; UpdateView(); }
        }

        public IIndicatorElement[] IndicatorElements
        {
            get { return null; }
        }

        public double[] Values
        {
            // Expects at least two entries: index 0 becomes the current value without redrawing,
            // then index 1 sets the comparator, whose setter redraws with both. The getter builds
            // a new array on each call, so changing it leaves the ticker unchanged.
            get { return new double[]{oCurrentValue, oComperatorValue};}
            set {oShouldUpdate = false; CurrentValue = value[0]; oShouldUpdate = true; ComperatorValue = value[1]; }
        }

        /// <summary>
        /// Sets both rectangles to a style named after the theme value; rectangle11 keeps that
        /// style only until the next UpdateView sets GreenFill or RedFill again.
        /// </summary>
        public void SetThemeType(ThemeType theme)
        {
            this.rectangle10.Style = theme.ToString();
            this.rectangle11.Style = theme.ToString();

            oThemeType = theme;
        }

        public float MinScale
        {
            get { return 0; }
            set { }
        }

        public float MaxScale
        {
            get { return 0; }
            set { }
        }

        public float MinRange
        {
            get { return 0; }
            set { }
        }

        public float MaxRange
        {
            get { return 0; }
            set { }
        }

        public bool LightIndicator
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Repaints only when the picture is attached to a canvas; otherwise the call does nothing.
        /// </summary>
        public void RepaintIndicator()
        {
            Prodige.Drawing.Canvas oCanvas = GetCanvas();

            if (oCanvas != null)
                ((oCanvas as VGCanvasWrapper) as VGCanvasWrapper).VGPaint();
        }
        #endregion
        #endregion
    }
}
