// Stand-in for Prodige.Drawing: geometry value types (Vector, FSize, FRectangle, Scaling, Radii, FMatrix).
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

        public static Vector operator +(Vector a, Vector b) { return new Vector(a.X + b.X, a.Y + b.Y); }
        public static Vector operator -(Vector a, Vector b) { return new Vector(a.X - b.X, a.Y - b.Y); }
        public static implicit operator PointF(Vector v) { return new PointF(v.X, v.Y); }
        public static implicit operator Vector(PointF p) { return new Vector(p.X, p.Y); }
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

        public static implicit operator SizeF(FSize s) { return new SizeF(s.Width, s.Height); }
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
        public float X;
        public float Y;
        public float Width;
        public float Height;

        public FRectangle(float x, float y, float width, float height) { X = x; Y = y; Width = width; Height = height; }
        public FRectangle(Vector location, FSize size) : this(location.X, location.Y, size.Width, size.Height) { }

        public Vector Location { get { return new Vector(X, Y); } }
        public FSize Size { get { return new FSize(Width, Height); } }
        public float Left { get { return X; } }
        public float Top { get { return Y; } }
        public float Right { get { return X + Width; } }
        public float Bottom { get { return Y + Height; } }

        public static implicit operator RectangleF(FRectangle r) { return new RectangleF(r.X, r.Y, r.Width, r.Height); }
        public static implicit operator FRectangle(RectangleF r) { return new FRectangle(r.X, r.Y, r.Width, r.Height); }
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
