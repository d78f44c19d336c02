// Stand-in for WPF's CommandManager (PresentationCore, System.Windows.Input): asking the commands
// to requery raises RequerySuggested; no element tree asks headless.
namespace System.Windows.Input
{
    public static class CommandManager
    {
        public static event EventHandler RequerySuggested;

        public static void InvalidateRequerySuggested()
        {
            var handler = RequerySuggested;
            if (handler != null)
                handler(null, EventArgs.Empty);
        }
    }

    public class TextCompositionEventArgs : InputEventArgs
    {
        public string Text { get; set; }
    }
}

namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
}
