/*
 * Keeps a process-wide registry from each type's ToString name to its Type, filled by RegisterType
 * and read by IsRegistered and GetType. Null or empty names give false or null instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using Prism.Runtime.Base.Exceptions;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base
{   
    public static class Types
    {
        static Dictionary<string, Type> _types;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Types() {
            _types= new Dictionary<string, Type>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterType(Type type)
        {
            PrismNullArgumentException.VerifyNotNull(type, "type");
            // Generic types include their arguments in the key, e.g. List<int> is stored as
            // System.Collections.Generic.List`1[System.Int32]; registering the same name again
            // replaces the entry.
            _types[type.ToString()] = type;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRegistered(string typename)
        {
            if (string.IsNullOrEmpty(typename))
                return false;

            return _types.ContainsKey(typename);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Type GetType(string typename)
        {
            if (string.IsNullOrEmpty(typename))
                return null;

            Type type_;
            _types.TryGetValue(typename, out type_);

            return type_;
        }
    }
}
