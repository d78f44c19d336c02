// Stand-in for WPF's brush base and composition target (PresentationCore, System.Windows.Media): types the parts keep
// in fields and properties. Nothing is painted headless.
namespace System.Windows.Media
{
    public abstract class Brush : Freezable
    {
    }
}

namespace System.Windows.Media
{
    // A target that visuals are drawn into; none is drawn headless.
    public abstract class CompositionTarget : System.Windows.Threading.DispatcherObject, IDisposable
    {
        public virtual void Dispose()
        {
        }
    }
}
