/*
 * Passes every cache operation to a MemoryStorage created with each instance, so entries stay
 * inside this process and are not shared between InMemoryCache objects.
 */
using System.Collections.Concurrent;
using ValvaRo.Caching;
using ValvaRo.Storage;

namespace Prism.Web.AppServices.Caching
{
    public class InMemoryCache : Cache
    {
        public const string ProviderName = "inmemory";

        private MemoryStorage _storage;

        public InMemoryCache()
        {
            _storage = new MemoryStorage();
        }

        public override void Set<T>(string key, T data)
        {
            // The value is stored with object as the type argument whatever T is, and Get<T> reads
            // it back through MemoryStorage's typed lookup.
            _storage.Set<object>(key, data);
        }

        public override T Get<T>(string key)
        {
            return _storage.Get<T>(key);
        }

        public override void Set<T>(string key, T data, int ttl)
        {
            _storage.Set(key, data, ttl);
        }

        public override bool Remove(string key)
        {
            return _storage.Remove(key);
        }

        public override void Clear()
        {
            ((ConcurrentDictionary<string, object>)_storage).Clear();
        }

        public override bool Contains(string key)
        {
            return _storage.Contains(key);
        }
    }
}
