/*
 * Defines the abstract Cache that concrete providers implement, the exceptions the cache loader
 * throws, and ObjectCache, which binds one cached object type to a shared Cache. ObjectCache
 * forwards every storage call to its Cache and supplies its own TTL when none is given. Its Init
 * prepares that Cache once: it starts an external process, pings a remote store and loads
 * configuration, doing whichever of these the Cache supports.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;
using System.Xml.Serialization;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using ValvaRo.Storage;

namespace ValvaRo.Caching
{
    /// <summary>
    /// AppCache.Load creates subclasses through a parameterless constructor and configures them
    /// from XML. One instance can serve several ObjectCache wrappers.
    /// </summary>
    public abstract class Cache : XmlAble, IStorage, IDisposable
    {
        #region abstract
        public abstract T Get<T>(string key);

        public abstract void Set<T>(string key, T data);

        /// <summary>
        /// Receives either ObjectCache.TTL in seconds or -1 from the untyped Set overload. How
        /// either value is honored depends on the subclass.
        /// </summary>
        public abstract void Set<T>(string key, T data, int ttl);

        public abstract bool Remove(string key);

        public abstract void Clear();

        public abstract bool Contains(string key);
        #endregion

        /// <summary>
        /// Stores the value as object and passes -1 instead of a TTL.
        /// </summary>
        public void Set(string key, object data)
        {
            Set<object>(key, data, -1);
        }

        public virtual void Dispose()
        {
            //NOP
        }
    }

    public class CacheConnectionException : Exception
    {
        public CacheConnectionException(string message, Exception innerException) : base(message, innerException)
        {
        }
        public CacheConnectionException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// AppCache.Load throws this when an Object element names a service that has not been loaded.
    /// </summary>
    public class CacheDefinitionException : Exception
    {
        public CacheDefinitionException(string message, Exception innerException) : base(message, innerException)
        {
        }
        public CacheDefinitionException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// AppCache.Get throws this when no object cache exists for a type and default creation is off.
    /// </summary>
    public class CacheException : Exception
    {
        public CacheException(string message, Exception innerException) : base(message, innerException)
        {
        }
        public CacheException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Wraps any exception raised while AppCache.Load instantiates a provider type.
    /// </summary>
    public class CacheProviderException : Exception
    {
        public CacheProviderException(string message, Exception innerException) : base(message, innerException)
        {
        }
        public CacheProviderException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// AppCache.Load throws this when a Provider name has no registered type.
    /// </summary>
    public class UnsupportedCacheProviderException : Exception
    {
        public UnsupportedCacheProviderException(string message, Exception innerException) : base(message, innerException)
        {
        }
        public UnsupportedCacheProviderException(string message) : base(message)
        {
        }
    }

    public class ObjectCache : XmlAble, IStorage
    {
        private object _syncroot = new object();
        /// <summary>
        /// Becomes true only when every applicable Init step succeeds. It stays false after a
        /// failure, so a later Init runs all the steps again.
        /// </summary>
        private bool _isinit;
        ///<summary>
        /// Called by the "AppCache" to initialize/connect the Cache to its Storage Repository
        ///</summary>
        public void Init()
        {
            lock (_syncroot)
            {
                if (_isinit) return;

                // The steps run in a fixed order, and the first failure stops the rest. Each
                // failure is logged rather than thrown.
                if (Cache is IExternalProcessStorage)
                {
                    try
                    {
                        ((IExternalProcessStorage)Cache).ExceuteProcess();
                    }
                    //Don't bubble up exceptions, since this occurs at start up.
                    catch (Exception ex)
                    {
                        Logger.Instance.AppendException(ex, String.Format("{0}.Init.ExceuteProcess()", GetType().Name));
                        _isinit = false;
                        return;
                    }
                }

                if (Cache is IRemoteStorage)
                {
                    try
                    {
                        ((IRemoteStorage)Cache).Ping();
                    }
                    //Don't bubble up exceptions, since this occurs at start up.
                    catch (Exception ex)
                    {
                        Logger.Instance.AppendException(ex, String.Format("{0}.Init.Ping()", GetType().Name));
                        _isinit = false;
                        return;
                    }
                }

                if (Cache is IConfigurableStorage)
                {
                    try
                    {
                        ((IConfigurableStorage)Cache).LoadConfiguration();
                    }
                    //Don't bubble up exceptions, since this occurs at start up.
                    catch (Exception ex)
                    {
                        Logger.Instance.AppendException(ex, String.Format("{0}.Init.LoadConfiguration()", GetType().Name));
                        _isinit = false;
                        return;
                    }
                }
                _isinit = true;
            }
        }

        public bool IsInitialized
        {
            get { return _isinit; }
        }

        [XmlAttribute]
        public string Type { get; set; }

        //ttl is in seconds
        [XmlAttribute, DefaultValue(0)]
        public int TTL { get; set; }

        /// <summary>
        /// Only code inside this assembly, such as AppCache, assigns this. Until it is set, every
        /// forwarding method below throws NullReferenceException.
        /// </summary>
        public Cache Cache { get; internal set; }

        #region interface support
        public T Get<T>(string key)
        {
            return Cache.Get<T>(key);
        }

        public void Set<T>(string key, T data, int ttl)
        {
            Cache.Set<T>(key, data, ttl);
        }

        public void Set<T>(string key, T data)
        {
            // Uses this wrapper's TTL: 3600 seconds for caches that AppCache creates by default,
            // or the value read from configuration.
            Cache.Set<T>(key, data, TTL);
        }

        public bool Remove(string key)
        {
            return Cache.Remove(key);
        }

        public void Clear()
        {
            Cache.Clear();
        }

        public bool Contains(string key)
        {
            return Cache.Contains(key);
        }
        #endregion
    }
}
