// Stand-in for WPF's input gestures (PresentationCore, System.Windows.Input): the gesture
// collection commands keep and the key gestures in it. No keyboard reaches a headless program.
using System.Collections.ObjectModel;

namespace System.Windows.Input
{
    public abstract class InputGesture
    {
    }

    public class KeyGesture : InputGesture
    {
        public KeyGesture(Key key, ModifierKeys modifiers)
        {
            Key = key;
            Modifiers = modifiers;
        }

        public Key Key { get; private set; }
        public ModifierKeys Modifiers { get; private set; }
    }

    public sealed class InputGestureCollection : Collection<InputGesture>
    {
        public new int Add(InputGesture inputGesture)
        {
            base.Add(inputGesture);
            return Count - 1;
        }
    }
}
