// Stand-in for Prodige.Drawing.Styles: fills, strokes, line caps, text and render appearances and
// named styles (optionally based on another style); each fill makes the GDI+ brush that paints a
// shape's bounds.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Prodige.Drawing.Styles
{
    public enum GradientType
    {
        Linear, SigmaBell, Bell, Triangular, Reflected, Ellipse, Path, Rectangle, Radial, Circular,
        Center, Zoom, Vertical, Custom, Normal, None, Simple, TwoColor, ThreeColor, Multicolor, Line,
        Horizontal, HorizontalCenter, VerticalCenter, BackwardDiagonal, Alternating, BufferedPath,
        Cylinder, Extrapolation, FromCenter, LeftCenter, ToLeft, TopBottom
    }

    public enum PathType
    {
        Rectangle, RectangleBarycentric, Ellipse, Circle, Radial, ByPoints, PolyPath, Hatch, Rational,
        Both, CenterPoint, CircleWithHole, Diamond, Gaussian, Gradient, HullPath, InverseCenterCircle,
        InvertRectangle, Manual, Path, Point, PrismLightShape, RadialGradient, RectangleGradient,
        SelectionPath, ThreeColor, TwoPointRadial
    }

    public enum PathGradientQuality
    {
        Performance, Low, Normal, Medium, High, HighQuality, HighSpeed, Proof, AntiAlias, Gamma,
        FastDither, FastNoDither, TriangleDither, BQ1_High
    }

    /// <summary>How gradient points and bounds are given: relative to the shape's bounds (Relative and its synonyms) or absolute.</summary>
    public enum FillCoordinateType { Normal, Relative, Absolute, RelativeToBoundingBoxOfElement, RelativeToBounds, Shape, Unit }

    public enum GradientAngleType { Normalized, Vector, Angle, AngleType, FigureAngle }

    /// <summary>How an image fill is fitted to the shape.</summary>
    public enum ImageBoundsType { Bounded, RelativeToBounds, RelativeToElementSize }

    /// <summary>Whether a style's appearance wins over what the element sets itself (High, Appearance, Self).</summary>
    public enum StylePrecedence { Local, Lowest, High, Appearance, Self }

    /// <summary>A colour at a position (0..1) along a gradient.</summary>
    public class GradientColor
    {
        public GradientColor(float position, Color color) { Position = position; Color = color; }
        public float Position { get; set; }
        public Color Color { get; set; }
    }

    /// <summary>A blend factor (0..1 of the end colour) at a position (0..1) along a gradient.</summary>
    public class BlendFactor
    {
        public BlendFactor(float position, float factor) { Position = position; Factor = factor; }
        public float Position { get; set; }
        public float Factor { get; set; }
    }

    public class GradientColorCollection : Collection<GradientColor>
    {
        public void AddRange(GradientColor[] items) { foreach (GradientColor i in items) Add(i); }
    }

    public class BlendFactorCollection : Collection<BlendFactor>
    {
        public void AddRange(BlendFactor[] items) { foreach (BlendFactor i in items) Add(i); }
    }

    public abstract class Fill
    {
        /// <summary>A brush painting the given bounds.</summary>
        public abstract Brush CreateBrush(RectangleF bounds);

        /// <summary>A brush painting the given bounds of the owner element (image fills look their image up through it).</summary>
        public virtual Brush CreateBrush(RectangleF bounds, Element owner) { return CreateBrush(bounds); }

        /// <summary>Opacity 0 (invisible) .. 1 (opaque) of the fill's colours.</summary>
        public virtual float Opacity { get; set; }

        /// <summary>Back to the fill's initial appearance.</summary>
        public virtual void Reset() { }

        /// <summary>A copy of the fill (colour stops copied too).</summary>
        public virtual Fill Clone() { return (Fill)MemberwiseClone(); }

        internal static Color WithOpacity(Color color, float opacity)
        {
            return Color.FromArgb((int)Math.Round(Math.Max(0f, Math.Min(1f, opacity)) * 255f), color);
        }
    }

    public class SolidFill : Fill
    {
        public SolidFill() : this(Color.Black) { }
        public SolidFill(Color color) { Color = color; }
        /// <summary>A black fill with the given opacity (0 = invisible).</summary>
        public SolidFill(float opacity) { Color = WithOpacity(Color.Black, opacity); }

        public Color Color { get; set; }
        public override float Opacity { get { return Color.A / 255f; } set { Color = WithOpacity(Color, value); } }

        public override void Reset() { Color = Color.Black; }

        public override Brush CreateBrush(RectangleF bounds) { return new SolidBrush(Color); }
    }

    public class HatchFill : Fill
    {
        public HatchFill(HatchStyle style, Color foreColor, Color backColor)
        {
            HatchStyle = style;
            ForeColor = foreColor;
            BackColor = backColor;
        }

        public HatchStyle HatchStyle { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Color ForegroundColor { get { return ForeColor; } set { ForeColor = value; } }
        public Color BackgroundColor { get { return BackColor; } set { BackColor = value; } }
        public float BackgroundOpacity { get { return BackColor.A / 255f; } set { BackColor = WithOpacity(BackColor, value); } }
        /// <summary>Opacity of the foreground; setting it sets both colours' opacity.</summary>
        public override float Opacity
        {
            get { return ForeColor.A / 255f; }
            set { ForeColor = WithOpacity(ForeColor, value); BackgroundOpacity = value; }
        }

        public override Brush CreateBrush(RectangleF bounds) { return new HatchBrush(HatchStyle, ForeColor, BackColor); }
    }

    public abstract class GradientFill : Fill
    {
        private Color _start = Color.White, _end = Color.Black;
        private FRectangle? _bounds;

        protected GradientFill() : this(GradientType.Linear) { }
        protected GradientFill(GradientType type)
        {
            GradientType = type;
            BlendFocus = 1f;
            BlendFocusScale = 1f;
            FocusScaling = new Scaling(1f, 1f);
        }

        public GradientType GradientType { get; set; }
        public Color StartColor { get { return _start; } set { _start = value; } }
        public Color EndColor { get { return _end; } set { _end = value; } }
        public float StartOpacity { get { return _start.A / 255f; } set { _start = WithOpacity(_start, value); } }
        public float EndOpacity { get { return _end.A / 255f; } set { _end = WithOpacity(_end, value); } }
        /// <summary>The larger of the two end opacities; setting it sets both.</summary>
        public override float Opacity
        {
            get { return Math.Max(StartOpacity, EndOpacity); }
            set { StartOpacity = value; EndOpacity = value; }
        }
        public float Angle { get; set; }
        public GradientAngleType AngleType { get; set; }
        public float BlendFocus { get; set; }
        public float BlendFocusScale { get; set; }
        public Vector FocusPoint { get; set; }
        public Scaling FocusScaling { get; set; }
        public GradientColorCollection GradientColors { get { return _colors; } }
        private GradientColorCollection _colors = new GradientColorCollection();
        public BlendFactorCollection BlendFactors { get { return _factors; } }
        private BlendFactorCollection _factors = new BlendFactorCollection();
        public WrapMode WrapMode { get; set; }
        public bool GammaCorrection { get; set; }
        /// <summary>How gradient points are given (set by the constructors).</summary>
        protected FillCoordinateType CoordinateType { get; set; }

        /// <summary>The area the gradient spans, as fractions of the shape's bounds (until set, the bounds themselves).</summary>
        public FRectangle Bounds
        {
            get { return _bounds ?? new FRectangle(0f, 0f, 1f, 1f); }
            set { _bounds = value; }
        }

        /// <summary>The shape's bounds narrowed or widened by Bounds.</summary>
        protected RectangleF GradientArea(RectangleF shapeBounds)
        {
            if (!_bounds.HasValue) return shapeBounds;
            FRectangle f = _bounds.Value;
            return new RectangleF(shapeBounds.X + f.X * shapeBounds.Width, shapeBounds.Y + f.Y * shapeBounds.Height,
                f.Width * shapeBounds.Width, f.Height * shapeBounds.Height);
        }

        /// <summary>A point given in the fill's coordinate type placed in the area.</summary>
        protected PointF Place(Vector p, RectangleF area)
        {
            if (CoordinateType == FillCoordinateType.Absolute || CoordinateType == FillCoordinateType.Normal || CoordinateType == FillCoordinateType.Shape)
                return p;
            return new PointF(area.X + p.X * area.Width, area.Y + p.Y * area.Height);
        }

        public override void Reset()
        {
            _start = Color.White;
            _end = Color.Black;
            _colors = new GradientColorCollection();
            _factors = new BlendFactorCollection();
            BlendFocus = 1f;
            BlendFocusScale = 1f;
            FocusPoint = Vector.Empty;
            FocusScaling = new Scaling(1f, 1f);
            _bounds = null;
        }

        public override Fill Clone()
        {
            var f = (GradientFill)base.Clone();
            f._colors = new GradientColorCollection();
            foreach (GradientColor c in _colors) f._colors.Add(new GradientColor(c.Position, c.Color));
            f._factors = new BlendFactorCollection();
            foreach (BlendFactor b in _factors) f._factors.Add(new BlendFactor(b.Position, b.Factor));
            return f;
        }

        /// <summary>Multi-colour stops as GDI+ interpolation colours, or null when fewer than two.</summary>
        protected ColorBlend GetColorBlend()
        {
            if (_colors.Count < 2) return null;
            var cb = new ColorBlend(_colors.Count);
            for (int i = 0; i < _colors.Count; i++)
            {
                cb.Colors[i] = _colors[i].Color;
                cb.Positions[i] = Math.Max(0f, Math.Min(1f, _colors[i].Position));
            }
            cb.Positions[0] = 0f;
            cb.Positions[_colors.Count - 1] = 1f;
            return cb;
        }

        /// <summary>Blend factors as a GDI+ Blend, or null when fewer than two.</summary>
        protected Blend GetBlend()
        {
            if (_factors.Count < 2) return null;
            var b = new Blend(_factors.Count);
            for (int i = 0; i < _factors.Count; i++)
            {
                b.Factors[i] = _factors[i].Factor;
                b.Positions[i] = Math.Max(0f, Math.Min(1f, _factors[i].Position));
            }
            b.Positions[0] = 0f;
            b.Positions[_factors.Count - 1] = 1f;
            return b;
        }
    }

    public class LinearGradientFill : GradientFill
    {
        private Vector? _startPoint, _endPoint;

        public LinearGradientFill() { }
        public LinearGradientFill(GradientType type) : base(type) { }

        /// <summary>A gradient whose two ends have the given opacities.</summary>
        public LinearGradientFill(float startOpacity, float endOpacity)
        {
            StartOpacity = startOpacity;
            EndOpacity = endOpacity;
        }

        /// <summary>A gradient running from startPoint to endPoint, as fractions of the bounds.</summary>
        public LinearGradientFill(Vector startPoint, Vector endPoint)
            : this(startPoint, endPoint, FillCoordinateType.Relative) { }

        /// <summary>A gradient running from startPoint to endPoint (fractions of the bounds for the relative coordinate types).</summary>
        public LinearGradientFill(Vector startPoint, Vector endPoint, FillCoordinateType coordinateType)
            : this(startPoint, endPoint, coordinateType, GradientType.Linear) { }

        public LinearGradientFill(Vector startPoint, Vector endPoint, FillCoordinateType coordinateType, GradientType type)
            : base(type)
        {
            _startPoint = startPoint;
            _endPoint = endPoint;
            CoordinateType = coordinateType;
        }

        public LinearGradientFill(float x1, float y1, float x2, float y2, FillCoordinateType coordinateType, GradientType type)
            : this(new Vector(x1, y1), new Vector(x2, y2), coordinateType, type) { }

        public override Brush CreateBrush(RectangleF bounds)
        {
            RectangleF area = GradientArea(bounds);
            LinearGradientBrush b = null;
            if (_startPoint.HasValue && _endPoint.HasValue)
            {
                PointF p1 = Place(_startPoint.Value, area), p2 = Place(_endPoint.Value, area);
                if (p1 != p2) b = new LinearGradientBrush(p1, p2, StartColor, EndColor);
            }
            if (b == null)
            {
                var r = new RectangleF(area.X - 0.5f, area.Y - 0.5f, Math.Max(1f, area.Width + 1f), Math.Max(1f, area.Height + 1f));
                b = new LinearGradientBrush(r, StartColor, EndColor, Angle);
            }
            float focus = Math.Max(0f, Math.Min(1f, BlendFocus)), scale = Math.Max(0f, Math.Min(1f, BlendFocusScale));
            if (GradientType == GradientType.SigmaBell)
                b.SetSigmaBellShape(focus, scale);
            else if (GradientType == GradientType.Bell || GradientType == GradientType.Triangular || GradientType == GradientType.Reflected)
                b.SetBlendTriangularShape(focus, scale);
            Blend blend = GetBlend();
            if (blend != null) b.Blend = blend;
            ColorBlend colors = GetColorBlend();
            if (colors != null) b.InterpolationColors = colors;
            b.GammaCorrection = GammaCorrection;
            return b;
        }
    }

    public class PathGradientFill : GradientFill
    {
        public PathGradientFill() : base(GradientType.Rectangle) { }
        public PathGradientFill(GradientType type) : base(type) { }
        public PathGradientFill(FillCoordinateType coordinateType, GradientType type) : base(type) { CoordinateType = coordinateType; }

        public PathType PathType { get; set; }
        public PathGradientQuality Quality { get; set; }

        /// <summary>
        /// Start colour at the centre (moved by FocusPoint, in half-extents of the bounds), end
        /// colour on the outline: an ellipse for the elliptic kinds, else the bounds rectangle.
        /// </summary>
        public override Brush CreateBrush(RectangleF bounds)
        {
            RectangleF area = GradientArea(bounds);
            var r = new RectangleF(area.X, area.Y, Math.Max(1f, area.Width), Math.Max(1f, area.Height));
            using (var path = new GraphicsPath())
            {
                if (GradientType == GradientType.Ellipse || GradientType == GradientType.Radial || GradientType == GradientType.Circular
                    || PathType == PathType.Ellipse || PathType == PathType.Circle)
                    path.AddEllipse(r);
                else
                    path.AddRectangle(r);
                var b = new PathGradientBrush(path);
                b.CenterColor = StartColor;
                b.SurroundColors = new[] { EndColor };
                float fx = Math.Max(-1f, Math.Min(1f, FocusPoint.X)), fy = Math.Max(-1f, Math.Min(1f, FocusPoint.Y));
                b.CenterPoint = new PointF(r.X + r.Width / 2f * (1f + fx), r.Y + r.Height / 2f * (1f + fy));
                b.FocusScales = new PointF(Math.Max(0f, Math.Min(1f, FocusScaling.X)), Math.Max(0f, Math.Min(1f, FocusScaling.Y)));
                if (BlendFocus < 1f || BlendFocusScale < 1f)
                    b.SetSigmaBellShape(Math.Max(0f, Math.Min(1f, BlendFocus)), Math.Max(0f, Math.Min(1f, BlendFocusScale)));
                Blend blend = GetBlend();
                if (blend != null) b.Blend = blend;
                ColorBlend colors = GetColorBlend();
                if (colors != null) b.InterpolationColors = colors;
                return b;
            }
        }
    }

    /// <summary>
    /// An image painted over the shape: given directly, or by the name of an image in the
    /// ImageDataObjects of the shape's pictures. Stretched over the bounds, tiled by WrapMode.
    /// </summary>
    public class ImageFill : Fill, IDisposable
    {
        public ImageFill() { WrapMode = WrapMode.Tile; Opacity = 1f; }
        public ImageFill(string imageData) : this() { ImageData = imageData; }
        public ImageFill(string imageData, WrapMode wrapMode) : this(imageData) { WrapMode = wrapMode; }
        public ImageFill(Image image) : this() { Image = image; }

        /// <summary>Name of the image in the picture's ImageDataObjects.</summary>
        public string ImageData { get; set; }
        public Image Image { get; set; }
        public Image SystemImage { get { return Image; } set { Image = value; } }
        public WrapMode WrapMode { get; set; }
        public ImageBoundsType BoundsType { get; set; }

        public override Brush CreateBrush(RectangleF bounds) { return CreateBrush(bounds, null); }

        public override Brush CreateBrush(RectangleF bounds, Element owner)
        {
            Image img = Image;
            for (Picture p = owner != null ? owner.Picture : null; img == null && p != null; p = p.PictureParent)
                if (ImageData != null) img = p.ImageDataObjects.Find(ImageData);
            if (img == null || img.Width <= 0 || img.Height <= 0 || bounds.Width <= 0f || bounds.Height <= 0f)
                return new SolidBrush(Color.Transparent);
            var brush = new TextureBrush(img, WrapMode);
            brush.TranslateTransform(bounds.X, bounds.Y);
            if (BoundsType != ImageBoundsType.Bounded || WrapMode == WrapMode.Clamp)
                brush.ScaleTransform(bounds.Width / img.Width, bounds.Height / img.Height);
            return brush;
        }

        /// <summary>Lets go of the image (its owner disposes it).</summary>
        public void Dispose() { Image = null; }
    }

    /// <summary>Base of the appearances (stroke, text); Clone copies one.</summary>
    public abstract class Appearance : ICloneable
    {
        public virtual object Clone() { return MemberwiseClone(); }
    }

    /// <summary>Something painted with a fill (a stroke, text); Color reads and sets a solid fill's colour.</summary>
    public class FillParent : Appearance
    {
        public Fill Fill { get; set; }

        public Color Color
        {
            get { var s = Fill as SolidFill; return s != null ? s.Color : Color.Empty; }
            set { var s = Fill as SolidFill; if (s != null) s.Color = value; else Fill = new SolidFill(value); }
        }

        /// <summary>The fill's brush over the bounds (black when there is no fill).</summary>
        public Brush CreateBrush(RectangleF bounds, Element owner)
        {
            return (Fill ?? new SolidFill(Color.Black)).CreateBrush(bounds, owner);
        }

        /// <summary>A copy with its own copy of the fill.</summary>
        public override object Clone()
        {
            var f = (FillParent)base.Clone();
            if (Fill != null) f.Fill = Fill.Clone();
            return f;
        }
    }

    /// <summary>A custom line end drawn by a pen.</summary>
    public abstract class CustomCap
    {
        public abstract CustomLineCap CreateLineCap();
    }

    /// <summary>An arrow head of the given width and height (in stroke widths).</summary>
    public class ArrowCap : CustomCap
    {
        public ArrowCap(float width, float height)
        {
            Width = width;
            Height = height;
            WidthScale = 1f;
        }

        public float Width { get; set; }
        public float Height { get; set; }
        /// <summary>How far the base of the arrow is pulled in towards its tip.</summary>
        public float MiddleInset { get; set; }
        /// <summary>Scale of the cap relative to the stroke width.</summary>
        public float WidthScale { get; set; }

        public override CustomLineCap CreateLineCap()
        {
            var cap = new AdjustableArrowCap(Width, Height, true);
            cap.MiddleInset = MiddleInset;
            cap.WidthScale = WidthScale;
            return cap;
        }
    }

    public class Stroke : FillParent
    {
        public Stroke() : this(Color.Black) { }
        public Stroke(Color color) : this(new SolidFill(color)) { }
        public Stroke(Fill fill)
        {
            Fill = fill;
            Width = 1f;
            TransformWidth = true;
            Alignment = PenAlignment.Center;
            LineJoin = LineJoin.Miter;
            DashStyle = DashStyle.Solid;
        }

        public float Width { get; set; }
        public bool TransformWidth { get; set; }
        public PenAlignment Alignment { get; set; }
        public LineJoin LineJoin { get; set; }
        public LineCap StartCap { get; set; }
        public LineCap EndCap { get; set; }
        public DashStyle DashStyle { get; set; }
        public CustomCap CustomEndCap { get; set; }

        /// <summary>Opacity of the stroke's fill.</summary>
        public float Opacity
        {
            get { return Fill != null ? Fill.Opacity : 1f; }
            set { if (Fill != null) Fill.Opacity = value; }
        }

        /// <summary>A pen over the given bounds; width 0 draws a one-pixel hairline.</summary>
        public Pen CreatePen(RectangleF bounds) { return CreatePen(bounds, null); }

        public Pen CreatePen(RectangleF bounds, Element owner)
        {
            Pen pen;
            using (Brush brush = CreateBrush(bounds, owner))
                pen = new Pen(brush, Width);
            pen.Alignment = Alignment;
            pen.LineJoin = LineJoin;
            pen.StartCap = StartCap;
            pen.EndCap = EndCap;
            pen.DashStyle = DashStyle;
            if (CustomEndCap != null) pen.CustomEndCap = CustomEndCap.CreateLineCap();
            return pen;
        }

        public new Stroke Clone() { return (Stroke)base.Clone(); }
    }

    public class TextAppearance : FillParent
    {
        public TextAppearance() : this(Color.Black) { }
        public TextAppearance(Color color) : this(new SolidFill(color)) { }
        public TextAppearance(Fill fill)
        {
            Fill = fill;
            FaceName = "Microsoft Sans Serif";
            Size = 8.25f;
            FontStyle = FontStyle.Regular;
            HorizontalAlignment = StringAlignment.Near;
            VerticalAlignment = StringAlignment.Near;
            RenderingHint = TextRenderingHint.SystemDefault;
            Trimming = StringTrimming.None;
            Wrap = true;
            FillVisible = true;
        }

        public string FaceName { get; set; }
        public float Size { get; set; }
        public FontStyle FontStyle { get; set; }
        public bool Underline { get; set; }
        public StringAlignment HorizontalAlignment { get; set; }
        public StringAlignment VerticalAlignment { get; set; }
        public float LeftPadding { get; set; }
        public float TopPadding { get; set; }
        public float RightPadding { get; set; }
        public float BottomPadding { get; set; }
        public TextRenderingHint RenderingHint { get; set; }
        public StringTrimming Trimming { get; set; }
        public bool Wrap { get; set; }
        public bool WholeLines { get; set; }
        public bool IncludeTrailingSpaces { get; set; }
        public bool ClipToBounds { get; set; }
        public bool RightToLeft { get; set; }
        public bool Vertical { get; set; }
        /// <summary>Whether the text is painted with its fill.</summary>
        public bool FillVisible { get; set; }
        public Stroke Stroke { get; set; }
        public bool StrokeVisible { get; set; }

        public Font CreateFont()
        {
            return new Font(FaceName, Size <= 0f ? 8.25f : Size, Underline ? FontStyle | FontStyle.Underline : FontStyle);
        }

        public StringFormat CreateFormat()
        {
            var f = new StringFormat();
            f.Alignment = HorizontalAlignment;
            f.LineAlignment = VerticalAlignment;
            f.Trimming = Trimming;
            if (!Wrap) f.FormatFlags |= StringFormatFlags.NoWrap;
            if (!ClipToBounds) f.FormatFlags |= StringFormatFlags.NoClip;
            if (RightToLeft) f.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            if (Vertical) f.FormatFlags |= StringFormatFlags.DirectionVertical;
            if (WholeLines) f.FormatFlags |= StringFormatFlags.LineLimit;
            if (IncludeTrailingSpaces) f.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            return f;
        }

        /// <summary>The text brush: the fill's, or transparent when FillVisible is off.</summary>
        public new Brush CreateBrush(RectangleF bounds, Element owner)
        {
            return FillVisible ? base.CreateBrush(bounds, owner) : new SolidBrush(Color.Transparent);
        }

        /// <summary>A copy with its own copies of fill and stroke.</summary>
        public override object Clone()
        {
            var t = (TextAppearance)base.Clone();
            if (Stroke != null) t.Stroke = Stroke.Clone();
            return t;
        }
    }

    public class RenderAppearance
    {
        public RenderAppearance() : this(SmoothingMode.Default) { }
        public RenderAppearance(SmoothingMode smoothingMode)
        {
            SmoothingMode = smoothingMode;
            CompositingQuality = CompositingQuality.Default;
            PixelOffsetMode = PixelOffsetMode.Default;
        }

        public SmoothingMode SmoothingMode { get; set; }
        public CompositingQuality CompositingQuality { get; set; }
        public PixelOffsetMode PixelOffsetMode { get; set; }

        public void Apply(Graphics g)
        {
            if (SmoothingMode != SmoothingMode.Invalid) g.SmoothingMode = SmoothingMode;
            if (CompositingQuality != CompositingQuality.Invalid) g.CompositingQuality = CompositingQuality;
            if (PixelOffsetMode != PixelOffsetMode.Invalid) g.PixelOffsetMode = PixelOffsetMode;
        }
    }

    /// <summary>
    /// A named set of stroke, fill, text and render appearance that elements refer to by name;
    /// what it does not set comes from its base style (named, in the same collection).
    /// </summary>
    public class Style
    {
        public Style(string name) : this(name, null, null, null, null) { }

        public Style(string name, Stroke stroke, Fill fill) : this(name, stroke, fill, null, null) { }

        public Style(string name, Stroke stroke, Fill fill, TextAppearance textAppearance) : this(name, stroke, fill, textAppearance, null) { }

        public Style(string name, Stroke stroke, Fill fill, TextAppearance textAppearance, RenderAppearance renderAppearance)
            : this(name, stroke, fill, textAppearance, renderAppearance, null, StylePrecedence.Local) { }

        public Style(string name, Stroke stroke, Fill fill, TextAppearance textAppearance, RenderAppearance renderAppearance, string baseStyle)
            : this(name, stroke, fill, textAppearance, renderAppearance, baseStyle, StylePrecedence.Local) { }

        public Style(string name, Stroke stroke, Fill fill, TextAppearance textAppearance, RenderAppearance renderAppearance, string baseStyle, StylePrecedence precedence)
        {
            Name = name;
            Stroke = stroke;
            Fill = fill;
            TextAppearance = textAppearance;
            RenderAppearance = renderAppearance;
            BaseStyle = baseStyle;
            Precedence = precedence;
        }

        public string Name { get; set; }
        public Stroke Stroke { get; set; }
        public Fill Fill { get; set; }
        public TextAppearance TextAppearance { get; set; }
        public RenderAppearance RenderAppearance { get; set; }
        /// <summary>Name of the style this one is based on.</summary>
        private string BaseStyle { get; set; }
        private StylePrecedence Precedence { get; set; }

        internal StyleCollection Owner { get; set; }

        /// <summary>Whether the style's appearance wins over the element's own.</summary>
        public bool OverridesElement
        {
            get { return Precedence == StylePrecedence.High || Precedence == StylePrecedence.Appearance || Precedence == StylePrecedence.Self; }
        }

        private Style Base
        {
            get { return BaseStyle != null && Owner != null && BaseStyle != Name ? Owner[BaseStyle] : null; }
        }

        /// <summary>A copy with copied appearances, not yet in any collection.</summary>
        public Style Clone()
        {
            var s = (Style)MemberwiseClone();
            s.Owner = null;
            if (Stroke != null) s.Stroke = Stroke.Clone();
            if (Fill != null) s.Fill = Fill.Clone();
            if (TextAppearance != null) s.TextAppearance = (TextAppearance)TextAppearance.Clone();
            return s;
        }

        public Stroke GetStroke() { return Stroke ?? (Base != null ? Base.GetStroke() : null); }
        public Fill GetFill() { return Fill ?? (Base != null ? Base.GetFill() : null); }
        public TextAppearance GetTextAppearance() { return TextAppearance ?? (Base != null ? Base.GetTextAppearance() : null); }
        public RenderAppearance GetRenderAppearance() { return RenderAppearance ?? (Base != null ? Base.GetRenderAppearance() : null); }
    }

    public class StyleCollection : Collection<Style>
    {
        public void AddRange(Style[] styles)
        {
            foreach (Style s in styles) Add(s);
        }

        protected override void InsertItem(int index, Style item)
        {
            if (item.Owner == null) item.Owner = this;
            base.InsertItem(index, item);
        }

        /// <summary>The style with the given name, or null.</summary>
        public Style this[string name]
        {
            get
            {
                foreach (Style s in this)
                    if (string.Equals(s.Name, name, StringComparison.Ordinal))
                        return s;
                return null;
            }
        }
    }
}
