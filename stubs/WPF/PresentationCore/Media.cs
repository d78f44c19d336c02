// Stand-in for WPF's drawing resources (PresentationCore, System.Windows.Media): the image and brush
// base types the parts name as property and field types. Nothing is decoded or drawn headless.
namespace System.Windows.Media
{
    public abstract class ImageSource : Freezable
    {
    }

    public abstract class Brush : Freezable
    {
    }
}
