// Stand-in for Prodige.Drawing: Picture, a designer-built drawing of elements with named styles,
// rendered onto a Graphics or onto the Control it is attached to.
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
    }

    public class ImageDataCollection : Collection<ImageData> { }

    public class Picture : Group, ISupportInitialize
    {
        private FSize? _size;
        private bool _stretch;
        private Matrix _transform;
        private Control _control;

        public Picture()
        {
            Styles = new StyleCollection();
            ImageDataObjects = new ImageDataCollection();
            PageUnit = GraphicsUnit.Pixel;
        }

        public StyleCollection Styles { get; private set; }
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

        /// <summary>
        /// The picture's size; until set it is the extent of the content from the origin.
        /// Setting it goes through SetBoundsCore.
        /// </summary>
        public override FSize Size
        {
            get
            {
                if (_size.HasValue) return _size.Value;
                RectangleF c = base.NaturalBounds;
                return new FSize(c.Right, c.Bottom);
            }
            set
            {
                if (SetBoundsCore(new FRectangle(Vector.Empty, value), BoundsChanges.Size))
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

        /// <summary>A control the picture paints itself on (through its Paint event).</summary>
        public Control Control
        {
            get { return _control; }
            set
            {
                if (_control != null) _control.Paint -= OnControlPaint;
                _control = value;
                if (_control != null) _control.Paint += OnControlPaint;
            }
        }

        private void OnControlPaint(object sender, PaintEventArgs e) { RenderTo(e.Graphics); }

        internal new void Invalidate()
        {
            if (_control != null && !_control.IsDisposed) _control.Invalidate();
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

        /// <summary>Draws every visible element onto g.</summary>
        public void RenderTo(Graphics g)
        {
            GraphicsState state = g.Save();
            try
            {
                if (_transform != null) g.Transform = _transform;
                if (RenderAppearance != null) RenderAppearance.Apply(g);
                RectangleF content = NaturalBounds;
                if (_stretch && _size.HasValue && content.Width > 0f && content.Height > 0f)
                {
                    g.ScaleTransform(_size.Value.Width / content.Width, _size.Value.Height / content.Height);
                    g.TranslateTransform(-content.X, -content.Y);
                }
                foreach (Element e in Elements) e.Render(g);
            }
            finally
            {
                g.Restore(state);
            }
        }

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() { Invalidate(); }

        public override void Dispose()
        {
            Control = null;
            ResetTransformation();
            base.Dispose();
        }
    }
}
