/*
 * Stores style property values keyed by StyleProperty, with at most one entry per property. It
 * reports additions, replacements, removals and resets through a weakly held CollectionChanged
 * event, plus Count change notifications. Reads fall back to the property's metadata default when
 * no entry exists, and typed reads convert a stored WPF media color to a GDI color when the caller
 * asks for System.Drawing.Color. SetValue runs the metadata's coerce handler before storing and
 * its changed handler after, then raises events. The bag serializes to XML as one
 * AttachedStylePropertyValue element per entry.
 */
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Collections.Specialized;

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class StylePropertyBag : XmlAble, IEnumerable<AttachedStylePropertyValue>, INotifyCollectionChanged
    {
        #region Members

        public int Count
        {
            get
            {
                return _values.Count;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return _values.Count == 0;
            }
        }

        public bool HasProperty(StyleProperty property)
        {
            PrismNullArgumentException.VerifyNotNull(property, "property");
            return _values.ContainsKey(property);
        }

        /// <summary>
        /// Returns true at the first listed property that has an entry; an empty list returns
        /// false.
        /// </summary>
        public bool HasAny(params StyleProperty[] properties)
        {
            PrismNullArgumentException.VerifyNotNull(properties, "properties");
            foreach(var prop in properties)
            {
                if(_values.ContainsKey(prop))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the TryGetValue overloads, this casts directly. A missing entry falls back to the
        /// metadata default, and a value of another type, or null read as a value type, throws
        /// instead of returning false.
        /// </summary>
        public TResult GetValue<TResult>(StyleProperty property)
        {
            var tmp = GetValue(property);
            if(tmp is System.Windows.Media.Color && typeof(TResult) == typeof(System.Drawing.Color))
            {
                tmp = Prism.Dravovex.ColorTools.ConvertToGdi((System.Windows.Media.Color)tmp);
            }
            return (TResult)tmp;
        }

        public object GetValue(StyleProperty property)
        {
            PrismNullArgumentException.VerifyNotNull(property, "property");
            object ret;
            AttachedStylePropertyValue tmp = null;
            // A missing entry returns the metadata default, while an entry holding null returns
            // null.
            if(!_values.TryGetValue(property, out tmp))
            {
                ret = property.Metadata.DefaultValue;
            }
            else
            {
                ret = tmp.Value;
            }
            return ret;
        }

        /// <summary>
        /// Tries the properties in order and stops at the first one with an entry. When none has an
        /// entry, each miss overwrites value, so it ends as the metadata default of the last
        /// property listed, or null for an empty list.
        /// </summary>
        public bool TryGetValue(out object value, params StyleProperty[] properties)
        {
            value = null;
            foreach(var prop in properties)
            {
                if(TryGetValue(prop, out value))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same order rule as the untyped overload; on a full miss, value holds the default
        /// computed for the last property.
        /// </summary>
        public bool TryGetValue<TValue>(out TValue value, params StyleProperty[] properties)
        {
            value = default(TValue);
            foreach(var prop in properties)
            {
                if(TryGetValue<TValue>(prop, out value))
                    return true;
            }
            return false;
        }

        public bool TryGetValue(StyleProperty property, out object value)
        {
            return TryGetValue(property, property.Metadata.DefaultValue, out value);
        }

        public bool TryGetValue<TValue>(StyleProperty property, out TValue value)
        {
            // The default is the metadata default when that already has type TValue, the GDI
            // conversion of a WPF color default when TValue is System.Drawing.Color, and
            // default(TValue) otherwise.
            TValue defValue = default(TValue);

            if(property.Metadata.DefaultValue is TValue)
                defValue = (TValue)property.Metadata.DefaultValue;
            else if(typeof(TValue) == typeof(System.Drawing.Color) && property.Metadata.DefaultValue is System.Windows.Media.Color)
                defValue = (TValue)(object)Prism.Dravovex.ColorTools.ConvertToGdi((System.Windows.Media.Color)property.Metadata.DefaultValue);

            return TryGetValue<TValue>(property, defValue, out value);
        }

        /// <summary>
        /// The return value only says whether an entry exists; on a miss, explicitDefault is handed
        /// back.
        /// </summary>
        public bool TryGetValue(StyleProperty property, object explicitDefault, out object value)
        {
            PrismNullArgumentException.VerifyNotNull(property, "property");
            AttachedStylePropertyValue temp;
            bool tryGetPass = _values.TryGetValue(property, out temp);
            if(!tryGetPass)
            {
                value = explicitDefault;
            }
            else
            {
                value = temp.Value;
            }

            return tryGetPass;
        }

        public bool TryGetValue<TValue>(StyleProperty property, TValue explicitDefault, out TValue value)
        {
            value = default(TValue);
            object tmp;
            // Returns false both when there is no entry and when the stored value is not a TValue,
            // handing back explicitDefault in either case. The one exception is a stored WPF color
            // read as System.Drawing.Color, which is converted and counts as found. For example, a
            // stored null read as int gives explicitDefault and false.
            if(!TryGetValue(property, explicitDefault, out tmp) || !(tmp is TValue))
            {
                if(tmp is System.Windows.Media.Color && typeof(TValue) == typeof(System.Drawing.Color))
                {
                    value = (TValue)(object)Prism.Dravovex.ColorTools.ConvertToGdi((System.Windows.Media.Color)tmp);
                }
                else
                {
                    value = explicitDefault;
                    return false;
                }
            }
            else
            {
                value = (TValue)tmp;
            }

            return true;
        }

        public void SetValue(StyleProperty property, object value)
        {
            PrismNullArgumentException.VerifyNotNull(property, "property");

            bool raisePropertyChangedForCountOnEnd = false;
            object previousValue = null;
            AttachedStylePropertyValue temp = null;

            // Coercion runs before the entry lookup, so both the stored value and the changed
            // handler see the coerced value.
            if(property.Metadata.ValueCoerceHandler != null)
            {
                value = property.Metadata.ValueCoerceHandler(property, value);
            }

            // For a new entry, Count changing is raised here and Count changed only after the
            // collection event, so the count notifications bracket the whole update.
            if(!_values.TryGetValue(property, out temp))
            {
                RaisePropertyChanging("Count");
                raisePropertyChangedForCountOnEnd = true;
                temp = new AttachedStylePropertyValue(property);
                _values.Add(property, temp);
            }

            previousValue = temp.Value;
            // The changed handler below is called after every assignment, even when the new value
            // equals the old one.
            temp.Value = value;

            if(property.Metadata.ValueChangedHandler != null)
            {
                property.Metadata.ValueChangedHandler(property, new StylePropertyValueChangedArgs(previousValue, value));
            }

            // Raised as Add for a new entry and as Replace when an existing entry was overwritten.
            WeakEvent<NotifyCollectionChangedEventArgs>.TryRaise(_collectionChangedEvent, this, raisePropertyChangedForCountOnEnd
                ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, temp)
                : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, temp, temp));

            if(raisePropertyChangedForCountOnEnd)
                RaisePropertyChanged("Count");
        }

        public bool RemoveProperty(StyleProperty property)
        {
            // A null property, or one with no entry, returns false and raises nothing.
            if(property == null)
                return false;
            AttachedStylePropertyValue tmp;
            if(!_values.TryGetValue(property, out tmp))
                return false;

            RaisePropertyChanging("Count");
            _values.Remove(property);
            WeakEvent<NotifyCollectionChangedEventArgs>.TryRaise(_collectionChangedEvent, this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, tmp));
            RaisePropertyChanged("Count");

            return true;
        }

        public bool Clear()
        {
            // An empty bag returns false with no events.
            if(Count == 0)
                return false;

            RaisePropertyChanging("Count");
            // Swaps in a new dictionary rather than clearing the old one, so an enumerator already
            // taken over the previous values keeps seeing them.
            _values = new Dictionary<StyleProperty, AttachedStylePropertyValue>();
            WeakEvent<NotifyCollectionChangedEventArgs>.TryRaise(_collectionChangedEvent, this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            RaisePropertyChanged("Count");

            return true;
        }

        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                // Handlers are held in the WeakEvent field through TryAdd and TryRemove, and
                // events are raised through TryRaise on the same field.
                WeakEvent<NotifyCollectionChangedEventArgs>.TryAdd(ref _collectionChangedEvent, "collectionChanged", value);
            }
            remove
            {
                WeakEvent<NotifyCollectionChangedEventArgs>.TryRemove(ref _collectionChangedEvent, value, true);
            }
        }

        WeakEvent<System.Collections.Specialized.NotifyCollectionChangedEventArgs> _collectionChangedEvent;

        #endregion

        #region IEnumerable

        /// <summary>
        /// Enumerates entries in dictionary order, which is not guaranteed to match the order in
        /// which they were added.
        /// </summary>
        public IEnumerator<AttachedStylePropertyValue> GetEnumerator()
        {
            return _values.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _values.Values.GetEnumerator();
        }

        #endregion

        #region XmlAble

        public override XElement GetXml()
        {
            XElement ret = base.GetXml();
            ret.Add(_values.Values.Select(kvp => kvp.GetXml()));
            return ret;
        }

        public override void LoadXml(XElement root)
        {
            base.LoadXml(root);
            // Entries are merged into the existing ones without clearing, a later element for the
            // same property overwrites an earlier one, and no change events are raised. Each child
            // must be an AttachedStylePropertyValue element, or Create throws.
            foreach(var child in root.Elements())
            {
                AttachedStylePropertyValue tmp = AttachedStylePropertyValue.Create(child);
                _values[tmp.Property] = tmp;
            }
        }

        #endregion
        #region Fields

        /// <summary>
        /// One entry per property; Clear replaces this instance rather than emptying it.
        /// </summary>
        private Dictionary<StyleProperty, AttachedStylePropertyValue> _values = new Dictionary<StyleProperty, AttachedStylePropertyValue>();

        #endregion
    }
}
