using System;
using System.Collections.Generic;

namespace ValvaRo.Storage.Redis
{
    /// <summary>
    /// Represents the possible types of server side data associated with a key.
    /// </summary>
    public enum RedisObjectType
    {
        /// <summary>
        /// No object type is associated with the key.
        /// </summary>
        None,

        /// <summary>
        /// A string object is associated with the key.
        /// </summary>
        String,

        /// <summary>
        /// A list object is associated with the key.
        /// </summary>
        List,

        /// <summary>
        /// A set object is associated with the key.
        /// </summary>
        Set,

        /// <summary>
        /// A zset object is associated with the key.
        /// </summary>
        ZSet,

        /// <summary>
        /// A hash object is associated with the key.
        /// </summary>
        Hash
    }
}
