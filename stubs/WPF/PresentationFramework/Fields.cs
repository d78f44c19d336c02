// Stand-in for more of WPF's controls, shapes, bindings, adorner layers, storyboards and window states
// (PresentationFramework): the types the parts' views keep in fields or take in their handlers, so
// that those views load.
// Nothing is laid out, bound or animated headless.
namespace System.Windows
{
    public class SizeChangedEventArgs : RoutedEventArgs
    {
    }

    public enum WindowState
    {
        Normal = 0,
        Minimized = 1,
        Maximized = 2
    }
}

namespace System.Windows.Controls
{
    public class CheckBox : System.Windows.Controls.Primitives.ToggleButton
    {
    }

    public class ContextMenu : ItemsControl
    {
    }

    public class GridSplitter : Control
    {
    }

    public class DockPanel : Panel
    {
    }

    public class Expander : HeaderedContentControl
    {
    }

    public class ListBox : System.Windows.Controls.Primitives.Selector
    {
    }

    public sealed class PasswordBox : Control
    {
    }

    /// <summary>
    /// Derives straight from DependencyObject here, whereas WPF's RowDefinition derives from
    /// DefinitionBase, a FrameworkContentElement.
    /// </summary>
    public class RowDefinition : DependencyObject
    {
    }

    public class Viewport3D : FrameworkElement
    {
    }
}

namespace System.Windows.Controls.Primitives
{
    public abstract class Selector : System.Windows.Controls.ItemsControl
    {
    }

    public class ScrollBar : RangeBase
    {
    }

    public struct CustomPopupPlacement
    {
        public CustomPopupPlacement(Point point, PopupPrimaryAxis primaryAxis)
            : this()
        {
            Point = point;
            PrimaryAxis = primaryAxis;
        }

        public Point Point { get; set; }
        public PopupPrimaryAxis PrimaryAxis { get; set; }
    }

    public enum PopupPrimaryAxis
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2
    }

    public delegate CustomPopupPlacement[] CustomPopupPlacementCallback(Size popupSize, Size targetSize, Point offset);
}

namespace System.Windows.Data
{
    public enum BindingMode
    {
        TwoWay = 0,
        OneWay = 1,
        OneTime = 2,
        OneWayToSource = 3,
        Default = 4
    }

    public sealed class BindingExpression
    {
    }
}

namespace System.Windows.Documents
{
    public class AdornerDecorator : System.Windows.Controls.Decorator
    {
    }

    public class AdornerLayer : FrameworkElement
    {
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>
    /// Derives straight from Timeline here, whereas WPF's Storyboard derives from ParallelTimeline,
    /// a TimelineGroup.
    /// </summary>
    public class Storyboard : Timeline
    {
    }
}

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
    }

    public sealed class Polygon : Shape
    {
    }

    public sealed class Rectangle : Shape
    {
    }
}
