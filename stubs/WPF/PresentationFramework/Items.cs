// Stand-in for WPF's item, range, scroll and decorator controls, adorners, text runs, bindings,
// validation rules and style selectors (PresentationFramework): the base classes the parts' controls,
// rules and selectors derive from, so that their types load. Nothing is laid out, bound or validated
// headless.
using System.Globalization;

namespace System.Windows.Controls
{
    public class Decorator : FrameworkElement
    {
    }

    public class ItemsControl : Control
    {
    }

    public class HeaderedItemsControl : ItemsControl
    {
    }

    public class TreeViewItem : HeaderedItemsControl
    {
    }

    public class HeaderedContentControl : ContentControl
    {
    }

    public class TabItem : HeaderedContentControl
    {
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class Slider : System.Windows.Controls.Primitives.RangeBase
    {
    }

    public class StyleSelector
    {
        public virtual Style SelectStyle(object item, DependencyObject container)
        {
            return null;
        }
    }

    public abstract class ValidationRule
    {
        public abstract ValidationResult Validate(object value, CultureInfo cultureInfo);
    }

    public class ValidationResult
    {
        public ValidationResult(bool isValid, object errorContent)
        {
            IsValid = isValid;
            ErrorContent = errorContent;
        }

        public bool IsValid { get; private set; }
        public object ErrorContent { get; private set; }

        public static ValidationResult ValidResult
        {
            get { return new ValidationResult(true, null); }
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public abstract class RangeBase : System.Windows.Controls.Control
    {
    }
}

namespace System.Windows.Documents
{
    public abstract class Adorner : FrameworkElement
    {
        protected Adorner(UIElement adornedElement)
        {
            AdornedElement = adornedElement;
        }

        public UIElement AdornedElement { get; private set; }
    }

    public abstract class TextElement : DependencyObject
    {
    }

    public abstract class Inline : TextElement
    {
    }

    public class Run : Inline
    {
        public Run()
        {
        }

        public Run(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
    }
}

namespace System.Windows.Data
{
    public abstract class BindingBase : System.Windows.Markup.MarkupExtension
    {
        // A binding gives no value headless: nothing is bound.
        public sealed override object ProvideValue(IServiceProvider serviceProvider)
        {
            return null;
        }
    }

    public class Binding : BindingBase
    {
        public Binding()
        {
        }

        public Binding(string path)
        {
            Path = new PropertyPath(path);
        }

        public PropertyPath Path { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class ThicknessAnimationBase : AnimationTimeline
    {
    }

    public class ThicknessAnimation : ThicknessAnimationBase
    {
    }

    public abstract class ThicknessKeyFrame : Freezable
    {
    }

    public class LinearThicknessKeyFrame : ThicknessKeyFrame
    {
    }
}
