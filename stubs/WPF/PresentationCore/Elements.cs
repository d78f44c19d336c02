// Stand-in for WPF's visual element bases (PresentationCore, System.Windows): Visual and UIElement
// as dependency objects with no rendering.
namespace System.Windows
{
    public abstract class Visual : DependencyObject
    {
        protected Visual()
        {
        }
    }

    public class UIElement : Visual
    {
    }
}
