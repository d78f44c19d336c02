/*
 * Tests the ValvaRo library's caching, Redis storage, configuration lookup, VistaDB maintenance
 * and document manifests. MemoryCache is a provider type registered with AppCache under a name.
 * XML then names it as a cache service, and cached object types refer to that service. The Redis
 * tests need a server on the local default port, and the configuration tests read values from the
 * test configuration file.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using RenneTia.Physical;
using RenneTia.Shared.Configuration;
using ValvaRo;
using ValvaRo.Caching;
using ValvaRo.Configuration;
using ValvaRo.Documents;
using ValvaRo.Maintenance;
using ValvaRo.Storage;
using ValvaRo.Storage.Redis;
using VistaDB.Provider;
using Xunit;

namespace ValvaRo.Tests
{
    /// <summary>A cache service over MemoryStorage, registered as a provider like the web application's InMemory cache.</summary>
    public class MemoryCache : Cache
    {
        /// <summary>
        /// Each cache instance owns its own MemoryStorage, and every Cache member below forwards to
        /// it unchanged.
        /// </summary>
        private readonly MemoryStorage _store = new MemoryStorage();

        /// <summary>
        /// Filled from the Service element's attribute of the same name when AppCache loads the
        /// configuration, as the Region='north' check shows.
        /// </summary>
        [XmlAttribute]
        public string Region { get; set; }

        public override T Get<T>(string key) { return _store.Get<T>(key); }
        public override void Set<T>(string key, T data) { _store.Set(key, data); }
        public override void Set<T>(string key, T data, int ttl) { _store.Set(key, data, ttl); }
        public override bool Remove(string key) { return _store.Remove(key); }
        public override void Clear() { _store.Clear(); }
        public override bool Contains(string key) { return _store.Contains(key); }
    }

    public class CacheTests
    {
        [Fact]
        public void AppCache_LoadsNamedCachesFromXml()
        {
            // Provider names in the XML are matched against registered names, so the type must be
            // registered before Load.
            AppCache.RegisterServiceType("TestMemory", typeof(MemoryCache));
            AppCache.Load(XElement.Parse(
                "<Cache><CacheServices><Service Name='Mem1' Provider='TestMemory' Region='north' /></CacheServices>" +
                "<CachedObjects><Object Type='dashboard' CacheService='Mem1' TTL='120' /></CachedObjects></Cache>"));

            var cache = AppCache.Get("dashboard");
            // The TTL comes from the Object element, here 120, and Cache is the instance built for
            // the service Mem1.
            Assert.Equal(120, cache.TTL);
            Assert.Equal("north", ((MemoryCache)cache.Cache).Region);
            Assert.True(cache.IsInitialized);
            cache.Set("d1", "Sales");
            Assert.Equal("Sales", cache.Get<string>("d1"));
            Assert.True(cache.Remove("d1"));
            Assert.False(cache.Contains("d1"));
        }

        [Fact]
        public void AppCache_RejectsUnknownProviderAndUndefinedService()
        {
            // Loading fails for a Service whose Provider was never registered and for an Object
            // that names an undefined service, and registration refuses an empty provider name.
            Assert.Throws<UnsupportedCacheProviderException>(() => AppCache.Load(XElement.Parse(
                "<Cache><CacheServices><Service Name='Mem2' Provider='NoSuchProvider' /></CacheServices><CachedObjects /></Cache>")));
            Assert.Throws<CacheDefinitionException>(() => AppCache.Load(XElement.Parse(
                "<Cache><CacheServices /><CachedObjects><Object Type='widget' CacheService='Missing' /></CachedObjects></Cache>")));
            Assert.Throws<PrismNullArgumentException>(() => AppCache.RegisterServiceType("", typeof(MemoryCache)));
        }
    }

    public class RedisStorageTests
    {
        [Fact]
        public void RedisStorage_SetsAndGetsAgainstLocalServer()
        {
            using (var storage = new RedisStorage())
            {
                storage.SetString("valvaro:test:s", "hello");
                Assert.Equal("hello", storage.GetString("valvaro:test:s"));

                // The text is 2,003 characters, mostly repeated. It goes through the compressed
                // path with a 60-second TTL and must come back identical.
                var text = new string('x', 2000) + "end";
                storage.SetStringCompressed("valvaro:test:z", text, 60);
                Assert.Equal(text, storage.GetStringCompressed("valvaro:test:z"));

                storage.SetInt32("valvaro:test:i", 42);
                Assert.Equal(42, storage.Get<int>("valvaro:test:i"));

                Assert.True(storage.Contains("valvaro:test:s"));
                Assert.True(storage.Remove("valvaro:test:s"));
                // After Remove, reading the key gives null rather than throwing.
                Assert.Null(storage.GetString("valvaro:test:s"));
            }
        }

        [Fact]
        public void RedisStorage_ReadsAnEmptyValue()
        {
            using (var storage = new RedisStorage())
            {
                // An empty string is stored and read back as empty, which is distinct from the
                // null that a missing key gives.
                storage.SetString("valvaro:test:empty", "");
                Assert.Equal("", storage.GetString("valvaro:test:empty"));
                Assert.True(storage.Remove("valvaro:test:empty"));
            }
        }

        [Fact]
        public void RedisClient_ServerInfoValuesEndWithTheLine()
        {
            using (var storage = new RedisStorage())
                Assert.DoesNotContain("\r", storage.UnderlyingClient.GetServerInfo()["redis_version"]);
        }

        [Fact]
        public void RedisStorage_RequiresHostAddress()
        {
            Assert.Throws<PrismNullArgumentException>(() => new RedisStorage("", 0));
        }

        [Fact]
        public void RedisStorage_UsesTheGivenHostAndDatabase()
        {
            // The host string carries the port, and database 1 is selected. A separate client set
            // to Db 1 then finds the value, which shows the storage wrote to that database.
            using (var storage = new RedisStorage("127.0.0.1:" + RedisClient.DefaultPort, 1))
                storage.SetString("valvaro:test:db", "one");
            using (var client = new RedisClient("127.0.0.1", RedisClient.DefaultPort) { Db = 1 })
            {
                Assert.Equal("one", client.GetString("valvaro:test:db"));
                client.Remove("valvaro:test:db");
            }
        }
    }

    public class ConfigurationTests
    {
        [Fact]
        public void DatabaseConfiguration_ChoosesStorageAndConnectionString()
        {
            // These values come from the test configuration file, and the CouchDB provider name
            // resolves to document storage.
            Assert.Equal("CouchDB", ConfigHelper.Handler.DataProvidersName);
            Assert.Equal(StorageType.Document, StorageResolver.Resolve());
            Assert.Equal("http://127.0.0.1:5984/prism", ConfigHelper.ConnectionString);
        }

        [Fact]
        public void ConnectionString_KeepsTheCaseOfItsValues()
        {
            var entry = new ConnectionString { Name = "Catalog", connectionString = "Server=Db1;Password=Secret" };
            Assert.Equal("Server=Db1;Password=Secret", entry.connectionString);
        }

        [Fact]
        public void CatalogConnectionString_FollowsRenneTiaProvider()
        {
            var conf = new RenneTiaConfiguration
            {
                CatalogProvider = RenneTiaConfiguration.CATALOG_PROVIDER_VDB,
                CatalogConnectionString = @"Data Source={0}\{1};Password={2}"
            };
            // The catalog connection string is built from the shared instance's configuration, so
            // setting it here drives the calls below.
            SharedInstance.Instance.Configuration = conf;
            var vdb = PrismObjectContextManager.GetConnectionString();
            Assert.Contains("provider=System.Data.VistaDB", vdb);
            // For the VistaDB provider the format placeholders are filled so that the data source
            // names PrismCatalog.vdb4. For SQL the string passes through and only the provider is
            // added.
            Assert.Contains("PrismCatalog.vdb4;Password=CATALOG_PASSWORD", vdb);

            conf.CatalogProvider = RenneTiaConfiguration.CATALOG_PROVIDER_SQL;
            conf.CatalogConnectionString = "Server=127.0.0.1;Database=Prism";
            var sql = PrismObjectContextManager.GetConnectionString();
            Assert.Contains("provider=System.Data.SqlClient", sql);
            Assert.Contains("Server=127.0.0.1;Database=Prism", sql);

            conf.CatalogProvider = "Oracle";
            // A provider other than the two constants, or no provider at all, fails with
            // ConfigurationErrorsException.
            Assert.Throws<ConfigurationErrorsException>(() => PrismObjectContextManager.GetConnectionString());
            conf.CatalogProvider = null;
            Assert.Throws<ConfigurationErrorsException>(() => PrismObjectContextManager.GetConnectionString());
        }
    }

    public class MaintenanceAndDocumentTests
    {
        [Fact]
        public void VistaDbMaintenance_PacksDatabaseFile()
        {
            var file = Path.Combine(Path.GetTempPath(), "valvaro-pack-" + Guid.NewGuid().ToString("N") + ".vdb4");
            // A new empty database file is created so the pack has a real file to work on.
            using (var command = new VistaDBCommand { CommandText = "CREATE DATABASE '" + file + "'" })
                command.ExecuteNonQuery();
            try
            {
                var progress = 0;
                // The last value the progress callback receives must be 100, which shows the pack
                // ran to the end.
                VistaDbMaintenance.PackDatabase("Data Source=" + file, file, null, info => progress = info.Progress);
                Assert.Equal(100, progress);
                Assert.Throws<FileNotFoundException>(() => VistaDbMaintenance.PackDatabase(null, file + ".missing", null, null));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void DocManifest_ReadsPropertiesFromXml()
        {
            var manifest = new DocManifest();
            manifest.LoadXml(XElement.Parse("<Manifest Type='dashboard'><Properties><P Name='title' /><P Name='owner' /></Properties></Manifest>"));
            Assert.Equal("dashboard", manifest.Type);
            Assert.Equal("owner", manifest.Property("owner").Name);
            // Property returns null for a name that is not in the manifest, and duplicate property
            // names make LoadXml throw ArgumentException.
            Assert.Null(manifest.Property("missing"));
            Assert.Throws<ArgumentException>(() => manifest.LoadXml(XElement.Parse("<Manifest><Properties><P Name='a' /><P Name='a' /></Properties></Manifest>")));
        }
    }
}
