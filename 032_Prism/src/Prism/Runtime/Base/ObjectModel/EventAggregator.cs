/*
 * Collects event batches pushed in by an observable and forwards their EventArgs to a single
 * handler. While no handler is set, OnNext queues the arguments; assigning a non-null EventHandler
 * immediately flushes the queue to it in one call, and later batches go straight through. Handler
 * access, queue swaps and delivery all happen under one lock. C# locks are reentrant, so the
 * nested locking in IsLoaded and PushEvents from inside other locked members does not deadlock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.ObjectModel
{
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class EventAggregator<TEventArgs> : IObserver<IList<IEvent<TEventArgs>>>, IDisposable
    {
        /// <summary>
        /// Held while the handler runs, so handler code executes inside this lock.
        /// </summary>
        private object _locker;
        private IEventHandler<IEnumerable<TEventArgs>> _eventHandler;
        /// <summary>
        /// Holds arguments that arrived while no handler was set; on each flush it is replaced with
        /// a new queue rather than cleared.
        /// </summary>
        private ConcurrentQueue<TEventArgs> _eventQueue;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public EventAggregator()
        {
            _locker = new object();
            _eventQueue = new ConcurrentQueue<TEventArgs>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DequeuePendingEvents()
        {
            TEventArgs[] queuedEvents;
            lock (_locker)
            {
                if (!IsLoaded)
                {
                    return;
                }
                // The copy and the reset happen under the lock, so an OnNext call cannot enqueue
                // between them and have its arguments discarded.
                queuedEvents = _eventQueue.ToArray();
                _eventQueue = new ConcurrentQueue<TEventArgs>();
                PushEvents(queuedEvents);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PushEvents(IEnumerable<TEventArgs> events)
        {
            lock (_locker)
            {
                if (!IsLoaded)
                {
                    return;
                }
                // The handler receives this aggregator as sender and the whole batch in a single
                // call.
                _eventHandler.HandleEvent(this, events);
            }
        }

        /// <summary>
        /// True exactly when a handler is assigned.
        /// </summary>
        public bool IsLoaded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (_locker)
                {
                    return (_eventHandler != null);
                }
            }
        }

        public bool HasPendingEvents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return !_eventQueue.IsEmpty; }
        }

        public IEventHandler<IEnumerable<TEventArgs>> EventHandler
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (_locker)
                {
                    return _eventHandler;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                lock (_locker)
                {
                    _eventHandler = value;
                    if (_eventHandler != null)
                    {
                        // Setting a handler delivers anything queued before it; setting null only
                        // stops delivery, and later batches queue again.
                        TryPush();
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryPush()
        {
            // Returns false when nothing is queued. True means a flush was attempted, even if the
            // handler was cleared meanwhile and DequeuePendingEvents returned early.
            if (!HasPendingEvents)
            {
                return false;
            }
            DequeuePendingEvents();
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnCompleted()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnError(Exception exception)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnNext(IList<IEvent<TEventArgs>> l)
        {
            lock (_locker)
            {
                // Empty batches are ignored.
                if (l.Count == 0)
                {
                    return;
                }

                if (this.IsLoaded)
                {
                    // Select is lazy: each EventArgs is read only as the handler enumerates the
                    // batch.
                    this.PushEvents(l.Select( e => e.EventArgs ));
                    return;
                }
                // With no handler, arguments are queued in list order until the next flush.
                foreach (var e in l)
                {
                    _eventQueue.Enqueue(e.EventArgs);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            _eventHandler = null;
            _eventQueue = null;
        }

    }
}
