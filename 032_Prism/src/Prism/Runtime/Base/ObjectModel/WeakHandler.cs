using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Base.ObjectModel {
    /// <summary>
    /// Provides a weak reference resolution for WPF event, particularly ones that pass an
    /// arguments class as their second parameter. Use this class to provide event handling listeners
    /// to callbacks of your choosing and un-subscribe from those events without the event
    /// leaking references or blocking garbage collection for your classes.
    /// </summary>
    /// <typeparam name="Args">The argument class type that is being passed as the second
    /// parameter in the standard WPF event setup (<see cref="EventHandler{T}"/>).</typeparam>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class WeakHandler<Args> where Args : EventArgs {
        // Fields
        private Boolean _isStatic;
        /// <summary>
        /// Holds the listener instance weakly, since a stored delegate would keep it strongly
        /// reachable.
        /// </summary>
        private System.WeakReference _weakRef;
        /// <summary>
        /// Only the MethodInfo is kept, which carries no instance.
        /// </summary>
        private MethodInfo _method;
        /// <summary>
        /// The event source holds this proxy strongly, and the proxy reaches the listener only
        /// weakly. It is cached, so every conversion returns the same delegate and += and -= match.
        /// </summary>
        private EventHandler<Args> _handler;

        // Constructors
        /// <summary>
        /// Initializes a new instance of the WeakHandler class.
        /// </summary>
        /// <param name="handler">Represents the delegate to invoke 
        /// when the event is raised.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WeakHandler(EventHandler<Args> handler) {
            // Null is rejected up front; the method and target reads below would otherwise throw.
            PrismNullArgumentException.VerifyNotNull(handler, "handler");

            // A static method has no target, so nothing can be collected and the handler counts as
            // always alive.
            if (handler.Method.IsStatic)
                _isStatic = true;
            else
                _weakRef = new System.WeakReference(handler.Target, false);
            _method = handler.Method;
            // Bound to this instance, so the event keeps the WeakHandler, not the listener.
            _handler = this.HandleEvent;
        }

        // Operators
        /// <summary>
        /// Converts a WeakHandler : EventArgs instance to an EventHandler : EventArgs instance
        /// for easy WPF assignment without direct reference assignment. The EventHandler
        /// assigned is an internal proxy method inside of WeakHandler and it will utilize
        /// the provided callback passed to the <see cref="WeakHandler{Args}"/> constructor.
        /// </summary>
        /// <param name="weakHandler">The instance of weak-reference WeakHandler instance.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator EventHandler<Args>(WeakHandler<Args> weakHandler) {
            // Null converts to null, and adding null to an event changes nothing.
            if (weakHandler == null)
                return null;
            return weakHandler._handler;
        }

        // Properties
        /// <summary>
        /// Gets a boolean value if the weak-reference is still alive and is reachable.
        /// </summary>
        /// <value>This property is true if the object referenced by the
        /// current WeakReference object has not been garbage collected and
        /// it can be accessed; otherwise, this property is false.</value>
        private Boolean IsAlive { 
            // _weakRef is null for static handlers, so the static flag must short-circuit first.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isStatic || _weakRef.IsAlive; } 
        }

        /// <summary>
        /// Gets the current instance of the weak handler's handler,
        /// always returns null if the assigned handler is a static method.
        /// </summary>
        /// <value>Instance type object if the property is not static.</value>
        private Object Instance {
            // Static methods are invoked with a null instance.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (_isStatic) ? null : _weakRef.Target; }
        }


        // Private Methods
        /// <summary>
        /// Handles the internal event proxy that all <see cref="EventHandler{T}.Invoke"/>
        /// calls are entering through. The method will check for the existence of the
        /// provided callback and target (if NON static), and, if alive, submits and invokes
        /// the true reflective method of the <see cref="EventHandler{T}"/> that was
        /// intended by the consumer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleEvent(Object sender, Args e) {
            // After the listener is collected, events are dropped silently. The proxy stays
            // subscribed until removed.
            if (!IsAlive)
                return;
            // Exceptions from the listener arrive wrapped in TargetInvocationException.
            _method.Invoke(Instance, new Object[] { sender, e });
        }
    } //~class
} //~ns
