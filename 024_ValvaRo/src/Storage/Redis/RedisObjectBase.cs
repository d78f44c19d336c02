using System;
using System.Text;

namespace ValvaRo.Storage.Redis
{
    /// <summary>
    /// Base of all Redis key/values storage objects.
    /// </summary>
    /// <typeparam name="ClrType">Internal storage type.</typeparam>
    public abstract class RedisObjectBase<ClrType>
    {
        /// <summary>
        /// The constructor sets exactly one of _keyString and _keyBytes. The other is derived from
        /// it as UTF-8 on first read.
        /// </summary>
        private String _keyString;
        private Byte[] _keyBytes;
        /// <summary>
        /// Cached after the first TYPE query and not re-read, even if the stored type changes
        /// later.
        /// </summary>
        private RedisObjectType? _type;

        /// <summary>
        /// Retrieves the native object C# version.
        /// </summary>
        protected abstract ClrType RetrieveNativeObject();

        /// <summary>
        /// Stores the value under this key. The encoding is left to the subclass.
        /// </summary>
        protected abstract void SetNativeObject(ClrType value);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="socket">A redis 'connector'.</param>
        /// <param name="key">The key used to address the stored object.</param>
        protected RedisObjectBase(RedisSocket socket, String key)
        {
            if (socket == null)
            {
                throw new ArgumentNullException("connection", "Connection must not be null");
            }

            if (key == null)
            {
                throw new ArgumentNullException("key", "key must not be null");
            }

            _keyString = key;
            this.Socket = socket;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="socket">A redis 'connector'.</param>
        /// <param name="key">The key used to address the stored object.</param>
        protected RedisObjectBase(RedisSocket socket, Byte[] key)
        {
            if (socket == null)
            {
                throw new ArgumentNullException("connection", "Connection must not be null");
            }

            if (key == null)
            {
                throw new ArgumentNullException("key", "key must not be null");
            }

            _keyBytes = key;
            this.Socket = socket;
        }

        /// <summary>
        /// Time to live of object, in seconds.
        /// </summary>
        public Int32 TTL
        {
            // Reading sends TTL for the remaining lifetime. Setting sends EXPIRE with the value in
            // seconds.
            get { return this.Socket.SendCommandExpectInt(RedisCommands.TTL, this.KeyBytes); }
            set { this.Socket.SendCommandExpectInt(RedisCommands.EXPIRE, this.KeyBytes, RedisSocket.Encode(value)); }
        }

        /// <summary>
        /// Native object C# version.
        /// </summary>
        public ClrType Value
        {
            get
            {
                return this.RetrieveNativeObject();
            }
            set
            {
                this.SetNativeObject(value);
            }
        }

        public Boolean IsExists
        {
            // True only when EXISTS reports 1 for this key.
            get { return this.Socket.SendCommandExpectInt(RedisCommands.EXISTS, this.KeyBytes) == 1; }
        }

        public RedisSocket Socket { get; private set; }

        /// <summary>
        /// Redis key object.
        /// </summary>
        public Byte[] KeyBytes
        {
            get
            {
                if (_keyBytes == null)
                {
                    // For example, the key "a:1" becomes three bytes.
                    _keyBytes = Encoding.UTF8.GetBytes(_keyString);
                }

                return _keyBytes;
            }
        }

        /// <summary>
        /// Redis key string.
        /// </summary>
        public String Key
        {
            get
            {
                if (_keyString == null)
                {
                    // Byte sequences that are not valid UTF-8 decode to replacement characters, so
                    // Key may not round-trip to the same bytes.
                    _keyString = Encoding.UTF8.GetString(_keyBytes);
                }
                
                return _keyString;
            }
        }

        /// <summary>
        /// Redis object type.
        /// </summary>
        public RedisObjectType Type
        {
            get
            {
                if (!_type.HasValue)
                {
                    // The TYPE reply string is mapped to the enum once and then reused.
                    _type = RedisConstants.RedisObjectTypes.ToRedisObjectType(this.Socket.SendCommandExpectString(RedisCommands.TYPE, this.KeyBytes));
                }

                return _type.Value;
            }
        }
    }
}
