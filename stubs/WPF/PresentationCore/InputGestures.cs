// Stand-in for WPF's input gestures (PresentationCore, System.Windows.Input): the gesture
// collection commands keep. No keyboard reaches a headless program.
using System.Collections.ObjectModel;

namespace System.Windows.Input
{
    public abstract class InputGesture
    {
    }

    public sealed class InputGestureCollection : Collection<InputGesture>
    {
    }
}
