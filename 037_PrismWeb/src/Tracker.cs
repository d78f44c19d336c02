/*
 * Counts events per user, user agent, resource and counter name, and hands the accumulated counts
 * to OxygenTracking as one batch about every four hours. Start must run before Increase, which
 * throws otherwise. Push swaps in a fresh map under the lock, so counts that arrive later go into
 * the next batch. Stop drops the map and disposes the timer subscription. SetAggregation and
 * GetAggregation have empty bodies.
 */
using System;
using System.Concurrency;
using System.Dynamic;
using Prism.Runtime.Base;
using System.Threading;
using System.Collections.Concurrent;
using System.Web;

namespace Prism.Web
{
    public static class Tracker
    {
        private static readonly TimeSpan TickInterval = TimeSpan.FromHours(4);

        private static readonly object syncroot = new object();
        /// <summary>
        /// Nesting is user, then user agent, then resource, then counter name mapped to its value;
        /// Increase stores int counts.
        /// </summary>
        public static ConcurrentDictionary<string, ConcurrentDictionary<string, ConcurrentDictionary<string, ConcurrentDictionary<string, object>>>> _map;
        private static IDisposable _reporter;

        /// <summary>
        /// Creates any missing level on the way down and returns the innermost counter map for this
        /// user, agent and resource.
        /// </summary>
        private static ConcurrentDictionary<string, object> GetMap(string user, string userAgent, string resource)
        {
            ConcurrentDictionary<string, ConcurrentDictionary<string, ConcurrentDictionary<string, object>>> o;
            if (!_map.TryGetValue(user, out o))
            {
                _map[user] = o = new ConcurrentDictionary<string, ConcurrentDictionary<string, ConcurrentDictionary<string, object>>>();
            }

            ConcurrentDictionary<string, ConcurrentDictionary<string, object>> m;
            if (!o.TryGetValue(userAgent, out m))
            {
                o[userAgent] = m = new ConcurrentDictionary<string, ConcurrentDictionary<string, object>>();
            }

            ConcurrentDictionary<string, object> i;
            if (!m.TryGetValue(resource, out i))
            {
                m[resource] = i = new ConcurrentDictionary<string, object>();
            }

            return i;
        }

        private static void UpdateMap<T>(ConcurrentDictionary<string, object> map, string key, Func<T> def, Func<T, T> update)
        {
            object o;
            T item;
            // A missing key, or a stored value of another type, starts from def(); for Increase
            // that is 0, so the first call stores 1.
            if (!map.TryGetValue(key, out o) || !(o is T))
            {
                item = def();
            }
            else
            {
                item = (T)o;
            }


            map[key] = update(item);
        }


        public static void Start()
        {
            // A second Start without an intervening Stop throws.
            if (_reporter != null) throw new Exception("tracker already started");

            lock (syncroot)
            {
                _map = new ConcurrentDictionary<string, ConcurrentDictionary<string, ConcurrentDictionary<string, ConcurrentDictionary<string, object>>>>();

                // Timer fires once after TickInterval and Repeat resubscribes, so Push runs about
                // every four hours, with its work observed on the thread pool.
                _reporter = Observable.Timer(TickInterval, Scheduler.NewThread)
                                                    .Repeat()
                                                    .ObserveOn(Scheduler.ThreadPool)
                                                    .SubscribeOn(Scheduler.ThreadPool)
                                                    .Subscribe(l => Push());
            }
        }

        public static void Push()
        {
            // Does nothing before Start or after Stop.
            if (_map == null) return;

            ConcurrentDictionary<string, ConcurrentDictionary<string, ConcurrentDictionary<string, ConcurrentDictionary<string, object>>>> o;

            lock (syncroot)
            {
                o = _map;
                // From here on, Increase writes into the new map while the old one is reported.
                _map = new ConcurrentDictionary<string, ConcurrentDictionary<string, ConcurrentDictionary<string, ConcurrentDictionary<string, object>>>>();

                Thread.Sleep(1000); //wait to make sure threads are done updating maps

                // One record is built per user, agent and resource combination.
                var arr = new arr();

                foreach (var user in o)
                {
                    foreach (var agent in user.Value)
                    {
                        foreach (var reource in agent.Value)
                        {
                            // Example: user "u1", agent "A" and resource "r" with opened-rt=3 give
                            // one record holding opened-rt=3 plus agent "A", webuser "u1", rsrc
                            // "r" and the fixed fields.
                            arr.Add(new obj().Set(reource.Value)
                                         .Set("prod", AppStatics.AppTypeName)
                                         .Set("cat", "aggs")
                                         .Set("type", "agg")
                                         .Set("action", "agg")
                                         .Set("agent", agent.Key)
                                         .Set("sid", OxygenTracking.SessionID)
                                         .Set("webuser", user.Key)
                                         .Set("rsrc", reource.Key));
                        }
                    }
                }

                //send to oxygen db
                OxygenTracking.Instance.PushTracking(arr);

                // PushTracking runs even for an empty batch, but this second call runs only when
                // the batch has at least one record.
                if (arr.Count > 0)
                {
                    //send to marketo
                    OxygenTracking.Instance.WriteToMarketo("1839");
                }
            }
        }

        public static void Stop()
        {
            // The map is cleared before taking the lock, so Increase throws and Push returns from
            // this point on.
            _map = null;

            lock (syncroot)
            {
                // When not started, nothing remains to dispose.
                if (_reporter == null) return;

                _reporter.Dispose();
                _reporter = null;
            }
        }


        /// <summary>
        /// Increases the value.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="resource">The resource.</param>
        /// <param name="counter">The counter.</param>
        /// <param name="userAgent">The user agent.</param>
        /// <exception cref="System.Exception">tracker wasn't started</exception>
        /// <example>
        /// Example:
        /// <br></br>
        /// <code>
        /// Prism.Web.Tracker.Increase(user, resource, "opened-rt", userAgent);
        /// </code>
        /// </example>
        public static void Increase(string user, string resource, string counter, string userAgent)
        {
            // Throws before Start and after Stop.
            if (_map == null) throw new Exception("tracker wasn't started");

            var map = GetMap(user, userAgent, resource);

            // Starts from 0 and adds one, so the counter "opened-rt" goes 0, 1, 2 on successive
            // calls.
            UpdateMap(map, counter, () => 0, i => i+1);
        }


        /// <summary>
        /// Sets the aggregation.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="dimensions">The dimensions.</param>
        public static void SetAggregation(string name, double value, params Tuple<string, string>[] dimensions) { }


        /// <summary>
        /// Gets the aggregation.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="dimensions">The dimensions.</param>
        public static void GetAggregation(string name, params Tuple<string, string>[] dimensions) { }
    }
}
