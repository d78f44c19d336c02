// Stand-in for WPF's ElementHost (WindowsFormsIntegration): a Windows Forms control that holds a
// WPF element as its child. The child is kept, not rendered.
namespace System.Windows.Forms.Integration
{
    public class ElementHost : Control
    {
        public UIElement Child { get; set; }
        public bool BackColorTransparent { get; set; }
    }
}
