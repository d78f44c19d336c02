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

    public class TreeView : ItemsControl
    {
    }

    public class ListView : ListBox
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

    public class ComboBox : System.Windows.Controls.Primitives.Selector
    {
    }

    public class ContentPresenter : FrameworkElement
    {
    }

    public class TabControl : System.Windows.Controls.Primitives.Selector
    {
    }

    public class TextBlock : FrameworkElement
    {
    }
}
