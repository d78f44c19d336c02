/*
 * Adapts a RedisClient to the byte-array key/value operations of StorageBase. The constructor
 * builds the client for one host and database. Every get, set, remove, contains and clear first
 * calls DemandConnection, then passes its arguments straight to the matching client call. Callers
 * that need commands not covered here can reach the client through UnderlyingClient, which is
 * guarded in the same way. Dispose disposes the base, then the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Base.Exceptions;

namespace ValvaRo.Storage.Redis
{
    public class RedisStorage : StorageBase
    {
        public const string DefaultHostAddress = "localhost";
        public const byte DefaultDb = 0;
        private RedisClient _client;
        private string _hostAddress;
        private short _dbid;
        public readonly object SyncRoot = new object();

        public RedisStorage(string hostAddress, byte dbid)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(hostAddress, "hostAddress");
            // The client is created here for the given "host" or "host:port", so it exists from
            // construction onward; a database other than the default is selected at once.
            var address = hostAddress.Split(':');
            // For "cache01:6380" the split gives two parts, so the port is 6380; for "localhost"
            // there is one part, so RedisClient.DefaultPort is used. A port that is not a number
            // makes int.Parse throw.
            _client = new RedisClient(address[0], address.Length > 1 ? int.Parse(address[1]) : RedisClient.DefaultPort);
            if (dbid != DefaultDb)
                _client.Db = dbid;
            _hostAddress = hostAddress;
            _dbid = dbid;
        }

        public RedisStorage():this(DefaultHostAddress, DefaultDb)
        {
        }

        /// <summary>
        /// Guard run before each client use; throws ObjectDisposedException, named after the
        /// runtime type, when no client is held.
        /// </summary>
        private void DemandConnection()
        {
            if (_client == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        public RedisClient UnderlyingClient
        {
            get
            {
                DemandConnection();
                return _client;
            }
        }
        #region StorageBase Members

        public override void Dispose()
        {
            base.Dispose();

            if (_client != null)
            {
                _client.Dispose();
            }
        }

        public override void Set(byte[] key, byte[] data, int ttlsec)
        {
            DemandConnection();
            _client.Set(key, data, ttlsec);
        }

        public override byte[] Get(byte[] key)
        {
            DemandConnection();
            return _client.Get(key);
        }

        public override IEnumerable<byte[]> Get(IEnumerable<byte[]> keys)
        {
            DemandConnection();
            return _client.Get(keys);
        }

        public override void Set(byte[] key, byte[] data)
        {
            DemandConnection();
            _client.Set(key, data);
        }

        public override void Set(IEnumerable<KeyValuePair<byte[], byte[]>> objects)
        {
            DemandConnection();
            _client.Set(objects);
        }

        public override bool Remove(byte[] key)
        {
            DemandConnection();
            return _client.Remove(key);
        }

        public override int Remove(IEnumerable<byte[]> keys)
        {
            DemandConnection();
            // The key sequence is materialized into an array here, because the client's Remove is
            // called with an array.
            return _client.Remove(keys.ToArray());
        }

        public override void Clear()
        {
            DemandConnection();
            // Redis FLUSHDB removes every key in the selected database, including keys written by
            // other users of that database.
            _client.FlushDb();
        }

        public override bool Contains(byte[] key)
        {
            DemandConnection();
            return _client.Contains(key);
        }
        #endregion
    }
}
