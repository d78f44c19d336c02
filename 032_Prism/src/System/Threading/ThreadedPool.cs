using System;
using System.Concurrency;
using System.Collections.Concurrent;
using System.Linq;
using Prism.Runtime.Base.Exceptions;

namespace System.Threading
{
    /// <summary>
    /// Manages ojbects in pool that are each thread specific.
    /// Objects that are not used for a specific amount of time will be released.
    /// </summary>
    public class ThreadedPool : IDisposable
    {
        #region internal classes
        /// <summary>
        /// One entry per thread. MarkedForDeletion lets Get notice an entry that cleanup has
        /// already picked.
        /// </summary>
        internal class PoolItem
        {
            internal bool MarkedForDeletion { get; set; }
            internal Thread Thread { get; set; }
            internal object Object { get; set; }
            internal DateTime LastUsed { get; set; }
        }
        #endregion
        private ConcurrentDictionary<Thread, PoolItem> _pool;
        /// <summary>
        /// Items taken out of the pool on the previous cleanup pass. They are disposed on the next
        /// pass.
        /// </summary>
        private PoolItem[] _requestForRemoval;
        private Func<object> _createItemDelegate;
        private TimeSpan _cleanupInterval;
        private IDisposable _observable;

        private object _syncroot;

        /// <summary>
        /// Creates a new threaded pool
        /// </summary>
        /// <param name="createItemDelegate">the delegate that creates a new instance for a specific obejct instance. Is called for the first time threat is using the pool</param>
        /// <param name="cleanupinterval">the time interval that determines which instance of specific threads in the pool are to be removed from the pool</param>
        public ThreadedPool(Func<object> createItemDelegate, TimeSpan cleanupinterval)
        {
            _pool = new ConcurrentDictionary<Thread, PoolItem>();
            _syncroot = new object();

            PrismNullArgumentException.VerifyNotNull(createItemDelegate, "createItemDelegate");
            _createItemDelegate = createItemDelegate;
            _cleanupInterval = cleanupinterval;

            // The timer fires every half interval, so an item idle longer than the interval is
            // removed within half an interval and disposed one tick later. For example, with 60 s
            // the ticks come every 30 s, removal happens by about 90 s idle, and disposal at most
            // 30 s after that.
            _observable = Observable
                .Repeat(Observable.Timer(TimeSpan.FromSeconds(cleanupinterval.TotalSeconds / 2), Scheduler.ThreadPool)) // cleanup interval
                .ObserveOn(Scheduler.ThreadPool)
                .SubscribeOn(Scheduler.ThreadPool)
                .Subscribe(l => OnCleanUp());
        }

        /// <summary>
        /// Gets the object for the calling threat from the pool.
        /// </summary>
        /// <returns></returns>
        public object Get()
        {
            PoolItem p;
            // A missing or marked entry gets a new object from the delegate. The first call on
            // each thread always creates one.
            if (!_pool.TryGetValue(Thread.CurrentThread, out p)
                || (p != null && p.MarkedForDeletion))
            {
                p = new PoolItem();
                p.Thread = Thread.CurrentThread;
                p.Object = _createItemDelegate.Invoke();
                _pool[Thread.CurrentThread] = p;
            }
            // Refreshing the timestamp on every Get keeps the object alive as long as its thread
            // keeps using it.
            p.LastUsed = DateTime.Now;
            return p.Object;
        }

        /// <summary>
        /// Cleans up the pool after items that have passed the defined timeout as defined by cleanup interval.
        /// </summary>
        private void OnCleanUp()
        {
            lock (_syncroot)
            {
                if (_pool == null) return;
                // check if we have items for deletion
                if (_requestForRemoval != null && _requestForRemoval.Length > 0)
                {
                    // Disposal is deferred to the next tick to give a thread still holding the object
                    // time to finish with it.
                    foreach(var rm in _requestForRemoval)
                        TryDispose(rm);
                    
                    _requestForRemoval = null;
                }

                // select items for deletion
                _requestForRemoval = _pool.Values.Where(item => DateTime.Now.Subtract(item.LastUsed) > _cleanupInterval).ToArray();

                // mark items that they are up for deletion. we won't do it right away because we can't be sure there isn't something unfinished.
                foreach (var item in _requestForRemoval)
                {
                    // The item is marked and removed together, so a later Get on that thread builds a
                    // new object instead of reusing the old one.
                    item.MarkedForDeletion = true;
                    PoolItem removed;
                    _pool.TryRemove(item.Thread, out removed);
                }
            }
        }

        private void TryDispose(PoolItem item)
        {
            var disposable = item.Object as IDisposable;
            if (disposable != null) disposable.Dispose();
        }

        /// <summary>
        /// Disposes the threaded pool and all its items.
        /// </summary>
        public void Dispose()
        {
            lock (_syncroot)
            {
                // The pool is copied before disposal so that enumeration is not affected by
                // concurrent changes.
                var copy = _pool.ToArray();
                foreach (var item in copy)
                {
                    TryDispose(item.Value);
                }
                if (_requestForRemoval != null)
                {
                    foreach (var rm in _requestForRemoval)
                        TryDispose(rm);
                    _requestForRemoval = null;
                }
                // After this point Get fails, because the pool no longer exists.
                _pool = null;

                if (_observable != null)
                {
                    _observable.Dispose();
                    _observable = null;
                }
            }
        }
   }
}
