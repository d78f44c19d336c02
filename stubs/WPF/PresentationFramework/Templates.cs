// Stand-in for WPF's resource dictionaries, data templates and their selectors (PresentationFramework,
// System.Windows, System.Windows.Controls, System.Windows.Markup), which the parts' resource classes and
// template selectors derive from or implement. A dictionary holds its entries by key and looks in its
// merged dictionaries after its own; nothing is read from XAML headless.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Windows
{
    public class ResourceDictionary
    {
        readonly Dictionary<object, object> _entries = new Dictionary<object, object>();
        readonly Collection<ResourceDictionary> _merged = new Collection<ResourceDictionary>();

        // Where the dictionary's XAML lies; kept, not read.
        public Uri Source { get; set; }

        public Collection<ResourceDictionary> MergedDictionaries
        {
            get { return _merged; }
        }

        // The last merged dictionary that holds the key wins, as in WPF.
        public object this[object key]
        {
            get
            {
                object value;
                if (_entries.TryGetValue(key, out value))
                    return value;
                for (int i = _merged.Count - 1; i >= 0; i--)
                {
                    value = _merged[i][key];
                    if (value != null)
                        return value;
                }
                return null;
            }
            set { _entries[key] = value; }
        }
    }

    public abstract class FrameworkTemplate : System.Windows.Threading.DispatcherObject
    {
    }

    public class DataTemplate : FrameworkTemplate
    {
    }
}

namespace System.Windows.Controls
{
    public class DataTemplateSelector
    {
        public virtual DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return null;
        }
    }
}

namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
        void Connect(int connectionId, object target);
    }
}
