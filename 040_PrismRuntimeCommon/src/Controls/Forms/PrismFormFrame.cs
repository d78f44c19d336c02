/*
 * Draws a themed, resizable window frame on the Prodige.Drawing element tree: a bordered body, a
 * header band with gradient and hatch fills, a two-part separator, a close button, title and
 * subtitle text, and twelve decorative paths in three groups. The constructor builds the elements
 * and then applies the current theme colors and a DPI-based font scale. SetBoundsCore lays out the
 * header, separators and close button for a new size. Draw renders the whole tree once into a
 * cached bitmap and reuses it until a setter, a mouse trigger or SetSize clears the cache. The
 * hit-test methods map window coordinates to close, caption, client or border regions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Prodige.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing;
using Prodige.Drawing.Styles;
using static Prism.Runtime.Common.Controls.Forms.TopLevelFormPrism;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Reflection;
using Prism.Runtime.Base;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Win32;
using Rectangle = Prodige.Drawing.Rectangle;

namespace Prism.Runtime.Common.Controls.Forms
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PrismFormFrame : Prodige.Drawing.Picture, IPrismFormFrame
    {
        public enum Tab
        {
            Documents, Help, Samples
        }
        /// <summary>
        /// Black and NA share one color; any theme not listed falls to the default branch and gets
        /// plain black. The two header colors below follow the same rule.
        /// </summary>
        public static Color Color_FrameBorder
        {
            get
            {
                switch (ThemedColors.CurrentTheme)
                {
                    case ThemeColor.Black:
                    case ThemeColor.NA:
                        return Color.FromArgb(64, 64, 64);
                    case ThemeColor.Silver:
                        return Color.FromArgb(112, 112, 112);
                    case ThemeColor.Blue:
                        return Color.FromArgb(82, 88, 115);
                    default:
                        return Color.Black;
                }
            }
        }
        public static Color Color_HeaderTop
        {
            get
            {
                switch (ThemedColors.CurrentTheme)
                {
                    case ThemeColor.Black:
                    case ThemeColor.NA:
                        return Color.FromArgb(169, 169, 169);
                    case ThemeColor.Silver:
                        return Color.FromArgb(206, 206, 206);
                    case ThemeColor.Blue:
                        return Color.FromArgb(151, 168, 226);
                    default:
                        return Color.Black;
                }
            }
        }
        public static Color Color_HeaderBottom
        {
            get
            {
                switch (ThemedColors.CurrentTheme)
                {
                    case ThemeColor.Black:
                    case ThemeColor.NA:
                        return Color.FromArgb(105, 105, 105);
                    case ThemeColor.Silver:
                        return Color.FromArgb(154, 154, 154);
                    case ThemeColor.Blue:
                        return Color.FromArgb(95, 117, 161);
                    default:
                        return Color.Black;
                }
            }
        }

        #region PrismFormFrame()
        public PrismFormFrame()
        {
            // Must run first, because the lines below change the stroke, fill and style objects
            // that InitializeComponent creates.
            InitializeComponent();
            this._body.Stroke.Color = Color_FrameBorder;
            (this._body.Fill as SolidFill).Color = Color_HeaderBottom;
            // Looks up the "header" style added at the end of InitializeComponent and tints its
            // gradient with the theme colors at alpha 210, so the header stays partly translucent.
            var linear = this.Styles["header"].Fill as LinearGradientFill;
            linear.StartColor = Color.FromArgb(210, Color_HeaderTop);
            linear.EndColor = Color.FromArgb(210, Color_HeaderBottom);
            // Scales font sizes by 96 over the horizontal DPI. At 120 DPI the multiplier is 0.8,
            // so the subtitle becomes 6.4 and the title 12.8; at 96 DPI both keep their designer
            // sizes.
            double multiplier = 96.0 / Win32GDI.GetDpi().X;
            this._subtitle.TextAppearance.Size = (float)(8 * multiplier);
            this._title.TextAppearance.Size = (float)(16 * multiplier);
        }
        #endregion
        #region InitializeComponent()
        /// <summary>
        /// Initializes the element.
        /// </summary>
        private void InitializeComponent()
        {
            Stroke stroke111 = new Stroke(Color.FromArgb(64, 64, 64));
            TextAppearance textapp21 = new TextAppearance(Color.White);
            Stroke stroke141 = new Stroke(Color.FromArgb(113, 128, 128, 128));
            LinearGradientFill linear0 = new LinearGradientFill(GradientType.Linear);
            Stroke stroke121 = new Stroke(Color.FromArgb(105, 105, 105));
            TextAppearance textapp11 = new TextAppearance(Color.White);
            TextAppearance textapp22 = new TextAppearance(Color.White);
            TextAppearance textapp31 = new TextAppearance(Color.FromArgb(255, 255, 213));
            LinearGradientFill linear11 = new LinearGradientFill(GradientType.Linear);
            Stroke stroke131 = new Stroke(Color.FromArgb(105, 105, 105));
            Stroke stroke21 = new Stroke(Color.FromArgb(26, 255, 255, 255));
            Stroke stroke31 = new Stroke(Color.FromArgb(13, 255, 255, 255));
            RenderAppearance apprnd11 = new RenderAppearance();
            LinearGradientFill linear21 = new LinearGradientFill(GradientType.Linear);
            LinearGradientFill linear31 = new LinearGradientFill(GradientType.Linear);
            Stroke stroke211 = new Stroke(Color.FromArgb(38, 105, 105, 105));
            LinearGradientFill linear41 = new LinearGradientFill(GradientType.Linear);
            Stroke stroke221 = new Stroke(Color.FromArgb(37, 121, 147, 166));
            LinearGradientFill linear51 = new LinearGradientFill();
            this._body = new Rectangle();
            this._title = new PointText();
            this._headerback = new Rectangle();
            this._hatchRect = new Rectangle();
            this._verticalSep = new Rectangle();
            this._xbutton = new Rectangle();
            this._x = new Rectangle();
            this.path1 = new Path();
            this.path2 = new Path();
            this.path3 = new Path();
            this.path4 = new Path();
            this.group1 = new Group();
            this.path5 = new Path();
            this.path6 = new Path();
            this.path7 = new Path();
            this.path8 = new Path();
            this.group2 = new Group();
            this.path9 = new Path();
            this.path10 = new Path();
            this.path11 = new Path();
            this.path12 = new Path();
            this.group3 = new Group();
            this._subtitle = new PointText();
            this._verticalSepTop = new Rectangle();
            this._highlightBorder = new Rectangle();
            this._deactivated = new Rectangle();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // _body
            // 
            this._body.Fill = new SolidFill(Color.DarkGray);
            this._body.Location = new Vector(0f, 0f);
            this._body.RenderAppearance = new RenderAppearance(SmoothingMode.AntiAlias);
            this._body.Size = new FSize(422f, 392f);
            stroke111.Alignment = PenAlignment.Inset;
            stroke111.LineJoin = LineJoin.Round;
            stroke111.Width = 4f;
            this._body.Stroke = stroke111;
            // 
            // _title
            // 
            this._title.Location = new Vector(8f, 12f);
            this._title.Text = Prism.Runtime.Base.Branding.BrandStringFormatter.Convert("Welcome to {0}", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);
            textapp21.ClipToBounds = true;
            textapp21.FaceName = "Verdana";
            textapp21.FontStyle = FontStyle.Bold;
            textapp21.HorizontalAlignment = StringAlignment.Near;
            textapp21.LeftPadding = 0F;
            textapp21.RenderingHint = TextRenderingHint.ClearTypeGridFit;
            textapp21.Size = 16f;
            stroke141.TransformWidth = false;
            stroke141.Width = 0F;
            textapp21.Stroke = stroke141;
            textapp21.StrokeVisible = true;
            textapp21.Trimming = StringTrimming.EllipsisCharacter;
            textapp21.VerticalAlignment = StringAlignment.Near;
            textapp21.Wrap = false;
            this._title.TextAppearance = textapp21;
            // 
            // _headerback
            // 
            this._headerback.DrawAction = ShapeDrawAction.DrawFill;
            this._headerback.Location = new Vector(4f, 4f);
            this._headerback.Size = new FSize(414f, 60f);
            this._headerback.Style = "header";
            // 
            // _hatchRect
            // 
            this._hatchRect.DrawAction = ShapeDrawAction.DrawFill;
            this._hatchRect.Fill = new HatchFill(HatchStyle.DarkHorizontal, Color.FromArgb(26, 105, 105, 105), Color.FromArgb(0, 169, 169, 169));
            this._hatchRect.Location = new Vector(4f, 4f);
            this._hatchRect.Size = new FSize(414f, 60f);
            this._hatchRect.WindowOperation = WindowOperation.InSize;
            // 
            // _verticalSep
            // 
            this._verticalSep.DrawAction = ShapeDrawAction.DrawFill;
            linear0.BlendFocus = 0F;
            linear0.BlendFocusScale = 1F;
            linear0.EndColor = Color.FromArgb(254, 157, 27);
            linear0.StartColor = Color.FromArgb(254, 186, 112);
            this._verticalSep.Fill = linear0;
            this._verticalSep.Location = new Vector(4f, 64f);
            this._verticalSep.Rotation = 360f;
            this._verticalSep.Size = new FSize(414f, 10f);
            stroke121.TransformWidth = false;
            stroke121.Width = 0F;
            this._verticalSep.Stroke = stroke121;
            this._verticalSep.TransformationReference = new TransformationReference(TransformationReferenceType.Center);
            // 
            // _xbutton
            // 
            this._xbutton.CornerRadii = new Radii(4f, 4f);
            this._xbutton.Location = new Vector(396f, 6f);
            this._xbutton.RenderAppearance = new RenderAppearance(SmoothingMode.AntiAlias);
            this._xbutton.Size = new FSize(20f, 19f);
            this._xbutton.Style = "x_default";
            textapp11.FaceName = "Berlin Sans FB";
            textapp11.HorizontalAlignment = StringAlignment.Center;
            textapp11.RenderingHint = TextRenderingHint.AntiAlias;
            textapp11.VerticalAlignment = StringAlignment.Center;
            this._xbutton.TextAppearance = textapp11;
            this._xbutton.WindowOperation = WindowOperation.InPosition;
            // 
            // _x
            // 
            this._x.CornerRadii = new Radii(2f, 2f);
            this._x.DrawAction = ShapeDrawAction.None;
            this._x.Enabled = false;
            this._x.Location = new Vector(396.4001f, 7.000004f);
            this._x.RenderAppearance = new RenderAppearance(SmoothingMode.AntiAlias);
            this._x.Size = new FSize(20f, 20f);
            this._x.Stroke = new Stroke(new SolidFill(0f));
            this._x.Text = "X";
            textapp22.FaceName = "Berlin Sans FB";
            textapp22.HorizontalAlignment = StringAlignment.Center;
            textapp22.RenderingHint = TextRenderingHint.AntiAlias;
            textapp22.VerticalAlignment = StringAlignment.Center;
            this._x.TextAppearance = textapp22;
            // 
            // path1
            // 
            this.path1.PathPoints.AddRange(new[] {
            new PathPoint(10.94494F, 54.65413F, PointType.Start),
            new PathPoint(50.29345F, 39.37467F),
            new PathPoint(17.3928F, 15.33177F, PointType.Bezier, true),
            new PathPoint(21.22817F, 24.95468F, PointType.Start),
            new PathPoint(40.04748F, 38.40299F),
            new PathPoint(17.32379F, 47.33586F, PointType.Bezier, true)});
            this.path1.Style = "Borders";
            // 
            // path2
            // 
            this.path2.PathPoints.AddRange(new[] {
            new PathPoint(17.25439F, 15F, PointType.Start),
            new PathPoint(25.95367F, 35.52319F),
            new PathPoint(10.79083F, 55F, PointType.Bezier, true),
            new PathPoint(17.64182F, 23.53667F, PointType.Start),
            new PathPoint(13.97048F, 46.41265F),
            new PathPoint(22.60862F, 35.38999F, PointType.Bezier, true)});
            this.path2.Style = "Borders";
            // 
            // path3
            // 
            this.path3.PathPoints.AddRange(new[] {
            new PathPoint(17.28912F, 15.08289F, PointType.Start),
            new PathPoint(25.95367F, 35.52319F),
            new PathPoint(50.58496F, 39.35662F, PointType.Bezier, true),
            new PathPoint(23.05189F, 21.69956F, PointType.Start),
            new PathPoint(27.77805F, 33.45441F),
            new PathPoint(41.74888F, 35.39625F, PointType.Bezier, true)});
            this.path3.Style = "Borders";
            // 
            // path4
            // 
            this.path4.PathPoints.AddRange(new[] {
            new PathPoint(11.01283F, 54.81616F, PointType.Start),
            new PathPoint(25.9884F, 35.60605F),
            new PathPoint(50.79083F, 39.37222F, PointType.Bezier, true),
            new PathPoint(27.4447F, 38.60571F, PointType.Start),
            new PathPoint(41.64001F, 40.84551F),
            new PathPoint(18.91078F, 49.87708F, PointType.Bezier, true)});
            this.path4.Style = "Borders";
            // 
            // group1
            // 
            this.group1.Elements.AddRange(new Element[] {
            this.path1,
            this.path2,
            this.path3,
            this.path4});
            // 
            // path5
            // 
            this.path5.PathPoints.AddRange(new[] {
            new PathPoint(350.4882F, 31.64037F, PointType.Start),
            new PathPoint(390.6007F, 65.46449F),
            new PathPoint(399.6946F, 16.33725F, PointType.Bezier, true),
            new PathPoint(390.7373F, 25.92562F, PointType.Start),
            new PathPoint(385.8878F, 53.8543F),
            new PathPoint(362.5968F, 34.38264F, PointType.Bezier, true)});
            this.path5.Style = "Borders";
            // 
            // path6
            // 
            this.path6.PathPoints.AddRange(new[] {
            new PathPoint(400F, 16F, PointType.Start),
            new PathPoint(381.1923F, 37.01015F),
            new PathPoint(350F, 31.66982F, PointType.Bezier, true),
            new PathPoint(390.3358F, 21.25142F, PointType.Start),
            new PathPoint(361.7552F, 30.24023F),
            new PathPoint(379.4405F, 33.32384F, PointType.Bezier, true)});
            this.path6.Style = "Borders";
            // 
            // path7
            // 
            this.path7.PathPoints.AddRange(new[] {
            new PathPoint(399.9239F, 16.08442F, PointType.Start),
            new PathPoint(381.1922F, 37.01015F),
            new PathPoint(390.7877F, 65.7689F, PointType.Bezier, true),
            new PathPoint(395.5457F, 26.05127F, PointType.Start),
            new PathPoint(384.6273F, 37.80822F),
            new PathPoint(390.3389F, 53.98851F, PointType.Bezier, true)});
            this.path7.Style = "Borders";
            // 
            // path8
            // 
            this.path8.PathPoints.AddRange(new[] {
            new PathPoint(350.3394F, 31.80535F, PointType.Start),
            new PathPoint(381.1161F, 37.09459F),
            new PathPoint(390.8869F, 66.00002F, PointType.Bezier, true),
            new PathPoint(378.4723F, 40.3649F, PointType.Start),
            new PathPoint(383.967F, 56.95619F),
            new PathPoint(360.5586F, 37.53454F, PointType.Bezier, true)});
            this.path8.Style = "Borders";
            // 
            // group2
            // 
            this.group2.Elements.AddRange(new Element[] {
            this.path5,
            this.path6,
            this.path7,
            this.path8});
            this.group2.Rotation = 283.4871F;
            // 
            // path9
            // 
            this.path9.PathPoints.AddRange(new[] {
            new PathPoint(211.1017F, 25.38422F, PointType.Start),
            new PathPoint(235.1692F, 45.6787F),
            new PathPoint(240.6255F, 16.20235F, PointType.Bezier, true),
            new PathPoint(235.2511F, 21.95538F, PointType.Start),
            new PathPoint(232.3415F, 38.71259F),
            new PathPoint(218.3668F, 27.02959F, PointType.Bezier, true)});
            this.path9.Style = "Borders";
            // 
            // path10
            // 
            this.path10.PathPoints.AddRange(new[] {
            new PathPoint(240.8088F, 16F, PointType.Start),
            new PathPoint(229.5241F, 28.60609F),
            new PathPoint(210.8087F, 25.40189F, PointType.Bezier, true),
            new PathPoint(235.0103F, 19.15085F, PointType.Start),
            new PathPoint(217.8619F, 24.54413F),
            new PathPoint(228.4731F, 26.39431F, PointType.Bezier, true)});
            this.path10.Style = "Borders";
            // 
            // path11
            // 
            this.path11.PathPoints.AddRange(new[] {
            new PathPoint(240.7631F, 16.05065F, PointType.Start),
            new PathPoint(229.5241F, 28.60609F),
            new PathPoint(235.2814F, 45.86134F, PointType.Bezier, true),
            new PathPoint(238.1362F, 22.03076F, PointType.Start),
            new PathPoint(231.5851F, 29.08493F),
            new PathPoint(235.0121F, 38.79311F, PointType.Bezier, true)});
            this.path11.Style = "Borders";
            // 
            // path12
            // 
            this.path12.PathPoints.AddRange(new[] {
            new PathPoint(211.0123F, 25.48321F, PointType.Start),
            new PathPoint(229.4784F, 28.65675F),
            new PathPoint(235.3409F, 46F, PointType.Bezier, true),
            new PathPoint(227.8922F, 30.61895F, PointType.Start),
            new PathPoint(231.189F, 40.57371F),
            new PathPoint(217.1439F, 28.92072F, PointType.Bezier, true)});
            this.path12.Style = "Borders";
            // 
            // group3
            // 
            this.group3.Elements.AddRange(new Element[] {
            this.path9,
            this.path10,
            this.path11,
            this.path12});
            this.group3.Rotation = 241.1028F;
            // 
            // _subtitle
            // 
            this._subtitle.Location = new Vector(22f, 37f);
            this._subtitle.Text = "subtitle";
            textapp31.FaceName = "Verdana";
            textapp31.HorizontalAlignment = StringAlignment.Near;
            textapp31.LeftPadding = 0F;
            textapp31.RenderingHint = TextRenderingHint.ClearTypeGridFit;
            textapp31.Size = 8F;
            textapp31.StrokeVisible = false;
            textapp31.VerticalAlignment = StringAlignment.Near;
            this._subtitle.TextAppearance = textapp31;
            // 
            // _verticalSepTop
            // 
            this._verticalSepTop.DrawAction = ShapeDrawAction.DrawFill;
            linear11.Angle = 90F;
            linear11.BlendFocus = 0F;
            linear11.BlendFocusScale = 1F;
            linear11.EndColor = Color.FromArgb(0, 254, 160, 33);
            linear11.EndOpacity = 0F;
            linear11.StartColor = Color.FromArgb(65, 255, 173, 91);
            linear11.StartOpacity = 0.254902F;
            this._verticalSepTop.Fill = linear11;
            this._verticalSepTop.Location = new Vector(4f, 59f);
            this._verticalSepTop.Rotation = 360f;
            this._verticalSepTop.Size = new FSize(414f, 5f);
            stroke131.TransformWidth = false;
            stroke131.Width = 0F;
            this._verticalSepTop.Stroke = stroke131;
            this._verticalSepTop.TransformationReference = new TransformationReference(TransformationReferenceType.Center);
            // 
            // _highlightBorder
            // 
            this._highlightBorder.CornerRadii = new Radii(2f, 2f);
            this._highlightBorder.DrawAction = ShapeDrawAction.None;
            this._highlightBorder.Location = new Vector(3f, 3f);
            this._highlightBorder.RenderAppearance = new RenderAppearance(SmoothingMode.AntiAlias);
            this._highlightBorder.Size = new FSize(416f, 386f);
            stroke21.Alignment = PenAlignment.Center;
            stroke21.LineJoin = LineJoin.Round;
            stroke21.Width = 1f;
            this._highlightBorder.Stroke = stroke21;
            // 
            // _deactivated
            // 
            this._deactivated.Fill = new SolidFill(Color.FromArgb(89, 192, 192, 192));
            this._deactivated.Location = new Vector(0f, 0f);
            this._deactivated.RenderAppearance = new RenderAppearance(SmoothingMode.AntiAlias);
            this._deactivated.Size = new FSize(422f, 392f);
            stroke31.Alignment = PenAlignment.Inset;
            stroke31.LineJoin = LineJoin.Round;
            stroke31.Width = 4f;
            this._deactivated.Stroke = stroke31;
            this._deactivated.Visible = false;
            // 
            // this
            // 
            this.Elements.AddRange(new Element[] {
            this._body,
            this.group1,
            this.group2,
            this.group3,
            this._headerback,
            this._verticalSep,
            this._hatchRect,
            this._xbutton,
            this._subtitle,
            this._verticalSepTop,
            this._deactivated,
            this._x,
            this._highlightBorder,
            this._title});
            apprnd11.CompositingQuality = CompositingQuality.GammaCorrected;
            apprnd11.PixelOffsetMode = PixelOffsetMode.None;
            apprnd11.SmoothingMode = SmoothingMode.AntiAlias;
            this.RenderAppearance = apprnd11;
            linear21.Angle = 73F;
            linear21.BlendFocus = 1F;
            linear21.EndColor = Color.FromArgb(227, 105, 105, 105);
            linear21.EndOpacity = 0.8901961F;
            linear21.StartColor = Color.FromArgb(218, 169, 169, 169);
            linear21.StartOpacity = 0.854902F;
            linear31.Angle = 90F;
            linear31.BlendFocus = 0.98F;
            linear31.EndColor = Color.FromArgb(33, 255, 255, 255);
            linear31.EndOpacity = 0.1294118F;
            linear31.StartColor = Color.FromArgb(102, 255, 255, 255);
            linear31.StartOpacity = 0.4F;
            stroke211.Width = 0F;
            linear41.Angle = 90F;
            linear41.BlendFocus = 1F;
            linear41.EndColor = Color.FromArgb(0, 255, 255, 255);
            linear41.EndOpacity = 0F;
            linear41.StartColor = Color.FromArgb(38, 255, 255, 255);
            linear41.StartOpacity = 0.1490196F;
            stroke221.TransformWidth = false;
            stroke221.Width = 0F;
            linear51.EndColor = Color.FromArgb(132, 255, 255, 255);
            linear51.EndOpacity = 0.5176471F;
            linear51.StartColor = Color.FromArgb(48, 157, 176, 191);
            linear51.StartOpacity = 0.1882353F;
            this.Styles.Add(new Style("header", null, linear21, null, null));
            this.Styles.Add(new Style("x_mouseover", new Stroke(Color.FromArgb(133, 105, 105, 105)), linear31, null, null));
            this.Styles.Add(new Style("x_default", stroke211, linear41, null, null));
            this.Styles.Add(new Style("Borders", stroke221, linear51, null, new RenderAppearance(SmoothingMode.AntiAlias)));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion

        private PointText _title;
        private Rectangle _headerback;
        private Rectangle _hatchRect;
        private Rectangle _verticalSep;
        private Rectangle _body;
        private Rectangle _xbutton;
        private Rectangle _activeTab;
        private Rectangle _x;
        private Path path1;
        private Path path2;
        private Path path3;
        private Path path4;
        private Group group1;
        private Path path5;
        private Path path6;
        private Path path7;
        private Path path8;
        private Group group2;
        private Path path9;
        private Path path10;
        private Path path11;
        private Path path12;
        private Group group3;
        private Rectangle _verticalSepTop;
        private Rectangle _highlightBorder;
        private PointText _subtitle;
        private Rectangle _deactivated;

        #region ClearCachedImage()
        /// <summary>
        /// Clears the cached image.
        /// </summary>
        private void ClearCachedImage()
        {
            // Idempotent: a null cache means there is nothing to release. Setting the field to
            // null makes the next Draw render a fresh bitmap.
            if (_cache == null) { return; }
            _cache.Dispose();
            _cache = null;
        }
        #endregion
        #region CloseButtonRectangle
        /// <summary>
        /// Converts the button's float bounds to whole pixels by flooring Left and Top and taking
        /// the ceiling of Width and Height. For example, Left 396.4 and Width 20 give x 396 and
        /// width 20. Every hit-test method in this class uses this rectangle.
        /// </summary>
        internal System.Drawing.Rectangle CloseButtonRectangle
        {
            get
            {
                int x = (int)Math.Floor(_xbutton.Left);
                int y = (int)Math.Floor(_xbutton.Top);
                int wi = (int)Math.Ceiling(_xbutton.Width);
                int hi = (int)Math.Ceiling(_xbutton.Height);
                var r = new System.Drawing.Rectangle(x, y, wi, hi);
                return r;
            }
        }
        #endregion
        #region Dispose()
        /// <summary>
        /// Releases the element and the cached image.
        /// </summary>
        public override void Dispose()
        {
            // The cached bitmap is released as well, because the base element does not own it.
            base.Dispose();
            ClearCachedImage();
        }
        #endregion
        #region SetBoundsCore(Prodige.Drawing.FRectangle newBounds, Prodige.Drawing.BoundsChanges changes)
        /// <summary>
        /// Lays out the frame's elements for the new bounds.
        /// </summary>
        /// <param name="newBounds">The new bounds to apply</param>
        /// <param name="changes">The bounds changes that triggered this method.</param>
        /// <returns>Always true.</returns>
        protected override bool SetBoundsCore(Prodige.Drawing.FRectangle newBounds, Prodige.Drawing.BoundsChanges changes)
        {
            // Tracing a 422 by 392 bounds: headerwidth is 414; the header and hatch fill 414 by 60
            // at (4,4); _verticalSep sits at (5,64) with size 412 by 10; _verticalSepTop sits at
            // (5,59) with size 412 by 5, so it ends exactly where the separator begins.
            int leftPadding = 4;
            int headerheight = 60;
            int verticalSepHeight = 5;
            int verticalSepReflect = 10;
            int headerwidth = (int)Math.Round(newBounds.Width - leftPadding * 2);
            _body.Location = Prodige.Drawing.Vector.Empty;
            _deactivated.Location = Prodige.Drawing.Vector.Empty;
            _headerback.Location = new Prodige.Drawing.Vector(leftPadding, leftPadding);
            _hatchRect.Location = new Prodige.Drawing.Vector(leftPadding, leftPadding);
            _verticalSep.Location = new Prodige.Drawing.Vector(leftPadding + 1, headerheight + leftPadding);
            _verticalSepTop.Location = new Prodige.Drawing.Vector(leftPadding + 1, headerheight + leftPadding - verticalSepHeight);
            // The highlight outline starts one pixel outside the 4-pixel inset and is 2 pixels
            // larger, which gives 416 by 386 for a 422 by 392 frame.
            _highlightBorder.Location = new Prodige.Drawing.Vector(leftPadding - 1, leftPadding - 1);
            _deactivated.Size =
                _body.Size = newBounds.Size;
            _highlightBorder.Size = new FSize(newBounds.Width - leftPadding * 2 + 2, newBounds.Height - leftPadding * 2 + 2);
            _hatchRect.Size = new FSize(headerwidth, headerheight);
            _headerback.Size = new FSize(headerwidth, headerheight);
            // Math.Max keeps the separator widths from going negative when the frame is narrower
            // than 10.
            _verticalSep.Size = new FSize(Math.Max(0, headerwidth - 2), verticalSepReflect);
            _verticalSepTop.Size = new FSize(Math.Max(0, headerwidth - 2), verticalSepHeight);
            // Right-aligns the button 6 pixels from the edge; a 422 width puts it at x 396. The
            // title, subtitle and group1 are not moved here, so they stay at their designer
            // positions.
            _xbutton.Location = new Prodige.Drawing.Vector(newBounds.Width - _xbutton.Width - 6, 6);
            _x.Location = new Prodige.Drawing.Vector(newBounds.Width - _x.Width - 6, 6);
            group2.Location = new Prodige.Drawing.Vector(newBounds.Width - group2.Width - 22, 16);
            // group3 is centered horizontally, and group2 is kept 22 pixels from the right edge.
            group3.Location = new Prodige.Drawing.Vector((newBounds.Width - group3.Width) / 2, 16);
            // This method does not clear the cache; SetSize does that after changing the size.
            return true;
        }
        #endregion
        #region GetButtonBounds(TopLevelFormPrism.FormButtons button)
        /// <summary>
        /// Gets the bounds of a form button.
        /// </summary>
        /// <param name="button">The button whose location to retrieve.</param>
        /// <returns>A Rectangle, which may be empty, that represents the location of the button.</returns>
        public System.Drawing.Rectangle GetButtonBounds(TopLevelFormPrism.FormButtons button)
        {
            // Close is the only button with bounds; any other value gets an empty rectangle.
            if (button == TopLevelFormPrism.FormButtons.Close) { return CloseButtonRectangle; }
            else { return System.Drawing.Rectangle.Empty; }
        }
        #endregion
        #region SetSize(System.Drawing.Size size)
        /// <summary>
        /// Sets the size of the frame and clears the cached image.
        /// </summary>
        /// <param name="size">The new size of the frame.</param>
        public void SetSize(System.Drawing.Size size)
        {
            this.Size = new Prodige.Drawing.FSize(size);
            ClearCachedImage();
        }
        #endregion
        #region Draw(System.Drawing.Graphics g)
        /// <summary>
        /// Draws the form frame to the specified Graphics
        /// </summary>
        /// <param name="g">The Graphics to draw to.</param>
        public void Draw(System.Drawing.Graphics g)
        {
            // When this AppStatics flag is true, all twelve decorative paths are hidden. Nothing
            // in this class makes them visible again.
            if (AppStatics.IsFenbenoBrandHidden)
            {
                path1.Visible = false;
                path2.Visible = false;
                path3.Visible = false;
                path4.Visible = false;
                path5.Visible = false;
                path6.Visible = false;
                path7.Visible = false;
                path8.Visible = false;
                path9.Visible = false;
                path10.Visible = false;
                path11.Visible = false;
                path12.Visible = false;
            }
            // The bitmap is sized to the ceiling of the frame size and is rendered only when no
            // cache exists. Later calls just copy the bitmap at the origin of g, so any change to
            // the elements needs ClearCachedImage before it shows.
            if (_cache == null)
            {
                _cache = new Bitmap((int)Math.Ceiling(Width), (int)Math.Ceiling(Height));
                using (var cg = Graphics.FromImage(_cache))
                {
                    cg.SmoothingMode = SmoothingMode.AntiAlias;
                    cg.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                    cg.PixelOffsetMode = PixelOffsetMode.None;
                    cg.CompositingMode = CompositingMode.SourceOver;
                    RenderTo(cg);
                }
            }
            g.DrawImage(_cache, Point.Empty);
        }
        #endregion
        #region Fields

        #region _cache
        /// <summary>
        /// Caches the rendering of the background of the form. This can be invalidated
        /// for dynamic changes.
        /// </summary>
        private Image _cache;
        #endregion

        #endregion
        #region Properties

        #region Active

        /// <summary>
        /// Inactive is shown by making the translucent gray overlay visible. The getter reads that
        /// overlay's visibility, and the setter clears the cache so the change is drawn.
        /// </summary>
        public bool Active
        {
            get { return !_deactivated.Visible; }
            set
            {
                _deactivated.Visible = !value;
                ClearCachedImage();
            }
        }

        #endregion
        #region Title

        public string Title
        {
            get { return _title.Text; }
            set { _title.Text = value; ClearCachedImage(); }
        }

        #endregion
        #region SubTitle

        public string SubTitle
        {
            get { return _subtitle.Text; }
            set { _subtitle.Text = value; ClearCachedImage(); }
        }

        #endregion
        #region ClientPadding

        /// <summary>
        /// All four values come from the main separator's position after layout. With a 4-pixel
        /// inset the separator's left edge is 5 and its bottom is 74, which gives padding (5, 74,
        /// 5, 5).
        /// </summary>
        public Padding ClientPadding
        {
            get
            {
                int left = (int)Math.Ceiling(_verticalSep.Left);
                int top = (int)Math.Ceiling(_verticalSep.Bottom);
                int right = left;
                int bottom = left;
                var p = new Padding(left, top, right, bottom);
                return p;
            }
        }

        #endregion
        #region ClientRectangle

        /// <summary>
        /// For a 422 by 392 frame this gives x 5, y 74, width 422 minus 10, which is 412, and
        /// height 392 minus 74 minus 5, which is 313.
        /// </summary>
        public System.Drawing.Rectangle ClientRectangle
        {
            get
            {
                int left = (int)Math.Ceiling(_verticalSep.Left);
                int x = left;
                int y = (int)Math.Ceiling(_verticalSep.Bottom);
                int wi = (int)Math.Round(Width - left * 2);
                int hi = (int)Math.Round(_body.Bottom - y - left);
                var r = new System.Drawing.Rectangle(x, y, wi, hi);
                return r;
            }
        }

        #endregion

        #endregion
        #region TriggerMouseEnterButton(TopLevelFormPrism.FormButtons button)
        /// <summary>
        /// Fires a mouse enter event on the specified button.
        /// </summary>
        /// <param name="button">The button that is being entered.</param>
        public void TriggerMouseEnterButton(TopLevelFormPrism.FormButtons button)
        {
            // The hover style is applied only to the close button, but the cache is cleared for
            // every button value.
            if (button == TopLevelFormPrism.FormButtons.Close) { _xbutton.Style = "x_mouseover"; }
            ClearCachedImage();
        }
        #endregion
        #region TriggerMouseLeaveButton(TopLevelFormPrism.FormButtons button)
        /// <summary>
        /// Fires a mouse leave event on the specified button.
        /// </summary>
        /// <param name="button">The button that is being left.</param>
        public void TriggerMouseLeaveButton(TopLevelFormPrism.FormButtons button)
        {
            if (button == TopLevelFormPrism.FormButtons.Close) { _xbutton.Style = "x_default"; }
            ClearCachedImage();
        }
        #endregion
        #region TriggerMouseMove(int x, int y)
        /// <summary>
        /// Fires a mouse move event at the specified coordinates, and returns one of the
        /// NCHITTEST values.
        /// </summary>
        /// <param name="x">The x coordinate that was hit.</param>
        /// <param name="y">The y coordinate that was hit.</param>
        /// <returns>One of the NCHITTEST values indicating where the user's mouse is.</returns>
        public NCHITTESTResult TriggerMouseMove(int x, int y)
        {
            // The close rectangle is grown by 2 pixels on each side, which makes it easier to hit.
            var r = CloseButtonRectangle;
            r.Inflate(2, 2);
            if (r.Contains(x, y)) { return NCHITTESTResult.HTCLOSE; }
            var pad = ClientPadding;
            // This returns caption only for points above the separator's bottom, more than the
            // left padding below the top edge, and strictly between the left padding and Width
            // minus that padding. For example, with padding 5 and top 74, (200,30) is caption,
            // while (2,30) and (200,3) are client.
            if (y < pad.Top && y > pad.Left && x > pad.Left && x < Width - pad.Left)
            {
                return NCHITTESTResult.HTCAPTION;
            }
            return NCHITTESTResult.HTCLIENT;
        }
        #endregion
        #region TriggerLeftButtonDown(int x, int y)
        /// <summary>
        /// Fires when the left button is down at the specified location, clears the
        /// cached image, and returns the form button clicked.
        /// </summary>
        /// <param name="x">The x coordinate of the location of the left mouse click.</param>
        /// <param name="y">The y coordinate of the location of the left mouse click.</param>
        /// <returns>The form button that is clicked.</returns>
        public TopLevelFormPrism.FormButtons TriggerLeftButtonDown(int x, int y)
        {
            // The cache is cleared even when the click misses the button, so the next Draw always
            // re-renders.
            ClearCachedImage();
            var r = CloseButtonRectangle;
            r.Inflate(2, 2);
            if (r.Contains(x, y)) { return TopLevelFormPrism.FormButtons.Close; }
            return TopLevelFormPrism.FormButtons.None;
        }
        #endregion
        #region TriggerHittest(int x, int y)
        /// <summary>
        /// This uses the same inflated close rectangle as TriggerMouseMove. Unlike that method, it
        /// has no edge checks for the caption, and every point below the header returns HTBORDER
        /// rather than HTCLIENT.
        /// </summary>
        public NCHITTESTResult TriggerHittest(int x, int y)
        {
            var r = CloseButtonRectangle;
            r.Inflate(2, 2);
            if (r.Contains(x, y)) { return NCHITTESTResult.HTCLOSE; }
            if (y < ClientPadding.Top) { return NCHITTESTResult.HTCAPTION; }
            return NCHITTESTResult.HTBORDER;
        }
        #endregion
    }
}
