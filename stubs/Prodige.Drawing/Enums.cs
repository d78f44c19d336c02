// Stand-in for Prodige.Drawing: enumerations used by shapes and pictures.
namespace Prodige.Drawing
{
    /// <summary>
    /// Role of a path point. Start/Move open a new figure; the control kinds are Bezier control
    /// points for the next on-curve point; the rest are on-curve vertices.
    /// </summary>
    public enum PointType
    {
        Point = 0,
        Start,
        Move,
        LineTo,
        Bezier,
        Bezier3,
        Control,
        BezierControl,
        LeftControl,
        RightControl,
        Curve,
        CurveTo,
        CurveToClose,
        StartBezier,
        EndBezier,
        StartCurve,
        End,
        CloseSubpath,
        Corner,
        Tangent,
        Anchor,
        Theta,
        Stitch
    }

    /// <summary>What a shape paints: only its interior, only its outline, both, or nothing.</summary>
    public enum ShapeDrawAction
    {
        None,
        Fill,
        Stroke,
        Draw,
        DrawFill,
        FillThenDraw,
        StrokeFill,
        FillStroke,
        FillAndStroke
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
        Manual
    }

    /// <summary>Point about which an element rotates and scales.</summary>
    public class TransformationReference
    {
        public TransformationReference(TransformationReferenceType type) : this(type, 0f, 0f) { }

        public TransformationReference(TransformationReferenceType type, float x, float y)
        {
            Type = type;
            X = x;
            Y = y;
        }

        public TransformationReferenceType Type { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
    }
}
