/*
 * Hands each calling thread its own PrismEntities context from a pool keyed by Thread, creating
 * one with lazy loading on the first request and reusing it afterwards. A repeating timer on the
 * thread-pool scheduler runs OnCleanUp every half of the 60-second cleanup interval. Cleanup works
 * in two phases: entries idle longer than the interval are marked and removed from the dictionary,
 * and their contexts are disposed only on the following tick. Dispose releases every pooled
 * context and stops the timer under a lock.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using ValvaRo.Configuration;
using System.Threading;
using System.Concurrency;

namespace ValvaRo
{
    public class MaestroObjectContextManager : ObjectContextManager<PrismEntities>
    {
        private readonly Pool _pool = new Pool();

        public MaestroObjectContextManager()
        {
        }

        public override PrismEntities ObjectContext
        {
            get
            {
                return _pool.Get();
            }
        }

        /// <summary>
        /// Context pooling per thread, and also disposal to free memory.
        /// </summary>
        internal class Pool
        {
            internal class Item
            {
                internal Boolean MarkedForDeletion { get; set; }
                internal Thread Thread { get; set; }
                internal PrismEntities Entities { get; set; }
                internal DateTime LastUsed { get; set; }
            }

            private Item[] _requestForRemoval;
            private readonly ConcurrentDictionary<Thread, Item> _pool = new ConcurrentDictionary<Thread, Item>();
            private TimeSpan _cleanupInterval = TimeSpan.FromSeconds(60);

            internal Pool()
            {
                // The timer fires once after 30 s (60 / 2) and Repeat resubscribes, so cleanup
                // recurs about every 30 s; an entry last used at 10:00:00 is marked on the first
                // tick after 10:01:00 and disposed one tick later.
                _observable = Observable.
                              Timer(TimeSpan.FromSeconds(_cleanupInterval.TotalSeconds / 2.0), System.Concurrency.Scheduler.ThreadPool).
                              Repeat().
                              ObserveOn(System.Concurrency.Scheduler.ThreadPool).
                              SubscribeOn(System.Concurrency.Scheduler.ThreadPool).
                              Subscribe(l => OnCleanUp());
            }

            /// <summary>
            /// Dispose items slated for removal
            /// </summary>
            private void OnCleanUp()
            {
                //	Dispose items marked for deletion in the previous run.
                if (_requestForRemoval != null && _requestForRemoval.Length > 0)
                {
                    foreach (Item item in _requestForRemoval)
                    {
                        // These items were marked and unpooled on the previous tick, so no later
                        // Get call can still be handed them from the dictionary.
                        item.Entities.Dispose();
                    }

                    _requestForRemoval = null;
                }

                // Selects entries idle longer than the interval, for example LastUsed 10:00:00
                // checked at 10:01:05 gives 65 s > 60 s; the array is kept until the next tick for
                // disposal.
                _requestForRemoval = _pool.Values.Where(item => DateTime.Now.Subtract(item.LastUsed) > _cleanupInterval).ToArray();

                if (_requestForRemoval.Length > 0)
                {
                    foreach (Item item in _requestForRemoval)
                    {
                        item.MarkedForDeletion = true;
                        // Once removed, the next Get on that thread misses the lookup and builds a
                        // fresh context.
                        _pool.TryRemove(item.Thread, out _);
                    }
                }
            }

            /// <summary>
            /// Get PrismEntities of calling thread, if exists else create a new
            /// </summary>
            public PrismEntities Get()
            {
                // A missing entry or one flagged for deletion both lead to a new context, so a
                // context waiting for disposal is not handed out again.
                if (_pool.TryGetValue(Thread.CurrentThread, out Item wrapper) == false || (wrapper != null && wrapper.MarkedForDeletion))
                {
                    wrapper = new Item
                    {
                        Thread = Thread.CurrentThread,
                        Entities = new PrismEntities(Configuration.ConfigHelper.ConnectionString)
                    };

                    wrapper.Entities.ContextOptions.LazyLoadingEnabled = true;

                    // The indexer overwrites any stale entry for this thread instead of failing on
                    // an existing key.
                    _pool[Thread.CurrentThread] = wrapper;
                }

                // Refreshing the timestamp on every call keeps an active thread's context out of
                // the idle sweep.
                wrapper.LastUsed = DateTime.Now;
                return wrapper.Entities;
            }

            public void Dispose()
            {
                lock (_syncroot)
                {
                    // Takes a snapshot so contexts can be disposed while the dictionary is then
                    // cleared.
                    var items = _pool.ToArray();

                    foreach (var item in items)
                    {
                        item.Value.Entities.Dispose();
                    }

                    _pool.Clear();

                    // Stops the repeating cleanup; nulling the field lets a second Dispose call
                    // skip this step.
                    _observable?.Dispose();
                    _observable = null;
                }
            }

            private object _syncroot = new object();
            private IDisposable _observable = null;
        }
    }
}
