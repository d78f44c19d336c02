// Stand-in for WPF's element visibility, fonts, render target and input gestures (PresentationCore):
// types the parts keep in fields and static members. Nothing is drawn or typed headless, so
// CompositionTarget.Rendering never fires.
namespace System.Windows
{
    public enum Visibility : byte
    {
        Visible = 0,
        Hidden = 1,
        Collapsed = 2
    }
}

namespace System.Windows.Media
{
    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            Source = familyName;
        }

        public string Source { get; private set; }
    }

    public abstract class CompositionTarget : System.Windows.Threading.DispatcherObject
    {
        public static event EventHandler Rendering;
    }
}

namespace System.Windows.Input
{
    public sealed class InputGestureCollection
    {
    }
}
