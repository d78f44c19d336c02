// Stand-in for WPF's InternalTypeHelper (WindowsBase, System.Windows.Markup): the base of the helper
// the XAML compiler generates into an assembly, so that the generated class loads. No markup is read
// headless.
using System.Globalization;
using System.Reflection;

namespace System.Windows.Markup
{
    public abstract class InternalTypeHelper
    {
        protected internal abstract object CreateInstance(Type type, CultureInfo culture);
        protected internal abstract object GetPropertyValue(PropertyInfo propertyInfo, object target, CultureInfo culture);
        protected internal abstract void SetPropertyValue(PropertyInfo propertyInfo, object target, object value, CultureInfo culture);
        protected internal abstract Delegate CreateDelegate(Type delegateType, object target, string handler);
        protected internal abstract void AddEventHandler(EventInfo eventInfo, object target, Delegate handler);
    }
}
