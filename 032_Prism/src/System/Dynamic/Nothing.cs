using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;

namespace System.Dynamic
{
    /// <summary>
    /// A singleton class which represents a "void/nothing/empty" value, and can be used to replace <c>null</c> references.
    /// </summary>
    public static class Nothing
    {
        private static readonly object Singleton;

        /// <summary>
        /// Gets the singleton <c>Nothing</c> instance.
        /// </summary>
        public static object Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Singleton;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Nothing()
        {
            // Built once in the static constructor and kept in a readonly field, so every read of
            // Instance returns the same object and callers can compare against it by reference.
            Singleton = new dobject(new IBehavior[] { new VoidBehavior() });
        }
    }
}
