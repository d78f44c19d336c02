// Stand-in for Prodige.Drawing: enumerations used by shapes and pictures, and the reference point
// elements rotate and scale about.
using System.Drawing;

namespace Prodige.Drawing
{
    /// <summary>
    /// Role of a path point. The start kinds open a new figure; the control kinds are Bezier
    /// handles of the next on-curve point; the rest are on-curve vertices (see Path.CreatePath).
    /// </summary>
    public enum PointType
    {
        Point = 0,
        Start,
        Move,
        LineTo,
        Line,
        Bezier,
        Bezier2,
        Bezier3,
        Control,
        Control1,
        Control2,
        ControlPoint1,
        ControlPoint2,
        BezierControl,
        LeftControl,
        RightControl,
        Curve,
        CurveTo,
        CurveToClose,
        StartBezier,
        EndBezier,
        StartCurve,
        EndCurve,
        End,
        Close,
        CloseFigure,
        CloseSubpath,
        Corner,
        Tangent,
        Anchor,
        Connect,
        Theta,
        Stitch,
        HullStart,
        HullStartText,
        HullEndText,
        HullEnd
    }

    /// <summary>What a shape paints: only its interior, only its outline, both, or nothing.</summary>
    public enum ShapeDrawAction
    {
        None,
        Fill,
        FillOnly,
        FillPath,
        Stroke,
        StrokeOnly,
        Draw,
        DrawPath,
        DrawFill,
        DrawAndFill,
        FillDraw,
        FillThenDraw,
        StrokeFill,
        FillStroke,
        FillAndStroke,
        Both
    }

    /// <summary>Window action a shape stands for when the picture frames a window.</summary>
    public enum WindowOperation
    {
        None,
        Caption,
        InPosition,
        InSize,
        SysCommand_CLOSE,
        SysCommand_MINIMIZE,
        SysCommand_MAXIMIZE
    }

    public enum TransformationReferenceType
    {
        None,
        Center,
        TopCenter,
        DrawingCenter,
        Fill,
        Relative,
        Manual,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
        MiddleLeft,
        MiddleRight,
        CenterLeft,
        CenterRight,
        LeftCenter,
        RectangleF,
        Linear,
        MinMaxRelative,
        MinMax,
        Absolute,
        AbsoluteTransformation,
        World,
        Custom,
        Element,
        ElementCentre,
        FixedCenter,
        BoundingBox,
        Local,
        LocalOutsideParent,
        Parent,
        ParentBounds,
        PathRelative
    }

    /// <summary>Point about which an element rotates, scales and shears.</summary>
    public class TransformationReference
    {
        public TransformationReference(TransformationReferenceType type) : this(type, 0f, 0f) { }

        public TransformationReference(TransformationReferenceType type, float x, float y)
        {
            Type = type;
            X = x;
            Y = y;
        }

        /// <summary>The top-left corner of the element's bounds.</summary>
        public static TransformationReference LeftTop { get { return new TransformationReference(TransformationReferenceType.TopLeft); } }

        /// <summary>A fixed point in the element's coordinates.</summary>
        public static TransformationReference CreateAbsolute(float x, float y)
        {
            return new TransformationReference(TransformationReferenceType.Absolute, x, y);
        }

        public static TransformationReference CreateAbsolute(Vector point) { return CreateAbsolute(point.X, point.Y); }

        public TransformationReferenceType Type { get; set; }
        public float X { get; set; }
        public float Y { get; set; }

        /// <summary>
        /// The reference point for the given bounds: a named edge or corner of the bounds; X/Y as
        /// fractions of the bounds for the relative kinds; X/Y as they are for the absolute kinds;
        /// else the centre.
        /// </summary>
        public PointF Resolve(RectangleF b)
        {
            float cx = b.X + b.Width / 2f, cy = b.Y + b.Height / 2f;
            switch (Type)
            {
                case TransformationReferenceType.TopLeft: return new PointF(b.Left, b.Top);
                case TransformationReferenceType.TopRight: return new PointF(b.Right, b.Top);
                case TransformationReferenceType.BottomLeft: return new PointF(b.Left, b.Bottom);
                case TransformationReferenceType.BottomCenter: return new PointF(cx, b.Bottom);
                case TransformationReferenceType.BottomRight: return new PointF(b.Right, b.Bottom);
                case TransformationReferenceType.MiddleLeft:
                case TransformationReferenceType.CenterLeft:
                case TransformationReferenceType.LeftCenter: return new PointF(b.Left, cy);
                case TransformationReferenceType.MiddleRight:
                case TransformationReferenceType.CenterRight: return new PointF(b.Right, cy);
                case TransformationReferenceType.Relative:
                case TransformationReferenceType.Manual:
                case TransformationReferenceType.RectangleF:
                case TransformationReferenceType.Linear:
                case TransformationReferenceType.MinMaxRelative:
                    return new PointF(b.X + X * b.Width, b.Y + Y * b.Height);
                case TransformationReferenceType.Absolute:
                case TransformationReferenceType.AbsoluteTransformation:
                case TransformationReferenceType.World:
                case TransformationReferenceType.Custom:
                case TransformationReferenceType.Element:
                case TransformationReferenceType.MinMax:
                    return new PointF(X, Y);
                default: return new PointF(cx, cy);
            }
        }
    }
}
