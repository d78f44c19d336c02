// Stand-in for WPF's routed events and mouse buttons (PresentationCore, System.Windows and
// System.Windows.Input): the event identities and argument types the parts' elements declare.
// No element tree routes events headless.
namespace System.Windows
{
    public sealed class RoutedEvent
    {
        internal RoutedEvent()
        {
        }

        public string Name { get; internal set; }
    }

    public class RoutedEventArgs : EventArgs
    {
        public RoutedEventArgs()
        {
        }

        public RoutedEventArgs(RoutedEvent routedEvent)
        {
            RoutedEvent = routedEvent;
        }

        public RoutedEvent RoutedEvent { get; set; }
        public bool Handled { get; set; }
    }
}

namespace System.Windows.Input
{
    public enum MouseButton
    {
        Left = 0,
        Middle = 1,
        Right = 2,
        XButton1 = 3,
        XButton2 = 4
    }
}

namespace System.Windows
{
    public sealed class DragEventArgs : RoutedEventArgs
    {
        internal DragEventArgs()
        {
        }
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
        public Key Key { get; set; }
    }

    public class MouseEventArgs : InputEventArgs
    {
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        public MouseButton ChangedButton { get; set; }
    }

    public class MouseWheelEventArgs : MouseEventArgs
    {
        public int Delta { get; set; }
    }
}
