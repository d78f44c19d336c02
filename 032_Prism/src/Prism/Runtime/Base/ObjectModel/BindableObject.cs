/*
 * Gives derived objects property change notification: a setter helper stores a new value only when
 * it differs from the old one, then raises PropertyChanged for one or several names. Event
 * argument objects are cached per property name in static dictionaries shared by every instance,
 * so repeated notifications reuse one instance. Subscriber lists live in WeakEvent wrappers that
 * are created on the first subscription and dropped when the last handler leaves, and each raise
 * path does nothing while no list exists. The Safe variants raise directly when the current thread
 * may access the object, and otherwise marshal the raise synchronously through the inherited
 * synchronization context.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;

namespace Prism.Runtime.Base.ObjectModel
{
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    [Serializable]
    public abstract partial class BindableObject : ThreadAwareObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Keyed by property name and shared by all BindableObject instances; the shown code never
        /// removes entries, so one args object per distinct name stays cached.
        /// </summary>
        private static readonly ConcurrentDictionary<string, PropertyChangedEventArgs> _eventArgCache;
        private static readonly ConcurrentDictionary<string, PropertyChangingEventArgs> _propertyChangingEventArgCache;
        /// <summary>
        /// Serializes lookup and insertion in both Get...EventArgs methods so that each name maps
        /// to exactly one args instance.
        /// </summary>
        private static readonly object _synclock;

        /// <summary>
        /// Null until the first PropertyChanged subscriber arrives, and reset to null when the last
        /// one is removed.
        /// </summary>
        private WeakEvent<PropertyChangedEventArgs> propertyChangedEvent;
        private WeakEvent<PropertyChangingEventArgs> propertyChangingEvent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static BindableObject()
        {
            _synclock = new object();
            _eventArgCache = new ConcurrentDictionary<string, PropertyChangedEventArgs>();
            _propertyChangingEventArgCache = new ConcurrentDictionary<string, PropertyChangingEventArgs>();
        }

        /// <summary>
        /// No owning thread (ThreadContextType.None, the default).
        /// </summary>
        protected BindableObject() : this(ThreadContextType.None)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected BindableObject(ThreadContextType threadContextType) : base(threadContextType)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected BindableObject(BindableObject parent) : base(parent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected BindableObject(SynchronizationContext threadContext, Thread thread) : base(threadContext, thread)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PropertyChangedEventArgs GetPropertyChangedEventArgs(string propertyName)
        {
            // Null and empty names are rejected, but a caller going through RaisePropertyChanged
            // only reaches this check when at least one subscriber exists, because the raise
            // returns before fetching args otherwise.
            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("propertyName cannot be null or empty.");
            }

            PropertyChangedEventArgs args;
            // The lock makes the TryGetValue and GetOrAdd pair atomic. GetOrAdd's return value is
            // ignored, so without the lock two racing threads could each return their own new args
            // while only one of them is stored.
            lock (_synclock)
            {
                if (!_eventArgCache.TryGetValue(propertyName, out args))
                {
                    _eventArgCache.GetOrAdd(propertyName, args = new PropertyChangedEventArgs(propertyName));
                }
            }

            return args;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PropertyChangingEventArgs GetPropertyChangingEventArgs(string propertyName)
        {
            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("propertyName cannot be null or empty.");
            }

            PropertyChangingEventArgs args;
            // Same cache pattern as GetPropertyChangedEventArgs, applied to the PropertyChanging
            // cache.
            lock (_synclock)
            {
                if (!_propertyChangingEventArgCache.TryGetValue(propertyName, out args))
                {
                    _propertyChangingEventArgCache.GetOrAdd(propertyName, args = new PropertyChangingEventArgs(propertyName));
                }
            }
            return args;
        }

        /// <summary>
        /// Returns false and leaves the field untouched when both values are null or when either
        /// side's Equals reports them equal; otherwise it assigns and returns true. Example: with
        /// field null and value "a", the first two checks are skipped, "a".Equals(null) is false,
        /// so the field becomes "a" and the result is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool UpdateOnChange<T>(ref T field, T value)
        {
            if (field == null && value == null)
            {
                return false;
            }

            if (field != null && field.Equals(value))
            {
                return false;
            }

            // Checked from the value side as well; when the field is null and the value is not,
            // this is the only equality test that runs.
            if (value != null && value.Equals(field))
            {
                return false;
            }

            field = value;
            return true;
        }

        /// <summary>
        /// Hook for subclasses, called after each PropertyChanged raise; it is not called when the
        /// event has no subscribers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void AfterPropertyChanged(string propertyName)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaisePropertyChangedSafe(string propertyName)
        {
            // With nobody listening, the thread check and the marshalling are skipped entirely.
            if ((propertyChangedEvent == null) || propertyChangedEvent.IsEmpty)
            {
                return;
            }

            if (CheckThreadAccess())
            {
                RaisePropertyChanged(propertyName);
                return;
            }

            // Send blocks until the callback has run on the owning context, so the event has been
            // raised by the time this method returns; the name travels as the state argument.
            SynchronizationContext.Send(o => RaisePropertyChanged((string)o), propertyName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaisePropertyChanged(Expression<Func<object>> expression)
        {
            // Resolves a name from the expression and raises for it on the calling thread, without
            // the thread check the Safe variants make.
            RaisePropertyChanged(Tools.Properties.GetPropertyName(expression));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaisePropertyChanged(string propertyName)
        {
            if ((propertyChangedEvent == null) || propertyChangedEvent.IsEmpty)
            {
                return;
            }

            // Handlers receive the shared cached args instance, so every notification for this
            // name carries the same object.
            propertyChangedEvent.Raise(this, GetPropertyChangedEventArgs(propertyName));

            // Runs only after the subscribers have been raised.
            AfterPropertyChanged(propertyName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaisePropertiesChanged(IEnumerable<string> propertyNames)
        {
            if (propertyNames == null)
            {
                return;
            }
            // Each name goes through RaisePropertyChanged, so AfterPropertyChanged runs once per
            // name, in enumeration order.
            propertyNames.ForEach(p => RaisePropertyChanged(p));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaisePropertiesChangedSafe(IEnumerable<string> propertyNames)
        {
            // A null sequence and the no-subscriber case both return before any thread check.
            if ((propertyNames == null) || (propertyChangedEvent == null) || propertyChangedEvent.IsEmpty)
            {
                return;
            }

            if (CheckThreadAccess())
            {
                RaisePropertiesChanged(propertyNames);
                return;
            }

            // The whole sequence is marshalled in one Send call rather than one call per name.
            SynchronizationContext.Send(o => RaisePropertiesChanged((IEnumerable<string>)o), propertyNames);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaisePropertyChangingSafe(string propertyName)
        {
            if ((propertyChangingEvent == null) || propertyChangingEvent.IsEmpty)
            {
                return;
            }

            if (CheckThreadAccess())
            {
                RaisePropertyChanging(propertyName);
                return;
            }

            SynchronizationContext.Send(o => RaisePropertyChanging((string)o), propertyName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaisePropertyChanging(string propertyName)
        {
            if ((propertyChangingEvent == null) || propertyChangingEvent.IsEmpty)
            {
                return;
            }
            propertyChangingEvent.Raise(this, GetPropertyChangingEventArgs(propertyName));
        }

        /// <summary>
        /// Setter helper: CallerMemberName fills dpName with the calling property's name, so a
        /// setter can simply pass its field and value. Returns true only when the value was stored,
        /// then raises through RaisePropertyChangedSafe. PropertyChanging is not raised by either
        /// overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool UpdateOnChangeAndRaise<T>(ref T field, T value, [CallerMemberName] string dpName = null)
        {
            if (!UpdateOnChange(ref field, value))
            {
                return false;
            }

            RaisePropertyChangedSafe(dpName);
            return true;
        }

        /// <summary>
        /// For a property whose change affects several names: every name in dpNames is raised after
        /// the store, and a null dpNames stores the value without raising.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool UpdateOnChangeAndRaise<T>(ref T field, T value, IEnumerable<string> dpNames)
        {
            if (!UpdateOnChange(ref field, value))
            {
                return false;
            }

            RaisePropertiesChangedSafe(dpNames);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                if (this.propertyChangedEvent == null)
                {
                    // Created lazily, so objects without listeners carry no subscriber list.
                    this.propertyChangedEvent = new WeakEvent<PropertyChangedEventArgs>( string.Intern("PropertyChanged"));
                }
                this.propertyChangedEvent.Add(value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                if (this.propertyChangedEvent == null)
                {
                    return;
                }
                this.propertyChangedEvent.Remove(value);
                if (this.propertyChangedEvent.IsEmpty)
                {
                    // Dropping the empty list restores the null state that every raise method
                    // tests first.
                    this.propertyChangedEvent = null;
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                if (this.propertyChangingEvent == null)
                {
                    // Same lazy creation as PropertyChanged, here for the changing event.
                    this.propertyChangingEvent = new WeakEvent<PropertyChangingEventArgs>(string.Intern("propertyChanging"));
                }
                this.propertyChangingEvent.Add(value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                if (this.propertyChangingEvent == null)
                {
                    return;
                }
                this.propertyChangingEvent.Remove(value);
                if (this.propertyChangingEvent.IsEmpty)
                {
                    this.propertyChangingEvent = null;
                }
            }
        }
    }
}
