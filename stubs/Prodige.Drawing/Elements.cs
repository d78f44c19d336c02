// Stand-in for Prodige.Drawing: drawing elements (Element, Shape, Rectangle, Path, Polyline,
// PointText, Group) that build GDI+ paths from their geometry and paint them with their own or
// their named style's fill, stroke and text appearance.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Prodige.Drawing.Styles;

namespace Prodige.Drawing
{
    public abstract class Element : IDisposable
    {
        private bool _visible = true;
        private Vector _offset = Vector.Empty;
        private float _sx = 1f, _sy = 1f;
        private string _style;

        protected Element()
        {
            Enabled = true;
            Scaling = new Scaling(1f, 1f);
        }

        internal Element Parent { get; set; }

        /// <summary>The picture this element belongs to, or null.</summary>
        public Picture Picture
        {
            get
            {
                for (Element e = this; e != null; e = e.Parent)
                    if (e is Picture) return (Picture)e;
                return null;
            }
        }

        public bool Visible { get { return _visible; } set { _visible = value; Invalidate(); } }
        public bool Enabled { get; set; }
        public float Rotation { get; set; }
        public Scaling Scaling { get; set; }
        public TransformationReference TransformationReference { get; set; }
        public WindowOperation WindowOperation { get; set; }
        public RenderAppearance RenderAppearance { get; set; }

        /// <summary>Name of a style in the picture's Styles that supplies what the element does not set itself.</summary>
        public string Style { get { return _style; } set { _style = value; Invalidate(); } }

        protected Styles.Style ResolvedStyle
        {
            get
            {
                Picture p = Picture;
                return (p == null || _style == null) ? null : p.Styles[_style];
            }
        }

        /// <summary>Bounds of the element's own geometry, before Location/Size placement.</summary>
        protected internal abstract RectangleF NaturalBounds { get; }

        public string Name { get; set; }

        /// <summary>Extra displacement applied after placement, rotation and scaling.</summary>
        public Vector Translation { get { return _translation; } set { _translation = value; Invalidate(); } }
        private Vector _translation = Vector.Empty;

        /// <summary>Placed bounds; setting them moves and resizes the element.</summary>
        public virtual FRectangle Bounds
        {
            get
            {
                RectangleF nb = NaturalBounds;
                return new FRectangle(nb.X + _offset.X, nb.Y + _offset.Y, nb.Width * _sx, nb.Height * _sy);
            }
            set
            {
                Size = value.Size;
                Location = value.Location;
            }
        }

        public virtual Vector Location
        {
            get { return Bounds.Location; }
            set
            {
                RectangleF nb = NaturalBounds;
                _offset = new Vector(value.X - nb.X, value.Y - nb.Y);
                Invalidate();
            }
        }

        public virtual FSize Size
        {
            get { return Bounds.Size; }
            set
            {
                RectangleF nb = NaturalBounds;
                _sx = nb.Width > 0f ? value.Width / nb.Width : 1f;
                _sy = nb.Height > 0f ? value.Height / nb.Height : 1f;
                Invalidate();
            }
        }

        public float Width { get { return Bounds.Width; } }
        public float Height { get { return Bounds.Height; } }
        public float Left { get { return Bounds.Left; } }
        public float Top { get { return Bounds.Top; } }
        public float Right { get { return Bounds.Right; } }
        public float Bottom { get { return Bounds.Bottom; } }

        /// <summary>Maps natural geometry to its placed, rotated and scaled position.</summary>
        internal Matrix GetPlacement()
        {
            RectangleF nb = NaturalBounds;
            FRectangle b = Bounds;
            var m = new Matrix();
            bool rotate = Rotation % 360f != 0f, scale = Scaling.X != 1f || Scaling.Y != 1f;
            if (rotate || scale)
            {
                PointF c = new PointF(b.X + b.Width / 2f, b.Y + b.Height / 2f);
                TransformationReference r = TransformationReference;
                if (r != null && r.Type == TransformationReferenceType.Manual)
                    c = new PointF(r.X, r.Y);
                m.Translate(c.X, c.Y);
                if (rotate) m.Rotate(Rotation);
                if (scale) m.Scale(Scaling.X, Scaling.Y);
                m.Translate(-c.X, -c.Y);
            }
            m.Translate(b.X, b.Y);
            m.Scale(nb.Width > 0f ? b.Width / nb.Width : 1f, nb.Height > 0f ? b.Height / nb.Height : 1f);
            m.Translate(-nb.X, -nb.Y);
            if (_translation.X != 0f || _translation.Y != 0f)
                m.Translate(_translation.X, _translation.Y, MatrixOrder.Append);
            return m;
        }

        /// <summary>Paints the element (if visible) onto g.</summary>
        public void Render(Graphics g)
        {
            if (!_visible) return;
            GraphicsState state = g.Save();
            try
            {
                using (Matrix m = GetPlacement())
                    g.MultiplyTransform(m);
                Styles.Style s = ResolvedStyle;
                RenderAppearance ra = RenderAppearance ?? (s != null ? s.RenderAppearance : null);
                if (ra != null) ra.Apply(g);
                Draw(g);
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>Draws the natural geometry.</summary>
        protected abstract void Draw(Graphics g);

        protected void Invalidate()
        {
            Picture p = Picture;
            if (p != null) p.Invalidate();
        }

        public virtual void Dispose() { }
    }

    public class ElementCollection : Collection<Element>
    {
        private readonly Element _owner;

        public ElementCollection(Element owner) { _owner = owner; }

        public void AddRange(Element[] elements)
        {
            foreach (Element e in elements) Add(e);
        }

        protected override void InsertItem(int index, Element item)
        {
            item.Parent = _owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }
    }

    public class Group : Element
    {
        public Group() { Elements = new ElementCollection(this); }

        public ElementCollection Elements { get; private set; }

        protected internal override RectangleF NaturalBounds
        {
            get
            {
                bool any = false;
                RectangleF u = RectangleF.Empty;
                foreach (Element e in Elements)
                {
                    RectangleF b = e.Bounds;
                    u = any ? RectangleF.Union(u, b) : b;
                    any = true;
                }
                return u;
            }
        }

        protected override void Draw(Graphics g)
        {
            foreach (Element e in Elements) e.Render(g);
        }

        public override void Dispose()
        {
            foreach (Element e in Elements) e.Dispose();
        }
    }

    public abstract class Shape : Element
    {
        protected Shape() { DrawAction = ShapeDrawAction.FillStroke; }

        public Fill Fill { get; set; }
        public Stroke Stroke { get; set; }
        public ShapeDrawAction DrawAction { get; set; }
        public TextAppearance TextAppearance { get; set; }
        public string Text { get; set; }

        /// <summary>The outline in natural coordinates.</summary>
        public abstract GraphicsPath CreatePath();

        protected override void Draw(Graphics g)
        {
            Styles.Style s = ResolvedStyle;
            Fill fill = Fill ?? (s != null ? s.Fill : null);
            Stroke stroke = Stroke ?? (s != null ? s.Stroke : null);
            bool doFill = DrawAction != ShapeDrawAction.None && DrawAction != ShapeDrawAction.Stroke;
            bool doStroke = DrawAction != ShapeDrawAction.None && DrawAction != ShapeDrawAction.Fill;
            RectangleF nb = NaturalBounds;
            using (GraphicsPath path = CreatePath())
            {
                if (path.PointCount > 0)
                {
                    if (doFill && fill != null)
                        using (Brush b = fill.CreateBrush(nb)) g.FillPath(b, path);
                    if (doStroke && stroke != null)
                        using (Pen p = stroke.CreatePen(nb)) g.DrawPath(p, path);
                }
            }
            if (!string.IsNullOrEmpty(Text))
                DrawText(g, nb, TextAppearance ?? (s != null ? s.TextAppearance : null) ?? new TextAppearance());
        }

        protected virtual void DrawText(Graphics g, RectangleF bounds, TextAppearance ta)
        {
            g.TextRenderingHint = ta.RenderingHint;
            using (Font f = ta.CreateFont())
            using (StringFormat sf = ta.CreateFormat())
            using (Brush b = new SolidBrush(ta.Color))
            {
                var r = new RectangleF(bounds.X + ta.LeftPadding, bounds.Y, Math.Max(0f, bounds.Width - ta.LeftPadding), bounds.Height);
                g.DrawString(Text, f, b, r, sf);
            }
        }
    }

    public class Rectangle : Shape
    {
        private Vector _location;
        private FSize _size = new FSize(100f, 100f);

        public Radii CornerRadii { get; set; }

        protected internal override RectangleF NaturalBounds
        {
            get { return new RectangleF(_location.X, _location.Y, _size.Width, _size.Height); }
        }

        public override Vector Location { get { return _location; } set { _location = value; Invalidate(); } }
        public override FSize Size { get { return _size; } set { _size = value; Invalidate(); } }

        public override GraphicsPath CreatePath()
        {
            var path = new GraphicsPath();
            RectangleF r = NaturalBounds;
            if (r.Width <= 0f || r.Height <= 0f) return path;
            float dx = Math.Min(CornerRadii.X * 2f, r.Width), dy = Math.Min(CornerRadii.Y * 2f, r.Height);
            if (CornerRadii.IsEmpty)
            {
                path.AddRectangle(r);
                return path;
            }
            path.AddArc(r.X, r.Y, dx, dy, 180f, 90f);
            path.AddArc(r.Right - dx, r.Y, dx, dy, 270f, 90f);
            path.AddArc(r.Right - dx, r.Bottom - dy, dx, dy, 0f, 90f);
            path.AddArc(r.X, r.Bottom - dy, dx, dy, 90f, 90f);
            path.CloseFigure();
            return path;
        }
    }

    public class PathPoint
    {
        public PathPoint(float x, float y) : this(x, y, PointType.Point, false) { }
        public PathPoint(float x, float y, PointType type) : this(x, y, type, false) { }
        public PathPoint(float x, float y, PointType type, bool closeFigure)
        {
            X = x;
            Y = y;
            Type = type;
            CloseFigure = closeFigure;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public PointType Type { get; set; }
        /// <summary>Closes the current figure after this point.</summary>
        public bool CloseFigure { get; set; }
    }

    public class PathPointCollection : Collection<PathPoint>
    {
        public void AddRange(PathPoint[] points)
        {
            foreach (PathPoint p in points) Add(p);
        }
    }

    public class VectorCollection : Collection<Vector>
    {
        public void AddRange(Vector[] points)
        {
            foreach (Vector p in points) Add(p);
        }
    }

    /// <summary>A shape made of figures of lines and cubic Bezier segments.</summary>
    public class Path : Shape
    {
        public Path() { PathPoints = new PathPointCollection(); }

        public PathPointCollection PathPoints { get; private set; }

        protected internal override RectangleF NaturalBounds
        {
            get { using (GraphicsPath p = CreatePath()) return p.PointCount > 0 ? p.GetBounds() : RectangleF.Empty; }
        }

        private static bool IsStart(PointType t)
        {
            return t == PointType.Start || t == PointType.Move || t == PointType.StartBezier || t == PointType.StartCurve;
        }

        private static bool IsControl(PointType t)
        {
            return t == PointType.Control || t == PointType.BezierControl || t == PointType.LeftControl
                || t == PointType.RightControl || t == PointType.Curve || t == PointType.CurveTo;
        }

        /// <summary>
        /// Start kinds open a figure; control kinds are held as the Bezier handles of the next
        /// on-curve point; other points join the figure by a line (or by a Bezier when handles
        /// are held); CloseFigure, CloseSubpath and CurveToClose close the figure.
        /// </summary>
        public override GraphicsPath CreatePath()
        {
            var path = new GraphicsPath();
            PointF? current = null;
            var handles = new System.Collections.Generic.List<PointF>();
            foreach (PathPoint p in PathPoints)
            {
                var pt = new PointF(p.X, p.Y);
                if (IsStart(p.Type))
                {
                    path.StartFigure();
                    current = pt;
                    handles.Clear();
                }
                else if (IsControl(p.Type))
                {
                    handles.Add(pt);
                }
                else
                {
                    if (current == null)
                        path.StartFigure();
                    else if (handles.Count > 0)
                        path.AddBezier(current.Value, handles[0], handles[handles.Count - 1], pt);
                    else
                        path.AddLine(current.Value, pt);
                    current = pt;
                    handles.Clear();
                }
                if (p.CloseFigure || p.Type == PointType.CloseSubpath || p.Type == PointType.CurveToClose)
                {
                    path.CloseFigure();
                    current = null;
                    handles.Clear();
                }
            }
            return path;
        }
    }

    public class Polyline : Shape
    {
        public Polyline() { Points = new VectorCollection(); }

        public VectorCollection Points { get; private set; }
        public bool Closed { get; set; }

        protected internal override RectangleF NaturalBounds
        {
            get { using (GraphicsPath p = CreatePath()) return p.PointCount > 0 ? p.GetBounds() : RectangleF.Empty; }
        }

        public override GraphicsPath CreatePath()
        {
            var path = new GraphicsPath();
            if (Points.Count < 2) return path;
            var pts = new PointF[Points.Count];
            for (int i = 0; i < pts.Length; i++) pts[i] = Points[i];
            path.AddLines(pts);
            if (Closed) path.CloseFigure();
            return path;
        }
    }

    /// <summary>Text anchored at a point; the text appearance aligns it around the point.</summary>
    public class PointText : Shape
    {
        private static readonly Bitmap MeasureBitmap = new Bitmap(1, 1);
        private Vector _location;

        public PointText() { TextAppearance = new TextAppearance(); }

        public override Vector Location { get { return _location; } set { _location = value; Invalidate(); } }
        public override FSize Size { get { return Bounds.Size; } set { } }

        protected internal override RectangleF NaturalBounds
        {
            get
            {
                SizeF size = SizeF.Empty;
                if (!string.IsNullOrEmpty(Text))
                    lock (MeasureBitmap)
                        using (Graphics g = Graphics.FromImage(MeasureBitmap))
                        using (Font f = TextAppearance.CreateFont())
                            size = g.MeasureString(Text, f);
                float x = _location.X, y = _location.Y;
                if (TextAppearance.HorizontalAlignment == StringAlignment.Center) x -= size.Width / 2f;
                else if (TextAppearance.HorizontalAlignment == StringAlignment.Far) x -= size.Width;
                if (TextAppearance.VerticalAlignment == StringAlignment.Center) y -= size.Height / 2f;
                else if (TextAppearance.VerticalAlignment == StringAlignment.Far) y -= size.Height;
                return new RectangleF(x, y, size.Width, size.Height);
            }
        }

        public override GraphicsPath CreatePath() { return new GraphicsPath(); }

        protected override void DrawText(Graphics g, RectangleF bounds, TextAppearance ta)
        {
            g.TextRenderingHint = ta.RenderingHint;
            using (Font f = ta.CreateFont())
            using (StringFormat sf = ta.CreateFormat())
            using (Brush b = new SolidBrush(ta.Color))
                g.DrawString(Text, f, b, new PointF(_location.X + ta.LeftPadding, _location.Y), sf);
        }
    }
}

namespace Prodige.Drawing
{
    public class Ellipse : Shape
    {
        private Vector _location;
        private FSize _size = new FSize(100f, 100f);

        protected internal override RectangleF NaturalBounds
        {
            get { return new RectangleF(_location.X, _location.Y, _size.Width, _size.Height); }
        }

        public override Vector Location { get { return _location; } set { _location = value; Invalidate(); } }
        public override FSize Size { get { return _size; } set { _size = value; Invalidate(); } }

        public override GraphicsPath CreatePath()
        {
            var path = new GraphicsPath();
            RectangleF r = NaturalBounds;
            if (r.Width > 0f && r.Height > 0f) path.AddEllipse(r);
            return path;
        }
    }
}
