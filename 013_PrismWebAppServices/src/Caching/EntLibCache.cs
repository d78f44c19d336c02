/*
 * Adapts an Enterprise Library cache manager, fetched by the name EntLibCacheManager, to the
 * ValvaRo Cache API. Both Set overloads end in the three-argument version, which removes any entry
 * for the key and adds a fresh one at normal priority. Every added item carries the same refresh
 * action, which disposes an IDisposable value when the manager reports the item removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Caching.Expirations;

namespace Prism.Web.AppServices.Caching
{
    public class EntLibCache : ValvaRo.Caching.Cache
    {
        public const string ProviderName = "entlib";

        private ICacheManager _manager;
        /// <summary>
        /// One instance serves as the refresh action for every item that Set adds.
        /// </summary>
        private CacheRefreshAction _refreshaction = new CacheRefreshAction();

        public EntLibCache()
        {
            _manager = CacheFactory.GetCacheManager("EntLibCacheManager");
        }

        public override void Set<T>(string key, T data)
        {
            // A ttl of -1 takes the ttl < 1 branch of the three-argument Set, so the item is
            // stored with no expiration.
            Set(key, data, -1);
        }

        public override T Get<T>(string key)
        {
            var o = _manager.GetData(key);
            T result = default(T);
            // A missing key gives no object of type T, so misses and values of another type both
            // return default(T).
            if (o is T)
            {
                result = (T)o;
            }
            return result;
        }

        public override void Set<T>(string key, T data, int ttl)
        {
            // Removing first means the following Add inserts a new item rather than updating an
            // existing one.
            if (_manager.Contains(key))
            {
                _manager.Remove(key);
            }

            if (ttl < 1)
            {
                _manager.Add(key, data, CacheItemPriority.Normal, _refreshaction);
            }
            else
            {
                // SlidingTime restarts on each access, e.g. ttl 30 expires the item 30 seconds
                // after it was last read.
                _manager.Add(key, data, CacheItemPriority.Normal, _refreshaction,
                             new SlidingTime(TimeSpan.FromSeconds(ttl)));
            }
        }

        public override bool Remove(string key)
        {
            _manager.Remove(key);

            // Returns true whether or not the key existed.
            return true;
        }

        public override void Clear()
        {
            _manager.Flush();
        }

        public override bool Contains(string key)
        {
            return _manager.Contains(key);
        }

        public class CacheRefreshAction : ICacheItemRefreshAction
        {
            public void Refresh(string removedKey, object expiredValue, CacheItemRemovedReason removalReason)
            {
                if (expiredValue is IDisposable)
                {
                    ((IDisposable)expiredValue).Dispose();
                }
            }
        }
    }
}
