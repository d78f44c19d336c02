// Stand-in for WPF's animation timelines, shader effects and input element contract (PresentationCore):
// the base classes and interface the parts' animations, effects and elements derive from or implement,
// so that their types load. Nothing is animated or drawn headless.
namespace System.Windows
{
    public interface IInputElement
    {
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Animatable : Freezable
    {
    }

    public abstract class Timeline : Animatable
    {
    }

    public abstract class AnimationTimeline : Timeline
    {
    }

    public abstract class DoubleAnimationBase : AnimationTimeline
    {
    }

    public class DoubleAnimation : DoubleAnimationBase
    {
    }

    public abstract class PointAnimationBase : AnimationTimeline
    {
    }

    public class PointAnimation : PointAnimationBase
    {
    }
}

namespace System.Windows.Media.Effects
{
    public abstract class Effect : System.Windows.Media.Animation.Animatable
    {
    }

    public abstract class ShaderEffect : Effect
    {
    }
}
