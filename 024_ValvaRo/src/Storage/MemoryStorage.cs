/*
 * Concurrent in-memory key-value store that implements IStorage directly on a
 * ConcurrentDictionary.
 */
using System.Collections.Concurrent;

namespace ValvaRo.Storage
{
    /// <summary>
    /// Conccurent dictionary i.e. in memory storage
    /// </summary>
    public class MemoryStorage : ConcurrentDictionary<string, object>, IStorage
    {
        /// <summary>
        /// A missing key or a stored null gives default(T). A stored value of another type makes
        /// the cast throw InvalidCastException.
        /// </summary>
        public T Get<T>(string key)
        {
            object result = null;
            TryGetValue(key, out result);
            T t = default(T);
            if (result != null)
            {
                t = (T)result;
            }
            return t;
        }

        public void Set<T>(string key, T data)
        {
            base[key] = data;
        }

        /// <summary>
        /// ttl is ignored, so entries stay until they are removed or overwritten.
        /// </summary>
        public void Set<T>(string key, T data, int ttl)
        {
            base[key] = data;
        }

        public bool Remove(string key)
        {
            object result;
            return TryRemove(key, out result);
        }

        public bool Contains(string key)
        {
            return ContainsKey(key);
        }
    }
}
