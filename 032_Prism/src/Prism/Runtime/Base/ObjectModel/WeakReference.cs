using System.Reflection;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.ObjectModel {
    /// <summary>
    /// Provides a strongly-typed wrapper around <see cref="System.WeakReference"/>.
    /// References to objects stored using this class can still be garbage
    /// collected; that is to say, this class does not prevent GC.
    /// </summary>
    /// <typeparam name="T">Represents the type of the target object.</typeparam>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class WeakReference<T> {
        // Fields
        private System.WeakReference _weakRef;

        // Constructors
        /// <summary>
        /// Initializes a new instance of the WeakReference class, referencing
        /// the specified object.
        /// </summary>
        /// <param name="target">An object to track.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WeakReference(T target) : this((System.Object)target, false) {}

        /// <summary>
        /// Initializes a new instance of the WeakReference class, referencing
        /// the specified object and using the specified resurrection tracking.
        /// </summary>
        /// <param name="target">An object to track.</param>
        /// <param name="trackResurrection">Indicates when to stop tracking the
        /// object, when it is associated to a System.WeakReference instance.
        /// If true, the object is tracked after finalization; if false, the
        /// object is only tracked until finalization.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WeakReference(System.Object target, System.Boolean trackResurrection) {
            // Only the wrapped System.WeakReference holds the object, so wrapping never keeps it
            // from being collected. The one-argument constructor passes false, so tracking ends at
            // finalization.
            _weakRef = new System.WeakReference(target, trackResurrection);
        }

        // Properties
        /// <summary>
        /// Gets a value indicating whether the object referenced by the
        /// current WeakReference object has been garbage collected.
        /// </summary>
        /// <value>This property is true if the object referenced by the
        /// current WeakReference object has not been garbage collected and
        /// it can be accessed; otherwise, this property is false.</value>
        public System.Boolean IsAlive {
            // A true result can be stale by the next statement, because a collection may run in
            // between. Read Target into a local and null-check that instead.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _weakRef.IsAlive;}
        }

        /// <summary>
        /// Gets the object (the target) referenced by the current
        /// WeakReference object.
        /// </summary>
        /// <value>Returns the object referenced by the WeakReference
        /// object.</value>
        public T Target {
            // Reads as null once the object is collected. For a value-type T the unboxing cast of
            // that null throws rather than returning default.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (T)_weakRef.Target; }
        }

        /// <summary>
        /// Gets an indication whether the object referenced by the current
        /// WeakReference object, is tracked after it is finalized.
        /// </summary>
        /// <value>This property is true if the object referenced by the
        /// current WeakReference object, is tracked after finalization; 
        /// otherwise, false.</value>
        public System.Boolean TrackResurrection {
            // Fixed at construction. Only the two-argument constructor can make it true.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _weakRef.TrackResurrection; }
        }
    } //~class
} //~ns
