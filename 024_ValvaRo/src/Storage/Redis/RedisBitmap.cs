using System;

namespace ValvaRo.Storage.Redis
{
    public class RedisBitmap : RedisObjectBase<Boolean[]>
    {
        //
        //	http://redis.io/commands/?group=bitmap
        //

        /// <summary>
        /// Initializes a new instance of the <see cref="RedisBitmap"/> class.
        /// </summary>
        /// <param name="socket">Redis <see cref="RedisSocket"/>.</param>
        /// <param name="key">Redis key.</param>
        /// <remarks>
        /// http://redis.io/commands/setbit
        /// http://redis.io/commands/getbit
        /// http://redis.io/commands/bitop
        /// http://redis.io/commands/bitcount
        /// </remarks>
        public RedisBitmap(RedisSocket socket, String key) : base(socket, key)
		{
        }

        public RedisBitmap(RedisSocket socket, Byte[] key) : base(socket, key)
        {
        }

        /// <summary>
        /// Length is in bytes, from STRLEN, not in bits. Bits set up to index 19 occupy 3 bytes.
        /// </summary>
        public Int32 Length
        {
            get { return this.Socket.SendCommandExpectInt(RedisCommands.STRLEN, this.KeyBytes); }
        }

        /// <summary>
        /// Get bit at index.
        /// </summary>
        /// <param name="index">index in bitmap</param>
        public Boolean GetBit(Int32 index)
        {
            // GETBIT reports 0 for an index past the end of the stored string.
            Int32 value = this.Socket.SendCommandExpectInt(RedisCommands.GETBIT, this.KeyBytes, RedisSocket.Encode(index));
            return value == 1;
        }

        /// <param name="index">index in bitmap</param>
        /// <param name="value">bit value</param>
        public Boolean SetBit(Int32 index, Boolean value)
        {
            // SETBIT replies with the bit's previous value, so the result is the old bit and not
            // the one just written.
            Int32 oldValue = this.Socket.SendCommandExpectInt(RedisCommands.SETBIT, this.KeyBytes, RedisSocket.Encode(index), RedisSocket.Encode(value ? 1 : 0));
            return oldValue == 1;
        }

        protected override Boolean[] RetrieveNativeObject()
        {
            this.Socket.SendCommandExpectString(RedisCommands.GET, this.KeyBytes);
            this.Socket.SendCommandExpectBinary(RedisCommands.GET, this.KeyBytes);

            return new Boolean[] { };
        }

        protected override void SetNativeObject(Boolean[] value)
        {
        }
    }
}
