// Stand-in for WPF's routed event arguments (PresentationCore, System.Windows and System.Windows.Input):
// the argument types of the parts' event handlers and overrides. No element tree raises them headless.
namespace System.Windows
{
    public class RoutedEventArgs : EventArgs
    {
    }

    public sealed class DragEventArgs : RoutedEventArgs
    {
    }

    public sealed class QueryContinueDragEventArgs : RoutedEventArgs
    {
    }
}

namespace System.Windows.Input
{
    public class InputEventArgs : RoutedEventArgs
    {
    }

    public class KeyboardEventArgs : InputEventArgs
    {
    }

    public class KeyEventArgs : KeyboardEventArgs
    {
    }

    public class MouseEventArgs : InputEventArgs
    {
    }

    public class MouseWheelEventArgs : MouseEventArgs
    {
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
    }
}
