// Stand-in for WPF's weak property-change events (WindowsBase): IWeakEventListener and
// PropertyChangedEventManager. A listener added for a source and a property name receives the
// source's PropertyChanged events for that name (and those naming no property); the manager holds
// neither the source nor the listener alive.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace System.Windows
{
    public interface IWeakEventListener
    {
        bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e);
    }
}

namespace System.ComponentModel
{
    using System.Windows;

    public sealed class PropertyChangedEventManager
    {
        static readonly ConditionalWeakTable<INotifyPropertyChanged, Listeners> _sources = new ConditionalWeakTable<INotifyPropertyChanged, Listeners>();

        PropertyChangedEventManager()
        {
        }

        // The listeners of one source; its handler stays on the source while any listener is left.
        sealed class Listeners
        {
            readonly List<KeyValuePair<WeakReference, string>> _list = new List<KeyValuePair<WeakReference, string>>();
            readonly PropertyChangedEventHandler _handler;

            public Listeners()
            {
                _handler = Deliver;
            }

            public void Add(INotifyPropertyChanged source, IWeakEventListener listener, string propertyName)
            {
                lock (_list)
                {
                    if (_list.Count == 0)
                        source.PropertyChanged += _handler;
                    _list.Add(new KeyValuePair<WeakReference, string>(new WeakReference(listener), propertyName ?? string.Empty));
                }
            }

            public void Remove(INotifyPropertyChanged source, IWeakEventListener listener, string propertyName)
            {
                lock (_list)
                {
                    int i = _list.FindIndex(p => p.Key.Target == listener && p.Value == (propertyName ?? string.Empty));
                    if (i < 0)
                        return;
                    _list.RemoveAt(i);
                    if (_list.Count == 0)
                        source.PropertyChanged -= _handler;
                }
            }

            // A listener registered with an empty name hears every change; a change naming no
            // property reaches every listener. Collected listeners are dropped.
            void Deliver(object sender, PropertyChangedEventArgs e)
            {
                var targets = new List<IWeakEventListener>();
                lock (_list)
                {
                    _list.RemoveAll(p => !p.Key.IsAlive);
                    string name = e.PropertyName;
                    foreach (var p in _list)
                    {
                        var listener = p.Key.Target as IWeakEventListener;
                        if (listener != null && (string.IsNullOrEmpty(name) || p.Value.Length == 0 || p.Value == name))
                            targets.Add(listener);
                    }
                    if (_list.Count == 0 && sender is INotifyPropertyChanged)
                        ((INotifyPropertyChanged)sender).PropertyChanged -= _handler;
                }
                foreach (var listener in targets)
                    listener.ReceiveWeakEvent(typeof(PropertyChangedEventManager), sender, e);
            }
        }

        public static void AddListener(INotifyPropertyChanged source, IWeakEventListener listener, string propertyName)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (listener == null) throw new ArgumentNullException("listener");
            _sources.GetValue(source, s => new Listeners()).Add(source, listener, propertyName);
        }

        public static void RemoveListener(INotifyPropertyChanged source, IWeakEventListener listener, string propertyName)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (listener == null) throw new ArgumentNullException("listener");
            Listeners listeners;
            if (_sources.TryGetValue(source, out listeners))
                listeners.Remove(source, listener, propertyName);
        }
    }
}
