// Stand-in for Prodige.Drawing.Styles: fills, strokes, text and render appearances and named
// styles; each fill makes the GDI+ brush that paints a shape's bounds.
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
        Center, Zoom, Vertical, Custom
    }

    public enum PathType { Rectangle, RectangleBarycentric, Ellipse, Circle, Radial, ByPoints, PolyPath, Hatch, Rational }

    public enum PathGradientQuality { Performance, Low, Normal, Medium, High }

    public enum FillCoordinateType { Normal, Relative, Absolute }

    public enum GradientAngleType { Normalized, Vector }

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
        public float Opacity { get { return Color.A / 255f; } set { Color = WithOpacity(Color, value); } }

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

        public override Brush CreateBrush(RectangleF bounds) { return new HatchBrush(HatchStyle, ForeColor, BackColor); }
    }

    public abstract class GradientFill : Fill
    {
        private Color _start = Color.White, _end = Color.Black;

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
        public float Angle { get; set; }
        public float BlendFocus { get; set; }
        public float BlendFocusScale { get; set; }
        public Vector FocusPoint { get; set; }
        public Scaling FocusScaling { get; set; }
        public GradientColorCollection GradientColors { get { return _colors; } }
        private readonly GradientColorCollection _colors = new GradientColorCollection();
        public BlendFactorCollection BlendFactors { get { return _factors; } }
        private readonly BlendFactorCollection _factors = new BlendFactorCollection();
        public WrapMode WrapMode { get; set; }
        public bool GammaCorrection { get; set; }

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
        public LinearGradientFill() { }
        public LinearGradientFill(GradientType type) : base(type) { }

        public override Brush CreateBrush(RectangleF bounds)
        {
            var r = new RectangleF(bounds.X - 0.5f, bounds.Y - 0.5f, Math.Max(1f, bounds.Width + 1f), Math.Max(1f, bounds.Height + 1f));
            var b = new LinearGradientBrush(r, StartColor, EndColor, Angle);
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

        public PathType PathType { get; set; }
        public PathGradientQuality Quality { get; set; }

        /// <summary>
        /// Start colour at the centre (moved by FocusPoint, in half-extents of the bounds), end
        /// colour on the outline: an ellipse for the elliptic kinds, else the bounds rectangle.
        /// </summary>
        public override Brush CreateBrush(RectangleF bounds)
        {
            var r = new RectangleF(bounds.X, bounds.Y, Math.Max(1f, bounds.Width), Math.Max(1f, bounds.Height));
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

    /// <summary>Something painted with a fill (a stroke); Color reads and sets a solid fill's colour.</summary>
    public class FillParent
    {
        public Fill Fill { get; set; }

        public Color Color
        {
            get { var s = Fill as SolidFill; return s != null ? s.Color : Color.Empty; }
            set { var s = Fill as SolidFill; if (s != null) s.Color = value; else Fill = new SolidFill(value); }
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
        }

        public float Width { get; set; }
        public bool TransformWidth { get; set; }
        public PenAlignment Alignment { get; set; }
        public LineJoin LineJoin { get; set; }

        /// <summary>A pen over the given bounds; width 0 draws a one-pixel hairline.</summary>
        public Pen CreatePen(RectangleF bounds)
        {
            Pen pen;
            using (Brush brush = (Fill ?? new SolidFill(Color.Black)).CreateBrush(bounds))
                pen = new Pen(brush, Width);
            pen.Alignment = Alignment;
            pen.LineJoin = LineJoin;
            return pen;
        }
    }

    public class TextAppearance
    {
        public TextAppearance() : this(Color.Black) { }
        public TextAppearance(Color color)
        {
            Color = color;
            FaceName = "Microsoft Sans Serif";
            Size = 8.25f;
            FontStyle = FontStyle.Regular;
            HorizontalAlignment = StringAlignment.Near;
            VerticalAlignment = StringAlignment.Near;
            RenderingHint = TextRenderingHint.SystemDefault;
            Trimming = StringTrimming.None;
            Wrap = true;
        }

        public Color Color { get; set; }
        public string FaceName { get; set; }
        public float Size { get; set; }
        public FontStyle FontStyle { get; set; }
        public StringAlignment HorizontalAlignment { get; set; }
        public StringAlignment VerticalAlignment { get; set; }
        public float LeftPadding { get; set; }
        public TextRenderingHint RenderingHint { get; set; }
        public StringTrimming Trimming { get; set; }
        public bool Wrap { get; set; }
        public bool ClipToBounds { get; set; }
        public Stroke Stroke { get; set; }
        public bool StrokeVisible { get; set; }

        public Font CreateFont() { return new Font(FaceName, Size <= 0f ? 8.25f : Size, FontStyle); }

        public StringFormat CreateFormat()
        {
            var f = new StringFormat();
            f.Alignment = HorizontalAlignment;
            f.LineAlignment = VerticalAlignment;
            f.Trimming = Trimming;
            if (!Wrap) f.FormatFlags |= StringFormatFlags.NoWrap;
            if (!ClipToBounds) f.FormatFlags |= StringFormatFlags.NoClip;
            return f;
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

    /// <summary>A named set of stroke, fill, text and render appearance that elements refer to by name.</summary>
    public class Style
    {
        public Style(string name) : this(name, null, null, null, null) { }

        public Style(string name, Stroke stroke, Fill fill, TextAppearance textAppearance, RenderAppearance renderAppearance)
        {
            Name = name;
            Stroke = stroke;
            Fill = fill;
            TextAppearance = textAppearance;
            RenderAppearance = renderAppearance;
        }

        public string Name { get; set; }
        public Stroke Stroke { get; set; }
        public Fill Fill { get; set; }
        public TextAppearance TextAppearance { get; set; }
        public RenderAppearance RenderAppearance { get; set; }
    }

    public class StyleCollection : Collection<Style>
    {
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
