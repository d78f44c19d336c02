// Stand-in for WPF's brushes, pens, geometries, transforms, hit testing, 3-D geometry, data objects, pixel shaders, durations and
// mouse handlers (PresentationCore): the types the parts' views keep in fields, so that those views load.
// Nothing is drawn, hit-tested or animated headless.
namespace System.Windows
{
    public struct Duration
    {
        /// <summary>
        /// A negative span is kept here, whereas WPF's Duration constructor throws
        /// ArgumentException for one.
        /// </summary>
        public Duration(TimeSpan timeSpan)
            : this()
        {
            TimeSpan = timeSpan;
        }

        /// <summary>
        /// A default Duration gives TimeSpan.Zero here, whereas in WPF it is Automatic and reading
        /// TimeSpan throws InvalidOperationException.
        /// </summary>
        public TimeSpan TimeSpan { get; private set; }
    }
}

namespace System.Windows
{
    public interface IDataObject
    {
    }
}

namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
}

namespace System.Windows.Media
{
    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public abstract class GradientBrush : Brush
    {
    }

    public sealed class RadialGradientBrush : GradientBrush
    {
    }

    public sealed class LinearGradientBrush : GradientBrush
    {
    }

    public abstract class Geometry : System.Windows.Media.Animation.Animatable
    {
    }

    public abstract class TileBrush : Brush
    {
    }

    public sealed class ImageBrush : TileBrush
    {
    }

    public sealed class VisualBrush : TileBrush
    {
    }

    public sealed class Pen : System.Windows.Media.Animation.Animatable
    {
    }

    public abstract class GeneralTransform : System.Windows.Media.Animation.Animatable
    {
    }

    public abstract class Transform : GeneralTransform
    {
    }

    public sealed class TranslateTransform : Transform
    {
        public TranslateTransform(double offsetX, double offsetY)
        {
            X = offsetX;
            Y = offsetY;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public abstract class HitTestResult
    {
    }

    public enum HitTestResultBehavior
    {
        Stop = 0,
        Continue = 1
    }

    public delegate HitTestResultBehavior HitTestResultCallback(HitTestResult result);
}

namespace System.Windows.Media.Effects
{
    public sealed class PixelShader : System.Windows.Media.Animation.Animatable
    {
    }
}

namespace System.Windows.Media.Media3D
{
    public struct Point3D
    {
        public Point3D(double x, double y, double z)
            : this()
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    public struct Vector3D
    {
        public Vector3D(double x, double y, double z)
            : this()
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    public abstract class Visual3D : DependencyObject
    {
    }

    public sealed class Viewport2DVisual3D : Visual3D
    {
    }

    public abstract class Geometry3D : System.Windows.Media.Animation.Animatable
    {
    }

    public sealed class MeshGeometry3D : Geometry3D
    {
    }
}
