/*
 * Lays out one value per call as a bar, marker or progress-bar shape inside a caller's cell
 * rectangle, then renders the result. InitializeComponent builds template shapes and named fill
 * styles. AddCell clones the template chosen by bar type, alignment and the value's sign, sets its
 * style and colour, and narrows the cell rectangle to a strip; when the range has negatives, a
 * zero baseline splits that strip. SetPosition then sizes and places the clone, using GetSize to
 * turn the value into a length and ComputePoints to reshape path bars. Type, style, alignment and
 * position are read when each cell is added, so set them beforehand; ClearCells empties the
 * element list and Render draws what remains.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using Rectangle = System.Drawing.Rectangle;

namespace LanveRel.Visualization.Widgets
{
    /// <summary>
    /// Acts as both the drawing surface and the painter: added cells become elements of this
    /// picture, and the template shapes stay in fields so each call can clone a fresh one.
    /// </summary>
    public class RectangleBarPainter : Picture,ICellPainter
    {
        protected int maxValue;
        /// <summary>
        /// Range stored by the Min and Max setters; the layout methods take min and max as
        /// arguments instead.
        /// </summary>
        private float oMin;
        private float oMax;
        /// <summary>
        /// Single shared text element whose appearance the text overload of AddCell overwrites on
        /// each call.
        /// </summary>
        private PointText ValueText;
        private Path path2;
        private Path Rect;
        private BarPosition oBarPosition;
        private Polyline Gantt;
        private Spline Star;
        private Ellipse Circle;
        private Prodige.Drawing.Rectangle Square;
        private BarAlignment oBarAlignment;
        private BarType oBarType;
        /// <summary>
        /// Stroke-only outline, cloned once per progress-bar cell and sized to the same strip as
        /// the bar.
        /// </summary>
        private Prodige.Drawing.Rectangle ProgressBarFrame;
        private Group Bar;
        /// <summary>
        /// Path templates for horizontal bars; their Tag strings are what SetPosition compares to
        /// send them through ComputePoints.
        /// </summary>
        private Path NegetiveBar;
        private Path PositiveBar;
        /// <summary>
        /// Vertical counterparts of the two bar paths, chosen by GetCurrentShape when alignment is
        /// vertical.
        /// </summary>
        private Path VNegetiveBar;
        private Path VPositiveBar;
        private Prodige.Drawing.Rectangle NewBarBack;
        private Prodige.Drawing.Rectangle NewBar;
        private BarStyle oBarStyle;

        /// <summary>
        /// Defaults are a centred, horizontal, semi-transparent Normal bar until the Painter
        /// properties change them.
        /// </summary>
        public RectangleBarPainter()
        {
            InitializeComponent();
            oBarPosition = BarPosition.Center;
            oBarAlignment = BarAlignment.Horizontal;
            oBarStyle = BarStyle.SemiTransparent;
            oBarType = BarType.Normal;
        }

        /// <summary>
        /// Builds every template shape and registers the named styles that the templates and
        /// SetShapeStyle refer to by string. AddCell reads Styles[cell.Style].Fill directly, so any
        /// name used elsewhere must be registered here.
        /// </summary>
        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill10 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133))))));
            Prodige.Drawing.Styles.Stroke stroke5 = new Prodige.Drawing.Styles.Stroke();
            Prodige.Drawing.Styles.Stroke stroke6 = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(((float)(0.3490196f))));
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill1 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill11 = new Prodige.Drawing.Styles.LinearGradientFill(new Prodige.Drawing.Vector(0.5F, 0.5F), new Prodige.Drawing.Vector(0.5F, 1F), Prodige.Drawing.Styles.FillCoordinateType.Absolute, Prodige.Drawing.Styles.GradientType.Vertical);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill12 = new Prodige.Drawing.Styles.LinearGradientFill(new Prodige.Drawing.Vector(0.5F, 0.5F), new Prodige.Drawing.Vector(0.4825503F, 0.9996953F), Prodige.Drawing.Styles.FillCoordinateType.Absolute, Prodige.Drawing.Styles.GradientType.Radial);
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill2 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill3 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Radial);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill13 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Vertical);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill14 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Vertical);
            Prodige.Drawing.Styles.Stroke stroke7 = new Prodige.Drawing.Styles.Stroke();
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill15 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill16 = new Prodige.Drawing.Styles.LinearGradientFill();

            this.path2 = new Prodige.Drawing.Path();
            this.Rect = new Prodige.Drawing.Path();
            this.ValueText = new Prodige.Drawing.PointText();
            this.Bar = new Prodige.Drawing.Group();
            this.ProgressBarFrame = new Prodige.Drawing.Rectangle();
            this.Gantt = new Prodige.Drawing.Polyline();
            this.Star = new Prodige.Drawing.Spline();
            this.Circle = new Prodige.Drawing.Ellipse();
            this.Square = new Prodige.Drawing.Rectangle();
            this.NegetiveBar = new Prodige.Drawing.Path();
            this.PositiveBar = new Prodige.Drawing.Path();
            this.VNegetiveBar = new Prodige.Drawing.Path();
            this.VPositiveBar = new Prodige.Drawing.Path();
            this.NewBarBack = new Prodige.Drawing.Rectangle();
            this.NewBar = new Prodige.Drawing.Rectangle();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.path2.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            linearGradientFill10.EndOpacity = 0.3176471F;
            linearGradientFill10.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(52)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            linearGradientFill10.StartOpacity = 0.2039216F;
            this.path2.Fill = linearGradientFill10;
            this.path2.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(97.04974F, 0.06597137F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(98.70038F, 0.06597137F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(100.0385F, 1.369476F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(100.0385F, 2.97744F),
            new Prodige.Drawing.PathPoint(100.0385F, 4.644287F),
            new Prodige.Drawing.PathPoint(100.0385F, 6.252243F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(93.41949F, 6.915077F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(91.81476F, 7.045334F),
            new Prodige.Drawing.PathPoint(70.15265F, 8.655945F),
            new Prodige.Drawing.PathPoint(49.96136F, 9.058601F),
            new Prodige.Drawing.PathPoint(30.03766F, 8.387512F),
            new Prodige.Drawing.PathPoint(7.70697F, 7.17955F),
            new Prodige.Drawing.PathPoint(6.056335F, 7.17955F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(0.05499268F, 6.280891F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(0.05499268F, 4.672928F),
            new Prodige.Drawing.PathPoint(0.1098022F, 0F, Prodige.Drawing.PointType.End, true)});
            this.Rect.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(97.15437F, 0.06597519F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(98.81133F, 0.06597137F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(100.1544F, 1.409115F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(100.1544F, 3.065969F),
            new Prodige.Drawing.PathPoint(100.1544F, 15.91457F),
            new Prodige.Drawing.PathPoint(100.1544F, 17.57142F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(98.81133F, 18.91458F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(97.15437F, 18.91458F),
            new Prodige.Drawing.PathPoint(95.57378F, 19.03698F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(0.952011F, 19.20202F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(0.04672242F, 19.12353F),
            new Prodige.Drawing.PathPoint(0F, 0F, Prodige.Drawing.PointType.End, true)});
            this.ValueText.Location = new Prodige.Drawing.Vector(34.32672F, 10.44F);
            this.ValueText.Text = "12,345.35";
            textAppearance3.FaceName = "Microsoft Sans Serif";
            textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance3.Size = 10F;
            textAppearance3.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(((float)(0.254902F))));
            textAppearance3.StrokeVisible = false;
            this.ValueText.TextAppearance = textAppearance3;

            this.Bar.Elements.AddRange(new Prodige.Drawing.Element[] { this.Rect, this.path2 });
            this.Bar.Style = "Normal";
            this.ProgressBarFrame.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.ProgressBarFrame.Location = new Prodige.Drawing.Vector(4F, 34F);
            this.ProgressBarFrame.Size = new Prodige.Drawing.FSize(100.9243F, 15.92184F);
            stroke4.Width = 2F;
            this.ProgressBarFrame.Stroke = stroke4;
            this.Gantt.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.Gantt.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(17.02112F, 82.83679F),
            new Prodige.Drawing.Vector(76.19041F, 82.83679F)});
            stroke5.EndCap = System.Drawing.Drawing2D.LineCap.SquareAnchor;
            stroke5.Width = 5F;
            this.Gantt.Stroke = stroke5;
            this.Gantt.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Custom);
            this.Star.Closed = true;
            this.Star.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(50.0329F, 129.4186F),
            new Prodige.Drawing.Vector(44.3074F, 130.2371F),
            new Prodige.Drawing.Vector(41.97971F, 124.6941F),
            new Prodige.Drawing.Vector(39.93448F, 130.3261F),
            new Prodige.Drawing.Vector(33.92679F, 129.3112F),
            new Prodige.Drawing.Vector(37.84009F, 133.4425F),
            new Prodige.Drawing.Vector(34.46368F, 137.9012F),
            new Prodige.Drawing.Vector(40.02609F, 136.7376F),
            new Prodige.Drawing.Vector(42.62408F, 141.874F),
            new Prodige.Drawing.Vector(44.4903F, 136.7376F),
            new Prodige.Drawing.Vector(50.24759F, 137.4717F),
            new Prodige.Drawing.Vector(46.40219F, 133.7099F)});
            stroke6.Width = 0F;
            this.Star.Stroke = stroke6;
            this.Star.Style = "SemiTransparent";
            this.Circle.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.Circle.Location = new Prodige.Drawing.Vector(32.92419F, 181.9219F);
            this.Circle.Size = new Prodige.Drawing.FSize(16.00006F, 16.00006F);
            this.Circle.Style = "TopLeftLight";
            this.Square.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            pathGradientFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            pathGradientFill1.FocusPoint = new Prodige.Drawing.Vector(0.1021898F, 0.1678832F);
            pathGradientFill1.FocusScaling = new Prodige.Drawing.Scaling(0.74F, 0.74F);
            pathGradientFill1.PathType = Prodige.Drawing.Styles.PathType.SelectionPath;
            pathGradientFill1.StartColor = System.Drawing.Color.Black;
            this.Square.Fill = pathGradientFill1;
            this.Square.Location = new Prodige.Drawing.Vector(31.9243F, 215.9219F);
            this.Square.Size = new Prodige.Drawing.FSize(15F, 15F);
            this.NegetiveBar.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(27.47655F, 274.3601F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(25.81969F, 274.3601F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(24.47655F, 273.095F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(24.47655F, 271.5344F),
            new Prodige.Drawing.PathPoint(24.47655F, 257.1858F),
            new Prodige.Drawing.PathPoint(24.47655F, 255.6252F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(25.81969F, 254.3601F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(27.47653F, 254.3601F)});
            this.NegetiveBar.Style = "Normal";
            this.NegetiveBar.Tag = "NegetiveBar";
            this.PositiveBar.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(38.90118F, 254.3601F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(40.55804F, 254.3601F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(41.90118F, 255.6739F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(41.90118F, 257.2945F),
            new Prodige.Drawing.PathPoint(41.90118F, 271.4257F),
            new Prodige.Drawing.PathPoint(41.90118F, 273.0463F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(40.55804F, 274.3601F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(38.90118F, 274.3601F)});
            this.PositiveBar.Style = "Normal";
            this.PositiveBar.Tag = "PositiveBar";
            this.VNegetiveBar.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(68.17027F, 262.0221F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(68.17027F, 263.679F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(66.82713F, 265.0221F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(65.17029F, 265.0221F),
            new Prodige.Drawing.PathPoint(50.9852F, 265.0221F),
            new Prodige.Drawing.PathPoint(49.32834F, 265.0221F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(47.9852F, 263.679F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(47.9852F, 262.0221F)});
            this.VNegetiveBar.Style = "Normal";
            this.VNegetiveBar.Tag = "NegetiveBar";
            this.VPositiveBar.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(67.99484F, 258F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(68.06607F, 257.4888F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(67.57709F, 254.9488F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(65.12918F, 255F),
            new Prodige.Drawing.PathPoint(62.6813F, 254.9488F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(53.41821F, 254.8643F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(50.88687F, 255F),
            new Prodige.Drawing.PathPoint(48.35551F, 255.1458F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(47.91246F, 257.705F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(48.06363F, 258F)});
            this.VPositiveBar.Style = "Normal";
            this.VPositiveBar.Tag = "PositiveBar";
            this.NewBarBack.Location = new Prodige.Drawing.Vector(3.17485F, 292.0628F);
            this.NewBarBack.Size = new Prodige.Drawing.FSize(100F, 17F);
            this.NewBarBack.Style = "NewBarBack";
            this.NewBar.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.NewBar.Location = new Prodige.Drawing.Vector(3.332138F, 292.2239F);
            this.NewBar.Size = new Prodige.Drawing.FSize(51.68773F, 16.62319F);
            this.NewBar.Style = "NewBar";
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.Bar,
            this.ValueText,
            this.ProgressBarFrame,
            this.Gantt,
            this.Star,
            this.Circle,
            this.Square,
            this.NegetiveBar,
            this.PositiveBar,
            this.VNegetiveBar,
            this.VPositiveBar,
            this.NewBarBack,
            this.NewBar});
            linearGradientFill11.BlendFocus = 1F;
            linearGradientFill11.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133)))));
            linearGradientFill11.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            linearGradientFill11.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipXY;
            linearGradientFill12.BlendFocus = 0.4F;
            linearGradientFill12.BlendFocusScale = 0.24F;
            linearGradientFill12.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            linearGradientFill12.EndOpacity = 0.8117647F;
            linearGradientFill12.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133)))));
            linearGradientFill12.WrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
            pathGradientFill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            pathGradientFill2.FocusPoint = new Prodige.Drawing.Vector(-0.01365188F, -0.02189781F);
            pathGradientFill2.FocusScaling = new Prodige.Drawing.Scaling(0.16F, 0.16F);
            pathGradientFill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133)))));
            pathGradientFill3.BlendFocus = 0.32F;
            pathGradientFill3.BlendFocusScale = 0.53F;
            pathGradientFill3.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            pathGradientFill3.FocusScaling = new Prodige.Drawing.Scaling(0.85F, 0.4F);
            pathGradientFill3.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133)))));
            linearGradientFill13.Angle = 90F;
            linearGradientFill13.BlendFocus = 1F;
            linearGradientFill13.BlendFocusScale = 0.57F;
            linearGradientFill13.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            linearGradientFill13.EndOpacity = 0F;
            linearGradientFill13.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(159)))), ((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133)))));
            linearGradientFill13.StartOpacity = 0.6235294F;
            linearGradientFill14.Angle = 270F;
            linearGradientFill14.BlendFocus = 1F;
            linearGradientFill14.BlendFocusScale = 0.44F;
            linearGradientFill14.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            linearGradientFill14.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133)))));
            linearGradientFill14.StartOpacity = 0.9333333F;
            linearGradientFill14.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipXY;
            stroke7.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
            stroke7.Width = 0F;
            linearGradientFill15.Angle = 90F;
            linearGradientFill15.EndColor = System.Drawing.Color.Gray;
            linearGradientFill15.StartColor = System.Drawing.Color.Black;
            linearGradientFill16.Angle = 90F;
            linearGradientFill16.EndColor = System.Drawing.Color.Maroon;
            linearGradientFill16.StartColor = System.Drawing.Color.Red;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("RectColot", new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))))), new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))))), null, new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias)));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Cylinder", null, linearGradientFill11, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("DoubleCylinder", null, linearGradientFill12, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("TopLeftLight", null, pathGradientFill2, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("FrameBorder", null, pathGradientFill3, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Solid", null, new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133)))))), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("SemiTransparent", null, linearGradientFill13, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Normal", null, linearGradientFill14, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("NewBarBack", stroke7, linearGradientFill15, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("NewBar", null, linearGradientFill16, null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        /// <summary>
        /// Sizes and places a cloned shape inside rect, the strip AddCell reserved for it. Marker
        /// types (circle, square, star) keep their template size and are only moved; other types
        /// are resized from GetSize. A size under one pixel in either dimension hides the cell, and
        /// returning early only ends positioning: AddCell still adds the hidden cell.
        /// </summary>
        private void SetPosition(Element cell,Rectangle rect, float val,
            float min, float max)
        {
            if (oBarAlignment == BarAlignment.Horizontal)
            {
                // Markers slide along the row: x moves right by the value's length and y centres
                // the marker. Example: rect at (10, 0), height 20, GetSize 60 and marker height 16
                // give (70, 2).
                if (oBarType == BarType.Circle || oBarType == BarType.Square || oBarType == BarType.Star)
                {
                    cell.Location = new Vector(rect.X+this.GetSize(rect,val, min, max),
                        rect.Y+rect.Height / 2 - cell.Height / 2);

                }
                else
                {
                    switch (oBarPosition)
                    {
                        case BarPosition.Center:
                            {
                                // Tagged path bars are rebuilt by ComputePoints; any other shape
                                // simply takes the computed width and the full rect height.
                                float size = GetSize(rect, val, min, max);
                                if (object.Equals(cell.Tag, "NegetiveBar"))
                                {
                                    ComputePoints((Path)cell, rect, size, false);
                                }
                                else if (object.Equals(cell.Tag, "PositiveBar"))
                                {
                                    ComputePoints((Path)cell, rect, size, true);
                                }
                                else
                                {
                                    cell.Size = new FSize(size, rect.Height);
                                }
                                // Negative values grow leftward from the rect's right edge,
                                // positive ones from its left edge. Example: rect at x 100, width
                                // 98, cell width 40 and a negative value put the cell at x 158.
                                if (val < 0)
                                    cell.Location = new Vector(
                                        rect.Location.X + (rect.Width - cell.Width),
                                        rect.Location.Y);
                                else
                                    cell.Location = rect.Location;
                                if (cell.Height < 1 || cell.Width < 1)
                                {
                                    cell.Visible = false;
                                    return;
                                }
                            }
                            break;
                        // Right-aligned bar: sized first, because the location depends on the
                        // final width.
                        case BarPosition.Right:
                            cell.Size = new FSize(GetSize(rect, val, min,max),
                                rect.Height);
                            if (cell.Height < 1 || cell.Width < 1)
                            {
                                cell.Visible = false;
                                return;
                            }

                            cell.Location = new Vector(
                                rect.Location.X + (rect.Width - cell.Size.Width),
                                rect.Location.Y);
                            break;
                        // Left and any other position anchor the bar at the rect's left edge.
                        default:
                            cell.Location = rect.Location;
                            cell.Size = new FSize(GetSize(rect, val, min, max),
                                rect.Height);
                            if (cell.Height < 1 || cell.Width < 1)
                            {
                                cell.Visible = false;
                                return;
                            }
                            break;
                    }
                }
                
            }
            else
            {
                // x centres the marker, y rises from the bottom by the value's length. Example:
                // rect.Y 0, height 100 and GetSize 30 put the marker's top at y 70.
                if ((oBarType == BarType.Circle || oBarType == BarType.Square || oBarType == BarType.Star)) 
                    
                {
                    cell.Location = new Vector(rect.X+ rect.Width / 2 - cell.Width / 2,
                      rect.Y+  rect.Height-this.GetSize(rect, val,
                        min, max));
                }
                else
                {
                    switch (this.oBarPosition)
                    {
                        // Vertical bars use a fixed width of 20 and grow upward from the rect's
                        // bottom; Left places them 5 pixels in from the left edge.
                        case BarPosition.Left:
                            cell.Size = new FSize(20,
                                this.GetSize(rect, val, min, max));
                            if (cell.Height < 1 || cell.Width < 1)
                            {
                                cell.Visible = false;
                                return;
                            }
                            cell.Location = new Vector(
                                rect.Location.X + 5,
                                (rect.Location.Y + rect.Height) -
                                cell.Size.Height);

                            break;
                        case BarPosition.Center:
                            {
                                float size = GetSize(rect, val, min, max);
                                if (object.Equals(cell.Tag, "NegetiveBar"))
                                {
                                    ComputePoints((Path)cell, rect, size, false);
                                }
                                else if (object.Equals(cell.Tag, "PositiveBar"))
                                {
                                    ComputePoints((Path)cell, rect, size, true);
                                }
                                else
                                {
                                    // Untagged shapes get the fixed 20 width; tagged paths keep
                                    // the width ComputePoints set from rect.
                                    cell.Size = new FSize(20, this.GetSize(rect, val, min, max));
                                }
                                if ( cell.Height < 1 || cell.Width < 1)
                                {
                                    cell.Visible = false;
                                    return;
                                }
                                // Centres horizontally and bottom-aligns, so the bar's lower edge
                                // sits on the rect's bottom whatever its height.
                                cell.Location = new Vector(
                                    (rect.Width / 2) + rect.Location.X - cell.Width / 2,
                                    (rect.Location.Y + rect.Height) -
                                    cell.Size.Height);
                            }
                            break;
                        // Right puts the bar's left edge at the rect's horizontal centre rather
                        // than centring it.
                        case BarPosition.Right:
                            cell.Size = new FSize(20,
                                this.GetSize(rect, val, min, max));
                            if ( cell.Height < 1 || cell.Width < 1)
                            {
                                cell.Visible = false;
                                return;
                            }
                            cell.Location = new Vector(
                                (rect.Width / 2) + rect.Location.X,
                                (rect.Location.Y + rect.Height) -
                                cell.Size.Height);
                            break;
                        default:
                            cell.Size = new FSize(20,
                                this.GetSize(rect, val, min, max));
                            // Unlike the other cases, this one also hides the bar when the rect is
                            // narrower than the fixed 20-pixel width.
                            if (rect.Width < cell.Size.Width ||  cell.Height < 1 || cell.Width < 1)
                            {
                                cell.Visible = false;
                                return;
                            }
                            cell.Location = new Vector(
                                rect.Width / 2 + rect.Location.X,                                
                                rect.Location.Y + (rect.Height - cell.Size.Height));
                            break;
                    }
                
                
              }
            }
        }
        /// <summary>
        /// Maps val to a length along the bar axis: rect width when horizontal, height when
        /// vertical. With a negative min, negative values scale by val/min and positive ones by
        /// val/max, so each side of zero reaches the full extent at its own end. Otherwise the
        /// value is normalised to min..max and clamped, and a non-positive result becomes 1.
        /// </summary>
        private float GetSize(Rectangle rect,float val,float min,float max)
        {
            // Example: min 0, max 100 and val 30 give 0.3, so a 200-wide rect yields 60.
            float size = (val - min) / (max - min);
            
            if (this.oBarAlignment == BarAlignment.Horizontal)
            {
                // Only the horizontal branch returns 0 for a zero value; ComputePoints then hides
                // the path.
                if (val == 0)
                {
                    return 0f;
                }                
                if ( min < 0f && val < 0f)
                {
                    // This equals val/min: min -50 and val -20 give 1 - 30/50 = 0.4, so 40% of the
                    // width.
                    float w = 1f - (val - min) / (0 - min);
                    return w * rect.Width;

                }                
                if (min < 0f && val > 0f)
                {
                    float temp = ( val)/(max);                    
                    return temp * rect.Width;
                }

                // Over-range values fill the rect; a zero or negative width still yields 1.
                if (size > 1f)
                {
                    return rect.Width>0 ? rect.Width : 1;
                }
                if (size < 0f)
                {
                    return 1f;
                }
                float ret = size * rect.Width;
                if (ret > 0f)
                {
                    return ret;
                }
                return 1f;
            }
            else
            {                
                    // Same negative-side formula as the horizontal branch, measured against the
                    // height.
                    if (min < 0f && val < 0f)
                    {
                        float w = 1f - (val - min) / (0 - min);
                        return w * rect.Height;

                    }                
                    // With a negative min, zero and positive values are measured against max
                    // alone; val 0 gives 0 here and falls through to the 1-pixel floor below.
                    if (min < 0f)
                        size = val / max;
                    if (size > 1f)
                {
                    return rect.Height;
                }
                if (size < 0f)
                {
                    return 1f;
                }
                float temp = size * rect.Height;
                if (temp> 0f)
                {
                    return temp;
                }
               
                
                return 1f;
            }
        }
        /// <summary>
        /// Reshapes a cloned bar path in place: its template points are shifted by an offset built
        /// from rect and size, then two corner points on an edge of rect are appended and the
        /// outline closed. positive picks that edge: left (horizontal) or bottom (vertical) for
        /// positive bars, right or top for negative ones.
        /// </summary>
        private void ComputePoints(Path path, Rectangle rect,
                        float size, bool positive)
        {
            PathPointCollection points = path.PathPoints;
            PathPoint p1, p2;
            if (this.oBarAlignment == BarAlignment.Horizontal)
            {
                // Visibility is set only on the horizontal branch; a zero size from GetSize hides
                // the bar.
                path.Visible = size == 0 ? false : true;
                // The cross-axis dimension is forced to the rect's; the vertical branch does the
                // same for width.
                path.Height = rect.Height;
                if (positive)
                {
                    // Example: rect at (10, 5) and size 60 shift the points by (70, 5); the
                    // appended corners are (10, rect.Bottom) then (10, 5).
                    points.Translate(new Vector(rect.Location.X + size,
                   rect.Location.Y));
                    p1 = new PathPoint(rect.X, rect.Bottom);
                    p2 = new PathPoint(rect.X, rect.Y);
                }
                else
                {
                    // Negative bars shift by the rect's right edge minus size and close against
                    // the right edge, top corner first, then bottom.
                    points.Translate(new Vector(rect.Location.X +
                        rect.Width - size, rect.Location.Y));
                    p1 = new PathPoint(rect.X + rect.Width, rect.Y);
                    p2 = new PathPoint(rect.X + rect.Width, rect.Bottom);
                }

            }
            else
            {
                path.Width = rect.Width;
                if (positive)
                {
                    points.Translate(new Vector(rect.Location.X,
                    rect.Bottom - size));
                    p1 = new PathPoint(rect.Left, rect.Bottom);
                    p2 = new PathPoint(rect.Right, rect.Bottom);
                }
                else
                {
                    points.Translate(new Vector(rect.Location.X,
                   rect.Top + size));
                    p1 = new PathPoint(rect.Left, rect.Y);
                    p2 = new PathPoint(rect.Right, rect.Y);
                }
            }
            // The corners are appended after the shift, so the offset does not move them.
            points.Add(p1);
            points.Add(p2);
            path.Closed = true;

        }
        /// <summary>
        /// Picks the template for the current bar type and clones it, so each cell gets its own
        /// element. Normal and ProgressBar share one choice: the sign of val selects the negative
        /// or positive path, and alignment selects the horizontal set or the V-prefixed vertical
        /// set. Unlisted types fall back to the horizontal positive bar.
        /// </summary>
        private Element GetCurrentShape(float val)
        {
            switch (this.oBarType)
            {
                case BarType.Normal:
                    {
                        if (this.oBarAlignment == BarAlignment.Horizontal)
                        {
                            if (val < 0)
                            {
                                return NegetiveBar.Clone();
                            }
                            return this.PositiveBar.Clone();
                        }
                        if (val < 0)
                        {
                            return VNegetiveBar.Clone();
                        }
                        return this.VPositiveBar.Clone();

                    }
                case BarType.Circle:
                    return this.Circle.Clone();
                case BarType.Gant:
                    return this.Gantt.Clone();
                case BarType.ProgressBar:
                    {
                        if (this.oBarAlignment == BarAlignment.Horizontal)
                        {
                            if (val < 0)
                            {
                                return NegetiveBar.Clone();
                            }
                            return this.PositiveBar.Clone();
                        }
                        if (val < 0)
                        {
                            return VNegetiveBar.Clone();
                        }
                        return this.VPositiveBar.Clone();
                    }
                case BarType.Square:
                    return this.Square.Clone();
                case BarType.Star:
                    return this.Star.Clone();
                default: return this.PositiveBar.Clone();
            }
        }
        /// <summary>
        /// Maps the bar style setting to a style name registered in InitializeComponent. The name
        /// replaces whatever style the template carried, and unlisted values fall back to Normal.
        /// </summary>
        private void SetShapeStyle(Element shape)
        {
            switch (this.oBarStyle)
            {
                case BarStyle.Normal:
                    shape.Style = "Normal";
                    break;
                case BarStyle.Cylinder:
                    shape.Style = "Cylinder";
                    break;
                case BarStyle.DoubleCylinder:
                    shape.Style = "DoubleCylinder";
                    break;
                case BarStyle.FrameBorder:
                    shape.Style = "FrameBorder";
                    break;
                case BarStyle.SemiTransparent:
                    shape.Style = "SemiTransparent";
                    break;
                case BarStyle.Solid:
                    shape.Style = "Solid";
                    break;
                case BarStyle.TopLeftLight:
                    shape.Style = "TopLeftLight";
                    break;
                default: shape.Style = "Normal";
                    break;
            }
        }
        /// <summary>
        /// Copies the caller's font, colour and alignment into ValueText, then lays out the cell
        /// through the other overload. Font size is set here, which the TextFont setter does not
        /// do.
        /// </summary>
        public void AddCell(Rectangle rect, Color color, float val, float min, float max,bool addText,string text,Color textColor,StringFormat format,Font font)
        {
            ValueText.TextAppearance.FontStyle = font.Style;
            ValueText.TextAppearance.FaceName =font.FontFamily.Name;
            ValueText.TextAppearance.Size = font.Size;
            ValueText.TextAppearance.Color = textColor;
            ValueText.TextAppearance.HorizontalAlignment = format.Alignment; 
            ValueText.TextAppearance.VerticalAlignment = format.LineAlignment;
                ValueText.Text = text;
            AddCell(rect, color, val, min, max,addText);
        }
        /// <summary>
        /// Adds one cell for val to the picture. The incoming rect is narrowed to newRect, the
        /// strip where the shape may extend. When min is negative, zero is placed at (0 - min)/(max
        /// - min) of the extent, and positive and negative values get the parts on either side of
        /// it. Nothing is added when newRect is under one pixel in either dimension.
        /// </summary>
        public void AddCell(Rectangle rect, Color color, float val, float min, float max, bool addText)
        {
            // Clamping min to at most zero keeps zero inside the range, so a positive min still
            // measures from zero; after this, min >= 0 means min is exactly 0.
            min = min > 0 ? 0 : min;
            Rectangle newRect= default(Rectangle) ;
            // Integer halves: a 21-high rect gives height 10 and top = rect.Top + 10 - 5, a
            // half-height band centred in the row.
            float height = rect.Height / 2;
            float width = rect.Width / 2;
            float top = rect.Top + rect.Height / 2 - height / 2;
            float left = rect.Left + rect.Width / 2 - width / 2;
            Element cell = this.GetCurrentShape(val);
            // Styles are shared by name, so setting StartColor changes the fill of every element
            // that uses this style, not only this cell.
            if (base.Styles[cell.Style].Fill is GradientFill)
            {
                ((GradientFill)base.Styles[cell.Style].Fill).StartColor = color;
            }
            if (this.oBarAlignment == BarAlignment.Horizontal)
            {
                if (oBarType == BarType.Circle || oBarType == BarType.Square || oBarType == BarType.Star)
                {
                    // newRect starts one marker width in from rect and is two marker widths
                    // shorter.
                    if (min >= 0)
                    {
                        newRect = new Rectangle(new Point((int)(rect.X + cell.Width), rect.Y),
                        new Size((int)(rect.Width - 2 * cell.Width),
                        rect.Height));
                    }
                    else
                    {
                        // Example: min -50, max 50 and width 200 put zero at xPos 100; positive
                        // markers use the part right of it and negative ones the part left of it,
                        // each shortened by two marker widths.
                        float mapped0 = (0 - min) / (max - min);
                        float xPos = mapped0 * rect.Width;
                        if (val >= 0)
                        {
                            float width1 =(rect.Width- xPos)- 2 * cell.Width;
                            newRect = new Rectangle(new Point((int)(rect.X + xPos), (int)top),
                        new Size((int)(width1),(int)height));
                        }
                        else
                        {
                            float width1 = (xPos) - 2 * cell.Width;
                            newRect = new Rectangle(new Point((int)(rect.X + cell.Width), (int)top),
                        new Size((int)(width1), (int)height));

                            
                        }
                    }
                }
                else
                {
                    if (min >= 0)
                    {
                        // With no negative side, the bar strip is the centred half-height band, 10
                        // pixels shorter than rect.
                        newRect = new Rectangle(new Point(rect.X, (int)top),
                        new Size(rect.Width - 10, (int)height));
                    }
                    else
                    {
                        // Example: min -50, max 50 and width 200 give xPos 100; a positive bar
                        // gets x = rect.X + 102 with width 95, a negative bar x = rect.X + 2 with
                        // width 98.
                        float mapped0 = (0 - min) / (max - min);
                        float xPos = mapped0 * rect.Width;
                        if (val >= 0)
                        {
                            float width1 = rect.Width - xPos;
                            
                            newRect = new Rectangle(new Point(rect.X + (int)xPos + 2, (int)top),
                            new Size((int)width1 - 5, (int)height));
                        }
                        else
                        {
                            float width1 = xPos;
                            newRect = new Rectangle(new Point(rect.X + 2, (int)top),
                            new Size((int)width1 - 2, (int)height));
                        }
                    }

                }
            }
            else
            {
                if (oBarType == BarType.Circle || oBarType == BarType.Square || oBarType == BarType.Star)
                {
                    if (min >= 0)
                    {
                        newRect = new Rectangle(new Point(rect.X, (int)(rect.Y + cell.Height)),
                        new Size(rect.Width,
                        (int)(rect.Height - 2 * cell.Height)));
                    }
                    else
                    {
                        float mapped0 = (0 - min) / (max - min);
                        float yPos = mapped0 * rect.Height;
                        if (val >= 0)
                        {
                            float height1 = (rect.Height - yPos) - 2 * cell.Height;
                            newRect = new Rectangle(new Point(rect.X, (int)(rect.Y + yPos)),
                        new Size((int)(rect.Width), (int)(height1)));
                        }
                        else
                        {
                            float height1 = (yPos ) - 2 * cell.Height;
                            newRect = new Rectangle(new Point(rect.X, (int)(rect.Y + cell.Height)),
                        new Size((int)cell.Width, (int)(height1 )));

                        }
                    }
                }
                else
                {
                    // Vertical bars get a half-width strip centred horizontally, inset 5 pixels at
                    // the top and bottom.
                    if (min >= 0)
                    {
                        newRect = new Rectangle(new Point((int)left, rect.Y + 5),
                        new Size((int)width, (rect.Height - 10)));
                    }
                    else
                    {
                        // Example: min -50, max 50 and height 100 give yPos 50 and height1 50;
                        // positive bars use the top strip from rect.Y (height 45), negative bars
                        // the strip from rect.Y + 50 (height 48).
                        float mapped0 = (0 - min) / (max - min);
                        float yPos = mapped0 * rect.Height;
                        float height1 = rect.Height - yPos;
                        if (val >= 0)
                        {
                            newRect = new Rectangle(new Point(rect.X, (rect.Y)),
                            new Size((int)width, (int)height1-5));
                        }
                        else
                        {
                            newRect = new Rectangle(new Point(rect.X + 2, rect.Y + (int)height1),
                            new Size((int)width, (int)(yPos)-2));

                        }
                    }


                }
            }
            

            // A degenerate strip returns before the cell is styled or added, so that value leaves
            // no element.
            if (newRect.Width < 1 || newRect.Height < 1)
            {
                return;
            }
            // Cells that SetPosition hides before placing keep this origin location.
            cell.Location = new Vector(0, 0);
            SetShapeStyle(cell);
            // Repeated because SetShapeStyle may have switched the cell to a different style name
            // than the template's; the colour has to reach the style actually used.
            if(base.Styles[cell.Style].Fill is GradientFill)
            {
                ((GradientFill)base.Styles[cell.Style].Fill).StartColor = color;
            }
            SetPosition(cell,newRect, val, min, max);
            Elements.Add(cell);

            // Progress bars also get a frame clone matching newRect: horizontally shifted 1 pixel
            // right, vertically 2 pixels wider and starting 1 pixel left.
            if( this.oBarType== BarType.ProgressBar)
            {
                Prodige.Drawing.Rectangle r = (Prodige.Drawing.Rectangle)this.ProgressBarFrame.Clone();
                if (oBarAlignment == BarAlignment.Horizontal)
                {
                    r.Size = newRect.Size;
                    r.Location = new Vector(newRect.Location.X + 1, newRect.Location.Y);
                }
                else
                {
                    r.Size = new FSize(newRect.Size.Width + 2, newRect.Size.Height);
                    r.Location = new Vector(newRect.Location.X - 1, newRect.Location.Y);
                }
                 Elements.Add(r);
            }
        }
        #region ICellPainter Members
        public float Max
        {
            set
            {
                oMax = value;
            }
        }
        public float Min
        {
            set { oMin = value; }
        }

        /// <summary>
        /// Removes every element, including the templates added in InitializeComponent; the
        /// template fields still hold them, so GetCurrentShape can keep cloning after a clear.
        /// </summary>
        public void ClearCells()
        {
            this.Bar.Enabled = false;
            this.Elements.Clear();
        }


        /// <summary>
        /// Draws the current element list onto g through the base picture.
        /// </summary>
        public void Render(Graphics g)
        {
            base.RenderTo((System.Drawing.Graphics)g);
        }


        #endregion

        #region ICellPainter Members


        public void DrawRect(Graphics g, float val, int min, int max, Rectangle rect)
        {
        }

        #endregion

        #region ICellPainter Members

        /// <summary>
        /// Reading builds a new Font from ValueText's appearance on each call; writing copies only
        /// the face name and style, leaving the size unchanged.
        /// </summary>
        public Font TextFont
        {
            get
            {
                return new Font(ValueText.TextAppearance.FaceName,
                    ValueText.TextAppearance.Size,
                    ValueText.TextAppearance.FontStyle);
            }
            set
            {
                ValueText.TextAppearance.FaceName = value.Name;
                ValueText.TextAppearance.FontStyle = value.Style;
            }
        }

        #endregion

        #region ICellPainter Members

        /// <summary>
        /// Read by GetSize, SetPosition, ComputePoints and AddCell at call time, so a change
        /// affects only cells added afterwards.
        /// </summary>
        public BarAlignment PainterAlignment
        {
            get
            {
                return oBarAlignment;
            }
            set
            {
                oBarAlignment = value;
            }
        }

        /// <summary>
        /// Consulted only by SetPosition, and only for non-marker types.
        /// </summary>
        public BarPosition PainterPosition
        {
            get
            {
                return oBarPosition;
            }
            set
            {
                oBarPosition = value;
            }
        }
        public int MaxValue {
            get
            {
                return maxValue;
            }
            set
            {
                maxValue = value;
            }
        }

        #endregion

        #region ICellPainter Members


        /// <summary>
        /// Chooses the template in GetCurrentShape, and whether AddCell and SetPosition treat the
        /// cell as a marker, a bar or a progress bar.
        /// </summary>
        public BarType PainterType
        {
            get
            {
                return oBarType;
            }
            set
            {
                oBarType = value;
            }
        }

        #endregion

        #region ICellPainter Members


        /// <summary>
        /// Mapped to a style name by SetShapeStyle for each new cell.
        /// </summary>
        public BarStyle PainterStyle
        {
            get
            {
                return oBarStyle;
            }
            set
            {
                oBarStyle = value;
            }
        }

        #endregion

    }
}
