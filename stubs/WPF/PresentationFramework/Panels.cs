// Stand-in for WPF's layout panels and simple controls (PresentationFramework, System.Windows.Controls),
// the classes the parts keep in fields. Nothing is laid out headless.
namespace System.Windows.Controls
{
    public abstract class Panel : FrameworkElement
    {
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }
}

namespace System.Windows.Controls
{
    public class Image : FrameworkElement
    {
    }
}

namespace System.Windows.Controls.Primitives
{
    public class UniformGrid : System.Windows.Controls.Panel
    {
    }

    public abstract class ButtonBase : System.Windows.Controls.ContentControl
    {
    }

    public class ToggleButton : ButtonBase
    {
        public bool? IsChecked { get; set; } = false;
    }

    public abstract class TextBoxBase : System.Windows.Controls.Control
    {
    }
}

namespace System.Windows.Controls
{
    public class RadioButton : System.Windows.Controls.Primitives.ToggleButton
    {
    }

    public class TextBox : System.Windows.Controls.Primitives.TextBoxBase
    {
        public string Text { get; set; } = "";
    }

    public class GridViewColumn : DependencyObject
    {
    }
}

namespace System.Windows.Interop
{
    // The native handle of a window: none headless.
    public sealed class WindowInteropHelper
    {
        public WindowInteropHelper(Window window)
        {
        }

        public IntPtr Handle
        {
            get { return IntPtr.Zero; }
        }

        public IntPtr Owner { get; set; }
    }
}
