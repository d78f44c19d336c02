// Stand-in for Prodige.Drawing: measuring along a shape's outline (length, point and direction at a
// fraction of the length, closest position to a point), on the flattened outline in the shape's
// placed coordinates.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Prodige.Drawing
{
    /// <summary>A position on an outline; IsValid is false when none was found.</summary>
    public struct PathPosition
    {
        /// <summary>The point of the position.</summary>
        public static implicit operator Vector(PathPosition p) { return p.Point; }

        public bool IsValid;
        /// <summary>Fraction (0..1) of the outline's length.</summary>
        public float RelativeLength;
        /// <summary>Distance along the outline from its start.</summary>
        public float Length;
        public Vector Point;
        /// <summary>Direction of the outline there, in degrees.</summary>
        public double TangentAngle;
    }

    public class PathInterpolator
    {
        private readonly Shape _shape;

        public PathInterpolator(Shape shape) { _shape = shape; }

        /// <summary>Segments of the flattened outline, each as (start, end).</summary>
        private List<PointF[]> GetSegments()
        {
            var segs = new List<PointF[]>();
            using (GraphicsPath path = _shape.CreatePath())
            {
                if (path.PointCount == 0) return segs;
                using (Matrix m = _shape.GetPlacement())
                    path.Flatten(m, 0.25f);
                PointF[] pts = path.PathPoints;
                byte[] types = path.PathTypes;
                int figureStart = 0;
                for (int i = 1; i <= pts.Length; i++)
                {
                    bool newFigure = i == pts.Length || (types[i] & 0x07) == 0;
                    if (!newFigure)
                        segs.Add(new[] { pts[i - 1], pts[i] });
                    if (newFigure)
                    {
                        if ((types[i - 1] & 0x80) != 0 && i - 1 > figureStart)
                            segs.Add(new[] { pts[i - 1], pts[figureStart] });
                        figureStart = i;
                    }
                }
            }
            return segs;
        }

        private static float Len(PointF[] s)
        {
            float dx = s[1].X - s[0].X, dy = s[1].Y - s[0].Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        private static float AngleOf(PointF[] s)
        {
            return (float)(Math.Atan2(s[1].Y - s[0].Y, s[1].X - s[0].X) * 180.0 / Math.PI);
        }

        public float Length
        {
            get
            {
                float total = 0f;
                foreach (PointF[] s in GetSegments()) total += Len(s);
                return total;
            }
        }

        /// <summary>The point and direction at a fraction (clamped to 0..1) of the length.</summary>
        public PathPosition GetPosition(float relativeLength)
        {
            List<PointF[]> segs = GetSegments();
            float total = 0f;
            foreach (PointF[] s in segs) total += Len(s);
            if (segs.Count == 0) return new PathPosition();
            float target = Math.Max(0f, Math.Min(1f, relativeLength)) * total, walked = 0f;
            foreach (PointF[] s in segs)
            {
                float l = Len(s);
                if (walked + l >= target || s == segs[segs.Count - 1])
                {
                    float t = l > 0f ? Math.Min(1f, (target - walked) / l) : 0f;
                    return new PathPosition
                    {
                        IsValid = true,
                        RelativeLength = total > 0f ? target / total : 0f,
                        Length = target,
                        Point = new Vector(s[0].X + (s[1].X - s[0].X) * t, s[0].Y + (s[1].Y - s[0].Y) * t),
                        TangentAngle = AngleOf(s)
                    };
                }
                walked += l;
            }
            return new PathPosition();
        }

        /// <summary>The position at the given distance along the outline (clamped to the outline).</summary>
        public PathPosition PositionAtLength(float length)
        {
            float total = Length;
            return GetPosition(total > 0f ? length / total : 0f);
        }

        /// <summary>The outline position closest to the point, if within searchRadius of it.</summary>
        public PathPosition FindClosestPosition(Vector point, float searchRadius)
        {
            List<PointF[]> segs = GetSegments();
            float total = 0f;
            foreach (PointF[] s in segs) total += Len(s);
            var best = new PathPosition();
            float bestDist = float.MaxValue, walked = 0f;
            foreach (PointF[] s in segs)
            {
                float l = Len(s);
                float t = 0f;
                if (l > 0f)
                {
                    float dx = s[1].X - s[0].X, dy = s[1].Y - s[0].Y;
                    t = Math.Max(0f, Math.Min(1f, ((point.X - s[0].X) * dx + (point.Y - s[0].Y) * dy) / (l * l)));
                }
                var q = new Vector(s[0].X + (s[1].X - s[0].X) * t, s[0].Y + (s[1].Y - s[0].Y) * t);
                float d = (q - point).Length;
                if (d < bestDist)
                {
                    bestDist = d;
                    best = new PathPosition
                    {
                        IsValid = d <= searchRadius,
                        Length = walked + l * t,
                        RelativeLength = total > 0f ? (walked + l * t) / total : 0f,
                        Point = q,
                        TangentAngle = AngleOf(s)
                    };
                }
                walked += l;
            }
            return best;
        }
    }
}
