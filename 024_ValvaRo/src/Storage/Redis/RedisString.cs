using System;
using System.Linq;

namespace ValvaRo.Storage.Redis
{
    /// <summary>
    /// A volatile wrapper for a String value stored in a redis server. This is
    /// a convenience class only. The object is non-volatile, meaning it will have
    /// to make a new network and disk trip every time the Value property is accessed.
    /// </summary>
    public class RedisString : RedisObjectBase<string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RedisString"/> class with a live connection and a key.
        /// </summary>
        /// <param name="socket">The open socket connection.</param>
        /// <param name="key">The string key.</param>
        public RedisString(RedisSocket socket, string key) : base(socket, key) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="RedisString"/> class with a live connection and raw key values.
        /// </summary>
        /// <param name="socket">The socket.</param>
        /// <param name="key">The key.</param>
        public RedisString(RedisSocket socket, byte[] key) : base(socket, key) { }

        /// <summary>
        /// Gets the length of the remote string object in characters.
        /// </summary>
        /// <value>The length of the string.</value>
        public int Length
        {
            // Each read is a server round trip; the server reports the length of the stored value.
            get { return Socket.SendCommandExpectInt(RedisCommands.STRLEN, KeyBytes); }
        }

        /// <summary>
        /// Retrieves the substring of this string from the specified start and count values.
        /// </summary>
        /// <param name="startIndex">The index, 0 based, start of the substring.</param>
        /// <param name="count">The count of characters to take from start index.</param>
        public string Substring(int startIndex, int count)
        {
            // A negative start or a count below one returns an empty string without contacting the
            // server.
            if (startIndex < 0 || count < 1)
            {
                return string.Empty;
            }

            // GETRANGE takes an inclusive end index, so the end is start + count - 1; for example,
            // start 2 and count 3 request indexes 2 through 4.
            return Socket.SendCommandExpectString(RedisCommands.GETRANGE, KeyBytes, RedisSocket.Encode(startIndex), RedisSocket.Encode(startIndex + count - 1));
        }


        /// <summary>
        /// Overwrites the string value with a new one starting at a specific index. Note this will append the string if the index specified is greater than or equal to the existing string value.
        /// </summary>
        /// <param name="index">The index to start overwriting existing value.</param>
        /// <param name="value">The value to be inserted at index.</param>
        /// <returns>The total length of the string after the operation has completed.</returns>
        public int Replace(int index, string value)
        {
            // A null or empty value writes nothing and instead returns the current length, which
            // costs one STRLEN round trip.
            if (value == null || value.Length == 0)
            {
                return this.Length;
            }

            // SETRANGE overwrites from index onward, extends the value when index is at or past
            // its end, and returns the new total length.
            return Socket.SendCommandExpectInt(RedisCommands.SETRANGE, KeyBytes, RedisSocket.Encode(index), RedisSocket.Encode(value));
        }

        /// <summary>
        /// Appends the string value onto the existing string object in the server and returns the total length of the string.
        /// </summary>
        /// <param name="value">The value to be appended to the existing value.</param>
        public int Append(string value)
        {
            // As with Replace, empty input returns the current length without writing.
            if (value == null || value.Length == 0)
            {
                return this.Length;
            }

            return Socket.SendCommandExpectInt(RedisCommands.APPEND, KeyBytes, RedisSocket.Encode(value));

        }
        /// <summary>
        /// Byte overload; the bytes are sent as given, without string encoding.
        /// </summary>
        public int Append(byte[] value)
        {
            if (value == null || value.Length == 0)
            {
                return this.Length;
            }

            return Socket.SendCommandExpectInt(RedisCommands.APPEND, KeyBytes, value);

        }
        /// <summary>
        /// Called when the local value of the shared server object should be updated. The method
        /// should set the native object.
        /// </summary>
        protected override string RetrieveNativeObject()
        {
            // Every access goes to the server; nothing is cached locally.
            return Socket.SendCommandExpectString(RedisCommands.GET, KeyBytes);
        }

        /// <summary>
        /// Called when the local string value should be set on the shared network object.
        /// </summary>
        /// <param name="value">The native value.</param>
        protected override void SetNativeObject(string value)
        {
            // SET replaces the whole stored value and expects a success reply.
            Socket.SendCommandExpectSuccess(RedisCommands.SET, KeyBytes, RedisSocket.Encode(value));
        }
    }
}
