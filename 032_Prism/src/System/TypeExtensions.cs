/*
 * Reflection helpers: two property filters that are cached per type, and three numeric-type checks
 * based on TypeCode. Each filter is computed once for a Type and kept in a static
 * ConcurrentDictionary. Later calls return that same array instance, so any change made to it is
 * seen by every later caller.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace System
{
    public static class TypeExtensions
    {


        #region Members: private 
        /// <summary>
        /// Two threads that miss the cache at the same time may both compute the array; the values
        /// are equal, only the instance kept differs.
        /// </summary>
        private static ConcurrentDictionary<Type, PropertyInfo[]> _writableProperties = new ConcurrentDictionary<Type, PropertyInfo[]>();
        private static ConcurrentDictionary<Type, PropertyInfo[]> _serializableProperties = new ConcurrentDictionary<Type, PropertyInfo[]>();
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PropertyInfo[] GetSerializableProperties(this Type t)
        {
            PropertyInfo[] prop = null;
            if (_serializableProperties.TryGetValue(t, out prop))
                return prop;
            else
            {
                // Keeps public instance readable properties that carry XmlAttributeAttribute,
                // including inherited attributes; the indexer below replaces a concurrently stored
                // array, while GetWritableProperties keeps the first one through TryAdd.
                prop = t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.CanRead && p.GetCustomAttributes(typeof(XmlAttributeAttribute), true).Length > 0)
                    .ToArray();



                _serializableProperties[t] = prop;
                return prop;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PropertyInfo[] GetWritableProperties(this Type t)
        {
            PropertyInfo[] prop = null;
            if (_writableProperties.TryGetValue(t, out prop))
                return prop;
            else
            {
                // GetGetMethod() and GetSetMethod() without arguments return only public
                // accessors, so a property with a private or internal setter passes CanWrite but
                // is excluded here.
                prop = t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetGetMethod() != null && p.GetSetMethod() != null)
                .ToArray();

                _writableProperties.TryAdd(t, prop);
                return prop;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInteger(this Type t)
        {
            // For an enum, Type.GetTypeCode returns its underlying integer code, so enums count as
            // integers; Nullable<int> reports Object and returns false.
            if (!t.IsValueType)
                return false;

            TypeCode tc = Type.GetTypeCode(t);
            return tc == TypeCode.Byte || tc == TypeCode.Int16 || tc == TypeCode.Int32 || tc == TypeCode.Int64 ||
                 tc == TypeCode.SByte || tc == TypeCode.UInt16 || tc == TypeCode.UInt32 || tc == TypeCode.UInt64;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsFloatingPoint(this Type t)
        {
            if (!t.IsValueType)
                return false;
            TypeCode tc = Type.GetTypeCode(t);

            // Decimal is not counted here, although IsNumeric accepts it.
            return tc == TypeCode.Single || tc == TypeCode.Double;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNumeric(this Type t)
        {
            if (!t.IsValueType)
                return false;
            TypeCode tc = Type.GetTypeCode(t);

            // Char, Boolean and DateTime fall to the default case and are not numeric.
            switch (tc)
            {
                case TypeCode.Byte:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.SByte:
                case TypeCode.Single:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64: return true;
                default: return false;
            }
        }
    }
}
