/*
 * Shared base for the XML readers that keeps a per-type reflection cache and the naming rules used
 * for XML names. GetProperties returns the public properties that can be both read and written.
 * Each one is paired with its declared attributes, keyed by attribute type. Element names come
 * from the instance type name plus the property name. Attribute names come from the property name
 * alone.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Prism.Runtime.Base.ObjectModel;
using System.Xml.Linq;

namespace Prism.Runtime.Base.Serialization
{
    public abstract class XElementHandler
    {
        /// <summary>
        /// The dictionary is static and concurrent, so every handler on every thread shares one
        /// entry per type.
        /// </summary>
        static readonly ConcurrentDictionary<Type, IEnumerable<Tuple<PropertyInfo, Dictionary<Type, Attribute>>>> _cache = new ConcurrentDictionary<Type, IEnumerable<Tuple<PropertyInfo, Dictionary<Type, Attribute>>>>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static IEnumerable<Tuple<PropertyInfo, Dictionary<Type, Attribute>>> GetProperties(Type t)
        {
            IEnumerable<Tuple<PropertyInfo, Dictionary<Type, Attribute>>> properties;

            // Two threads missing the cache for the same type can both build the list; the later
            // write wins, and both lists have the same content.
            if (!_cache.TryGetValue(t, out properties))
            {
                // ToArray runs the query once, so the cached value is a fixed array. Attributes
                // are read with inherit false, so only those declared directly on the property
                // count. If an attribute type appears twice on one property, ToDictionary throws.
                properties = _cache[t] = t.GetProperties().Where((PropertyInfo p) => p.CanRead && p.CanWrite).Select((PropertyInfo p) => new Tuple<PropertyInfo, Dictionary<Type, Attribute>>(p, p.GetCustomAttributes(false).OfType<Attribute>().ToDictionary(a => a.GetType(), a => a))).ToArray();
            }

            return properties;
        }

        #region Xml Element/Attribute name conventions

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static string GetXmlElementName(Type instanceType, PropertyInfo p)
        {
            return SerializationExtensions.GetXmlPropertyName(instanceType.Name, p.Name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static string GetXmlAttributeName(PropertyInfo p)
        {
            return SerializationExtensions.GetValidXName(p.Name);
        }

        #endregion
    }
}
