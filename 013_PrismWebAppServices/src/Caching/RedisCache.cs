/*
 * Implements the cache against a Redis server at Host:Port; these properties carry XmlSerializer
 * attributes so configuration XML can set them. Every cache operation goes through Run, which
 * opens a RedisStorage connection, makes one call and disposes it, so no connection outlives a
 * call; subclasses override Run to change that. The class can also start the redis-server
 * executable under the bin folder or attach to a running one, restart it when it exits, and push a
 * memory limit and eviction policy to the server through LoadConfiguration.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Web.Configuration;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.Concurrent;
using DiagnosticsProcess = System.Diagnostics.Process;
using System.Xml.Serialization;
using LanveRel;
using ValvaRo.Storage;
using ValvaRo.Storage.Redis;
using System.Linq;

namespace Prism.Web.AppServices.Caching
{
    public class RedisCache : ValvaRo.Caching.Cache,
        IExternalProcessStorage,
        IRemoteStorage,
        IConfigurableStorage
    {
        public const string ProviderName = "redis";
        private const string RedisServerFileName = "redis-server.exe";
        /// <summary>
        /// Serialises ExceuteProcess so two callers cannot both see no running server and each
        /// start one.
        /// </summary>
        private object syncroot = new object();

        private const string PropertyName_MaxMemory = "maxmemory";
        private const string PropertyName_MaxMemoryEvictionPolicy = "maxmemory-policy";

        public RedisCache()
        {

        }

        [XmlAttribute, DefaultValue("volatile-lru")]
        public string MaxMemoryEvictionPolicy { get; set; }

        [XmlAttribute]
        [DefaultValue("127.0.0.1")]
        public string Host { get; set; }

        [XmlAttribute, DefaultValue("6379")]
        public int Port { get; set; }

        /// <summary>
        /// Measured in bytes; 1*1024*1024*1024 is 1073741824, within int range. DefaultValue
        /// attributes here only inform XML serialization, so the property starts at 0 and
        /// LoadConfiguration skips it unless configuration sets a positive value.
        /// </summary>
        [XmlAttribute, DefaultValue(1*1024*1024*1024)]
        public long MaxMemory { get; set; }

        private RedisStorage GetStorage()
        {
            return new RedisStorage(Host + ':' + Port, RedisStorage.DefaultDb);
        }

        protected virtual void Run(Action<RedisStorage> action)
        {
            var storage = GetStorage();
            action(storage);
            storage.Dispose();
        }

        protected virtual TResult Run<TResult>(Func<RedisStorage, TResult> selector)
        {
            var storage = GetStorage();
            var results = selector(storage);
            storage.Dispose();

            return results;
        }

        public void Ping()
        {
            Run(s => s.UnderlyingClient.Ping());
        }
        
        public void LoadConfiguration()
        {
            Run(c => { 

                // set the max memory if one is defined
                if (MaxMemory > 0)
                {
                    // CONFIG SET changes the running server only; the value is not written to the
                    // server's config file.
                    c.UnderlyingClient.ConfigSet(
                        PropertyName_MaxMemory, 
                        MaxMemory.ToString(System.Culture.Invariant));
                }

                // set the eviction policy if one is defined
                if (!String.IsNullOrEmpty(MaxMemoryEvictionPolicy))
                {
                    c.UnderlyingClient.ConfigSet(PropertyName_MaxMemoryEvictionPolicy, MaxMemoryEvictionPolicy);
                }
            });
        }

        public string GetPath()
        {
            string path = null;
                    // Resolves to BinFolder/redis/32bit/redis-server.exe; the middle part already
                    // ends in a separator.
                    path = Path.Combine(
                        FileSystemProxy.BinFolder,
                        "redis" + System.IO.Path.DirectorySeparatorChar + "32bit" + System.IO.Path.DirectorySeparatorChar,
                        RedisServerFileName);

            return path;
        }

        public void ExceuteProcess()
        {
            string filePath                              = GetPath();
            string processName = Path.GetFileNameWithoutExtension(filePath);
            DiagnosticsProcess serverProcess = null;

            lock (syncroot)
            {
                var diagnostics = DiagnosticsProcess.GetProcessesByName(processName);

                // attach to any existing process
                if (diagnostics.Length > 0)
                {
                    // Any process named redis-server counts, whatever path it was started from,
                    // and the first match is used.
                    serverProcess = diagnostics[0];
                    Prism.Runtime.Base.Tools.Logger.Instance.Append("RedisCacheExecuteProcess", "attaching to redis process");
                }
                else
                {
                    serverProcess = DiagnosticsProcess.Start(new ProcessStartInfo(filePath) {
                        CreateNoWindow  = true,
                        UseShellExecute = false,
                        ErrorDialog     = false
                    });
                    Prism.Runtime.Base.Tools.Logger.Instance.Append("RedisCacheExecuteProcess", "executing new redis process");
                }

                // EnableRaisingEvents must be on for Exited to fire; the handler calls this method
                // again, which starts or attaches to a server and registers a new handler on that
                // process.
                serverProcess.EnableRaisingEvents = true;
                serverProcess.Exited += (o, e) => ExceuteProcess();
            }
        }

        public override T Get<T>(string key)
        {
            T results = default(T);
            Run(s => results = s.Get<T>(key));
            return results;
        }

        public override void Set<T>(string key, T data)
        {
            Set(key, data, -1);
        }

        public override void Set<T>(string key, T data, int ttl)
        {
            Run(s => s.Set(key, data, ttl));
        }

        public override bool Remove(string key)
        {
            return Run(s => s.Remove(key));
        }

        public override void Clear()
        {
            Run(s => s.Clear());
        }

        public override bool Contains(string key)
        {
            return Run(s => s.Contains(key));
        }
    }
}
