/*
 * A string-keyed property bag backed by a dictionary, exposed both through its own lenient
 * accessors and as an IDictionary<string, object>. Bags are filled from another bag (nested bags
 * deep-copied), from name/value collections, from an object's public properties (reflected once
 * per type into a static cache shared by all instances), from dobject trees or from JSON text.
 * Reads turn missing keys into null or a default and coerce values through As<T>.
 * OverridePropertyValues and ResolvePropertyValues merge bags recursively, and JSON is produced
 * inside Culture.RunInvariant.
 */
#region Using Directives

using System.Text;
using System.Linq;
using System.Collections.Specialized;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;

using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Collections.Concurrent;

#endregion

namespace System.Dynamic
{
    public class obj : ICollection<KeyValuePair<string, object>>, IDictionary<string, object>
    {
        /// <summary>
        /// Every constructor shown assigns a new Dictionary, so keys are compared ordinally and
        /// case-sensitively.
        /// </summary>
        protected IDictionary<string, object> _data;
        /// <summary>
        /// A race between two threads at most reflects the same type twice, and the last write
        /// wins.
        /// </summary>
        protected static ConcurrentDictionary<Type, PropertyInfo[]> _sourceProperties = new ConcurrentDictionary<Type, PropertyInfo[]>();

        public obj()
        {
            _data = new Dictionary<string, object>();
        }

        public obj(object source)
        {
            _data = new Dictionary<string, object>();

            // An obj source is tested first, so its entries are copied rather than its CLR
            // properties reflected. Nested bags are cloned through the virtual Clone, but other
            // reference values, such as lists, are shared with the source.
            if (source is obj)
            {
                foreach (var v in (obj)source)
                {
                    if (v.Value is obj)
                        _data.Add(v.Key, ((obj)v.Value).Clone());
                    else
                        _data.Add(v.Key, v.Value);
                }
            }
            else if (source is NameValueCollection)
            {
                var col = (NameValueCollection)source;
                // Keys are read as strings only, so a null key is skipped. A later key overwrites
                // an earlier one, and a key with several values yields the collection's
                // comma-joined string. The keys are read from a copy: a request's parameters fill in
                // as they are read.
                foreach (var key in col.AllKeys.OfType<string>())
                    _data[key] = col[key];
            }
            else if (source != null)
            {
                PropertyInfo[] props;
                if (!_sourceProperties.TryGetValue(source.GetType(), out props))
                {
                    props = source.GetType().GetProperties(BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance);
                    _sourceProperties[source.GetType()] = props;
                }

                // For new { Id = 1, Name = "x" } the bag becomes Id=1, Name="x".
                foreach (var p in props)
                    _data[p.Name] = p.GetValue(source, null);
            }
        }



        #region Public members.

        /// <summary>
        /// Gets a collection of the item attributes.
        /// </summary>
        public IEnumerable<string> AttributeNames
        {
            get
            {
                // This is the dictionary's live key collection, not a copy: later changes show
                // through, and changing the bag while enumerating it throws.
                return _data.Keys;
            }
        }

        public IEnumerable<KeyValuePair<string, object>> Attributes
        {
            get
            {
                // AsEnumerable only retypes the dictionary itself, so this is also a live view.
                return _data.AsEnumerable<KeyValuePair<string, object>>();
            }
        }

        public bool IsEmpty
        {
            get { return _data.Count == 0; }
        }

        /// <summary>
        /// The number of properties (read through dynamic by the pivot formatting).
        /// </summary>
        public int Count
        {
            get { return _data.Count; }
        }

        /// <summary>
        /// A missing key reads as null instead of throwing, even through IDictionary&lt;string,
        /// object&gt;, which this indexer implements. Use HasProperty to tell a stored null from an
        /// absent key.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                object result;
                _data.TryGetValue(propertyName, out result);
                return result;
            }
            set
            {
                _data[propertyName] = value;
            }
        }

        public override string ToString()
        {
            // Builds JSON-like text without escaping, so quotes inside strings are copied as is.
            // Nested values use their own ToString, and numbers use the current culture, so 1.5
            // can appear as 1,5. Use ToJson for real JSON.
            var sb = new StringBuilder();
            sb.Append('{');
            foreach (var p in _data)
            {
                sb.Append('\"');
                sb.Append(p.Key.ToString());
                sb.Append('\"');
                sb.Append(':');
                // A null value writes null here, then falls to the final else, which appends
                // nothing for null.
                if (p.Value == null)
                    sb.Append("null");

                if (p.Value is string || p.Value is char)
                {
                    sb.Append('\"');
                    sb.Append(p.Value);
                    sb.Append('\"');
                }
                else if (p.Value is bool)
                    sb.Append(((bool)p.Value) ? "true" : "false");
                else
                    sb.Append(p.Value);

                sb.Append(',');
            }
            // Drops the trailing comma. An empty bag holds only "{" (length 1), so nothing is
            // removed and the result is {}.
            if (sb.Length > 2)
                sb.Remove(sb.Length - 1, 1);

            sb.Append('}');
            return sb.ToString();
        }

        public virtual obj Clone()
        {
            // Yields a plain obj even for subclasses that don't override Clone.
            return new obj(this);
        }

        public bool HasProperty(string propertyname)
        {
            return _data.ContainsKey(propertyname);
        }

        public object GetOrDefault(string property, Func<object> defaultValueHandler)
        {
            object v;
            // On a miss the handler runs and its result, even null, is stored, so a later call
            // finds the key and skips the handler. With a null handler, a miss returns null and
            // stores nothing.
            if (!_data.TryGetValue(property, out v) && defaultValueHandler != null)
            {
                v = defaultValueHandler();
                _data[property] = v;
            }
            return v;
        }

        public T GetOrDefault<T>(string property)
        {
            // A missing key yields default(T). A value not already of type T goes through
            // Convert.ChangeType under the current culture, so a stored "12" gives 12 for int.
            T result = default(T);
            object v;
            if (_data.TryGetValue(property, out v))
            {
                if (v is T)
                    result = (T)v;
                else
                    result = (T)Convert.ChangeType(v, typeof(T)); //may throw
            }

            return result;
        }


        public string GetFirst(params string[] properties)
        {
            // Returns the first name that exists as a key, not its value, or null if there is
            // none. With ("id", "name") on a bag holding only name, the result is "name".
            return properties.FirstOrDefault(p => _data.ContainsKey(p));
        }

        public string GetFirst(IEnumerable<string> properties)
        {
            return properties.FirstOrDefault(p => _data.ContainsKey(p));
        }

        public string GetString(string property)
        {
            return this[property] as string;
        }

        public static bool IsNull(object input)
        {
            if (input == null || input == DBNull.Value)
                return true;

            return false;
        }

        /// <summary>
        /// Extracts a property value stored in a chain of objects
        /// </summary>
        public bool TryGetPropertyChain(out object v, params string[] properties)
        {
            // The walk starts at this bag, so an empty chain succeeds with v set to the bag. A
            // step fails when the current value isn't an obj or the next key holds null. v then
            // keeps the last value reached, which can be non-null, such as a string found where a
            // nested bag was expected.
            v = this;
            for (int i = 0; i < properties.Length; i++)
            {
                if (!(v is obj))
                    return false;

                v = ((obj)v)[properties[i]];
                if (v == null)
                    return false;
            }

            return true;
        }

        public virtual void OverridePropertyValues(obj properties)
        {
            object existingValue;
            // Snapshotting the source lets the loop run even when properties is this bag and its
            // dictionary changes.
            var list = properties._data.ToArray();
            foreach (var p in list)
            {
                // A primitive is unwrapped to its inner Value, and this is tested before obj, so a
                // wrapped value is never merged as a nested bag.
                if (p.Value is primitive)
                    _data[p.Key] = ((primitive)p.Value).Value;
                else if (p.Value is obj)
                {
                    obj obj_props;
                    // A nested bag merges key by key into the existing nested bag, or into a fresh
                    // one when the key is absent or holds a non-obj value. Merging {a:{x:1}} into
                    // {a:{y:2}} gives {a:{x:1, y:2}}.
                    if (!_data.TryGetValue(p.Key, out existingValue) || (obj_props = existingValue as obj) == null)
                    {
                        obj_props = new obj();
                        _data[p.Key] = obj_props;
                    }
                    obj_props.OverridePropertyValues((obj)p.Value);
                }
                else
                    _data[p.Key] = p.Value;
            }
        }

        /// <summary>
        /// Fills properties, used as a template, from this bag, and this bag is left unchanged.
        /// With this = {a:1, b:{c:2}} and template {a:0, b:{c:0, d:0}, e:0}, the template becomes
        /// {a:1, b:{c:2, d:null}, e:null}. Keys found only in this bag are not copied.
        /// </summary>
        public virtual void ResolvePropertyValues(obj properties)
        {
            var list = properties._data.ToArray(); //create array because we are going to modify it
            object v;
            foreach (var p in list)
            {
                if (!_data.TryGetValue(p.Key, out v))
                    properties[p.Key] = null;
                else if (v is obj && p.Value is obj)
                    ((obj)v).ResolvePropertyValues((obj)p.Value);
                else
                    properties[p.Key] = v;
            }
        }

        public obj Set(string propertyName, object propertyValue)
        {
            _data[propertyName] = propertyValue;
            return this;
        }

        public obj Set(IDictionary<string, object> properties)
        {
            foreach (var p in properties)
            {
                _data[p.Key] = p.Value;
            }
            return this;
        }

        /// <summary>
        /// Names not present are ignored.
        /// </summary>
        public obj RemoveAttributes(params string[] names)
        {
            foreach (var column in names)
            {
                _data.Remove(column);
            }

            return this;
        }

        public void Add(string name, object value)
        {
            // Unlike the indexer and Set, this throws ArgumentException on an existing key. It
            // also serves as IDictionary<string, object>.Add.
            _data.Add(name, value);
        }

        #endregion

        #region IDictionary members.

        bool IDictionary<string, object>.ContainsKey(string key)
        {
            return _data.ContainsKey(key);
        }

        ICollection<string> IDictionary<string, object>.Keys
        {
            get { return _data.Keys; }
        }


        bool IDictionary<string, object>.Remove(string key)
        {
            return _data.Remove(key);
        }

        bool IDictionary<string, object>.TryGetValue(string key, out object value)
        {
            return _data.TryGetValue(key, out value);
        }

        ICollection<object> IDictionary<string, object>.Values
        {
            get { return _data.Values; }
        }

        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
        {
            _data.Add(item);
        }

        void ICollection<KeyValuePair<string, object>>.Clear()
        {
            _data.Clear();
        }

        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
        {
            // Matches on both key and value, comparing values by their default equality.
            return _data.Contains(item);
        }

        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            _data.CopyTo(array, arrayIndex);
        }

        int ICollection<KeyValuePair<string, object>>.Count
        {
            get { return _data.Count; }
        }

        bool ICollection<KeyValuePair<string, object>>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
        {
            return _data.Remove(item);
        }

        IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        #endregion

        public static object TryGetPropertyChainValue(obj root, params string[] properties)
        {
            // The success flag is ignored, so a failed walk returns the last value reached rather
            // than null. With root a = "x", the chain a, b yields "x".
            if (root == null) return null;
            object result;
            root.TryGetPropertyChain(out result, properties);
            return result;
        }

        public static T TryGetPropertyChainValue<T>(obj root, params string[] properties)
        {
            return As<T>(TryGetPropertyChainValue(root, properties));
        }

        public static obj From(dobject o)
        {
            // A darray becomes an arr; its dobject elements are converted recursively and other
            // elements are added unchanged.
            if (dobject.IsNullObject(o))
                return null;

            if (o is darray)
            {
                arr result = new arr();
                foreach (var p in (IEnumerable<object>)o)
                {
                    if (p is dobject)
                        result.Add(From((dobject)p));
                    else
                        result.Add(p);
                }
                return result;
            }
            else
            {
                obj result = new obj();
                // Keys are stringified with ToString, and nested dobject values are converted
                // recursively.
                foreach (var p in o._Properties.Properties)
                {
                    if (p.Value is dobject)
                        result[p.Key.ToString()] = From((dobject)p.Value);
                    else
                        result[p.Key.ToString()] = p.Value;
                }
                return result;
            }
        }

        public static obj FromJson(string json)
        {
            // Only the first character picks the target, '[' for arr and '{' for obj. Anything
            // else, including leading whitespace or a bare scalar, throws NotImplementedException.
            // The lambdas pass the result out through the captured local.
            if (string.IsNullOrEmpty(json) || json.Length == 0)
                return null;
            obj result = null;
            if (json[0] == '[')
                Culture.RunInvariant(() => result = JsonConvert.DeserializeObject<arr>(json, JsonExtensions.SettingsV2));
            else if (json[0] == '{')
                Culture.RunInvariant(() => result = JsonConvert.DeserializeObject<obj>(json, JsonExtensions.SettingsV2));
            else
                throw new NotImplementedException();

            return result;
        }

        public static obj FromJson(Stream stream)
        {
            // The StreamReader is not disposed, so the stream stays open for the caller.
            return FromJson(new StreamReader(stream));
        }

        public static obj FromJson(TextReader reader)
        {
            obj result = null;

            // Peek doesn't consume the character. Unlike the string overload, any other start,
            // including whitespace or an empty reader (Peek returns -1), is read to the end and
            // wrapped in a primitive instead of throwing.
            int firstChar = reader.Peek();
            if (firstChar == '[')
                Culture.RunInvariant(() => result = JsonExtensions.SerializerV2.Deserialize<arr>(new Newtonsoft.Json.JsonTextReader(reader)));
            else if (firstChar == '{')
                Culture.RunInvariant(() => result = JsonExtensions.SerializerV2.Deserialize<obj>(new Newtonsoft.Json.JsonTextReader(reader)));
            else
                result = new primitive(JsonConvert.DeserializeObject(reader.ReadToEnd()));

            return result;
        }

        public void WriteJson(TextWriter writer)
        {
            // The caller's writer is neither flushed nor closed; flushing is left to the caller.
            var jsonwriter = new JsonTextWriter(writer);
            jsonwriter.Formatting = Formatting.None;

            Culture.RunInvariant(() => JsonExtensions.WriteOnlySerializer.Serialize(jsonwriter, this));
        }

        public virtual void WriteJson(Stream stream)
        {
            // The flush pushes the StreamWriter's buffered text into the stream. Leaving it
            // undisposed keeps the stream open for the caller.
            var writer = new JsonTextWriter(new StreamWriter(stream));
            writer.Formatting = Formatting.None;
            Culture.RunInvariant(() => JsonExtensions.WriteOnlySerializer.Serialize(writer, this));
            writer.Flush();
        }


        public string ToJson()
        {
            return ToJson(false);
        }

        public string ToJson(bool idented)
        {
            string result = null;
            Culture.RunInvariant(() => result = JsonConvert.SerializeObject(this, idented ? Formatting.Indented : Formatting.None, JsonExtensions.WriteOnlySettings));
            return result;
        }

        public IEnumerable<object> GetEnumerable(string propertyName)
        {
            return GetEnumerable<object>(propertyName);
        }

        public IEnumerable<T> GetEnumerable<T>(string propertyName)
        {
            // Returns null for an empty name, a missing key or a non-enumerable value. OfType
            // drops nulls and elements not of type T. A stored string is itself enumerable, so
            // GetEnumerable<char> on "ab" yields 'a', 'b'.
            if (string.IsNullOrEmpty(propertyName))
                return null;

            object list;
            if (!_data.TryGetValue(propertyName, out list) || !(list is IEnumerable))
                return null;

            return ((IEnumerable)list).OfType<T>();
        }

        public T Get<T>(string propertyName, T defaultValue)
        {
            // An empty name gives default(T), not defaultValue; only a missing key gives
            // defaultValue. A key holding null goes through As<T> and also yields default(T).
            if (string.IsNullOrEmpty(propertyName)) return default(T);
            object val;
            if (!_data.TryGetValue(propertyName, out val))
                return defaultValue;

            return As<T>(val);
        }

        public T Get<T>(string propertyName)
        {
            return Get(propertyName, default(T));
        }

        /// <summary>
        /// Null gives default(T). The nullable targets bool?, int?, long?, float? and double?
        /// return null for input of an unsuitable type instead of failing. Other targets fall to
        /// Convert.ChangeType under the current culture, which may throw, so As&lt;int&gt;("12") is
        /// 12.
        /// </summary>
        public static T As<T>(object input)
        {
            if (input == null)
                return default(T);

            if (typeof(T) == typeof(obj) && input is obj)
                return (T)input;

            // Any enumerable target is a plain cast. string is enumerable too, so As<string>
            // succeeds only when the input already is a string; a number throws
            // InvalidCastException.
            if (typeof(IEnumerable).IsAssignableFrom(typeof(T)))
                return (T)input;

            if (typeof(T) == typeof(bool?))
            {
                if (input is bool)
                    return (T)input; //already Treu or False

                return default(T); //non-boolean, empty
            }
            if (typeof(T) == typeof(int?))
            {
                if (input.GetType().IsNumeric())
                    return (T)(object)Convert.ToInt32(input);

                return default(T); //non-numeric, considered as empty value
            }
            if (typeof(T) == typeof(long?))
            {
                if (input.GetType().IsNumeric())
                    return (T)(object)Convert.ToInt64(input);

                return default(T); //non-numeric, considered as empty value
            }
            if (typeof(T) == typeof(float?))
            {
                if (input.GetType().IsNumeric())
                    return (T)(object)Convert.ToSingle(input);

                return default(T); //non-numeric, considered as empty value
            }
            if (typeof(T) == typeof(double?))
            {
                if (input.GetType().IsNumeric())
                    return (T)(object)Convert.ToDouble(input);

                return default(T); //non-numeric, considered as empty value
            }
            if (typeof(T) == typeof(DateTime?))
            {
                // Input that isn't a DateTime falls through to Convert.ChangeType instead of
                // returning null.
                if (input is DateTime)
                    return (T)input;
            }
            else if (typeof(T) == typeof(CultureInfo))
            {
                if (input.GetType().IsNumeric())
                    return (T)(object)CultureCache.Get(Convert.ToInt32(input)); //tray to get by PID

                if (input is string)
                    return (T)(object)CultureCache.Get((string)input); //try to get by name
            }

            return (T)Convert.ChangeType(input, typeof(T)); //may throw

        }

        public static TEnum? GetEnum<TEnum>(object input) where TEnum : struct
        {
            TEnum value = default(TEnum);

            // Strings parse case-insensitively, and a failed parse gives null. An int is unboxed
            // straight to TEnum without checking that it names a defined member. Any other input,
            // including a value already of type TEnum or a long, gives null.
            if (input is string)
            {
                if (!Enum.TryParse<TEnum>((string)input, true, out value))
                    return null;
            }
            else if (input is int)
                value = (TEnum)(object)((int)input);
            else
                return null;

            return value;
        }
    }
}
