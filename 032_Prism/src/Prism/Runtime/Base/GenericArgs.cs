/*
 * Three event-argument classes that each carry one typed payload, one each for plain events, WPF
 * routed events and cancelable events. Each stores the payload once in its constructor, and the
 * private setter gives handlers read-only access to it. Inherited members such as routing, source
 * and Cancel behave as in the base classes.
 */
using System;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base
{
    /// <summary>
    /// Carries a payload of type T through an ordinary EventArgs-based event.
    /// </summary>
    public class GenericArgs<T> : EventArgs
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GenericArgs(T args)
        {
           this.Args = args;
        }

        public T Args 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.args;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.args = value;
            }
        }
        T args;
    }

    /// <summary>
    /// The routed-event variant. The constructors pass the optional routed event and source to
    /// RoutedEventArgs, so the one-argument form leaves both at their RoutedEventArgs defaults.
    /// </summary>
    public class RoutedGenericArgs<T> : System.Windows.RoutedEventArgs
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RoutedGenericArgs(T args)
        {
          this.Args = args;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RoutedGenericArgs(T args, System.Windows.RoutedEvent routedEvent) : base(routedEvent)
        {
          this.Args = args;
        }
    
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RoutedGenericArgs(T args, System.Windows.RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
          this.Args = args;
        }

        public T Args 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.args;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.args = value;
            }
        }
        T args;
    }

    /// <summary>
    /// Lets a handler veto an action through the inherited Cancel flag. The one-argument
    /// constructor starts with Cancel false, and the two-argument one starts with the value given.
    /// </summary>
    public class CancelableArgs<T> : System.ComponentModel.CancelEventArgs
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CancelableArgs(T args)
        {
           this.Args = args;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CancelableArgs(T args, bool cancel) : base(cancel)
        {
          this.Args = args;
        }

        public T Args 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.args;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.args = value;
            }
        }
        T args;
    }
}
