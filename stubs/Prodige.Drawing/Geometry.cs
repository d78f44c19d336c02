// Stand-in for Prodige.Drawing: geometry value types (Vector, FSize, FRectangle, Scaling, Radii,
// FMatrix, ScalingTranslation).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Prodige.Drawing
{
    public struct Vector
    {
        public static readonly Vector Empty = new Vector(0f, 0f);
        public float X;
        public float Y;

        public Vector(float x, float y) { X = x; Y = y; }
        public Vector(PointF p) : this(p.X, p.Y) { }

        public float Length { get { return (float)Math.Sqrt(X * X + Y * Y); } }

        public static Vector operator +(Vector a, Vector b) { return new Vector(a.X + b.X, a.Y + b.Y); }
        public static Vector operator -(Vector a, Vector b) { return new Vector(a.X - b.X, a.Y - b.Y); }
        public static Vector operator *(Vector a, float f) { return new Vector(a.X * f, a.Y * f); }
        public static bool operator ==(Vector a, Vector b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector a, Vector b) { return !(a == b); }
        public static implicit operator PointF(Vector v) { return new PointF(v.X, v.Y); }
        public static implicit operator Vector(PointF p) { return new Vector(p.X, p.Y); }
        public static implicit operator Vector(Point p) { return new Vector(p.X, p.Y); }
        public override bool Equals(object obj) { return obj is Vector && (Vector)obj == this; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() << 1); }
        public override string ToString() { return "{X=" + X + ", Y=" + Y + "}"; }
    }

    public struct FSize
    {
        public static readonly FSize Empty = new FSize(0f, 0f);
        public float Width;
        public float Height;

        public FSize(float width, float height) { Width = width; Height = height; }
        public FSize(Size size) : this(size.Width, size.Height) { }
        public FSize(SizeF size) : this(size.Width, size.Height) { }

        public static bool operator ==(FSize a, FSize b) { return a.Width == b.Width && a.Height == b.Height; }
        public static bool operator !=(FSize a, FSize b) { return !(a == b); }
        public static implicit operator SizeF(FSize s) { return new SizeF(s.Width, s.Height); }
        public static implicit operator FSize(SizeF s) { return new FSize(s.Width, s.Height); }
        public static implicit operator FSize(Size s) { return new FSize(s.Width, s.Height); }
        public override bool Equals(object obj) { return obj is FSize && (FSize)obj == this; }
        public override int GetHashCode() { return Width.GetHashCode() ^ (Height.GetHashCode() << 1); }
    }

    public struct Scaling
    {
        public static readonly Scaling Identity = new Scaling(1f, 1f);
        public float X;
        public float Y;

        public Scaling(float x, float y) { X = x; Y = y; }
    }

    /// <summary>Corner radii of a rounded rectangle.</summary>
    public struct Radii
    {
        public float X;
        public float Y;

        public Radii(float x, float y) { X = x; Y = y; }

        public bool IsEmpty { get { return X <= 0f || Y <= 0f; } }
    }

    public struct FRectangle
    {
        public static readonly FRectangle Empty = new FRectangle(0f, 0f, 0f, 0f);
        public float X;
        public float Y;
        public float Width;
        public float Height;

        public FRectangle(float x, float y, float width, float height) { X = x; Y = y; Width = width; Height = height; }
        public FRectangle(Vector location, FSize size) : this(location.X, location.Y, size.Width, size.Height) { }

        public Vector Location { get { return new Vector(X, Y); } set { X = value.X; Y = value.Y; } }
        public FSize Size { get { return new FSize(Width, Height); } set { Width = value.Width; Height = value.Height; } }
        public float Left { get { return X; } }
        public float Top { get { return Y; } }
        public float Right { get { return X + Width; } }
        public float Bottom { get { return Y + Height; } }
        public Vector LeftTop { get { return new Vector(X, Y); } }
        public Vector LeftBottom { get { return new Vector(X, Bottom); } }
        public Vector RightBottom { get { return new Vector(Right, Bottom); } }
        public Vector Center { get { return new Vector(X + Width / 2f, Y + Height / 2f); } }

        /// <summary>The rectangle mapped through a scaling translation (old bounds onto new bounds).</summary>
        public static FRectangle operator *(FRectangle r, ScalingTranslation t) { return t.Transform(r); }
        public static bool operator ==(FRectangle a, FRectangle b) { return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height; }
        public static bool operator !=(FRectangle a, FRectangle b) { return !(a == b); }
        public static implicit operator RectangleF(FRectangle r) { return new RectangleF(r.X, r.Y, r.Width, r.Height); }
        public static implicit operator FRectangle(RectangleF r) { return new FRectangle(r.X, r.Y, r.Width, r.Height); }
        public static implicit operator FRectangle(System.Drawing.Rectangle r) { return new FRectangle(r.X, r.Y, r.Width, r.Height); }
        public override bool Equals(object obj) { return obj is FRectangle && (FRectangle)obj == this; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() ^ Width.GetHashCode() ^ Height.GetHashCode(); }
        public override string ToString() { return "{X=" + X + ",Y=" + Y + ",Width=" + Width + ",Height=" + Height + "}"; }
    }

    /// <summary>The scaling and translation that maps one rectangle onto another.</summary>
    public class ScalingTranslation
    {
        private readonly FRectangle _from, _to;
        private readonly bool _nonUniform;

        public ScalingTranslation(FRectangle from, FRectangle to) : this(from, to, true) { }

        /// <summary>With nonUniform false both axes take the smaller of the two scales.</summary>
        public ScalingTranslation(FRectangle from, FRectangle to, bool nonUniform)
        {
            _from = from;
            _to = to;
            _nonUniform = nonUniform;
        }

        public float ScaleX { get { return _nonUniform ? RawX : Math.Min(RawX, RawY); } }
        public float ScaleY { get { return _nonUniform ? RawY : Math.Min(RawX, RawY); } }
        private float RawX { get { return _from.Width != 0f ? _to.Width / _from.Width : 1f; } }
        private float RawY { get { return _from.Height != 0f ? _to.Height / _from.Height : 1f; } }

        public FRectangle TransformRectangle(FRectangle r) { return Transform(r); }

        public Vector Transform(Vector p)
        {
            return new Vector(_to.X + (p.X - _from.X) * ScaleX, _to.Y + (p.Y - _from.Y) * ScaleY);
        }

        public FRectangle Transform(FRectangle r)
        {
            Vector p = Transform(r.Location);
            return new FRectangle(p.X, p.Y, r.Width * ScaleX, r.Height * ScaleY);
        }
    }

    /// <summary>A 2D affine transformation.</summary>
    public class FMatrix
    {
        private readonly float[] _elements;

        public FMatrix() : this(new Matrix()) { }

        public FMatrix(Matrix matrix) { _elements = matrix.Elements; }

        public Matrix ToMatrix()
        {
            return new Matrix(_elements[0], _elements[1], _elements[2], _elements[3], _elements[4], _elements[5]);
        }

        public override bool Equals(object obj)
        {
            var m = obj as FMatrix;
            if (m == null) return false;
            for (int i = 0; i < 6; i++)
                if (_elements[i] != m._elements[i]) return false;
            return true;
        }

        public override int GetHashCode()
        {
            int h = 0;
            foreach (float f in _elements) h = h * 31 + f.GetHashCode();
            return h;
        }
    }

    [Flags]
    public enum BoundsChanges
    {
        None = 0,
        Location = 1,
        Size = 2,
        All = Location | Size
    }
}
