using System;

namespace ValvaRo.Storage.Redis
{
    /// <summary>
    /// Represents the various sections of the redis protocol before the final byte data.
    /// </summary>
    public enum RedisProtocolSectionType : byte
    {
        /// <summary>
        /// Indicates no section is being denoted.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates a length switch for binary data.
        /// The next bytes of the current line are the length of a binary member's data.
        /// </summary>
        ArgumentLength = (byte)'$',

        /// <summary>
        /// Indicates a block length switch for binary data.
        /// The next bytes of the current line are the count of members detailing binary data will follow.
        /// </summary>
        ArgumentsCount = (byte)'*',

        /// <summary>
        /// Indicates a string block follows.
        /// The next bytes of the current line are a string representative of the server's response.
        /// </summary>
        String = (byte)'+',

        /// <summary>
        /// Indicates an error message follows.
        /// The next bytes of the current line are a string representative of an error message by the server.
        /// </summary>
        Error = (byte)'-',

        /// <summary>
        /// Indicates an integer follows
        /// The next bytes of the current line are a string representative an 32 bit integer.
        /// </summary>
        Integer = (byte)':',

    }
}
