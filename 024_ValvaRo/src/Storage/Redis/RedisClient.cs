using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prism.Runtime.Base.Exceptions;

namespace ValvaRo.Storage.Redis
{	
	/// <summary>
	/// Use this class to talk to a Redis server
	/// Note that Redis keys are binary safe - this means that you can use string or byte[] interchangeably when dealing with keys
	/// </summary>
	public class RedisClient : IDisposable
	{
		#region constants

		public const int DefaultPort = 6379;

		public const string DefaultIP = "127.0.0.1";

		/// <summary>
		/// DateTime tick count at the Unix epoch; GetLastSaveTime adds the seconds that LASTSAVE
		/// returns.
		/// </summary>
		private const long UnixEpoch = 621355968000000000L;

		#endregion

		private RedisSocket _s;
		private byte _db = 0;

		/// <summary>
		/// Initializes a new instance of the <see cref="RedisClient"/> class.
		/// </summary>
		/// <param name="hostip">The host ip.</param>
		/// <param name="port">The port the Redis host is listening on</param>
		/// <param name="password">The password used to connect to the Redis host.</param>
		public RedisClient(string hostip = DefaultIP, int port = DefaultPort, string password = null)
		{
			_s = new RedisSocket(hostip, port, password, 16384);
		}

		#region properties

		/// <summary>
		/// Gets the native socket.
		/// </summary>
		/// <value>The native socket.</value>
		public RedisSocket Socket
		{
			get
			{
				// _s is null only after Dispose, so using the client after disposal throws
				// ObjectDisposedException here.
				if (_s == null)
					throw new ObjectDisposedException(GetType().Name);
				return _s;
			}
		}

		/// <summary>
		/// Gets or sets the DB to use on the Redis host.
		/// </summary>
		/// <value>The DB.</value>
		public byte Db
		{
			get { return _db; }
			set
			{
				_db = value;
				// SELECT switches the database for this connection; every later command runs
				// against it, including GetDbSize and FlushDb.
				_s.SendCommandExpectOK(RedisCommands.SELECT, new [] { RedisSocket.Encode((int)value) });
			}
		}

		#endregion

		#region strings, encoding

		public byte[] Get(string key)
		{
			if (key == null)
				return null;

			return Get(RedisSocket.Encode(key));
		}

		public byte[] Get(byte[] key)
		{
			if (key == null)
				return null;

			return _s.SendCommandExpectBinary(RedisCommands.GET, key);
		}


		public byte[][] Get(IEnumerable<byte[]> keys)
		{
			if (keys == null)
				return null;

			// MGET returns one entry per key, in the same order as keys.
			return _s.SendCommandExpectMultiBinary(RedisCommands.MGET, keys.ToArray());
		}

		/// <summary>
		/// Gets a string by the specified key
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		public string GetString(byte[] key)
		{
			if (key == null)
				return null;

			return _s.SendCommandExpectString(RedisCommands.GET, key);
		}

		public string GetString(string key)
		{
			if (key == null)
				return null;

			return GetString(RedisSocket.Encode(key));
		}


		public IEnumerable<string> GetStrings(IEnumerable<byte[]> keys)
		{
			if (keys == null)
				return null;

			// MGET is sent right away, but each item is decoded only when the result is
			// enumerated.
			return _s.SendCommandExpectMultiBinary(RedisCommands.MGET, keys.ToArray()).Select(item => RedisSocket.DecodeString(item));
		}

		public IEnumerable<string> GetStrings(IEnumerable<string> keys)
		{
			if (keys == null)
				return null;

			// This Select is lazy; the called overload's ToArray encodes every key before anything
			// is sent.
			return GetStrings( keys.Select( (key) => RedisSocket.Encode(key)));
		}

		/// <summary>
		/// Sets the value of a key and returns its previous value
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The new value.</param>
		/// <returns></returns>
		public byte[] GetSet(byte[] key, byte[] value)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			if (value == null)
				throw new ArgumentNullException("value");
			// The limit is RedisConstants.GB, 1073741824 bytes (2^30).
			if (value.Length > RedisConstants.GB)
				throw new ArgumentException("value exceeds 1G", "value");

			return _s.SendCommandExpectBinary(RedisCommands.GETSET, key, value);
		}

		public string GetSet(string key, string value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			if (key == null)
				throw new ArgumentNullException("key");

			return _s.SendCommandExpectString(RedisCommands.GETSET, RedisSocket.Encode(key), RedisSocket.Encode(value));
		}

		/// <summary>
		/// Determine whether a key exists or not
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool Contains(byte[] key)
		{
			if (key == null)
				return false;

			// EXISTS with a single key replies 1 or 0.
			return _s.SendCommandExpectInt(RedisCommands.EXISTS, key) == 1;
		}

		/// <summary>
		/// Test the server connection
		/// </summary>
		public void Ping()
		{
			// Any reply other than PONG throws.
			if (_s.SendCommandExpectString(RedisCommands.PING) != "PONG")
				throw new Exception("unexpected server response");
		}

		/// <summary>
		/// Determine whether a key exists or not
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool Contains(string key)
		{
			if (key == null)
				return false;

			return Contains(RedisSocket.Encode(key));
		}

		/// <summary>
		/// Returns a random key from the databse
		/// </summary>
		/// <returns></returns>
		public string GetRandomKey()
		{
			return _s.SendCommandExpectString(RedisCommands.RANDOMKEY);
		}

		/// <summary>
		/// Remove a key from the database
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		public bool Remove(string key)
		{
			if (key == null)
				return false;

			return Remove(RedisSocket.Encode(key));
		}

		/// <summary>
		/// Remove a key from the database
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		public bool Remove(byte[] key)
		{
			if (key == null)
				return false;

			// DEL replies with the number of keys removed, so true means the key existed.
			return _s.SendCommandExpectInt(RedisCommands.DEL, key) == 1;			
		}

		/// <summary>
		/// Remove keys from the database
		/// </summary>
		/// <param name="keys">The keys.</param>
		/// <returns></returns>
		public int Remove(params string[] keys)
		{
			// Zero keys returns 0 without a round trip, because DEL needs at least one key.
			if (keys.Length == 0)
				return 0;

			var keysArr = new byte[keys.Length][];
			for (int i = 0; i < keys.Length; i++)
				keysArr[i] = RedisSocket.Encode(keys[i]);

			return Remove(keysArr);
		}

		/// <summary>
		/// Remove keys from the Redis database
		/// </summary>
		/// <param name="keys">The keys.</param>
		/// <returns></returns>
		public int Remove(params byte[][] keys)
		{
			if (keys.Length == 0)
				return 0;

			// The result counts only the keys actually removed, so it can be less than
			// keys.Length.
			return _s.SendCommandExpectInt(RedisCommands.DEL, keys);
		}

		/// <summary>
		/// Find the type of value a key contains
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		public RedisObjectType GetTypeOf(string key)
		{
			if (key == null)
				return RedisObjectType.None;

			// Unknown type names map to None, and so does "none" for a missing key.
			return RedisConstants.RedisObjectTypes.ToRedisObjectType(_s.SendCommandExpectString(RedisCommands.TYPE, RedisSocket.Encode(key)));
		}

		public RedisObjectType GetTypeOf(byte[] key)
		{
			if (key == null)
				return RedisObjectType.None;

			return RedisConstants.RedisObjectTypes.ToRedisObjectType(_s.SendCommandExpectString(RedisCommands.TYPE, key));
		}		

		#endregion

		#region setting values

		/// <summary>
		/// Set the string value of a key
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		public void Set(string key, string value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			Set(RedisSocket.Encode(key), RedisSocket.Encode(value));
		}

		/// <summary>
		/// Set a Redis ConfigurationParameter
		/// </summary>
		/// <param name="param"></param>
		/// <param name="value"></param>
		public void ConfigSet(string param, string value)
		{
			PrismNullArgumentException.VerifyNotNullOrEmpty(param, "param");
			PrismNullArgumentException.VerifyNotNullOrEmpty(value, "value");

			_s.SendCommandExpectSuccess(RedisCommands.CONFIG, RedisCommands.SET, RedisSocket.Encode(param), RedisSocket.Encode(value));
		}
		/// <summary>
		/// Get the Redis configuration parameters matching a pattern
		/// </summary>
		/// <param name="param"></param>
		public IDictionary<string, string> ConfigGet(string param)
		{
			Dictionary<string, string> returnValue = new Dictionary<string, string>();
			var configStrings = _s.SendCommandExpectMultiString(RedisCommands.CONFIG, RedisCommands.GET, RedisSocket.Encode(param));

			// CONFIG GET replies with a flat list of name, value, name, value. For example, [a, 1,
			// b, 2] yields {a: 1, b: 2}.
			for (int i = 0; i < configStrings.Length; i += 2)
			{
				returnValue[configStrings[i]] = configStrings[i + 1];
			}

			return returnValue;			
		}

		public IDictionary<string, string> ConfigGetAll()
		{
			return ConfigGet("*");
		}

		/// <summary>
		/// Set the string value of a key with an expireTime 
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		public void Set(string key, string value, int ttlsec)
		{
			if (key == null)
				throw new ArgumentNullException("key");

			if (value == null)
				throw new ArgumentNullException("value");

			// Here Length counts UTF-16 chars, not the UTF-8 bytes that are actually sent.
			if (value.Length > RedisConstants.GB)
				throw new ArgumentException("value exceeds 1G", "value");

			Set(RedisSocket.Encode(key), RedisSocket.Encode(value), ttlsec);
		}

		/// <summary>
		/// Set the binary value of a key
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		public void Set(byte[] key, byte[] value)
		{
			if (key == null)
				throw new ArgumentNullException("key");

			if (value == null)
				throw new ArgumentNullException("value");

			if (value.Length > RedisConstants.GB)
				throw new ArgumentException("value exceeds 1G", "value");

			_s.SendCommandExpectSuccess(RedisCommands.SET, key, value);
		}

		/// <summary>
		/// Set the binary value of a key only if it doesn't exist already 
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		public void SetNX(byte[] key, byte[] value)
		{
			
			if (key == null)
				throw new ArgumentNullException("key");

			if (value == null)
				throw new ArgumentNullException("value");

			if (value.Length > RedisConstants.GB)
				throw new ArgumentException("value exceeds 1G", "value");

			_s.SendCommandExpectSuccess(RedisCommands.SETNX, key, value);
		}

		/// <summary>
		/// Set the binary value of a key with an expireTime 
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		public void Set(byte[] key, byte[] value, int ttlsec)
		{
			if (key == null)
				throw new ArgumentNullException("key");

			if (value == null)
				throw new ArgumentNullException("value");

			if (value.Length > RedisConstants.GB)
				throw new ArgumentException("value exceeds 1G", "value");

			// SETEX rejects a zero or negative time, so a ttlsec below 1 stores the value with no
			// expiry.
			if (ttlsec < 1) {
				Set(key, value);
				return;
			}

			// SETEX takes its arguments in the order key, seconds, value.
			_s.SendCommandExpectSuccess(RedisCommands.SETEX, key, RedisSocket.Encode(ttlsec), value);
		}

		/// <summary>
		/// Sets multiple keys to multiple values.
		/// </summary>
		/// <param name="values">The key/value pairs.</param>
		public void Set(IEnumerable<KeyValuePair<string, string>> values)
		{			
			var count = 0;
			// A collection's Count avoids an extra pass. Otherwise Count() walks the sequence once
			// and the fill loop walks it again, so it must yield the same pairs both times.
			if (values is ICollection<KeyValuePair<string,string>>)
			{
				count = ((ICollection<KeyValuePair<string, string>>)values).Count;
			}
			else
			{
				count = values.Count();
			}
				
			// Pairs are flattened to key, value, key, value; for example, 3 pairs need 6 slots.
			var keysAndValues = new byte[count * 2][];
			
			var i = 0;
			foreach (var pair in values)
			{
				keysAndValues[i++] = RedisSocket.Encode(pair.Key);
				keysAndValues[i++] = RedisSocket.Encode(pair.Value);				
			}
			Set(keysAndValues);
		}

		/// <summary>
		/// Sets multiple keys to multiple values.
		/// </summary>
		/// <param name="values">The key/value pairs.</param>
		public void Set(IEnumerable<KeyValuePair<byte[], byte[]>> values)
		{
			var count = 0;
			if (values is ICollection<KeyValuePair<byte[], byte[]>>)
			{
				count = ((ICollection<KeyValuePair<byte[], byte[]>>)values).Count;
			}
			else
			{
				count = values.Count();
			}

			var keysAndValues = new byte[count * 2][];

			var i = 0;
			foreach (var pair in values)
			{
				keysAndValues[i++] = pair.Key;
				keysAndValues[i++] = pair.Value;
			}
			Set(keysAndValues);
		}

		/// <summary>
		/// Sets multiple keys to multiple values.
		/// </summary>
		/// <param name="keys">The keys.</param>
		/// <param name="values">The values.</param>
		public void Set(byte[][] keys, byte[][] values)
		{
			// If either array is null, the call does nothing.
			if (keys == null || values == null)
				return;

			if (keys.Length != values.Length)
				throw new ArgumentException("Keys and Values length must match");

			var keysAndValues = new byte[keys.Length * 2][];
			for (var i = 0; i < keys.Length; i++)
			{
				// Pair i goes to slots 2i and 2i+1.
				keysAndValues[i * 2] = keys[i];
				keysAndValues[i * 2 + 1] = values[i];
			}
			Set(keysAndValues);
		}

		/// <summary>
		/// Sets multiple keys to multiple values.
		/// </summary>
		/// <param name="args">The keys and values, alternating.</param>
		public void Set(byte[][] args)
		{
			// An empty list sends nothing, because MSET needs at least one pair.
			if (args == null || args.Length == 0)
				return;

			_s.SendCommandExpectSuccess(RedisCommands.MSET, args);			
		}

		/// <summary>
		/// Sets multiple keys to multiple values if none of the keys exists.
		/// </summary>
		/// <param name="keys">The keys.</param>
		/// <param name="values">The values.</param>
		public void SetNX(byte[][] keys, byte[][] values)
		{
			if (keys == null || values == null)
				return;

			if (keys.Length != values.Length)
				throw new ArgumentException("Keys and Values length must match");

			var keysAndValues = new byte[keys.Length * 2][];
			for (var i = 0; i < keys.Length; i++)
			{
				keysAndValues[i * 2] = keys[i];
				keysAndValues[i * 2 + 1] = values[i];
			}
			// MSETNX writes either all pairs or none, if any key already exists.
			_s.SendCommandExpectSuccess(RedisCommands.MSETNX, keysAndValues);
		}

		#endregion

		#region server commands

		/// <summary>
		/// Get the server details
		/// </summary>
		/// <returns></returns>
		public Dictionary<string, string> GetServerInfo()
		{
			var lines = _s.SendCommandExpectBinary(RedisCommands.INFO);
			Dictionary<string, string> info = new Dictionary<string, string>();

			// (basic parser)
			var str = Encoding.UTF8.GetString(lines);
			// INFO lines end in CRLF; splitting on both '\r' and '\n' keeps a trailing '\r' out of
			// each value.
			foreach (var line in str.Split(new char[] { '\r', '\n' }))
			{
				var sep = line.IndexOf(':');
				// Section headers and blank lines have no colon and are skipped.
				if (sep == -1)
					continue;

				// Splitting at the first colon keeps any later colons inside the value.
				info.Add(line.Substring(0, sep), line.Substring(sep + 1));
			}
			return info;
		}

		/// <summary>
		/// Ask how many keys are in the current Redis DB
		/// </summary>
		/// <returns></returns>
		public int GetDbSize()
		{
			// Counts only the database chosen by Db.
			return _s.SendCommandExpectInt(RedisCommands.DBSIZE);
		}

		/// <summary>
		/// Get the time of the last successful save to disk
		/// </summary>
		/// <returns></returns>
		public DateTime GetLastSaveTime()
		{
			int t = _s.SendCommandExpectInt(RedisCommands.LASTSAVE);
			// The result is a UTC instant, but its Kind is Unspecified.
			return new DateTime(UnixEpoch) + TimeSpan.FromSeconds(t);
		}

		/// <summary>
		/// Save the DB to disk.
		/// </summary>
		public void Save()
		{
			// SAVE blocks the server until the write finishes; BackgroundSave returns at once.
			_s.SendCommandExpectOK(RedisCommands.SAVE);
		}

		/// <summary>
		/// Asyncronously save the DB to disk.
		/// </summary>
		public void BackgroundSave()
		{
			_s.SendCommandExpectOK(RedisCommands.BGSAVE);
		}

		/// <summary>
		/// Ask the server to shut down.
		/// </summary>
		public void Shutdown()
		{
			_s.SendCommandExpectOK(RedisCommands.SHUTDOWN);
		}

		/// <summary>
		/// Delete all keys from all databases 
		/// </summary>
		public void FlushAll()
		{
			// Clears every database, not only the one chosen by Db.
			_s.SendCommandExpectOK(RedisCommands.FLUSHALL);
		}

		/// <summary>
		/// Clear the DB of all keys.
		/// </summary>
		public void FlushDb()
		{
			_s.SendCommandExpectOK(RedisCommands.FLUSHDB);
		}

		#endregion

		#region dispose

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~RedisClient()
		{
			// The socket is not touched from the finalizer, since it may already have been
			// finalized.
			Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
				return;

			// Setting _s to null makes a second Dispose do nothing and makes Socket throw.
			if (_s != null)
			{
				_s.Dispose();
				_s = null;
			}
		}
		#endregion
	}
}
