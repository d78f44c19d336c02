// Stand-in for WPF's layout and content controls (PresentationFramework): the element classes the
// parts' views keep in fields. Nothing is laid out headless.
namespace System.Windows.Controls
{
    public class Button : System.Windows.Controls.Primitives.ButtonBase
    {
    }

    public class Canvas : Panel
    {
    }

    public class TreeView : Control
    {
    }

    public class ListView : Control
    {
    }

    public class Border : FrameworkElement
    {
    }

    public class Label : ContentControl
    {
    }

    public class WrapPanel : Panel
    {
    }

    public class ComboBox : Control
    {
    }

    public class ContentPresenter : FrameworkElement
    {
    }

    public class TabControl : Control
    {
    }

    public class TextBlock : FrameworkElement
    {
    }
}
