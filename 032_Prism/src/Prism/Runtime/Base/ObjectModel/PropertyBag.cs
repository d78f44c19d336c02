/*
 * Holds a string-keyed bag of arbitrary values built on BindableObject. Every SetValue stores into
 * a concurrent dictionary and raises PropertyChanged for that key on the calling thread, whether
 * or not the value changed, while the removal members change the dictionary without any
 * notification. Reads come in strict forms that throw on a missing key or a wrong type, and
 * lenient TryGetValue forms that fall back to defaults or convert to strings and numbers.
 * FromInstance fills a new bag from an obj, a dobject, or any other object's public properties.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Base.ObjectModel
{
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class PropertyBag : BindableObject
    {
        private ConcurrentDictionary<string, object> _values;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PropertyBag()
            : base(ThreadContextType.None)
        {
            _values = new ConcurrentDictionary<string, object>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PropertyBag(BindableObject parent)
            : base(parent: parent)
        {
            _values = new ConcurrentDictionary<string, object>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PropertyBag(BindableObject parent, PropertyBag other)
            : this(parent)
        {
            // Copies the other bag's entries through SetValue. The new bag cannot have handlers
            // attached yet, so those raises return immediately; a null other yields an empty bag.
            if (other != null)
            {
                this.SetValues(other._values);
            }
        }

        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _values.Count;
            }
        }

        public bool IsEmpty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _values.Count == 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PropertyBag Append(string propertyName, object propertyValue)
        {
            // Returns this so calls can be chained, as in bag.Append("a", 1).Append("b", 2).
            SetValue(propertyName, propertyValue);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValues(IEnumerable<KeyValuePair<string, object>> values)
        {
            // Throws for a null sequence. Each entry then goes through SetValue, so an empty or
            // null key throws partway through, leaving the earlier entries already stored.
            PrismNullArgumentException.VerifyNotNull(values, "values");
            foreach (var item in values)
            {
                SetValue(item.Key, item.Value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValue(string propertyName, object propertyValue)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(propertyName, "propertyName");
            // Indexer assignment adds or overwrites; a null value is stored as a null entry, not
            // treated as a removal.
            _values[propertyName] = propertyValue;
            // Raised unconditionally and directly, not through the Safe variant.
            RaisePropertyChanged(propertyName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValue<TValue>(string propertyName, TValue propertyValue)
        {
            SetValue(propertyName, (object)propertyValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RemoveProperty(string propertyName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(propertyName, "propertyName");
            object dummy;
            // False when the key was absent; no PropertyChanged is raised in either case.
            return _values.TryRemove(propertyName, out dummy);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAll()
        {
            _values.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetValue(string propertyName)
        {
            // Throws KeyNotFoundException when the key is missing.
            return _values[propertyName];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TValue GetValue<TValue>(string propertyName)
        {
            // Additionally throws InvalidCastException when the stored value is not a TValue.
            return (TValue)_values[propertyName];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TValue TryGetValue<TValue>(string propertyName, TValue defaultValue)
        {
            object value;
            // Null, missing and mistyped values all yield defaultValue, with no conversion. For
            // example, a stored int 5 read as long gives defaultValue, because a boxed int is not
            // a long.
            if (_values.TryGetValue(propertyName, out value) && (value != null) && value is TValue)
            {
                return (TValue)value;
            }
            return defaultValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TValue TryGetValue<TValue>(string propertyName)
        {
            return TryGetValue(propertyName, default(TValue));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryGetValue<TValue>(string propertyName, out TValue value)
        {
            value = default(TValue);
            object outval;
            // A missing key or a stored null returns false, with value left at default(TValue).
            if (!_values.TryGetValue(propertyName, out outval) || outval == null)
            {
                return false;
            }
            if (outval is TValue)
            {
                value = (TValue)outval;
                return true;
            }
            //Special cases
            if ((typeof(TValue) == typeof(string)))
            {
                //Everything can be converted to a string
                value = (TValue)(object)outval.ToString();
            }
            // Numeric targets use Convert with the invariant culture. Convert.ToInt32 rounds to
            // the nearest integer with ties to even, so a stored double 2.5 gives 2 and 2.6 gives
            // 3.
            if (typeof(TValue) == typeof(int) && outval.GetType().IsNumeric())
            {
                value = (TValue)(object)Convert.ToInt32(outval, Culture.Invariant);
            }
            if (typeof(TValue) == typeof(long) && outval.GetType().IsNumeric())
            {
                value = (TValue)(object)Convert.ToInt64(outval, Culture.Invariant);
            }
            else if (typeof(TValue) == typeof(float) && outval.GetType().IsNumeric())
            {
                value = (TValue)(object)Convert.ToSingle(outval, Culture.Invariant);
            }
            else if (typeof(TValue) == typeof(double) && outval.GetType().IsNumeric())
            {
                value = (TValue)(object)Convert.ToDouble(outval, Culture.Invariant);
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryGetValue(string propertyName, out object value)
        {
            // Plain lookup with no type check; returns true even when the stored value is null.
            return _values.TryGetValue(propertyName, out value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<string> AllProperties()
        {
            return _values.Keys;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<object> AllValues()
        {
            return _values.Values;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsProperty(string propertyName)
        {
            return _values.ContainsKey(propertyName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PropertyBag FromInstance(object o) 
        {
            PrismNullArgumentException.VerifyNotNull(o, "o");
            var bag = new PropertyBag();
            // An obj is enumerated as key/value pairs.
            if (o is obj)
            {
                var t = (obj)o;
                foreach (var item in (IEnumerable<KeyValuePair<string, object>>)t)
                {
                    bag.SetValue(item.Key, item.Value);
                }
            }
            else if (o is dobject)
            {
                // Dynamic binding resolves GetMemberNames and the indexer on the dobject at run
                // time.
                dynamic t = o;
                foreach (var dp in t.GetMemberNames())
                {
                    bag.SetValue(dp, t[dp]);
                }
            }
            else
            {
                // Any other object has each public property of its runtime type read by reflection
                // into the bag.
                var properties = o.GetType().GetProperties();
                foreach(var p in properties) 
                {
                    bag.SetValue(p.Name, p.GetValue(o, null));
                }
            }
            return bag;
        }
    }
}
