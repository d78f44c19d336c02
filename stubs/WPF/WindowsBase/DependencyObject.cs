// Stand-in for WPF's property system (WindowsBase, System.Windows): dependency properties with
// per-type default values and change/coerce callbacks, objects that keep their local values, and
// freezables. No styles, inheritance, bindings or animation take part in a value here.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);
    public delegate object CoerceValueCallback(DependencyObject d, object baseValue);

    public class PropertyMetadata
    {
        object _defaultValue = DependencyProperty.UnsetValue;

        public PropertyMetadata()
        {
        }

        public PropertyMetadata(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
        {
            PropertyChangedCallback = propertyChangedCallback;
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
            : this(defaultValue)
        {
            PropertyChangedCallback = propertyChangedCallback;
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback)
            : this(defaultValue, propertyChangedCallback)
        {
            CoerceValueCallback = coerceValueCallback;
        }

        public object DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                if (value == DependencyProperty.UnsetValue)
                    throw new ArgumentException("The default value cannot be UnsetValue.");
                _defaultValue = value;
            }
        }

        public PropertyChangedCallback PropertyChangedCallback { get; set; }
        public CoerceValueCallback CoerceValueCallback { get; set; }

        internal bool HasDefaultValue
        {
            get { return _defaultValue != DependencyProperty.UnsetValue; }
        }
    }

    public sealed class DependencyProperty
    {
        static readonly Dictionary<string, DependencyProperty> _registered = new Dictionary<string, DependencyProperty>();

        public static readonly object UnsetValue = new UnsetValueMarker();

        sealed class UnsetValueMarker
        {
            public override string ToString() { return "DependencyProperty.UnsetValue"; }
        }

        readonly Dictionary<Type, PropertyMetadata> _metadata = new Dictionary<Type, PropertyMetadata>();

        DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata, bool readOnly)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
            DefaultMetadata = defaultMetadata ?? new PropertyMetadata();
            ReadOnly = readOnly;
        }

        public string Name { get; private set; }
        public Type PropertyType { get; private set; }
        public Type OwnerType { get; private set; }
        public PropertyMetadata DefaultMetadata { get; private set; }
        public bool ReadOnly { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType)
        {
            return Register(name, propertyType, ownerType, null);
        }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return Make(name, propertyType, ownerType, typeMetadata, false);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType)
        {
            return RegisterAttached(name, propertyType, ownerType, null);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Make(name, propertyType, ownerType, defaultMetadata, false);
        }

        public static DependencyPropertyKey RegisterReadOnly(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyPropertyKey(Make(name, propertyType, ownerType, typeMetadata, true));
        }

        public static DependencyPropertyKey RegisterAttachedReadOnly(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyPropertyKey(Make(name, propertyType, ownerType, defaultMetadata, true));
        }

        // A name is registered once per owner type.
        static DependencyProperty Make(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata, bool readOnly)
        {
            if (name == null) throw new ArgumentNullException("name");
            if (propertyType == null) throw new ArgumentNullException("propertyType");
            if (ownerType == null) throw new ArgumentNullException("ownerType");
            // WPF rejects a default value that does not fit the property type, but this stub makes
            // no such check when a property is registered.
            var dp = new DependencyProperty(name, propertyType, ownerType, defaultMetadata, readOnly);
            lock (_registered)
            {
                string key = ownerType.FullName + "." + name;
                if (_registered.ContainsKey(key))
                    throw new ArgumentException("'" + name + "' property was already registered by '" + ownerType.Name + "'.");
                _registered.Add(key, dp);
            }
            return dp;
        }

        public DependencyProperty AddOwner(Type ownerType, PropertyMetadata typeMetadata)
        {
            if (typeMetadata != null)
                OverrideMetadata(ownerType, typeMetadata);
            return this;
        }

        /// <summary>
        /// This stub does not refuse a read-only property, as WPF does here without its key. It
        /// also does not merge the base type's metadata into the new metadata, so an override keeps
        /// only its own default value and callbacks.
        /// </summary>
        public void OverrideMetadata(Type forType, PropertyMetadata typeMetadata)
        {
            if (forType == null) throw new ArgumentNullException("forType");
            if (typeMetadata == null) throw new ArgumentNullException("typeMetadata");
            lock (_metadata)
            {
                if (_metadata.ContainsKey(forType))
                    throw new ArgumentException("Metadata for '" + Name + "' is already set for type '" + forType.Name + "'.");
                _metadata[forType] = typeMetadata;
            }
        }

        // The metadata given for the type or its nearest base type, else the default metadata.
        public PropertyMetadata GetMetadata(Type forType)
        {
            lock (_metadata)
            {
                for (Type t = forType; t != null; t = t.BaseType)
                {
                    PropertyMetadata m;
                    if (_metadata.TryGetValue(t, out m))
                        return m;
                }
            }
            return DefaultMetadata;
        }

        internal object DefaultValueFor(Type forType)
        {
            PropertyMetadata m = GetMetadata(forType);
            if (m.HasDefaultValue)
                return m.DefaultValue;
            if (DefaultMetadata.HasDefaultValue)
                return DefaultMetadata.DefaultValue;
            return PropertyType.IsValueType ? Activator.CreateInstance(PropertyType) : null;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public sealed class DependencyPropertyKey
    {
        internal DependencyPropertyKey(DependencyProperty dp)
        {
            DependencyProperty = dp;
        }

        public DependencyProperty DependencyProperty { get; private set; }
    }

    public struct DependencyPropertyChangedEventArgs
    {
        public DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
            : this()
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public struct LocalValueEntry
    {
        internal LocalValueEntry(DependencyProperty property, object value)
            : this()
        {
            Property = property;
            Value = value;
        }

        public DependencyProperty Property { get; private set; }
        public object Value { get; private set; }
    }

    public struct LocalValueEnumerator : IEnumerator
    {
        readonly LocalValueEntry[] _entries;
        int _index;

        internal LocalValueEnumerator(LocalValueEntry[] entries)
        {
            _entries = entries;
            _index = -1;
        }

        public int Count
        {
            get { return _entries.Length; }
        }

        public LocalValueEntry Current
        {
            get { return _entries[_index]; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            return ++_index < _entries.Length;
        }

        public void Reset()
        {
            _index = -1;
        }
    }

    public class DependencyObject : DispatcherObject
    {
        readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            if (dp == null) throw new ArgumentNullException("dp");
            object value;
            if (_values.TryGetValue(dp, out value))
                return value;
            return dp.DefaultValueFor(GetType());
        }

        /// <summary>
        /// WPF throws when this is called from a thread other than the object's dispatcher thread,
        /// but this stub does not check access.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value)
        {
            if (dp == null) throw new ArgumentNullException("dp");
            if (dp.ReadOnly)
                throw new InvalidOperationException("'" + dp.Name + "' property is read-only and cannot be set.");
            SetLocal(dp, value);
        }

        public void SetValue(DependencyPropertyKey key, object value)
        {
            if (key == null) throw new ArgumentNullException("key");
            SetLocal(key.DependencyProperty, value);
        }

        /// <summary>
        /// This stub also clears a read-only property, whereas WPF throws for one unless its key is
        /// used.
        /// </summary>
        public void ClearValue(DependencyProperty dp)
        {
            if (dp == null) throw new ArgumentNullException("dp");
            object old = GetValue(dp);
            if (_values.Remove(dp))
                Changed(dp, old, GetValue(dp));
        }

        public LocalValueEnumerator GetLocalValueEnumerator()
        {
            var entries = new List<LocalValueEntry>();
            foreach (var kv in _values)
                entries.Add(new LocalValueEntry(kv.Key, kv.Value));
            return new LocalValueEnumerator(entries.ToArray());
        }

        // The value is coerced, kept, and a change calls the property's callback and OnPropertyChanged.
        void SetLocal(DependencyProperty dp, object value)
        {
            // This stub accepts null for a value-type property, whereas WPF rejects it as not
            // valid.
            if (value != null && value != DependencyProperty.UnsetValue && !dp.PropertyType.IsInstanceOfType(value))
                throw new ArgumentException("'" + value + "' is not a valid value for property '" + dp.Name + "'.");
            CoerceValueCallback coerce = dp.GetMetadata(GetType()).CoerceValueCallback ?? dp.DefaultMetadata.CoerceValueCallback;
            if (coerce != null)
                value = coerce(this, value);
            object old = GetValue(dp);
            // When a coerce callback returns UnsetValue, this stub drops the local value. In WPF
            // that result rejects the new value instead, and the old one stays.
            if (value == DependencyProperty.UnsetValue)
                _values.Remove(dp);
            else
                _values[dp] = value;
            Changed(dp, old, GetValue(dp));
        }

        void Changed(DependencyProperty dp, object oldValue, object newValue)
        {
            if (Equals(oldValue, newValue))
                return;
            OnPropertyChanged(new DependencyPropertyChangedEventArgs(dp, oldValue, newValue));
        }

        protected virtual void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            PropertyChangedCallback callback = e.Property.GetMetadata(GetType()).PropertyChangedCallback ?? e.Property.DefaultMetadata.PropertyChangedCallback;
            if (callback != null)
                callback(this, e);
        }
    }

    public abstract class Freezable : DependencyObject
    {
        public bool IsFrozen { get; private set; }

        /// <summary>
        /// WPF raises Changed whenever a property of the freezable changes. This stub raises it
        /// only when a subclass calls OnChanged.
        /// </summary>
        public event EventHandler Changed;

        public void Freeze()
        {
            // Freezing only sets the flag here, so later SetValue calls still succeed, whereas WPF
            // throws on a frozen object.
            IsFrozen = true;
        }

        protected virtual void OnChanged()
        {
            var handler = Changed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
