using Prism.Runtime.Base.Dynamix;
using Prism.Runtime.Base.Exceptions;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Dynamic;
using System.Runtime.Serialization;
using System;
using System.Globalization;
using Microsoft.CSharp.RuntimeBinder;

namespace System.Dynamic
{
    /// <summary>
    /// This is the main model of data container. Dynamic object is used to allocate
    /// dynamically properties at runtime with no particular interface.
    /// </summary>
    [DataContract]
    public class dobject : IDictionary<string, object>, IBehaviorHost, IDynamicMetaObjectProvider
    {
        #region Constants
        /// <summary>
        /// Json parser tokens.
        /// </summary>
        internal const char SBSTART = '[';
        internal const char SBEND = ']';
        internal const char CBSTART = '{';
        internal const char CBEND = '}';
        internal const char QMARK = '"';
        internal const char COMMA = ',';
        internal const char COLON = ':';
        internal const string NULL = "null";
        internal const string TRUE = "true";
        internal const string FALSE = "false";
        #endregion

        /// <summary>
        /// Constructs generic dynamic object.
        /// </summary>
        /// <param name="className">Name of object class (may be empty).</param>
        /// <param name="behaviors">Behaviors.</param>
        public dobject(String className, IEnumerable<IBehavior> behaviors)
        {
            // A null class name is stored as an empty string, so DynamixClassName never returns
            // null.
            if (className == null)
            {
                className = string.Empty;
            }

            _className = className;
            _behaviors = new Behaviors(behaviors);
        }

        /// <summary>
        /// Constructs a dynamic object of the given class name with no behaviors yet.
        /// </summary>
        protected dobject(String className) : this(className, null)
        {
        }

        /// <summary>
        /// Constructs an unnamed dynamic object with the given behaviors.
        /// </summary>
        public dobject(IEnumerable<IBehavior> behaviors) : this(null, behaviors)
        {
        }

        #region Fields
        private String _className;
        private DynamixPropertiesBehavior _props;
        private readonly Behaviors _behaviors;
        #endregion

        #region Properties
        internal DynamixPropertiesBehavior _Properties
        {
            // The first DynamixPropertiesBehavior found is cached. When the object has none, the
            // field stays null and the search runs again on every access.
            get { return _props ?? (_props = _behaviors.OfType<DynamixPropertiesBehavior>().FirstOrDefault()); }
        }

        /// <summary>
        /// Gets value whether any significant property have been set yet to this instance.
        /// </summary>
        public bool IsEmpty
        {
            // Reading _Properties first fills _props, so _props is never dereferenced before the
            // lookup.
            get { return _Properties == null || _props.IsEmpty; }
        }

        /// <summary>
        /// Gets value whether this object represents null object.
        /// </summary>
        public bool IsNull
        {
            // This is a reference comparison: only the shared Nothing instance counts as null, not
            // an empty object.
            get { return this == Nothing.Instance; }
        }

        /// <summary>
        /// Gets behaviors assigned to this instance.
        /// </summary>
        protected Behaviors Behaviors
        {
            get { return _behaviors; }
        }

        /// <summary>
        /// Determines name of this dynamix class.
        /// </summary>
        public string DynamixClassName
        {
            get { return _className; }
        }

        /// <summary>
        /// Determines names of all dynamic properties in alphabetical order.
        /// </summary>
        public IEnumerable<string> GetMemberNames()
        {
            return _behaviors.GetDynamicMemberNames();
        }
        #endregion

        #region IDynamicMetaObjectProvider implementation
        /// <summary>
        /// This method is DLR behavior implementation definition.
        /// </summary>
        DynamicMetaObject IDynamicMetaObjectProvider.GetMetaObject(Expression parameter)
        {
            return new DynamixMetaObject(this, parameter);
        }
        #endregion

        #region IBehaviorHost implementation
        IBehavior IBehaviorHost.Behavior
        {
            get { return _behaviors; }
        }
        #endregion

        #region Public overrides
        /// <summary>
        /// Returns string that represents this dynamix object as property map in JSON.
        /// </summary>
        public override string ToString()
        {
            // Stringify, JSON like
            //   {"Key":"Value","List":[1,3,2],"Dictionary":{"1":"one","2":"two"}}
            // List - one dimensional array of values (0.."limit" items)
            // Dictionary - non null string keys and any kind values
            if (_Properties != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(CBSTART);

                // Keys are objects and are written with their own ToString. Values other than
                // strings, chars and bools are written with their default text, not JSON-encoded.
                foreach (KeyValuePair<object, object> item in _Properties.Properties)
                {
                    sb.Append(QMARK);
                    sb.Append(item.Key.ToString());
                    sb.Append(QMARK);
                    sb.Append(COLON);

                    if (item.Value == null)
                    {
                        sb.Append(NULL);
                    }
                    if (item.Value is string || item.Value is char)
                    {
                        sb.Append(QMARK);
                        sb.Append(item.Value);
                        sb.Append(QMARK);
                    }
                    else if (item.Value is bool)
                    {
                        sb.Append(((bool)item.Value) == true ? TRUE : FALSE);
                    }
                    else
                    {
                        sb.Append(item.Value);
                    }

                    sb.Append(COMMA);
                }

                // With no properties the builder holds only "{", so nothing is trimmed. Otherwise
                // the last character is the trailing comma after the final pair, e.g. {"A":1,
                // becomes {"A":1 before the closing brace.
                if (sb.Length > 2)
                {
                    sb.Remove(sb.Length - 1, 1);
                }

                sb.Append(CBEND);
                return sb.ToString();
            }

            // The default text is captured before the behaviors are asked. The lambda hands it
            // back when no behavior answers the "ToString" call, so behaviors can override the
            // text for objects without a property bag.
            string fallback = base.ToString();
            // The "as string" means a behavior result that is not a string comes back as null.
            return _behaviors.InvokeMember(() => fallback, this, "ToString", Arguments.Empty()) as string;
        }
        #endregion
        #region IDictionary<string, object> implementation
        void IDictionary<string, object>.Add(string key, object value)
        {
            _Properties.Properties[key] = value;
        }

        bool IDictionary<string, object>.ContainsKey(string key)
        {
            return _Properties.Properties.ContainsKey(key);
        }

        ICollection<string> IDictionary<string, object>.Keys
        {
            // The underlying store accepts keys of any type, but only string keys are exposed
            // here. The result is a snapshot list, so later changes to the object do not show up
            // in it.
            get { return _Properties.Properties.Keys.OfType<string>().ToList(); }
        }

        bool IDictionary<string, object>.Remove(string key)
        {
            object value;
            return _Properties.Properties.TryRemove(key, out value);
        }

        bool IDictionary<string, object>.TryGetValue(string key, out object value)
        {
            return _Properties.Properties.TryGetValue(key, out value);
        }

        ICollection<object> IDictionary<string, object>.Values
        {
            get { return _Properties.Properties.Values; }
        }

        object IDictionary<string, object>.this[string key]
        {
            get
            {
                return _Properties.Properties[key];
            }
            set
            {
                _Properties.Properties[key] = value;
            }
        }

        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
        {
            _Properties.Properties[item.Key] = item.Value;
        }

        void ICollection<KeyValuePair<string, object>>.Clear()
        {
            _Properties.Properties.Clear();
        }

        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
        {
            return _Properties.Properties.ContainsKey(item.Key);
        }

        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            // Keys that are not strings are skipped, so fewer than Count slots may be filled in
            // the array.
            foreach (KeyValuePair<object, object> item in _Properties.Properties)
            {
                if (item.Key is string)
                {
                    array[arrayIndex++] = new KeyValuePair<string, object>((string)item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// Count includes keys that are not strings, so it can exceed the number of pairs the
        /// generic enumerator and CopyTo yield.
        /// </summary>
        public int Count
        {
            get { return _Properties.Properties.Count; }
        }

        bool ICollection<KeyValuePair<string, object>>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
        {
            object value;
            _Properties.Properties.TryRemove(item.Key, out value);
            return value != null;
        }

        IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
        {
            // Pairs are filtered to string keys, matching Keys and CopyTo.
            return _Properties.Properties.Where(item => item.Key is string).Select(item => new KeyValuePair<string, object>((string)item.Key, item.Value)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator yields the raw object-keyed pairs, including keys that
            // are not strings.
            return _Properties.Properties.GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Used when use the predefined properties is not obligated. The component ensured that '<paramref name="defaultValueHandler"/>' function will be called
        /// only if the value is not already assigned to the property.
        /// </summary>
        /// <param name="instance">Container instance.</param>
        /// <param name="property">Property to test and assign in case if it is not previously set.</param>
        /// <param name="defaultValueHandler">Provides default value for this property.</param>
        public static object GetOrDefault(object instance, string property, Func<object> defaultValueHandler)
        {
            dobject d = instance as dobject;
            if (d == null || d._Properties == null)
            {
                return null;
            }

            object value;
            // The handler runs only when the key is absent. A key that is present but holds null
            // is returned as null without calling the handler.
            if (!d._Properties.Properties.TryGetValue(property, out value))
            {
                // Without a handler a missing key yields null and nothing is stored.
                if (defaultValueHandler != null)
                {
                    value = defaultValueHandler();
                    // The produced value is stored even when it is null, so later calls return it
                    // instead of invoking the handler again.
                    d._Properties.Properties[property] = value;
                }
            }

            return value;
        }

        /// <summary>
        /// Directly reads a property value without any checks if it is really set or not.
        /// </summary>
        public static object Get(object instance, string property)
        {
            dobject d = instance as dobject;
            if (d == null || d._Properties == null)
            {
                return null;
            }

            object value;
            // A missing key and a stored null both yield null here. Use TryGet to tell them apart.
            d._Properties.Properties.TryGetValue(property, out value);
            return value;
        }

        /// <summary>
        /// Directly reads a property value without any checks if it is really set or not and returns flag indicating whether any value has been previously set or not.
        /// </summary>
        public static bool TryGet(object instance, string property, out object value)
        {
            value = null;
            dobject d = instance as dobject;
            if (d == null || d._Properties == null)
            {
                return false;
            }

            // The result is false both for a missing key and for an instance that is not a dobject
            // or has no property bag.
            return d._Properties.Properties.TryGetValue(property, out value);
        }

        /// <summary>
        /// Returns the name of the first element of a sequential list of names that exists in the dynamic object.
        /// </summary>
        public static string GetFirst(object o, params string[] properties)
        {
            dobject d = o as dobject;
            if (d == null || d._Properties == null)
            {
                return null;
            }

            var collection = d._Properties.Properties;
            // The order of the given names decides the result, not the order of the stored
            // properties. Given ("b","a") with both present, the answer is "b".
            return properties.Where(p => collection.ContainsKey(p)).FirstOrDefault();

        }

        /// <summary>
        /// Returns the name of the first element of a sequential list of names that exists in the dynamic object.
        /// </summary>
        public static string GetFirst(object o, IEnumerable<string> properties)
        {
            dobject d = o as dobject;
            if (d == null || d._Properties == null)
            {
                return null;
            }

            var collection = d._Properties.Properties;
            // This has the same rule as the params overload: the first listed name that exists
            // wins.
            return properties.Where(p => collection.ContainsKey(p)).FirstOrDefault();
        }

        /// <summary>
        /// Directly reads a string value without any checks if it is really set or not and not causing any conversion.
        /// </summary>
        public static string GetString(object instance, string property)
        {
            return Get(instance, property) as string;
        }

        /// <summary>
        /// Directly reads a char value without any checks if it is really set or not and not causing any conversion.
        /// </summary>
        public static char? GetChar(object instance, string property)
        {
            return Get(instance, property) as char?;
        }

        /// <summary>
        /// Directly reads a int value without any checks if it is really set or not and not causing any conversion.
        /// </summary>
        public static int? GetInt(object instance, string property)
        {
            object value = Get(instance, property);
            // An empty string counts as unset, just like null.
            if (value == null || (value as string == string.Empty))
            {
                return null;
            }
            // Convert.ToInt32 parses strings with the current culture, so "12" gives 12. Text that
            // is not numeric throws FormatException.
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Directly reads a double precision value without any checks if it is really set or not and not causing any conversion.
        /// </summary>
        public static double? GetDouble(object instance, string property)
        {
            object value = Get(instance, property);
            if (value == null || (value as string == string.Empty))
            {
                return null;
            }
            // Parsing follows the current culture, so the decimal separator depends on it.
            return Convert.ToDouble(value);
        }

        /// <summary>
        /// Directly reads a bool value without any checks if it is really set or not and not causing any conversion.
        /// </summary>
        public static bool? GetBool(object instance, string property)
        {
            object value = Get(instance, property);
            if (value == null || (value as string == string.Empty))
            {
                return null;
            }
            // The int 1 and the string "1" are accepted as true up front. Any other value goes
            // through Convert.ToBoolean: a nonzero number gives true, and strings must read "True"
            // or "False", ignoring case.
            if ((value is int && (int)value == 0x1) || (value is string && (string)value == "1")) { return true; }
            return Convert.ToBoolean(value);
        }

        /// <summary>
        /// Directly reads a System.Globalization.CultureInfo value without any checks if it is really set or not and not causing any conversion.
        /// </summary>
        public static CultureInfo GetCulture(object instance, string property)
        {
            object value = Get(instance, property);
            if (value == null)
            {
                return null;
            }

            if (value is int)
            {
                // An int is taken as a culture identifier and a string as a culture name. Both are
                // resolved through CultureCache.
                return CultureCache.Get((int)value);
            }
            if (value is string)
            {
                return CultureCache.Get((string)value);
            }

            // Any other stored type yields null rather than an exception.
            return null;
        }

        /// <summary>
        /// Directly reads a value without any checks if it is really set or not and not causing any conversion.
        /// </summary>
        public static T Get<T>(object instance, string property)
        {
            object value = null;

            if (typeof(T) == typeof(string))
            {
                // Each branch boxes its nullable result, so an unset value reaches the final cast
                // as null.
                value = GetString(instance, property);
            }
            else if (typeof(T) == typeof(int))
            {
                value = GetInt(instance, property);
            }
            else if (typeof(T) == typeof(CultureInfo))
            {
                value = GetCulture(instance, property);
            }
            else if (typeof(T) == typeof(bool))
            {
                value = GetBool(instance, property);
            }
            else if (typeof(T) == typeof(char))
            {
                value = GetChar(instance, property);
            }
            else if (typeof(T) == typeof(DateTime))
            {
                value = Get(instance, property);
            }

            return value == null ? default(T) : (T)value;
        }

        /// <summary>
        /// Really clones the dynamic object with all properties. Also known as "deep clone".
        /// </summary>
        /// <param name="o">Source object to clone.</param>
        /// <returns>Cloned object.</returns>
        public static object Clone(object o)
        {
            // Null, Nothing and DBNull all come back as plain null, so a clone never holds
            // Nothing.
            if (IsNullObject(o))
            {
                return null;
            }

            dobject from = o as dobject;
            if (from == null)
            {
                // Values that are not dynamic, such as strings, numbers and other references, are
                // returned as they are. Reference types are shared between the source and the
                // clone, not copied.
                return o;
            }

            // Clone array if it's an array.
            dynamic target;
            if (from is darray)
            {
                // Array elements are cloned one by one, so nested dynamic objects in the array
                // become independent copies.
                target = newd.Array(((IEnumerable<object>)from).Select(item => Clone(item)));
            }
            else
            {
                target = newd.Activate().o();
            }

            // Clone properties if any
            if (from._Properties != null)
            {
                dobject td = (dobject)target;
                // Each property value is cloned recursively, so nested dynamic objects are copied
                // rather than shared. Keys are reused as they are.
                foreach (KeyValuePair<object, object> kv in from._Properties.Properties)
                {
                    td._Properties.Properties[kv.Key] = Clone(kv.Value);
                }
            }

            // Done
            return target;
        }

        /// <summary>
        /// Removes properties from dynamic object.
        /// </summary>
        public static object RemoveProperties(object o, params string[] properties)
        {
            dobject d = o as dobject;
            if (d != null && d._Properties != null)
            {
                object value;
                foreach (string p in properties)
                {
                    // Names that are absent are ignored. TryRemove never throws for a missing key.
                    d._Properties.Properties.TryRemove(p, out value);
                }
            }
            // Allows for fluent invocation
            return o;
        }

        /// <summary>
        /// In case if the dynamic object is passed, you may directly set some property to this object.
        /// </summary>
        public static void Set(object o, string p, object v)
        {
            // Both arguments are validated before any dispatch, so a null target or an empty name
            // throws even for objects that are not dynamic.
            PrismNullArgumentException.VerifyNotNull(o, "o");
            PrismNullArgumentException.VerifyNotNullOrEmpty(p, "p");

            dobject d = o as dobject;
            if (d != null)
            {
                d._Properties.Properties[p] = v;
            }
            else
            {
                ((dynamic)o)[p] = v;
            }
        }

        /// <summary>
        /// Evaluates if at least of names is set.
        /// </summary>
        public static bool HasAny(object o, params string[] properties)
        {
            // Null-like inputs and objects that are not dynamic report false rather than throwing.
            if (o == null || o == Nothing.Instance || o is DBNull)
            {
                return false;
            }

            dobject d = o as dobject;
            if (d == null)
            {
                return false; // Unsupported type for this behavior
            }

            // This is the same lookup _Properties does, but without caching the result in _props.
            DynamixPropertiesBehavior props = d._behaviors.OfType<DynamixPropertiesBehavior>().FirstOrDefault();
            if (props == null)
            {
                return false; // This dynamix object doesn't have this behavior so we can exit
            }

            // This returns as soon as any one name is present. An empty list yields false.
            foreach (string p in properties)
            {
                if (props.Properties.ContainsKey(p))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Evaluates if the property is set.
        /// </summary>
        public static bool HasProperty(object o, string property)
        {
            if (o == null || o == Nothing.Instance || o is DBNull)
            {
                return false;
            }

            dobject d = o as dobject;
            if (d == null)
            {
                return false; // Unsupported type for this behavior
            }

            DynamixPropertiesBehavior props = d._Properties;
            if (props == null)
            {
                return false; // This dynamix object doesn't have this behavior so we can exit
            }

            return props.Properties.ContainsKey(property);
        }

        /// <summary>
        /// Tries to traverse through the property chain.
        /// </summary>
        public static bool TryGetPropertyChain(object o, out object v, params string[] properties)
        {
            v = null;
            // An empty or missing chain counts as success, but v is left null here rather than set
            // to o.
            if (properties == null || properties.Length == 0)
            {
                return true;
            }

            int i = 0;
            // Each step's value becomes the instance for the next name. If an intermediate value
            // is not a dobject, the chain fails at that step.
            v = o;
            for (; i < properties.Length; i++)
            {
                // On failure v is overwritten with null by TryGet, so callers must not read v when
                // false is returned.
                if (!TryGet(v, properties[i], out v)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Evaluates if the property chain is set.
        /// </summary>
        public static bool HasPropertyChain(object o, params string[] properties)
        {
            // An empty chain is reported as present, consistent with TryGetPropertyChain.
            if (properties == null || properties.Length == 0)
            {
                return true;
            }
            
            int i = 0;
            object v = o;
            while (i < properties.Length)
            {
                if (!TryGet(v, properties[i], out v))
                {
                    return false;
                }
                i++;
            }

            return true;
        }

        /// <summary>
        /// Evaluates if the object is enumerable.
        /// </summary>
        public static bool IsEnumerable(object input)
        {
            // Only darray counts here. Strings and other collections report false even though
            // Enumerate accepts them.
            return input is darray;
        }

        /// <summary>
        /// Treats dynamix object as enumerable.
        /// </summary>
        public static IEnumerable<object> Enumerate(object input)
        {
            // Any IEnumerable is accepted, including strings, which enumerate as boxed chars.
            // Other inputs give null, not an empty sequence.
            IEnumerable enumerable = input as IEnumerable;
            if (enumerable == null)
            {
                return null;
            }

            return enumerable.Cast<object>();
        }

        /// <summary>
        /// Evaluates if the object is dynamic and is not <see cref="Nothing.Instance"/> instance.
        /// </summary>
        public static bool IsDynamic(object input)
        {
            return input is dobject && input != Nothing.Instance;
        }

        /// <summary>
        /// Evaluates if argument is null object which means
        /// null, Nothing or DBNull.
        /// </summary>
        public static bool IsNullObject(object input)
        {
            // DBNull is compared by reference to its single instance, so every DBNull value
            // matches.
            if (input == null || input == Nothing.Instance || input == DBNull.Value)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts given input to enum value.
        /// </summary>
        public static TEnum? ToEnum<TEnum>(object input) where TEnum : struct
        {
            TEnum value = default(TEnum);
            if (input is string)
            {
                // Parsing ignores case, and Enum.TryParse also accepts numeric text, e.g. "2",
                // whether or not a member has that value.
                if (!Enum.TryParse<TEnum>((string)input, true, out value))
                {
                    return null;
                }

                return value;
            }
            else if (input is int)
            {
                // The unbox to TEnum succeeds only for enums whose underlying type is int. The
                // value is not checked against the defined members.
                value = (TEnum)(object)(int)input;
            }
            else { return null; }

            return value;
        }

        /// <summary>
        /// Converts given input to bool value.
        /// </summary>
        public static bool? ToBool(object input)
        {
            // Only a boxed bool converts. Strings such as "true" and numbers yield null.
            if (input == null || (input is dobject && ((dobject)input).IsNull) || !(input is bool))
            {
                return null;
            }
            return (bool)input;
        }

        /// <summary>
        /// Converts given input to char value.
        /// </summary>
        public static char? ToChar(object input)
        {
            if (input == null || (input is dobject && ((dobject)input).IsNull))
            {
                return null;
            }
            else if (input is char)
            {
                return (char)input;
            }
            else if (input is string && ((string)input).Length > 0)
            {
                // Only the first character is taken, so "abc" gives 'a'.
                return ((string)input)[0];
            }

            return null;
        }

        /// <summary>
        /// Converts given input to System.Globalization.CultureInfo value.
        /// </summary>
        public static CultureInfo ToCulture(object input)
        {
            if (input == null || (input is dobject && ((dobject)input).IsNull))
            {
                return null;
            }

            if (input is int)
            {
                return CultureCache.Get((int)input);
            }
            if (input is string)
            {
                return CultureCache.Get((string)input);
            }

            return null;
        }

        /// <summary>
        /// Converts given input to double precision value.
        /// </summary>
        public static Nullable<double> ToDouble(object input)
        {
            if (input == null || (input is dobject && ((dobject)input).IsNull))
            {
                return null;
            }

            Type t = input.GetType();
            // Only types that IsNumeric accepts are converted. Numeric strings yield null.
            if (t.IsNumeric())
            {
                return Convert.ToDouble(input);
            }

            return null;
        }

        /// <summary>
        /// Converts given input to integer value.
        /// </summary>
        public static Nullable<int> ToInt(object input)
        {
            if (input == null || (input is dobject && ((dobject)input).IsNull))
            {
                return null;
            }

            Type t = input.GetType();
            if (t.IsNumeric())
            {
                // Convert.ToInt32 rounds half to even, so 2.5 gives 2 and 3.5 gives 4. Values
                // outside the int range throw OverflowException.
                return Convert.ToInt32(input);
            }

            return null;
        }

        /// <summary>
        /// Converts given input to string value.
        /// </summary>
        public static string ToString(object input)
        {
            if (input == null || (input is dobject && ((dobject)input).IsNull))
            {
                return null;
            }

            // Dynamic objects fall through to their own ToString, which produces the JSON-like
            // property text.
            return input.ToString();
        }

        /// <summary>
        /// Converts input to desired type.
        /// </summary>
        public static T To<T>(object input)
        {
            // Only the listed types are supported, and DateTime and double are not among them,
            // unlike Get<T>.
            if (typeof(T) == typeof(string))
            {
                return (T)(object)ToString(input);
            }
            else if (typeof(T) == typeof(int))
            {
                return (T)(object)ToInt(input).GetValueOrDefault();
            }
            else if (typeof(T) == typeof(CultureInfo))
            {
                return (T)(object)ToCulture(input);
            }
            else if (typeof(T) == typeof(bool))
            {
                return (T)(object)ToBool(input).GetValueOrDefault();
            }
            else if (typeof(T) == typeof(char))
            {
                return (T)(object)ToChar(input).GetValueOrDefault();
            }

            // Unsupported target types yield default(T) instead of throwing.
            return default(T);
        }
    }
}
