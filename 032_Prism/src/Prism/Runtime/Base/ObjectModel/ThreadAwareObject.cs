/*
 * Base class that records an owning thread and its SynchronizationContext and lets callers run
 * delegates on that thread. Ownership is taken from the current thread, copied from a parent
 * object or given explicitly, and SetOwningThread can change it later. Invoke calls the delegate
 * directly when the caller already has access; otherwise it sends the delegate through the stored
 * context with Send, which blocks until it has run.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Prism.Runtime.Base.ObjectModel
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
    public abstract class ThreadAwareObject
    {
        private Thread _thread;
        private SynchronizationContext _synchronizationContext;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ThreadAwareObject(ThreadContextType threadContextType)
        {
            SetOwningThread(threadContextType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ThreadAwareObject(ThreadAwareObject parent)
        {
            SetOwningThread(parent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ThreadAwareObject(
            SynchronizationContext threadContext,
            Thread thread)
        {
            SetOwningThread(thread, threadContext);
        }

        public virtual Thread Thread
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _thread; }
        }

        public virtual SynchronizationContext SynchronizationContext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _synchronizationContext; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool CheckThreadAccess()
        {
            // Any thread gets access when no owner or no context is recorded, since there is
            // nothing to marshal to; only when both are set is the caller compared with the owner.
            return
                _thread == null || _synchronizationContext == null
                || _thread == Thread.CurrentThread;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetOwningThread(ThreadContextType threadContextType)
        {
            if (threadContextType == ThreadContextType.Current)
            {
                _thread = Thread.CurrentThread;
                // SynchronizationContext.Current is null on a thread that has none installed,
                // which leaves CheckThreadAccess always true.
                _synchronizationContext = SynchronizationContext.Current;
            }
            else
            {
                _thread = null;
                _synchronizationContext = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetOwningThread(ThreadAwareObject parent)
        {
            if (parent == null)
            {
                _thread = null;
                _synchronizationContext = null;
            }
            else
            {
                // Copying the parent's fields, not its virtual properties, ties the child to the
                // same owner even if a subclass overrides those properties.
                _thread = parent._thread;
                _synchronizationContext = parent._synchronizationContext;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetOwningThread(Thread thread, SynchronizationContext context)
        {
            _thread = thread;
            _synchronizationContext = context;
        }

        public bool InvokeRequired
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return !CheckThreadAccess(); }
        }

        /// <summary>
        /// Invoke same-thread control method
        /// </summary>
        /// <param name="method">Symbolic method to invoke</param>
        /// <returns>method return value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Invoke(Delegate method)
        {
            if (CheckThreadAccess())
            {
                return method.DynamicInvoke();
            }

            object result = null;

            // Send blocks until the delegate has run on the owner's context, and the lambda writes
            // result back through the closure. Exceptions from DynamicInvoke arrive wrapped in
            // TargetInvocationException.
            SynchronizationContext.Send(
                o => result = ((Delegate) o).DynamicInvoke(), method);

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Invoke(Delegate method, params object[] args)
        {
            if (CheckThreadAccess())
            {
                return method.DynamicInvoke(args);
            }

            object result = null;

            // Send takes a single state object, so the delegate and its arguments travel together
            // in a Tuple.
            SynchronizationContext.Send(
                o => result = ((Tuple<Delegate, object[]>) o).Item1.DynamicInvoke(
                    ((Tuple<Delegate, object[]>) o).Item2),
                new Tuple<Delegate, object[]>(method, args));

            return result;
        }

    }
}
