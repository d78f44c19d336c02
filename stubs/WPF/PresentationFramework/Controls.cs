// Stand-in for WPF's framework elements and controls (PresentationFramework): the element and
// control classes the parts derive from or keep in fields, holding their properties as values.
// Nothing is laid out or drawn headless.
using System.Windows.Threading;

namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public object DataContext { get; set; }

        // Never raised headless: nothing is laid out.
        public event RoutedEventHandler Loaded;

        public virtual void OnApplyTemplate()
        {
        }
    }

    // The metadata of a framework element's property: its default value and change callback. The
    // layout options are not read: nothing is laid out headless.
    public class FrameworkPropertyMetadata : PropertyMetadata
    {
        public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, PropertyChangedCallback propertyChangedCallback)
            : base(defaultValue, propertyChangedCallback)
        {
        }
    }

    [Flags]
    public enum FrameworkPropertyMetadataOptions
    {
        None = 0,
        AffectsMeasure = 1,
        AffectsArrange = 2,
        AffectsParentMeasure = 4,
        AffectsParentArrange = 8,
        AffectsRender = 16,
        Inherits = 32
    }

    public class Style : DispatcherObject
    {
    }

    // A window that is never shown headless: ShowDialog returns at once without a result.
    public class Window : System.Windows.Controls.ContentControl
    {
        public string Title { get; set; }
        public bool ShowInTaskbar { get; set; } = true;
        public WindowStartupLocation WindowStartupLocation { get; set; }

        public bool Activate()
        {
            return false;
        }

        public bool? ShowDialog()
        {
            return null;
        }

        public event EventHandler Closed;

        // Never raised headless: no window is activated.
        public event EventHandler Activated;

        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void Close()
        {
            Closed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
        }

        protected virtual void OnSourceInitialized(EventArgs e)
        {
        }

        protected virtual void OnClosed(EventArgs e)
        {
        }
    }

    public enum WindowStartupLocation
    {
        Manual = 0,
        CenterScreen = 1,
        CenterOwner = 2
    }

    public sealed class WindowCollection : System.Collections.ObjectModel.Collection<Window>
    {
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
    }

    public enum PlacementMode
    {
        Absolute = 0,
        Relative = 1,
        Bottom = 2,
        Center = 3,
        Right = 4,
        AbsolutePoint = 5,
        RelativePoint = 6,
        Mouse = 7,
        MousePoint = 8,
        Left = 9,
        Top = 10,
        Custom = 11
    }
}

namespace System.Windows.Controls
{
    using System.Windows.Controls.Primitives;

    public class Control : FrameworkElement
    {
    }

    public class ContentControl : Control
    {
        object _content;

        public object Content
        {
            get { return _content; }
            set
            {
                object old = _content;
                _content = value;
                OnContentChanged(old, value);
            }
        }

        protected virtual void OnContentChanged(object oldContent, object newContent)
        {
        }
    }

    public class UserControl : ContentControl
    {
    }

    public class ToolTip : ContentControl
    {
        public bool HasDropShadow { get; set; }
        public bool IsOpen { get; set; }
        public PlacementMode Placement { get; set; }
    }
}
