using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;

namespace Prism.Runtime.Base.ObjectModel {
    /// <summary>
    /// Provides a object which intercepts the <see cref="INotifyPropertyChanged.PropertyChanged"/>
    /// events that are fired from the source instance and relays them to appropriate handler
    /// methods which are registered for property keys passed in from the <see cref="INotifyPropertyChanged.PropertyChanged"/>
    /// event. This class allows more than one handler to be registered for an object instance that implements
    /// the <see cref="INotifyPropertyChanged"/> interface, and the observer can be initialized in
    /// any order without issue.
    /// 
    /// Uses the handler method references directly and invokes their delegate directly, instead of using
    /// reflection. No type safety checks are performed, handler method must have parameters that support
    /// the types that are being passed in.
    /// </summary>
    public class InstanceObserver<TPropertySource> : IWeakEventListener where TPropertySource : INotifyPropertyChanged {
        // Field
        private Dictionary<String,System.Action<TPropertySource>> _propertyNameToHandlerMap;
        /// <summary>
        /// The source is held weakly, so observing never keeps it alive.
        /// PropertyChangedEventManager holds this listener weakly too, so the owner must keep the
        /// observer referenced or handlers stop after a collection.
        /// </summary>
        private System.WeakReference _propertySourceRef;

        // Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="InstanceObserver{TPropertySource}"/> class.
        /// </summary>
        /// <param name="propertySource">The source object whose property changes
        /// are observed.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InstanceObserver(TPropertySource propertySource) {
            PrismNullArgumentException.VerifyNotNull(propertySource, "propertySource");
            // No resurrection tracking, so the source reads as gone from finalization on.
            _propertySourceRef = new System.WeakReference(propertySource, false);
            // One handler per property name, held strongly. A handler capturing the source keeps
            // it alive while this observer lives.
            _propertyNameToHandlerMap = new Dictionary<String,Action<TPropertySource>>();
        }

        // Public Methods
        /// <summary>
        /// Registers a handler for a given property name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterHandler(Expression<Func<Object>> expression, Action<TPropertySource> handler) {
            RegisterHandler(Tools.Properties.GetPropertyName(expression), handler);
        }

        /// <summary>
        /// Registers a handler for a given property name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterHandler(String propertyName, Action<TPropertySource> handler) {
            PrismNullArgumentException.VerifyNotNull(handler, "handler");
            // Null or empty names are rejected here, so they never become keys.
            PrismNullArgumentException.VerifyNotNullOrEmpty(propertyName, "propertyName");

            var propertySource = GetPropertySource();
            // A collected source makes registration a silent no-op.
            if (propertySource != null) {
                // Registering the same name again replaces its handler.
                Boolean isNewName = !_propertyNameToHandlerMap.ContainsKey(propertyName);
                _propertyNameToHandlerMap[propertyName] = handler;
                if (isNewName)
                    PropertyChangedEventManager.AddListener(propertySource, this, propertyName);
            }
        }

        /// <summary>
        /// Unregisters the handler for a given property name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnregisterHandler(Expression<Func<Object>> expression) {
            UnregisterHandler(Tools.Properties.GetPropertyName(expression));
        }

        /// <summary>
        /// Unregisters the handler for a given property name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnregisterHandler(String propertyName) {
            PrismNullArgumentException.VerifyNotNullOrEmpty(propertyName, "propertyName");

            var propertySource = GetPropertySource();
            // Unregistering an unknown name, or after the source is gone, does nothing.
            if (propertySource != null && _propertyNameToHandlerMap.ContainsKey(propertyName)) {
                _propertyNameToHandlerMap.Remove(propertyName);
                PropertyChangedEventManager.RemoveListener(propertySource, this, propertyName);
            }
        }

        // Private Methods
        /// <summary>
        /// Gets the latest and active type of the <see cref="INotifyPropertyChanged"/>
        /// object that is being watched by this <see cref="InstanceObserver{TPropertySource}"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TPropertySource GetPropertySource() {
            try {
                // A collected source reads as null. The catch turns a failed cast, such as
                // unboxing null for a value type, into default, which callers treat as no source.
                return (TPropertySource)_propertySourceRef.Target;
            } catch {
                return default(TPropertySource);
            }
        }

        // IWeakEventListener Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        Boolean IWeakEventListener.ReceiveWeakEvent(Type managerType, Object sender, EventArgs e) {
            if (managerType == typeof(PropertyChangedEventManager)) {
                String propertyName = ((PropertyChangedEventArgs)e).PropertyName;
                // The manager passes the observed source as sender.
                TPropertySource source = (TPropertySource)sender;

                // If a property name is invalid, assume all handlers are listening to named changes
                if (String.IsNullOrEmpty(propertyName)) {
                    // ToArray snapshots the handlers, so a handler that registers or unregisters
                    // cannot break the enumeration.
                    foreach (Action<TPropertySource> handler in _propertyNameToHandlerMap.Values.ToArray())
                        handler(source);
                    // Reported as handled even when no handlers are registered.
                    return true;
                }
                // Otherwise we must find the handler for the change specifically
                else {
                    Action<TPropertySource> handler;
                    // An unregistered name falls through and returns false.
                    if (_propertyNameToHandlerMap.TryGetValue(propertyName, out handler)) {
                        handler(source);
                        return true;
                    }
                }
            }
            return false;
        }
    } //~class
} //~ns
