// Stand-in for Prodige.Drawing: Picture, a designer-built drawing of elements with named styles,
// rendered onto a Graphics, onto the Control it is attached to, or by the Canvas that shows it.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Prodige.Drawing.Styles;

namespace Prodige.Drawing
{
    public class ImageData
    {
        public ImageData(string name, Image image)
        {
            Name = name;
            Image = image;
        }

        public string Name { get; set; }
        public Image Image { get; set; }
        public Image SystemImage { get { return Image; } set { Image = value; } }
    }

    public class ImageDataCollection : Collection<ImageData>
    {
        /// <summary>The entry with the given name, or null.</summary>
        public ImageData this[string name]
        {
            get
            {
                foreach (ImageData d in this)
                    if (d.Name == name) return d;
                return null;
            }
        }

        /// <summary>The image with the given name, or null.</summary>
        public Image Find(string name)
        {
            foreach (ImageData d in this)
                if (d.Name == name) return d.Image;
            return null;
        }
    }

    /// <summary>How a picture class is serialized by the designer; Replace writes it in place of its base.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SerializableType : Attribute
    {
        public enum Mode { Replace }

        public SerializableType(Mode mode) { SerializationMode = mode; }

        public Mode SerializationMode { get; private set; }
    }

    public class Picture : Group, ISupportInitialize
    {
        private FSize? _size;
        private bool _stretch;
        private Matrix _transform;
        private Control _control;
        internal Canvas _canvas;

        public Picture()
        {
            Styles = new StyleCollection();
            ImageDataObjects = new ImageDataCollection();
            PageUnit = GraphicsUnit.Pixel;
        }

        public StyleCollection Styles { get; private set; }

        /// <summary>Background of the picture, painted over its content box under the elements.</summary>
        public Fill Fill { get { return _fill; } set { _fill = value; Invalidate(); } }
        private Fill _fill;

        /// <summary>Outline drawn around the picture's content box, over the elements.</summary>
        public Stroke Stroke { get { return _stroke; } set { _stroke = value; Invalidate(); } }
        private Stroke _stroke;

        /// <summary>When set, the picture is drawn only inside this rectangle (in its parent's coordinates).</summary>
        public FRectangle ClipRectangle { get { return _clip ?? FRectangle.Empty; } set { _clip = value; Invalidate(); } }
        private FRectangle? _clip;

        internal override FRectangle? ClipInParent { get { return _clip; } }

        /// <summary>Text appearance for the contained shapes that have none of their own (nor from a style).</summary>
        public TextAppearance TextAppearance { get { return _textAppearance; } set { _textAppearance = value; Invalidate(); } }
        private TextAppearance _textAppearance;

        /// <summary>The modifier keys held now.</summary>
        public static Keys ModifierKeys { get { return System.Windows.Forms.Control.ModifierKeys; } }

        /// <summary>Whether the picture is being edited in a designer (never, outside one).</summary>
        protected bool DesignMode { get { return false; } }
        public ImageDataCollection ImageDataObjects { get; private set; }
        public GraphicsUnit PageUnit { get; set; }


        /// <summary>Where the picture sits when it is an element of another picture.</summary>
        public override Vector Location { get { return _location; } set { _location = value; Invalidate(); } }
        private Vector _location = Vector.Empty;

        public override FRectangle Bounds
        {
            get { return new FRectangle(Location, Size); }
            set { base.Bounds = value; }
        }

        /// <summary>The content box: the elements' bounds together with the origin.</summary>
        protected internal override RectangleF NaturalBounds
        {
            get
            {
                RectangleF c = base.NaturalBounds;
                return c.IsEmpty && c.X == 0f && c.Y == 0f ? c : RectangleF.Union(c, RectangleF.Empty);
            }
        }

        /// <summary>
        /// The picture's size; until set it is the size of the content box (content and origin).
        /// Setting it goes through SetBoundsCore.
        /// </summary>
        public override FSize Size
        {
            get
            {
                if (_size.HasValue) return _size.Value;
                RectangleF c = NaturalBounds;
                return new FSize(c.Width, c.Height);
            }
            set
            {
                if (SetBoundsCore(new FRectangle(Location, value), BoundsChanges.Size))
                    _size = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Lays the content out for new bounds. The base stretches the content over the bounds;
        /// a picture that arranges its own elements overrides it. Returns whether the bounds are taken.
        /// </summary>
        protected virtual bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
        {
            _stretch = true;
            return true;
        }

        /// <summary>A control the picture paints itself on (through its Paint event); else the canvas showing it.</summary>
        public Control Control
        {
            get
            {
                if (_control != null) return _control;
                Element root = this;
                while (root.Parent != null) root = root.Parent;
                var p = root as Picture;
                return p != null ? (Control)p._canvas ?? p._control : null;
            }
            set
            {
                if (_control != null) _control.Paint -= OnControlPaint;
                _control = value;
                if (_control != null) _control.Paint += OnControlPaint;
            }
        }

        /// <summary>The canvas that shows the outermost picture containing this one, or null.</summary>
        public Canvas GetCanvas()
        {
            Element root = this;
            while (root.Parent != null) root = root.Parent;
            var p = root as Picture;
            return p != null ? p._canvas : null;
        }

        private void OnControlPaint(object sender, PaintEventArgs e) { RenderTo(e.Graphics); }

        /// <summary>Repaints the control or canvas showing this picture or an enclosing one.</summary>
        public new void Invalidate()
        {
            if (_control != null && !_control.IsDisposed) _control.Invalidate();
            if (_canvas != null && !_canvas.IsDisposed) _canvas.Invalidate();
            Picture outer = PictureParent;
            if (outer != null) outer.Invalidate();
        }

        /// <summary>
        /// The picture's bounds in device pixels. Setting them sizes the picture and, for an
        /// outermost picture, moves it by the world transform; a contained picture is placed in its parent.
        /// </summary>
        public new FRectangle DeviceBounds
        {
            get { return base.DeviceBounds; }
            set
            {
                if (Parent == null)
                {
                    ResetTransformation();
                    Size = value.Size;
                    if (value.X != 0f || value.Y != 0f)
                    {
                        _transform = new Matrix();
                        _transform.Translate(value.X, value.Y);
                    }
                }
                else
                    using (Matrix m = Parent.GetDeviceTransform())
                        Bounds = Map(m, (RectangleF)value, true);
                Invalidate();
            }
        }

        /// <summary>The transformation used as the world transform when rendering.</summary>
        public FMatrix Matrix
        {
            get { return _transform != null ? new FMatrix(_transform) : new FMatrix(); }
        }

        public void ResetTransformation()
        {
            if (_transform != null) _transform.Dispose();
            _transform = null;
        }

        /// <summary>Appends a transformation used as the world transform when rendering.</summary>
        public void TransformBy(FMatrix matrix)
        {
            using (Matrix m = matrix.ToMatrix())
            {
                if (_transform == null) _transform = new Matrix();
                _transform.Multiply(m, MatrixOrder.Append);
            }
        }

        /// <summary>Page to device: the stretch of the content over the set size, then (withMatrix) the world transform.</summary>
        internal Matrix GetViewTransform(bool withMatrix)
        {
            var m = new Matrix();
            RectangleF content = NaturalBounds;
            if (_stretch && _size.HasValue && content.Width > 0f && content.Height > 0f)
            {
                m.Scale(_size.Value.Width / content.Width, _size.Value.Height / content.Height);
                m.Translate(-content.X, -content.Y);
            }
            if (withMatrix && _transform != null)
                m.Multiply(_transform, MatrixOrder.Append);
            return m;
        }

        /// <summary>Draws every visible element onto g.</summary>
        public void RenderTo(Graphics g)
        {
            GraphicsState state = g.Save();
            try
            {
                if (_transform != null) g.Transform = _transform;
                if (RenderAppearance != null) RenderAppearance.Apply(g);
                using (Matrix view = GetViewTransform(false))
                    g.MultiplyTransform(view);
                PaintBackground(g);
                foreach (Element e in Elements) e.Render(g);
                PaintOutline(g);
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>Paints Fill over the content box.</summary>
        private void PaintBackground(Graphics g)
        {
            RectangleF box = NaturalBounds;
            if (_fill == null || box.Width <= 0f || box.Height <= 0f) return;
            using (Brush b = _fill.CreateBrush(box, this)) g.FillRectangle(b, box);
        }

        /// <summary>Strokes the content box with Stroke.</summary>
        private void PaintOutline(Graphics g)
        {
            RectangleF box = NaturalBounds;
            if (_stroke == null || box.Width <= 0f || box.Height <= 0f) return;
            using (Pen p = _stroke.CreatePen(box, this)) g.DrawRectangle(p, box.X, box.Y, box.Width, box.Height);
        }

        protected override void Draw(Graphics g)
        {
            PaintBackground(g);
            base.Draw(g);
            PaintOutline(g);
        }

        protected override void CloneCore()
        {
            base.CloneCore();
            if (_fill != null) _fill = _fill.Clone();
            if (_stroke != null) _stroke = _stroke.Clone();
            if (_textAppearance != null) _textAppearance = (TextAppearance)_textAppearance.Clone();
            _control = null;
            _canvas = null;
            if (_transform != null) _transform = _transform.Clone();
        }

        /// <summary>Start of designer initialisation.</summary>
        public void BeginInit() { }

        /// <summary>End of designer initialisation: repaints.</summary>
        public void EndInit() { Invalidate(); }

        public override void Dispose()
        {
            Control = null;
            ResetTransformation();
            base.Dispose();
        }
    }
}
