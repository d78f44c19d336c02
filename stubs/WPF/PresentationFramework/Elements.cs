// Stand-in for WPF's layout and content controls (PresentationFramework): the element classes the
// parts' views keep in fields, and the Thickness of their borders. Nothing is laid out headless.
namespace System.Windows
{
    public struct Thickness
    {
        public Thickness(double uniformLength)
            : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class Button : ContentControl
    {
    }

    public class RadioButton : System.Windows.Controls.Primitives.ToggleButton
    {
    }

    public class Canvas : FrameworkElement
    {
    }

    public class TreeView : Control
    {
    }

    public class ListView : Control
    {
    }

    public class TextBox : Control
    {
    }

    public class Border : FrameworkElement
    {
    }

    public class Label : ContentControl
    {
    }

    public class WrapPanel : FrameworkElement
    {
    }

    public class StackPanel : FrameworkElement
    {
    }

    public class ComboBox : Control
    {
    }

    public class ContentPresenter : FrameworkElement
    {
    }

    public class Grid : FrameworkElement
    {
    }

    public class TabControl : Control
    {
    }

    public class TextBlock : FrameworkElement
    {
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ToggleButton : System.Windows.Controls.ContentControl
    {
    }
}

namespace System.Windows.Interop
{
    public sealed class WindowInteropHelper
    {
    }
}
