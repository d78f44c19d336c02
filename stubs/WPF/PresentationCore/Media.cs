// Stand-in for WPF's drawing resources (PresentationCore, System.Windows.Media): the image base
// type the parts name as a property type. Nothing is decoded or drawn headless.
namespace System.Windows.Media
{
    public abstract class ImageSource : Freezable
    {
    }
}
