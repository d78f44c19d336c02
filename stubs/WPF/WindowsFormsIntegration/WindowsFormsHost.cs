// Stand-in for WPF's WindowsFormsHost (WindowsFormsIntegration): a WPF element that holds a Windows
// Forms control as its child. The child is kept, not shown.
namespace System.Windows.Forms.Integration
{
    public class WindowsFormsHost : FrameworkElement
    {
        public System.Windows.Forms.Control Child { get; set; }
    }
}
