/*
 * Keeps process-wide registries that map provider names to Cache types, service names to Cache
 * instances and object type names to ObjectCache wrappers. RegisterServiceType must run before
 * Load, which builds each configured service from its Provider and then binds every CachedObjects
 * entry to a service it already knows. Get returns the ObjectCache for a type. When none is
 * configured, Get creates an hour-long one bound to the InMemoryDefault service, and it
 * initializes the cache on first use.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Xml.Linq;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;


namespace ValvaRo.Caching
{
    public static class AppCache
    {
        public const string Fallback = "object";
        private static object SyncRoot = new object();

        #region fields

        /// <summary>
        /// Services keyed by their configured Name. A service loaded once is kept on later Load
        /// calls and shared by every ObjectCache bound to it.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Cache> _services = new ConcurrentDictionary<string, Cache>();
        private static readonly ConcurrentDictionary<string, ObjectCache> _objscache = new ConcurrentDictionary<string, ObjectCache>();
        private static readonly ConcurrentDictionary<string, Type> _registeredServiceTypes = new ConcurrentDictionary<string, Type>();
        /// <summary>
        /// It is readonly and true, so Get creates a missing object cache on demand instead of
        /// raising CacheException.
        /// </summary>
        private static readonly bool CreateDefault = true;
        #endregion

        public static ObjectCache Get(string type)
        {
            ObjectCache cache = null;
            if (string.IsNullOrEmpty(type) || !_objscache.TryGetValue(type, out cache))
            {
                if (CreateDefault)
                {
                    lock (SyncRoot)
                    {
                        // The check runs again under the lock so that two threads missing the same
                        // type at once create and store only one default cache.
                        if (string.IsNullOrEmpty(type) || !_objscache.TryGetValue(type, out cache))
                        {
                            cache = new ObjectCache();
                            // 60 * 60 = 3600 seconds. ObjectCache.Set uses this when it is called
                            // without a ttl.
                            cache.TTL = 60 * 60; //Hour
                            cache.Type = type;
                            // A service named InMemoryDefault must already be loaded; otherwise
                            // the dictionary indexer throws KeyNotFoundException.
                            cache.Cache = _services["InMemoryDefault"];
                            _objscache[type] = cache;
                        }
                    }
                }
                else
                {
                    throw new CacheException(string.Format("The object cache for the type '{0}' was not found.", type));
                }
            }

            // A failed Init leaves IsInitialized false, so Get retries Init on each call until it
            // succeeds.
            if (cache != null && !cache.IsInitialized)
            {
                cache.Init();
            }

            return cache;
        }

        /// <summary>
        /// Registering a name again replaces the earlier type. Load can use the type only if it
        /// derives from Cache and has a public parameterless constructor.
        /// </summary>
        public static void RegisterServiceType(string name, Type type)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");
            PrismNullArgumentException.VerifyNotNull(type, "type");
            _registeredServiceTypes[name] = type;
        }

        /// <summary>
        /// Services are built before objects because each Object element names its service. A
        /// CacheService loaded by an earlier Load call also resolves.
        /// </summary>
        public static void Load(XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");

            #region services
            ///Create the services
            foreach (var provider in root.VerifyElement("CacheServices").Elements("Service"))
            {
                //Get the values from the config
                var serviceName = provider.VerifyAttribute("Name").Value;
                var serviceProvider = provider.VerifyAttribute("Provider").Value;

                Cache service;
                //If the cache service is not found...
                if (!_services.TryGetValue(serviceName, out service))
                {
                    //1. Look for a registered service type
                    //2. Create an instance of the type
                    // 2a. Assign the configuration parameters
                    //3. Add the service to the container
                    Type type;
                    if (!_registeredServiceTypes.TryGetValue(serviceProvider, out type))
                    {
                        throw new UnsupportedCacheProviderException(String.Format("The provider, '{0}', is not supported.", serviceProvider));
                    }
                    try
                    {
                        // The cast is inside the try, so a type that is not a Cache is wrapped in
                        // CacheProviderException just like a failing constructor.
                        service = (Cache)Activator.CreateInstance(type);
                    }
                    catch (Exception ex)
                    {
                        throw new CacheProviderException(string.Format("Error creating cache service of type '{0}'.", serviceProvider), ex);
                    }

                    XmlAble.LoadTo(service, provider);
                    _services[serviceName] = service;
                }
            }
            #endregion

            #region Objects
            foreach (var obj in root.VerifyElement("CachedObjects").Elements("Object"))
            {
                var type = obj.VerifyAttribute("Type").Value;
                var serviceName = obj.VerifyAttribute("CacheService").Value;

                Cache service;
                if (!_services.TryGetValue(serviceName, out service))
                {
                    throw new CacheDefinitionException(String.Format("The cache service, '{0}', is not defined.", serviceName));
                }

                var oc = new ObjectCache();
                XmlAble.LoadTo(oc, obj);
                oc.Cache = service;
                // A later Object element with the same Type replaces the earlier one. The new
                // ObjectCache is not initialized here but on its first Get.
                _objscache[type] = oc;
            }
            #endregion
        }
    }
}
