// Stand-in for Prodige.Drawing: drawing elements (Element, Group, Shape) that place their natural
// geometry by location, size, rotation, scaling, shearing and translation, paint it through GDI+
// with their own or their named style's appearance, hit-test it, and raise input events.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Prodige.Drawing.Styles;

namespace Prodige.Drawing
{
    public abstract class Element : IDisposable, INotifyPropertyChanged
    {
        private bool _visible = true;
        private Vector _offset = Vector.Empty;
        private float _sx = 1f, _sy = 1f;
        private string _style;
        private float _rotation, _shearing;
        private Scaling _scaling;

        protected Element()
        {
            Enabled = true;
            _scaling = new Scaling(1f, 1f);
        }

        /// <summary>The group that contains this element, or null.</summary>
        public Element Parent { get; internal set; }

        /// <summary>The picture this element belongs to (itself when it is a picture), or null.</summary>
        public Picture Picture
        {
            get
            {
                for (Element e = this; e != null; e = e.Parent)
                    if (e is Picture) return (Picture)e;
                return null;
            }
        }

        /// <summary>The nearest picture that contains this element, or null.</summary>
        public Picture PictureParent
        {
            get { return Parent == null ? null : Parent.Picture; }
        }

        public bool Visible { get { return _visible; } set { _visible = value; Changed("Visible"); } }
        public bool Enabled { get; set; }
        public float Rotation { get { return _rotation; } set { _rotation = value; Changed("Rotation"); } }
        public Scaling Scaling { get { return _scaling; } set { _scaling = value; Changed("Scaling"); } }
        /// <summary>Horizontal shear factor applied about the transformation reference.</summary>
        public float Shearing { get { return _shearing; } set { _shearing = value; Changed("Shearing"); } }
        public TransformationReference TransformationReference { get; set; }
        public WindowOperation WindowOperation { get; set; }
        public RenderAppearance RenderAppearance { get; set; }
        public string Name { get; set; }
        public object Tag { get; set; }

        /// <summary>Name of a style in the picture's Styles that supplies what the element does not set itself.</summary>
        public string Style { get { return _style; } set { _style = value; Changed("Style"); } }

        /// <summary>The named style, looked up in this element's pictures from the nearest outwards.</summary>
        protected Styles.Style ResolvedStyle
        {
            get
            {
                if (_style == null) return null;
                for (Picture p = Picture; p != null; p = p.PictureParent)
                {
                    Styles.Style s = p.Styles[_style];
                    if (s != null) return s;
                }
                return null;
            }
        }

        /// <summary>Bounds of the element's own geometry, before Location/Size placement.</summary>
        protected internal abstract RectangleF NaturalBounds { get; }

        /// <summary>Extra displacement applied after placement, rotation and scaling.</summary>
        public Vector Translation { get { return _translation; } set { _translation = value; Changed("Translation"); } }
        private Vector _translation = Vector.Empty;

        public float TranslationX { get { return _translation.X; } set { Translation = new Vector(value, _translation.Y); } }
        public float TranslationY { get { return _translation.Y; } set { Translation = new Vector(_translation.X, value); } }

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
                Changed("Location");
            }
        }

        public virtual FSize Size
        {
            get { return Bounds.Size; }
            set
            {
                RectangleF nb = NaturalBounds;
                Vector location = Location;
                _sx = nb.Width > 0f ? value.Width / nb.Width : 1f;
                _sy = nb.Height > 0f ? value.Height / nb.Height : 1f;
                Location = location;
                Changed("Size");
            }
        }

        public float Width { get { return Bounds.Width; } set { Size = new FSize(value, Height); } }
        public float Height { get { return Bounds.Height; } set { Size = new FSize(Width, value); } }
        public float Left { get { return Bounds.Left; } set { Location = new Vector(value, Top); } }
        public float Top { get { return Bounds.Top; } set { Location = new Vector(Left, value); } }
        public float Right { get { return Bounds.Right; } }
        public float Bottom { get { return Bounds.Bottom; } }
        public Vector Center { get { return Bounds.Center; } }
        public Vector LeftTop { get { return Bounds.LeftTop; } }
        public Vector LeftBottom { get { return Bounds.LeftBottom; } }
        public Vector RightBottom { get { return Bounds.RightBottom; } }

        /// <summary>Maps natural geometry to its placed, rotated, scaled and sheared position.</summary>
        internal Matrix GetPlacement()
        {
            RectangleF nb = NaturalBounds;
            FRectangle b = Bounds;
            var m = new Matrix();
            bool rotate = Rotation % 360f != 0f, scale = Scaling.X != 1f || Scaling.Y != 1f, shear = Shearing != 0f;
            if (rotate || scale || shear)
            {
                PointF c = new PointF(b.X + b.Width / 2f, b.Y + b.Height / 2f);
                TransformationReference r = TransformationReference;
                if (r != null) c = r.Resolve(b);
                m.Translate(c.X, c.Y);
                if (rotate) m.Rotate(Rotation);
                if (scale) m.Scale(Scaling.X, Scaling.Y);
                if (shear) m.Shear(Shearing, 0f);
                m.Translate(-c.X, -c.Y);
            }
            m.Translate(b.X, b.Y);
            m.Scale(nb.Width > 0f ? b.Width / nb.Width : 1f, nb.Height > 0f ? b.Height / nb.Height : 1f);
            m.Translate(-nb.X, -nb.Y);
            if (_translation.X != 0f || _translation.Y != 0f)
                m.Translate(_translation.X, _translation.Y, MatrixOrder.Append);
            return m;
        }

        /// <summary>
        /// Natural coordinates to the page (the coordinates of the outermost picture): this
        /// element's placement followed by that of every containing element below the outermost.
        /// </summary>
        internal Matrix GetPageTransform()
        {
            var m = new Matrix();
            for (Element e = this; e != null && e.Parent != null; e = e.Parent)
                using (Matrix p = e.GetPlacement())
                    m.Multiply(p, MatrixOrder.Append);
            return m;
        }

        /// <summary>Natural coordinates to device pixels (page transform, then the outermost picture's view).</summary>
        internal Matrix GetDeviceTransform()
        {
            Matrix m = GetPageTransform();
            Element root = this;
            while (root.Parent != null) root = root.Parent;
            var pic = root as Picture;
            if (pic != null)
                using (Matrix v = pic.GetViewTransform(true))
                    m.Multiply(v, MatrixOrder.Append);
            return m;
        }

        internal static PointF Map(Matrix m, PointF p, bool inverse)
        {
            var pts = new[] { p };
            if (inverse)
            {
                if (!m.IsInvertible) return p;
                using (Matrix i = m.Clone())
                {
                    i.Invert();
                    i.TransformPoints(pts);
                }
            }
            else m.TransformPoints(pts);
            return pts[0];
        }

        internal static RectangleF Map(Matrix m, RectangleF r, bool inverse)
        {
            PointF[] c = { new PointF(r.Left, r.Top), new PointF(r.Right, r.Top), new PointF(r.Left, r.Bottom), new PointF(r.Right, r.Bottom) };
            for (int i = 0; i < 4; i++) c[i] = Map(m, c[i], inverse);
            float x0 = Math.Min(Math.Min(c[0].X, c[1].X), Math.Min(c[2].X, c[3].X)), x1 = Math.Max(Math.Max(c[0].X, c[1].X), Math.Max(c[2].X, c[3].X));
            float y0 = Math.Min(Math.Min(c[0].Y, c[1].Y), Math.Min(c[2].Y, c[3].Y)), y1 = Math.Max(Math.Max(c[0].Y, c[1].Y), Math.Max(c[2].Y, c[3].Y));
            return new RectangleF(x0, y0, x1 - x0, y1 - y0);
        }

        /// <summary>A point in page coordinates converted to this element's natural coordinates.</summary>
        public Vector PointPageToElement(PointF pagePoint)
        {
            using (Matrix m = GetPageTransform()) return Map(m, pagePoint, true);
        }

        /// <summary>A rectangle in device pixels converted to this element's natural coordinates.</summary>
        public FRectangle RectangleDeviceToElement(FRectangle deviceRect)
        {
            using (Matrix m = GetDeviceTransform()) return Map(m, (RectangleF)deviceRect, true);
        }

        /// <summary>The element's placed bounds in device pixels.</summary>
        public FRectangle DeviceBounds
        {
            get { using (Matrix m = GetDeviceTransform()) return Map(m, NaturalBounds, false); }
        }

        /// <summary>Whether the point (page coordinates) lies on this visible element.</summary>
        public bool HitTest(Vector pagePoint)
        {
            if (!_visible) return false;
            using (Matrix m = GetPageTransform())
                return HitTestNatural(Map(m, pagePoint, true), m);
        }

        /// <summary>Hit test of a point in natural coordinates; pageTransform maps natural to page.</summary>
        internal virtual bool HitTestNatural(PointF p, Matrix pageTransform)
        {
            return NaturalBounds.Contains(p);
        }

        /// <summary>
        /// Moves the element so that its centre lies at the given fraction (0..1) of the length of
        /// the shape's outline (in the shape's placed coordinates); with rotate it is also turned
        /// to the outline's direction there.
        /// </summary>
        public void PathRelativeMove(Shape path, float relativePosition, bool rotate)
        {
            PathPosition pos = path.PathInterpolator.GetPosition(relativePosition);
            if (!pos.IsValid) return;
            FSize s = Size;
            Location = new Vector(pos.Point.X - s.Width / 2f, pos.Point.Y - s.Height / 2f);
            if (rotate) Rotation = (float)pos.TangentAngle;
        }

        /// <summary>Removes the element from the group that contains it.</summary>
        public void RemoveFromParent()
        {
            var g = Parent as Group;
            if (g != null) g.Elements.Remove(this);
        }

        /// <summary>A copy of the element (contained elements, points and appearances copied too), without parent or event handlers.</summary>
        public virtual Element Clone()
        {
            var e = (Element)MemberwiseClone();
            e.Parent = null;
            e.Click = e.MouseEnter = e.MouseLeave = e.MouseHover = null;
            e.MouseDown = e.MouseUp = e.MouseMove = null;
            e.PropertyChanged = null;
            e.CloneCore();
            return e;
        }

        /// <summary>Replaces shared references in a fresh MemberwiseClone by copies.</summary>
        protected virtual void CloneCore() { }

        #region input events
        public event InputEventHandler Click;
        public event InputEventHandler MouseEnter;
        public event InputEventHandler MouseLeave;
        public event InputEventHandler MouseHover;
        public event ElementMouseEventHandler MouseDown;
        public event ElementMouseEventHandler MouseUp;
        public event ElementMouseEventHandler MouseMove;

        public virtual void OnClick(InputEventArgs e) { var h = Click; if (h != null) h(this, e); }
        public virtual void OnMouseEnter(InputEventArgs e) { var h = MouseEnter; if (h != null) h(this, e); }
        public virtual void OnMouseLeave(InputEventArgs e) { var h = MouseLeave; if (h != null) h(this, e); }
        public virtual void OnMouseHover(InputEventArgs e) { var h = MouseHover; if (h != null) h(this, e); }
        public virtual void OnMouseDown(ElementMouseEventArgs e) { var h = MouseDown; if (h != null) h(this, e); }
        public virtual void OnMouseUp(ElementMouseEventArgs e) { var h = MouseUp; if (h != null) h(this, e); }
        public virtual void OnMouseMove(ElementMouseEventArgs e) { var h = MouseMove; if (h != null) h(this, e); }
        #endregion

        /// <summary>Paints the element (if visible) onto g.</summary>
        public void Render(Graphics g)
        {
            if (!_visible) return;
            GraphicsState state = g.Save();
            try
            {
                FRectangle? clip = ClipInParent;
                if (clip.HasValue) g.IntersectClip((RectangleF)clip.Value);
                using (Matrix m = GetPlacement())
                    g.MultiplyTransform(m);
                Styles.Style s = ResolvedStyle;
                RenderAppearance ra = RenderAppearance ?? (s != null ? s.GetRenderAppearance() : null);
                if (ra != null) ra.Apply(g);
                OnComputeClipRegion(new DrawEventArgs(g));
                Draw(g);
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>A clip, in the parent's coordinates, applied while the element renders (none here).</summary>
        internal virtual FRectangle? ClipInParent { get { return null; } }

        /// <summary>Called before the element draws, with the graphics already placed; an element may set a clip. Does nothing here.</summary>
        protected virtual void OnComputeClipRegion(DrawEventArgs e) { }

        /// <summary>Draws the natural geometry.</summary>
        protected abstract void Draw(Graphics g);

        /// <summary>Raised after a property of the element is set, with the property's name.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises PropertyChanged and repaints.</summary>
        protected void Changed(string propertyName)
        {
            var h = PropertyChanged;
            if (h != null) h(this, new PropertyChangedEventArgs(propertyName));
            Invalidate();
        }

        public void Invalidate()
        {
            Picture p = Picture;
            if (p != null) p.Invalidate();
        }

        public virtual void Dispose() { }
    }

    public class ElementCollection : Collection<Element>
    {
        private readonly Element _owner;

        /// <summary>A free list of elements (elements keep their parent).</summary>
        public ElementCollection() { }

        public ElementCollection(Element owner) { _owner = owner; }

        public void AddRange(Element[] elements)
        {
            foreach (Element e in elements) Add(e);
        }

        public void AddRange(ElementCollection elements)
        {
            foreach (Element e in new List<Element>(elements)) Add(e);
        }

        protected override void InsertItem(int index, Element item)
        {
            if (_owner != null) item.Parent = _owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            if (_owner != null && this[index].Parent == _owner) this[index].Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            if (_owner != null)
                foreach (Element e in this)
                    if (e.Parent == _owner) e.Parent = null;
            base.ClearItems();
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

        internal override bool HitTestNatural(PointF p, Matrix pageTransform)
        {
            foreach (Element e in Elements)
                if (e.HitTest(Map(pageTransform, p, false)))
                    return true;
            return false;
        }

        /// <summary>
        /// Adds to hits every visible contained element (at any depth) under the point (page
        /// coordinates), topmost first, a container before its contents. Returns whether any was hit.
        /// </summary>
        public bool HitTest(Vector pagePoint, ElementCollection hits)
        {
            int before = hits.Count;
            for (int i = Elements.Count - 1; i >= 0; i--)
            {
                Element e = Elements[i];
                if (!e.HitTest(pagePoint)) continue;
                hits.Add(e);
                var g = e as Group;
                if (g != null) g.HitTest(pagePoint, hits);
            }
            return hits.Count > before;
        }

        /// <summary>The topmost innermost visible element under the point (page coordinates).</summary>
        public bool HitTest(Vector pagePoint, out Element element)
        {
            element = null;
            for (int i = Elements.Count - 1; i >= 0; i--)
            {
                Element e = Elements[i];
                if (!e.HitTest(pagePoint)) continue;
                Element inner;
                var g = e as Group;
                element = (g != null && g.HitTest(pagePoint, out inner)) ? inner : e;
                return true;
            }
            return false;
        }

        protected override void Draw(Graphics g)
        {
            foreach (Element e in Elements) e.Render(g);
        }

        protected override void CloneCore()
        {
            ElementCollection old = Elements;
            Elements = new ElementCollection(this);
            foreach (Element e in old) Elements.Add(e.Clone());
        }

        public override void Dispose()
        {
            foreach (Element e in Elements) e.Dispose();
        }
    }

    /// <summary>A shape whose outline is stroked.</summary>
    public interface OpenShape
    {
        ShapeDrawAction DrawAction { get; set; }
        Stroke Stroke { get; set; }
    }

    /// <summary>A shape whose interior is filled and outline stroked.</summary>
    public interface ClosedShape : OpenShape
    {
        Fill Fill { get; set; }
    }

    public abstract class Shape : Element, ClosedShape
    {
        private PathInterpolator _interpolator;

        protected Shape() { DrawAction = ShapeDrawAction.FillStroke; }

        private Fill _fill;
        private Stroke _stroke;
        private ShapeDrawAction _drawAction;
        private TextAppearance _textAppearance;
        private string _text;

        public Fill Fill { get { return _fill; } set { _fill = value; Changed("Fill"); } }
        public Stroke Stroke { get { return _stroke; } set { _stroke = value; Changed("Stroke"); } }
        public ShapeDrawAction DrawAction { get { return _drawAction; } set { _drawAction = value; Changed("DrawAction"); } }
        public TextAppearance TextAppearance { get { return _textAppearance; } set { _textAppearance = value; Changed("TextAppearance"); } }
        public string Text { get { return _text; } set { _text = value; Changed("Text"); } }

        /// <summary>Measures along the outline in placed coordinates.</summary>
        public PathInterpolator PathInterpolator
        {
            get { return _interpolator ?? (_interpolator = new PathInterpolator(this)); }
        }

        /// <summary>Length of the outline in placed coordinates.</summary>
        public float GetLength() { return PathInterpolator.Length; }

        /// <summary>The outline in natural coordinates.</summary>
        public abstract GraphicsPath CreatePath();

        /// <summary>Whether the action paints the interior: all but None, Stroke, StrokeOnly and DrawPath (Draw paints both).</summary>
        internal static bool Fills(ShapeDrawAction a)
        {
            return a != ShapeDrawAction.None && a != ShapeDrawAction.Stroke && a != ShapeDrawAction.StrokeOnly
                && a != ShapeDrawAction.DrawPath;
        }

        internal static bool Strokes(ShapeDrawAction a)
        {
            return a != ShapeDrawAction.None && a != ShapeDrawAction.Fill && a != ShapeDrawAction.FillOnly
                && a != ShapeDrawAction.FillPath;
        }

        /// <summary>The fill painted: the element's own, or its style's (the style's first when its precedence is high).</summary>
        protected Fill EffectiveFill
        {
            get
            {
                Styles.Style s = ResolvedStyle;
                if (s == null) return Fill;
                return s.OverridesElement ? (s.GetFill() ?? Fill) : (Fill ?? s.GetFill());
            }
        }

        protected Stroke EffectiveStroke
        {
            get
            {
                Styles.Style s = ResolvedStyle;
                if (s == null) return Stroke;
                return s.OverridesElement ? (s.GetStroke() ?? Stroke) : (Stroke ?? s.GetStroke());
            }
        }

        /// <summary>The text appearance used: own and style's as for fills, else the nearest picture's.</summary>
        protected TextAppearance EffectiveTextAppearance
        {
            get
            {
                Styles.Style s = ResolvedStyle;
                TextAppearance ta = s == null ? TextAppearance
                    : s.OverridesElement ? (s.GetTextAppearance() ?? TextAppearance) : (TextAppearance ?? s.GetTextAppearance());
                for (Picture p = Picture; ta == null && p != null; p = p.PictureParent)
                    ta = p.TextAppearance;
                return ta;
            }
        }

        protected override void Draw(Graphics g)
        {
            Fill fill = EffectiveFill;
            Stroke stroke = EffectiveStroke;
            RectangleF nb = NaturalBounds;
            using (GraphicsPath path = CreatePath())
            {
                if (path.PointCount > 0)
                {
                    if (Fills(DrawAction) && fill != null)
                        using (Brush b = fill.CreateBrush(nb, this)) g.FillPath(b, path);
                    if (Strokes(DrawAction) && stroke != null)
                        using (Pen p = stroke.CreatePen(nb, this)) g.DrawPath(p, path);
                }
            }
            if (!string.IsNullOrEmpty(Text))
                DrawText(g, nb, EffectiveTextAppearance ?? new TextAppearance());
        }

        protected virtual void DrawText(Graphics g, RectangleF bounds, TextAppearance ta)
        {
            g.TextRenderingHint = ta.RenderingHint;
            using (Font f = ta.CreateFont())
            using (StringFormat sf = ta.CreateFormat())
            using (Brush b = ta.CreateBrush(bounds, this))
            {
                var r = new RectangleF(bounds.X + ta.LeftPadding, bounds.Y, Math.Max(0f, bounds.Width - ta.LeftPadding), bounds.Height);
                g.DrawString(Text, f, b, r, sf);
            }
        }

        /// <summary>Inside the outline, or within half the stroke width (at least 2 pixels) of it.</summary>
        internal override bool HitTestNatural(PointF p, Matrix pageTransform)
        {
            using (GraphicsPath path = CreatePath())
            {
                if (path.PointCount == 0) return false;
                if (IsClosedForHitTest && path.IsVisible(p)) return true;
                path.Transform(pageTransform);
                Stroke stroke = EffectiveStroke;
                using (var pen = new Pen(Color.Black, Math.Max(4f, stroke != null ? stroke.Width : 0f)))
                    return path.IsOutlineVisible(Map(pageTransform, p, false), pen);
            }
        }

        /// <summary>Whether the interior counts for hit testing.</summary>
        internal virtual bool IsClosedForHitTest { get { return true; } }

        protected override void CloneCore()
        {
            _interpolator = null;
            if (Fill != null) Fill = Fill.Clone();
            if (Stroke != null) Stroke = Stroke.Clone();
            if (TextAppearance != null) TextAppearance = (TextAppearance)TextAppearance.Clone();
        }
    }

    /// <summary>A shape laid out by an explicit location and size (rectangle, ellipse, arc, pie).</summary>
    public abstract class BoxShape : Shape
    {
        private Vector _location;
        private FSize _size = new FSize(100f, 100f);

        protected internal override RectangleF NaturalBounds
        {
            get { return new RectangleF(_location.X, _location.Y, _size.Width, _size.Height); }
        }

        public override Vector Location { get { return _location; } set { _location = value; Changed("Location"); } }
        public override FSize Size { get { return _size; } set { _size = value; Changed("Size"); } }
    }

    public class Rectangle : BoxShape
    {
        public Rectangle() { }

        public Rectangle(float x, float y, float width, float height)
        {
            Location = new Vector(x, y);
            Size = new FSize(width, height);
        }

        public Radii CornerRadii { get; set; }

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

    public class Ellipse : BoxShape
    {
        public override GraphicsPath CreatePath()
        {
            var path = new GraphicsPath();
            RectangleF r = NaturalBounds;
            if (r.Width > 0f && r.Height > 0f) path.AddEllipse(r);
            return path;
        }
    }

    /// <summary>A part of the ellipse in the bounds, from StartAngle over SweepAngle degrees (clockwise).</summary>
    public class Arc : BoxShape
    {
        public Arc() { DrawAction = ShapeDrawAction.Draw; }

        public float StartAngle { get; set; }
        public float SweepAngle { get; set; }

        public override GraphicsPath CreatePath()
        {
            var path = new GraphicsPath();
            RectangleF r = NaturalBounds;
            if (r.Width > 0f && r.Height > 0f && SweepAngle != 0f) path.AddArc(r, StartAngle, SweepAngle);
            return path;
        }

        internal override bool IsClosedForHitTest { get { return false; } }
    }

    /// <summary>A slice of the ellipse in the bounds, from StartAngle over SweepAngle degrees.</summary>
    public class Pie : BoxShape
    {
        public float StartAngle { get; set; }
        public float SweepAngle { get; set; }

        public override GraphicsPath CreatePath()
        {
            var path = new GraphicsPath();
            RectangleF r = NaturalBounds;
            if (r.Width > 0f && r.Height > 0f && SweepAngle != 0f) path.AddPie(r.X, r.Y, r.Width, r.Height, StartAngle, SweepAngle);
            return path;
        }
    }

    public class PathPoint
    {
        public PathPoint(Vector point) : this(point.X, point.Y, PointType.Point, false) { }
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

        public PathPoint Clone() { return new PathPoint(X, Y, Type, CloseFigure); }
    }

    public class PathPointCollection : Collection<PathPoint>
    {
        public void AddRange(PathPoint[] points)
        {
            foreach (PathPoint p in points) Add(p);
        }

        /// <summary>Appends copies of these points to target.</summary>
        public void CopyTo(PathPointCollection target)
        {
            foreach (PathPoint p in this) target.Add(p.Clone());
        }

        /// <summary>Moves every point by the offset.</summary>
        public void Translate(Vector offset)
        {
            foreach (PathPoint p in this)
            {
                p.X += offset.X;
                p.Y += offset.Y;
            }
        }

        /// <summary>The box around all points (control points included).</summary>
        public FRectangle GetBounds()
        {
            if (Count == 0) return FRectangle.Empty;
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (PathPoint p in this)
            {
                x0 = Math.Min(x0, p.X); y0 = Math.Min(y0, p.Y);
                x1 = Math.Max(x1, p.X); y1 = Math.Max(y1, p.Y);
            }
            return new FRectangle(x0, y0, x1 - x0, y1 - y0);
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

        /// <summary>Closes the last figure.</summary>
        public bool Closed { get; set; }

        protected internal override RectangleF NaturalBounds
        {
            get { using (GraphicsPath p = CreatePath()) return p.PointCount > 0 ? p.GetBounds() : RectangleF.Empty; }
        }

        private static bool IsStart(PointType t)
        {
            return t == PointType.Start || t == PointType.Move || t == PointType.HullStart;
        }

        private static bool IsControl(PointType t)
        {
            switch (t)
            {
                case PointType.Control: case PointType.Control1: case PointType.Control2:
                case PointType.ControlPoint1: case PointType.ControlPoint2: case PointType.BezierControl:
                case PointType.LeftControl: case PointType.RightControl: case PointType.Curve: case PointType.CurveTo:
                case PointType.Bezier: case PointType.Bezier2: case PointType.Bezier3:
                case PointType.StartCurve: case PointType.StartBezier: case PointType.EndBezier:
                case PointType.HullStartText: case PointType.HullEndText:
                case PointType.Tangent: case PointType.Corner: case PointType.Theta: case PointType.Stitch:
                    return true;
                default:
                    return false;
            }
        }

        private static bool Closes(PathPoint p)
        {
            return p.CloseFigure || p.Type == PointType.CloseSubpath || p.Type == PointType.CurveToClose
                || p.Type == PointType.CloseFigure || p.Type == PointType.Close;
        }

        /// <summary>
        /// A start kind opens a new figure (the first point of all does in any case); a control
        /// kind is held as a Bezier handle of the next on-curve point; any other point joins the
        /// figure by a line, or by a Bezier when handles are held. A closing point (CloseFigure,
        /// CloseSubpath, CurveToClose, Close) closes the figure; handles still held when the
        /// figure closes or ends are joined as line vertices.
        /// </summary>
        public override GraphicsPath CreatePath()
        {
            var path = new GraphicsPath();
            PointF? current = null;
            var handles = new List<PointF>();
            foreach (PathPoint p in PathPoints)
            {
                var pt = new PointF(p.X, p.Y);
                bool closes = Closes(p);
                if (current == null || (IsStart(p.Type) && !closes))
                {
                    FlushHandles(path, ref current, handles);
                    path.StartFigure();
                    current = pt;
                }
                else if (IsControl(p.Type) && !closes)
                {
                    handles.Add(pt);
                }
                else
                {
                    if (IsControl(p.Type))
                    {
                        handles.Add(pt);
                        FlushHandles(path, ref current, handles);
                    }
                    else if (handles.Count > 0)
                        path.AddBezier(current.Value, handles[0], handles[handles.Count - 1], pt);
                    else
                        path.AddLine(current.Value, pt);
                    if (!IsControl(p.Type)) current = pt;
                    handles.Clear();
                }
                if (closes)
                {
                    path.CloseFigure();
                    current = null;
                    handles.Clear();
                }
            }
            FlushHandles(path, ref current, handles);
            if (Closed) path.CloseFigure();
            return path;
        }

        private static void FlushHandles(GraphicsPath path, ref PointF? current, List<PointF> handles)
        {
            if (current != null)
                foreach (PointF h in handles)
                {
                    path.AddLine(current.Value, h);
                    current = h;
                }
            handles.Clear();
        }

        protected override void CloneCore()
        {
            base.CloneCore();
            PathPointCollection old = PathPoints;
            PathPoints = new PathPointCollection();
            old.CopyTo(PathPoints);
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

        protected PointF[] GetPoints()
        {
            var pts = new PointF[Points.Count];
            for (int i = 0; i < pts.Length; i++) pts[i] = Points[i];
            return pts;
        }

        public override GraphicsPath CreatePath()
        {
            var path = new GraphicsPath();
            if (Points.Count < 2) return path;
            path.AddLines(GetPoints());
            if (Closed) path.CloseFigure();
            return path;
        }

        internal override bool IsClosedForHitTest { get { return Closed; } }

        protected override void CloneCore()
        {
            base.CloneCore();
            VectorCollection old = Points;
            Points = new VectorCollection();
            foreach (Vector v in old) Points.Add(v);
        }
    }

    /// <summary>A smooth (cardinal) curve through its points.</summary>
    public class Spline : Polyline
    {
        private const float Tension = 0.5f;

        public override GraphicsPath CreatePath()
        {
            var path = new GraphicsPath();
            if (Points.Count < 2) return path;
            if (Closed && Points.Count > 2) path.AddClosedCurve(GetPoints(), Tension);
            else path.AddCurve(GetPoints(), Tension);
            return path;
        }
    }

    /// <summary>Text anchored at a point; the text appearance aligns it around the point.</summary>
    public class PointText : Shape
    {
        private static readonly Bitmap MeasureBitmap = new Bitmap(1, 1);
        private Vector _location;

        public PointText() { TextAppearance = new TextAppearance(); }

        public override Vector Location { get { return _location; } set { _location = value; Changed("Location"); } }
        public override FSize Size { get { return Bounds.Size; } set { } }

        protected internal override RectangleF NaturalBounds
        {
            get
            {
                SizeF size = SizeF.Empty;
                TextAppearance ta = EffectiveTextAppearance ?? new TextAppearance();
                if (!string.IsNullOrEmpty(Text))
                    lock (MeasureBitmap)
                        using (Graphics g = Graphics.FromImage(MeasureBitmap))
                        using (Font f = ta.CreateFont())
                            size = g.MeasureString(Text, f);
                float x = _location.X, y = _location.Y;
                if (ta.HorizontalAlignment == StringAlignment.Center) x -= size.Width / 2f;
                else if (ta.HorizontalAlignment == StringAlignment.Far) x -= size.Width;
                if (ta.VerticalAlignment == StringAlignment.Center) y -= size.Height / 2f;
                else if (ta.VerticalAlignment == StringAlignment.Far) y -= size.Height;
                return new RectangleF(x, y, size.Width, size.Height);
            }
        }

        /// <summary>The text's bounds in whole device pixels.</summary>
        public System.Drawing.Rectangle GetTextPixelBounds() { return System.Drawing.Rectangle.Ceiling(DeviceBounds); }

        public override GraphicsPath CreatePath() { return new GraphicsPath(); }

        internal override bool HitTestNatural(PointF p, Matrix pageTransform)
        {
            return NaturalBounds.Contains(p);
        }

        protected override void DrawText(Graphics g, RectangleF bounds, TextAppearance ta)
        {
            g.TextRenderingHint = ta.RenderingHint;
            using (Font f = ta.CreateFont())
            using (StringFormat sf = ta.CreateFormat())
            using (Brush b = ta.CreateBrush(bounds, this))
                g.DrawString(Text, f, b, new PointF(_location.X + ta.LeftPadding, _location.Y), sf);
        }
    }
}
