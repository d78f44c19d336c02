// Stand-in for WPF's bitmap images (PresentationCore, System.Windows.Media.Imaging): a BitmapImage
// keeps the address it is initialised with. Nothing is decoded headless.
namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
    }

    public sealed class BitmapImage : BitmapSource
    {
        public Uri UriSource { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
