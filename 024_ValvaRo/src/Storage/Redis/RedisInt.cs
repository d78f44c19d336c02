namespace ValvaRo.Storage.Redis
{
	public class RedisInt : RedisObjectBase<int>
	{
		public RedisInt(RedisSocket socket, string key) : base(socket, key) {}
		public RedisInt(RedisSocket socket, byte[] key) : base(socket, key) { }

		/// <summary>
		/// Increment the integer value of key in the Redis server then returns it to the caller
		/// </summary>
		/// <returns>The new value</returns>
		public int Increment()
		{
			// INCR on a missing key starts from 0, so the first call returns 1.
			return Socket.SendCommandExpectInt(RedisCommands.INCR, KeyBytes);
		}

		/// <summary>
		/// Increment the integer value of key by count in the Redis server then returns it to the caller
		/// </summary>
		/// <returns>The new value</returns>
		public int Increment(int count)
		{
			// A negative count lowers the value.
			return Socket.SendCommandExpectInt(RedisCommands.INCRBY, KeyBytes, RedisSocket.Encode(count));
		}

		/// <summary>
		/// Decrement the integer value of key in the Redis server then returns it to the caller
		/// </summary>
		/// <returns>The new value</returns>
		public int Decrement(string key)
		{
			return Socket.SendCommandExpectInt(RedisCommands.DECR, KeyBytes);
		}

		/// <summary>
		/// Decrement the integer value of key by count in the Redis server then returns it to the caller
		/// </summary>
		/// <returns>The new value</returns>
		public int Decrement(string key, int count)
		{
			return Socket.SendCommandExpectInt(RedisCommands.DECRBY, KeyBytes, RedisSocket.Encode(count));
		}

		protected override int RetrieveNativeObject()
		{
			return Socket.SendCommandExpectInt(RedisCommands.GET, KeyBytes);
		}

		protected override void SetNativeObject(int value)
		{
			// The value is stored as a Redis string, so INCR and DECR work on it as long as it
			// holds an integer.
			Socket.SendCommandExpectSuccess(RedisCommands.SET, KeyBytes, RedisSocket.Encode(value));
		}
	}
}
