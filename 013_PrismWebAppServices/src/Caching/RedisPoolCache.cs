/*
 * Extends RedisCache so each thread keeps its own RedisStorage connection instead of opening one
 * per call. A thread-pool timer set up through CleanupInterval runs OnCleanUp, which drops
 * connections idle longer than the interval from the pool and disposes them one tick later.
 * Dispose stops the timer and disposes every pooled connection.
 */
using System;
using System.ComponentModel;
using System.Web.Configuration;
using System.Concurrency;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using System.Xml.Serialization;
using LanveRel;
using ValvaRo.Storage;
using ValvaRo.Storage.Redis;
using System.Linq;

namespace Prism.Web.AppServices.Caching
{
    public class RedisPoolCache : RedisCache
    {
        /// <summary>
        /// Items dropped from the pool on the previous cleanup tick; their storage is disposed on
        /// the next tick.
        /// </summary>
        private RedisPoolItem[] _requestForRemoval;
        private TimeSpan _cleanupInterval;
        private IDisposable _observable;
        private readonly ConcurrentDictionary<Thread, RedisPoolItem> _pool = new ConcurrentDictionary<Thread, RedisPoolItem>();
        private object _syncroot = new object();

        public RedisPoolCache()
        {
            CleanupInterval = 30;
        }

        [XmlAttribute, DefaultValue(30)]
        public double CleanupInterval
        {
            // Reads back whole seconds, e.g. 30.4 is returned as 30.
            get { return (int)Math.Round(_cleanupInterval.TotalSeconds); }
            set { SetCleanupInterval(TimeSpan.FromSeconds(value)); }
        }

        private void SetCleanupInterval(TimeSpan duration)
        {
            lock (_syncroot)
            {
                // The old subscription is disposed first so only one timer runs after the interval
                // changes.
                if (_observable != null)
                {
                    _observable.Dispose();
                    _observable = null;
                }

                _cleanupInterval = duration;
                // Timer fires once after half the interval and Repeat resubscribes, so cleanup
                // runs every 15 seconds for the default of 30.
                _observable = Observable.Timer(TimeSpan.FromSeconds(duration.TotalSeconds / 2.0), Scheduler.ThreadPool)
                                        .Repeat()
                                        .ObserveOn(Scheduler.ThreadPool)
                                        .SubscribeOn(Scheduler.ThreadPool)
                                        .Subscribe(l => OnCleanUp());
            }
        }

        private void OnCleanUp()
        {
            // allow one extra round of cleanup
            if (_requestForRemoval != null
                && _requestForRemoval.Length > 0)
            {
                foreach (var item in _requestForRemoval)
                {
                    item.Storage.Dispose();
                }
                _requestForRemoval = null;
            }

            // Items idle longer than the full interval qualify; with 30 seconds and 15-second
            // ticks, an idle connection leaves the pool 30 to 45 seconds after last use and is
            // disposed one tick later.
            _requestForRemoval = _pool.Values
                                      .Where(item => DateTime.Now.Subtract(item.LastUsed) > _cleanupInterval)
                                      .ToArray();

            RedisPoolItem removed;
            foreach (var item in _requestForRemoval)
            {
                item.MarkedForDeletion = true;
                _pool.TryRemove(item.Thread, out removed);
            }
        }

        private RedisStorage GetStorage()
        {
            RedisPoolItem item;
            // A thread gets a new connection when it has no pool entry or its entry is marked for
            // deletion; the new item replaces that entry.
            if (!_pool.TryGetValue(Thread.CurrentThread, out item)
                || (item != null && item.MarkedForDeletion))
            {
                item = new RedisPoolItem();
                item.Thread  = Thread.CurrentThread;
                item.Storage = new RedisStorage(Host + ':' + Port, RedisStorage.DefaultDb);
                _pool[Thread.CurrentThread] = item;
            }

            // Refreshing LastUsed on every call keeps an active thread's connection out of
            // cleanup.
            item.LastUsed = DateTime.Now;

            return item.Storage;
        }

        /// <summary>
        /// Unlike the base Run, the storage is not disposed here; the pool owns it until cleanup or
        /// Dispose.
        /// </summary>
        protected override void Run(Action<RedisStorage> action)
        {
            var storage = GetStorage();
            action(storage);
        }

        protected override TResult Run<TResult>(Func<RedisStorage, TResult> selector)
        {
            var storage = GetStorage();
            var results = selector(storage);

            return results;
        }

        public override void Dispose()
        {
            KeyValuePair<Thread, RedisPoolItem>[] arr;
            lock (_syncroot)
            {
                base.Dispose();
                arr = _pool.ToArray();

                foreach (var pair in arr)
                {
                    pair.Value.Storage.Dispose();
                }
                _pool.Clear();

                if (_observable != null)
                {
                    _observable.Dispose();
                    _observable = null;
                }
            }
        }

        internal class RedisPoolItem
        {
            internal bool MarkedForDeletion { get; set; }
            internal Thread Thread { get; set; }
            internal RedisStorage Storage { get; set; }
            internal DateTime LastUsed { get; set; }
        }
    }
}
